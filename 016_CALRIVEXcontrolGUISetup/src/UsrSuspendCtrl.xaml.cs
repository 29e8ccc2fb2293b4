/*
 * Shows a list of alarms as checkable rows and turns the user's choices into suspend submissions.
 * AddAlarmList fills two panels alternately (list index 0,2,4… into listView1, 1,3,5… into
 * listView2), records each row's starting check state in _blnItemChkStateArray and counts checked
 * rows in nCheckNum. Every later loop rebuilds the flat index with the same even/odd rule. Row
 * clicks (item_MyClick) and the select-all box (chkAllSelect_Click) keep nCheckNum, the
 * three-state select-all box and the _blnChgSuspendFlg change flag in step with that snapshot. A
 * submit raises either one MyClick message for the whole list or MySubmitClick with one AlarmData
 * per row, then takes a new snapshot. AddAlarmList must run before any click or submit, since
 * those index the snapshot array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALRIVEX.Lib.Alarm;
using CALRIVEX.Lib.Common;
using CALRIVEX.Lib.OperationLog;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace CALRIVEX.control.GUI.Setup
{
    /// <summary>
    /// UsrSuspendCtrl.xaml の相互作用ロジック
    /// </summary>
    public partial class UsrSuspendCtrl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Carries only string messages: the reset text from SuspResetClick, or one of the two
        /// whole-list messages from opeSubmitSuspendData.
        /// </summary>
        public event System.EventHandler<RecvArg> MyClick;
        /// <summary>
        /// Raised by opeSubmitSuspendData with the per-row AlarmData list when the submit is not a
        /// whole-list one.
        /// </summary>
        public event System.EventHandler<RecvStructArg> MySubmitClick;
        /// <summary>
        /// Set while the current check marks differ, or may differ, from the snapshot in
        /// _blnItemChkStateArray; cleared on reset and submit, and exposed as BlnChgSuspendFlg.
        /// </summary>
        private bool _blnChgSuspendFlg;
        /// <summary>
        /// Snapshot of each row's check state in flat order (even index = listView1, odd =
        /// listView2); sized by AddAlarmList and overwritten on submit, so its length must equal
        /// the total row count.
        /// </summary>
        private bool[] _blnItemChkStateArray;
        //チェック個数
        private int nCheckNum;

        private bool _isAlmArmDis = true;
        /// <summary>
        /// When false, opeSubmitSuspendData never takes a whole-list path and always submits row by
        /// row; it stays true until SetAlarmArmDisarm changes it.
        /// </summary>
        private bool _isALMArmDisAll = true;

        /// <summary>
        /// Kind of submit opeSubmitSuspendData sends: one of the two whole-list MyClick messages,
        /// or the per-row MySubmitClick list.
        /// </summary>
        private enum ArmControlType
        {
            AllDisarm = 0,
            AllArm,
            OneByOne,
        }

        /// <summary>
        /// Public so that MyClick listeners can compare the message against them.
        /// </summary>
        public const string STR_SUSPNED_ALL_SELECT = "SuspendAllSelect";
        public const string STR_SUPEND_RESET = "SuspendReset";
        public const string STR_SUSPNED_ALL_DISALARM = "SuspendAllDisAlarm";
        /// <summary>
        /// サスペンドの最大文字数
        /// </summary>
        private const int MAX_SRC_LEN = 20;
        /// <summary>
        /// Row text widths: AddAlarmList pads or cuts the source name to MAX_SRC_LEN characters and
        /// the display text to MAX_DISP_LEN.
        /// </summary>
        private const int MAX_DISP_LEN = 40;
        public UsrSuspendCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lets the owner ask whether unsubmitted check changes exist, or clear the flag; setting
        /// it leaves the snapshot untouched.
        /// </summary>
        public bool BlnChgSuspendFlg
        {
            set { _blnChgSuspendFlg = value; }
            get { return _blnChgSuspendFlg; }
        }
        /// <summary>
        /// nCheckNum holds the number of checked rows, and this rule overrides the box's own
        /// toggle: none checked → check all, all checked → uncheck all, some checked → check all.
        /// Example with 5 rows and 2 checked: the else branch sets the box to true and nCheckNum to
        /// 5.
        /// </summary>
        private void chkAllSelect_Click(object sender, RoutedEventArgs e)
        {
            if (nCheckNum == 0)
            {
                this.chkAllSelect.IsChecked = true;
                nCheckNum = listView1.Children.Count + listView2.Children.Count;
            }
            else if (nCheckNum == (listView1.Children.Count + listView2.Children.Count))
            {
                this.chkAllSelect.IsChecked = false;
                nCheckNum = 0;
            }
            else
            {
                this.chkAllSelect.IsChecked = true;
                nCheckNum = listView1.Children.Count + listView2.Children.Count;
            }

            // Pushes the box's new value onto every row in both panels, so the rows agree with
            // nCheckNum.
            for (int i = 0; i < listView1.Children.Count; i++)
                if (listView1.Children.Count > 0)
                    ((UsrSuspendCtrlItem)listView1.Children[i]).IsChecked = chkAllSelect.IsChecked;
            for (int i = 0; i < listView2.Children.Count; i++)
                if (listView2.Children.Count > 0)
                    ((UsrSuspendCtrlItem)listView2.Children[i]).IsChecked = chkAllSelect.IsChecked;


            // A select-all click on a clean state marks it changed without comparing; only when
            // the flag is already set is the snapshot checked again, and the flag cleared if every
            // row matches it.
            if (_blnChgSuspendFlg == false)
                _blnChgSuspendFlg = true;
            else if (_blnChgSuspendFlg == true)
            {

                int iIndexOfList = 0;
                int iIndexOfList1 = 0;
                int iIndexOfList2 = 0;
                // Maps even flat indexes to the next listView1 row and odd ones to the next
                // listView2 row; a break leaves iIndexOfList below the total, so the flag stays
                // set.
                for (iIndexOfList = 0; iIndexOfList < listView1.Children.Count + listView2.Children.Count; iIndexOfList++)
                {
                    if (iIndexOfList % 2 == 0)
                    {
                        if (_blnItemChkStateArray[iIndexOfList] != ((UsrSuspendCtrlItem)listView1.Children[iIndexOfList1]).IsChecked)
                            break;
                        iIndexOfList1++;
                    }
                    else
                    {
                        if (_blnItemChkStateArray[iIndexOfList] != ((UsrSuspendCtrlItem)listView2.Children[iIndexOfList2]).IsChecked)
                            break;
                        iIndexOfList2++;
                    }
                }

                // Reaching the total means no row differed from the snapshot.
                if (iIndexOfList == (listView1.Children.Count + listView2.Children.Count))
                    _blnChgSuspendFlg = false;
            }
        }


        //クリアボタン処理
        public void SuspResetClick()
        {
            // Clears the change flag and only notifies; no rows or snapshot entries change here.
            _blnChgSuspendFlg = false;
            if (MyClick != null)
            {
                MyClick(this, new RecvArg(new System.EventArgs(), UsrSuspendCtrl.STR_SUPEND_RESET));
            }
        }

        //サブミット処理
        public void SuspSubmitClick()
        {
            // The flag is cleared before the submit because the submit replaces the snapshot with
            // the current marks.
            _blnChgSuspendFlg = false;
            opeSubmitSuspendData();

        }

        public void opeSubmitSuspendData()
        {
            // Always true, so the comparison below reduces to isChk && _isALMArmDisAll.
            bool isAllSelectChecked = true;
            //操作ログ                               
            try
            {
                // サスペンド登録
                clsCtrlOpeLog.Setup.Disarmed.Write((clsCtrlOpeLog.Setup.Disarmed.OpeType)1, false/*対象となった件数が0でも書くように*/);
            }
            catch { }

            // A failure in the operation-log write above is swallowed, so the submit still goes
            // ahead. A null (partial) select-all box keeps OneByOne.
            ArmControlType eArmControlType = ArmControlType.OneByOne;
            // Mapping: box checked and whole-list allowed → AllArm; box unchecked and allowed →
            // AllDisarm; anything else → per row. E.g. 3 of 5 rows checked leaves the box null, so
            // the per-row path is taken.
            if (chkAllSelect.IsChecked != null)
            {
                bool isChk = (bool)chkAllSelect.IsChecked;
                if (isChk)
                {
                    if (isChk == isAllSelectChecked && _isALMArmDisAll)
                        eArmControlType = ArmControlType.AllArm;
                }
                else if (_isALMArmDisAll)
                    eArmControlType = ArmControlType.AllDisarm;
            }

            // The snapshot is refreshed for every submit kind, before the early returns, so later
            // clicks compare against what was just submitted. Row i sits at position i/2 of its
            // panel: i=3 → listView2[1].
            int iIndexOfList = 0;
            for (iIndexOfList = 0; iIndexOfList < listView1.Children.Count + listView2.Children.Count; iIndexOfList++)
            {
                UIElementCollection items = (iIndexOfList % 2 == 0) ? listView1.Children : listView2.Children;
                _blnItemChkStateArray[iIndexOfList] = (bool)((UsrSuspendCtrlItem)items[iIndexOfList / 2]).IsChecked;
            }

            //全部全解除
            if (eArmControlType == ArmControlType.AllDisarm)
            {
                // Box unchecked: sends STR_SUSPNED_ALL_SELECT and no per-row list.
                if (MyClick != null)
                    MyClick(this, new RecvArg(new System.EventArgs(), UsrSuspendCtrl.STR_SUSPNED_ALL_SELECT));
                return;
            }
            //全部アラーム解除
            else if (eArmControlType == ArmControlType.AllArm)
            {
                // Box checked: sends STR_SUSPNED_ALL_DISALARM and no per-row list.
                if (MyClick != null)
                    MyClick(this, new RecvArg(new System.EventArgs(), UsrSuspendCtrl.STR_SUSPNED_ALL_DISALARM));
                return;
            }

            //個別
            List<AlarmData> _listAlmAckState = new List<AlarmData>();
            // Per-row path builds one AlarmData per row in flat order. The ID is parsed back from
            // the row's five-digit text ("00042" → 42), and the state is 3 for a checked row and 2
            // for an unchecked one.
            string strAlarmID;
            int iIndexOfAlm1 = 0;
            int iIndexOfAlm2 = 0;
            for (iIndexOfList = 0; iIndexOfList < (listView1.Children.Count + listView2.Children.Count); iIndexOfList++)
            {
                AlarmData tempAlmAckState = new AlarmData();
                if (iIndexOfList % 2 == 0)
                {
                    strAlarmID = ((UsrSuspendCtrlItem)listView1.Children[iIndexOfAlm1]).AlarmID;
                    tempAlmAckState.nAlarmID = Int32.Parse(strAlarmID);
                    if (((UsrSuspendCtrlItem)listView1.Children[iIndexOfAlm1]).IsChecked == true)
                        tempAlmAckState.nAlarmState = 3;
                    else
                        tempAlmAckState.nAlarmState = 2;
                    iIndexOfAlm1++;
                }
                else
                {
                    strAlarmID = ((UsrSuspendCtrlItem)listView2.Children[iIndexOfAlm2]).AlarmID;
                    tempAlmAckState.nAlarmID = Int32.Parse(strAlarmID);
                    if (((UsrSuspendCtrlItem)listView2.Children[iIndexOfAlm2]).IsChecked == true)
                        tempAlmAckState.nAlarmState = 3;
                    else
                        tempAlmAckState.nAlarmState = 2;
                    iIndexOfAlm2++;
                }
                _listAlmAckState.Add(tempAlmAckState);

            }

            // The per-row list goes out only through this event, and nothing is sent if no handler
            // is attached.
            if (MySubmitClick != null)
            {
                MySubmitClick(this, new RecvStructArg(new System.EventArgs(), _listAlmAckState));
            }
        }

        /// <summary>
        /// Rebuilds both panels from myAlarm.AlmDataList and resets nCheckNum and the snapshot;
        /// Clear discards the previous rows along with their click subscriptions.
        /// </summary>
        public void AddAlarmList(ClsAlarm myAlarm)
        {
            int iIndexOfList;
            List<AlarmData> _listAlmAckState = new List<AlarmData>();
            // The list created above is replaced by the alarm object's own list, whose entries are
            // read here and not modified.
            _listAlmAckState = myAlarm.AlmDataList;

            listView1.Children.Clear();
            listView2.Children.Clear();

            nCheckNum = 0;
            // The snapshot length equals the alarm count, which matches the row total every other
            // loop uses.
            _blnItemChkStateArray = new bool[_listAlmAckState.Count];

            for (iIndexOfList = 0; iIndexOfList < _listAlmAckState.Count; iIndexOfList++)
            {
                UsrSuspendCtrlItem myUsrSuspCtrlItem = new UsrSuspendCtrlItem();
                //サスペンド種別とサスペンドメッセージの文字列の最大長を20/40に制限すること
                string strType = _listAlmAckState[iIndexOfList].myStructAlmXML.strSrcName;
                string strMess = _listAlmAckState[iIndexOfList].myStructAlmXML.strDisplay;
                // Fixed-width fitting: a 7-character source name is padded to 20, a 25-character
                // one cut to its first 20; the display text works the same way with 40.
                if (strType.Length <= MAX_SRC_LEN)
                    strType = strType.PadRight(MAX_SRC_LEN);
                else
                    strType = strType.Remove(MAX_SRC_LEN);
                if (strMess.Length > MAX_DISP_LEN)
                    strMess = strMess.Remove(MAX_DISP_LEN);
                else
                    strMess = strMess.PadRight(MAX_DISP_LEN);
                myUsrSuspCtrlItem.FontSize = 12;
                // Zero-padded five-digit ID (42 → "00042"); it is both the row's visible label and
                // the key that item_MyClick matches on.
                myUsrSuspCtrlItem.AlarmID = _listAlmAckState[iIndexOfList].nAlarmID.ToString("D5");
                myUsrSuspCtrlItem.AlarmType = strType;
                myUsrSuspCtrlItem.AlarmInfo = strMess;
                // Each row reports its clicks here, with its AlarmID as the message.
                myUsrSuspCtrlItem.MyClick += new System.EventHandler<CALRIVEX.Lib.Common.RecvArg>(item_MyClick);


                // Starting state from nAlarmState: 0 or 4 → checked and counted; 5 → unchecked
                // with orange text; any other value → unchecked.
                if (_listAlmAckState[iIndexOfList].nAlarmState == 0 ||
                     _listAlmAckState[iIndexOfList].nAlarmState == 4)
                {
                    myUsrSuspCtrlItem.IsChecked = true;
                    nCheckNum++;
                }
                else if (_listAlmAckState[iIndexOfList].nAlarmState == 5)
                {
                    myUsrSuspCtrlItem.IsChecked = false;
                    myUsrSuspCtrlItem.ItemForeColor(Brushes.Orange);
                }
                else
                {
                    myUsrSuspCtrlItem.IsChecked = false;
                }
                // Records the starting mark as the snapshot entry for this flat index.
                _blnItemChkStateArray[iIndexOfList] = (bool)myUsrSuspCtrlItem.IsChecked;

                // Even indexes go to listView1 and odd ones to listView2, so with 5 alarms
                // listView1 holds 0,2,4 and listView2 holds 1,3.
                if (iIndexOfList % 2 == 0)
                {
                    listView1.Children.Add(myUsrSuspCtrlItem);
                }
                else
                {
                    listView2.Children.Add(myUsrSuspCtrlItem);
                }
            }

            // Sets the select-all box from the count: all, none or partial (null).
            CheckAllSelectState();
        }

        /// <summary>
        /// Row click handler: adjusts nCheckNum by the row's new state, finds the row's flat index
        /// by matching e.MyMes against AlarmID, then updates the change flag.
        /// </summary>
        private void item_MyClick(object sender, CALRIVEX.Lib.Common.RecvArg e)
        {
            int iIndexOfList = 0;
            int iIndexOfList1 = 0;
            int iIndexOfList2 = 0;
            UsrSuspendCtrlItem item = sender as UsrSuspendCtrlItem;
            if (item != null)
            {
                if (item.IsChecked == true)
                    nCheckNum++;
                else
                    nCheckNum--;
                // The search uses the same even/odd walk; on a match, iIndexOfList is the row's
                // index into the snapshot.
                for (iIndexOfList = 0; iIndexOfList < listView1.Children.Count + listView2.Children.Count; iIndexOfList++)
                {
                    if (iIndexOfList % 2 == 0)
                    {
                        UsrSuspendCtrlItem tempItem = listView1.Children[iIndexOfList1] as UsrSuspendCtrlItem;
                        if (tempItem != null && tempItem.AlarmID == e.MyMes)
                            break;
                        iIndexOfList1++;
                    }
                    else
                    {
                        UsrSuspendCtrlItem tempItem = listView2.Children[iIndexOfList2] as UsrSuspendCtrlItem;
                        if (tempItem != null && tempItem.AlarmID == e.MyMes)
                            break;
                        iIndexOfList2++;
                    }
                }

                // On a clean state, the flag is set only if this row now differs from its
                // snapshot; if it is already set, all rows are rescanned, because this click may
                // have restored the last differing row.
                if (_blnChgSuspendFlg == false && _blnItemChkStateArray[iIndexOfList] != item.IsChecked)
                {
                    _blnChgSuspendFlg = true;
                }
                else if (_blnChgSuspendFlg == true)
                {
                    iIndexOfList = 0;
                    iIndexOfList1 = 0;
                    iIndexOfList2 = 0;
                    for (iIndexOfList = 0; iIndexOfList < listView1.Children.Count + listView2.Children.Count; iIndexOfList++)
                    {
                        if (iIndexOfList % 2 == 0)
                        {
                            UsrSuspendCtrlItem tempItem = listView1.Children[iIndexOfList1] as UsrSuspendCtrlItem;
                            if (tempItem != null)
                            {
                                if (_blnItemChkStateArray[iIndexOfList] != tempItem.IsChecked)
                                    break;
                            }
                            iIndexOfList1++;
                        }
                        else
                        {
                            UsrSuspendCtrlItem tempItem = listView2.Children[iIndexOfList2] as UsrSuspendCtrlItem;
                            if (tempItem != null)
                            {
                                if (_blnItemChkStateArray[iIndexOfList] != tempItem.IsChecked)
                                    break;
                            }
                            iIndexOfList2++;
                        }
                    }

                    // Reaching the total means every row matches the snapshot again.
                    if (iIndexOfList == (listView1.Children.Count + listView2.Children.Count))
                        _blnChgSuspendFlg = false;
                }

                // Brings the select-all box back in line with the new count.
                CheckAllSelectState();
            }
        }

        private void CheckAllSelectState()
        {
            // With zero rows the first branch wins (0 == 0), so the box shows checked.
            if (nCheckNum == (listView1.Children.Count + listView2.Children.Count))
            {
                chkAllSelect.IsChecked = true;
            }
            else if (nCheckNum == 0)
            {
                chkAllSelect.IsChecked = false;
            }
            else
            {
                // Null gives the box its indeterminate look for a partial selection and makes
                // opeSubmitSuspendData submit row by row.
                chkAllSelect.IsChecked = null;
            }
        }

        /// <summary>
        /// isALMArmDisAll decides whether a fully checked or fully unchecked list may use the
        /// whole-list messages in opeSubmitSuspendData.
        /// </summary>
        public void SetAlarmArmDisarm(bool isALMArmDis, bool isALMArmDisAll)
        {
            _isAlmArmDis = isALMArmDis;
            _isALMArmDisAll = isALMArmDisAll;
        }
    }
}
