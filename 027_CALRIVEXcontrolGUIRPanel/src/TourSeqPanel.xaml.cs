/*
 * Builds a WPF list of tour-sequence buttons from XML returned by XML_INFO and relays clicks on it
 * as events. Both setXML overloads remove the buttons they added earlier and ask XML_INFO for the
 * structure list. They read each TourSeq element's AreaID, LogicalID and Name attributes into
 * SeqOrPresetItemInfo records, sort them, and add one CommonListButton per record to TourSeqList.
 * The overload that takes an area number keeps only that area's sequences, with three-digit labels
 * and at most 128 buttons; the parameterless one keeps every area, with four-digit labels and at
 * most 5000. A click on a sequence button raises TourSeqBtnClick and then copies that button's
 * identifiers into this panel's properties, while the transport buttons raise SeqCtlBtnClick with
 * a ControlCode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using CALRIVEX.Lib.XML;
using System.Xml.Linq;
using System.Xml;
using CALRIVEX.Lib.Common;

namespace CALRIVEX.control.GUI.RPanel
{
    /// <summary>
    /// TourSeqpanel.xaml の相互作用ロジック
    /// </summary>
    public partial class TourSeqPanel : UserControl
    {
        /// <summary>
        /// Raised by TourSequence_Click, which wraps the routed event args in MyClickArgs.
        /// </summary>
        public event EventHandler<MyClickArgs> MyClick;
        /// <summary>
        /// Raised with the clicked CommonListButton as sender and before the selection properties
        /// are updated, so a handler reading this panel's AreaID or SeqID still sees the previous
        /// selection.
        /// </summary>
        public event EventHandler TourSeqBtnClick;
        /// <summary>
        /// Carries which transport action was pressed; each transport click handler below fills
        /// code from ControlCodeKind.
        /// </summary>
        public event EventHandler<ControlCode> SeqCtlBtnClick;

        /// <summary>
        /// 配列のボタン達
        /// </summary>
        private CommonListButton[] W_TSeqItem;

        /// <summary>
        /// Must be assigned before either setXML runs, because both dereference it with no null
        /// check.
        /// </summary>
        public XMLServerInfo XML_INFO { get; set; }

        /// <summary>
        /// MAX Sequence Number
        /// </summary>
        const int MAX_SEQ_NUM = 128;
        /// <summary>
        /// Button cap for the parameterless setXML, which lists every area; MAX_SEQ_NUM caps the
        /// per-area overload.
        /// </summary>
        const int MAX_SEQ_NEM_GLOBAL = 5000;

        /// <summary>
        /// MAX Sequence Nam Length
        /// </summary>
        const int MAX_SEQ_NAM_LEN = 9;
        // for sub seq name in the sequence list button
        const int SUB_SEQ_NAM_LEN = 8;

        /// <summary>
        /// AreaID, SeqID, SeqType and UnitID hold the identifiers of the last clicked sequence
        /// button, copied in tsb_OnButtonNameClick; until a click they keep their defaults.
        /// </summary>
        public int AreaID { get; set; }
        public int SeqID { get; set; }
        public int SeqType { get; set; }
        public int UnitID { get; set; }
        /// <summary>
        /// Becomes true on the first sequence click, and nothing here resets it, not even
        /// rebuilding the list.
        /// </summary>
        public bool IsItemSelected { get; set; }

        /// <summary>
        /// ツアーシーケンスパネルをコンストラクタ
        /// </summary>
        public TourSeqPanel()
        {
            // Creates the XAML elements, including TourSeqList, which setXML fills later.
            InitializeComponent();
            IsItemSelected = false;
            SeqType = 0;
        }

        #region for XML
        /// <summary>
        /// Rebuilds the list for one area. It returns -1 when the structure request reports
        /// ErrorCode -1, after the old buttons have already been removed, and 0 otherwise, even
        /// when no element matched.
        /// </summary>
        public long setXML(Int16 area_number)
        {
            // Only buttons recorded in W_TSeqItem are removed, so other children of TourSeqList
            // stay; this must run before W_TSeqItem is replaced, or the old buttons could no
            // longer be found.
            if (W_TSeqItem != null)
                foreach (CommonListButton U in W_TSeqItem)
                    TourSeqList.Children.Remove(U);

            ResultDat xml_data = new ResultDat();
            xml_data = XML_INFO.getStructureList(6, 0, XML_INFO.UnitID);
            if (xml_data.ErrorCode == -1)
                return -1;

            // Descendants finds TourSeq elements at any depth; the query is deferred, so each
            // Count() and foreach walks the parsed tree again.
            var SerInfo = from n in XElement.Parse(xml_data.XmlData).Descendants("TourSeq") select n;

            // Sized for all TourSeq elements, not only the matching ones, so slots from
            // SortSerArrayPos onward stay null and are skipped by the null check when buttons are
            // built.
            SeqOrPresetItemInfo[] SortSerArray = new SeqOrPresetItemInfo[SerInfo.Count()];
            int SortSerArrayPos = 0;

            foreach (XElement dTourSeq in SerInfo)
            {
                try
                {
                    XmlReader xr = dTourSeq.CreateReader();
                    String SeqName = null;
                    // The explicit int conversion throws when AreaID is missing or not an integer,
                    // and the empty catch then skips that element.
                    if ((int)dTourSeq.Attribute("AreaID") == area_number)
                    {
                        SortSerArray[SortSerArrayPos] = new SeqOrPresetItemInfo();

                        // The reader walks the element and all its descendants, so a same-named
                        // attribute on a nested element overwrites the value read from the TourSeq
                        // element. A value that fails TryParse leaves the field as it was.
                        while (xr.Read())
                            if ((xr.NodeType == XmlNodeType.Element))
                                while (xr.MoveToNextAttribute())
                                    switch (xr.Name)
                                    {
                                        case ("AreaID"):
                                            {
                                                int temp_int;
                                                if (int.TryParse(xr.Value, out temp_int))
                                                    SortSerArray[SortSerArrayPos].SP_AreaID = temp_int;
                                                break;
                                            }
                                        case ("LogicalID"):
                                            {
                                                int temp_int;
                                                if (int.TryParse(xr.Value, out temp_int))
                                                    SortSerArray[SortSerArrayPos].SP_SeqNum = temp_int;
                                                break;
                                            }
                                        case ("Name"):
                                            SeqName = xr.Value;
                                            break;
                                    }
                        xr.Close();
                        xr = null;
                        if (SeqName != null)
                            SeqName = SeqName.Trim();

                        // Example: LogicalID 7 with no Name, or a name of only spaces, gives "007"
                        // as both button text and tooltip.
                        if (String.IsNullOrEmpty(SeqName))  // if seqname is empty
                        {
                            SortSerArray[SortSerArrayPos].SP_BtnName = SortSerArray[SortSerArrayPos].SP_SeqNum.ToString("D3");
                            SortSerArray[SortSerArrayPos].SP_ToolTip = SortSerArray[SortSerArrayPos].SP_BtnName;
                        }
                        else
                        {
                            SortSerArray[SortSerArrayPos].SP_ToolTip = SortSerArray[SortSerArrayPos].SP_SeqNum.ToString("D3") + "_" + SeqName;

                            // Names of up to 9 characters are shown whole; longer ones keep 8
                            // characters plus "... ". For example "EntranceGate" gives the button
                            // "007_Entrance... ", while the tooltip keeps "007_EntranceGate".
                            if (SeqName.Length > MAX_SEQ_NAM_LEN)
                            {
                                SeqName = SeqName.Substring(0, SUB_SEQ_NAM_LEN) + "... ";
                            }
                            SortSerArray[SortSerArrayPos].SP_BtnName = SortSerArray[SortSerArrayPos].SP_SeqNum.ToString("D3") + "_" + SeqName;
                        }
                        // Advanced only after a record is complete; if an exception comes earlier,
                        // the half-filled slot is overwritten by the next matching element.
                        SortSerArrayPos++;
                    }
                }
                catch { }
            }

            W_TSeqItem = new CommonListButton[SerInfo.Count()];
            int WTourSeqItemPos = 0;

            Int16 temp_UnitID = XML_INFO.UnitID;

            // Ordering comes from SeqOrPresetItemInfo's own comparison; the unused null slots are
            // sorted along with the records.
            Array.Sort(SortSerArray);
            foreach (SeqOrPresetItemInfo S in SortSerArray)
            {
                // At most 128 buttons are added; any records past that are dropped without notice.
                if (WTourSeqItemPos < MAX_SEQ_NUM && S != null)
                {
                    CommonListButton NewB = new CommonListButton();
                    // Each button routes its name click through tsb_OnButtonNameClick, which makes
                    // it this panel's selection.
                    NewB.OnButtonNameClick += new EventHandler<SeqEventArgs>(tsb_OnButtonNameClick);
                    NewB.AreaID = S.SP_AreaID;
                    NewB.SeqID = S.SP_SeqNum;
                    NewB.SeqType = 0;
                    NewB.UnitID = temp_UnitID;
                    NewB.Button_Name = S.SP_BtnName;
                    NewB.strToolTip = S.SP_ToolTip;

                    TourSeqList.Children.Add(NewB);
                    W_TSeqItem[WTourSeqItemPos] = NewB;
                    WTourSeqItemPos++;
                }
            }
            SerInfo = null;
            SortSerArray = null;
            return 0;
        }

        // set XML file for GUI
        internal void setXML()
        {
            // Same rebuild as the per-area overload, but with no AreaID filter, four-digit numbers
            // and a cap of 5000; a failed request returns silently after the old buttons are
            // removed.
            if (W_TSeqItem != null)
                foreach (CommonListButton U in W_TSeqItem)
                    TourSeqList.Children.Remove(U);

            ResultDat xml_data = new ResultDat();
            xml_data = XML_INFO.getStructureList(6, 0, XML_INFO.UnitID);
            if (xml_data.ErrorCode == -1)
                return;

            var SerInfo = from n in XElement.Parse(xml_data.XmlData).Descendants("TourSeq") select n;

            SeqOrPresetItemInfo[] SortSerArray = new SeqOrPresetItemInfo[SerInfo.Count()];
            int SortSerArrayPos = 0;

            foreach (XElement dTourSeq in SerInfo)
            {
                try
                {
                    XmlReader xr = dTourSeq.CreateReader();
                    String SeqName = null;

                    // With no area filter, every TourSeq element gets a record, so null slots
                    // remain at the end only where the catch skipped an element.
                    SortSerArray[SortSerArrayPos] = new SeqOrPresetItemInfo();
                    while (xr.Read())
                            if ((xr.NodeType == XmlNodeType.Element))
                                while (xr.MoveToNextAttribute())
                                    switch (xr.Name)
                                    {
                                        case ("AreaID"):
                                            {
                                                int temp_int;
                                                if (int.TryParse(xr.Value, out temp_int))
                                                    SortSerArray[SortSerArrayPos].SP_AreaID = temp_int;
                                                break;
                                            }
                                        case ("LogicalID"):
                                            {
                                                int temp_int;
                                                if (int.TryParse(xr.Value, out temp_int))
                                                    SortSerArray[SortSerArrayPos].SP_SeqNum = temp_int;
                                                break;
                                            }
                                        case ("Name"):
                                            SeqName = xr.Value;
                                            break;
                                    }
                    xr.Close();
                    
                    if (SeqName != null)
                        SeqName = SeqName.Trim();

                    if (String.IsNullOrEmpty(SeqName))  // if seqname is empty
                    {
                        // D4 pads to four digits; for example LogicalID 7 gives "0007", and a long
                        // name gives "0007_Entrance... ".
                        SortSerArray[SortSerArrayPos].SP_BtnName = SortSerArray[SortSerArrayPos].SP_SeqNum.ToString("D4");
                        SortSerArray[SortSerArrayPos].SP_ToolTip = SortSerArray[SortSerArrayPos].SP_BtnName;
                    }
                    else
                    {
                        SortSerArray[SortSerArrayPos].SP_ToolTip = SortSerArray[SortSerArrayPos].SP_SeqNum.ToString("D4") + "_" + SeqName;
                        if (SeqName.Length > MAX_SEQ_NAM_LEN)
                        {
                            SeqName = SeqName.Substring(0, SUB_SEQ_NAM_LEN) + "... ";
                        }
                        SortSerArray[SortSerArrayPos].SP_BtnName = SortSerArray[SortSerArrayPos].SP_SeqNum.ToString("D4") + "_" + SeqName;
                    }
                    SortSerArrayPos++;
                }
                catch { }
            }

            W_TSeqItem = new CommonListButton[SerInfo.Count()];
            int WTourSeqItemPos = 0;

            int temp_UnitID = XML_INFO.UnitID;

            Array.Sort(SortSerArray);
            foreach (SeqOrPresetItemInfo S in SortSerArray)
            {
                // Up to 5000 buttons, across all areas.
                if (WTourSeqItemPos < MAX_SEQ_NEM_GLOBAL && S != null)
                {
                    CommonListButton NewB = new CommonListButton();
                    NewB.OnButtonNameClick += new EventHandler<SeqEventArgs>(tsb_OnButtonNameClick);
                    NewB.AreaID = S.SP_AreaID;
                    NewB.SeqID = S.SP_SeqNum;
                    NewB.SeqType = 0;
                    NewB.UnitID = temp_UnitID;
                    NewB.Button_Name = S.SP_BtnName;
                    NewB.strToolTip = S.SP_ToolTip;

                    TourSeqList.Children.Add(NewB);
                    W_TSeqItem[WTourSeqItemPos] = NewB;
                    WTourSeqItemPos++;
                }
            }
            SerInfo = null;
        }

        
        #endregion

        /// <summary>
        /// Tour Sequence Click
        /// </summary>
        private void TourSequence_Click(object sender, RoutedEventArgs e)
        {
            // Raised only when a handler is attached.
            if (MyClick != null)
            {
                MyClick(this, new MyClickArgs(e));
            }
        }

        /// <summary>
        /// Sequence Previous Step
        /// </summary>
        private void btn_prevstep_Click(object sender, RoutedEventArgs e)
        {
            // Each transport button sends one ControlCodeKind value cast to int; nothing is sent
            // when no handler is attached.
            if (SeqCtlBtnClick != null)
                SeqCtlBtnClick(this, new ControlCode() { code = (int)ControlCodeKind.PreviousStep });
        }

        /// <summary>
        /// Sequence Pause
        /// </summary>
        private void btn_pause_Click(object sender, RoutedEventArgs e)
        {
            if (SeqCtlBtnClick != null)
                SeqCtlBtnClick(this, new ControlCode() { code = (int)ControlCodeKind.Pause });
        }

        /// <summary>
        /// Sequence Run
        /// </summary>
        private void btn_run_Click(object sender, RoutedEventArgs e)
        {
            if (SeqCtlBtnClick != null)
                SeqCtlBtnClick(this, new ControlCode() { code = (int)ControlCodeKind.Run });
        }

        /// <summary>
        /// Sequence Next Step
        /// </summary>
        private void btn_nextstep_Click(object sender, RoutedEventArgs e)
        {
            if (SeqCtlBtnClick != null)
                SeqCtlBtnClick(this, new ControlCode() { code = (int)ControlCodeKind.NextStep });
        }

        /// <summary>
        /// Sequence Stop
        /// </summary>
        private void btn_stop_Click(object sender, RoutedEventArgs e)
        {
            if (SeqCtlBtnClick != null)
                SeqCtlBtnClick(this, new ControlCode() { code = (int)ControlCodeKind.Stop });
        }

        private void tsb_OnButtonNameClick(object sender, EventArgs e)
        {
            // Forwarded before the selection is stored, so handlers get the button itself as
            // sender.
            if (TourSeqBtnClick != null)
                TourSeqBtnClick(sender, e);

            IsItemSelected = true;

            // A sender that is not a CommonListButton still sets IsItemSelected but leaves the
            // stored identifiers unchanged.
            if (sender as CommonListButton != null)
            {
                AreaID = (sender as CommonListButton).AreaID;
                SeqID = (sender as CommonListButton).SeqID;
                SeqType = (sender as CommonListButton).SeqType;
                UnitID = (sender as CommonListButton).UnitID;
            }
        }
    }
}
