namespace CALRIVEX.Lib.XML
{
    #region 最新情報チェック

    /// <summary>
    /// 最新情報チェック結果
    /// </summary>
    public enum LatestCheck
    {
        /// <summary> 最新 </summary>
        LAST    =  1,
        /// <summary> 古い  </summary>
        OLD     =  0,
        /// <summary> 存在しない </summary>
        EXIST   = -1,
        /// <summary> データ検出できなかった </summary>
        NOTHING = -2,
        /// <summary> エラー </summary>
        ERR     = -10,
     }
    #endregion
}
