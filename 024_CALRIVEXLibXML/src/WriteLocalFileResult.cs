/*
 * Gives the result of a local file write: 0 for success, each failure a distinct negative code.
 */
namespace CALRIVEX.Lib.XML
{
    /// <summary>
    /// ローカルファイルへの書き込み結果
    /// </summary>
    public enum WriteLocalFileResult
    {
        OK          = 0,
        FAILED      = -1,
        NOAUTHRITY  = -2,
        NOCAPACITY  = -3,
        LACKCAPACITY= -4,
    }
}
