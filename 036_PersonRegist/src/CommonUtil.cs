/*
 * Static helpers for a face-registration client. They build server and interface URLs, cache a
 * session id and a start timestamp, ask the broker how many faces are registered, format
 * similarity values and face image URLs, manage a temporary jpg folder, hold integer settings,
 * write operation logs and show error dialogs. FMUnitVersion is shared state that GetInterfaceUrl
 * reads to choose version 4 interface keys, and GetServerVersion returns a value a caller can
 * store in it, so it should be set before URLs are requested. Failures in the URL, session, time
 * and broker helpers are rethrown as FaceMatchingException, while the dialog, folder and log
 * helpers only trace them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Codeplex.Data;
using System.Windows;
using System.Linq;
using System.Security.Cryptography;
using System.IO;
using System.Windows.Forms;
using System.Deployment.Application;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace PersonRegist
{
    /// <summary>
    /// All members are static, so the session id, start time, settings and FMUnitVersion set here
    /// are shared by the whole process.
    /// </summary>
    static public class CommonUtil
    {
        public const string CGI_GUARD_NOTIFICATION = "GuardInd.cgi";
        public const string CGI_ANY_NOTIFICATION = "AnydataInd.cgi";
        public const string CGI = "/cgi-bin/";
        /// <summary>
        /// Null until the first GetSessionId call, which fills it and keeps it for the rest of the
        /// process.
        /// </summary>
        private static string SessionId = null;
        /// <summary>
        /// Null until the first GetStartTimeDate call; after that every call reports this same
        /// instant.
        /// </summary>
        private static DateTime? UtcDateTime = null;
        /// <summary>
        /// A shared sorted list keyed by int; the CategoryList setter replaces the whole list
        /// reference rather than copying entries into it.
        /// </summary>
        private static SortedList<int, string> _CategoryList = new SortedList<int, string>();
        public static SortedList<int, string> CategoryList
        {
            get { return CommonUtil._CategoryList; }
            set { CommonUtil._CategoryList = value; }
        }
        public static string GetServerAddress(string sv, string svPort)
        {
            string strResult = "";
            try
            {
                string strProtocol = XmlConfig.GetXmlConfigInfo(XmlConfig.SRV_PROTCOL);
                string strAddr = sv;
                string strPort = svPort;
                strResult = strProtocol + "://" + strAddr + ":" + strPort;
            }
            catch (System.Exception e)
            {
                throw new FaceMatchingException(e);
            }
            return strResult;
        }

        /// <summary>
        /// Creates the id lazily as a hyphenated 36-character GUID string ("D" format), so every
        /// caller in the process receives the same value.
        /// </summary>
        public static string GetSessionId()
        {
            try
            {
                if (string.IsNullOrEmpty(SessionId))
                {
                    SessionId = Guid.NewGuid().ToString("D");
                }
            }
            catch (System.Exception e)
            {
                throw new FaceMatchingException(e);
            }
            return SessionId;
        }
        /// <summary>
        /// When FMUnitVersion is 400, the register-image and registered-detail keys are swapped for
        /// their version 4 keys before the path lookup; other keys and other versions pass through
        /// unchanged. The path from ParameterInfo is appended to the base address from
        /// GetServerAddress.
        /// </summary>
        public static string GetInterfaceUrl(string paramKey, string sv, string svPort)
        {
            try
            {
                string strKey = paramKey;
                if (IsFMVer4_00())
                {
                    if (strKey == ParameterInfo.KEY2_REGISTER_IMG2) {
                        strKey = ParameterInfo.KEY2_REGISTER_IMG4;
                    }
                    if (strKey == ParameterInfo.KEY2_GET_REGISTERED_DETAIL)
                    {
                        strKey = ParameterInfo.KEY2_GET_REGISTERED_DETAIL4;
                    }
                }
                return GetServerAddress(sv, svPort) + ParameterInfo.GetParameterSelectKey(ParameterInfo.KEY1_IF_URL, strKey);
            }
            catch (System.Exception e)
            {
                throw new FaceMatchingException(e);
            }
        }

        /// <summary>
        /// Each of these getters returns a fixed identifier string, the same on every call.
        /// </summary>
        public static string GetFaceDetectionSearchGuid()
        {
            return "88fa5ec8-dd9f-4cd6-9bd3-c21efb653dfc";
        }

        public static string  GetFaceMatchingEventSearchGuid()
        {
            return "32871a08-c364-4e3f-8d74-ef4aad58b9e9";
        }
 
        public static string GetAgeAndGenderStatisticalReportGuid()
        {
            return "2abcbf35-e613-4f1e-a6a5-455855331cb6";
        }

        public static string GetWaitingTimeStatisticalReportGuid()
        {
            return "f9f34b6e-f86c-47f5-8624-5aaceca963c1";
        }

        public static string GetFaceMatchingEventGuid()
        {
            return "350aa00a-77ee-4418-8ac8-3d14762acbcd";
        }
        
        /// <summary>
        /// 現在時刻取得
        /// </summary>
        /// <param name="utcTime">UTC時刻</param>
        /// <param name="localTime">ローカル時刻</param>
        public static void GetStartTimeDate(ref DateTime utcTime, ref DateTime localTime)
        {
            try
            {
                // Only the first call samples the clock, so later calls give the caller the same
                // start time instead of the current time.
                if (UtcDateTime == null)
                {
                    UtcDateTime = System.DateTime.UtcNow;
                }
                utcTime = UtcDateTime.Value;
                // The local time is derived from the cached UTC value, formatted to millisecond
                // precision with a literal "T" separator before DateTimeUtil converts it.
                localTime = DateTimeUtil.LocalDateTime(utcTime.ToString("yyyy-MM-ddTHH:mm:ss.fff"));
            }
            catch (Exception e)
            {
                throw new FaceMatchingException(e);
            }
        }


        /// <summary>
        /// 登録可能人数か判定する
        /// </summary>
        public static string IsRegistMaxOver()
        {
            try
            {
                string strRegistMax = MaxRegist();
                // DataCount取得
                JsonUtil jsonUtil = new JsonUtil();
                // Builds the registered-face list request; the count is read from this response,
                // so the registration limit is checked against the broker rather than anything
                // held locally.
                string strJson = jsonUtil.CreateJsonForRegistFaceList("2");
                InterfaceHeader header = new InterfaceHeader();
                XmlConfig.ServerInfo brokerInfo = XmlConfig.GetBrokerNode();

                // PostJson fills the passed header, and the status is read from it below; the
                // broker address and port come from the configuration node.
                string aryJson = jsonUtil.PostJson(GetInterfaceUrl(ParameterInfo.KEY2_GET_REGISTERED_IMG2, brokerInfo.IpAddr, brokerInfo.Port), strJson, header);
                dynamic aryDinamicJson = jsonUtil.JsonToDynamicData(aryJson);
                // Only the first X-Status value is checked; an NG status gives the check-error
                // code instead of throwing.
                if (FaceMatchingConst.RES_NG == header.XStatus[0])
                {
                    return FaceMatchingConst.REG_MAX_CHK_ERROR;
                }
                else
                {
                    // data_count may come back as a JSON string or as a number, so a non-string
                    // value is converted with ToString before parsing.
                    string strRegistedCount = aryDinamicJson.data_count as string;
                    if (strRegistedCount == null)
                    {
                        strRegistedCount = aryDinamicJson.data_count.ToString();
                    }

                    // With the limit of 1000, a count of 1000 or more gives REG_MAX_CHK_OVER and
                    // 999 falls through to REG_MAX_CHK_INRANGE; a missing or non-numeric count
                    // throws and is rethrown wrapped.
                    if (int.Parse(strRegistMax) <= int.Parse(strRegistedCount))
                    {
                        return FaceMatchingConst.REG_MAX_CHK_OVER;
                    }
                }
            }
            catch (Exception e)
            {
                throw new FaceMatchingException(e);
            }

            return FaceMatchingConst.REG_MAX_CHK_INRANGE;
        }


        /// <summary>
        /// 登録可能人数
        /// </summary>
        public static string MaxRegist()
        {
            return "1000";
        }

        public static string GetSimilarityString(string similarity)
        {
            string similarityString = "0.00";
            try
            {
                //カルチャ情報を取得
                string nfi = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

                //カルチャー情報の小数点と同じか
                double dSimilarity = 0.0;
                string similarityparsetarget = similarity;
                // A culture-specific decimal separator is turned into "." so the en-US parse below
                // reads it; for example, under a comma culture "0,8765" becomes "0.8765".
                if ((nfi != ".") && (similarityparsetarget.Contains(nfi)))
                {
                    similarityparsetarget = similarityparsetarget.Replace(nfi, ".");
                }
                dSimilarity = double.Parse(similarityparsetarget, System.Globalization.CultureInfo.GetCultureInfo("en-US"));

                // Rounds to two places in en-US form, so "0.8765" gives "0.88", whatever the
                // current culture.
                similarityString = dSimilarity.ToString("0.00", System.Globalization.CultureInfo.GetCultureInfo("en-US"));
            }
            catch (Exception)
            {
                // Any failure, including a null or non-numeric input, gives "0.00" instead of an
                // exception.
                similarityString = "0.00";
            }
            return similarityString;
        }
        /// <summary>
        /// 顔画像URL生成
        /// </summary>
        /// <param name="sIPaddr">サーバーのIPアドレス</param>
        /// <param name="sPort">サーバーのポート番号</param>
        /// <param name="sKind">処理対象カラー区分</param>
        /// <param name="sImageMatchingID">顔識別ID</param>
        /// <param name="sCheckKey">address_map_tbl.check_key</param>
        /// <param name="sFacePath">顔画像URL</param>
        /// <returns>顔画像URL</returns>
        public static string MakeFaceUrl(string sIPaddr, string sPort, string sKind, string sImageMatchingID, string sCheckKey, string sFacePath)
        {
            string url = null;
            string tmpstr = null;

            // With no face path, a thumbnail request URL is built instead; the kind, id and check
            // key are inserted into the query string as given, without escaping.
            if (string.IsNullOrEmpty(sFacePath))
            {
                // Kind "2" selects the broker thumbnail interface and any other kind the node
                // interface. Both use http regardless of the protocol set in configuration.
                if (sKind == "2")
                {
                    tmpstr = "http://{0}:{1}/ffss/brk/ctl_if0305/get_thumbnail_broker?kind={2}&img_matching_id={3}&check_key={4}";
                }
                else
                {
                    tmpstr = "http://{0}:{1}/ffss/srh/ctl_if0210/get_thumbnail_fmnode?kind={2}&img_matching_id={3}&check_key={4}";
                }
                url = string.Format(tmpstr, sIPaddr, sPort, sKind, sImageMatchingID, sCheckKey);
            }
            else
            {
                if (sFacePath.Substring(0, 1) == "/")
                {
                    tmpstr = "http://{0}:{1}{2}";
                }
                else
                {
                    tmpstr = "http://{0}:{1}/{2}";
                }
                url = string.Format(tmpstr, sIPaddr, sPort, sFacePath);
            }

            return url;
        }
        /// <summary>
        /// テンポラリjpgフォルダ削除
        /// </summary>
        public static void DeleteTempJpegFolder()
        {
            try
            {
                string folderPath = GetTempJpegFolder();
                // An empty path from GetTempJpegFolder is skipped, so nothing is deleted when the
                // path could not be built.
                if ((!string.IsNullOrEmpty(folderPath) && Directory.Exists(folderPath)))
                {
                    // Deletes recursively, including every file left in the folder; failures are
                    // only traced.
                    Directory.Delete(folderPath, true);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("### DeleteTempJpegFolder(): Exception=" + ex.Message);
            }
        }
        /// <summary>
        /// テンポラリjpgフォルダパス取得
        /// </summary>
        public static string GetTempJpegFolder()
        {
            string folderPath = "";

            try
            {
                // Visual Studioの「クイック発行」のアップデートファイルの場所問題回避のコード
                if (ApplicationDeployment.IsNetworkDeployed)
                {
                    // Under network deployment the folder sits in the deployment data directory,
                    // with a trailing backslash added so the subfolder name can be appended.
                    folderPath = ApplicationDeployment.CurrentDeployment.DataDirectory;
                    folderPath += "\\";
                }
                else
                {
                    folderPath = System.Windows.Forms.Application.UserAppDataPath;
                    folderPath = folderPath.Remove(folderPath.IndexOf(System.Windows.Forms.Application.ProductVersion));
                }

                // The returned path always ends in a backslash when it is built successfully. On
                // an exception the error is traced and the path built up to that point is
                // returned.
                folderPath += "tempjpg\\";
            }
            catch (Exception ex)
            {
                Trace.WriteLine("### GetTempJpegFolder(): Exception=" + ex.Message);
            }

            return folderPath;
        }

        public enum Level
        {
            Error,
            Warning,
            Information,
            Debug
        }
        public static void Log(string title, Level level, string msg)
        {
            return;
        }
        public static  bool IsFromPlayBackVideo { get; set; }

        public static void OpLog(string msg, string screenName, string prm = "")
        {
            try
            {
                // Regist is used for any message other than the two constants below; the message
                // picks only the operation type, and prm is passed through to the log writer.
                clsPersonRegistOpeLog.PersonRegist.PsnReg.OpeType ope = clsPersonRegistOpeLog.PersonRegist.PsnReg.OpeType.Regist;
                switch (msg)
                {
                    case OPE_LOG_FACEMATCHING_CLICK_REGIST:
                        ope = clsPersonRegistOpeLog.PersonRegist.PsnReg.OpeType.Regist;
                        break;
                    case OPE_LOG_FACEMATCHING_SAVE_IMAGE:
                        ope = clsPersonRegistOpeLog.PersonRegist.PsnReg.OpeType.SaveImage;
                        break;
                }
                clsPersonRegistOpeLog.PersonRegist.PsnReg.Write(ope, prm);

            }catch(Exception e){
                Trace.WriteLine("CommonUtil.OpLog:Error:" + e.Message);
            }
        }
        public const string OPE_LOG_FACEMATCHING_CLICK_REGIST = "OPE_LOG_FACEMATCHING_CLICK_REGIST";
        public const string OPE_LOG_FACEMATCHING_SAVE_IMAGE = "OPE_LOG_FACEMATCHING_SAVE_IMAGE";
        public const string OPE_LOG_FORMNAME_FACEMATCHING = "OPE_LOG_FORMNAME_FACEMATCHING";

        /// <summary>
        /// Defaults used until a SetAsInt overload overwrites them. The string overload sets the
        /// first nine and the last four, and the int overload sets the first fourteen.
        /// </summary>
        private static int iDisplayFaceMaxNum = 100;
        private static int iFaceDetectMaxSize = 320;
        private static int iFaceExcessRegion = 50;
        private static int iFaceImageEvaluation = 1;
        private static int iEyeMove = 1;
        private static int iEyesDistance = 40;
        private static int iJpegRegist = 1;
        private static int iJpegQuality = 100;
        private static int iFaceSaveLoad = 1;

        private static int iSearchStartTime = 60;
        private static int iSearchEndTime = 60;
        private static int iFaceServerLongRspTime = 600000;
        private static int iFaceServerRspTime = 30000;
        private static int iFaceMatchingSimilarityVisible = 1;
        private static int iFaceAlarmSensitivity = 104;
        private static int iMouseDisp = 0;
        private static int iFacePosDisp = 0;
        private static int iMouthMove = 0;

        /// <summary>
        /// Matches keys exactly and case-sensitively; note that "FaceFileSaveLoad" reads
        /// iFaceSaveLoad. iFaceAlarmSensitivity has no key here and is read only through
        /// GetAsString.
        /// </summary>
        public static int GetAsInt(string key)
        {
            if (key == "DisplayFaceMaxNum")
            {
                return iDisplayFaceMaxNum;
            }
            else if (key == "FaceDetectMaxSize")
            {
                return iFaceDetectMaxSize;
            }
            else if (key == "FaceExcessRegion")
            {
                return iFaceExcessRegion;
            }
            else if (key == "FaceImageEvaluation")
            {
                return iFaceImageEvaluation;
            }
            else if (key == "EyeMove")
            {
                return iEyeMove;
            }
            else if (key == "EyesDistance")
            {
                return iEyesDistance;
            }
            else if (key == "JpegRegist")
            {
                return iJpegRegist;
            }
            else if (key == "JpegQuality")
            {
                return iJpegQuality;
            }
            else if (key == "FaceFileSaveLoad")
            {
                return iFaceSaveLoad;
            }
            else if (key == "SearchStartTime")
            {
                return iSearchStartTime;
            }
            else if (key == "SearchEndTime")
            {
                return iSearchEndTime;
            }
            else if (key == "FaceServerLongRspTime")
            {
                return iFaceServerLongRspTime;
            }
            else if (key == "FaceServerRspTime")
            {
                return iFaceServerRspTime;
            }
            else if (key == "FaceMatchingSimilarityVisible")
            {
                return iFaceMatchingSimilarityVisible;
            }
            else if (key == "MouseDisp")
            {
                return iMouseDisp;
            }
            else if (key == "FacePosDisp")
            {
                return iFacePosDisp;
            }
            else if (key == "MouthMove")
            {
                return iMouthMove;
            }
            // Any unmatched key, including null, returns 1 rather than throwing.
            return 1;
        }
        public static void SetAsInt(string prm)
        {
            try
            {
                if (string.IsNullOrEmpty(prm)) {
                    return;
                }
                // Expects a comma-separated list in field order; for example,
                // "100,320,50,1,1,40,1,100," sets the first eight values and stops at the empty
                // ninth field.
                string[] strdata = prm.Split(',');
                // Any parse failure or too few fields throws into the empty catch below; values
                // assigned before the failing field keep their new values and later ones keep
                // their old values.
                iDisplayFaceMaxNum = int.Parse(strdata[0]);
                iFaceDetectMaxSize = int.Parse(strdata[1]);
                iFaceExcessRegion = int.Parse(strdata[2]);
                iFaceImageEvaluation = int.Parse(strdata[3]);
                iEyeMove = int.Parse(strdata[4]);
                iEyesDistance = int.Parse(strdata[5]);
                iJpegRegist = int.Parse(strdata[6]);
                iJpegQuality = int.Parse(strdata[7]);
                // An empty ninth field ends the update early, so a shorter eight-value list can be
                // sent followed by a trailing comma.
                if (string.IsNullOrEmpty(strdata[8])) {
                    return;
                }
                iFaceSaveLoad = int.Parse(strdata[8]);
                if (string.IsNullOrEmpty(strdata[9]))
                {
                    return;
                }
                // The tenth to thirteenth fields are read only when the tenth is non-empty. A list
                // of exactly ten values sets the sensitivity, then fails on the eleventh index and
                // leaves the remaining values unchanged.
                iFaceAlarmSensitivity = int.Parse(strdata[9]);
                iMouseDisp = int.Parse(strdata[10]);
                iFacePosDisp = int.Parse(strdata[11]);
                iMouthMove = int.Parse(strdata[12]);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Sets the first fourteen settings in one call, including the search and response-time
        /// values the string overload never touches; the sensitivity, mouse, face-position and
        /// mouth values are left as they are.
        /// </summary>
        public static void SetAsInt(int DisplayFaceMaxNum,
            int FaceDetectMaxSize,
            int FaceExcessRegion,
            int FaceImageEvaluation,
            int EyeMove,
            int EyesDistance,
            int JpegRegist,
            int JpegQuality,
            int FaceSaveLoad,
            int SearchStartTime,
            int SearchEndTime,
            int FaceServerLongRspTime,
            int FaceServerRspTime,
            int FaceMatchingSimilarityVisible
        )
        {
            iDisplayFaceMaxNum = DisplayFaceMaxNum;
            iFaceDetectMaxSize = FaceDetectMaxSize;
            iFaceExcessRegion = FaceExcessRegion;
            iFaceImageEvaluation = FaceImageEvaluation;
            iEyeMove = EyeMove;
            iEyesDistance = EyesDistance;
            iJpegRegist = JpegRegist;
            iJpegQuality = JpegQuality;
            iFaceSaveLoad = FaceSaveLoad;
            iSearchStartTime = SearchStartTime;
            iSearchEndTime = SearchEndTime;
            iFaceServerLongRspTime = FaceServerLongRspTime;
            iFaceServerRspTime = FaceServerRspTime;
            iFaceMatchingSimilarityVisible = FaceMatchingSimilarityVisible;
        }
        public static string GetAsString(string key)
        {
            // The result depends only on the alarm sensitivity, scaled to a fraction and formatted
            // in the current culture; for example, the default 104 gives "1.04" under a culture
            // that uses ".".
            return (iFaceAlarmSensitivity * 0.01).ToString();
        }
        public static bool FaceRegistPermission()
        {

            return true;
        }

        public static bool IsSummertime(DateTime dt)
        {
            return false;
        }

        public static void ShowErrorDialog(ErrResult eResult, Window ownr = null)
        {
            try
            {
                string strMsgTitle = string.Empty;
                string strMsgDetail1 = string.Empty;
                string strMsgDetail2 = string.Empty;
                // The checks form an else-if chain, so an ASF900 error wins over another-error
                // code, which wins over a server-status error; combinations not handled below
                // leave the texts empty.
                if (eResult.IsASF900Error)
                {
                    if (eResult.XStatus == FaceMatchingConst.RES_NG)
                    {
                        if (string.IsNullOrEmpty(eResult.XErrorCode))
                        {
                            strMsgTitle = Properties.Resources.STR_01_056;
                            strMsgDetail1 = Properties.Resources.STR_01_057;
                            strMsgDetail2 = Properties.Resources.STR_01_045;
                        }
                        else
                        {
                            strMsgTitle = Properties.Resources.STR_01_086;
                            // The title resource is a format string that receives the status and
                            // the error code; an authentication error replaces the first detail
                            // line just below.
                            strMsgTitle = string.Format(strMsgTitle, eResult.XStatus, eResult.XErrorCode);
                            strMsgDetail1 = Properties.Resources.STR_01_057;
                            if (eResult.IsXErrAuth)
                            {
                                strMsgDetail1 = Properties.Resources.STR_01_087;
                            }
                            strMsgDetail2 = Properties.Resources.STR_01_045;
                        }
                    }
                    else if (eResult.XStatus == FaceMatchingConst.RES_BUSY)
                    {
                        strMsgTitle = Properties.Resources.STR_01_088;
                        strMsgTitle = string.Format(strMsgTitle, eResult.XStatus, eResult.XErrorCode);
                        strMsgDetail1 = Properties.Resources.STR_01_044;
                        if (eResult.IsXErrAuth)
                        {
                            strMsgDetail1 = Properties.Resources.STR_01_087;
                        }
                        strMsgDetail2 = Properties.Resources.STR_01_045;
                    }
                }
                else if (eResult.IsOtherError)
                {
                    if (eResult.OtherErrCode == FaceMatchingConst.REG_MAX_CHK_ERROR)
                    {
                        strMsgTitle = Properties.Resources.STR_01_056;
                        strMsgDetail1 = Properties.Resources.STR_01_057;
                        strMsgDetail2 = Properties.Resources.STR_01_045;
                    }
                    else if (eResult.OtherErrCode == FaceMatchingConst.REG_MAX_CHK_OVER)
                    {
                        strMsgTitle = string.Format(Properties.Resources.STR_04_014, CommonUtil.MaxRegist());
                        strMsgDetail1 = Properties.Resources.STR_04_015;
                        strMsgDetail2 = Properties.Resources.STR_01_045;
                    }
                }
                else if (eResult.IsServerStsError)
                {
                    if (eResult.ServerStsErrorCode == UCRegistFaceImage.SERVER_STATUS.REGIST_MAX)
                    {
                        strMsgTitle = string.Format(Properties.Resources.STR_04_014, CommonUtil.MaxRegist());
                        strMsgDetail1 = Properties.Resources.STR_04_015;
                        strMsgDetail2 = Properties.Resources.STR_01_045;
                    }
                    else if (eResult.ServerStsErrorCode == UCRegistFaceImage.SERVER_STATUS.DISPLAY_MAX)
                    {
                        strMsgTitle = string.Format(Properties.Resources.DISPLAY_NUM_OVER_MSG, CommonUtil.GetAsInt("DisplayFaceMaxNum"));
                        strMsgDetail2 = Properties.Resources.STR_01_045;
                    }
                }
                // The dialog appears only when both a title and button text were chosen. The first
                // detail line is optional, and the display-limit case shows only the title.
                if (!string.IsNullOrEmpty(strMsgTitle) && !string.IsNullOrEmpty(strMsgDetail2))
                {
                    UCDialog dialog = new UCDialog();
                    dialog.AddMessage(strMsgTitle, false);
                    if (!string.IsNullOrEmpty(strMsgDetail1))
                    {
                        dialog.AddMessage(strMsgDetail1, false);
                    }
                    dialog.SetBtnName(strMsgDetail2);
                    if (ownr != null)
                    {
                        dialog.Owner = ownr;
                    }
                    dialog.ExcIconVisibility(System.Windows.Visibility.Visible);
                    dialog.ShowDialog();
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("CommonUtil.ShowErrorDialog():" + e.Message);
            }
        }

        public static int GetServerVersion(string svIp, string port)
        {
            JsonUtil jsonUtil = new JsonUtil();
            InterfaceHeader header = new InterfaceHeader();
            // ParameterInfo is initialized before the interface URL lookup, which depends on its
            // parameter table.
            ParameterInfo.FixInitialize();
            dynamic jsonObject = new DynamicJson();
            jsonObject.node_type = "0";
            jsonObject.check_key = JsonUtil.GetCheckKey();
            string strJson = jsonObject.ToString();

            // The response body is ignored; only the header filled by PostJson is used. The
            // server-info key is not one of the keys that GetInterfaceUrl remaps for version 4.
            jsonUtil.PostJson(GetInterfaceUrl(ParameterInfo.KEY2_GET_SERVER_INFO, svIp, port), strJson, header);
            // Returns 0 for a non-OK first status or when the version header is absent, so 0 means
            // no version could be read; exceptions from PostJson are not caught here.
            if (FaceMatchingConst.RES_OK != header.XStatus[0])
            {
                return 0;
            }
            if (header.XIFVersion == null)
            {
                return 0;
            }

            // Only the first version header value is parsed.
            return GetFMVerFromVerString(header.XIFVersion[0]);
        }
        public static int GetFMVerFromVerString(string strVersion)
        {
            try
            {
                // Substring checks run from newest to oldest; for example, "4.0.1" gives 400 and
                // "2.2" gives 202. A null input throws inside the try and falls through like an
                // unrecognized string.
                if (strVersion.Contains(CommonUtil.FMVER_STR_VER4_00)) {
                    return FMVER_INT_VER4_00;
                }
                else if (strVersion.Contains(CommonUtil.FMVER_STR_VER3_00))
                {
                    return FMVER_INT_VER3_00;
                }
                else if (strVersion.Contains(CommonUtil.FMVER_STR_VER2_02))
                {
                    return FMVER_INT_VER2_02;
                }
            }
            catch
            {

            }
            //２．２のバージョンにはバーション情報がないので、取得できなかったらこちら
            return FMVER_INT_VER3_00;
        }

        /// <summary>
        /// Version strings and their integer codes; the integers are compared with == and &gt;= by
        /// the checks below.
        /// </summary>
        public const string FMVER_STR_VER2_00 = "";
        public const string FMVER_STR_VER2_01 = "";
        public const string FMVER_STR_VER2_02 = "2.2";
        public const string FMVER_STR_VER3_00 = "3.0";
        public const string FMVER_STR_VER4_00 = "4.0";

        public const int FMVER_INT_VER2_00 = 200;
        public const int FMVER_INT_VER2_02 = 202;
        public const int FMVER_INT_VER3_00 = 300;
        public const int FMVER_INT_VER4_00 = 400;

        /// <summary>
        /// Aliases so callers can refer to the previous and current versions without naming a
        /// specific number.
        /// </summary>
        public const int FMVER_INT_PREVIOUS_VER = FMVER_INT_VER3_00;
        public const int FMVER_INT_CURRENT_VER = FMVER_INT_VER4_00;

        /// <summary>
        /// Defaults to 0 until assigned, so until then every IsFMVer and IsOverFMVer check returns
        /// false.
        /// </summary>
        public static int FMUnitVersion { get; set; }

        public static bool IsFMVer2_00()
        {
            if (CommonUtil.FMUnitVersion == CommonUtil.FMVER_INT_VER2_00)
            {
                return true;
            }
            return false;
        }
        public static bool IsFMVer2_02()
        {
            if (CommonUtil.FMUnitVersion == CommonUtil.FMVER_INT_VER2_02)
            {
                return true;
            }
            return false;
        }
        public static bool IsFMVer3_00()
        {
            if (CommonUtil.FMUnitVersion == CommonUtil.FMVER_INT_VER3_00)
            {
                return true;
            }
            return false;
        }

        public static bool IsFMVer4_00()
        {
            if (CommonUtil.FMUnitVersion == CommonUtil.FMVER_INT_VER4_00)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The IsOver checks use &gt;=, so a stored 300 satisfies IsOverFMVer3_00, IsOverFMVer2_02
        /// and IsOverFMVer2_00 but not IsOverFMVer4_00.
        /// </summary>
        public static bool IsOverFMVer4_00()
        {
            if (CommonUtil.FMUnitVersion >= CommonUtil.FMVER_INT_VER4_00)
            {
                return true;
            }
            return false;
        }

        public static bool IsOverFMVer3_00()
        {
            if (CommonUtil.FMUnitVersion >= CommonUtil.FMVER_INT_VER3_00)
            {
                return true;
            }
            return false;
        }
        
        public static bool IsOverFMVer2_02()
        {
            if (CommonUtil.FMUnitVersion >= CommonUtil.FMVER_INT_VER2_02)
            {
                return true;
            }
            return false;
        }
        public static bool IsOverFMVer2_00()
        {
            if (CommonUtil.FMUnitVersion >= CommonUtil.FMVER_INT_VER2_00)
            {
                return true;
            }
            return false;
        }

    }
}
