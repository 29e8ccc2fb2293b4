using System;

namespace PersonRegist
{
    /// <summary>
    /// 本システムの定数定義クラス
    /// </summary>
    public static class FaceMatchingConst
    {
        /// <summary>性別：男</summary>
        public static readonly String MAN = "0";

        /// <summary>性別：女</summary>
        public static readonly String WOMAN = "1";

        /// <summary>性別：不明</summary>
        public static readonly String UNKNOWN = "-1";

        /// <summary>カテゴリ：最重要</summary>
        public static readonly String CATEGORY_MOST_IMPORTANT = "0";

        /// <summary>カテゴリ：重要</summary>
        public static readonly String CATEGORY_IMPORTANT = "1";

        /// <summary>カテゴリ：要注意</summary>
        public static readonly String CATEGORY_ATTENTION = "2";

        /// <summary>最小クラス</summary>
        public static readonly String CLASS_MIN = "1";

        /// <summary>2番目のクラス</summary>
        public static readonly String CLASS_2ND = "2";

        /// <summary>3番目のクラス</summary>
        public static readonly String CLASS_3RD = "3";

        /// <summary>4番目のクラス</summary>
        public static readonly String CLASS_4TH = "4";

        /// <summary>5番目のクラス</summary>
        public static readonly String CLASS_5TH = "5";

        /// <summary>最大クラス</summary>
        public static readonly String CLASS_MAX = "6";

        /// <summary>未知クラス</summary>
        public static readonly String CLASS_UNKNOWN = "-1";

        /// <summary>レスポンスコード：OK</summary>
        public static readonly String RES_OK = "0";

        /// <summary>レスポンスコード：NG</summary>
        public static readonly String RES_NG = "-1";

        /// <summary>レスポンスコード：BUSY</summary>
        public static readonly String RES_BUSY = "-9";

        /// <summary>登録上限チェック：正常範囲内（PF-1701[Version 1.2.0.0]）</summary>
        public static readonly String REG_MAX_CHK_INRANGE = "0";
        /// <summary>登録上限チェック：上限超</summary>
        public static readonly String REG_MAX_CHK_OVER = "-1";
        /// <summary>登録上限チェック：エラー（排他エラーや接続エラー、DBエラー</summary>
        public static readonly String REG_MAX_CHK_ERROR = "-2";
    }
}
