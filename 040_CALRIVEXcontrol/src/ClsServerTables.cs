/*
 * The tables that the panels and the monitors take, built at the start from the server's XML of
 * every unit through 028: the recorder history (getRecorderHistory, <RecHistory RecType RecIDLID LinkedLID StartTime
 * EndTime MainIPA MainPort MainUsername MainPassword BackupIPA BackupPort BackupUsername
 * BackupPassword/>, read into the columns the monitor fills from the recorder-redundancy XML: no
 * LinkedLID is "0", no start or end time is open) and the camera-ID tables of the ASR500 and the
 * VIS-VR recorders (getASR500CameraIDStatus and getVISVRCameraIDStatus, which both answer with the
 * recorder list: IPA, Chnl, CameraID, CameraLID of each VideoChnl of a recorder of that model,
 * CameraID being the recorder's own number of the camera); for 007's timeline the cameras of the
 * alarms (the alarm list of this unit, <Alarm LogicalID SrcDevType SrcLID>, camera sources only) and
 * each camera's recorder as "unit,IPA" (the recorder lists, <Recorder IPA><VideoChnl CameraLID>; the
 * camera numbered as 007 numbers it: its LID where the numbering is global, else unit * 100000 + LID).
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using CALRIVEX.control.Lib.ASC970ServerInfo;
using CALRIVEX.Lib.Alarm;
using CALRIVEX.Lib.XML;

namespace CALRIVEX.control
{
    public static class ClsServerTables
    {
        public const string MODEL_ASR500 = "ASR500";
        public const string MODEL_VISVR = "VideoInsight";

        private static readonly string[] HistoryText = { "RecIDLID", "LinkedLID", "MainIPA", "MainPort", "MainUsername", "MainPassword", "BackupIPA", "BackupPort", "BackupUsername", "BackupPassword" };

        public static List<short> Units(XMLServerInfo info)
        {
            ResultDat res = info.getStructureList((int)getInfoList.UNIT, 0, 0);
            return res.ErrorCode != 0 ? new List<short> { info.UnitID }
                : XElement.Parse(res.XmlData).Descendants("Unit").Select(u => (short)(int)u.Attribute("UnitID")).ToList();
        }

        public static DataTable RecorderHistory(ClsLogon logon)
        {
            DataTable table = new DataTable();
            table.Columns.Add("UnitID", typeof(short));
            table.Columns.Add("RecType", typeof(short));
            table.Columns.Add("StartTime", typeof(DateTime));
            table.Columns.Add("EndTime", typeof(DateTime));
            foreach (string column in HistoryText)
            {
                table.Columns.Add(column, typeof(string));
            }
            foreach (short unit in Units(logon.Info))
            {
                foreach (XElement h in Elements(logon.Server.getRecorderHistory(logon.ControllerID, logon.UserID, unit), "RecHistory"))
                {
                    DataRow row = table.NewRow();
                    row["UnitID"] = unit;
                    row["RecType"] = (short)(int)h.Attribute("RecType");
                    row["StartTime"] = string.IsNullOrEmpty((string)h.Attribute("StartTime")) ? DateTime.MinValue : (DateTime)h.Attribute("StartTime");
                    row["EndTime"] = string.IsNullOrEmpty((string)h.Attribute("EndTime")) ? DateTime.MaxValue : (DateTime)h.Attribute("EndTime");
                    foreach (string column in HistoryText)
                    {
                        row[column] = (string)h.Attribute(column);
                    }
                    if (string.IsNullOrEmpty((string)h.Attribute("LinkedLID")))
                    {
                        row["LinkedLID"] = "0";
                    }
                    table.Rows.Add(row);
                }
            }
            return table;
        }

        public static DataTable CameraIDs(ClsLogon logon, string model)
        {
            DataTable table = new DataTable();
            foreach (string column in new[] { "IPA", "Chnl", "CameraID", "CameraLID" })
            {
                table.Columns.Add(column, typeof(string));
            }
            foreach (short unit in Units(logon.Info))
            {
                ResultData res = model == MODEL_ASR500 ? logon.Server.getASR500CameraIDStatus(logon.ControllerID, logon.UserID, unit)
                                                       : logon.Server.getVISVRCameraIDStatus(logon.ControllerID, logon.UserID, unit);
                foreach (XElement rec in Elements(res, "Recorder").Where(r => ((string)r.Attribute("Model") ?? "").Contains(model)))
                {
                    foreach (XElement ch in rec.Elements("VideoChnl"))
                    {
                        table.Rows.Add((string)rec.Attribute("IPA"), (string)ch.Attribute("Chnl"), (string)ch.Attribute("CameraID"), (string)ch.Attribute("CameraLID"));
                    }
                }
            }
            return table;
        }

        /// <summary>alarm ID → the LID of its camera</summary>
        public static Dictionary<int, int> AlarmCameras(ClsLogon logon)
        {
            return Elements(logon.Server.getStructureList((int)getInfoList.ALARM, logon.Info.UnitID), "Alarm")
                .Where(a => (int)a.Attribute("SrcDevType") == (int)AlarmSrcDevType.Camera)
                .ToDictionary(a => (int)a.Attribute("LogicalID"), a => (int)a.Attribute("SrcLID"));
        }

        /// <summary>camera number → "unit,IPA" of the recorder that records it</summary>
        public static Dictionary<int, string> CameraRecorders(ClsLogon logon)
        {
            Dictionary<int, string> recorders = new Dictionary<int, string>();
            foreach (short unit in Units(logon.Info))
            {
                foreach (XElement ch in Elements(logon.Server.getStructureList((int)getInfoList.RECORDER, unit), "VideoChnl"))
                {
                    int lid = (int)ch.Attribute("CameraLID");
                    recorders[logon.Info.isGlobal ? lid : unit * 100000 + lid] = unit + "," + (string)ch.Parent.Attribute("IPA");
                }
            }
            return recorders;
        }

        private static IEnumerable<XElement> Elements(ResultData res, string name)
        {
            return res.ErrorCode != 0 ? Enumerable.Empty<XElement>() : XElement.Parse(res.XmlData).Descendants(name);
        }
    }
}
