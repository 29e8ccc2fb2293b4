/*
 * Keeps the face server's interface URL paths in a two-level table, looked up by key1 and then
 * key2, and built only once. GetParameterSelectKey builds the table first when it is missing, so
 * callers need not call FixInitialize themselves. An entry is a path only, with no server address.
 */
using System.Collections.Generic;

namespace PersonRegist
{
    /// <summary>
    /// 顔認証サーバーI/Fのパラメータ（I/FのURLパス）
    /// </summary>
    public static class ParameterInfo
    {
        /// <summary>キー1：I/FのURL</summary>
        public const string KEY1_IF_URL = "IF_URL";

        /// <summary>キー2：サーバー情報取得</summary>
        public const string KEY2_GET_SERVER_INFO = "GET_SERVER_INFO";
        /// <summary>キー2：登録画像一覧取得</summary>
        public const string KEY2_GET_REGISTERED_IMG2 = "GET_REGISTERED_IMG2";
        /// <summary>キー2：登録詳細取得</summary>
        public const string KEY2_GET_REGISTERED_DETAIL = "GET_REGISTERED_DETAIL";
        /// <summary>キー2：登録詳細取得(Ver4.0)</summary>
        public const string KEY2_GET_REGISTERED_DETAIL4 = "GET_REGISTERED_DETAIL4";
        /// <summary>キー2：顔画像登録・登録属性更新</summary>
        public const string KEY2_REGISTER_IMG2 = "REGISTER_IMG2";
        /// <summary>キー2：顔画像登録・登録属性更新(Ver4.0)</summary>
        public const string KEY2_REGISTER_IMG4 = "REGISTER_IMG4";
        /// <summary>キー2：サムネイル取得(ブローカー)</summary>
        public const string KEY2_GET_THUMBNAIL_BROKER = "GET_THUMBNAIL_BROKER";
        /// <summary>キー2：サムネイル取得(FMノード)</summary>
        public const string KEY2_GET_THUMBNAIL_FMNODE = "GET_THUMBNAIL_FMNODE";

        /// <summary>
        /// Null until FixInitialize runs; after that it is never replaced.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> parameters;

        /// <summary>
        /// パラメータ表を確定する（初回のみ作成）
        /// </summary>
        public static void FixInitialize()
        {
            // Later calls keep the existing table and return at once.
            if (parameters != null)
            {
                return;
            }
            // Only the IF_URL group exists, and it holds one path for each KEY2 constant.
            parameters = new Dictionary<string, Dictionary<string, string>>
            {
                { KEY1_IF_URL, new Dictionary<string, string>
                    {
                        { KEY2_GET_SERVER_INFO, "/ffss/brk/get_server_info" },
                        { KEY2_GET_REGISTERED_IMG2, "/ffss/brk/get_registered_img2" },
                        { KEY2_GET_REGISTERED_DETAIL, "/ffss/brk/get_registered_detail" },
                        { KEY2_GET_REGISTERED_DETAIL4, "/ffss/brk/get_registered_detail4" },
                        { KEY2_REGISTER_IMG2, "/ffss/brk/register_img2" },
                        { KEY2_REGISTER_IMG4, "/ffss/brk/register_img4" },
                        { KEY2_GET_THUMBNAIL_BROKER, "/ffss/brk/ctl_if0305/get_thumbnail_broker" },
                        { KEY2_GET_THUMBNAIL_FMNODE, "/ffss/srh/ctl_if0210/get_thumbnail_fmnode" },
                    }
                },
            };
        }

        /// <summary>
        /// キー1・キー2で選ぶパラメータ
        /// </summary>
        public static string GetParameterSelectKey(string key1, string key2)
        {
            FixInitialize();
            // An unknown key1 or key2 throws KeyNotFoundException from the dictionary indexer,
            // because no default value is returned.
            return parameters[key1][key2];
        }
    }
}
