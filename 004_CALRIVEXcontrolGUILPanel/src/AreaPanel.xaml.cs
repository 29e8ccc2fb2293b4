/*
 * Builds a list of area buttons from area-list XML and tracks which one is selected. setXML
 * fetches the XML through XML_INFO, reads each Area element's attributes into AreaItemInfo
 * records, sorts them, and adds an AreaItem to AreaItemList for each ID from 0 to 64, keeping the
 * items in W_AreaItem so a later rebuild can remove them. A click on any item resets every border
 * to the background brush and forwards the click through onClickArea. selectAreaItem,
 * releaseNotSelectedItem and focusSet then set borders and selection flags by ID, sharing c_AreaID
 * as the last chosen area. XML_INFO must be assigned before setXML runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using CALRIVEX.Lib.XML;
using CALRIVEX.Lib.Common;
using CALRIVEX.Lib.WriteLog;

namespace CALRIVEX.control.GUI.LPanel
{
    /// <summary>
    /// AreaPanel.xaml の相互作用ロジック
    /// </summary>
    public partial class AreaPanel : UserControl
    {
        //XMLイベント定義
        public event EventHandler<RecvArg> AreaMapChange;
        public event RoutedEventHandler onClickArea;
        public event EventHandler<XmlAnalyzeArgs> onXmlAnalzeException;
        public event EventHandler<RecvArg> onNotifyLogMessage;

        /// <summary>
        /// Names longer than this are cut to SUB_AREA_NAM_LEN characters plus "... "; for example,
        /// a 120-character name is shown as its first 9 characters followed by "... ".
        /// </summary>
        private const int MAX_AREA_NAM_LEN = 100;	//エリア名称 最大文字数
        private const int SUB_AREA_NAM_LEN = 9;		//サブエリア名称 最大文字数
        //プロパティを定義
        public string AreaChangeRight { get; set; }

        //フィールドを定義
        private long c_AreaID;
        /// <summary>
        /// Sized to the number of Area elements found; only the first j slots filled by setXML hold
        /// items, and the rest stay null.
        /// </summary>
        private AreaItem[] W_AreaItem;
        //Master ControllerのUnit IDを保持変数
        int m_LocalUnitID = 0;

        public AreaPanel()
        {
            InitializeComponent();
        }
        /// <summary>
        /// ネットワーク内の機器からXMLデータを取得するのに必要な各値を保持する。
        /// </summary>
        public XMLServerInfo XML_INFO { get; set; }

        /// <summary>
        /// XMLデータの設定を行う。
        /// 
        /// エリアリストのXMLデータを取得し、エリア項目を作成する。
        /// </summary>
        public long setXML()
        {
            if (onNotifyLogMessage != null)
                onNotifyLogMessage(this, 
                    new RecvArg("[CALL][AreaPanel] setXML", LogLevel.Debug));

            // Removes the items added by the previous call, so calling setXML again does not
            // duplicate buttons.
            if (W_AreaItem != null)
            {
                foreach (AreaItem ai in W_AreaItem)
                {
                    this.AreaItemList.Children.Remove(ai);
                }
            }
            m_LocalUnitID = XML_INFO.UnitID;

            ResultDat resultData = new ResultDat();
            //エリアリストのXMLデータを取得する
            resultData = XML_INFO.getStructureList((ushort)CALRIVEX.Lib.XML.StructureList.Area, 0, XML_INFO.UnitID);

            // Only an ErrorCode of -1 counts as failure; any other code goes on to parse XmlData.
            if (resultData.ErrorCode == -1)
            {
                if (onNotifyLogMessage != null)
                    onNotifyLogMessage(this, 
                        new RecvArg("[ERROR][AreaPanel] The error occurred by acquiring the XML data.", LogLevel.Error));

                return -1;
            }
            // Descendants matches Area elements at any depth, not only direct children of the
            // root.
            IEnumerable<XElement> xeItems = from n in XElement.Parse(resultData.XmlData).Descendants("Area")
                                            select n;

            AreaItemInfo[] array_xeItem = new AreaItemInfo[xeItems.Count()];

            int i = 0;
            foreach (XElement xe in xeItems)
            {
                array_xeItem[i] = new AreaItemInfo();

                try
                {
                    XmlReader xmlReader = xe.CreateReader();
                    // -1 marks an area with no map; selectAreaItem raises AreaMapChange only when
                    // the MapID is not -1.
                    array_xeItem[i].A_MapID = -1;
                    // The reader walks this element and all of its descendants, so attributes on
                    // nested elements fill the same record, and a later attribute with the same
                    // name overwrites an earlier one.
                    while (xmlReader.Read())
                    {
                        if (xmlReader.NodeType == XmlNodeType.Element)
                        {
                            while (xmlReader.MoveToNextAttribute())
                            {
                                switch (xmlReader.Name)
                                {
                                    case "AreaID":
                                        // The ID is stored as at least two digits, so "5" becomes
                                        // "05" while "12" stays "12"; the ID-matching code
                                        // elsewhere in this class relies on this form.
                                        int areaIntVal = int.Parse(xmlReader.Value);
                                        array_xeItem[i].A_AreaID = areaIntVal.ToString("00");
                                        break;
                                    case "AreaName":
                                        array_xeItem[i].A_AreaName = xmlReader.Value;
                                        break;
                                    case "MapID":
                                        int mapIntVal = int.Parse(xmlReader.Value);
                                        array_xeItem[i].A_MapID = mapIntVal;
                                        break;

                                }
                            }
                        }
                    }
                    xmlReader.Close();
                    // The index advances only after a successful parse, so a failed element's null
                    // slot is reused by the next element, and any leftover nulls are skipped when
                    // building.
                    i++;
                }
                catch
                {
                    // A parse failure drops only this element; parsing continues with the rest.
                    array_xeItem[i] = null;
                    if (onXmlAnalzeException != null)
                    {
                        String AAPMessage = "[ERROR][AreaPanel] XML Parse Error occurred in the middle of the analysis processing.";
                        onXmlAnalzeException(null, new XmlAnalyzeArgs(AAPMessage));
                        AAPMessage = null;
                    }
                }
            }

            W_AreaItem = new AreaItem[xeItems.Count()];
            int j = 0;
            // Orders the records by AreaItemInfo's own comparison before the buttons are created,
            // so the button order follows that comparison rather than the document order.
            System.Array.Sort(array_xeItem);
            foreach (AreaItemInfo items in array_xeItem)
            {
                if (items == null)
                    continue;
                int result;
                if (int.TryParse(items.A_AreaID, out result))
                {
                    // IDs outside 0 to 64 are silently dropped; for example, an AreaID of 70
                    // creates no button.
                    if ((result >= 0) && (result <= 64))
                    {
                        AreaItem ai = new AreaItem();
                        //eventの登録
                        ai.ItemClicked += new RoutedEventHandler(ai_ItemClicked);
                        ai.ID = items.A_AreaID;
                        // The name is trimmed before its length is checked, so surrounding spaces
                        // do not count toward the limit.
                        items.A_AreaName = items.A_AreaName.Trim();
                        if (items.A_AreaName.Length > MAX_AREA_NAM_LEN)
                        {
                            ai.Title = items.A_AreaName.Substring(0, SUB_AREA_NAM_LEN) + "... ";
                        }
                        else
                        {
                            ai.Title = items.A_AreaName;
                        }

                        ai.MapID = items.A_MapID;
                        this.AreaItemList.Children.Add(ai);
                        W_AreaItem[j] = ai;
                        // j counts only the buttons actually added, which is why W_AreaItem may
                        // end with null slots.
                        j++;
                    }
                }
            }
            xeItems = null;
            // Returns 0 even when some Area elements failed to parse or were filtered out.
            return 0;
        }

        /// <summary>
        /// Resets the border of every item, including the clicked one, but leaves the
        /// isItemSelected flags unchanged; re-highlighting is left to whoever handles onClickArea.
        /// </summary>
        private void ai_ItemClicked(object sender, RoutedEventArgs e)
        {
            //落とすのは色のみ。土台情報は残す。
            foreach (AreaItem ai in AreaItemList.Children)
            {
                setBorderBrushColor(ai.FrameBorder, "BackgroundBrush");
            }

            if (onClickArea != null)
            {
                onClickArea(sender, e);
            }

        }
        /// <summary>
        /// 当クラス用のBorderBrushの設定を行う。
        /// 
        /// 引数：	destBorder	-	設定を行うBorderのパース名
        ///			color		-	設定可能な色番号は以下の通り
        ///							番号			色
        ///							BackgroundBrush	Dark gray
        ///							SelectBrush	Orange
        /// </summary>
        void setBorderBrushColor(Border destBorder, string color)
        {
            if (onNotifyLogMessage != null)
                onNotifyLogMessage(this, 
                    new RecvArg("[CALL][AreaPanel] setBorderBrushColor", LogLevel.Debug));

            Brush destBrush = null;

            try
            {
                // FindResource throws when the key is missing, so the catch below builds a fixed
                // brush for the two known keys; any other key leaves destBrush null and the border
                // unchanged.
                destBrush = FindResource(color) as Brush;
            }
            catch (ResourceReferenceKeyNotFoundException)
            {
                //LPanel用XAMLにて個別色をリソース参照している。カラーテーマを適用した時、
                //リソース参照先が見つからず例外を起こしていることを確認
                Color myColor = new Color();
                ColorConverter myC = new ColorConverter();
                SolidColorBrush myB = new SolidColorBrush();
                if (color.Equals("BackgroundBrush"))
                {
                    //Srart imbedding color theme code ------!!!!!
                    myColor = (Color)myC.ConvertFrom("#FF323232");
                    myB.Color = myColor;
                    destBrush = myB;
                }
                else if (color.Equals("SelectBrush"))
                {
                    myColor = (Color)myC.ConvertFrom("#FFFF7C00");
                    myB.Color = myColor;
                    destBrush = myB;
                }
                myC = null;
                myB = null;
                //end imbedding color theme code -----!!!!!
            }
            if (destBrush != null)
            {
                destBorder.BorderBrush = destBrush;
                destBrush = null;
            }

        }

        /// <summary>
        /// Compares IDs numerically, so the stored text "05" matches 5. Every matching item is
        /// highlighted and marked selected, and the last match supplies the map ID and the event
        /// sender. Other items are not cleared here. Returns 0 if a match is found and -1
        /// otherwise.
        /// </summary>
        public long selectAreaItem(long AreaID)
        {
            if (onNotifyLogMessage != null)
                onNotifyLogMessage(this, new RecvArg("[CALL][AreaPanel] selectAreaItem", LogLevel.Debug));

            int returnValue = 0;
            bool isfound = false;
            int mapID = -1;
            // Only a placeholder; it is replaced by the matching item before it is used.
            AreaItem TargetItem = new AreaItem();

            foreach (AreaItem ai in AreaItemList.Children)
            {
                if (int.Parse(ai.ID) == AreaID)
                {
                    setBorderBrushColor(ai.FrameBorder, "SelectBrush");
                    mapID = ai.MapID;
                    ai.isItemSelected = true;

                    isfound = true;
                    TargetItem = ai;
                }
            }

            //指定のエリアIDが見つかった場合の処理
            if (isfound == true)
            {
                // c_AreaID changes only when the area exists, so a failed lookup keeps the
                // previous choice.
                c_AreaID = AreaID;
                //指定のエリアに対応するマップIDが取得できた場合
                if ((mapID != -1) && (AreaMapChange != null))
                {
                    AreaMapChange(TargetItem, new RecvArg( new System.EventArgs(), "MapChange"));

                }

                returnValue = 0;
            }
            //指定のエリアIDが見つからなかった場合の処理
            else
            {
                //エラー処理
                if (onNotifyLogMessage != null)
                    onNotifyLogMessage(this, new RecvArg("[ERROR][AreaPanel] Corresponding area ID doesn't exist.", LogLevel.Error));
                returnValue = -1;
            }
            return returnValue;

        }


        /// <summary>
        /// ・SelectAreaItem
        /// 	引数で渡されたオブジェクト以外のプロパティを落として見た目的にフォーカスが取れていないようにする。
        /// </summary>
        public void releaseNotSelectedItem(object sender)
        {
            if (onNotifyLogMessage != null)
                onNotifyLogMessage(this, new RecvArg("[CALL][AreaPanel] releaseNotSelectedItem", LogLevel.Debug));

            // The sender must be an AreaItem. Only the selection flags of the other items are
            // cleared; borders are not changed.
            c_AreaID = int.Parse(((AreaItem)sender).ID);
            foreach (AreaItem ai in AreaItemList.Children)
            {

                if (!ai.ID.Equals(((AreaItem)sender).ID))
                {
                    ai.isItemSelected = false;
                }
            }
        }

        public void releaseNotSelectedItem(short AreaID)
        {
            if (onNotifyLogMessage != null)
                onNotifyLogMessage(this, new RecvArg("[CALL][AreaPanel] releaseNotSelectedItem", LogLevel.Debug));

            c_AreaID = AreaID;
            foreach (AreaItem ai in AreaItemList.Children)
            {

                // Formats the short ID with two digits to match the stored ID text; for example, 7
                // becomes "07".
                if (!ai.ID.Equals(AreaID.ToString("D2")))
                {
                    ai.isItemSelected = false;
                }
            }
        }
        /// <summary>
        /// ・SelectAreaItemの補助
        /// 	イベント返してくれた人が個人的に見た目の設定を実行するためのメソッド
        /// </summary>
        public void focusSet(object sender, int selectButton)
        {
            if (onNotifyLogMessage != null)
                onNotifyLogMessage(this, new RecvArg("[CALL][AreaPanel] focusSet", LogLevel.Debug));

            //押されたのが無変更ボタン以外のとき
            if (selectButton != 0)
            {

                foreach (AreaItem ai in AreaItemList.Children)
                {
                    //保存していたIDと等しいとき
                    if (int.Parse(ai.ID) == c_AreaID)
                    {

                        setBorderBrushColor(ai.FrameBorder, "SelectBrush");
                        ai.isItemSelected = true;
                    }
                    //押されたものと等しいとき
                    else if (ai.ID.Equals(((AreaItem)sender).ID))
                    {

                        setBorderBrushColor(ai.FrameBorder, "BackgroundBrush");
                        ai.isItemSelected = false;
                    }
                }
            }
            //押されたのが無変更ボタンだったとき
            else
            {
                foreach (AreaItem ai in AreaItemList.Children)
                {
                    //freeボタンに自分自身のIDでフォーカスが来たとき
                    if (ai.ID.Equals(((AreaItem)sender).ID))
                    {
                        setBorderBrushColor(ai.FrameBorder, "SelectBrush");
                        ai.isItemSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Same logic as the overload above, but it identifies the pressed item by a numeric ID,
        /// which is formatted with two digits to match the stored ID text.
        /// </summary>
        public void focusSet(short AreaID, int selectButton)
        {
            if (onNotifyLogMessage != null)
                onNotifyLogMessage(this, new RecvArg("[CALL][AreaPanel] focusSet", LogLevel.Debug));

            //押されたのが無変更ボタン以外のとき
            if (selectButton != 0)
            {

                foreach (AreaItem ai in AreaItemList.Children)
                {
                    //保存していたIDと等しいとき
                    if (int.Parse(ai.ID) == c_AreaID)
                    {

                        setBorderBrushColor(ai.FrameBorder, "SelectBrush");
                        ai.isItemSelected = true;
                    }
                    //押されたものと等しいとき
                    else if (ai.ID.Equals(AreaID.ToString("D2")))
                    {

                        setBorderBrushColor(ai.FrameBorder, "BackgroundBrush");
                        ai.isItemSelected = false;
                    }
                }
            }
            //押されたのが無変更ボタンだったとき
            else
            {
                foreach (AreaItem ai in AreaItemList.Children)
                {
                    //freeボタンに自分自身のIDでフォーカスが来たとき
                    if (ai.ID.Equals(AreaID.ToString("D2")))
                    {
                        setBorderBrushColor(ai.FrameBorder, "SelectBrush");
                        ai.isItemSelected = true;
                    }
                }
            }
        }


        //エリア選択肢（グループ）の作り直しが起きたか調べるメソッド
        public void AreaReBuildItem( int UnitID)
        {
            //Master Controllerが前回の自分のUnitID(m_LocalUnitID)と異なるとき、Item削除
            if (m_LocalUnitID != UnitID)
            {
                // When the unit ID differs, the items are only removed: nothing is reloaded, and
                // m_LocalUnitID keeps its old value until setXML runs again.
                if (W_AreaItem != null)
                {
                    foreach (AreaItem ai in W_AreaItem)
                    {
                        this.AreaItemList.Children.Remove(ai);
                    }
                }
            }
            else
            {
                // When the unit ID is the same, the list is reloaded, and setXML reads the unit
                // from XML_INFO rather than from the UnitID parameter.
                setXML();
            }
        }

    }
}
