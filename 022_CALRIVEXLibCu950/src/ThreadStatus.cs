namespace CALRIVEX.Lib.Cu950
{
    /// <summary>
    /// スレッドステータス
    /// </summary>
    public enum ThreadStatus
    {
        /// <summary>
        /// スレッド外部処理有効処理
        /// </summary>
        Outside,

        /// <summary>
        /// スレッド内部無限ループ継続
        /// </summary>
        Inside
    }
}
