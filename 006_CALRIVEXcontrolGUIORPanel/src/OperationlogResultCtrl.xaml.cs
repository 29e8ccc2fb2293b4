/*
 * Displays operation-log search results in a grid bound to a DataTable that serves as this
 * control's DataContext. Add parses an XML string of LogItem elements into rows. Each row holds
 * display text, a real DateTime used for ordering and a summer-time flag, and items that fail are
 * collected for the caller. Four header click handlers toggle the sort of the table's DefaultView,
 * highlight one border and reset the other columns' state. Setting DayFormat rewrites the date
 * text of rows already loaded. LangType must be set first because it chooses the culture used for
 * every date string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Collections;
using System.Data;
using System.Xml.Linq;
using System.Globalization; 

namespace CALRIVEX.control.GUI.ORPanel
{
    /// <summary>
    /// 操作ログ検索結果画面メインUI
    /// </summary>
    public partial class OperationlogResultCtrl : UserControl, IDisposable
    {
        #region アニメ用定数
        /// <summary>
        /// The open and close animations both run for 100 ms and size sr_ctrl between 0 and 860 by
        /// 595.
        /// </summary>
        const double ani_time = 100;	// アニメーション開始から終了時間
        const double val_base = 0;		// 開始値
        const double val_width = 860;	// 幅の終了値
        const double val_height = 595;	// 高さの終了値
        #endregion

        #region メンバ
        /// <summary>
        /// Backing table for the grid. StartDate, Operator, Client and Operation hold display text,
        /// SDate holds the parsed DateTime, and SummerTime is 1 or 0.
        /// </summary>
        private DataTable m_db;
        #endregion

        #region Properties
        /// <summary>
        /// Selects the date culture: 0 en-US, 1 zh-cn, 2 ja-JP, 3 en-GB. Any other value leaves the
        /// culture name null, and building the CultureInfo then throws.
        /// </summary>
        public int LangType { get; set; }
        #endregion

        #region Event Synchronization
        /// <summary>
        /// Raised when the close image is pressed; the handler receives this control as sender.
        /// </summary>
        public event EventHandler onCloseWindow;
        #endregion

        #region Constractor
        public OperationlogResultCtrl()
        {
            this.InitializeComponent();

            this.isTimeSortAsc = false;
            this.isOperatorSortAsc = false;
            this.isClientSortAsc = false;
            this.isOperationSortAsc = false;
            // Columns added without a type hold strings, so only the DateTime-typed SDate column
            // sorts chronologically.
            m_db = new DataTable();
            m_db.Locale = CultureInfo.InvariantCulture;
            m_db.Columns.Add("StartDate");		// 操作開始日時用の列を追加
            m_db.Columns.Add("Operator");		// オペレータ用の列を追加
            m_db.Columns.Add("Client");			// クライアント用の列を追加
            m_db.Columns.Add("Operation");		// オペレーション用の列を追加
            m_db.Columns.Add("SDate", typeof(System.DateTime)); // ソート用日付
            m_db.Columns.Add("SummerTime", typeof(int));		// サマータイム表示用
            m_db.Columns.Add("MsgID");
            // WPF binds a DataTable through its DefaultView, so the Sort strings set on
            // DefaultView below reorder the grid directly.
            this.DataContext = m_db;		// DataContextをデータテーブルに設定

            this.Visibility = Visibility.Hidden;
            // Keeps the grid display-only. Every selection change queues UnselectAll at Render
            // priority, so it runs after the current selection handling has finished.
            this.m_Dgrid.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler((object obj, System.Windows.Controls.SelectionChangedEventArgs e) =>
                {
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render,
                    new System.Action(() => 		// 確実にSelectionChangedが走り、描画された後に処理させる
                    {
                        // 選択を解除する
                        this.m_Dgrid.UnselectAll();	// 選択解除
                    }));
                }
                 );
        }

        string _dayFormat;
        /// <summary>
        /// Each flag is true while its column is sorted ascending. At most one flag is true,
        /// because every sort handler and Clear set the other three to false.
        /// </summary>
        private bool isTimeSortAsc;
        private bool isOperatorSortAsc;
        private bool isClientSortAsc;
        private bool isOperationSortAsc;

        /// <summary>
        /// Stores the format and, if rows exist, re-renders every StartDate from SDate with it.
        /// </summary>
        public string DayFormat
        {
            get { return _dayFormat; }
            set
            {
                _dayFormat = value;

                // With an empty table the format is only stored, and Add applies it to each new
                // row.
                if (m_db.Rows.Count != 0)
                {
                    string langName = null;
                    switch (LangType)
                    {
                        case 0:
                            langName = "en-US";
                            break;
                        case 1:
                            langName = "zh-cn";
                            break;
                        case 2:
                            langName = "ja-JP";
                            break;
                        case 3:
                            langName = "en-GB";
                            break; 
                    }
                    // The local value is rewritten from row to row while _dayFormat keeps the
                    // caller's string. For example, "dd/MM/yyyy    HH:mm:ss" becomes "dd/MM/yyyy
                    // *HH:mm:ss" for a summer-time row and reverts for the next ordinary row.
                    foreach (DataRow item in m_db.Rows)
                    {                        
                        // SummerTime holds a boxed Int32, so Equals(1) is true only for rows that
                        // Add marked with Dst "S".
                        if(item["SummerTime"].Equals(1))        // サマータイム適用日時の場合（先頭に"*"がHH or hhの直前にある）
                        {
                            if(!(value.Contains("*")))              // 先頭の"*"がついていなかったら
                            {
                                // 12-hour formats end in the "tt" designator and use "hh"; 24-hour
                                // formats use "HH".
                                if (value.EndsWith("tt"))// 12hrs表記の場合                            　   
                                {
                                    value = value.Replace(" hh", "*hh");
                                }
                                else                    // 24hrs表記の場合
                                {                            
                                    value = value.Replace(" HH", "*HH");
                                }
                            }
                        }
                        else	// サマータイム適用日時ではない場合
                        {
                            if (value.Contains("*"))            // 先頭の"*"がついていたら
                            {
                                // Turning every "*" back into a space restores the column width,
                                // so summer and non-summer dates line up.
                                value = value.Replace("*", " ");
                            }
                        }
                        // A "*" is not a DateTime format specifier, so it is copied into the
                        // output as a literal. This setter has no try block, so an exception here
                        // stops the loop with the earlier rows already updated.
                        item["StartDate"] = ((DateTime)item["SDate"]).ToString(value, new CultureInfo(langName));
                    }
                }

            }
        }
        #endregion

        #region Controls Event
        /// <summary>
        /// Sorts by operation text. The first click sorts ascending with an up arrow, the next
        /// click descending, and so on.
        /// </summary>
        private void OperationSort_Click(object sender, RoutedEventArgs e)
        {
            DataView dataView = m_db.DefaultView;
            string sortOrder = "ASC";
            if (isOperationSortAsc)
            {
                ChangeSortImage(m_operationImage, 0);
                sortOrder = "DESC";
                isOperationSortAsc = false;
            }
            else
            {
                ChangeSortImage(m_operationImage, 1);
                sortOrder = "ASC";
                isOperationSortAsc = true;
            }
            // Rows with equal operation text fall back to newest first by SDate.
            dataView.Sort = "Operation " + sortOrder + ", SDate DESC";
            this.DataContext = m_db;
            
            // border4 belongs to the operation column. Only the active column gets the LightCyan
            // highlight.
            this.border1.BorderBrush= Brushes.Black;
            this.border2.BorderBrush = Brushes.Black;
            this.border3.BorderBrush = Brushes.Black;
            this.border4.BorderBrush = Brushes.LightCyan;
            
            // Clearing the other flags makes switching to another column always start ascending.
            this.isTimeSortAsc = false;
            this.isOperatorSortAsc = false;
            this.isClientSortAsc = false;

            ChangeSortImage(m_dateImage, 0);
            ChangeSortImage(m_operatorImage, 0);
            ChangeSortImage(m_clientImage, 0);
        }

        /// <summary>
        /// Same toggle as OperationSort_Click, but sorts on the typed SDate column alone and
        /// highlights border1.
        /// </summary>
        private void TimeSort_Click(object sender, RoutedEventArgs e)
        {
            DataView dataView = m_db.DefaultView;
            string sortOrder = "ASC";
            if (isTimeSortAsc)
            {
                ChangeSortImage(m_dateImage, 0);
                sortOrder = "DESC";
                isTimeSortAsc = false;
            }
            else
            {
                ChangeSortImage(m_dateImage, 1);
                sortOrder = "ASC";
                isTimeSortAsc = true;
            }
            dataView.Sort = "SDate " + sortOrder;
            this.DataContext = m_db;

            this.border1.BorderBrush = Brushes.LightCyan;
            this.border2.BorderBrush = Brushes.Black;
            this.border3.BorderBrush = Brushes.Black;
            this.border4.BorderBrush = Brushes.Black;

            this.isOperationSortAsc = false;
            this.isOperatorSortAsc = false;
            this.isClientSortAsc = false;

            ChangeSortImage(m_operationImage, 0);
            ChangeSortImage(m_operatorImage, 0);
            ChangeSortImage(m_clientImage, 0);
        }

        /// <summary>
        /// Same toggle, on operator text with a newest-first tie-break, highlighting border2.
        /// </summary>
        private void OperatorSort_Click(object sender, RoutedEventArgs e)
        {
            DataView dataView = m_db.DefaultView;
            string sortOrder = "ASC";
            if (isOperatorSortAsc)
            {
                ChangeSortImage(m_operatorImage, 0);
                sortOrder = "DESC";
                isOperatorSortAsc = false;
            }
            else
            {
                ChangeSortImage(m_operatorImage, 1);
                sortOrder = "ASC";
                isOperatorSortAsc = true;
            }
            dataView.Sort = "Operator " + sortOrder + ",SDate DESC";
            this.DataContext = m_db;
            
            this.border1.BorderBrush = Brushes.Black;
            this.border2.BorderBrush = Brushes.LightCyan;
            this.border3.BorderBrush = Brushes.Black;
            this.border4.BorderBrush = Brushes.Black;

            this.isOperationSortAsc = false;
            this.isTimeSortAsc = false;
            this.isClientSortAsc = false;

            ChangeSortImage(m_operationImage, 0);
            ChangeSortImage(m_dateImage, 0);
            ChangeSortImage(m_clientImage, 0);
        }

        /// <summary>
        /// Same toggle, on client text with a newest-first tie-break, highlighting border3.
        /// </summary>
        private void ClientSort_Click(object sender, RoutedEventArgs e)
        {
            DataView dataView = m_db.DefaultView;
            string sortOrder = "ASC";
            if (isClientSortAsc)
            {
                ChangeSortImage(m_clientImage, 0);
                sortOrder = "DESC";
                isClientSortAsc = false;
            }
            else
            {
                ChangeSortImage(m_clientImage, 1);
                sortOrder = "ASC";
                isClientSortAsc = true;
            }
            dataView.Sort = "Client " + sortOrder + ",SDate DESC";
            this.DataContext = m_db;
            
            this.border1.BorderBrush = Brushes.Black;
            this.border2.BorderBrush = Brushes.Black;
            this.border3.BorderBrush = Brushes.LightCyan;
            this.border4.BorderBrush = Brushes.Black;

            this.isOperationSortAsc = false;
            this.isTimeSortAsc = false;
            this.isOperatorSortAsc = false;

            ChangeSortImage(m_operationImage, 0);
            ChangeSortImage(m_dateImage, 0);
            ChangeSortImage(m_operatorImage, 0);
        }

        /// <summary>
        /// Forwards the press to onCloseWindow and does nothing when no handler is attached.
        /// </summary>
        private void CloseImage_Down(object sender, RoutedEventArgs e)
        {
            if (this.onCloseWindow != null)
            {
                onCloseWindow(this, e);
            }
        }
        #endregion Controls Event

        #region Operation logList Add
        /// <summary>
        /// Appends one row per LogItem and returns true only if every item was added. Text of the
        /// failed items is returned in errData, one per line. Previously loaded rows are kept; call
        /// Clear to start fresh.
        /// </summary>
        public bool Add(string pxmlData, ref string errData) // リストビューに項目を追加
        {
            bool ret = true;
            string[] NewLineChr = { Environment.NewLine };
            errData = "";

            // Results have arrived, so the info labels are hidden.
            this.lblInfoBase.Visibility = Visibility.Collapsed;
            this.lblInfo.Visibility = Visibility.Collapsed;

            // Same LangType-to-culture mapping as the DayFormat setter.
            string langName = null;
            switch (LangType)
            {
                case 0:
                    langName = "en-US";
                    break;
                case 1:
                    langName = "zh-cn";
                    break;
                case 2:
                    langName = "ja-JP";
                    break;
                case 3:
                    langName = "en-GB";
                    break; 
            }

            try
            {
                // Descendants matches LogItem at any depth. Malformed XML jumps to the outer catch
                // with errData still empty.
                IEnumerable<XElement> descendant = XElement.Parse(pxmlData).Descendants("LogItem");
                var parsedata = from n in descendant select n;

                foreach (var item in parsedata)
                {
                    try
                    {
                        // Attribute returns null for a missing attribute, so reading .Value throws
                        // and the inner catch skips the item. Every attribute listed here is
                        // therefore required.
                        String sdate = item.Attribute("DateTime").Value;
                        String sdst = item.Attribute("Dst").Value;
                        String unit = item.Attribute("Unit").Value;

                        String operator_id = item.Attribute("OpeID").Value;
                        String operator_name = item.Attribute("OpeName").Value;
                        String client_id = item.Attribute("CtrlID").Value;
                        String client_name = item.Attribute("CtrlName").Value;
                        String monitor = item.Attribute("Monitor").Value;
                        String camera = item.Attribute("Camera").Value;
                        String recorder = item.Attribute("Recorder").Value;
                        String Param = item.Attribute("Param").Value;
                        string messageid = item.Attribute("MsgID").Value;
                        string srcMsg = item.Attribute("MsgDesc").Value;

                        DataRow row = m_db.NewRow();

                        // 表示しようとしている拠点のログ表示方式の表示に変更する
                        DateTime dt = DateTime.Parse(sdate);
                        // Same summer-time rewrite as the DayFormat setter, applied to a copy per
                        // item. If DayFormat was never set, fmt stays null.
                        string fmt = _dayFormat;
                        if (fmt != null)
                        {
                            if (sdst == "S")        // サマータイム適用日時の場合
                            {
                                if (!(fmt.Contains("*")))
                                {
                                    fmt = fmt.EndsWith("tt") ? fmt.Replace(" hh", "*hh") : fmt.Replace(" HH", "*HH");
                                }
                            }
                            else if (fmt.Contains("*"))
                            {
                                fmt = fmt.Replace("*", " ");
                            }
                        }
                        // A null format makes ToString use the culture's general "G" pattern.
                        row["StartDate"] = dt.ToString(fmt, new CultureInfo(langName));
                        row["SDate"] = dt;
                        if (sdst == "S")
                        {
                            row["SummerTime"] = 1;
                        }
                        else
                        {
                            row["SummerTime"] = 0;
                        }

                        // オペレータ名の追加
                         if ( !string.IsNullOrEmpty(operator_name) ) // 名前があるときは
                        {
                            row["Operator"] = operator_name;	// 名前で追加
                        }
                        else
                        {
                            // A name-less operator is shown by zero-padded ID: "42" becomes
                            // "00042", and an unparsable ID becomes "00000".
                            int opecode;
                            int.TryParse( operator_id, out opecode );
                            row["Operator"] = opecode.ToString("D5");	// データがなくてもIDで追加
                        }

                        // クライアント名の追加
                        if ( !string.IsNullOrEmpty( client_name ) )	// 名前があるときは
                        {
                            row["Client"] = client_name;	// 名前で追加
                        }
                        else
                        {
                            int ctrlid;
                            int.TryParse( client_id, out ctrlid );
                            // Same fallback as Operator: an unparsable client ID is shown as
                            // "00000".
                            row["Client"] = ctrlid.ToString("D5");	// データがなくてもIDで追加
                        }


                        int mon = 0;
                        int cam = 0;
                        int rec = 0;
                        string par = Param;
                        int.TryParse(monitor, out mon);
                        int.TryParse(camera, out cam);
                        int.TryParse(recorder, out rec);

                        // Missing or unparsable numbers pass as 0. Text is chosen in order: the
                        // looked-up message, then the supplied MsgDesc, then the raw message ID.
                        string msg = CALRIVEX.Lib.OperationLog.clsOpeLogRef.GetMessage(messageid, mon, cam, rec, par);
                        if (!string.IsNullOrEmpty(msg))
                        {
                            row["Operation"] = msg;
                        }
                        else if(!string.IsNullOrEmpty(srcMsg))
                        {
                            row["Operation"] = srcMsg;      // 該当するメッセージがなければsrcMsgを
                        }
                        else
                        {
                            row["Operation"] = messageid;	// 該当するメッセージがなければIDポン置き
                        }

                        // The row is added only after every field is set, so a failing item leaves
                        // no partial row.
                        m_db.Rows.Add(row);
                        row = null;
                    }
                    catch (Exception ex)
                    {
                        // Rows added before the failure stay in the table.
                        ret = false;	// 一部でも追加失敗は視聴ログは正しくない
                        errData += item.ToString() + NewLineChr[0];
                    }
                }
                
            }
            catch (Exception ex)
            {
                ret = false;
            }
            // Always resets the order to newest first, even after a header sort. The header
            // arrows, flags and highlighted border are left unchanged.
            m_db.DefaultView.Sort = "SDate DESC";
            return ret;
        }

        #endregion

        #region Operation logList Clear
        /// <summary>
        /// Empties the grid and resets all four headers to the unsorted look with down arrows.
        /// </summary>
        public void Clear() // リストビューの全項目をクリア
        {
            m_db.Rows.Clear();
            // Until the next Add, the empty view is ordered by the StartDate text rather than by
            // SDate.
            m_db.DefaultView.Sort = "StartDate DESC";
            this.border1.BorderBrush = new SolidColorBrush(Colors.Black);
            this.border2.BorderBrush = new SolidColorBrush(Colors.Black);
            this.border3.BorderBrush = new SolidColorBrush(Colors.Black);
            this.border4.BorderBrush = new SolidColorBrush(Colors.Black);

            this.isOperationSortAsc = false;
            this.isTimeSortAsc = false;
            this.isOperatorSortAsc = false;
            this.isClientSortAsc = false;

            ChangeSortImage(m_operationImage, 0);
            ChangeSortImage(m_dateImage, 0);
            ChangeSortImage(m_operatorImage, 0);
            ChangeSortImage(m_clientImage, 0);
        }
        #endregion

        #region アニメーション、表示
        /// <summary>
        /// Grows sr_ctrl from 0 to its full size.
        /// </summary>
        public void PanelOpenAnimation() // パネルオープンアニメーション
        {
            Storyboard sb_O = new Storyboard();
            DoubleAnimation da_O;

            da_O = new DoubleAnimation();
            da_O.From = val_base;
            da_O.To = val_width;
            da_O.Duration = TimeSpan.FromMilliseconds(ani_time);
            Storyboard.SetTargetProperty(da_O, new PropertyPath("Width"));
            sb_O.Children.Add(da_O);
            da_O = null;

            da_O = new DoubleAnimation();
            da_O.From = val_base;
            da_O.To = val_height;
            da_O.Duration = TimeSpan.FromMilliseconds(ani_time);
            Storyboard.SetTargetProperty(da_O, new PropertyPath("Height"));
            sb_O.Children.Add(da_O);
            da_O = null;

            // No target name is set, so both animations apply to sr_ctrl's own Width and Height.
            this.sr_ctrl.BeginStoryboard(sb_O); // アニメーション開始
            sb_O.Children.Clear();
            sb_O = null;
        }

        /// <summary>
        /// Shrinks sr_ctrl to 0, then close_story_Completed hides this control.
        /// </summary>
        public void PanelCloseAnimation()
        {
            Storyboard sb_O = new Storyboard();
            sb_O.Completed += new EventHandler(close_story_Completed);
            DoubleAnimation da_O;

            da_O = new DoubleAnimation();
            da_O.From = val_width;
            da_O.To = val_base;
            da_O.Duration = TimeSpan.FromMilliseconds(ani_time);
            Storyboard.SetTargetProperty(da_O, new PropertyPath("Width"));
            sb_O.Children.Add(da_O);

            da_O = new DoubleAnimation();
            da_O.From = val_height;
            da_O.To = val_base;
            da_O.Duration = TimeSpan.FromMilliseconds(ani_time);
            Storyboard.SetTargetProperty(da_O, new PropertyPath("Height"));
            sb_O.Children.Add(da_O);

            this.sr_ctrl.BeginStoryboard(sb_O); // アニメーション開始
        }

        /// <summary>
        /// パネルを閉じるアニメーション完了時処理
        /// </summary>
        private void close_story_Completed(object sender, EventArgs e)
        {
            // Hiding the whole control lets VisibleChangeResultWindow detect the closed state and
            // replay the open animation next time.
            this.Visibility = Visibility.Hidden;

            //イベント消去
            Storyboard sb = sender as Storyboard;
            if (sb != null)
            {
                // Delegates compare equal by target and method, so this new delegate removes the
                // one attached in PanelCloseAnimation.
                sb.Completed -= new EventHandler(close_story_Completed);
                sb.Children.Clear();
                sb = null;
            }
        }

        /// <summary>
        /// Type 0 shows the down arrow; any other value shows the up arrow.
        /// </summary>
        private void ChangeSortImage(Image control, int type)
        {
            BitmapImage bi = new BitmapImage();

            if (type == 0)
            {
                bi.BeginInit();
                bi.UriSource = new Uri("../Images/sort_down.PNG", UriKind.Relative);
                bi.EndInit();
            }
            else
            {
                bi.BeginInit();
                bi.UriSource = new Uri("../Images/sort_up.PNG", UriKind.Relative);
                bi.EndInit();
            }
            control.Source = bi;
        }
        #endregion
        #region Dispose
        /// <summary>
        /// The m_db null check makes repeated calls harmless.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && m_db != null)
            {
                // The binding is detached before the table is disposed, so the grid no longer
                // refers to it.
                this.DataContext = null;
                m_db.Dispose();
                m_db = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
