/*
 * Looks up which recorder address a channel request should go to at a given moment. It matches the
 * caller's address and port against the main and backup pairs in _RecRddHistoryTable, limited to
 * rows whose time window contains the search time. It then asks XMLServerInfo for the camera ID
 * mapped to that channel and address, and any failure gives 0. A second helper turns a date and
 * time joined by the letter U into a DateTime, falling back to the current UTC time. The file also
 * declares rate tables, crop structures and the OSDFONT enum as members of the partial FrmMonitor
 * class.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using CALRIVEX.monitor.ImageWindow;
using System.Data;
using CALRIVEX.monitor.WriteLog;
using CALRIVEX.Lib.Common;
using CALRIVEX.Lib.WriteLog;
using CALRIVEX.Lib.XML;

namespace CALRIVEX.monitor
{
    /// <summary>
    /// FrmMonitor.xaml の相互作用ロジック
    /// </summary>
    public partial class FrmMonitor : Window
    {
        #region "メンバ変数"

        /// <summary>
        /// 表示コマ数
        /// </summary>
        private static int[] _playRateArray = {1,2,3,5,10,20,30,40,50,60,70,80,90,100,110,120,130,
                                               140,150,160,170,180,190,200,210,220,230,240,250,260,270,280,290,300,int.MaxValue};
        /// <summary>
        /// Playback表示時のライブレートテーブル
        /// </summary>
        private static int[] _cameraLiveRateArray = { 1, 2, 3, 5, 10, 20, 30, 50, 100, 150, 300, int.MaxValue };

        #endregion
        #region "構造体・列挙体"

        /// <summary>
        /// One crop area's x and y position.
        /// </summary>
        private struct CropInfo
        {
            public int xPos;
            public int yPos;
        }

        /// <summary>
        /// A crop description: a style code, the full image width and height, and four area
        /// positions.
        /// </summary>
        private struct ImageCorrectCropInfo
        {
            public int CropStyle;
            public int ImageWidth;
            public int ImageHeight;
            public CropInfo Area1;
            public CropInfo Area2;
            public CropInfo Area3;
            public CropInfo Area4;
        }

        /// <summary>
        /// Numbers the split counts 1, 4, 9 and 16 as 0 to 3, the same order in which the split_1
        /// to split_16 registry values are stored in the resolution arrays.
        /// </summary>
        private enum OSDFONT : int
        {
            Div1 = 0,
            Div4 = 1,
            Div9 = 2,
            Div16 = 3,
        }

        #endregion
        #region "メンバメソッド"

        /// <summary>
        /// DVRのカメラID表示CH取得
        /// </summary>
        /// <param name="strIPA"></param>
        /// <param name="iPort"></param>
        /// <param name="channel"></param>
        /// <param name="searchDateTime"></param>
        /// <returns></returns>
        private int RecRdd_GetVISVRCamID(string strIPA, int iPort, int channel, DateTime searchDateTime)
        {
            // Stays 0 when no ID is found, when the looked-up string is empty, or when any step
            // throws, because the catch below discards the exception.
            int iRetCamID = 0;
            // Starts as the caller's address and is replaced only when a history row matches.
            string strIPAToDVR = strIPA;
            try
            {
                //<2012/08/27修正 画像撮れない問題対応#3：SearchKeyには、もとの値を使う>
                //Channelは通信対DVR用なので、変わる可能性がある。
                //SearchKeyとReq用でパラメータ分ける。
                if ((_RecRddHistoryTable.Rows.Count > 0))
                {
                    // Single quotes are doubled so that an address containing one can't break the
                    // quoted literal in the DataTable filter, and null becomes an empty string.
                    string strIPAFilter = (strIPA ?? "").Replace("'", "''");
                    string strFilter;
                    strFilter = "";
                    // The finished filter reads ((main pair OR backup pair) AND (StartTime <= t
                    // AND EndTime >= t)). Both time bounds are inclusive, and the port is compared
                    // as a quoted string.
                    strFilter = strFilter + "( ";
                    strFilter = strFilter + "( ";
                    //Main
                    strFilter = strFilter + "( (MainIPA = '" + strIPAFilter + "' ) AND ( MainPort = '" + iPort.ToString() + "' ) )";
                    //Backup
                    strFilter = strFilter + " OR ";
                    strFilter = strFilter + "( (BackupIPA = '" + strIPAFilter + "' ) AND ( BackupPort = '" + iPort.ToString() + "' ) )";
                    strFilter = strFilter + " )";   //検索対象IPAポート指定終わり。
                    //時刻絞込み
                    strFilter = strFilter + " AND ";
                    strFilter = strFilter + "( ";
                    strFilter = strFilter + "(StartTime <= '" + searchDateTime + "')";
                    strFilter = strFilter + " AND ";
                    strFilter = strFilter + "(EndTime >= '" + searchDateTime + "') ";
                    strFilter = strFilter + " )";   //時刻絞込み終わり。
                    strFilter = strFilter + " )";   //すべての絞込み終わり。

                    DataRow[] foundRows;
                    // When no row matches, the loop below does nothing and the caller's address is
                    // kept.
                    foundRows = _RecRddHistoryTable.Select(strFilter);
                    //見つかったらstrIPA更新
                    foreach (DataRow dr in foundRows)
                    {
                        // Only the first matching row is used, and its MainIPA is taken even when
                        // the match came through the backup columns, so a backup address is
                        // redirected to the main one.
                        strIPAToDVR = (string)dr["MainIPA"];
                        break;
                    }
                }

                string strDVRCamID;
                // The lookup uses the possibly redirected address, while the trace log below
                // reports the caller's original address.
                strDVRCamID = XMLServerInfo.getVISVRCameraID((Int16)channel, strIPAToDVR, VISVRCamID);
                if (String.IsNullOrEmpty(strDVRCamID))
                {
                    //do nothing
                }
                else
                {
                    // A non-numeric string makes Convert.ToInt32 throw, which the catch turns into
                    // a result of 0.
                    iRetCamID = Convert.ToInt32(strDVRCamID);
                }
            }
            catch (Exception)
            {
            }
            OutputLog.OutputLog("[TRACE]RecRdd_GetVISVRCamID()  IPA=" + strIPA + "Ch=" + channel.ToString() + " VICamID=" + iRetCamID.ToString(), LogLevel.TRACE);
            return iRetCamID;
        }

        /// <summary>
        /// TimeStringをDateTimeに変換
        /// </summary>
        /// <param name="dttmWithU"></param>
        /// <returns></returns>
        private DateTime RecRdd_ConvUTCDttmFromUType(string dttmWithU)
        {
            // Returned when the input does not split into exactly two parts on U, or when the
            // joined text doesn't parse. A null input throws here, because Split is called on it.
            DateTime dt = DateTime.UtcNow;
            String[] arrDttmWithU = dttmWithU.Split(new Char[] { 'U' });
            if (2 == arrDttmWithU.Length)
            {
                DateTime parsed;
                // The part before the U is taken as the date and the part after it as the time, so
                // "dateUtime" is parsed as "date time" under the current culture.
                if (DateTime.TryParse((arrDttmWithU[0] + " " + arrDttmWithU[1]), out parsed))
                {
                    dt = parsed;
                }
            }
            return dt;
        }
        #endregion
    }
}
