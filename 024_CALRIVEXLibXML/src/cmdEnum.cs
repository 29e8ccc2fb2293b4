/*
 * Declares the remote control sequence kinds and the image formats that can be asked for when
 * fetching the latest image.
 */
namespace CALRIVEX.Lib.XML
{
    #region "リモートコントロール"

    /// <summary>
    /// シーケンス種別
    /// </summary>
    public enum SEQUENCETYPE
    {
        tourseq = 0,
        groupseq = 1,
        grouppreset = 2,
    }

    #endregion

    /// <summary>
    /// 映像タイプ
    /// </summary>
    public enum ImgDataFormat
    {
        BMP         = 0,    //    最新画像を得るメソッドを呼び出した時、BMPで持ってこい
        JPEG        = 1,    //    最新画像を得るメソッドを呼び出した時、JPGで持ってこい

        PNG         = 2,
        /// <summary>
        /// OTHERS is 99, not 3, so it stays apart from the listed formats.
        /// </summary>
        OTHERS      = 99,   //    最新画像を得るメソッドを呼び出した時、未定
    }
}
