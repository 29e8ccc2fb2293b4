/*
 * Builds a WPF list of preset buttons for one area from XML structure data and passes on clicks
 * made on them. setXML removes the buttons it made last time and fetches the structure list
 * through XML_INFO. It keeps the GroupPre elements whose AreaID matches the requested area and
 * turns each into a SeqOrPresetItemInfo with a numbered label and tooltip. It then sorts them and
 * adds up to 128 CommonListButton controls to GroupPresetList. XML_INFO must be set before setXML
 * is called. Clicks on the generated buttons go out through GroupPreBtnClick, and
 * GroupPreset_Click reports through MyClick.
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
    /// グループプリセット本体クラス
    /// </summary>
    public partial class GroupPresetPanel : UserControl
    {
        /// <summary>
        /// Buttons added by the last setXML call, kept so the next call removes exactly those from
        /// GroupPresetList; slots past the number of buttons actually created stay null.
        /// </summary>
        private CommonListButton[] W_PreItem = null;
        /// <summary>
        /// Upper bound on buttons created per setXML call; sorted entries beyond it are dropped.
        /// </summary>
        private const int MAX_SEQ_NUM = 128;        //プリセット総数  
        /// <summary>
        /// Only names longer than this are cut, so a name of exactly 9 characters is shown whole.
        /// </summary>
        private const int MAX_SEQ_NAM_LEN = 9;      //プリセット名最大文字数
        private const int SUB_SEQ_NAM_LEN = 8;      //プリセット名短縮文字数(最大文字数オーバー時)   

        #region "プロパティー"
        /// <summary>
        /// Supplies both the structure XML and the UnitID given to every button; setXML
        /// dereferences it directly, so it has to be assigned first.
        /// </summary>
        public XMLServerInfo XML_INFO { get; set; }
        #endregion

        #region "イベントハンドラ"
        /// <summary>
        /// Raised by GroupPreset_Click with this panel as sender.
        /// </summary>
        public event EventHandler<MyClickArgs> MyClick;
        /// <summary>
        /// Raised when a generated list button reports OnButtonNameClick, with that
        /// CommonListButton as sender.
        /// </summary>
        public event EventHandler GroupPreBtnClick;
        #endregion        

        public GroupPresetPanel()
        {
            InitializeComponent();
        }

        //XML内のプリセットを検索して構築
        public long setXML(Int16 area_number)
        {
            ResultDat Result = new ResultDat();

            //リスト削除
            if (this.W_PreItem != null)
            {
                // The old buttons go before the fetch, so if the fetch below fails the list is
                // left empty rather than stale.
                foreach (CommonListButton item in W_PreItem)
                {
                    GroupPresetList.Children.Remove(item);
                }
            }


            //データ情報取得
            Result = XML_INFO.getStructureList(6, 2, XML_INFO.UnitID);
            // An ErrorCode of -1 ends the call with -1 and no new buttons.
            if (Result.ErrorCode == -1)
            {
                return (-1);
            }

            // Every GroupPre element anywhere in the returned XML, for all areas; the query is
            // lazy, so each Count() call walks the tree again.
            var seq = from n in XElement.Parse(Result.XmlData).Descendants("GroupPre")
                      select n;
            // Sized for all GroupPre elements, but only those of the requested area are filled;
            // the unused tail slots stay null.
            SeqOrPresetItemInfo[] W_PreIteminfo = new SeqOrPresetItemInfo[seq.Count()];
            // Next free slot; it advances only after an element of the requested area has been
            // read and named.
            int Index = 0;
            foreach (XElement data in seq)
            {
                // XElementをXMLReaderに変換
                try
                {
                    var xmlReaderSeq = data.CreateReader();
                    string wk_BtnNam = null;

                    // The explicit int cast throws if AreaID is missing or not an integer, and the
                    // empty catch below then skips that element.
                    if ((int)data.Attribute("AreaID") == area_number)
                    {
                        W_PreIteminfo[Index] = new SeqOrPresetItemInfo();
                        // The reader walks this element and any descendants, so if several of them
                        // carry the same attribute name the last one read wins.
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
                                            // A non-numeric AreaID leaves SP_AreaID as it was
                                            // constructed.
                                            if (!int.TryParse(xmlReaderSeq.Value, out wk_AreaID))
                                            {
                                                break;
                                            }
                                            W_PreIteminfo[Index].SP_AreaID = wk_AreaID;
                                            break;

                                        // LogicalID becomes the preset number shown in the label
                                        // and later used as the button's SeqID.
                                        case "LogicalID":

                                            int wk_ChannelID;
                                            if (!int.TryParse(xmlReaderSeq.Value, out wk_ChannelID))
                                            {
                                                break;
                                            }
                                            W_PreIteminfo[Index].SP_SeqNum = wk_ChannelID;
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
                            // Trimming first makes a whitespace-only name take the number-only
                            // branch below.
                            wk_BtnNam = wk_BtnNam.Trim();
                        }

                        if (string.IsNullOrEmpty(wk_BtnNam))
                        {
                            // Without a name the label is just the number padded to three digits:
                            // LogicalID 7 gives "007", while 1234 stays "1234".
                            W_PreIteminfo[Index].SP_BtnName = W_PreIteminfo[Index].SP_SeqNum.ToString("D3");
                            W_PreIteminfo[Index].SP_ToolTip = W_PreIteminfo[Index].SP_BtnName;
                        }
                        else
                        {
                            // The tooltip keeps the full trimmed name even when the label is
                            // shortened, e.g. "012_MorningScene".
                            W_PreIteminfo[Index].SP_ToolTip = W_PreIteminfo[Index].SP_SeqNum.ToString("D3") + "_" + wk_BtnNam;

                            // Example: "MorningScene" has 12 characters, more than 9, so it
                            // becomes "MorningS... " and the label "012_MorningS... ".
                            if (wk_BtnNam.Length > MAX_SEQ_NAM_LEN)
                            {
                                //プリセット名が9文字を超える場合
                                wk_BtnNam = wk_BtnNam.Substring(0, SUB_SEQ_NAM_LEN);
                                wk_BtnNam += "... ";
                            }

                            W_PreIteminfo[Index].SP_BtnName = W_PreIteminfo[Index].SP_SeqNum.ToString("D3") + "_" + wk_BtnNam;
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
            W_PreItem = new CommonListButton[seq.Count()];
            // Count of buttons created so far; it is also the write index into W_PreItem and is
            // checked against MAX_SEQ_NUM.
            int wk_Cnt = 0;

            //ソート(LogicalID順に)
            Array.Sort(W_PreIteminfo);

            // The array was just sorted with SeqOrPresetItemInfo's default comparison; the default
            // comparer puts the null slots first, and they are skipped here.
            foreach (SeqOrPresetItemInfo wk_Preinfo in W_PreIteminfo)
            {
                // Once 128 buttons exist, the remaining entries are ignored.
                if ((wk_Cnt < MAX_SEQ_NUM) && (wk_Preinfo != null))
                {
                    CommonListButton wk = new CommonListButton();

                    wk.OnButtonNameClick += gpb_OnButtonNameClick;      //イベントハンドラ
                    wk.AreaID                   = wk_Preinfo.SP_AreaID;
                    wk.SeqID                    = wk_Preinfo.SP_SeqNum;
                    // Every button built here gets 2, which the comment marks as preset.
                    wk.SeqType                  = 2;                    //2:プリセット
                    // The same UnitID that the structure list was requested for.
                    wk.UnitID                   = XML_INFO.UnitID;
                    wk.Button_Name              = wk_Preinfo.SP_BtnName;
                    wk.strToolTip               = wk_Preinfo.SP_ToolTip;
                    GroupPresetList.Children.Add(wk);
                    W_PreItem[wk_Cnt] = wk;
                    wk_Cnt++;
                }
            }
            seq = null;
            W_PreIteminfo = null;

            // Also returned when no element matched the area, which leaves the list empty.
            return (0);
        }

        //グループプリセットボタン押下処理
        private void GroupPreset_Click(object sender, RoutedEventArgs e)
        {
            if (this.MyClick != null)
            {
                // Wraps the routed args so subscribers receive a MyClickArgs with this panel as
                // sender.
                this.MyClick(this, new MyClickArgs(e));
            }
        }

        //プリセットリストが押下
        private void gpb_OnButtonNameClick(object sender, EventArgs e)
        {
            if (this.GroupPreBtnClick != null)
            {
                // The original sender is passed on rather than this panel, so subscribers can read
                // AreaID, SeqID and SeqType from the clicked CommonListButton.
                this.GroupPreBtnClick(sender, e);
            }
        }
    }

}
