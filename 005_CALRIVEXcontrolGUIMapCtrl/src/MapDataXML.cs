/*
 * Plain data holder for one map: its ID, text and area ID, plus the icons placed on it as
 * IconDataXML entries.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CALRIVEX.control.GUI.MapCtrl
{
		public class MapDataXML
		{
				private int _nMapID;
				private string _strMapText;
				private int _nAreaID;

				/// <summary>
				/// Not created here, so it stays null until assigned.
				/// </summary>
				private List<IconDataXML> _IconDataXMLList;

				public int nMapID
				{
					get { return _nMapID; }
					set { _nMapID = value; }
				}
				public string strMapText
				{
					get { return _strMapText; }
					set { _strMapText = value; }
				}
				public int nAreaID
				{
					get { return _nAreaID; }
					set { _nAreaID = value; }
				}
				public List<IconDataXML> IconDataXMLList
				{
					get { return _IconDataXMLList; }
					set { _IconDataXMLList = value; }
				}
		}
}
