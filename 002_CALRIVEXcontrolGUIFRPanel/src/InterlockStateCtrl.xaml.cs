/*
 * Shows a table of active interlockings for one or more units in a WPF data grid, with sortable
 * columns and width animations. A caller passes list-change notifications to
 * UpdateActiveInterlockings, which picks a delete or update helper for each kind of change. Each
 * helper moves onto the control's Dispatcher and then edits dtInterlock, the DataTable bound to
 * dataGrid1. Rows are told apart by WebServerID and by the InterlockingActive object stored in
 * iIntl. Sort buttons flip flags in _isSortAsc, rebuild the DataView sort string and highlight the
 * chosen header border. Shown times depend on LangType and DayFormat, and setting DayFormat
 * reformats every row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Globalization;

using PEW.FSTE.Deviation;

namespace CALRIVEX.control.GUI.FRPanel
{
    /// <summary>
    /// InterlockStateCtrl.xaml の相互作用ロジック
    /// </summary>
    public partial class InterlockStateCtrl : UserControl
    {
        private const string imgFire = @"..\Images\asm970_firecount.png";
        private const string imgPreWarn = @"..\Images\asm970_prewarncount.png";
        private const string imgInter = @"..\Images\asm970_interlockingcount.png";
        private const string imgNoState = @"..\Images\asm970_nostate.png";

        /// <summary>
        /// One flag per sort column, indexed by SortFlags, where true means ascending. All flags
        /// start false, and _selectedSortFlag starts at 0 (SORTTIME), so the first view is DttmDT
        /// descending. SetSortFlag keeps at most one flag true.
        /// </summary>
        private bool[] _isSortAsc; /* デフォルトは速い火災が上位  ASC v.s. DESC is reverse */
        private int _selectedSortFlag;
        /// <summary>
        /// Length in milliseconds of every width animation below. val_base is the collapsed width,
        /// and m_dblSelectedWidth is the open width, which SetWidth replaces.
        /// </summary>
        private const double ani_time = 100.0;
        private const double val_base = 0.0;
        private const double val_width = 1270.0;
        private const double val_height = 880.0;
        private double m_dblSelectedWidth = val_width;
        /// <summary>
        /// Default display format. GetFormatedDate puts its summer-time marker in the gap before
        /// HH.
        /// </summary>
        private string _dayFormat = "dd/MMM/yyyy    HH:mm:ss";

        /// <summary>
        /// 言語種別
        /// 0:英語　1:中国語　2:日本語
        /// </summary>
        public int LangType { get; set; }

        /// <summary>
        /// ソートフラグ列挙子
        /// </summary>
        private enum SortFlags
        {
            /// <summary>
            /// 日付時刻
            /// </summary>
            SORTTIME,
            /// <summary>
            /// Web Server ID
            /// </summary>
            SORTWEBSVR,
            /// <summary>
            /// エリアポイント
            /// </summary>
            SORTAREAPOINT,
            /// <summary>
            /// テキストメッセージ
            /// </summary>
            SORTTEXT,
            /// <summary>
            /// 入力
            /// </summary>
            SORTINPUT,
            /// <summary>
            /// 出力
            /// </summary>
            SORTOUTPUT,
            /// <summary>
            /// 最後尾
            /// </summary>
            SORTLAST
        }

        /// <summary>
        /// Backing table bound to dataGrid1, with one row per shown interlocking. WebServerID
        /// separates units, and iIntl holds the source object used to match later updates and
        /// deletions.
        /// </summary>
        private DataTable dtInterlock = new DataTable("InterLocking");

        private void LogOutPut( string logMes )
        {
            // The message is passed as the sender argument with null event args, so handlers must
            // read it from sender.
            if ( onLogOutput != null ) {
                onLogOutput( logMes, null );
            }
        }

        #region IFISPanel以外との通知

        /// <summary>
        /// ログ出力を通知する
        /// </summary>
        public event EventHandler onLogOutput;

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InterlockStateCtrl()
        {
            InitializeComponent();
            // Must be allocated before InitTable runs, because GetSortString indexes this array
            // when the first sort is applied.
            _isSortAsc = new bool[(int)SortFlags.SORTLAST];
            // 0 selects en-US formatting in GetFormatedDate; that method also accepts 3 for en-GB.
            LangType = 0;
            InitTable();
        }

        // インスタンス変数の初期化
        private void InitTable()
        {
            dtInterlock.Locale = CultureInfo.InvariantCulture;

            dtInterlock.Locale = CultureInfo.InvariantCulture;

            // Each time is kept twice. The string column (Dttm, InputDttm, OutputDttm) is what the
            // grid shows and is built by GetFormatedDate. The matching DateTime column keeps the
            // raw value, so a DayFormat change can reformat it.
            dtInterlock.Columns.Add( "InterlockImg", typeof( string ) );
            dtInterlock.Columns.Add( "Dttm", typeof( string ) );
            dtInterlock.Columns.Add( "DttmDT", typeof( DateTime ) );
            dtInterlock.Columns.Add( "SummerTime", typeof( int ) );
            dtInterlock.Columns.Add( "WebServerID", typeof( string ) );
            dtInterlock.Columns.Add( "AreaPoint", typeof( string ) );
            dtInterlock.Columns.Add( "RelationKey", typeof( string ) );
            dtInterlock.Columns.Add( "TextMes", typeof( string ) );
            dtInterlock.Columns.Add( "Input", typeof( bool ) );
            dtInterlock.Columns.Add( "InputDttm", typeof( string ) );
            dtInterlock.Columns.Add( "InputDttmDT", typeof( DateTime ) );
            dtInterlock.Columns.Add( "Output", typeof( bool ) );
            dtInterlock.Columns.Add( "OutputDttm", typeof( string ) );
            dtInterlock.Columns.Add( "OutputDttmDT", typeof( DateTime ) );
            dtInterlock.Columns.Add( "iIntl", typeof( InterlockingActive ) );

            // Applies the first sort before binding: the time column first, then every other
            // column, all DESC while every flag is false.
            dtInterlock.DefaultView.Sort = GetSortString();
            this.dataGrid1.DataContext = dtInterlock;
        }

        /// <summary>
        /// インターロックテーブルを更新
        /// </summary>
        public bool UpdateActiveInterlockings( ActiveInterlockingsChangedEventArgs e )
        {
            bool fRet = true;

            LogOutPut( "[FIRE:CALL]UpdateActiveInterlockings in InterlockStateCtrl UnitID=" + e.UnitID.ToString() +
                        " ListCount=" + e.ActiveInterlockings.Count.ToString() +
                        " ListChangedType=" + e.list_ListChangedType.ToString() +
                        " NewIndex=" + e.list_NewIndex.ToString() + " OldIndex=" + e.list_OldIndex.ToString() );
            try {
                // Only the four change kinds below are handled. Any other kind, such as a move,
                // leaves the table unchanged.
                switch ( e.list_ListChangedType ) {
                    case System.ComponentModel.ListChangedType.Reset:
                    {
                        // A reset replaces only this unit's rows: they are deleted, then every
                        // entry of the new list is appended in list order. Rows of other units
                        // stay.
                        DeleteAll( e.UnitID );
                        for ( int i = 0 ; i < e.ActiveInterlockings.Count ; i++ ) {
                            InterlockingActive iIntl = e.ActiveInterlockings[ i ];

                            UpdateInterlocking( e.UnitID, iIntl, true );
                        }
                        fRet = true;
                    }
                    break;
                    case System.ComponentModel.ListChangedType.ItemAdded:
                    {
                        // NewIndex points at the added entry in the new list. An index outside the
                        // list throws and lands in the catch below, which only logs it.
                        InterlockingActive iIntl = e.ActiveInterlockings[ e.list_NewIndex ];

                        UpdateInterlocking( e.UnitID, iIntl, true );
                    }
                    break;
                    case System.ComponentModel.ListChangedType.ItemChanged:
                    {
                        InterlockingActive iIntl = e.ActiveInterlockings[ e.list_NewIndex ];

                        // Passing false makes UpdateInterlockingSub look for an existing row
                        // holding this same object instead of adding a row.
                        UpdateInterlocking( e.UnitID, iIntl, false );
                    }
                    break;
                    case System.ComponentModel.ListChangedType.ItemDeleted:
                    {
                        // The deleted entry is no longer in the list, so it is found by scanning
                        // this unit's rows for an object the list lacks.
                        DeleteOneIfNotExistsInList( e );
                    }
                    break;
                }
            }
            catch ( Exception ex ) {
                // Errors are only logged. fRet stays true, so the return value does not show
                // whether the update failed.
                LogOutPut( "[FIRE:Exception]UpdateActiveInterlockings in InterlockStateCtrl Error:" + ex.Message );
            }

            return fRet;
        }

        /// <summary>
        /// リレーテーブルをすべて削除
        /// </summary>
        private void DeleteAll( int unitid )
        {
            // dtInterlock is bound to the grid, so it is edited on the UI thread. Invoke is
            // synchronous at Render priority, so a background caller waits until the rows are
            // gone.
            if ( !this.Dispatcher.CheckAccess() ) {
                System.Action action = () =>
                {
                    DeleteAllSub( unitid );
                };
                this.Dispatcher.Invoke( System.Windows.Threading.DispatcherPriority.Render, action );
            }
            else {
                DeleteAllSub( unitid );
            }
        }

        private void DeleteAllSub( int unitid )
        {
            try {
                // An empty table skips the Select. On an error, the message is logged and rows
                // already removed stay removed.
                if ( dtInterlock.Rows.Count > 0 ) {
                    // WebServerID is a string column, so the unit id is matched as quoted text:
                    // unit 5 gives WebServerID = '5'. Select returns a separate array, so rows can
                    // be removed while that array is walked.
                    DataRow[] items_selected = dtInterlock.Select( "WebServerID = '" + unitid.ToString() + "'" );
                    Array.ForEach( items_selected, new Action<DataRow>( row =>
                    {
                        dtInterlock.Rows.Remove( row );
                    } ) );
                }
            }
            catch ( Exception ex ) {
                LogOutPut( "[FIRE:Exception]DeleteAllSub in InterlockStateCtrl Error:" + ex.Message );
            }
        }

        private void DeleteOneIfNotExistsInList( ActiveInterlockingsChangedEventArgs e )
        {
            if ( !this.Dispatcher.CheckAccess() ) {
                System.Action action = () =>
                {
                    DeleteOneIfNotExistsInListSub( e );
                };
                this.Dispatcher.Invoke( System.Windows.Threading.DispatcherPriority.Render, action );
            }
            else {
                DeleteOneIfNotExistsInListSub( e );
            }
        }

        private void DeleteOneIfNotExistsInListSub( ActiveInterlockingsChangedEventArgs e )
        {
            try {
                if ( e == null ) return;
                DataRow[] items = dtInterlock.Select( "WebServerID = '" + e.UnitID.ToString() + "'" );
                if ( items.Length != 0 ) {
                    foreach ( var row in items ) {
                        InterlockingActive iIntl = (InterlockingActive)row["iIntl"];
                        // Presence is decided by the new list's IndexOf. The first row whose
                        // object is missing is removed and the loop stops, so one call removes at
                        // most one row, matching one ItemDeleted notice.
                        Int32 idx = e.ActiveInterlockings.IndexOf( iIntl );
                        if ( idx < 0 ) {
                            dtInterlock.Rows.Remove( row );
                            break;
                        }
                    }
                }
            }
            catch ( Exception ex ) {
                LogOutPut( "[FIRE:Exception]DeleteOneIfNotExistsInListSub in InterlockStateCtrl Error:" + ex.Message );
            }
        }

        private void UpdateInterlocking( int unitid, InterlockingActive iintl, bool fFourceAdd )
        {
            // Uses the same UI-thread marshalling as DeleteAll. The caller blocks until the row
            // has been added or updated.
            if ( !this.Dispatcher.CheckAccess() ) {
                System.Action action = () =>
                {
                    UpdateInterlockingSub( unitid, iintl, fFourceAdd );
                };
                this.Dispatcher.Invoke( System.Windows.Threading.DispatcherPriority.Render, action );
            }
            else {
                UpdateInterlockingSub( unitid, iintl, fFourceAdd );
            }
        }

        /// <summary>
        /// When fFourceAdd is true, a new row is always appended, even if a row for the same object
        /// exists. When it is false, existing rows are only edited.
        /// </summary>
        private void UpdateInterlockingSub( int unitid, InterlockingActive iintl, bool fFourceAdd )
        {
            if ( iintl == null ) return;

            if ( !fFourceAdd ) {
                DataRow[] items = dtInterlock.Select( "WebServerID = '" + unitid.ToString() + "'" );
                if ( items.Length != 0 ) {
                    foreach ( var row in items ) {
                        // row[...] returns object, so == compares references. Only a row holding
                        // this exact InterlockingActive instance is updated; if no row holds it,
                        // nothing changes and no row is added.
                        if ( row["iIntl"] == iintl ) {
                            // An empty description keeps the text already shown instead of
                            // blanking it.
                            if ( iintl.Description.Length > 0 ) {
                                row["TextMes"] = iintl.Description;
                            }
                            row["iIntl"] = iintl;
                            row["InterlockImg"] = GetFaultImageStr( iintl.InputActive, iintl.OutputActive );
                            row["Input"] = iintl.InputActive;
                            row["Output"] = iintl.OutputActive;
                            row["InputDttmDT"] = iintl.InputActiveTime;
                            row["OutputDttmDT"] = iintl.OutputActiveTime;
                            // A time string is shown only while that side is active. An inactive
                            // input or output shows an empty cell, although its raw time column is
                            // still filled.
                            if ( (bool)row["Input"] ) {
                                row["InputDttm"] = GetFormatedDate( (DateTime)row["InputDttmDT"], (int)row["SummerTime"] );
                            }
                            else {
                                row["InputDttm"] = "";
                            }
                            if ( (bool)row["Output"] ) {
                                row["OutputDttm"] = GetFormatedDate( (DateTime)row["OutputDttmDT"], (int)row["SummerTime"] );
                            }
                            else {
                                row["OutputDttm"] = "";
                            }
                        }
                    }
                }
            }
            else {
                DataRow row = dtInterlock.NewRow();
                row["InterlockImg"] = GetFaultImageStr( iintl.InputActive, iintl.OutputActive );
                // The row's main time comes from TimeStamp and is set only here, so later
                // ItemChanged updates do not move it.
                row["DttmDT"] = iintl.TimeStamp;
                // Every row added here gets 0, so GetFormatedDate's summer-time branch is not
                // taken for these rows.
                row["SummerTime"] = 0;
                row["Dttm"] = GetFormatedDate( (DateTime)row["DttmDT"], (int)row["SummerTime"] );
                row["AreaPoint"] = GetAreaPoint( iintl.Area, iintl.Point );
                // The int unit id is stored in the string column, so 5 becomes "5", the text that
                // the Select filters compare against.
                row["WebServerID"] = unitid;
                // Example: unit 5, area 1 and point 23 give the RelationKey 5-001-023.
                row["RelationKey"] = row["WebServerID"] + "-" + row["AreaPoint"];
                row["TextMes"] = iintl.Description;
                row["iIntl"] = iintl;
                row["Input"] = iintl.InputActive;
                row["Output"] = iintl.OutputActive;
                row["InputDttmDT"] = iintl.InputActiveTime;
                row["OutputDttmDT"] = iintl.OutputActiveTime;
                if ( (bool)row["Input"] ) {
                    row["InputDttm"] = GetFormatedDate( (DateTime)row["InputDttmDT"], (int)row["SummerTime"] );
                }
                else {
                    row["InputDttm"] = "";
                }
                if ( (bool)row["Output"] ) {
                    row["OutputDttm"] = GetFormatedDate( (DateTime)row["OutputDttmDT"], (int)row["SummerTime"] );
                }
                else {
                    row["OutputDttm"] = "";
                }
                dtInterlock.Rows.Add( row );
            }
        }

        /// <summary>
        /// エリアポイントを文字列で返す
        /// </summary>
        private string GetAreaPoint( int area, int point )
        {
            // D3 pads each number to at least three digits: area 1 and point 23 give 001-023,
            // while area 1234 and point 5 give 1234-005.
            return ( area.ToString( "D3" ) + "-" ) + point.ToString( "D3" );
        }

        /// <summary>
        /// 現在の画像データ文字列を取得
        /// FireAlarmStatusと同様に複雑な条件分岐になる可能性があるので、メソッドにしている。
        /// </summary>
        private string GetFaultImageStr( bool InputActive, bool OutputActive )
        {
            // Both flags are ignored, and the no-state image is returned for every row.
            return imgNoState;
        }

        /// <summary>
        /// テーブルをクリア
        /// </summary>
        public void ClearTable( int unitID )
        {
            // Removes only the given unit's rows, through the same UI-thread path that a list
            // reset uses.
            DeleteAll( unitID );
        }

        private void UserControl_Loaded( object sender, RoutedEventArgs e )
        {

        }

        private void dataGrid1_MouseDoubleClick( object sender, MouseButtonEventArgs e )
        {
        }

        private void dataGrid1_MouseLeftButtonUp( object sender, MouseButtonEventArgs e )
        {
        }

        /// <summary>
        /// 時刻ボタンを押した際のイベント
        /// </summary>
        private void TimeSort_Click( object sender, RoutedEventArgs e )
        {
            SortClickCommon( (int)SortFlags.SORTTIME );
        }

        /// <summary>
        /// エリアポイントボタンを押した際のイベント
        /// </summary>
        private void AreaPointSort_Click( object sender, RoutedEventArgs e )
        {
            SortClickCommon( (int)SortFlags.SORTAREAPOINT );
        }

        /// <summary>
        /// テキストメッセージボタンを押したイベント
        /// </summary>
        private void TextSort_Click( object sender, RoutedEventArgs e )
        {
            SortClickCommon( (int)SortFlags.SORTTEXT );
        }
        /// <summary>
        /// 入力ボタンを押したイベント
        /// </summary>
        private void InputSort_Click( object sender, RoutedEventArgs e )
        {
            SortClickCommon( (int)SortFlags.SORTINPUT );
        }

        /// <summary>
        /// 出力ボタンを押したイベント
        /// </summary>
        private void OutputSort_Click( object sender, RoutedEventArgs e )
        {
            SortClickCommon( (int)SortFlags.SORTOUTPUT );
        }

        /// <summary>
        /// Web Svr IDボタンを押したイベント
        /// </summary>
        private void SvrSort_Click( object sender, RoutedEventArgs e )
        {
            SortClickCommon( (int)SortFlags.SORTWEBSVR );
        }

        /// <summary>
        /// ソートボタン押下時のイベント共通メソッド
        /// </summary>
        private void SortClickCommon( int SortFlagType )
        {
            // Clicking the current column flips its direction. Clicking another column starts that
            // column at ascending, because SetSortFlag has already reset every other flag to
            // false. The chosen column becomes the first sort key, and the rest follow in enum
            // order.
            DataView dv = dtInterlock.DefaultView;

            _selectedSortFlag = SortFlagType;
            if ( _isSortAsc[ SortFlagType ] ) {
                SetSortFlag( SortFlagType, false );
            }
            else {
                SetSortFlag( SortFlagType, true );
            }

            dv.Sort = GetSortString();
            this.dataGrid1.DataContext = dtInterlock;
            DisplayBorderLine( SortFlagType );
        }

        /// <summary>
        /// ソートボタンのイメージデータを変更する
        /// </summary>
        private void ChangeSortImage( Image control, int type )
        {
            BitmapImage bmpimage = new BitmapImage();

            // 0 shows sort_down (descending) and any other value shows sort_up (ascending),
            // matching imgtype in SetSortFlag.
            if ( type == 0 ) {
                bmpimage.BeginInit();
                bmpimage.UriSource = new Uri( "../Images/sort_down.PNG", UriKind.Relative );
                bmpimage.EndInit();
            }
            else {
                bmpimage.BeginInit();
                bmpimage.UriSource = new Uri( "../Images/sort_up.PNG", UriKind.Relative );
                bmpimage.EndInit();
            }

            control.Source = bmpimage;
        }

        /// <summary>
        /// ソート用フラグをセットする
        /// </summary>
        private void SetSortFlag( int SortFlagType, bool flagVal )
        {
            // Indexed by SortFlags, so each header image lines up with its flag in _isSortAsc.
            Image[] allbuttons = new Image[ (int)SortFlags.SORTLAST ];
            int imgtype = 0;

            // Values at or past SORTLAST would index beyond both arrays, so they change nothing.
            if ( SortFlagType >= (int)SortFlags.SORTLAST ) {
                return;
            }

            allbuttons[ (int)SortFlags.SORTTIME ] = m_dateImage;
            allbuttons[ (int)SortFlags.SORTWEBSVR ] = m_svrImage;
            allbuttons[ (int)SortFlags.SORTAREAPOINT ] = m_areapointImage;
            allbuttons[ (int)SortFlags.SORTTEXT ] = m_textImage;
            allbuttons[ (int)SortFlags.SORTINPUT ] = m_inputImage;
            allbuttons[ (int)SortFlags.SORTOUTPUT ] = m_outputImage;

            // Every column other than the chosen one is reset to false and shows the down arrow,
            // so at most one column is ascending at a time.
            for ( int i = 0 ; i < allbuttons.Length ; i++ ) {
                if ( i == SortFlagType ) {
                    if ( flagVal ) {imgtype = 1;
                    }
                    else {imgtype = 0;
                    }
                    _isSortAsc[ i ] = flagVal;
                    ChangeSortImage( allbuttons[ i ], imgtype );
                }
                else {
                    _isSortAsc[ i ] = false;
                    ChangeSortImage( allbuttons[ i ], 0 );
                }
            }
        }

        /// <summary>
        /// ソート文字列の生成
        /// 例：＂Condition1 ASC , Condition2 DESC , Condition3 DESC ＂
        /// </summary>
        private string GetSortString()
        {
            // Builds a DataView sort expression: the selected column first, then every other
            // column in enum order, each with its own direction. Example after one click on the
            // area-point button: "AreaPoint  ASC , DttmDT  DESC , WebServerID  DESC , TextMes
            // DESC , InputDttm  DESC , OutputDttm  DESC". Key names carry a trailing space, which
            // gives the double spaces.
            string sortString = "";
            string ascstring = "ASC";

            // 第１フィルター
            sortString = GetSortKeyName( _selectedSortFlag );
            sortString += " ";
            if ( _isSortAsc[ _selectedSortFlag ] ) {ascstring = "ASC";
            }
            else {ascstring = "DESC";
            }
            sortString += ascstring;

            // 第２フィルター移行
            for ( int i = 0 ; i < (int)SortFlags.SORTLAST ; i++ ) {
                if ( i != _selectedSortFlag ) {
                    sortString += " , ";
                    sortString += GetSortKeyName( i );
                    sortString += " ";
                    if ( _isSortAsc[ i ] ) {ascstring = "ASC";
                    }
                    else {ascstring = "DESC";
                    }
                    sortString += ascstring;
                }
            }

            return sortString;
        }

        /// <summary>
        /// ソートフラグの整数とソートキーとなる列名称を返す
        /// </summary>
        private string GetSortKeyName( int SortFlagType )
        {
            string columnname = "";
            // Input and output sort on their formatted strings, not on the DateTime columns, so
            // their order is textual and follows the output of DayFormat. An unknown value gives
            // an empty name.
            switch ( SortFlagType ) {
                case (int)SortFlags.SORTTIME:
                {
                    columnname = "DttmDT ";
                }
                break;
                case (int)SortFlags.SORTWEBSVR:
                {
                    columnname = "WebServerID ";
                }
                break;
                case (int)SortFlags.SORTAREAPOINT:
                {
                    columnname = "AreaPoint ";
                }
                break;
                case (int)SortFlags.SORTTEXT:
                {
                    columnname = "TextMes ";
                }
                break;
                case (int)SortFlags.SORTINPUT:
                {
                    columnname = "InputDttm ";
                }
                break;
                case (int)SortFlags.SORTOUTPUT:
                {
                    columnname = "OutputDttm ";
                }
                break;
                default:
                break;
            }
            return columnname;
        }

        /// <summary>
        /// 枠線を表示する
        /// </summary>
        private void DisplayBorderLine( int SortFlagType )
        {
            Border activeBorder = null;
            try {
                // Header borders are tied to columns by fixed names. An unknown flag returns
                // before any border is recoloured.
                switch ( SortFlagType ) {
                    case (int)SortFlags.SORTTIME:
                        activeBorder = border1;
                        break;
                    case (int)SortFlags.SORTWEBSVR:
                        activeBorder = border6;
                        break;
                    case (int)SortFlags.SORTAREAPOINT:
                        activeBorder = border2;
                        break;
                    case (int)SortFlags.SORTTEXT:
                        activeBorder = border3;
                        break;
                    case (int)SortFlags.SORTINPUT:
                        activeBorder = border4;
                        break;
                    case (int)SortFlags.SORTOUTPUT:
                        activeBorder = border5;
                        break;
                    default:
                        return;
                }
                // Only Border elements directly inside baseGrid are recoloured: the active header
                // turns light cyan and the rest turn black. Any exception is swallowed by the
                // empty catch.
                foreach ( var obj in baseGrid.Children ) {
                    if ( obj is Border ) {
                        if ( obj == activeBorder ) {
                            ( (Border)obj ).BorderBrush = Brushes.LightCyan;
                        }
                        else {
                            ( (Border)obj ).BorderBrush = Brushes.Black;
                        }
                    }
                }
            }
            catch {
            }
        }

        /// <summary>
        /// 日付時刻モードの取得
        /// </summary>
        public string DayFormat {
            get {
                return _dayFormat;
            }
            set {
                _dayFormat = value;
                // Setting the format rewrites every row's shown times at once. Input and output
                // strings are refreshed only for active sides, so inactive cells stay empty.
                if ( dtInterlock.Rows.Count != 0 ) {
                    foreach ( DataRow row in dtInterlock.Rows ) {
                        row["Dttm"] = GetFormatedDate( (DateTime)row["DttmDT"], (int)row["SummerTime"] );
                        if ( (bool)row["Input"] && ( row["InputDttmDT"] != null ) ) {
                            row["InputDttm"] = GetFormatedDate( (DateTime)row["InputDttmDT"], (int)row["SummerTime"] );
                        }
                        if ( (bool)row["Output"] && ( row["OutputDttmDT"] != null ) ) {
                            row["OutputDttm"] = GetFormatedDate( (DateTime)row["OutputDttmDT"], (int)row["SummerTime"] );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 時間をユーザ設定(yyyy-mm-dd　hh:mm:ss)に変換
        /// </summary>
        private string GetFormatedDate( DateTime dttm, int summertime )
        {
            // The culture comes from LangType: 0 gives en-US, 1 zh-cn, 2 ja-JP and 3 en-GB. Any
            // other value returns an empty string, so the cell shows nothing.
            string czDttm = _dayFormat;
            string czLang = null;
            string ret = "";

            switch ( LangType ) {
                case 0: //English(U.S)
                    czLang = "en-US";
                    break;
                case 1: //Chinese
                    czLang = "zh-cn";
                    break;
                case 2: //Japanese
                    czLang = "ja-JP";
                    break;
                case 3: //English(U.K)
                    czLang = "en-GB";
                    break;
                default:
                    return ret;		//error return.
            }

            // With summer time, the space before the hour becomes an asterisk, which .NET prints
            // as a literal marker. Example: the default dd/MMM/yyyy    HH:mm:ss becomes
            // dd/MMM/yyyy   *HH:mm:ss. A format ending in tt (12-hour with AM/PM) has " hh"
            // replaced instead.
            if ( summertime == 1 ) {
                if ( czDttm.Contains( "*" ) != true ) {
                    if ( czDttm.EndsWith( "tt" ) == true ) {
                        czDttm = czDttm.Replace( " hh", "*hh" );
                    }
                    else {
                        czDttm = czDttm.Replace( " HH", "*HH" );
                    }
                }
            }
            else {
                // Without summer time, any asterisk turns back into a space. Only the local copy
                // changes; _dayFormat itself is not rewritten here.
                if ( czDttm.Contains( "*" ) == true ) {
                    czDttm = czDttm.Replace( "*", " " );
                }
            }
            // Month and AM/PM names follow the chosen culture; for example, MMM gives Jan under
            // en-US.
            ret = dttm.ToString( czDttm, new CultureInfo( czLang ) );

            return ret;
        }

        /// <summary>
        /// パネル表示のアニメーション
        /// </summary>
        public void PanelOpenAnimation()
        {
            // Grows the Width of fr_interstsctrl from 0 to the width last given to SetWidth (1270
            // by default) over 100 ms.
            Storyboard storyboard = new Storyboard();
            DoubleAnimation openani = new DoubleAnimation();
            openani.From = val_base;
            openani.To = m_dblSelectedWidth;
            openani.Duration = TimeSpan.FromMilliseconds( ani_time );
            Storyboard.SetTargetProperty( openani, new PropertyPath( WidthProperty.Name ) );
            storyboard.Children.Add( openani );
            openani = null;
            fr_interstsctrl.BeginStoryboard( storyboard );
            storyboard.Children.Clear();
            storyboard = null;

        }

        /// <summary>
        /// パネルクローズのアニメーション
        /// </summary>
        public void PanelCloseAnimation()
        {
            Storyboard storyboard = new Storyboard();
            // The Completed handler hides the control once the width reaches 0 and then detaches
            // itself from this storyboard.
            storyboard.Completed += close_story_Completed;
            DoubleAnimation closeani = new DoubleAnimation();
            closeani.From = m_dblSelectedWidth;
            closeani.To = val_base;
            closeani.Duration = TimeSpan.FromMilliseconds( ani_time );
            Storyboard.SetTargetProperty( closeani, new PropertyPath( WidthProperty.Name ) );
            storyboard.Children.Add( closeani );
            fr_interstsctrl.BeginStoryboard( storyboard );
        }

        private void close_story_Completed( object sender, EventArgs e )
        {
            // Hidden, not Collapsed, so the control keeps its layout slot while invisible.
            this.Visibility = System.Windows.Visibility.Hidden;
            Storyboard anim = sender as Storyboard;
            if ( anim != null ) {
                anim.Completed -= close_story_Completed;
                anim.Children.Clear();
                anim = null;
            }
        }

        /// <summary>
        /// ユーザコントロールの横幅を設定
        /// </summary>
        public void SetWidth( double wd )
        {
            // Stored first, so later open and close animations use the new width. The animation
            // gives only a target value, so it runs from the current width.
            m_dblSelectedWidth = wd;

            Storyboard anim = new Storyboard();
            Duration dur = new Duration( TimeSpan.FromMilliseconds( ani_time ) );
            DoubleAnimation widthchange = new DoubleAnimation( m_dblSelectedWidth, dur );
            Storyboard.SetTargetProperty( widthchange, new PropertyPath( WidthProperty ) );
            Storyboard.SetTargetName( widthchange, fr_interstsctrl.Name );
            anim.Children.Add( widthchange );
            this.BeginStoryboard( anim );
            anim.Children.Clear();
            anim = null;

        }

        private void border3_SizeChanged( object sender, SizeChangedEventArgs e )
        {
            // Column 4 of the grid is kept as wide as border3, the header border that
            // DisplayBorderLine ties to the text-message sort.
            dataGrid1.Columns[ 4 ].Width = border3.ActualWidth;
        }
    }
}
