/*
 * Builds the sequence button list for one area from XML structure data, remembers the last
 * sequence picked, and reports sequence control requests. setXML follows the same steps as the
 * preset panel. It drops its previous buttons, fetches the structure list through XML_INFO and
 * keeps the GroupSeq elements of the requested area. It then labels and sorts them and adds up to
 * 128 CommonListButton controls to GroupSeqList. Clicking one of those buttons raises
 * GrouoSeqBtnClick and then copies that button's AreaID, SeqID, SeqType and UnitID into this
 * panel's properties and sets IsItemSelected. The previous-step, pause, run, next-step and stop
 * handlers each raise SeqCtlBtnClick with one CONTROL_CODE value and do not check IsItemSelected
 * themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Xml.Linq;

using CALRIVEX.Lib.XML;

namespace CALRIVEX.control.GUI.RPanel
{
    /// <summary>
    /// グループシーケンス本体クラス
    /// </summary>
    public partial class GroupSeqPanel : UserControl
    {
        /// <summary>
        /// Buttons added by the last setXML call, so the next call removes exactly these; slots
        /// beyond the created count stay null.
        /// </summary>
        private CommonListButton[] W_GSeqItem = null;
        /// <summary>
        /// Upper bound on buttons created per call; extra sorted entries are dropped.
        /// </summary>
        private const int MAX_SEQ_NUM = 128;        //シーケンススタート総数:128  
        /// <summary>
        /// Only names longer than 9 characters are cut; a 9-character name is shown whole.
        /// </summary>
        private const int MAX_SEQ_NAM_LEN = 9;      //シーケンススタート名最大文字数
        private const int SUB_SEQ_NAM_LEN = 8;      //シーケンススタート名短縮文字数(最大文字数オーバー時)   

        #region "プロパティー"
        /// <summary>
        /// Must be assigned before setXML, which uses it for the fetch and for UnitID without
        /// checking it.
        /// </summary>
        public XMLServerInfo XML_INFO { get; set; }
        /// <summary>
        /// AreaID, SeqID, SeqType and UnitID hold the values of the last clicked list button; only
        /// gsb_OnButtonNameClick sets them, and setXML does not clear them when it rebuilds the
        /// list.
        /// </summary>
        public int AreaID { get; set; }
        public int SeqID { get; set; }
        public int SeqType { get; set; }
        public int UnitID { get; set; }
        /// <summary>
        /// False until the first list button click; nothing in this class sets it back to false.
        /// </summary>
        public bool IsItemSelected { get; set; }
        #endregion

        #region "イベントハンドラ"
        /// <summary>
        /// Raised by GroupSequence_Click with this panel as sender and the routed args wrapped.
        /// </summary>
        public event EventHandler<MyClickArgs> MyClick;
        /// <summary>
        /// Raised before the selection properties are updated, so a handler reading AreaID or SeqID
        /// from this panel still sees the previous selection; the clicked button is the sender.
        /// </summary>
        public event EventHandler GrouoSeqBtnClick;
        /// <summary>
        /// Carries one CONTROL_CODE value in ControlCode.code; the sender is this panel, so
        /// receivers take the target sequence from its selection properties.
        /// </summary>
        public event EventHandler<ControlCode> SeqCtlBtnClick;
        #endregion        

        public GroupSeqPanel()
        {
            InitializeComponent();
            IsItemSelected = false;
            // Default before any selection, matching the SeqType that every list button receives.
            SeqType = 1;            //1:シーケンス
        }

        //XML内のシーケンスを検索して構築
        public long setXML(Int16 area_number)
        {
            ResultDat Result = new ResultDat();

            //リスト削除
            if (this.W_GSeqItem != null)
            {
                foreach (CommonListButton item in W_GSeqItem)
                {
                    // Removing before the fetch means a failed fetch leaves the list empty.
                    GroupSeqList.Children.Remove(item);                   
                }
            }


            //データ情報取得
            Result = XML_INFO.getStructureList(6, 1, XML_INFO.UnitID);
            // An ErrorCode of -1 returns -1 without building any buttons.
            if (Result.ErrorCode == -1)
            {
                return(-1);
            }

            // GroupSeq elements for all areas; because the query is lazy, each Count() walks the
            // parsed tree again.
            var seq = from n in XElement.Parse(Result.XmlData).Descendants("GroupSeq")
                      select n;
            // Sized for every GroupSeq element, but only those of the requested area are filled,
            // so trailing slots stay null.
            SeqOrPresetItemInfo[] W_GSeqIteminfo = new SeqOrPresetItemInfo[seq.Count()];
            // Advances only after an element of the requested area has been fully read and named.
            int Index = 0;
            foreach (XElement data in seq)
            {
                // XElementをXMLReaderに変換
                try
                {
                    var xmlReaderSeq = data.CreateReader();
                    string wk_BtnNam = null;

                    // The int cast throws on a missing or non-integer AreaID, and the empty catch
                    // then skips that element.
                    if ((int)data.Attribute("AreaID") == area_number)
                    {
                        W_GSeqIteminfo[Index] = new SeqOrPresetItemInfo();
                        // Reads the element and any descendants; when an attribute name repeats,
                        // the value read last is kept.
                        while (xmlReaderSeq.Read())
                        {
                            if (xmlReaderSeq.NodeType == XmlNodeType.Element)
                            {
                                //属性を走査
                                while (xmlReaderSeq.MoveToNextAttribute())
                                {
                                    switch (xmlReaderSeq.Name)
                                    {
                                        case "AreaID":

                                            int wk_AreaID;
                                            // A non-numeric value leaves the field as constructed.
                                            if (!int.TryParse(xmlReaderSeq.Value, out wk_AreaID))
                                            {
                                                break;
                                            }
                                            W_GSeqIteminfo[Index].SP_AreaID = wk_AreaID;
                                            break;

                                        // LogicalID becomes the sequence number used in the label
                                        // and as the button's SeqID.
                                        case "LogicalID":

                                            int wk_ChannelID;
                                            if (!int.TryParse(xmlReaderSeq.Value, out wk_ChannelID))
                                            {
                                                break;
                                            }
                                            W_GSeqIteminfo[Index].SP_SeqNum = wk_ChannelID;
                                            break;

                                        case "Name":
                                            wk_BtnNam = xmlReaderSeq.Value;
                                            break;
                                    }
                                }
                            }
                        }
                        xmlReaderSeq.Close();
                        xmlReaderSeq = null;

                        //名称調整
                        if (wk_BtnNam != null)
                        {
                            // After trimming, a whitespace-only name counts as empty and gets the
                            // number-only label.
                            wk_BtnNam = wk_BtnNam.Trim();
                        }

                        if (string.IsNullOrEmpty(wk_BtnNam))
                        {
                            // Number padded to three digits, e.g. LogicalID 3 gives "003";
                            // four-digit numbers keep all their digits.
                            W_GSeqIteminfo[Index].SP_BtnName = W_GSeqIteminfo[Index].SP_SeqNum.ToString("D3");
                            W_GSeqIteminfo[Index].SP_ToolTip = W_GSeqIteminfo[Index].SP_BtnName;
                        }
                        else
                        {
                            // The tooltip keeps the whole name, e.g. "003_CleaningCycle".
                            W_GSeqIteminfo[Index].SP_ToolTip = W_GSeqIteminfo[Index].SP_SeqNum.ToString("D3") + "_" + wk_BtnNam;

                            // Example: "CleaningCycle" has 13 characters, so it becomes
                            // "Cleaning... " and the label "003_Cleaning... ".
                            if (wk_BtnNam.Length > MAX_SEQ_NAM_LEN)
                            {
                                //シーケンス名が9文字を超える場合
                                wk_BtnNam = wk_BtnNam.Substring(0, SUB_SEQ_NAM_LEN);
                                wk_BtnNam += "... ";
                            }

                            W_GSeqIteminfo[Index].SP_BtnName = W_GSeqIteminfo[Index].SP_SeqNum.ToString("D3") + "_" + wk_BtnNam;
                        }
                        Index++;
                    }
                }
                catch
                {
                    //処理なし
                }
            }

            //Button生成
            W_GSeqItem = new CommonListButton[seq.Count()];
            // Count of created buttons, used as the write index into W_GSeqItem and as the limit
            // check.
            int wk_Cnt = 0;
            // Read once, so every button of this build gets the same unit.
            int wk_UnitID = XML_INFO.UnitID;

            //ソート(LogicalID順に)
            Array.Sort(W_GSeqIteminfo);

            // W_GSeqIteminfo was sorted just above with its default comparison, which places the
            // null slots first; they are skipped here.
            foreach (SeqOrPresetItemInfo wk_SeqInfo in W_GSeqIteminfo)
            {
                // Buttons stop at 128 even if more entries matched.
                if ((wk_Cnt < MAX_SEQ_NUM) && (wk_SeqInfo != null))
                {
                    CommonListButton wk = new CommonListButton();

                    wk.OnButtonNameClick += gsb_OnButtonNameClick;      //イベントハンドラ
                    wk.AreaID                   = wk_SeqInfo.SP_AreaID;
                    wk.SeqID                    = wk_SeqInfo.SP_SeqNum;
                    // Every sequence button gets 1, the same as the panel's default SeqType.
                    wk.SeqType                  = 1;                    //1:シーケンス
                    wk.UnitID                   = wk_UnitID;
                    wk.Button_Name              = wk_SeqInfo.SP_BtnName;
                    wk.strToolTip               = wk_SeqInfo.SP_ToolTip;
                    GroupSeqList.Children.Add(wk);
                    W_GSeqItem[wk_Cnt] = wk;

                    wk_Cnt++;
                }
            }
            seq = null;
            W_GSeqIteminfo = null;

            // Also 0 when no element matched the area.
            return(0);
        }

        //グループシーケンスボタン押下処理
        private void GroupSequence_Click(object sender, RoutedEventArgs e)
        {
            if (this.MyClick != null)
            {
                this.MyClick(this, new MyClickArgs(e));
            }
        }

        //前工程ボタン押下処理
        private void btn_prevstep_Click(object sender, RoutedEventArgs e)
        {
            if (SeqCtlBtnClick != null)
            {
                // Each control handler sends only a code; the sequence it applies to is whatever
                // the receiver reads from the selection properties.
                SeqCtlBtnClick(this,new ControlCode(){code = (int)CONTROL_CODE.CONTROL_PREV});
            }
        }

        //pauseボタン押下処理
        private void btn_pause_Click(object sender, RoutedEventArgs e)
        {
            if (SeqCtlBtnClick != null)
            {
                SeqCtlBtnClick(this, new ControlCode() { code = (int)CONTROL_CODE.CONTROL_PAUSE });
            }
        }

        //runボタン押下処理
        private void btn_run_Click(object sender, RoutedEventArgs e)
        {
            if (SeqCtlBtnClick != null)
            {
                SeqCtlBtnClick(this, new ControlCode() { code = (int)CONTROL_CODE.CONTROL_START });
            }
        }

        //次工程ボタン押下処理
        private void btn_nextstep_Click(object sender, RoutedEventArgs e)
        {
            if (SeqCtlBtnClick != null)
            {
                SeqCtlBtnClick(this, new ControlCode() { code = (int)CONTROL_CODE.CONTROL_NEXT });
            }
        }

        //stopボタン押下処理
        private void btn_stop_Click(object sender, RoutedEventArgs e)
        {
            if (SeqCtlBtnClick != null)
            {
                SeqCtlBtnClick(this, new ControlCode() { code = (int)CONTROL_CODE.CONTROL_STOP });
            }
        }

        //グループシーケンスリストが押下
        private void gsb_OnButtonNameClick(object sender, EventArgs e)
        {
             // The event goes out first, then the selection is recorded below.
             if (this.GrouoSeqBtnClick != null)
            {
                this.GrouoSeqBtnClick(sender, e);
            }
             IsItemSelected = true;

             // When the sender is not a CommonListButton, IsItemSelected is still true but the
             // previous selection values remain.
             CommonListButton btn = sender as CommonListButton;
             if (btn != null)
             {
                 AreaID = btn.AreaID;
                 SeqID = btn.SeqID;
                 SeqType = btn.SeqType;
                 UnitID = btn.UnitID;
             }
             
        }
    }

}
