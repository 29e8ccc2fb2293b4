/*
 * Holds a search date-time range and tests whether a given moment lies inside it, counting both
 * ends as inside.
 */
using System;

namespace CALRIVEX.monitor
{
    public class ClsPlaybackList
    {
        /// <summary>
        /// 検索開始日時
        /// </summary>
        public DateTime fromDateTime { get; set; }

        /// <summary>
        /// 検索終了日時
        /// </summary>
        public DateTime toDateTime { get; set; }

        /// <summary>
        /// 渡された日時が検索対象範囲内化どうか判定する
        /// </summary>
        /// <param name="chkDateTimeValue">判定する時刻</param>
        /// <returns>true:検索対象 false:検索対象外</returns>
        public bool IsBetweenFromTo(DateTime chkDateTimeValue)
        {
            // Both bounds are inclusive, so with a range of 10:00 to 12:00, a check at 12:00
            // returns true. If fromDateTime is later than toDateTime, every value returns false.
            if (fromDateTime <= chkDateTimeValue && toDateTime >= chkDateTimeValue)
            {
                return true;
            }
            return false;
        }
    }
}
