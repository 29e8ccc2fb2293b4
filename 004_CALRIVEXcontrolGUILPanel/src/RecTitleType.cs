namespace CALRIVEX.control.GUI.LPanel
{
    /// <summary>
    /// 左パネルに表示するレコーダのタイトルの種類、列挙子（静的定数体）
    /// </summary>
    public enum RecTitleType : int
    {
        /// <summary>
        /// 論理ID + ユニット名
        /// </summary>
        UnitLogical = 0,
        /// <summary>
        /// 論理ID
        /// </summary>
        OnlyLogical = 1,
    }
}
