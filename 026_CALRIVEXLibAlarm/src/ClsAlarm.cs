/*
 * Builds an alarm catalogue from server XML and joins it with live alarm states. setXML fetches a
 * structure list through info, parses each Alarm element into an AlarmDataXML record and appends a
 * padded ID to camera and DVR display names. setAlarmState then rebuilds AlmDataList from three
 * parallel arrays, attaching each alarm's catalogue record by ID. info must be set before setXML
 * runs, and setXML must run before setAlarmState or no records get attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CALRIVEX.Lib.XML;

namespace CALRIVEX.Lib.Alarm
{
    public class ClsAlarm
    {
        /// <summary>
        /// Catalogue filled by setXML and searched by ID in setAlarmState.
        /// </summary>
        private List<AlarmDataXML> _AlmDataXMLList;

        public List<AlarmData> AlmDataList
        {
            get;
            set;
        }

        public XMLServerInfo info
        {
            get;
            set;
        }

        public const short ALARM_SELECT_MODE = 0;

        public const int ALARM_ACTIVE_CAMERA_ID = -1;

        /// <summary>
        /// Starts with AlarmAck cast to short; the remaining values have no AlarmControlCode name.
        /// </summary>
        public static short[] AlarmAckControl = new short[] { 
            (short)AlarmControlCode.AlarmAck,
            32, 
            33, 
            34, 
            35,
            36,
            37,
            38,
            39,
            40,
        };


        //alarm sound
        public const string CACHE_SOUND_PATH = "cache\\Sound";
        /// <summary>
        /// The leading backslash lets it be appended directly: CACHE_SOUND_PATH + alarmbuzzerfile
        /// gives cache\Sound\buzzer_alm.wav.
        /// </summary>
        public const string alarmbuzzerfile = "\\buzzer_alm.wav";

        public ClsAlarm()
        {
            this.AlmDataList = new List<AlarmData>();
            this._AlmDataXMLList = new List<AlarmDataXML>();
        }

        /// <summary>
        /// Returns -1 when the server reports ErrorCode -1, otherwise 0, even when some Alarm
        /// elements were dropped.
        /// </summary>
        public Int64 setXML()
        {
            // Cleared before the fetch, so repeat calls replace rather than append, and a failed
            // fetch leaves the catalogue empty.
            if (this._AlmDataXMLList.Count > 0)
            {
                this._AlmDataXMLList.Clear();
            }

            ResultDat strResult = new ResultDat();
            strResult = info.getStructureList(7, 0, info.UnitID);

            if (strResult.ErrorCode == -1)
            {
                return -1;
            }

            // Malformed XmlData makes Parse throw; this is outside the per-element catch, so the
            // exception reaches the caller.
            var xml = XElement.Parse(strResult.XmlData);

            // Descendants matches Alarm elements at any depth, not only direct children.
            var alarms = from AL in xml.Descendants("Alarm")
                         select AL;
            
            foreach (var al in alarms)
            {
                try
                {
                    // The reader walks this element's whole subtree, so attributes on nested
                    // elements are read too and later values overwrite earlier ones.
                    System.Xml.XmlReader XR = al.CreateReader();
                    AlarmDataXML item = new AlarmDataXML();
                    // Without these -1 defaults an element lacking SrcDevType would keep 0, which
                    // equals Camera, and get a camera suffix.
                    item.nSrcLID = -1;
                    item.nSrcDevType = -1;
                    
                    while (XR.Read())
                    {
                        switch (XR.NodeType)
                        {
                            case System.Xml.XmlNodeType.Element:
                                while (XR.MoveToNextAttribute())
                                {
                                    switch (XR.Name)
                                    {
                                        case "LogicalID":
                                            // int.Parse throws on a non-numeric value; the empty
                                            // catch then drops the whole element.
                                            item.nAlarmID = int.Parse(XR.Value);
                                            break;
                                        case "SrcType":
                                            item.nSrcType = int.Parse(XR.Value);
                                            break;
                                        case "SrcName":
                                            item.strSrcName = XR.Value;
                                            break;
                                        case "SrcDevType":
                                            item.nSrcDevType = int.Parse(XR.Value);
                                            break;
                                        case "SrcLID":
                                            item.nSrcLID = int.Parse(XR.Value);
                                            break;
                                        case "Display":
                                            item.strDisplay = XR.Value;
                                            break;
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    XR.Close();

                    // A missing Display attribute leaves strDisplay null, so Trim throws and the
                    // element is dropped. Example: Display "Gate ", SrcLID 42 gives "Gate
                    // C0000042" when global, or "Gate C0300042" with UnitID 3.
                    if (item.nSrcDevType == (int)AlarmSrcDevType.Camera)
                    {
                        item.strDisplay = item.strDisplay.Trim();
                        item.strDisplay += " ";
                        item.strDisplay += "C";
                        if (info.isGlobal)
                        {
                            item.strDisplay += item.nSrcLID.ToString("D7");
                        }
                        else
                        {
                            item.strDisplay += (info.UnitID.ToString("D2") + item.nSrcLID.ToString("D5"));
                        }
                        
                    }
                    else if (item.nSrcDevType == (int)AlarmSrcDevType.DVR)
                    {
                        // DVR names always use the unit prefix regardless of isGlobal, e.g. UnitID
                        // 3, SrcLID 42 gives "R0300042".
                        item.strDisplay = item.strDisplay.Trim();
                        item.strDisplay += " ";
                        item.strDisplay += "R";
                        item.strDisplay += (info.UnitID.ToString("D2") + item.nSrcLID.ToString("D5"));
                    }
                    // Reached only when parsing and naming succeed without an exception.
                    this._AlmDataXMLList.Add(item);
                }
                catch
                {
                }
            }

            return 0;
        }

        /// <summary>
        /// The three arrays are indexed in parallel by nAlarmIDList's length; a shorter state or
        /// source array throws IndexOutOfRangeException, leaving AlmDataList partly rebuilt.
        /// </summary>
        public void setAlarmState(int[] nAlarmIDList, short[] nAlarmStateList, short[] nSourceTypeList)
        {
            if (this.AlmDataList.Count != 0)
            {
                this.AlmDataList.Clear();
            }
            for (int i = 0; i < nAlarmIDList.Length; i++)
            {
                AlarmData item = new AlarmData();
                item.nAlarmID = nAlarmIDList[i];
                item.nAlarmState = nAlarmStateList[i];
                item.nSourceType = nSourceTypeList[i];
                if (this._AlmDataXMLList != null)
                {
                    // Linear search where the first match wins for duplicate IDs; the record is
                    // shared by reference, and no match leaves myStructAlmXML null.
                    for (int j = 0; j < this._AlmDataXMLList.Count; j++)
                    {
                        if (this._AlmDataXMLList[j].nAlarmID == item.nAlarmID)
                        {
                            item.myStructAlmXML = this._AlmDataXMLList[j];
                            break;
                        }
                    }
                }
                this.AlmDataList.Add(item);
                item = null;
            }
        }

    }
}
