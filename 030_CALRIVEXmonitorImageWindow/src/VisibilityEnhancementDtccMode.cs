namespace CALRIVEX.monitor.ImageWindow
{
    /// <summary>
    /// DTCC(ダイナミックトーンコントラストコンピューター)補正モード
    /// </summary>
    public enum VisibilityEnhancementDtccMode
    {
        /// <summary>
        /// コントラスト優先
        /// </summary>
        Contrast,

        /// <summary>
        /// 逆光優先
        /// </summary>
        Backlihgt,

        /// <summary>
        /// 暗部優先
        /// </summary>
        DarkArea,
         
        /// <summary>
        /// 明部優先
        /// </summary>
        LightArea
    }
}
