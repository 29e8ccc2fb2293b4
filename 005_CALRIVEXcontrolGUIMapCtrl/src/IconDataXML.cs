/*
 * Plain data holder for one map icon: image number, source type and ID, x and y position, alarm
 * status and alarm camera, plus a list of occurred alarm IDs.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CALRIVEX.control.GUI.MapCtrl
{
    public class IconDataXML
    {
			private int _nIconImage;
			private string _strSrcType;
			private int _nSrcID;
			private int _nPosX;
			private int _nPosY;
			public int nAlarmStatus { get; set; }
			public int AlmCameraID { get; set; }
			/// <summary>
			/// Starts empty rather than null, so callers can add to it directly.
			/// </summary>
			public List<int> OccueredAlmID = new List<int>();
			public int nIconImage
			{
				get { return _nIconImage; }
				set { _nIconImage = value; }
			}
			public string strSrcType
			{
				get { return _strSrcType; }
				set { _strSrcType = value; }
			}
			public int nSrcID
			{
				get { return _nSrcID; }
				set { _nSrcID = value; }
			}
			public int nPosX
			{
				get { return _nPosX; }
				set { _nPosX = value; }
			}
			public int nPosY
			{
				get { return _nPosY; }
				set { _nPosY = value; }
			}
    }    // IconDataXML
}
