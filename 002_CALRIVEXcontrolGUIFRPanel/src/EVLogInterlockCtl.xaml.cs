/*
 * Shows a sortable grid of interlock log entries and animates the panel's width open and closed.
 * UpdateLog accepts an XML string from any thread and moves the work to the UI thread. There it
 * empties the DataTable and refills it with one row per LogItem element. The table's DefaultView
 * is bound to dataGrid1 and keeps the rows in the order that GetSortString builds. The sort
 * buttons toggle per-column direction flags in _isSortAsc, redraw the arrow images and highlight
 * the chosen column's border. Date cells are formatted from the stored DateTime using _dayFormat
 * and the culture chosen by LangType, and XML and row failures are reported through onLogOutput
 * instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Media.Animation;


using System.Xml.Linq;


using System.Data;
using CALRIVEX.Lib.XML;

namespace CALRIVEX.control.GUI.FRPanel
{
    /// <summary>
    /// EVLogInterlockCtl.xaml の相互作用ロジック
    /// </summary>
    public partial class EVLogInterlockCtl : UserControl
    {
        // 火災イメージファイル名
        private const string imgFire      = @"..\Images\asm970_firecount.png";
        // 予報イメージファイル名
        private const string imgPreWarn  = @"..\Images\asm970_prewarncount.png";
        // 防災イメージファイル名
        private const string imgInter = @"..\Images\asm970_interlockingcount.png";
        // 状態無しイメージファイル名
        private const string imgNoState  = @"..\Images\asm970_nostate.png";
        
        // ソートフラグ
        private enum SortFlags : int
        {
            /// <summary>
            /// Each value is both an index into _isSortAsc and the key's rank in the secondary sort
            /// order; SORTLAST is the count of sortable columns, 4, and sizes the flag and image
            /// arrays.
            /// </summary>
            SORTTIME = 0,
            SORTWEBSVR,
            SORTAREAPOINT,
            SORTTEXT,
            SORTLAST
        }
        // 昇順表示フラグ
        bool[] _isSortAsc;
        // 表示用ソートフラグ
        int _selectedSortFlag;


        // イベント（ログ書き込みの呼び出し）
        public event EventHandler onLogOutput;
        // 言語切り替えフラグ
        public int LangType { get; set; }

        /// <summary>
        /// ログ出力イベントを発生させる
        /// </summary>
        /// <param name="logMes"></param>
        private void LogOutPut(string logMes)
        {
            // The event is raised with the message itself as sender and null event args, so a
            // handler has to cast sender to string; with no subscriber the message is dropped.
            if (onLogOutput != null)
            {
                onLogOutput(logMes, null);
            }
        }


        /// <summary>
        /// Backing table for the grid; its DefaultView holds the current sort, and every load
        /// replaces all of its rows.
        /// </summary>
        System.Data.DataTable dtInterlock = new System.Data.DataTable("InterLocking");

        #region コントロール定義
        // アニメーション用時間（ミリ秒）
        private const double ani_time = 100;
        // ログ画面の初期状態の大きさ（サイズなし：0）
        private const double val_base = 0;
        // ログ画面の選択時の大きさ（幅）
        private const double val_width = 1270;
        // ログ画面の選択時の大きさ（高さ）
        private const double val_height = 880;
        // 選択されたサイズ（幅）
        private double m_dblSelectedWidth = val_width;
        #endregion

        // テーブル表示中の日付表示形式
        private string _dayFormat = "dd/MMM/yyyy    HH:mm:ss";
        //**************************************************************************************
        //  初期設定
        //--------------------------------------------------------------------------------------
        public EVLogInterlockCtl()
        {
            // Runs first because InitTable binds dataGrid1, which exists only after the XAML is
            // loaded.
            InitializeComponent();

            // Allocated before InitTable because GetSortString indexes it; every entry starts
            // false, so each column first sorts descending, and the time column (the default
            // _selectedSortFlag of 0) leads.
            _isSortAsc = new bool[(int)SortFlags.SORTLAST];
            // 0 selects en-US in GetFormatedDate.
            LangType = 0;
            InitTable();
        }
        //--------------------------------------------------------------------------------------
        private void InitTable()
        {
            // The invariant culture governs the table's own string comparisons in sorts,
            // independent of the user's locale.
            dtInterlock.Locale = System.Globalization.CultureInfo.InvariantCulture;
            dtInterlock.Locale = System.Globalization.CultureInfo.InvariantCulture;
            // Dttm is the displayed text while DttmDT is the DateTime the time sort actually uses;
            // SummerTime (0 or 1) picks the format variant, and RelationKey joins server ID and
            // address.
            dtInterlock.Columns.Add("InterlockImg", typeof(string));
            dtInterlock.Columns.Add("Dttm", typeof(string));
            dtInterlock.Columns.Add("DttmDT", typeof(DateTime));
            dtInterlock.Columns.Add("SummerTime", typeof(Int32));
            dtInterlock.Columns.Add("WebServerID", typeof(string));
            dtInterlock.Columns.Add("AreaPoint", typeof(string));
            dtInterlock.Columns.Add("RelationKey", typeof(string));
            dtInterlock.Columns.Add("TextMes", typeof(string));
            // With the initial flags this yields "DttmDT  DESC , WebServerID  DESC , AreaPoint
            // DESC , TextMes  DESC", so the newest entries come first.
            dtInterlock.DefaultView.Sort = GetSortString();
            dataGrid1.DataContext = dtInterlock;
        }

        #region イベントハンドラー
        //**************************************************************************************
        //  画面がロードされたら
        //--------------------------------------------------------------------------------------
        //  void UserControl_Loaded(object sender, RoutedEventArgs e)
        //--------------------------------------------------------------------------------------
        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }
        //--------------------------------------------------------------------------------------
        //  void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        //--------------------------------------------------------------------------------------
        //   行がダブルクリックされたら
        //--------------------------------------------------------------------------------------
        private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }
        //--------------------------------------------------------------------------------------
        //  void dataGrid1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        //  　行選択された時
        //--------------------------------------------------------------------------------------
        private void dataGrid1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }
        //--------------------------------------------------------------------------------------
        //  void TimeSort_Click(object sender, RoutedEventArgs e)
        //  　時間ソートボタンクリック
        //--------------------------------------------------------------------------------------
        private void TimeSort_Click(object sender, RoutedEventArgs e)
        {
            // The numbers passed by the four buttons are the SortFlags values: 0 time, 1 server
            // ID, 2 area-point, 3 text.
            SortClickCommon(0);
        }
        //--------------------------------------------------------------------------------------
        //  void AreaPointSort_Click(object sender, RoutedEventArgs e)
        //  　受信機アドレスソートボタンクリック
        //--------------------------------------------------------------------------------------
        private void AreaPointSort_Click(object sender, RoutedEventArgs e)
        {
            SortClickCommon(2);
        }
        //--------------------------------------------------------------------------------------
        //  void TextSort_Click(object sender, RoutedEventArgs e)
        //  　メッセージソートボタンクリック
        //--------------------------------------------------------------------------------------
        private void TextSort_Click(object sender, RoutedEventArgs e)
        {
            SortClickCommon(3);
        }
        //--------------------------------------------------------------------------------------
        //  void SvrSort_Click(object sender, RoutedEventArgs e)
        //  　サーバーIDソートボタンクリック
        //--------------------------------------------------------------------------------------
        private void SvrSort_Click(object sender, RoutedEventArgs e)
        {
            SortClickCommon(1);
        }
        //--------------------------------------------------------------------------------------
        //  void SortClickCommon(int SortFlagType)
        //  　ソートクリック共用
        //--------------------------------------------------------------------------------------
        private void SortClickCommon(int SortFlagType)
        {
            // DefaultView is the same view the grid shows, so changing its Sort reorders the
            // displayed rows.
            System.Data.DataView dv = dtInterlock.DefaultView;

            // Recorded before the sort string is built so that this column becomes the primary
            // key.
            _selectedSortFlag = SortFlagType;

            // Toggle: a column that is currently ascending turns descending, and anything else
            // turns ascending. SetSortFlag resets every other column to false, so switching to a
            // new column always starts ascending and the remaining keys stay descending.
            if (_isSortAsc[SortFlagType])
            {
                SetSortFlag(SortFlagType, false);
            }
            else
            {
                SetSortFlag(SortFlagType, true);
            }

            // Example: a second click on server ID while it is ascending gives "WebServerID  DESC
            // , DttmDT  DESC , AreaPoint  DESC , TextMes  DESC".
            dv.Sort = GetSortString();
            dataGrid1.DataContext = dtInterlock;
            // The header highlight follows the same column index.
            DisplayBorderLine(SortFlagType);
        }
        //--------------------------------------------------------------------------------------
        //  ソート昇順、降順イメージの切り替え
        //--------------------------------------------------------------------------------------
        private void ChangeSortImage(Image control, int type)
        {
            BitmapImage bi = new BitmapImage();

            // Type 0 shows the down arrow image, and any other value shows the up arrow.
            if (type == 0)
            {
                //--------------------------------------------------------------------------------------
                //  降順の時の表示(降順の印)
                //--------------------------------------------------------------------------------------
                bi.BeginInit();
                bi.UriSource = new Uri("../Images/sort_down.PNG", UriKind.Relative);
                bi.EndInit();
                //--------------------------------------------------------------------------------------
            }
            else
            {
                //--------------------------------------------------------------------------------------
                //  昇順の時の表示(昇順の印)
                //--------------------------------------------------------------------------------------
                bi.BeginInit();
                bi.UriSource = new Uri("../Images/sort_up.PNG", UriKind.Relative);
                bi.EndInit();
                //--------------------------------------------------------------------------------------
            }
            control.Source = bi;
        }
        //--------------------------------------------------------------------------------------
        //  ソートフラグの設定
        //--------------------------------------------------------------------------------------
        private void SetSortFlag(int SortFlagType, bool flagVal)
        {
            // Arrow images are gathered in SortFlags order, so the loop index matches both
            // _isSortAsc and the column.
            Image[] imgSortArray = new Image[(int)SortFlags.SORTLAST];
            int imgType = 0;
            //--------------------------------------------------------------------------------------
            if (SortFlagType >= (int)SortFlags.SORTLAST)
            {
                // Values of 4 or more leave the flags and arrows unchanged.
                return;
            }
            //--------------------------------------------------------------------------------------
            //  ソート矢印用イメージ配列
            //--------------------------------------------------------------------------------------
            imgSortArray[(int)SortFlags.SORTTIME] = m_dateImage;
            imgSortArray[(int)SortFlags.SORTWEBSVR] = m_svrImage;
            imgSortArray[(int)SortFlags.SORTAREAPOINT] = m_areapointImage;
            imgSortArray[(int)SortFlags.SORTTEXT] = m_textImage;
            //--------------------------------------------------------------------------------------
            for (int ii = 0; ii < imgSortArray.Length; ii++)
            {
                //--------------------------------------------------------------------------------------
                //  指定の種類の矢印を表示
                //--------------------------------------------------------------------------------------
                if (ii == SortFlagType)
                {
                    // imgType 1 means ascending (up arrow) and 0 means descending (down arrow).
                    if (flagVal)
                    {
                        imgType = 1;
                    }
                    else
                    {
                        imgType = 0;
                    }
                    // Only the chosen column can hold true after this loop.
                    _isSortAsc[ii] = flagVal;
                    ChangeSortImage(imgSortArray[ii], imgType);
                    //-------------------------------------------------------------------------------
                    //  矢印表示OFF
                    //-------------------------------------------------------------------------------
                }
                else
                {
                    // Every other column is reset to descending with a down arrow, so no column
                    // other than the chosen one remembers an ascending state.
                    _isSortAsc[ii] = false;
                    ChangeSortImage(imgSortArray[ii], 0);
                }
            }
        }
        //--------------------------------------------------------------------------------------
        //  GetSortString()
        //--------------------------------------------------------------------------------------
        //  指定アイテムを最優先に、残りのキーをソーティングする
        //  文字列の生成
        //--------------------------------------------------------------------------------------
        private string GetSortString()
        {
            string retValue = "";
            string keyName;
            string ascending = "ASC";
            //--------------------------------------------------------------------------------------
            //  最優先のキーを指定
            //--------------------------------------------------------------------------------------
            keyName = GetSortKeyName(_selectedSortFlag);
            // The primary key comes first, then the other keys in SortFlags order, each with its
            // own direction separated by " , ".
            retValue = keyName + " ";
            //--------------------------------------------------------------------------------------
            //  最優先の並びを指定
            //--------------------------------------------------------------------------------------
            if (_isSortAsc[_selectedSortFlag])
            {
                ascending = "ASC";
            }
            else
            {
                ascending = "DESC";
            }
            retValue += ascending;
            //--------------------------------------------------------------------------------------
            //  時間、サーバーID、受信機アドレス、メッセージの順でソート
            //--------------------------------------------------------------------------------------
            for (int ii = 0; ii < (int)SortFlags.SORTLAST; ii++)
            {
                // Skips the primary key so it is not listed twice.
                if (ii == _selectedSortFlag)//指定以外のキーのカットバック
                {
                    continue;
                }
                //--------------------------------------------------------------------------------------
                //  優先順位の低い構成物をの優先順位を設定
                //--------------------------------------------------------------------------------------
                retValue += " , ";
                keyName = GetSortKeyName(ii);
                retValue += keyName + " ";
                if (_isSortAsc[ii])
                {
                    ascending = "ASC";
                }
                else
                {
                    ascending = "DESC";
                }
                retValue += ascending;
            }
            return retValue;
        }
        //--------------------------------------------------------------------------------------
        //  ソートキー名の取得
        //--------------------------------------------------------------------------------------
        private string GetSortKeyName(int SortFlagType)
        {
            string sortName = "";
            // Each name matches a DataTable column and ends with a space, to which the caller adds
            // another; an unknown value gives an empty string.
            switch (SortFlagType)
            {
                case (int)SortFlags.SORTTIME:                   //ソートフラグが時間
                    sortName = "DttmDT ";
                    break;
                case (int)SortFlags.SORTWEBSVR:
                    sortName = "WebServerID ";
                    break;
                case (int)SortFlags.SORTAREAPOINT:
                    sortName = "AreaPoint ";
                    break;
                case (int)SortFlags.SORTTEXT:
                    sortName = "TextMes ";
                    break;
            }
            return sortName;
        }
        //--------------------------------------------------------------------------------------
        //  DisplayBorderLine(int SortFlagType)
        //--------------------------------------------------------------------------------------
        //  ソートが指定された列更新
        //--------------------------------------------------------------------------------------
        private void DisplayBorderLine(int SortFlagType)
        {
            Border SortBorder = null;
            try
            {
                // Maps the column to its header border; any other value returns without changing
                // colours.
                switch (SortFlagType)
                {
                    case (int)SortFlags.SORTTIME:
                        SortBorder = border1;
                        break;
                    case (int)SortFlags.SORTWEBSVR:
                        SortBorder = border6;
                        break;
                    case (int)SortFlags.SORTAREAPOINT:
                        SortBorder = border2;
                        break;
                    case (int)SortFlags.SORTTEXT:
                        SortBorder = border3;
                        break;
                    default:
                        return;
                }

                // Only Border children of baseGrid are touched: the chosen one turns light cyan
                // and the others black. Any exception here is caught, so the sort itself has
                // already taken effect.
                foreach (var o in baseGrid.Children)
                {
                    //--------------------------------------------------------------------------------------
                    //  線の色ハイライト設定
                    //--------------------------------------------------------------------------------------
                    if (o is Border)
                    {
                        if (o == SortBorder)
                        {
                            ((Border)o).BorderBrush = Brushes.LightCyan;
                        }
                        else
                        {
                            ((Border)o).BorderBrush = Brushes.Black;
                        }
                    }

                }
            }
            catch
            {
            }
        }
        #endregion
        #region 表示関連
        //--------------------------------------------------------------------------------------
        //  表示中の時間変更
        //--------------------------------------------------------------------------------------
        public string DayFormat
        {
            get
            {
                return _dayFormat;
            }
            set
            {
                // Setting the format rewrites each row's Dttm text from the stored DttmDT and
                // SummerTime, so displayed dates change at once. DttmDT and the sort are not
                // affected.
                _dayFormat = value;
                // Changing LangType alone does not refresh existing rows; only setting DayFormat
                // does, even when it is set to the same value.
                if (dtInterlock.Rows.Count != 0)
                {
                    foreach (DataRow dr in dtInterlock.Rows)
                    {
                        dr["Dttm"] = GetFormatedDate((DateTime)dr["DttmDT"], (int)dr["SummerTime"]);
                    }
                }

            }
        }
        //--------------------------------------------------------------------------------------
        //  GetFormatedDate(DateTime dttm, Int32 summertime)
        //--------------------------------------------------------------------------------------
        //  時間表示のデータを指定された形式にformatする
        //--------------------------------------------------------------------------------------
        private string GetFormatedDate(DateTime dttm, Int32 summertime)
        {
            // Works on a local copy of _dayFormat, so the summer-time marker never alters the
            // stored format.
            string retValue = _dayFormat;
            string culture = null;
            string formatedDate = "";
            //--------------------------------------------------------------------------------------
            //  言語設定
            //--------------------------------------------------------------------------------------
            switch (LangType)
            {
                // These cases follow eLangType's numbering; any other LangType returns an empty
                // string and the cell is left blank.
                case 0:
                    culture = "en-US";
                    break;
                case 1:
                    culture = "zh-cn";
                    break;
                case 2:
                    culture = "ja-JP";
                    break;
                case 3:
                    culture = "en-GB";
                    break;
                default:
                    return formatedDate;
            }
            //--------------------------------------------------------------------------------------
            //  サマータイム対応
            //--------------------------------------------------------------------------------------
            if (summertime == 1)
            {
                // Summer time is shown by turning the space before the hour into an asterisk,
                // which the DateTime formatter copies literally. With the default format " HH"
                // becomes "*HH", so the time part prints as "*14:30:00" after three spaces. A
                // format ending in "tt" uses 12-hour "hh" instead, and a format that already
                // contains "*" is left alone.
                if (!retValue.Contains("*"))
                {
                    if (retValue.EndsWith("tt"))
                    {
                        retValue = retValue.Replace(" hh", "*hh");
                    }
                    else
                    {
                        retValue = retValue.Replace(" HH", "*HH");
                    }
                }

            }
            else
            {
                // For normal time, any asterisk in the format is turned back into a space.
                if (retValue.Contains("*"))
                {
                    retValue = retValue.Replace("*", " ");
                }
            }
            // The culture supplies names such as the MMM month abbreviation and the tt designator,
            // so the same format reads differently in each language.
            formatedDate = dttm.ToString(retValue, new System.Globalization.CultureInfo(culture));
            //--------------------------------------------------------------------------------------
            return formatedDate;
        }

        //--------------------------------------------------------------------------------------
        //  このパネルを開くアニメーション
        //--------------------------------------------------------------------------------------
        public void PanelOpenAnimation()
        {
            Storyboard story = new Storyboard();

            // Grows Width from 0 to the last width given to SetWidth (1270 by default) over 100
            // ms.
            DoubleAnimation Anime = new DoubleAnimation()
            {
                From = val_base,
                To = m_dblSelectedWidth,
                Duration = TimeSpan.FromMilliseconds(ani_time)
            };
            // Only the property path is set, so the target is the element on which BeginStoryboard
            // is called.
            Storyboard.SetTargetProperty(Anime, new PropertyPath("Width"));

            story.Children.Add(Anime);
            Anime = null;

            //---------(既に再生中の場合、リセットしてから再生する)
            fr_evinterlockctl.BeginStoryboard(story);
            story.Children.Clear();
            story = null;
        }
        //--------------------------------------------------------------------------------------


        #region 表示アニメーション
        //--------------------------------------------------------------------------------------
        //  このパネルを閉じるアニメーション
        //--------------------------------------------------------------------------------------
        public void PanelCloseAnimation()
        {
            //---------
            Storyboard story = new Storyboard();
            // The handler is attached before the storyboard starts, so it runs when the shrink
            // finishes and hides the panel.
            story.Completed += new EventHandler(close_story_Completed);

            //---------
            DoubleAnimation Anime = new DoubleAnimation()
            {
                From = m_dblSelectedWidth,
                To = val_base,
                Duration = TimeSpan.FromMilliseconds(ani_time)
            };
            Storyboard.SetTargetProperty(Anime, new PropertyPath("Width"));
            story.Children.Add(Anime);

            //---------(既に再生中の場合、リセットしてから再生する)
            fr_evinterlockctl.BeginStoryboard(story);
        }

        //--------------------------------------------------------------------------------------
        //  パネルを閉じるアニメーション終了時イベント
        //--------------------------------------------------------------------------------------
        private void close_story_Completed(object sender, EventArgs e)
        {
            // Hiding only after the animation keeps the shrink visible; Hidden still reserves
            // layout space, unlike Collapsed.
            this.Visibility = Visibility.Hidden;
            //---------(Story資源を解放)
            Storyboard story = sender as Storyboard;
            // Detaches the handler and empties the storyboard when the sender is that Storyboard.
            if (story != null)
            {
                story.Completed -= new EventHandler(close_story_Completed);
                story.Children.Clear();
                story = null;
            }
        }
        #endregion

        #region 状態表示

        //--------------------------------------------------------------------------------------
        //  ClearDisplay()
        //--------------------------------------------------------------------------------------
        //  表示データの削除
        //--------------------------------------------------------------------------------------
        public void ClearDisplay()
        {
            // Removes every row; the sort flags, date format, language and width settings are
            // kept.
            DeleteAllLog();
        }
        #endregion
        //--------------------------------------------------------------------------------------
        //  横幅設定
        //--------------------------------------------------------------------------------------
        public void SetWidth(double wd)
        {
            // Stored first so that later open and close animations use this width.
            m_dblSelectedWidth = wd;

            Storyboard story = new Storyboard();
            //---------
            Duration du = new Duration(TimeSpan.FromMilliseconds(ani_time));
            // There is no From value, so the animation starts at the current Width and reaches wd
            // in 100 ms.
            DoubleAnimation Anime = new DoubleAnimation(m_dblSelectedWidth, du);
            //---------
            Storyboard.SetTargetProperty(Anime, new PropertyPath(UserControl.WidthProperty));
            // The target is looked up by name in this control's scope, and the storyboard is begun
            // on the control itself.
            Storyboard.SetTargetName(Anime, "fr_evinterlockctl");
            story.Children.Add(Anime);
            Anime = null;
            //---------
            this.BeginStoryboard(story);
            story.Children.Clear();
            story = null;
        }
        //--------------------------------------------------------------------------------------

        #region ログ表示関連
        //**************************************************************************************
        //  火災ログ表示
        //--------------------------------------------------------------------------------------
        //  void UpdateLog(int iLogKind, int iCount, string strXML)
        //--------------------------------------------------------------------------------------
        public void UpdateLog(int iLogKind, int iCount, string strXML)
        {
            // Dispatcher.Invoke is synchronous, so a background caller waits until the table has
            // been rebuilt on the UI thread. Render priority runs it ahead of input and background
            // work.
            if (this.Dispatcher.CheckAccess())
            {
                UpdateLogSub(iLogKind, iCount, strXML);
            }
            else
            {
                Action action = () => UpdateLogSub(iLogKind, iCount, strXML);
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, action);
            }
        }
        //--------------------------------------------------------------------------------------
        //  void UpdateLogSub(int iLogKind, int iCount, string strXML)
        //--------------------------------------------------------------------------------------
        //  火災ログ表示
        //--------------------------------------------------------------------------------------
        private void UpdateLogSub(int iLogKind, int iCount, string strXML)
        {
            // iLogKind and iCount are only logged; the number of rows comes from the LogItem
            // elements in strXML.
            LogOutPut("[FIRE:CALL]UpdateLog in EVLogInterlockCtl. Kind=" + iLogKind.ToString() + " " +
                  "Count=" + iCount.ToString());
            // Clearing first makes each call a full replacement, so if the XML cannot be parsed
            // the grid is left empty and does not show the old entries.
            DeleteAllLog();
            UpdateLogData(iLogKind, iCount, strXML);
            LogOutPut("[FIRE:CALL]UpdateLog in EVLogInterlockCtl. Finished");        
        }
        //--------------------------------------------------------------------------------------
        //  void DeleteAllLog()
        //--------------------------------------------------------------------------------------
        //  データ削除
        //--------------------------------------------------------------------------------------
        private void DeleteAllLog()
        {
            try
            {
            //--------------------------------------------------------------------------------------
            if (dtInterlock.Rows.Count > 0)
            {
                // Select() returns an array copy of the rows, so removing each one does not
                // disturb the enumeration. On an exception, the rows not yet removed stay and the
                // message is logged.
                Array.ForEach(dtInterlock.Select(), row => dtInterlock.Rows.Remove(row));
            }
            //--------------------------------------------------------------------------------------
            }
            catch (Exception e)
            {
                LogOutPut("[FIRE:Exception]DeleteAllLog in EVLogInterlockCtl " + e.Message);
                return;
            }

        }
        //--------------------------------------------------------------------------------------
        //  GetAreaPoint(int iArea, int iPoint)
        //--------------------------------------------------------------------------------------
        //  受信機アドレスの生成
        //--------------------------------------------------------------------------------------
        private string GetAreaPoint(int iArea, int iPoint)
        {
            string retval = "";
            // Zero-pads each part to three digits: area 5 and point 12 give "005-012". Numbers
            // above 999 keep all their digits, so 1234 stays "1234".
            retval = iArea.ToString("D3") + "-" + iPoint.ToString("D3");
            return retval;
        }
        //**************************************************************************************
        //  ログデータの更新
        //--------------------------------------------------------------------------------------
        //  void UpdateLogData(int iLogKind, int iCount, string strXML)
        //--------------------------------------------------------------------------------------
        private void UpdateLogData(int iLogKind, int iCount, string strXML)
        {
            try
            {
                // Takes every LogItem element at any depth under the root, in document order.
                // Malformed XML throws here and ends the load with an E2 message.
                List<XElement> logs
                    = (from log in XElement.Parse(strXML)
                                      .Descendants("LogItem")
                       select log).ToList();

                //--------------------------------------------------------------------------------------
                //  データの全行を処理する
                //--------------------------------------------------------------------------------------
                foreach (XElement log in logs)
                {
                    // Each item has its own try, so a bad item is logged as E1 and skipped while
                    // the rest still load.
                    try
                    {//--------------------------------------------------------------------------------------
                    // Attribute(...).Value throws when the attribute is missing, so an item
                    // lacking any of these six attributes, Source included, is skipped.
                    string strDateTime = log.Attribute("DateTime").Value;
                    string strWebServerID = log.Attribute("FireUnit").Value;
                    string iZoneArea = log.Attribute("ZoneArea").Value;
                    string iAddrPoint = log.Attribute("AddrPoint").Value;
                    string strTextMes = log.Attribute("TextMes").Value;
                    string strSource = log.Attribute("Source").Value;
                    //--------------------------------------------------------------------------------------

                    //--------------------------------------------------------------------------------------
                    //  画像ファイルの切り替え
                    //--------------------------------------------------------------------------------------
                    DataRow l_newRow = dtInterlock.NewRow();
                    // Every loaded row gets the no-state image.
                    l_newRow["InterlockImg"] = imgNoState;

                    // DateTime.Parse uses the current culture, so the text must match it; an
                    // unparsable value skips the item.
                    DateTime oDattim = DateTime.Parse(strDateTime);
                    l_newRow["DttmDT"] = oDattim;
                    // Summer time is always 0 here, so newly loaded rows use the plain format
                    // without the asterisk.
                    l_newRow["SummerTime"] = 0;
                    l_newRow["Dttm"] = GetFormatedDate((DateTime)(l_newRow["DttmDT"]), (int)(l_newRow["SummerTime"]));

                    Int32 iZone = 0;
                    Int32 iPoint = 0;
                    // A failed TryParse leaves 0, so a non-numeric zone or point counts as zero.
                    Int32.TryParse(iZoneArea, out iZone);
                    Int32.TryParse(iAddrPoint, out iPoint);
                    string areapoint = GetAreaPoint(iZone, iPoint);
                    // The address column stays blank unless both parts are non-zero: zone 5 with
                    // point 0 shows nothing.
                    if (iZone != 0 && iPoint != 0)
                    {
                        l_newRow["AreaPoint"] = areapoint;
                    }else{
                        l_newRow["AreaPoint"] = "";
                    }
                    //--------------------------------------------------------------------------------------
                    //  webサーバのIDの抽出
                    //--------------------------------------------------------------------------------------
                    int svrid = 0;
                    // A non-numeric FireUnit gives svrid 0 for the key, while the WebServerID
                    // column keeps the raw text.
                    Int32.TryParse(strWebServerID,out svrid);

                    //--------------------------------------------------------------------------------------
                    //  カラム設定
                    //--------------------------------------------------------------------------------------
                    l_newRow["WebServerID"] = strWebServerID;
                    // Built from the padded address even when AreaPoint is blank. FireUnit "3"
                    // with zone 5 and point 12 gives "3-005-012", and with zone 0 it gives
                    // "3-000-012".
                    string linkKey = svrid.ToString() + "-" + areapoint;
                    l_newRow["RelationKey"] = linkKey;

                    l_newRow["TextMes"] = strTextMes;
                    //--------------------------------------------------------------------------------------
                    //  行追加
                    //--------------------------------------------------------------------------------------
                    dtInterlock.Rows.Add(l_newRow);
                    //--------------------------------------------------------------------------------------
                }
                    catch (Exception e)
                    {
                        LogOutPut("[FIRE:Exception]UpdateLogData in EVLogInterlockCtl E1 " + e.Message);
                    }
                }
                //--------------------------------------------------------------------------------------
            }
            catch (Exception e)
            {
                // Reached only when the XML itself fails; rows already added stay in the table.
                LogOutPut("[FIRE:Exception]UpdateLogData in EVLogInterlockCtl E2 " + e.Message);
                return;
            }
        }
        #endregion
        #endregion

        private void border3_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the fifth grid column as wide as border3 so it lines up with that header
            // border; the double converts to a pixel DataGridLength.
            this.dataGrid1.Columns[4].Width 
                = (System.Windows.Controls.DataGridLength)border3.ActualWidth;
        }
    }
}
