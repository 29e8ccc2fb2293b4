/*
 * Loads performance settings from the registry into combo boxes, tracks which ones the user
 * changes, and writes back only the changed ones. When the panel becomes visible it rereads every
 * value and stores it as that item's baseline. Each SelectionChanged handler compares the new
 * selection with its baseline and raises or lowers that item's change flag. PerfSubmitClick writes
 * the flagged items, moves their baselines to the written values, clears the flags and raises
 * MySetRegistMes with the names it collected. PerfResetClick puts flagged combos back on their
 * baselines, so flags and baselines are the state every path shares.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CALRIVEX.Lib.RegistryAccess;
using CALRIVEX.Lib.Common;
using CALRIVEX.Lib.Alarm;
using CALRIVEX.Lib.OperationLog;


namespace CALRIVEX.control.GUI.Setup
{
    /// <summary>
    /// UsrPerformanceCtrl.xaml の相互作用ロジック
    /// </summary>
    public partial class UsrPerformanceCtrl : UserControl
    {
        // Registoryアクセスクラス
        ClsRegAccess lRegAccess;

        #region 項目別UI変更フラグ
        /// <summary>
        /// One flag per combo box, true while that combo's selection differs from its baseline. The
        /// SelectionChanged handlers set and clear them, the opeReg helpers and PerfResetClick
        /// clear them, and blnAllChgFlg reads or sets all of them at once. The public setters
        /// change only the flag: they do not move the combo's selection or its baseline, so setting
        /// one true makes the next write store whatever the combo shows.
        /// </summary>
        private bool _blnChgJPEGDeliveryRateFlg;
        public bool blnChgJPEGDeliveryRateFlg
        {
            get { return _blnChgJPEGDeliveryRateFlg; }
            set { _blnChgJPEGDeliveryRateFlg = value; }
        }
        private bool _blnChgJPEGResSplit1Flg;
        public bool blnChgJPEGResSplit1Flg
        {
            get { return _blnChgJPEGResSplit1Flg; }
            set { _blnChgJPEGResSplit1Flg = value; }
        }
        private bool _blnChgJPEGResSplit4Flg;
        public bool blnChgJPEGResSplit4Flg
        {
            get { return _blnChgJPEGResSplit4Flg; }
            set { _blnChgJPEGResSplit4Flg = value; }
        }
        private bool _blnChgJPEGResSplit9Flg;
        public bool blnChgJPEGResSplit9Flg
        {
            get { return _blnChgJPEGResSplit9Flg; }
            set { _blnChgJPEGResSplit9Flg = value; }
        }

        private bool _blnChgJPEGResSplit16Flg;
        public bool blnChgJPEGResSplit16Flg
        {
            get { return _blnChgJPEGResSplit16Flg; }
            set { _blnChgJPEGResSplit16Flg = value; }
        }
        private bool _blnChgH264ResSplit1Flg;
        public bool blnChgH264ResSplit1Flg
        {
            get { return _blnChgH264ResSplit1Flg; }
            set { _blnChgH264ResSplit1Flg = value; }
        }
        private bool _blnChgH264ResSplit4Flg;
        public bool blnChgH264ResSplit4Flg
        {
            get { return _blnChgH264ResSplit4Flg; }
            set { _blnChgH264ResSplit4Flg = value; }
        }
        private bool _blnChgH264ResSplit9Flg;
        public bool blnChgH264ResSplit9Flg
        {
            get { return _blnChgH264ResSplit9Flg; }
            set { _blnChgH264ResSplit9Flg = value; }
        }

        private bool _blnChgH264ResSplit16Flg;
        public bool blnChgH264ResSplit16Flg
        {
            get { return _blnChgH264ResSplit16Flg; }
            set { _blnChgH264ResSplit16Flg = value; }
        }
        private bool _blnChgH264StreamSplit1Flg;
        public bool blnChgH264StreamSplit1Flg
        {
            get { return _blnChgH264StreamSplit1Flg; }
            set { _blnChgH264StreamSplit1Flg = value; }
        }
        private bool _blnChgH264StreamSplit4Flg;
        public bool blnChgH264StreamSplit4Flg
        {
            get { return _blnChgH264StreamSplit4Flg; }
            set { _blnChgH264StreamSplit4Flg = value; }
        }
        private bool _blnChgH264StreamSplit9Flg;
        public bool blnChgH264StreamSplit9Flg
        {
            get { return _blnChgH264StreamSplit9Flg; }
            set { _blnChgH264StreamSplit9Flg = value; }
        }

        private bool _blnChgH264StreamSplit16Flg;
        public bool blnChgH264StreamSplit16Flg
        {
            get { return _blnChgH264StreamSplit16Flg; }
            set { _blnChgH264StreamSplit16Flg = value; }
        }
        private bool _blnChgDispModeFlg;
        public bool blnChgDispModeFlg
        {
            get { return _blnChgDispModeFlg; }
            set { _blnChgDispModeFlg = value; }
        }
        #endregion

        #region 項目別UI変更前情報
        /// <summary>
        /// Baselines, one per combo, set when the panel becomes visible and again after each write.
        /// Their units differ by group. The delivery rate holds the number shown in cmbRate's item
        /// text. The H264 resolutions hold the number SupposedResolutions gives for the selected
        /// text. The JPEG resolution, stream number and display mode baselines hold a
        /// SelectedIndex. Each handler compares against its baseline in the same units, so changing
        /// what one group stores means changing its loader, writer and handler together.
        /// </summary>
        private int ChgBeforeJPEGDeliveryRate;
        private int ChgBeforeJPEGResSplit1;
        private int ChgBeforeJPEGResSplit4;
        private int ChgBeforeJPEGResSplit9;
        private int ChgBeforeJPEGResSplit16;
        private int ChgBeforeH264ResSplit1;
        private int ChgBeforeH264ResSplit4;
        private int ChgBeforeH264ResSplit9;
        private int ChgBeforeH264ResSplit16;
        private int ChgBeforeH264StreamSplit1;
        private int ChgBeforeH264StreamSplit4;
        private int ChgBeforeH264StreamSplit9;
        private int ChgBeforeH264StreamSplit16;
        private int ChgBeforeDispMode;
        #endregion

        #region 全項目変更フラグ状態
        /// <summary>
        /// The getter is true when any one of the fourteen flags is set. The setter gives all
        /// fourteen the same value. Assigning false removes every pending change from the next
        /// opeRegData call but leaves the combos showing the user's picks and the baselines as they
        /// were.
        /// </summary>
        public bool blnAllChgFlg
        {
            // 参照（一つでも変更があればtrueを返す）
            get
            {
                return (_blnChgJPEGDeliveryRateFlg ||
                        _blnChgJPEGResSplit1Flg ||
                        _blnChgJPEGResSplit4Flg ||
                        _blnChgJPEGResSplit9Flg ||
                        _blnChgJPEGResSplit16Flg ||
                        _blnChgH264ResSplit1Flg ||
                        _blnChgH264ResSplit4Flg ||
                        _blnChgH264ResSplit9Flg ||
                        _blnChgH264ResSplit16Flg ||
                        _blnChgH264StreamSplit1Flg ||
                        _blnChgH264StreamSplit4Flg ||
                        _blnChgH264StreamSplit9Flg ||
                        _blnChgH264StreamSplit16Flg ||
                        _blnChgDispModeFlg);
            }
            // Assigning true here makes opeRegData write every item, each taking its value from
            // the current combo state.
            set
            {
                _blnChgJPEGDeliveryRateFlg = value;
                _blnChgJPEGResSplit1Flg = value;
                _blnChgJPEGResSplit4Flg = value;
                _blnChgJPEGResSplit9Flg = value;
                _blnChgJPEGResSplit16Flg = value;
                _blnChgH264ResSplit1Flg = value;
                _blnChgH264ResSplit4Flg = value;
                _blnChgH264ResSplit9Flg = value;
                _blnChgH264ResSplit16Flg = value;
                _blnChgH264StreamSplit1Flg = value;
                _blnChgH264StreamSplit4Flg = value;
                _blnChgH264StreamSplit9Flg = value;
                _blnChgH264StreamSplit16Flg = value;
                _blnChgDispModeFlg = value;
            }
        }
        #endregion

        #region ユーザＩＤ保持
        public int UserID { get; set; }
        #endregion

        #region 自画面で他画面に向けたイベント用

        /// <summary>
        /// Raised at the end of opeRegData when at least one entry was collected, and also from
        /// opeRegDispMode as soon as the display mode is written. In the first case subscribers
        /// receive the shared myList. In the second they receive a new RecvArg that carries only
        /// the display mode name.
        /// </summary>
        public event EventHandler<RecvArg> MySetRegistMes;

        /// <summary>
        /// レジストリ書き戻しメッセージ
        /// </summary>
        RecvArg myList = new RecvArg();
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UsrPerformanceCtrl()
        {
            InitializeComponent();

            // クラス生成
            lRegAccess = new ClsRegAccess();
        }

        #region レジストリ書き戻し

        /// <summary>
        /// レジストリ書き戻し処理
        /// </summary>
        public void opeRegData()
        {
            //------------------------------
            // レジストリ処理(JPEG Delivery Rate)
            //------------------------------
            this.opeRegJPEGDeliveryRate();

            //------------------------------
            // レジストリ処理(JPEG Resolution)
            //------------------------------
            this.opeRegJPEGResSplit1();
            // Each helper returns at once when its own flag is clear, so only items that differ
            // from their baselines reach the registry. Each written item adds its name to myList.
            this.opeRegJPEGResSplit4();
            this.opeRegJPEGResSplit9();
            this.opeRegJPEGResSplit16();

            //------------------------------
            // レジストリ処理(H264 Resolution)
            //------------------------------
            this.opeRegH264ResSplit1();
            // The H264 resolution helpers write the number mapped from the selected text, not the
            // combo index, because the item lists are rebuilt from the registry and their order
            // can change.
            this.opeRegH264ResSplit4();
            this.opeRegH264ResSplit9();
            this.opeRegH264ResSplit16();

            //------------------------------
            // レジストリ処理(H.264 Stream number)
            //------------------------------
            if (_blnChgH264StreamSplit1Flg || _blnChgH264StreamSplit4Flg ||
                _blnChgH264StreamSplit9Flg || _blnChgH264StreamSplit16Flg)
            {
                // The stream-number log entry is written once for the whole group and before the
                // four helpers run, because each helper clears its own flag. A check placed after
                // them would always find the flags false. Any logging exception is swallowed so it
                // cannot stop the registry writes that follow.
                try
                {
                    clsCtrlOpeLog.Setup.Performance.Write(clsCtrlOpeLog.Setup.Performance.OpeType.ChgSetH264StreamNo, false);
                }
                catch { }
            }
            this.opeRegH264Split1();
            this.opeRegH264Split4();
            this.opeRegH264Split9();
            this.opeRegH264Split16();

            //------------------------------
            // レジストリ処理(Disp Mode)
            //------------------------------
            this.opeRegDispMode();

            // レジストリ書き戻しイベントハンドラ
            if (myList.MyMesList.Count > 0)
            {
                // The event is raised only when the list has entries and someone has subscribed.
                // myList lives as long as the control and nothing in this class empties it, so
                // entries added by earlier calls are still in it when a later call raises the
                // event.
                if (MySetRegistMes != null)
                {
                    MySetRegistMes(this, myList);
                }
            }
        }

        /// <summary>
        /// レジストリ処理(JPEG Delivery Rate)
        /// </summary>
        private void opeRegJPEGDeliveryRate()
        {
            int lnFrameRate = 0;

            if (_blnChgJPEGDeliveryRateFlg)
            {
                // The rate comes from the combo's text, not its index, so the registry holds the
                // rate itself: an item showing 30 writes 30. Convert.ToInt32 throws on text that
                // is not a whole number, and the exception would leave opeRegData before any later
                // item is written.
                lnFrameRate = System.Convert.ToInt32(cmbRate.Text);

                lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance",
                            "JPEG Delivery Rate",
                            lnFrameRate);
                // Moving the baseline to the written value and clearing the flag together means
                // that picking this rate again counts as unchanged. It also means a later
                // PerfResetClick returns to this value rather than to the one loaded when the
                // panel was shown.
                ChgBeforeJPEGDeliveryRate = lnFrameRate;
                _blnChgJPEGDeliveryRateFlg = false;
                // A failure to write the operation log is ignored here, after the registry write
                // and flag reset have already happened. The entry is then still added to myList.
                try
                {
                    clsCtrlOpeLog.Setup.Performance.Write(clsCtrlOpeLog.Setup.Performance.OpeType.ChgSetDelivery, false);
                }
                catch { }
                myList.AddMessage("JPEG Delivery Rate");
            }
        }

        /// <summary>
        /// レジストリ処理(JPEG Resolution)
        /// </summary>
        private void opeRegJPEGResSplit1()
        {
            int lnSplitVal = 0;

            if (_blnChgJPEGResSplit1Flg)
            {
                // The JPEG resolution is stored as the combo's SelectedIndex.
                // UserControl_IsVisibleChanged feeds the stored number straight back into
                // SelectedIndex, so the order of the items in the combo defines what each stored
                // number means. With no selection, SelectedIndex is -1.
                lnSplitVal = cmbRes_Split1.SelectedIndex;

                lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\JPEG Resolution",
                            "split_1",
                            lnSplitVal);
                ChgBeforeJPEGResSplit1 = lnSplitVal;
                _blnChgJPEGResSplit1Flg = false;
                // The names added here are the entries subscribers of MySetRegistMes receive in
                // myList.
                myList.AddMessage(@"\JPEG Resolution" + "split_1");
            }
        }

        /// <summary>
        /// レジストリ処理(JPEG Resolution)
        /// </summary>
        private void opeRegJPEGResSplit4()
        {
            int lnSplitVal = 0;

            if (_blnChgJPEGResSplit4Flg)
            {
                lnSplitVal = cmbRes_Split4.SelectedIndex;

                lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\JPEG Resolution",
                            "split_4",
                            lnSplitVal);
                ChgBeforeJPEGResSplit4 = lnSplitVal;
                _blnChgJPEGResSplit4Flg = false;
                myList.AddMessage(@"\JPEG Resolution" + "split_4");
            }
        }

        /// <summary>
        /// レジストリ処理(JPEG Resolution)
        /// </summary>
        private void opeRegJPEGResSplit9()
        {
            int lnSplitVal = 0;

            if (_blnChgJPEGResSplit9Flg)
            {
                // Same flag, write, baseline and clear sequence as the split_1 helper, applied to
                // the nine-way split combo and its registry value.
                lnSplitVal = cmbRes_Split9.SelectedIndex;

                lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\JPEG Resolution",
                            "split_9",
                            lnSplitVal);
                ChgBeforeJPEGResSplit9 = lnSplitVal;
                _blnChgJPEGResSplit9Flg = false;
                myList.AddMessage(@"\JPEG Resolution" + "split_9");
            }
        }

        /// <summary>
        /// レジストリ処理(JPEG Resolution)
        /// </summary>
        private void opeRegJPEGResSplit16()
        {
            int lnSplitVal = 0;

            if (_blnChgJPEGResSplit16Flg)
            {
                lnSplitVal = cmbRes_Split16.SelectedIndex;

                lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\JPEG Resolution",
                            "split_16",
                            lnSplitVal);
                ChgBeforeJPEGResSplit16 = lnSplitVal;
                _blnChgJPEGResSplit16Flg = false;
                myList.AddMessage(@"\JPEG Resolution" + "split_16");
            }
        }

        /// <summary>
        /// レジストリ処理(H264 Resolution)
        /// </summary>
        private void opeRegH264ResSplit1()
        {
            int lnSplitVal = 0;

            if (_blnChgH264ResSplit1Flg)
            {
                // The selected text is turned into a number through SupposedResolutions. If
                // nothing is selected, or the text is not a key of that map, lnSplitVal keeps its
                // 0 and 0 is written. opeSelectComboboxH264Res uses the same map to go from the
                // number back to an item, so both directions rely on one table.
                if (cmbH264Res_Split1.SelectedItem != null)
                {
                    if (ClsRegAccess.SupposedResolutions.ContainsKey(cmbH264Res_Split1.SelectedItem.ToString()))
                    {
                        lnSplitVal = ClsRegAccess.SupposedResolutions[cmbH264Res_Split1.SelectedItem.ToString()];
                    }
                }

                lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\H264 Resolution",
                            "split_1",
                            lnSplitVal);
                // The baseline holds the mapped number, the same units the H264 resolution
                // handlers compute as selectedVal. That keeps a reselection of the written
                // resolution from being flagged again.
                ChgBeforeH264ResSplit1 = lnSplitVal;
                _blnChgH264ResSplit1Flg = false;
                myList.AddMessage(@"\H264 Resolution" + "split_1");
            }
        }

        /// <summary>
        /// レジストリ処理(H264 Resolution)
        /// </summary>
        private void opeRegH264ResSplit4()
        {
            int lnSplitVal = 0;

            if (_blnChgH264ResSplit4Flg)
            {
                if (cmbH264Res_Split4.SelectedItem != null)
                {
                    if (ClsRegAccess.SupposedResolutions.ContainsKey(cmbH264Res_Split4.SelectedItem.ToString()))
                    {
                        lnSplitVal = ClsRegAccess.SupposedResolutions[cmbH264Res_Split4.SelectedItem.ToString()];
                    }
                }

                lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\H264 Resolution",
                            "split_4",
                            lnSplitVal);
                ChgBeforeH264ResSplit4 = lnSplitVal;
                _blnChgH264ResSplit4Flg = false;
                myList.AddMessage(@"\H264 Resolution" + "split_4");
            }
        }

        /// <summary>
        /// レジストリ処理(H264 Resolution)
        /// </summary>
        private void opeRegH264ResSplit9()
        {
            int lnSplitVal = 0;

            if (_blnChgH264ResSplit9Flg)
            {
                if (cmbH264Res_Split9.SelectedItem != null)
                {
                    if (ClsRegAccess.SupposedResolutions.ContainsKey(cmbH264Res_Split9.SelectedItem.ToString()))
                    {
                        lnSplitVal = ClsRegAccess.SupposedResolutions[cmbH264Res_Split9.SelectedItem.ToString()];
                    }
                }

                lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\H264 Resolution",
                            "split_9",
                            lnSplitVal);
                ChgBeforeH264ResSplit9 = lnSplitVal;
                _blnChgH264ResSplit9Flg = false;
                myList.AddMessage(@"\H264 Resolution" + "split_9");
            }
        }

        /// <summary>
        /// レジストリ処理(H264 Resolution)
        /// </summary>
        private void opeRegH264ResSplit16()
        {
            int lnSplitVal = 0;

            if (_blnChgH264ResSplit16Flg)
            {
                if (cmbH264Res_Split16.SelectedItem != null)
                {
                    if (ClsRegAccess.SupposedResolutions.ContainsKey(cmbH264Res_Split16.SelectedItem.ToString()))
                    {
                        lnSplitVal = ClsRegAccess.SupposedResolutions[cmbH264Res_Split16.SelectedItem.ToString()];
                    }
                }

                lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\H264 Resolution",
                            "split_16",
                            lnSplitVal);
                ChgBeforeH264ResSplit16 = lnSplitVal;
                _blnChgH264ResSplit16Flg = false;
                myList.AddMessage(@"\H264 Resolution" + "split_16");
            }
        }

        /// <summary>
        /// レジストリ処理(H.264 Stream number)
        /// </summary>
        private void opeRegH264Split1()
        {
            int lnSplitVal = 0;

            if (_blnChgH264StreamSplit1Flg)
            {
                // The stream number is stored as the combo index and read back into SelectedIndex
                // when the panel is shown, so item order in cmbH264_Split1 fixes the meaning of
                // each stored number.
                lnSplitVal = cmbH264_Split1.SelectedIndex;

                lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\H.264Stream number",
                            "split_1",
                            lnSplitVal);
                ChgBeforeH264StreamSplit1 = lnSplitVal;
                _blnChgH264StreamSplit1Flg = false;
                myList.AddMessage(@"\H.264Stream number" + "split_1");
            }
        }

        /// <summary>
        /// レジストリ処理(H.264 Stream number)
        /// </summary>
        private void opeRegH264Split4()
        {
            int lnSplitVal = 0;

            if (_blnChgH264StreamSplit4Flg)
            {
                lnSplitVal = cmbH264_Split4.SelectedIndex;

                lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\H.264Stream number",
                            "split_4",
                            lnSplitVal);
                ChgBeforeH264StreamSplit4 = lnSplitVal;
                _blnChgH264StreamSplit4Flg = false;
                myList.AddMessage(@"\H.264Stream number" + "split_4");
            }
        }

        /// <summary>
        /// レジストリ処理(H.264 Stream number)
        /// </summary>
        private void opeRegH264Split9()
        {
            int lnSplitVal = 0;

            if (_blnChgH264StreamSplit9Flg)
            {
                lnSplitVal = cmbH264_Split9.SelectedIndex;

                lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\H.264Stream number",
                            "split_9",
                            lnSplitVal);
                ChgBeforeH264StreamSplit9 = lnSplitVal;
                _blnChgH264StreamSplit9Flg = false;
                myList.AddMessage(@"\H.264Stream number" + "split_9");
            }
        }

        /// <summary>
        /// レジストリ処理(H.264 Stream number)
        /// </summary>
        private void opeRegH264Split16()
        {
            int lnSplitVal = 0;

            if (_blnChgH264StreamSplit16Flg)
            {
                lnSplitVal = cmbH264_Split16.SelectedIndex;

                lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\H.264Stream number",
                            "split_16",
                            lnSplitVal);
                ChgBeforeH264StreamSplit16 = lnSplitVal;
                _blnChgH264StreamSplit16Flg = false;
                myList.AddMessage(@"\H.264Stream number" + "split_16");
            }
        }

        /// <summary>
        /// レジストリ処理(Disp Mode)
        /// </summary>
        private void opeRegDispMode()
        {
            int lnSplitVal = 0;

            if (_blnChgDispModeFlg)
            {
                // The display mode is stored as the combo index and read back the same way when
                // the panel is shown.
                lnSplitVal = cmbDispMode.SelectedIndex;

                lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance",
                            "Disp Mode",
                            lnSplitVal);
                ChgBeforeDispMode = lnSplitVal;
                _blnChgDispModeFlg = false;
                myList.AddMessage("Disp Mode");
                //レジストリイベント
                if (MySetRegistMes != null)
                {
                    // Unlike the other items, the display mode is announced immediately through
                    // its own single-entry RecvArg, before opeRegData raises the collected list.
                    // It was also added to myList, so a subscriber sees its name in both events of
                    // the same call.
                    MySetRegistMes(this, new RecvArg(new EventArgs(), "Disp Mode"));
                }
            }
        }
        #endregion

        #region JPEG 配信レートセクション コンボボックス初期化処理
        /// <summary>
        /// JPEG 配信レート コンボボックス初期化処理
        /// </summary>
        /// <param name="nJPEGDeliveryRate">レジストリの配信レート</param>
        /// <returns></returns>
        private int opeChkCmbRateItem(int nJPEGDeliveryRate)
        {
            // Returns the stored rate unchanged when some cmbRate item's text equals it exactly.
            // Otherwise it writes 30 back to the registry and returns 30. For example, a stored 45
            // with no item showing 45 is replaced by 30. Items are cast to ComboBoxItem, so
            // cmbRate must be filled with ComboBoxItem entries and not plain strings.
            int ii = 0;
            for (ii = 0; ii < cmbRate.Items.Count; ii++)
            {
                // コンボボックス内のアイテムと引数が一致？
                if (((ComboBoxItem)cmbRate.Items[ii]).Content.ToString().Equals
                                                    (nJPEGDeliveryRate.ToString()))
                {
                    return (nJPEGDeliveryRate);
                }
            }
            lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance", //PERFORMANCEに30（デフォルト値）を書込み
                                    "JPEG Delivery Rate", 30);
            return (30);
        }
        #endregion

        #region H264 解像度セクション コンボボックス初期化処理
        /// <summary>
        /// H264 解像度 コンボボックス初期化処理
        /// </summary>
        private void opeSetH264ResListItems()
        {
            // 一旦コンボボックスのItemをクリア
            cmbH264Res_Split1.Items.Clear();
            // All four lists are rebuilt from scratch each time the panel is shown, so items from
            // earlier passes do not pile up. Clearing also drops each combo's selection, which
            // UserControl_IsVisibleChanged sets again through opeSelectComboboxH264Res after this
            // method returns.
            cmbH264Res_Split4.Items.Clear();
            cmbH264Res_Split9.Items.Clear();
            cmbH264Res_Split16.Items.Clear();

            // レジストリから、表示項目を取得して、配列にいれる
            string[] strItems = {   lRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\H264 Resolution",
                                 "split_1_items", "AUTO,2992,1920"),
                                 lRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\H264 Resolution",
                                 "split_4_items", "AUTO,2992,1920,1280"),
                                 lRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\H264 Resolution",
                                 "split_9_items", "AUTO,VGA,QVGA,1280,960"),
                                 lRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\H264 Resolution",
                                 "split_16_items", "AUTO,VGA,QVGA,1280,960")
                                };
            // 初期表示時に必須の値を表示できる用にし、不足分はレジストリに書き戻す
            for (int ii = 0; ii < strItems.Length; ii++)
            {
                // 必須のアイテムを配列に挿入する
                bool blnOnlyDefaults = false;
                // Each stored list is split on commas and checked against the required items for
                // its split. Slot ii is paired with a split by comparing it with the eDisplayMode
                // SPLIT_ values cast to int. A slot equal to none of them gets AUTO as its only
                // required item, and its string is neither written back nor used to fill a combo.
                string[] strReadItems = strItems[ii].Split(new char[] { ',' });
                string[] strDefaultItems;
                if (ii == (Int32)eDisplayMode.SPLIT_1)
                    strDefaultItems = "AUTO,2992,1920".Split(new char[] { ',' });
                else if (ii == (Int32)eDisplayMode.SPLIT_4)
                    strDefaultItems = "AUTO,2992,1920,1280".Split(new char[] { ',' });
                else if (ii == (Int32)eDisplayMode.SPLIT_9)
                    strDefaultItems = "AUTO,VGA,QVGA,1280,960".Split(new char[] { ',' });
                else if (ii == (Int32)eDisplayMode.SPLIT_16)
                    strDefaultItems = "AUTO,VGA,QVGA,1280,960".Split(new char[] { ',' });
                else
                    strDefaultItems = new string[] { "AUTO" };
                // Every required item missing from the stored list is appended to it. For example,
                // a stored split_1_items of "AUTO,1920" checked against "AUTO,2992,1920" finds
                // AUTO and 1920 but not 2992, so the string becomes "AUTO,1920,2992" and
                // blnOnlyDefaults turns true. Matching is exact and case sensitive, so "auto" does
                // not count as AUTO.
                foreach (string strDefaultItem in strDefaultItems)
                {
                    bool blnItemReadOk = true;
                    foreach (string strReadItem in strReadItems)
                    {
                        if (strDefaultItem == strReadItem)
                        {
                            blnItemReadOk = false;
                            break;
                        }
                    }
                    if (blnItemReadOk)
                    {
                        strItems[ii] += ",";
                        strItems[ii] += strDefaultItem;
                        blnOnlyDefaults = true;
                    }
                }
                // Only a list that needed additions is written back. A registry value that already
                // holds every required item is left as it was, extra entries included.
                if (blnOnlyDefaults)
                {
                    if (ii == (Int32)eDisplayMode.SPLIT_1)
                        lRegAccess.setRegistString("SOFTWARE\\Lorvolin\\ASM970\\Performance\\H264 Resolution", "split_1_items", strItems[ii]);
                    else if (ii == (Int32)eDisplayMode.SPLIT_4)
                        lRegAccess.setRegistString("SOFTWARE\\Lorvolin\\ASM970\\Performance\\H264 Resolution", "split_4_items", strItems[ii]);
                    else if (ii == (Int32)eDisplayMode.SPLIT_9)
                        lRegAccess.setRegistString("SOFTWARE\\Lorvolin\\ASM970\\Performance\\H264 Resolution", "split_9_items", strItems[ii]);
                    else if (ii == (Int32)eDisplayMode.SPLIT_16)
                        lRegAccess.setRegistString("SOFTWARE\\Lorvolin\\ASM970\\Performance\\H264 Resolution", "split_16_items", strItems[ii]);
                }
            }
            // サポートのある項目のみをコンボボタンにセットする
            for (int ii = 0; ii < strItems.Length; ii++)
            {
                // A combo gets the keys of SupposedResolutions that also appear in its stored
                // list. Words the map does not know, such as an empty word from a trailing comma,
                // are dropped. Items are added in the order of SupposedResolutions.Keys, not the
                // order of the stored string, and each key is added once even if the string
                // repeats it.
                string[] strWord = strItems[ii].Split(new char[] { ',' });
                foreach (string strKey in ClsRegAccess.SupposedResolutions.Keys)
                {
                    foreach (string strW in strWord)
                    {
                        if (strKey == strW)
                        {
                            if (ii == (Int32)eDisplayMode.SPLIT_1)
                            {
                                cmbH264Res_Split1.Items.Add(strW);
                                // This break leaves only the word loop, so the outer loop goes on
                                // to test the next key against the same words.
                                break;
                            }
                            else if (ii == (Int32)eDisplayMode.SPLIT_4)
                            {
                                cmbH264Res_Split4.Items.Add(strW);
                                break;
                            }
                            else if (ii == (Int32)eDisplayMode.SPLIT_9)
                            {
                                cmbH264Res_Split9.Items.Add(strW);
                                break;
                            }
                            else if (ii == (Int32)eDisplayMode.SPLIT_16)
                            {
                                cmbH264Res_Split16.Items.Add(strW);
                                break;
                            }
                            // This break is reached only when ii matches no SPLIT_ value, in which
                            // case nothing is added for the word.
                            break;
                        }
                    }
                }
            }
            // If filtering left a combo empty, for example because none of the stored words is a
            // key of SupposedResolutions, the hard-coded defaults are added as they are. They are
            // not checked against the map, so an item added here that is not a key maps to no
            // number when selected.
            if (cmbH264Res_Split1.Items.Count <= 0)
            {
                // 既定の値をセットしておく
                string[] strWords = "AUTO,2992,1920".Split(new char[] { ',' });
                foreach (string strW in strWords)
                {
                    cmbH264Res_Split1.Items.Add(strW);
                }
            }
            if (cmbH264Res_Split4.Items.Count <= 0)
            {
                // 既定の値をセットしておく
                string[] strWords = "AUTO,2992,1920,1280".Split(new char[] { ',' });
                foreach (string strW in strWords)
                {
                    cmbH264Res_Split4.Items.Add(strW);
                }
            }
            if (cmbH264Res_Split9.Items.Count <= 0)
            {
                // 既定の値をセットしておく
                string[] strWords = "AUTO,VGA,QVGA,1280,960".Split(new char[] { ',' });
                foreach (string strW in strWords)
                {
                    cmbH264Res_Split9.Items.Add(strW);
                }
            }
            if (cmbH264Res_Split16.Items.Count <= 0)
            {
                // 既定の値をセットしておく
                string[] strWords = "AUTO,VGA,QVGA,1280,960".Split(new char[] { ',' });
                foreach (string strW in strWords)
                {
                    cmbH264Res_Split16.Items.Add(strW);
                }
            }
        }
        /// <summary>
        /// Selects the first item whose text maps through SupposedResolutions to res. If no item
        /// maps to res, the first item is selected, and an empty combo is left with no selection.
        /// Items are cast to string, which matches the plain strings opeSetH264ResListItems adds.
        /// This is called when the panel is shown and by PerfResetClick to restore a baseline.
        /// </summary>
        private void opeSelectComboboxH264Res(ComboBox cmb, int res)
        {
            for (int lnI = 0; lnI < cmb.Items.Count; lnI++)
            {
                string sRes = (string)cmb.Items[lnI];
                if (ClsRegAccess.SupposedResolutions.ContainsKey(sRes) && ClsRegAccess.SupposedResolutions[sRes] == res)
                {
                    cmb.SelectedIndex = lnI;
                    return;
                }
            }
            if (0 < cmb.Items.Count)
            {
                cmb.SelectedIndex = 0;
            }
        }
        #endregion

        #region イベントハンドラ


        /// <summary>
        /// 画面Visible変更イベント処理
        /// - Visible == True：ComboBoxの状態をレジストリの値で更新する。
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントハンドラ</param>
        private void UserControl_IsVisibleChanged(object sender,
                                                  DependencyPropertyChangedEventArgs e)
        {
            int lnFrameRate;
            int lnConvValue;
            int ii;
            int rs1, rs4, rs9, rs16;
            int ls1, ls4, ls9, ls16;
            int ld;

            // Nothing is read while the panel is hidden, so hiding it keeps any unsaved selections
            // and flags. The combos and baselines are reloaded from the registry the next time it
            // becomes visible.
            if (this.IsVisible == false)
            {
                return;
            }

            #region 画面Visible==True時のみ（画面表示初期化処理）
            // Every item is reread on each show. Each read passes a default followed by a lower
            // and an upper bound; for the delivery rate these are 30, 5 and 300. The rate then
            // goes through opeChkCmbRateItem, so the baseline always names a rate some item shows,
            // or 30.
            if (this.IsVisible == true)
            {
                //----------------------------------------------
                // レジストリ読み込み処理(JPEG Delivery Rate)
                //----------------------------------------------
                lnFrameRate = lRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance",
                                                    "JPEG Delivery Rate", 30, 5, 300);

                //------------------------------------------
                // コンボボックス項目が無い場合は更新する
                //------------------------------------------
                lnConvValue = opeChkCmbRateItem(lnFrameRate);

                //------------------------
                // 初期値をセット
                //------------------------
                ChgBeforeJPEGDeliveryRate = lnConvValue;

                //------------------------------
                // コンボボックス初期選択処理
                //------------------------------
                ii = 0;
                // Index 0 is kept when no item text equals the checked rate. The search compares
                // text exactly as opeChkCmbRateItem does.
                int iiSelectIndex = 0;
                for (ii = 0; ii < cmbRate.Items.Count; ii++)
                {
                    // コンボボックス内のアイテムとレジストリが一致
                    if (((ComboBoxItem)cmbRate.Items[ii]).Content.ToString().Equals
                                                        (lnConvValue.ToString()))
                    {
                        iiSelectIndex = ii;
                        break;
                    }
                }
                cmbRate.SelectedIndex = iiSelectIndex;
                //-------------------------------
                // レジストリ読み込み(JPEG解像度)
                //-------------------------------
                // Split1レジストリ
                ld = lRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\JPEG Resolution",
                                           "split_1", 1, 0, 10);

                // The baseline is stored before the selection is set. The SelectionChanged handler
                // fired by setting SelectedIndex therefore finds the new index equal to its
                // baseline and leaves a clear flag clear. The stored number is used directly as
                // the index.
                ChgBeforeJPEGResSplit1 = ld;
                cmbRes_Split1.SelectedIndex = ld;

                // Split4レジストリ
                lnFrameRate = lRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\JPEG Resolution",
                                                    "split_4", 1, 0, 10);

                ChgBeforeJPEGResSplit4 = lnFrameRate;
                cmbRes_Split4.SelectedIndex = lnFrameRate;

                // Split9レジストリ
                lnFrameRate = lRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\JPEG Resolution",
                                                    "split_9", 2, 1, 10);

                // The split 9 and 16 reads use a default of 2 and a lower bound of 1, unlike split
                // 1 and 4, which use a default of 1 and a lower bound of 0.
                ChgBeforeJPEGResSplit9 = lnFrameRate;
                cmbRes_Split9.SelectedIndex = lnFrameRate;

                // Split16レジストリ
                lnFrameRate = lRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\JPEG Resolution",
                                                    "split_16", 2, 1, 10);

                ChgBeforeJPEGResSplit16 = lnFrameRate;
                cmbRes_Split16.SelectedIndex = lnFrameRate;
                //-------------------------------
                // H264解像度読み込み
                //-------------------------------
                opeSetH264ResListItems();
                // Split1レジストリ
                rs1 = lRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\H264 Resolution",
                                            "split_1", 0, ClsRegAccess.SupposedResolutions["MIN"], ClsRegAccess.SupposedResolutions["MAX"]);
                // The value is read with bounds taken from the MIN and MAX entries of
                // SupposedResolutions. It is then accepted only if it equals some value in that
                // map. Otherwise 0 replaces it, both in the variable and in the registry, so the
                // stored setting matches what the combo will show.
                if (!ClsRegAccess.SupposedResolutions.ContainsValue(rs1))
                {
                    rs1 = 0;
                    lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\H264 Resolution", "split_1", rs1);
                }
                ChgBeforeH264ResSplit1 = rs1;
                // opeSelectComboboxH264Res searches the items that opeSetH264ResListItems added
                // earlier in this method, so that call must stay ahead of these selections. As
                // with the JPEG items, the baseline is stored first.
                opeSelectComboboxH264Res(cmbH264Res_Split1, rs1);

                // Split4レジストリ
                rs4 = lRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\H264 Resolution",
                                            "split_4", 0, ClsRegAccess.SupposedResolutions["MIN"], ClsRegAccess.SupposedResolutions["MAX"]);
                if (!ClsRegAccess.SupposedResolutions.ContainsValue(rs4))
                {
                    rs4 = 0;
                    lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\H264 Resolution", "split_4", rs4);
                }
                ChgBeforeH264ResSplit4 = rs4;
                opeSelectComboboxH264Res(cmbH264Res_Split4, rs4);

                // Split9レジストリ
                rs9 = lRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\H264 Resolution",
                                            "split_9", 640, ClsRegAccess.SupposedResolutions["MIN"], ClsRegAccess.SupposedResolutions["MAX"]);
                // For split 9 and 16 the fallback is 640 instead of 0. It serves both as the read
                // default and as the value written back when the stored number is not in the map.
                if (!ClsRegAccess.SupposedResolutions.ContainsValue(rs9))
                {
                    rs9 = 640;
                    lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\H264 Resolution", "split_9", rs9);
                }
                ChgBeforeH264ResSplit9 = rs9;
                opeSelectComboboxH264Res(cmbH264Res_Split9, rs9);

                // Split16レジストリ
                rs16 = lRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\H264 Resolution",
                                           "split_16", 640, ClsRegAccess.SupposedResolutions["MIN"], ClsRegAccess.SupposedResolutions["MAX"]);
                if (!ClsRegAccess.SupposedResolutions.ContainsValue(rs16))
                {
                    rs16 = 640;
                    lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\H264 Resolution", "split_16", rs16);
                }
                ChgBeforeH264ResSplit16 = rs16;
                opeSelectComboboxH264Res(cmbH264Res_Split16, rs16);

                //-------------------------------
                // レジストリ読み込み(H264 ストリーム番号)
                //-------------------------------
                // Split1レジストリ
                ls1 = lRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\H.264Stream number",
                                           "split_1", 1, 1, 4);

                // Stream numbers are read with a default of 1 and bounds of 1 to 4, and the number
                // becomes the combo index directly. This matches opeRegH264Split1, which writes
                // the index.
                ChgBeforeH264StreamSplit1 = ls1;
                cmbH264_Split1.SelectedIndex = ls1;

                // Split4レジストリ
                ls4 = lRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\H.264Stream number",
                                                    "split_4", 1, 1, 4);

                ChgBeforeH264StreamSplit4 = ls4;
                cmbH264_Split4.SelectedIndex = ls4;

                // Split9レジストリ
                ls9 = lRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\H.264Stream number",
                                                    "split_9", 1, 1, 4);

                ChgBeforeH264StreamSplit9 = ls9;
                cmbH264_Split9.SelectedIndex = ls9;

                // Split16レジストリ
                ls16 = lRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance\\H.264Stream number",
                                                    "split_16", 1, 1, 4);

                ChgBeforeH264StreamSplit16 = ls16;
                cmbH264_Split16.SelectedIndex = ls16;

                //-------------------------------
                // レジストリ読み込み(Disp Mode)
                //-------------------------------
                ld = lRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Performance",
                                           "Disp Mode", 0, 0, 1);

                // The display mode is read with a default of 0 and bounds of 0 to 1 and is used
                // directly as the index of cmbDispMode.
                ChgBeforeDispMode = ld;
                cmbDispMode.SelectedIndex = ld;
            }
            #endregion
        }

        /// <summary>
        /// 性能設定の適用ボタンクリック
        /// </summary>
        public void PerfSubmitClick()
        {
            // レジストリ書き戻し処理
            opeRegData();
        }

        /// <summary>
        /// 性能設定のキャンセルボタンクリック
        /// </summary>
        public void PerfResetClick()
        {
            // Only items whose flags are set are restored, each from its baseline, and each flag
            // is cleared afterwards. Items without a flag keep their selection, which already
            // equals the baseline. Setting a selection fires that combo's handler, which clears
            // the flag when the restored value equals the baseline. The explicit clear also covers
            // cases where the handler does not.
            int ii = 0;

            // 項目別：データ配信レートの初期設定
            if (_blnChgJPEGDeliveryRateFlg == true)
            {
                //--------------------------------
                // コンボボックスの選択状態を再現
                //--------------------------------
                ii = 0;
                int iiSelectIndex = 0;
                for (ii = 0; ii < cmbRate.Items.Count; ii++)
                {
                    // コンボボックス内のアイテムとレジストリが一致
                    if (((ComboBoxItem)cmbRate.Items[ii]).Content.ToString().Equals
                                                        (ChgBeforeJPEGDeliveryRate.ToString()))
                    {
                        iiSelectIndex = ii;
                        break;
                    }
                }
                // The baseline rate is found by item text, the same way as on show, and index 0 is
                // used when no item shows it. In that case the handler sees a value unlike the
                // baseline and leaves the flag set, which is why the next line clears it.
                cmbRate.SelectedIndex = iiSelectIndex;
                _blnChgJPEGDeliveryRateFlg = false;
            }

            //項目別：JPEG 解像度の初期設定
            if (_blnChgJPEGResSplit1Flg == true)
            {
                //--------------------------------
                // コンボボックスの選択状態を再現
                //--------------------------------  
                cmbRes_Split1.SelectedIndex = ChgBeforeJPEGResSplit1;
                _blnChgJPEGResSplit1Flg = false;
            }

            //項目別：JPEG 解像度の初期設定
            if (_blnChgJPEGResSplit4Flg == true)
            {
                //--------------------------------
                // コンボボックスの選択状態を再現
                //-------------------------------- 
                cmbRes_Split4.SelectedIndex = ChgBeforeJPEGResSplit4;
                _blnChgJPEGResSplit4Flg = false;
            }

            //項目別：JPEG 解像度の初期設定
            if (_blnChgJPEGResSplit9Flg == true)
            {
                //--------------------------------
                // コンボボックスの選択状態を再現
                //-------------------------------- 
                cmbRes_Split9.SelectedIndex = ChgBeforeJPEGResSplit9;
                _blnChgJPEGResSplit9Flg = false;
            }

            //項目別：JPEG 解像度の初期設定
            if (_blnChgJPEGResSplit16Flg == true)
            {
                //--------------------------------
                // コンボボックスの選択状態を再現
                //-------------------------------- 
                cmbRes_Split16.SelectedIndex = ChgBeforeJPEGResSplit16;
                _blnChgJPEGResSplit16Flg = false;
            }

            //-----------------------項目別：H264 解像度の初期設定--------------------------
            if (_blnChgH264ResSplit1Flg)
            {
                //--------------------------------
                // コンボボックスの選択状態を再現
                //-------------------------------- 
                opeSelectComboboxH264Res(cmbH264Res_Split1, ChgBeforeH264ResSplit1);
                // The H264 baseline is a mapped number, so it is restored through
                // opeSelectComboboxH264Res rather than as an index. If no item maps to it, the
                // first item is selected.
                _blnChgH264ResSplit1Flg = false;
            }

            //項目別:H264 解像度の初期設定
            if (_blnChgH264ResSplit4Flg)
            {
                //--------------------------------
                // コンボボックスの選択状態を再現
                //-------------------------------- 
                opeSelectComboboxH264Res(cmbH264Res_Split4, ChgBeforeH264ResSplit4);
                _blnChgH264ResSplit4Flg = false;
            }

            //項目別:H264 解像度の初期設定
            if (_blnChgH264ResSplit9Flg)
            {
                //--------------------------------
                // コンボボックスの選択状態を再現
                //-------------------------------- 
                opeSelectComboboxH264Res(cmbH264Res_Split9, ChgBeforeH264ResSplit9);
                _blnChgH264ResSplit9Flg = false;
            }

            //項目別:H264 解像度の初期設定
            if (_blnChgH264ResSplit16Flg)
            {
                //--------------------------------
                // コンボボックスの選択状態を再現
                //-------------------------------- 
                opeSelectComboboxH264Res(cmbH264Res_Split16, ChgBeforeH264ResSplit16);
                _blnChgH264ResSplit16Flg = false;
            }

            //-------------------------項目別:H264 ストリーム番号の初期設定----------------------
            if (_blnChgH264StreamSplit1Flg)
            {
                //--------------------------------
                // コンボボックスの選択状態を再現
                //-------------------------------- 
                cmbH264_Split1.SelectedIndex = ChgBeforeH264StreamSplit1;
                // The stream baseline is an index, so it is restored by assigning SelectedIndex
                // directly.
                _blnChgH264StreamSplit1Flg = false;
            }

            //項目別:H264 ストリーム番号の初期設定
            if (_blnChgH264StreamSplit4Flg)
            {
                //--------------------------------
                // コンボボックスの選択状態を再現
                //-------------------------------- 
                cmbH264_Split4.SelectedIndex = ChgBeforeH264StreamSplit4;
                _blnChgH264StreamSplit4Flg = false;
            }

            //項目別:H264 ストリーム番号の初期設定
            if (_blnChgH264StreamSplit9Flg)
            {
                //--------------------------------
                // コンボボックスの選択状態を再現
                //-------------------------------- 
                cmbH264_Split9.SelectedIndex = ChgBeforeH264StreamSplit9;
                _blnChgH264StreamSplit9Flg = false;
            }

            //項目別:H264 ストリーム番号の初期設定
            if (_blnChgH264StreamSplit16Flg)
            {
                //--------------------------------
                // コンボボックスの選択状態を再現
                //-------------------------------- 
                cmbH264_Split16.SelectedIndex = ChgBeforeH264StreamSplit16;
                _blnChgH264StreamSplit16Flg = false;
            }

            //---------項目別：Disp Mode
            if (_blnChgDispModeFlg == true)
            {
                //--------------------------------
                // コンボボックスの選択状態を再現
                //-------------------------------- 
                cmbDispMode.SelectedIndex = ChgBeforeDispMode;
                _blnChgDispModeFlg = false;
            }
        }

        /// <summary>
        /// 性能設定：データ配信レートComboBox操作イベントハンドラ（SelectionChanged）
        /// ・変更前の値と比較して変更フラグを管理する
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントハンドラ</param>
        private void cmbRate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected item's text is compared, as a number, with the baseline. For example,
            // with a baseline of 30, picking 10 finds the flag clear and 10 different from 30, so
            // the flag is set. Picking 30 again finds the flag set and 30 equal to 30, so the flag
            // is cleared. The two conditions exclude each other, so one event changes the flag at
            // most once.
            ComboBox cmb = sender as ComboBox;
            if (cmb == null)
            {
                return;
            }

            string st = ((ComboBoxItem)cmb.SelectedItem).Content.ToString();

            /*
             * UI変更・変更しない
             */

            //---------------------
            // 初期化以後にCombo変更
            //---------------------
            if (_blnChgJPEGDeliveryRateFlg == false &&
                ChgBeforeJPEGDeliveryRate != System.Convert.ToInt32(st))
            {
                // 本値の初期化（UI）：　元の値と異なるかどうか
                _blnChgJPEGDeliveryRateFlg = true;
            }
            //--------------------
            // 初期を変更に戻した
            //--------------------
            if (_blnChgJPEGDeliveryRateFlg == true &&
                ChgBeforeJPEGDeliveryRate == System.Convert.ToInt32(st))
            {
                // 本値の初期化（UI）：　元の値と同じかどうか
                _blnChgJPEGDeliveryRateFlg = false;
            }
        }

        /// <summary>性能設定：JPEG解像度 Split-1 ComboBox操作イベントハンドラ（SelectionChanged）</summary>
        private void cmbRes_Split1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The comparison uses SelectedIndex, the same units the show code stores as the
            // baseline and opeRegJPEGResSplit1 writes. Returning to the loaded index clears the
            // flag, so nothing is written for a round trip.
            ComboBox cmb = sender as ComboBox;
            if (cmb == null)
            {
                return;
            }

            /*
             * UI変更・変更しない
             */

            //---------------------
            // 初期化以後にCombo変更
            //---------------------
            if ((_blnChgJPEGResSplit1Flg == false) &&
                (ChgBeforeJPEGResSplit1 != cmb.SelectedIndex))
            {
                // 本値の初期化（UI）：　元の値と異なるかどうか
                _blnChgJPEGResSplit1Flg = true;
            }
            //--------------------
            // 初期を変更に戻した
            //--------------------
            else if ((_blnChgJPEGResSplit1Flg == true) &&
                   (ChgBeforeJPEGResSplit1 == cmb.SelectedIndex))
            {
                // 本値の初期化（UI）：　元の値と同じかどうか
                _blnChgJPEGResSplit1Flg = false;
            }
        }

        /// <summary>性能設定：JPEG解像度 Split-4 ComboBox操作イベントハンドラ（SelectionChanged）</summary>
        private void cmbRes_Split4_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb == null)
            {
                return;
            }

            /*
             * UI変更・変更しない
             */

            //---------------------
            // 初期化以後にCombo変更
            //---------------------
            if ((_blnChgJPEGResSplit4Flg == false) &&
                (ChgBeforeJPEGResSplit4 != cmb.SelectedIndex))
            {
                // 本値の初期化（UI）：　元の値と異なるかどうか
                _blnChgJPEGResSplit4Flg = true;
            }
            //--------------------
            // 初期を変更に戻した
            //--------------------
            else if ((_blnChgJPEGResSplit4Flg == true) &&
                   (ChgBeforeJPEGResSplit4 == cmb.SelectedIndex))
            {
                // 本値の初期化（UI）：　元の値と同じかどうか
                _blnChgJPEGResSplit4Flg = false;
            }
        }

        /// <summary>性能設定：JPEG解像度 Split-9 ComboBox操作イベントハンドラ（SelectionChanged）</summary>
        private void cmbRes_Split9_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb == null)
            {
                return;
            }

            /*
             * UI変更・変更しない
             */

            //---------------------
            // 初期化以後にCombo変更
            //---------------------
            if ((_blnChgJPEGResSplit9Flg == false) &&
                (ChgBeforeJPEGResSplit9 != cmb.SelectedIndex))
            {
                // 本値の初期化（UI）：　元の値と異なるかどうか
                _blnChgJPEGResSplit9Flg = true;
            }
            //--------------------
            // 初期を変更に戻した
            //--------------------
            else if ((_blnChgJPEGResSplit9Flg == true) &&
                   (ChgBeforeJPEGResSplit9 == cmb.SelectedIndex))
            {
                // 本値の初期化（UI）：　元の値と同じかどうか
                _blnChgJPEGResSplit9Flg = false;
            }
        }

        /// <summary>性能設定：JPEG解像度 Split-16 ComboBox操作イベントハンドラ（SelectionChanged）</summary>
        private void cmbRes_Split16_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb == null)
            {
                return;
            }

            /*
             * UI変更・変更しない
             */

            //---------------------
            // 初期化以後にCombo変更
            //---------------------
            if ((_blnChgJPEGResSplit16Flg == false) &&
                (ChgBeforeJPEGResSplit16 != cmb.SelectedIndex))
            {
                // 本値の初期化（UI）：　元の値と異なるかどうか
                _blnChgJPEGResSplit16Flg = true;
            }
            //--------------------
            // 初期を変更に戻した
            //--------------------
            else if ((_blnChgJPEGResSplit16Flg == true) &&
                   (ChgBeforeJPEGResSplit16 == cmb.SelectedIndex))
            {
                // 本値の初期化（UI）：　元の値と同じかどうか
                _blnChgJPEGResSplit16Flg = false;
            }
        }

        /// <summary>性能設定：H.264 解像度 Split-1 ComboBox操作イベントハンドラ（SelectionChanged）</summary>
        private void cmbH264Res_Split1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb == null)
            {
                return;
            }

            // selectedVal starts as the combo index and is replaced by the mapped number when the
            // item text is a key of SupposedResolutions. It is then compared with the baseline,
            // which also holds a mapped number. With no selection, SelectedIndex is -1 and that is
            // the value compared.
            int selectedVal = cmb.SelectedIndex;
            if (cmb.SelectedItem != null)
            {
                if (ClsRegAccess.SupposedResolutions.ContainsKey(cmb.SelectedItem.ToString()))
                {
                    selectedVal = ClsRegAccess.SupposedResolutions[cmb.SelectedItem.ToString()];
                }
            }

            /*
             * UI変更・変更しない
             */

            //---------------------
            // 初期化以後にCombo変更
            //---------------------
            if ((_blnChgH264ResSplit1Flg == false) &&
                (ChgBeforeH264ResSplit1 != selectedVal))
            {
                // 本値の初期化（UI）：　元の値と異なるかどうか
                _blnChgH264ResSplit1Flg = true;
            }
            //--------------------
            // 初期を変更に戻した
            //--------------------
            else if ((_blnChgH264ResSplit1Flg == true) &&
                   (ChgBeforeH264ResSplit1 == selectedVal))
            {
                // 本値の初期化（UI）：　元の値と同じかどうか
                _blnChgH264ResSplit1Flg = false;
            }
        }

        /// <summary>性能設定：H.264 解像度 Split-4 ComboBox操作イベントハンドラ（SelectionChanged）</summary>
        private void cmbH264Res_Split4_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb == null)
            {
                return;
            }

            // Same conversion as the split 1 handler: the text is mapped to a number before it is
            // compared with the baseline for the four-way split.
            int selectedVal = cmb.SelectedIndex;
            if (cmb.SelectedItem != null)
            {
                if (ClsRegAccess.SupposedResolutions.ContainsKey(cmb.SelectedItem.ToString()))
                {
                    selectedVal = ClsRegAccess.SupposedResolutions[cmb.SelectedItem.ToString()];
                }
            }

            /*
             * UI変更・変更しない
             */

            //---------------------
            // 初期化以後にCombo変更
            //---------------------
            if ((_blnChgH264ResSplit4Flg == false) &&
                (ChgBeforeH264ResSplit4 != selectedVal))
            {
                // 本値の初期化（UI）：　元の値と異なるかどうか
                _blnChgH264ResSplit4Flg = true;
            }
            //--------------------
            // 初期を変更に戻した
            //--------------------
            else if ((_blnChgH264ResSplit4Flg == true) &&
                   (ChgBeforeH264ResSplit4 == selectedVal))
            {
                // 本値の初期化（UI）：　元の値と同じかどうか
                _blnChgH264ResSplit4Flg = false;
            }
        }

        /// <summary>性能設定：H.264 解像度 Split-9 ComboBox操作イベントハンドラ（SelectionChanged）</summary>
        private void cmbH264Res_Split9_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb == null)
            {
                return;
            }

            int selectedVal = cmb.SelectedIndex;
            if (cmb.SelectedItem != null)
            {
                if (ClsRegAccess.SupposedResolutions.ContainsKey(cmb.SelectedItem.ToString()))
                {
                    selectedVal = ClsRegAccess.SupposedResolutions[cmb.SelectedItem.ToString()];
                }
            }

            /*
             * UI変更・変更しない
             */

            //---------------------
            // 初期化以後にCombo変更
            //---------------------
            if ((_blnChgH264ResSplit9Flg == false) &&
                (ChgBeforeH264ResSplit9 != selectedVal))
            {
                // 本値の初期化（UI）：　元の値と異なるかどうか
                _blnChgH264ResSplit9Flg = true;
            }
            //--------------------
            // 初期を変更に戻した
            //--------------------
            else if ((_blnChgH264ResSplit9Flg == true) &&
                   (ChgBeforeH264ResSplit9 == selectedVal))
            {
                // 本値の初期化（UI）：　元の値と同じかどうか
                _blnChgH264ResSplit9Flg = false;
            }
        }

        /// <summary>性能設定：H.264 解像度 Split-16 ComboBox操作イベントハンドラ（SelectionChanged）</summary>
        private void cmbH264Res_Split16_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb == null)
            {
                return;
            }

            int selectedVal = cmb.SelectedIndex;
            if (cmb.SelectedItem != null)
            {
                if (ClsRegAccess.SupposedResolutions.ContainsKey(cmb.SelectedItem.ToString()))
                {
                    selectedVal = ClsRegAccess.SupposedResolutions[cmb.SelectedItem.ToString()];
                }
            }

            /*
             * UI変更・変更しない
             */

            //---------------------
            // 初期化以後にCombo変更
            //---------------------
            if ((_blnChgH264ResSplit16Flg == false) &&
                (ChgBeforeH264ResSplit16 != selectedVal))
            {
                // 本値の初期化（UI）：　元の値と異なるかどうか
                _blnChgH264ResSplit16Flg = true;
            }
            //--------------------
            // 初期を変更に戻した
            //--------------------
            else if ((_blnChgH264ResSplit16Flg == true) &&
                   (ChgBeforeH264ResSplit16 == selectedVal))
            {
                // 本値の初期化（UI）：　元の値と同じかどうか
                _blnChgH264ResSplit16Flg = false;
            }
        }

        /// <summary>性能設定：H.264 ストリーム番号 Split-1 ComboBox操作イベントハンドラ（SelectionChanged）</summary>
        private void cmbH264_Split1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The stream combo is compared by index, matching the index its baseline holds and the
            // index opeRegH264Split1 writes.
            ComboBox cmb = sender as ComboBox;
            if (cmb == null)
            {
                return;
            }

            /*
             * UI変更・変更しない
             */

            //---------------------
            // 初期化以後にCombo変更
            //---------------------
            if ((_blnChgH264StreamSplit1Flg == false) &&
                (ChgBeforeH264StreamSplit1 != cmb.SelectedIndex))
            {
                // 本値の初期化（UI）：　元の値と異なるかどうか
                _blnChgH264StreamSplit1Flg = true;
            }
            //--------------------
            // 初期を変更に戻した
            //--------------------
            else if ((_blnChgH264StreamSplit1Flg == true) &&
                   (ChgBeforeH264StreamSplit1 == cmb.SelectedIndex))
            {
                // 本値の初期化（UI）：　元の値と同じかどうか
                _blnChgH264StreamSplit1Flg = false;
            }
        }

        /// <summary>性能設定：H264 ストリーム番号 Split-4 ComboBox操作イベントハンドラ（SelectionChanged）</summary>
        private void cmbH264_Split4_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb == null)
            {
                return;
            }

            /*
             * UI変更・変更しない
             */

            //---------------------
            // 初期化以後にCombo変更
            //---------------------
            if ((_blnChgH264StreamSplit4Flg == false) &&
                (ChgBeforeH264StreamSplit4 != cmb.SelectedIndex))
            {
                // 本値の初期化（UI）：　元の値と異なるかどうか
                _blnChgH264StreamSplit4Flg = true;
            }
            //--------------------
            // 初期を変更に戻した
            //--------------------
            else if ((_blnChgH264StreamSplit4Flg == true) &&
                   (ChgBeforeH264StreamSplit4 == cmb.SelectedIndex))
            {
                // 本値の初期化（UI）：　元の値と同じかどうか
                _blnChgH264StreamSplit4Flg = false;
            }
        }

        /// <summary>性能設定：H264 ストリーム番号 Split-9 ComboBox操作イベントハンドラ（SelectionChanged）</summary>
        private void cmbH264_Split9_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb == null)
            {
                return;
            }

            /*
             * UI変更・変更しない
             */

            //---------------------
            // 初期化以後にCombo変更
            //---------------------
            if ((_blnChgH264StreamSplit9Flg == false) &&
                (ChgBeforeH264StreamSplit9 != cmb.SelectedIndex))
            {
                // 本値の初期化（UI）：　元の値と異なるかどうか
                _blnChgH264StreamSplit9Flg = true;
            }
            //--------------------
            // 初期を変更に戻した
            //--------------------
            else if ((_blnChgH264StreamSplit9Flg == true) &&
                   (ChgBeforeH264StreamSplit9 == cmb.SelectedIndex))
            {
                // 本値の初期化（UI）：　元の値と同じかどうか
                _blnChgH264StreamSplit9Flg = false;
            }
        }

        /// <summary>性能設定：H264 ストリーム番号 Split-16 ComboBox操作イベントハンドラ（SelectionChanged）</summary>
        private void cmbH264_Split16_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb == null)
            {
                return;
            }

            /*
             * UI変更・変更しない
             */

            //---------------------
            // 初期化以後にCombo変更
            //---------------------
            if ((_blnChgH264StreamSplit16Flg == false) &&
                (ChgBeforeH264StreamSplit16 != cmb.SelectedIndex))
            {
                // 本値の初期化（UI）：　元の値と異なるかどうか
                _blnChgH264StreamSplit16Flg = true;
            }
            //--------------------
            // 初期を変更に戻した
            //--------------------
            else if ((_blnChgH264StreamSplit16Flg == true) &&
                   (ChgBeforeH264StreamSplit16 == cmb.SelectedIndex))
            {
                // 本値の初期化（UI）：　元の値と同じかどうか
                _blnChgH264StreamSplit16Flg = false;
            }
        }

        /// <summary>性能設定：Disp Mode ComboBox操作イベントハンドラ（SelectionChanged）</summary>
        private void cmbDispMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The display mode compares SelectedIndex with its baseline. Clearing the flag when
            // the user returns to the loaded mode keeps opeRegDispMode from writing it and from
            // raising its immediate event.
            ComboBox cmb = sender as ComboBox;
            if (cmb == null)
            {
                return;
            }

            /*
             * UI変更・変更しない
             */

            //---------------------
            // 初期化以後にCombo変更
            //---------------------
            if ((_blnChgDispModeFlg == false) &&
                (ChgBeforeDispMode != cmb.SelectedIndex))
            {
                // 本値の初期化（UI）：　元の値と異なるかどうか
                _blnChgDispModeFlg = true;
            }
            //--------------------
            // 初期を変更に戻した
            //--------------------
            else if ((_blnChgDispModeFlg == true) &&
                   (ChgBeforeDispMode == cmb.SelectedIndex))
            {
                // 本値の初期化（UI）：　元の値と同じかどうか
                _blnChgDispModeFlg = false;
            }
        }
        #endregion
    }
}
