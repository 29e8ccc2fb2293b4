using System;

namespace CALRIVEX.control.GUI.LPanel
{
    /// <summary>
    /// エリア設定情報
    /// </summary>
    public class AreaItemInfo : System.IComparable
    {
       
        /// <summary>
        /// エリアID
        /// </summary>
        public string A_AreaID { get; set; }

        /// <summary>
        /// エリアタイトル
        /// </summary>
        public string A_AreaName { get; set; }

        /// <summary>
        /// マップID
        /// </summary>
        public int A_MapID { get; set; }

        /// <summary>
        /// ソート指定関係を比較可能に
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            // 比較
            return int.Parse(A_AreaID) - int.Parse(((AreaItemInfo)obj).A_AreaID);

           
        }
    }
}
