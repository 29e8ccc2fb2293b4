/*
 * The monitor tree: one MonitorGroup per monitor device of the area, one MonitorItem per monitor,
 * from the monitor list of XML_INFO (<MonitorDev DevId AreaID Title Model DevType CCNumber>
 * <Monitor LogicalID Chnl Title/>). The devices of the controller's own number (CCNumber) are the
 * home monitor groups, numbered in list order: the windows of the monitor program. A click on a
 * monitor (or on a device's title, for its first monitor) selects it, a double click locks it; the
 * context menu releases the selected monitor or opens the split chooser for it. Tree type 0 shows
 * the channel numbers, other types hide them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using CALRIVEX.Lib.Common;
using CALRIVEX.Lib.WriteLog;
using CALRIVEX.Lib.XML;

namespace CALRIVEX.control.GUI.LPanel
{
    public partial class MonitorPanel : UserControl
    {
        /// <summary>
        /// setXML rebuilds the tree from the monitor list: each MonitorDev becomes a GroupEntry
        /// kept in _Groups whatever its area, but only the groups of the requested area are placed
        /// in ItemList. The lookup methods search _Groups by monitor logical ID, compared as
        /// numbers, so they find monitors of every area and find nothing until setXML has run.
        /// setMonItemBorderVisibility frames one monitor and records it as the selected item, which
        /// the Release and Split menu items then act on; setXML clears that selection. Group click
        /// events are passed out unchanged, except a title click, which is forwarded as a click on
        /// the group's first monitor.
        /// </summary>
        private class GroupEntry
        {
            public MonitorGroup Group;
            public int AreaID;
            public string DevId;
            public string Model;
            /// <summary>
            /// Position of the device among the home devices in list order across all areas, from
            /// 0; -1 for a device of another controller number.
            /// </summary>
            public int HomeIdx = -1;
        }

        /// <summary>Devices of every area; only those of the area set are in the tree.</summary>
        private List<GroupEntry> _Groups = new List<GroupEntry>();
        private MonitorItem _SelectedItem;

        public event RoutedEventHandler onClickMonitorItem;
        public event MouseButtonEventHandler onDClickMonitorItem;
        public event EventHandler onReleaseEvent;
        public event EventHandler onSeparateEvent;
        public event EventHandler<XmlAnalyzeArgs> onXmlAnalzeException;
        public event EventHandler<RecvArg> onNotifyLogMessage;

        public MainLeftPanel.GetAreaNumberDelegate GetAreaNumberCall;
        public XMLServerInfo XML_INFO { get; set; }
        public ClsMonitorControlCustomizeSetting MonitorControlCustomizeSetting { get; set; }
        /// <summary>Number of this controller: the devices of this number are its home monitors.</summary>
        public int CCNumber { get; set; }

        public MonitorPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns -1 only when the XML cannot be fetched; devices that fail to parse are skipped
        /// and 0 is still returned.
        /// </summary>
        public long setXML(short area, int iMonitorTreeType)
        {
            if (onNotifyLogMessage != null)
                onNotifyLogMessage(this, new RecvArg("[CALL][MonitorPanel] setXML", LogLevel.DEBUG));

            // Clearing comes before the fetch, so a failed fetch leaves an empty tree and no
            // selection.
            ItemList.Children.Clear();
            _Groups.Clear();
            _SelectedItem = null;

            ResultDat resultData = XML_INFO.getStructureList((int)getInfoList.MONITOR, 0, XML_INFO.UnitID);
            if (resultData.ErrorCode == -1)
            {
                if (onNotifyLogMessage != null)
                    onNotifyLogMessage(this, new RecvArg("[ERROR][MonitorPanel] The error occurred by acquiring the XML data.", LogLevel.ERROR));
                return -1;
            }

            // The counter runs over all areas in list order, e.g. with CCNumber 5 the devices
            // numbered 5, 2, 5 get home numbers 0, -1, 1.
            int homeIdx = 0;
            foreach (XElement dev in XElement.Parse(resultData.XmlData).Descendants("MonitorDev"))
            {
                try
                {
                    // A missing or non-numeric AreaID, Chnl or LogicalID throws inside this try,
                    // so the device is left out of both _Groups and the tree and
                    // onXmlAnalzeException is raised, while later devices are still read.
                    GroupEntry entry = new GroupEntry { Group = new MonitorGroup(), AreaID = (int)dev.Attribute("AreaID"), DevId = (string)dev.Attribute("DevId"), Model = (string)dev.Attribute("Model") ?? string.Empty };
                    // A device without CCNumber compares null with CCNumber, which is never equal,
                    // so it is never home.
                    if ((int?)dev.Attribute("CCNumber") == CCNumber)
                    {
                        entry.HomeIdx = homeIdx++;
                    }
                    MonitorGroup group = entry.Group;
                    group.TitleString = (string)dev.Attribute("Title");
                    group.strDevType = (string)dev.Attribute("DevType");
                    // The lambda reads GetAreaNumberCall each time a group asks, so the delegate
                    // may be set after setXML; while it is null the groups get 0.
                    group.GetAreaNumberCall = () => GetAreaNumberCall != null ? GetAreaNumberCall() : 0;
                    group.MonitorControlCustomizeSetting = MonitorControlCustomizeSetting;
                    group.onGroupClicked += group_onGroupClicked;
                    group.onGroupDClicked += group_onGroupDClicked;
                    group.onTitleClicked += group_onTitleClicked;
                    foreach (XElement mon in dev.Elements("Monitor"))
                    {
                        // LogicalID is shown padded to four digits (7 becomes 0007) while the
                        // channel stays plain, which is why IDs are compared through SameID as
                        // numbers.
                        group.addItem(((int)mon.Attribute("Chnl")).ToString(), ((int)mon.Attribute("LogicalID")).ToString("D4"),
                            (string)mon.Attribute("Title"), entry.Model, iMonitorTreeType == 0 ? Visibility.Visible : Visibility.Collapsed);
                    }
                    _Groups.Add(entry);
                    if (entry.AreaID == area)
                    {
                        ItemList.Children.Add(group);
                    }
                }
                catch
                {
                    if (onXmlAnalzeException != null)
                        onXmlAnalzeException(null, new XmlAnalyzeArgs("[ERROR][MonitorPanel] XML Parse Error occurred in the middle of the analysis processing."));
                }
            }
            return 0;
        }

        /// <summary>
        /// The device of monitor lid in area: its monitors, ID, title and type, and its home group
        /// number (-1 when it is not a home monitor group).
        /// </summary>
        public bool GetGroupInfo(string area, string lid, out List<MonitorItem> items, out string devId, out string title, out string devType, out int homemonitorgroupidx)
        {
            int areaId;
            int.TryParse(area, out areaId);
            // An area that is not a number searches area 0; the first device of that area holding
            // the monitor wins.
            GroupEntry entry = _Groups.FirstOrDefault(g => g.AreaID == areaId && Items(g).Any(item => SameID(item.LogicalID, lid)));
            items = entry == null ? null : Items(entry).ToList();
            devId = entry == null ? string.Empty : entry.DevId;
            title = entry == null ? string.Empty : entry.Group.TitleString;
            devType = entry == null ? string.Empty : entry.Group.strDevType;
            homemonitorgroupidx = entry == null ? -1 : entry.HomeIdx;
            return entry != null;
        }

        /// <summary>Frames monitor lid and takes the frame off the others.</summary>
        public void setMonItemBorderVisibility(string lid, bool bSetupFlg)
        {
            _SelectedItem = null;
            // Searches every area; an ID held by no monitor leaves nothing framed and no
            // selection, and if several monitors share the ID all are framed and the last one
            // becomes the selection.
            foreach (MonitorItem item in _Groups.SelectMany(Items))
            {
                bool selected = SameID(item.LogicalID, lid);
                item.FrameBorder.Visibility = selected ? Visibility.Visible : Visibility.Hidden;
                if (selected)
                {
                    _SelectedItem = item;
                }
            }
        }

        public bool isHomeMonitor(string lid, ref string msg)
        {
            GroupEntry entry = Find(lid);
            if (entry == null)
            {
                msg = "[MonitorPanel] Monitor " + lid + " does not exist.";
                return false;
            }
            if (entry.HomeIdx < 0)
            {
                msg = "[MonitorPanel] Monitor " + lid + " is not a home monitor.";
                return false;
            }
            return true;
        }

        /// <summary>Monitor on channel chNo of home monitor group monWinNum, or -1.</summary>
        public short SearchHomeMonitorId(int chNo, int monWinNum)
        {
            // monWinNum is the zero-based home number given by setXML; chNo is matched as text
            // against ChnlID, which was made by int.ToString, and short.Parse turns 0007 back into
            // 7.
            GroupEntry entry = _Groups.FirstOrDefault(g => g.HomeIdx == monWinNum);
            MonitorItem item = entry == null ? null : Items(entry).FirstOrDefault(i => i.ChnlID == chNo.ToString());
            return item == null ? (short)-1 : short.Parse(item.LogicalID);
        }

        /// <summary>Channel of home monitor lid, or -1.</summary>
        public int SearchHomeMonitorChannel(string lid)
        {
            GroupEntry entry = Find(lid);
            // Channel is called only on a device found to hold lid, so its First always finds the
            // monitor.
            return (entry == null || entry.HomeIdx < 0) ? -1 : Channel(entry, lid);
        }

        /// <summary>Channel of monitor lid, or -1.</summary>
        public int SearchAllMonitorChannel(string lid)
        {
            GroupEntry entry = Find(lid);
            return entry == null ? -1 : Channel(entry, lid);
        }

        private static IEnumerable<MonitorItem> Items(GroupEntry entry)
        {
            return entry.Group.stkPanel.Children.OfType<MonitorItem>();
        }

        private static bool SameID(string a, string b)
        {
            int x, y;
            return int.TryParse(a, out x) && int.TryParse(b, out y) && x == y;
        }

        private GroupEntry Find(string lid)
        {
            // The area is ignored here, so the first device in list order holding lid decides.
            return _Groups.FirstOrDefault(g => Items(g).Any(item => SameID(item.LogicalID, lid)));
        }

        private static int Channel(GroupEntry entry, string lid)
        {
            return int.Parse(Items(entry).First(item => SameID(item.LogicalID, lid)).ChnlID);
        }

        private void group_onGroupClicked(object sender, RoutedEventArgs e)
        {
            if (onClickMonitorItem != null)
                onClickMonitorItem(sender, e);
        }

        private void group_onGroupDClicked(object sender, MouseButtonEventArgs e)
        {
            if (onDClickMonitorItem != null)
                onDClickMonitorItem(sender, e);
        }

        private void group_onTitleClicked(object sender, RoutedEventArgs e)
        {
            MonitorItem first = ((MonitorGroup)sender).stkPanel.Children.OfType<MonitorItem>().FirstOrDefault();
            if (first != null && onClickMonitorItem != null)
                onClickMonitorItem(first, e);
        }

        private void mnu_Release_Click(object sender, RoutedEventArgs e)
        {
            if (_SelectedItem != null && onReleaseEvent != null)
                onReleaseEvent(_SelectedItem, e);
        }

        private void mnu_Split_Click(object sender, RoutedEventArgs e)
        {
            // The device is found anew from the selected monitor's ID; without a selection nothing
            // opens.
            GroupEntry entry = _SelectedItem == null ? null : Find(_SelectedItem.LogicalID);
            if (entry == null)
            {
                return;
            }
            MonitorStyleWindow msw = new MonitorStyleWindow();
            // A model containing ASM970 picks the ASM chooser and names ASM970 in the prompt; any
            // other model is treated as GXD400.
            bool asm = entry.Model.Contains("ASM970");
            msw.SelectMonitorID(asm ? MonDevice.ASM : MonDevice.GXD);
            msw.label1.Text = Properties.Resources.msg1214 + (asm ? "ASM970" : "GXD400") + Properties.Resources.msg1215 + entry.Group.TitleString + Properties.Resources.msg1216;
            // The chooser's divide result is passed on through onSeparateEvent with the chooser's
            // own sender and arguments; the window itself is shown modeless at the cursor's screen
            // position.
            msw.onMonitoDivided += (s, args) => { if (onSeparateEvent != null) onSeparateEvent(s, args); };
            Point p = PointToScreen(Mouse.GetPosition(this));
            msw.Left = p.X;
            msw.Top = p.Y;
            msw.Show();
        }
    }
}
