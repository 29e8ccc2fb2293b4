/*
 * Holds a map image result: an error code, the decoded Bitmap, its data size and the format the
 * image arrived in.
 */
using System.Drawing;

namespace CALRIVEX.control.Lib.ASC970ServerInfo
{
    /// <summary>
    /// レイアウトマップ情報をリターンで返すための情報クラス
    /// </summary>
    /// <remarks>
    /// </remarks>
    public class ResultMap
    {
        private int _errcode;
        private Bitmap _mapData;
        private int _mapDataSize;
        private ImgDataFormat _mapDataFormat;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ResultMap()
        {
            // The defaults describe an empty result: error -1, no bitmap, size 0 and format
            // OTHERS.
            _errcode = -1;
            _mapData = null;
            _mapDataSize = 0;
            _mapDataFormat = ImgDataFormat.OTHERS;
        }

        /// <summary>
        /// エラーコード代入データ宣言
        /// </summary>
        public int ErrorCode
        {
            set { _errcode = value; }
            get { return _errcode; }
        }

        /// <summary>
        /// マップイメージ代入データ宣言
        /// </summary>
        public Bitmap MapData
        {
            set { _mapData = value; }
            get { return _mapData; }
        }

        /// <summary>
        /// マップイメージデータサイズ代入データ宣言
        /// </summary>
        public int MapDataSize
        {
            set { _mapDataSize = value; }
            get { return _mapDataSize; }
        }

        /// <summary>
        /// マップイメージデータフォーマット代入データ宣言
        /// </summary>
        public ImgDataFormat MapDataFormat
        {
            set { _mapDataFormat = value; }
            get { return _mapDataFormat; }
        }

        // マップイメージデータフォーマット設定用
        public enum ImgDataFormat
        {
            BMP,
            JPEG,
            PNG,

            /// <summary>
            /// OTHERS is fixed at 99, apart from the implicit values BMP=0, JPEG=1 and PNG=2, so
            /// code that stores the enum as an integer sees 99 for an unknown format.
            /// </summary>
            OTHERS = 99
        };

    }
}
