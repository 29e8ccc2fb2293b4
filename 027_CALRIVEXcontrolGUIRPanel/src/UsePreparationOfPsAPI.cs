/*
 * Looks up the recorder connection data that belongs to one camera. analyzeAndGetRecXMLData
 * fetches the structure list for a unit. For each VideoChnl element it builds a RecXMLInfo that
 * combines the recorder attributes of the parent element with the channel's own Chnl and
 * CameraLID. getRecXMLData runs that parse again on every call and stores the result in RecData.
 * It copies out the entry whose CameraLID parses to the requested camera number, or returns null
 * with a resource message.
 */
using System;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

using CALRIVEX.Lib.Common;
using CALRIVEX.Lib.XML;

namespace CALRIVEX.control.GUI.RPanel
{
    internal class UsePreparationOfPsAPI
    {
        /// <summary>
        /// Supplied by the constructor and used for every fetch.
        /// </summary>
        private XMLServerInfo XmlInfo = null;
        private ResultDat Result = null;
        /// <summary>
        /// Replaced on each getRecXMLData call; null after a failed fetch.
        /// </summary>
        private RecXMLInfo[] RecData = null;

        //コンストラクタ
        public UsePreparationOfPsAPI(XMLServerInfo XmlInfo)
        {
            this.XmlInfo = XmlInfo;
        }

        //XMLデータ解析
        private int analyzeAndGetRecXMLData(int l_UnitID, out RecXMLInfo[] rxi)
        {
            Result = new ResultDat();
            Result = XmlInfo.getStructureList(5, 0, l_UnitID);
            // An ErrorCode of -1 gives -1 and a null array, and the null array is what sends
            // getRecXMLData to its not-found path.
            if (Result.ErrorCode == -1)
            {
                rxi = null;
                return (-1);
            }

            //解析
            var seq = from n in XElement.Parse(Result.XmlData).Descendants("VideoChnl")
                            select n;
            // One entry per VideoChnl element across all recorders in the returned XML.
            rxi = new RecXMLInfo[seq.Count()];

            //持ち替え
            int i = 0;
            foreach (XElement data in seq)
            {
                rxi[i] = new RecXMLInfo();
                // The recorder fields come from the parent element, so all channels under one
                // parent share them; a missing attribute casts to null.
                rxi[i].DvrID        = (string)data.Parent.Attribute("LogicalID");
                rxi[i].ModelName    = (string)data.Parent.Attribute("Model");
                rxi[i].DvrTitle     = (string)data.Parent.Attribute("Title");
                rxi[i].IpAddress    = (string)data.Parent.Attribute("IPA");
                rxi[i].PortNumber   = (string)data.Parent.Attribute("Port");
                rxi[i].UserName     = (string)data.Parent.Attribute("Username");
                rxi[i].Password     = (string)data.Parent.Attribute("Password");
                // Only the channel number and camera ID are taken from the VideoChnl element
                // itself.
                rxi[i].VideoChnl    = (string)data.Attribute("Chnl");
                rxi[i].CameraLID    = (string)data.Attribute("CameraLID");
                i++;
            }
            seq = null;
            return (0);

        }

        //カメラに対応する録画機情報取得
        public RecXMLInfo getRecXMLData(int UnitID ,int cameraID ,out string ErrorMes)
        {
            RecXMLInfo wk;
            bool bEnd = false;

            //初期化
            wk = new RecXMLInfo();
            ErrorMes = null;

            // Fetched and parsed on every call, so the lookup reflects the data the server returns
            // now.
            analyzeAndGetRecXMLData(UnitID, out RecData);

            if (RecData != null)
            {
                int Value;
                foreach (RecXMLInfo data in RecData)
                {
                    // Entries whose CameraLID is empty or not an integer can never match.
                    if (!string.IsNullOrEmpty(data.CameraLID))
                    {
                        if (int.TryParse(data.CameraLID, out Value))
                        {
                            // The loop does not stop at a match, so if several channels carry the
                            // same camera number the last one in document order is returned,
                            // copied into a fresh object.
                            if (Value == cameraID)
                            {
                                wk.DvrID = data.DvrID;
                                wk.ModelName = data.ModelName;
                                wk.DvrTitle = data.DvrTitle;
                                wk.IpAddress = data.IpAddress;
                                wk.PortNumber = data.PortNumber;
                                wk.UserName = data.UserName;
                                wk.Password = data.Password;
                                wk.VideoChnl = data.VideoChnl;
                                wk.CameraLID = data.CameraLID;
                                bEnd = true;
                            }
                        }
                    }
                }
            }

            // No match, including after a failed fetch, yields null together with the resource
            // message.
            if (!bEnd)
            {
                wk = null;
                if (string.IsNullOrEmpty(ErrorMes))
                {
                    ErrorMes = Properties.Resources.msg5019;    //RecXMLファイルに該当情報がありません
                }
            }
            
            return wk;
        }



    }

    /// <summary>
    /// Holds the attribute values exactly as strings from the XML; PortNumber, VideoChnl and
    /// CameraLID are not converted to numbers here.
    /// </summary>
    internal class RecXMLInfo
    {
        public string DvrID { get; set; }
        public string ModelName { get; set; }
        public string DvrTitle { get; set; }
        public string IpAddress { get; set; }
        public string PortNumber { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string VideoChnl { get; set; }
        public string CameraLID { get; set; }
    }
}
