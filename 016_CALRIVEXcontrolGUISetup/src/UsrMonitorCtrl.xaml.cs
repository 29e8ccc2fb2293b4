/*
 * Backs the monitor page of the setup window. Each time the page becomes visible, every setting is
 * read from the Monitor or Performance registry key into a ChgBefore baseline field and then into
 * its control. Each user edit compares the control with that baseline to set or clear a
 * per-setting change flag. MonSubmitClick, or opeRegData with the same sequence, writes only
 * flagged settings, moves their baselines, clears their flags and raises MySetRegistMes.
 * MonResetClick restores flagged controls from their baselines. Button_Check_Click tests OS
 * version, 64-bit OS, memory and a UserPsapi query, then picks software or hardware decoding.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using CALRIVEX.Lib.Common;
using CALRIVEX.Lib.RegistryAccess;
using System.Management;
using Microsoft.Win32;
using CALRIVEX.Lib.ipropsapi;
using System.Threading;
using CALRIVEX.Lib.OperationLog;

namespace CALRIVEX.control.GUI.Setup
{
    /// <summary>
    /// ユーザコントロールクラス(画面設定設定ページ)
    /// </summary>
    public partial class UsrMonitorCtrl : UserControl
    {
        #region メンバ変数
        /// <summary>
        /// レジストリ操作クラスのインスタンス
        /// </summary>
        private ClsRegAccess lRegAccess;
        /// <summary>表示サイズ変更フラグ</summary>
        private bool _blnChgImageSizeFlg = false;
        /// <summary>表示サイズ変更フラグ</summary>
        public bool blnChgImageSizeFlg
        {
            // True only while the selected size radio differs from ChgBeforeImageSize.
            // rdBtn_ImageSize_Checked sets and clears it, and opeRegImageSize and MonResetClick
            // clear it after acting.
            get { return _blnChgImageSizeFlg; }
            set { _blnChgImageSizeFlg = value; }
        }
        /// <summary>外周枠の色変更フラグ</summary>
        private bool _blnChgBorderColorFlg = false;
        /// <summary>外周枠の色変更フラグ</summary>
        public bool blnChgBorderColorFlg
        {
            // True only while the selected border-color radio differs from ChgBeforeBorderColor.
            // rdBtn_BorderColor_Checked maintains it, and submit or reset clear it.
            get { return _blnChgBorderColorFlg; }
            set { _blnChgBorderColorFlg = value; }
        }
        /// <summary>ウィンドウフィットモードフラグ</summary>
        public bool blnFitModeFlg
        {
            // Set by chkFitMode_Click when the check state differs from ChgBeforeFitMode. Because
            // it is public, setting it true from outside makes the next submit write the
            // checkbox's current state.
            get;
            set;
        }
        /// <summary>早送り再生コマ数フラグ</summary>
        public bool blnSmoothFastPlayFlg
        {
            // Tracks whether the fast-play combo text differs from ChgBeforeSmoothFastPlayback.
            // cmb_SmoothFastPlay_SelectionChanged maintains it, and opeRegSmoothFastPlay clears it
            // after writing.
            get;
            set;
        }
        /// <summary>ASR500ライブストリーミングの滑らかさフラグ(ライブ映像の滑らかさ変更)</summary>
        public bool blnSmoothLiveFlg
        {
            // Tracks whether the smooth-live combo differs from ChgBeforeASR500SmoothLive. It is
            // maintained by cmb_SmoothLiveASR500_SelectionChanged and consumed by
            // opeRegASR500SmoothLive.
            get;
            set;
        }
        /// <summary>デコードバッファ数管理フラグ</summary>
        public bool blnDecBufferNumFlg
        {
            // Tracks whether the decode-buffer combo differs from ChgBeforeDecBufferNum.
            // cmb_DecBufferNum_SelectionChanged maintains it.
            get;
            set;
        }
        /// <summary>プライバシーマスク表示フラグ</summary>
        public bool blnPrivacyMaskFlg
        {
            // Set by chkPrivacymask_Click when the box state differs from ChgBeforePrivacyMask. It
            // is cleared by opeRegPrivacyMask or MonResetClick.
            get;
            set;
        }
        /// <summary>デコーダとして使用フラグ</summary>
        public bool blnUseAsDecoderFlg
        {
            // Set by chkUseAsDecoder_Click when the box state differs from ChgBeforeUseAsDecoder.
            // It is cleared on submit or reset.
            get;
            set;
        }
        /// <summary>転送間引きを行うモードのON/OFFフラグ</summary>
        public bool blnTransIntervalModeFlg
        {
            // Set by chkTransIntervalMode_Click when the box state differs from
            // ChgBeforeTransIntervalMode. It is cleared on submit or reset.
            get;
            set;
        }
        /// <summary>
        /// Change flag for the fisheye display combo. cmb_FisheyeDisplay_SelectionChanged sets it
        /// by comparing the selected index with m_intChgBeforeFisheyeDisplay.
        /// </summary>
        private bool m_blnChgFisheyeDisplayFlg = false;
        /// <summary>
        /// 歪補正表示を変更したかどうか取得・設定する
        /// </summary>
        /// <returns>true:変更あり,false:変更なし</returns>
        public bool ChgFisheyeDisplayFlg
        {
            // Public access to the fisheye flag. Setting it true makes opeRegFisheyeDisplay write
            // the combo's current index on the next submit.
            get { return m_blnChgFisheyeDisplayFlg; }
            set { m_blnChgFisheyeDisplayFlg = value; }
        }
        /// <summary>
        /// 全項目の「変更フラグ」を勘案した値をブール値で返却(いずれかの項目が「真」である場合に「真」を返す)
        /// </summary>
        public bool blnAllChgFlg
        {
            // True when any one of the thirteen change flags is set. This includes the three
            // private flags for color range, halftone and decode type, which have no public
            // property of their own.
            get
            {
                // A single pending edit makes the whole result true. Example: only the border
                // color was changed, so _blnChgBorderColorFlg alone yields true.
                return this._blnChgImageSizeFlg
                    || this._blnChgBorderColorFlg
                    || this.blnFitModeFlg
                    || this.blnPrivacyMaskFlg
                    || this.blnSmoothFastPlayFlg
                    || this.blnUseAsDecoderFlg
                    || this.blnSmoothLiveFlg
                    || this.blnTransIntervalModeFlg
                    || this.blnDecBufferNumFlg
                    || this.m_blnChgFisheyeDisplayFlg
                    || this._blnChgH264ColorRangeModeFlg
                    || this._blnChgHalftoneFlg
                    || this._blnChgH264DecodeTypeFlg;
            }
            // Assigning false drops every pending edit without touching controls or the registry.
            // Assigning true marks all thirteen settings, so the next submit writes each control's
            // current state.
            set
            {
                // All thirteen flags are assigned here. A setting added to the getter must also be
                // added to this list, or this setter will not clear it.
                this._blnChgImageSizeFlg = value;
                this._blnChgBorderColorFlg = value;
                this.blnFitModeFlg = value;
                this.blnPrivacyMaskFlg = value;
                this.blnSmoothFastPlayFlg = value;
                this.blnUseAsDecoderFlg = value;
                this.blnSmoothLiveFlg = value;
                this.blnTransIntervalModeFlg = value;
                this.blnDecBufferNumFlg = value;
                this.m_blnChgFisheyeDisplayFlg = value;
                this._blnChgH264ColorRangeModeFlg = value;
                this._blnChgHalftoneFlg = value;
                this._blnChgH264DecodeTypeFlg = value;
            }
        }
        #region UserID
        /// <summary>
        /// ログイン時のユーザ
        /// </summary>
        public int UserID
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// ユーザコントロール側から親ウィンドウに反映させる命令の場合
        /// </summary>
        public event EventHandler<RecvArg> MySetRegistMes;

        /// <summary>表示サイズ変更前の値</summary>
        private int ChgBeforeImageSize;
        /// <summary>外周枠の色変更前の値</summary>
        private int ChgBeforeBorderColor;
        /// <summary>ウィンドウフィットモードの値</summary>
        private Boolean ChgBeforeFitMode;
        /// <summary>プライバシーマスク表示の値</summary>
        private Boolean ChgBeforePrivacyMask;
        /// <summary>デコーダとして使用の値</summary>
        private Boolean ChgBeforeUseAsDecoder;
        /// <summary>転送間引きを行うモードのON/OFFの値</summary>
        private Boolean ChgBeforeTransIntervalMode;
        /// <summary>早送り再生コマ数の値</summary>
        private int ChgBeforeSmoothFastPlayback;
        /// <summary>ASR500ライブストリーミングの滑らかさ(ライブ映像の滑らかさ)の値</summary>
        private int ChgBeforeASR500SmoothLive;
        /// <summary>デコードバッファ数</summary>
        private int ChgBeforeDecBufferNum;
        /// <summary>歪補正表示(Fisheye)の値</summary>
        /// <returns>0:4画面表示 1:1画面表示</returns>
        private int m_intChgBeforeFisheyeDisplay = 0;

        /// <summary>フルレンジカラーモードの値</summary>
        /// <returns>0:オフ 1:オン</returns>
        private int ChgBeforeH264ColorRangeMode;
        /// <summary>
        /// Change flag for the full-range color checkbox. chkFullRangeCorloMode_Click compares the
        /// box with ChgBeforeH264ColorRangeMode, where 1 means on.
        /// </summary>
        private bool _blnChgH264ColorRangeModeFlg = false;

        /// <summary>ハーフトーンの値</summary>
        /// <returns>0:オフ 1:オン</returns>
        private int ChgBeforeHalftone;
        /// <summary>
        /// Change flag for the halftone checkbox. The halftone state is stored under the
        /// DigitalZoomMode registry value name.
        /// </summary>
        private bool _blnChgHalftoneFlg = false;

        /// <summary>デコード方式の値</summary>
        /// <returns>0:S/W, 1:QSV</returns>
        private int ChgBeforeH264DecodeType;
        /// <summary>
        /// Change flag for the decode-type radios. The two Checked handlers recompute it outright
        /// against ChgBeforeH264DecodeType.
        /// </summary>
        private bool _blnChgH264DecodeTypeFlg = false;
        #endregion

        #region osVersion
        /// <summary>
        /// Major, minor and build of the running OS, filled by GetOSVersion and read by
        /// CheckOSVersion. It stays all zero until GetOSVersion has run, or when the reported
        /// version is not exactly three dotted parts.
        /// </summary>
        private int[] _osVersion = new int[3];
        #endregion

        #region totalVisibleMemorySize
        /// <summary>
        /// Physical memory in bytes, stored by GetTotalVisibleMemorySize and compared by
        /// CheckTotalVisibleMemorySize. It is zero until the first check runs.
        /// </summary>
        private ulong _totalVisibleMemorySize;
        #endregion

        #region UsrMonitorCtrl()
        /// <summary>
        /// ユーザコントロールのコンストラクタ
        /// </summary>
        public UsrMonitorCtrl()
        {

            // The markup controls must exist before the constructor appends items to
            // cmb_SmoothFastPlay below.
            this.InitializeComponent();
            // This instance serves every registry read and write on the page, except in
            // Button_Check_Click, which creates its own.
            lRegAccess = new ClsRegAccess();

            // Any exception while reading the maximum or adding items is swallowed. The fast-play
            // combo then keeps only its markup items.
            try
            {
                //SmoothFastPlaybackの最大値によって、項目選択を制限させる
                if (lRegAccess.getRegData(
                    "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                    "SmoothFastPlaybackMax",
                    0,
                    1,
                    16) > 4)
                {
                    // When the stored maximum exceeds 4, these five counts are appended after the
                    // markup items; otherwise none are added. All later lookups compare item text
                    // with a number's string form, so these entries must stay plain integers.
                    string[] strSmoothFast = new string[] { 
                        "7", 
                        "9",
                        "10",
                        "13", 
                        "16" 
                    };
                    // Appends each count as its own ComboBoxItem. The casts to ComboBoxItem in the
                    // selection code rely on every item having this type.
                    for(int i=0;i<5;i++){
                        ComboBoxItem cmbitem = new ComboBoxItem();
                        cmbitem.Content = strSmoothFast[i];
                        cmb_SmoothFastPlay.Items.Add(cmbitem);
                        cmbitem = null;
                    }
                }

            }
            catch (Exception)
            {
                //なにもしない
            }
        }
        #endregion


        #region opeRegData
        /// <summary>
        /// レジストリ操作メソッド(外部から呼べるよう分離)
        /// </summary>
        public void opeRegData()
        {
            //ユーザ初期設定を記録
            opeRegImageSize();
            // Each opeReg call acts only when its own flag is set, so any subset of settings can
            // be written. The order of the calls fixes the order of log entries and MySetRegistMes
            // notifications.
            opeRegBorderColor();
            opeRegFitMode();
            opeRegPrivacyMask();
            opeRegSmoothFastPlay();
            opeRegUseAsDecoder();
            opeRegASR500SmoothLive();
            opeRegTransIntervalMode();
            opeRegDecBufferNum();
            opeRegFisheyeDisplay();
            opeRegH264ColorRangeMode();
            opeRegHalftone();
            opeRegH264DecodeType();
        }

        #region opeRegImageSize()
        /// <summary>
        /// 表示サイズのレジストリ操作メソッド
        /// </summary>
        private void opeRegImageSize()
        {
            // When the flag is clear, nothing is written, logged or raised, so an unedited size
            // keeps whatever the registry holds.
            if (_blnChgImageSizeFlg)
            {
                // Only the 16:9 radio maps to 2; every other state, including 4:3, stores 0. This
                // is the same mapping rdBtn_ImageSize_Checked uses to decide the flag.
                int intReg = 0;
                if (rdBtn_16_9fixed.IsChecked == true)
                {
                    intReg = 2;
                }
                //レジストリ更新
                lRegAccess.setRegData(
                    "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                    "ImageSize",
                    intReg);
                //表示サイズ変更直前の値を格納
                ChgBeforeImageSize = intReg;
                //レジストリのリセットフラグを管理
                _blnChgImageSizeFlg = false;

                //操作ログの書込み
                try
                {
                    //操作ログデータ設定
                    clsCtrlOpeLog.Setup.Monitor.Write(clsCtrlOpeLog.Setup.Monitor.OpeType.IMAGE_SIZE, false);
                }
                catch
                {
                    //操作ログの書き込みに失敗しても何もしない
                }

                //ユーザコントロール側から親ウィンドウのレジストリ設定実行
                if (MySetRegistMes != null)
                {
                    // Listeners get the registry value name as the RecvArg text, so one handler
                    // can tell which setting changed. It is raised after the registry write, the
                    // baseline update and the log attempt.
                    MySetRegistMes(this, new RecvArg(new EventArgs(), "ImageSize"));
                }
            }
        }
        #endregion//opeRegImageSize()

        #region opeRegBorderColor()
        /// <summary>
        /// 外周枠の色のレジストリ操作メソッド
        /// </summary>
        private void opeRegBorderColor()
        {
            // 0, meaning gray, is kept when neither the black nor the white radio is checked.
            int intReg = 0;
            // Follows the same sequence as opeRegImageSize: write the value, move the baseline,
            // clear the flag, log, then notify.
            if (_blnChgBorderColorFlg)
            {
                //GRAY=0,BLACK=1,WHITE=2
                if (rdBtn_BorderColor_Black.IsChecked == true)
                {
                    intReg = 1;
                }
                else if (rdBtn_BorderColor_White.IsChecked == true)
                {
                    intReg = 2;
                }

                //レジストリ更新
                lRegAccess.setRegData(
                    "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                    "BorderColor",
                    intReg);
                //外周枠の色変更直前の値を格納
                ChgBeforeBorderColor = intReg;
                //レジストリのリセットフラグを管理
                _blnChgBorderColorFlg = false;

                //操作ログの書込み
                try
                {
                    //操作ログデータ設定
                    clsCtrlOpeLog.Setup.Monitor.Write(clsCtrlOpeLog.Setup.Monitor.OpeType.BORDER_COLOR, false);
                }
                catch
                {
                    //操作ログの書き込みに失敗しても何もしない
                }

                //ユーザコントロール側から親ウィンドウのレジストリ設定実行
                if (MySetRegistMes != null)
                {
                    // The notification carries "BorderColor", the registry value name just
                    // written.
                    MySetRegistMes(this, new RecvArg(new EventArgs(), "BorderColor"));
                }
            }

        }
        #endregion//opeRegBorderColor()

        #region opeRegFitMode()
        /// <summary>
        /// ウィンドウフィットモードのレジストリ操作メソッド
        /// </summary>
        private void opeRegFitMode()
        {
            int intReg = 0;
            if (blnFitModeFlg)
            {
                // An unchecked or indeterminate box is written as 0; only a checked box writes 1.
                if (chkFitMode.IsChecked == true)
                {
                    intReg = 1;
                }

                //レジストリ更新
                lRegAccess.setRegData(
                    "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                    "FitMode",
                    intReg);
                //ウィンドウフィットモード変更直前の値を格納
                ChgBeforeFitMode = (intReg == 1);
                //レジストリのリセットフラグを管理
                blnFitModeFlg = false;

                //操作ログの書込み
                try
                {
                    //操作ログデータ設定
                    clsCtrlOpeLog.Setup.Monitor.Write(clsCtrlOpeLog.Setup.Monitor.OpeType.FIT_MODE, false);
                }
                catch
                {
                    //操作ログの書き込みに失敗しても何もしない
                }

                //ユーザコントロール側から親ウィンドウのレジストリ設定実行
                if (MySetRegistMes != null)
                {
                    // Raised with "FitMode" after the baseline has become the written value. A
                    // later click is therefore compared with what is now stored.
                    MySetRegistMes(this, new RecvArg(new EventArgs(), "FitMode"));
                }

            }
        }
        #endregion//opeRegFitMode()

        #region opeRegPrivacyMask()
        /// <summary>
        /// プライバシーマスクのレジストリ操作メソッド
        /// </summary>
        private void opeRegPrivacyMask()
        {
            int intReg = 0;
            if (blnPrivacyMaskFlg)
            {
                // Writes 1 for checked and 0 otherwise. The baseline is then taken from the box
                // itself, so it matches the value written.
                if (chkPrivacymask.IsChecked == true)
                {
                    intReg = 1;
                }

                //レジストリ更新
                lRegAccess.setRegData(
                    "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                    "PrivacyMask",
                    intReg);
                //プライバシーマスク表示変更直前の値を格納
                ChgBeforePrivacyMask = (bool)(chkPrivacymask.IsChecked);
                //レジストリのリセットフラグを管理
                blnPrivacyMaskFlg = false;

                //操作ログの書込み
                try
                {
                    //操作ログデータ設定
                    clsCtrlOpeLog.Setup.Monitor.Write(clsCtrlOpeLog.Setup.Monitor.OpeType.PRIVACY_MASK, false);
                }
                catch
                {
                    //操作ログの書き込みに失敗しても何もしない
                }

                //ユーザコントロール側から親ウィンドウのレジストリ設定実行
                if (MySetRegistMes != null)
                {
                    // The notification names "PrivacyMask", which is also the registry value name.
                    MySetRegistMes(this, new RecvArg(new EventArgs(), "PrivacyMask"));
                }
            }
        }
        #endregion//opeRegPrivacyMask()

        #region opeRegSmoothFastPlay()
        /// <summary>
        /// 早送り再生コマ数のレジストリ操作メソッド
        /// </summary>
        private void opeRegSmoothFastPlay()
        {
            int intReg = 0;
            if (blnSmoothFastPlayFlg)
            {
                try
                {
                    // The combo text is parsed as the frame count; for example, item "10" writes
                    // 10. Text that is not an integer falls back to 0 and is still written.
                    intReg = int.Parse(cmb_SmoothFastPlay.Text);
                }
                catch (Exception)
                {
                    intReg = 0;
                }

                //レジストリ更新
                lRegAccess.setRegData(
                    "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                    "SmoothFastPlayback",
                    intReg);
                //早送り再生コマ数変更直前の値を格納
                ChgBeforeSmoothFastPlayback = intReg;
                //レジストリのリセットフラグを管理
                blnSmoothFastPlayFlg = false;

                //操作ログの書込み
                try
                {
                    //操作ログデータ設定
                    clsCtrlOpeLog.Setup.Monitor.Write(clsCtrlOpeLog.Setup.Monitor.OpeType.SMOOTH_FAST_PLAY, false);
                }
                catch
                {
                    //操作ログの書き込みに失敗しても何もしない
                }

                //ユーザコントロール側から親ウィンドウのレジストリ設定実行
                if (MySetRegistMes != null)
                {
                    // This is the last setting in the submit sequence that also writes an
                    // operation log entry, before the decoder setting.
                    MySetRegistMes(this, new RecvArg(new EventArgs(), "SmoothFastPlayback"));
                }
            }
        }
        #endregion //opeRegSmoothFastPlay()

        #region opeRegASR500SmoothLive()
        /// <summary>
        /// ASR500ライブストリーミングの滑らかさのレジストリ操作メソッド
        /// </summary>
        private void opeRegASR500SmoothLive()
        {
            int intReg = 0;
            if (blnSmoothLiveFlg)
            {
                try
                {
                    // Parses the smooth-live combo text the same way; a parse failure writes 0.
                    // Unlike the fast-play setting, no operation log entry is written here, only
                    // the notification.
                    intReg = int.Parse(cmb_SmoothLiveASR500.Text);
                }
                catch (Exception)
                {
                    intReg = 0;
                }
                
                //レジストリ更新
                lRegAccess.setRegData(
                    "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                    "ASR500SmoothLive",
                    intReg);
               
                //ライブ映像の滑らかさ変更直前の値を格納
                ChgBeforeASR500SmoothLive = intReg;
                //レジストリのリセットフラグを管理
                blnSmoothLiveFlg = false;

                //ユーザコントロール側から親ウィンドウのレジストリ設定実行
                if (MySetRegistMes != null)
                {
                    // Notifies with "ASR500SmoothLive", the same name used when loading and
                    // validating this value.
                    MySetRegistMes(this, new RecvArg(new EventArgs(), "ASR500SmoothLive"));
                }
            }
        }
        #endregion //opeRegASR500SmoothLive()

        #region opeRegDecBufferNum()
        /// <summary>
        /// デコード数のレジストリ操作メソッド
        /// </summary>
        private void opeRegDecBufferNum()
        {
            int intReg = 0;
            if (blnDecBufferNumFlg)
            {
                try
                {
                    // The decode-buffer count also comes from the combo text, with 0 on parse
                    // failure. No operation log entry is written.
                    intReg = int.Parse(cmb_DecBufferNum.Text);
                }
                catch (Exception)
                {
                    intReg = 0;
                }

                //レジストリ更新
                lRegAccess.setRegData(
                    "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                    "DecBufferNum",
                    intReg);
                //デコードバッファ数変更直前の値を格納
                ChgBeforeDecBufferNum = intReg;
                //レジストリのリセットフラグを管理
                blnDecBufferNumFlg = false;

                //ユーザコントロール側から親ウィンドウのレジストリ設定実行
                if (MySetRegistMes != null)
                {
                    // Notifies listeners with the "DecBufferNum" registry value name.
                    MySetRegistMes(this, new RecvArg(new EventArgs(), "DecBufferNum"));
                }
            }
        }
        #endregion opeRegDecBufferNum()

        #region opeRegFisheyeDisplay()
        /// <summary>
        /// 歪補正表示のレジストリ操作メソッド
        /// </summary> 
        private void opeRegFisheyeDisplay()
        {
            int intReg = 0;
            if (m_blnChgFisheyeDisplayFlg)
            {
                // The selected index itself is stored, so the order of the combo items defines the
                // registry values: the first item is 0 and the second is 1.
                intReg = cmb_FisheyeDisplay.SelectedIndex;

                //レジストリ更新
                lRegAccess.setRegData(
                    "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                    "FisheyeDisplay",
                    intReg);
                //歪補正表示変更直前の値を格納
                m_intChgBeforeFisheyeDisplay = intReg;
                //レジストリのリセットフラグを管理
                m_blnChgFisheyeDisplayFlg = false;

                #region ユーザコントロール側から親ウィンドウのレジストリ設定実行
                // Notifies with "FisheyeDisplay". There is no operation log write for this
                // setting.
                if (MySetRegistMes != null)
                {
                    MySetRegistMes(
                        this,
                        new RecvArg(
                            new EventArgs(),
                            "FisheyeDisplay"));
                }
                #endregion
            }
        }
        # endregion//opeRegFisheyeDisplay()

        #region opeRegUseAsDecoder()
        /// <summary>
        /// デコーダとして使用のレジストリ操作メソッド
        /// </summary>
        private void opeRegUseAsDecoder()
        {
            int intReg = 0;
            if (blnUseAsDecoderFlg)
            {
                // Writes 1 for a checked box and 0 otherwise. The baseline is taken from the box
                // state just written.
                if (chkUseAsDecoder.IsChecked == true)
                {
                    intReg = 1;
                }

                //レジストリ更新
                lRegAccess.setRegData(
                    "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                    "UseAsDecoder",
                    intReg);
                //デコーダとして使用変更直前の値を格納
                ChgBeforeUseAsDecoder = (bool)(chkUseAsDecoder.IsChecked);
                //レジストリのリセットフラグを管理
                blnUseAsDecoderFlg = false;

                //操作ログの書込み
                try
                {
                    //操作ログデータ設定
                    clsCtrlOpeLog.Setup.Monitor.Write(clsCtrlOpeLog.Setup.Monitor.OpeType.USE_AS_DECORDER, false);
                }
                catch
                {
                    //操作ログの書き込みに失敗しても何もしない
                }

                //ユーザコントロール側から親ウィンドウのレジストリ設定実行
                if (MySetRegistMes != null)
                {
                    // Raised after the log attempt; a failed log write does not stop the
                    // notification.
                    MySetRegistMes(this, new RecvArg(new EventArgs(), "UseAsDecoder"));
                }
            }
        }
        #endregion//opeRegUseAsDecoder()

        #region opeRegTransIntervalMode()
        /// <summary>
        /// 転送間引きを行うモードのON/OFFのレジストリ操作メソッド
        /// </summary>
        private void opeRegTransIntervalMode()
        {
            int intReg = 0;
            if (blnTransIntervalModeFlg)
            {
                // Writes the transfer-interval mode as 1 or 0. This setting writes no operation
                // log entry.
                if (chkTransIntervalMode.IsChecked == true)
                {
                    intReg = 1;
                }

                //レジストリ更新
                lRegAccess.setRegData(
                    "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                    "TransIntervalMode",
                    intReg);
                //転送間引きを行うモード変更直前の値を格納
                ChgBeforeTransIntervalMode = (bool)(chkTransIntervalMode.IsChecked);
                //レジストリのリセットフラグを管理
                blnTransIntervalModeFlg = false;

                //ユーザコントロール側から親ウィンドウのレジストリ設定実行
                if (MySetRegistMes != null)
                {
                    // Notifies with "TransIntervalMode".
                    MySetRegistMes(this, new RecvArg(new EventArgs(), "TransIntervalMode"));
                }
            }
        }
        #endregion//opeRegTransIntervalMode()

        #region opeRegH264ColorRangeMode()
        /// <summary>
        /// フルレンジカラーモードのON/OFFのレジストリ操作メソッド
        /// </summary>
        private void opeRegH264ColorRangeMode()
        {
            int intReg = 0;
            if (_blnChgH264ColorRangeModeFlg)
            {
                // The written value is exactly 1 for checked or 0 for anything else, matching the
                // 0/1 comparison in chkFullRangeCorloMode_Click.
                if (chkFullRangeCorloMode.IsChecked == true)
                {
                    intReg = 1;
                }
                else
                {
                    intReg = 0;
                }

                //レジストリ更新
                lRegAccess.setRegData(
                    "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                    "H264ColorRangeMode",
                    intReg);
                //フルレンジカラーモード変更直前の値を格納
                ChgBeforeH264ColorRangeMode = intReg;
                //レジストリのリセットフラグを管理
                _blnChgH264ColorRangeModeFlg = false;

                //ユーザコントロール側から親ウィンドウのレジストリ設定実行
                if (MySetRegistMes != null)
                {
                    // Notifies with "H264ColorRangeMode".
                    MySetRegistMes(this, new RecvArg(new EventArgs(), "H264ColorRangeMode"));
                }
            }
        }
        #endregion//opeRegH264ColorRangeMode()

        #region opeRegHalftone()
        /// <summary>
        /// ハーフトーンのON/OFFのレジストリ操作メソッド
        /// </summary>
        private void opeRegHalftone()
        {
            int intReg = 0;
            if (_blnChgHalftoneFlg)
            {
                // The halftone box is persisted under DigitalZoomMode.
                // UserControl_IsVisibleChanged reads it back from the same name.
                if (chkHalftone.IsChecked == true)
                {
                    intReg = 1;
                }
                else
                {
                    intReg = 0;
                }

                //レジストリ更新
                lRegAccess.setRegData(
                    "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                    "DigitalZoomMode",
                    intReg);
                //ハーフトーン変更直前の値を格納
                ChgBeforeHalftone = intReg;
                //レジストリのリセットフラグを管理
                _blnChgHalftoneFlg = false;

                //ユーザコントロール側から親ウィンドウのレジストリ設定実行
                if (MySetRegistMes != null)
                {
                    // The notification also uses the DigitalZoomMode name rather than a
                    // halftone-specific one.
                    MySetRegistMes(this, new RecvArg(new EventArgs(), "DigitalZoomMode"));
                }
            }
        }
        #endregion//opeRegHalftone()

        #region opeRegH264DecodeType()
        /// <summary>
        /// デコード方式のレジストリ操作メソッド
        /// </summary>
        /// <remarks >
        /// ソフトウェアは「0」、ハードウェアは「1」
        /// </remarks>
        private void opeRegH264DecodeType()
        {
            int intReg = 0;
            if (_blnChgH264DecodeTypeFlg)
            {
                // This setting goes to the Performance key instead of Monitor. The hardware radio
                // gives 1 and any other state 0.
                if (RadioButton_Hardware.IsChecked == true)
                {
                    intReg = 1;
                }
                else
                {
                    intReg = 0;
                }

                //レジストリ更新
                lRegAccess.setRegData(
                    "SOFTWARE\\Lorvolin\\ASM970\\Performance",
                    "Quick Sync Video",
                    intReg);
                // Moving the baseline means the radio handlers compare later clicks with what is
                // now stored.
                ChgBeforeH264DecodeType = intReg;
                //レジストリのリセットフラグを管理
                _blnChgH264DecodeTypeFlg = false;

                //ユーザコントロール側から親ウィンドウのレジストリ設定実行
                if (MySetRegistMes != null)
                {
                    // Notifies with the same value name that was written under the Performance
                    // key.
                    MySetRegistMes(this, new RecvArg(new EventArgs(), "Quick Sync Video"));
                }
            }
        }
        #endregion//opeRegH264DecodeType()
        #endregion//opeRegData

        #region chgImageSize(int Format)
        /// <summary>
        /// 表示サイズのラジオボタンを設定する
        /// </summary>
        /// <param name="Format">0:4:3固定 2:16:9固定</param>
        private void chgImageSize(int Format)
        {
            // Only 0 and 2 select a radio; any other value leaves the current selection unchanged.
            // Checking a radio raises rdBtn_ImageSize_Checked, so callers set ChgBeforeImageSize
            // before calling this.
            switch (Format)
            {
                case 0:
                    rdBtn_fixed.IsChecked = true;
                    break;
                case 2:
                    rdBtn_16_9fixed.IsChecked = true;
                    break;
            }
        }
        #endregion//chgImageSize(int Format)

        #region chgBorderColor(int Format)
        /// <summary>
        /// 外周枠の色のラジオボタンを設定する
        /// </summary>
        /// <param name="Format">GRAY=0,BLACK=1,WHITE=2</param>
        private void chgBorderColor(int Format)
        {
            // Selects gray, black or white for 0, 1 or 2; other values change nothing. The checked
            // radio raises rdBtn_BorderColor_Checked, which compares it with ChgBeforeBorderColor.
            switch (Format)
            {
                case 0:
                    rdBtn_BorderColor_Gray.IsChecked = true;
                    break;
                case 1:
                    rdBtn_BorderColor_Black.IsChecked = true;
                    break;
                case 2:
                    rdBtn_BorderColor_White.IsChecked = true;
                    break;
            }
        }
        #endregion//chgBorderColor(int Format)

        #region UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        /// <summary>
        /// 表示状態が変わる度に実行する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // These locals are overwritten on each visible pass. intChgBeforeASR500SmoothLive
            // starts at 9, the same fallback opeChkASR500SmoothLiveItem uses.
            int intChgBeforeImageSize = 0;
            int intChgBeforeBorderColor = 0;
            int intChgBeforeSmoothFastPlayback = 0;
            int intChgBeforeASR500SmoothLive = 9;
            int intDecBufferNum = 0;
            int intChgBeforeFisheyeDisplay = 0;
            int intChgBeforeH264ColorRangeMode = 0;
            int intChgBeforeHalftone = 0;
            int intChgBeforeH264DecodeType = 0;

            // Hiding the page does nothing. On becoming visible, each setting is read, its
            // baseline field is set, and only then is its control updated. The selection and
            // Checked handlers that fire therefore compare against the fresh baseline.
            if (this.IsVisible)
            {
                //表示サイズを変更する際の初期設定
                intChgBeforeImageSize = lRegAccess.getRegData(
                    "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                    "ImageSize",
                    0,
                    0,
                    2);
                //レジストリ値が1の場合は、解像度に合わせて16:9固定または4:3固定に変更する。
                if (intChgBeforeImageSize == 1)
                {
                    // A stored 1 is resolved by the Width value under Monitor\Disp. If it equals
                    // ClsRegAccess.Fix_16_9_Res_Width, the size becomes 2 (16:9); otherwise it
                    // becomes 0 (4:3).
                    if (lRegAccess.getRegDataPos(
                        "SOFTWARE\\Lorvolin\\ASM970\\Monitor\\Disp",
                        "Width",
                        ClsRegAccess.Recommended_Res_Width) == ClsRegAccess.Fix_16_9_Res_Width)
                    {
                        intChgBeforeImageSize = 2;
                    }
                    else
                    {
                        intChgBeforeImageSize = 0;
                    }
                    // The resolved 0 or 2 is written back at once, without pressing OK and without
                    // a log entry or notification. Later loads then skip this branch.
                    lRegAccess.setRegData(
                        "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                        "ImageSize",
                        intChgBeforeImageSize);
                }
                // The baseline is set before chgImageSize, so the Checked handler sees the radio
                // equal to the baseline.
                ChgBeforeImageSize = intChgBeforeImageSize;
                //そのうえで表示サイズを変更する
                chgImageSize(intChgBeforeImageSize);

                //外周枠の色を変更する際の初期設定
                intChgBeforeBorderColor = lRegAccess.getRegData(
                    "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                    "BorderColor",
                    0,
                    0,
                    2);
                // Border color uses the same order: baseline first, then the radio, so
                // rdBtn_BorderColor_Checked finds them equal.
                ChgBeforeBorderColor = intChgBeforeBorderColor;
                //そのうえで外周枠の色を変更する
                chgBorderColor(intChgBeforeBorderColor);

                //ウィンドウフィットモード設定の初期設定
                //0:非フィット 1:フィット
                if (lRegAccess.getRegData(
                    "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                    "FitMode",
                    0,
                    0,
                    1) == 1)
                {
                    // Only a stored 1 turns fit mode on; any other value leaves it off. Assigning
                    // IsChecked in code does not raise Click, so blnFitModeFlg is not touched by
                    // this load.
                    ChgBeforeFitMode = true;
                }
                else
                {
                    ChgBeforeFitMode = false;
                }
                //そのうえでウィンドウフィットモードを変更する
                chkFitMode.IsChecked = ChgBeforeFitMode;

                //プライバシーマスク表示の初期設定
                //0:非表示 1:表示
                if (lRegAccess.getRegData(
                    "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                    "PrivacyMask",
                    0,
                    0,
                    1) == 1)
                {
                    // A stored 1 shows privacy masks and anything else hides them. As with fit
                    // mode, the Click handler does not run here.
                    ChgBeforePrivacyMask = true;
                }
                else
                {
                    ChgBeforePrivacyMask = false;
                }
                //そのうえでプライバシーマスク表示を変更する
                chkPrivacymask.IsChecked = ChgBeforePrivacyMask;

                //早送り再生コマ数の初期設定
                try
                {
                    // A failed read falls back to 0, which is then validated against the combo
                    // items like any other value.
                    intChgBeforeSmoothFastPlayback = lRegAccess.getRegData(
                        "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                        "SmoothFastPlayback",
                        0,
                        1,
                        16);
                }
                catch (Exception)
                {
                    intChgBeforeSmoothFastPlayback = 0;
                }
                // A count with no matching combo item is replaced by 0 and 0 is written back. For
                // example, a stored 5 that is not an item becomes 0.
                intChgBeforeSmoothFastPlayback = opeChkSmoothFastPlayItem(intChgBeforeSmoothFastPlayback);
                // The validated count is the baseline that cmb_SmoothFastPlay_SelectionChanged and
                // MonResetClick compare against.
                ChgBeforeSmoothFastPlayback = intChgBeforeSmoothFastPlayback;

                //ASR500ライブストリーミングの滑らかさ(ライブ映像の滑らかさ)変更の初期設定
                try
                {
                    // A failed read gives 0 here. The validation below then turns any value
                    // without a matching item into 9.
                    intChgBeforeASR500SmoothLive = lRegAccess.getRegData(
                        "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                        "ASR500SmoothLive",
                        9,
                        0,
                        16);
                }
                catch (Exception)
                {
                    intChgBeforeASR500SmoothLive = 0;
                }
                // Replaces an unmatched smooth-live value with 9 and writes 9 to the registry.
                intChgBeforeASR500SmoothLive = opeChkASR500SmoothLiveItem(intChgBeforeASR500SmoothLive);
                ChgBeforeASR500SmoothLive = intChgBeforeASR500SmoothLive;

                //デコードバッファ数
                try
                {
                    // A failed read gives 0, which opeChkDecBufferNumItem then checks against the
                    // cmb_DecBufferNum items.
                    intDecBufferNum = lRegAccess.getRegData(
                        "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                        "DecBufferNum",
                        0,
                        0,
                        20);
                }
                catch (Exception)
                {
                    intDecBufferNum = 0;
                }
                intDecBufferNum = opeChkDecBufferNumItem(intDecBufferNum);
                ChgBeforeDecBufferNum = intDecBufferNum;

                //デコーダとして使用の初期設定
                //0:デコーダとして使用しない 1:デコーダとして使用
                if (lRegAccess.getRegData(
                    "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                    "UseAsDecoder",
                    0,
                    0,
                    1) == 1)
                {
                    // Only a stored 1 enables use as decoder. The checkbox is set without raising
                    // its Click handler.
                    ChgBeforeUseAsDecoder = true;
                }
                else
                {
                    ChgBeforeUseAsDecoder = false;
                }
                //そのうえでデコーダとして使用を変更する
                chkUseAsDecoder.IsChecked = ChgBeforeUseAsDecoder;

                //転送間引きを行うモードのONOFFの初期設定
                //0:しない 1:する
                if (lRegAccess.getRegData(
                    "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                    "TransIntervalMode",
                    0,
                    0,
                    1) == 1)
                {
                    // Only a stored 1 turns the transfer-interval mode on.
                    ChgBeforeTransIntervalMode = true;
                }
                else
                {
                    ChgBeforeTransIntervalMode = false;
                }
                //そのうえで転送間引きを行うモードのONOFFを変更する
                chkTransIntervalMode.IsChecked = ChgBeforeTransIntervalMode;

                //コンボボックスの初期設定 早送り再生コマ数
                int intCmbItemFastPlay = 0;
                // Finds the item whose text equals the validated count. With no match, or an item
                // that is not a ComboBoxItem, index 0 is selected.
                try
                {
                    for (int intFastPlay = 0; intFastPlay < cmb_SmoothFastPlay.Items.Count; intFastPlay++)
                    {
                        if (((ComboBoxItem)cmb_SmoothFastPlay.Items[intFastPlay]).Content.ToString().Equals(intChgBeforeSmoothFastPlayback.ToString()))
                        {
                            intCmbItemFastPlay = intFastPlay;
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                    intCmbItemFastPlay = 0;
                }
                // Setting SelectedIndex raises cmb_SmoothFastPlay_SelectionChanged, which compares
                // with the baseline stored above.
                cmb_SmoothFastPlay.SelectedIndex = intCmbItemFastPlay;

                //ASR500ライブストリーミングの滑らかさ
                int intCmbitemASR500SmoothLive = 0;
                // Same lookup for the smooth-live combo, matched against the validated value, with
                // index 0 as fallback.
                try
                {
                    for (int intASR500SmoothLive = 0; intASR500SmoothLive < cmb_SmoothLiveASR500.Items.Count; intASR500SmoothLive++)
                    {
                        if (((ComboBoxItem)cmb_SmoothLiveASR500.Items[intASR500SmoothLive]).Content.ToString().Equals(
                            intChgBeforeASR500SmoothLive.ToString()))
                        {
                            intCmbitemASR500SmoothLive = intASR500SmoothLive;
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                    intCmbitemASR500SmoothLive = 0;
                }
                // Raises cmb_SmoothLiveASR500_SelectionChanged against the baseline assigned
                // earlier in this pass.
                cmb_SmoothLiveASR500.SelectedIndex = intCmbitemASR500SmoothLive;

                //デコードバッファ数
                int intCmbItemDecBufferNum = 0;
                // Same text lookup for the decode-buffer combo, with index 0 when nothing matches.
                try
                {
                    for (int intjj = 0; intjj < cmb_DecBufferNum.Items.Count; intjj++)
                    {
                        if (((ComboBoxItem)cmb_DecBufferNum.Items[intjj]).Content.ToString().Equals(intDecBufferNum.ToString()))
                        {
                            intCmbItemDecBufferNum = intjj;
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                    intCmbItemDecBufferNum = 0;
                }
                // Raises cmb_DecBufferNum_SelectionChanged, which compares against
                // ChgBeforeDecBufferNum.
                cmb_DecBufferNum.SelectedIndex = intCmbItemDecBufferNum;

                //歪補正表示デフォルト値取得
                intChgBeforeFisheyeDisplay = lRegAccess.getRegData(
                    "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                    "FisheyeDisplay",
                    0,
                    0,
                    2);// 0:4画面表示 1:1画面表示
                // The baseline is stored before the combo index, so
                // cmb_FisheyeDisplay_SelectionChanged sees the two equal.
                this.m_intChgBeforeFisheyeDisplay = intChgBeforeFisheyeDisplay;
                //歪補正表示表示フォーマットを設定する 0:4画面表示 1:1画面表示
                try
                {
                    // If assigning the index throws, the error is skipped and the combo keeps its
                    // previous selection.
                    this.cmb_FisheyeDisplay.SelectedIndex = this.m_intChgBeforeFisheyeDisplay;
                }
                catch
                {   //Instance Initialization Error
                    //処理スキップ
                }

                //フルレンジカラーモードの初期設定
                //0:しない 1:する
                intChgBeforeH264ColorRangeMode = lRegAccess.getRegData(
                    "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                    "H264ColorRangeMode",
                    0,
                    0,
                    1);// 0:オフ 1:オン
                // The baseline is the raw 0 or 1 read from the registry.
                // chkFullRangeCorloMode_Click compares the box against it.
                ChgBeforeH264ColorRangeMode = intChgBeforeH264ColorRangeMode;

                //フルレンジカラーモードを変更する
                try
                {
                    // Any value other than 1 shows the box unchecked. Assigning IsChecked does not
                    // raise the Click handler.
                    if (intChgBeforeH264ColorRangeMode == 1)
                    {
                        chkFullRangeCorloMode.IsChecked = true;
                    }
                    else
                    {
                        chkFullRangeCorloMode.IsChecked = false;
                    }
                }
                catch
                {   //Instance Initialization Error
                    //処理スキップ
                }

                //ハーフトーンの初期設定
                //0:しない 1:する
                intChgBeforeHalftone = lRegAccess.getRegData(
                    "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                    "DigitalZoomMode",
                    0,
                    0,
                    1);// 0:オフ 1:オン
                // The halftone baseline comes from DigitalZoomMode as 0 or 1.
                ChgBeforeHalftone = intChgBeforeHalftone;

                //ハーフトーンを変更する
                try
                {
                    // Only 1 checks the halftone box; failures are skipped.
                    if (intChgBeforeHalftone == 1)
                    {
                        chkHalftone.IsChecked = true;
                    }
                    else
                    {
                        chkHalftone.IsChecked = false;
                    }
                }
                catch
                {   //Instance Initialization Error
                    //処理スキップ
                }

                //デコード方式の初期設定
                intChgBeforeH264DecodeType = lRegAccess.getRegData(
                    "SOFTWARE\\Lorvolin\\ASM970\\Performance",
                    "Quick Sync Video",
                    0,
                    0,
                    1);// 0:S/W 1:QSV
                // Stored before the radio is checked, so the Checked handler recomputes the
                // decode-type flag against this value.
                ChgBeforeH264DecodeType = intChgBeforeH264DecodeType;

                //デコード方式を変更する
                try
                {
                    // 1 checks the hardware radio and anything else the software radio. Whichever
                    // becomes checked raises its own Checked handler.
                    if (intChgBeforeH264DecodeType == 1)
                    {
                        RadioButton_Hardware.IsChecked = true;
                    }
                    else
                    {
                        RadioButton_Software.IsChecked = true;
                    }
                }
                catch
                {   //Instance Initialization Error
                    //処理スキップ
                }
            }
        #endregion//IsVisibleChanged
        }

        #region opeChkSmoothFastPlayItem(int nSmoothFastPlay)
        /// <summary>
        /// レジストリの早送り再生コマ数の値が妥当でなかった場合の対処処理
        /// </summary>
        /// <param name="nSmoothFastPlay">レジストリの早送り再生コマ数</param>
        /// <returns>対処処理結果数値</returns>
        private int opeChkSmoothFastPlayItem(int nSmoothFastPlay)
        {
            // Matches by item text; for example, registry 10 matches item "10" and is returned
            // unchanged. Without a match, 0 is written and returned; an exception returns 0
            // without writing.
            try
            {
                for (int ii = 0; ii < cmb_SmoothFastPlay.Items.Count; ii++)
                {
                    if (((ComboBoxItem)cmb_SmoothFastPlay.Items[ii]).Content.ToString().Equals(nSmoothFastPlay.ToString()))
                    {
                        //レジストリから取得した値がコンボボックスの項目と合致する場合
                        return nSmoothFastPlay;
                    }
                }
                //レジストリから取得した値がコンボボックスの項目と合致しない場合
                lRegAccess.setRegData(
                    "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                    "SmoothFastPlayback",
                    0);
                return 0;

            }
            catch (Exception)
            {
                //レジストリから取得した値がコンボボックスの項目と合致しない場合
                return 0;
            }
        }
        #endregion//opeChkSmoothFastPlayItem(int nSmoothFastPlay)

        #region opeChkASR500SmoothLiveItem(int nSmoothLive)
        /// <summary>
        /// レジストリのASR500スムーズライブの滑らかさの値が妥当でなかった場合の対処処理
        /// </summary>
        /// <param name="nSmoothLive">レジストリのASR500スムーズライブの滑らかさ</param>
        /// <returns>対処処理結果数値</returns>
        private int opeChkASR500SmoothLiveItem(int nSmoothLive)
        {
            // Same text match for the smooth-live combo. Without a match, 9 is written back and
            // returned; an exception returns 9 without writing.
            try
            {
                for (int ii = 0; ii < cmb_SmoothLiveASR500.Items.Count; ii++)
                {
                    if (((ComboBoxItem)cmb_SmoothLiveASR500.Items[ii]).Content.ToString().Equals(nSmoothLive.ToString()))
                    {
                        //レジストリから取得した値がコンボボックスの項目と合致する場合
                        return nSmoothLive;
                    }
                }
                //レジストリから取得した値がコンボボックスの項目と合致しない場合
                lRegAccess.setRegData(
                    "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                    "ASR500SmoothLive",
                    9);
                return 9;

            }
            catch (Exception)
            {
                //レジストリから取得した値がコンボボックスの項目と合致しない場合
                return 9;
            }
        }
        #endregion//opeChkASR500SmoothLiveItem(int nSmoothLive)

        #region opeChkDecBufferNumItem(int nDecBufferNum)
        /// <summary>
        /// レジストリのデコード数の値が妥当でなかった場合の対処処理
        /// </summary>
        /// <param name="nDecBufferNum">レジストリのデコード数</param>
        /// <returns>対処処理結果数値</returns>
        private int opeChkDecBufferNumItem(int nDecBufferNum)
        {
            // Matches the decode-buffer count by item text and returns it on a match. Without a
            // match, the registry value is rewritten and 0 is returned; an exception returns 0
            // without writing.
            try
            {
                for (int ii = 0; ii < cmb_DecBufferNum.Items.Count; ii++)
                {
                    if (((ComboBoxItem)cmb_DecBufferNum.Items[ii]).Content.ToString().Equals(nDecBufferNum.ToString()))
                    {
                        //レジストリから取得した値がコンボボックスの項目と合致する場合
                        return nDecBufferNum;
                    }
                }
                //レジストリから取得した値がコンボボックスの項目と合致しない場合
                lRegAccess.setRegData(
                    "SOFTWARE\\Lorvolin\\ASM970\\Monitor",
                    "DecBufferNum",
                    1);
                return 0;

            }
            catch (Exception)
            {
                //レジストリから取得した値がコンボボックスの項目と合致しない場合
                return 0;
            }
        }
        #endregion opeChkDecBufferNumItem(int nDecBufferNum)

        #region MonSubmitClick()
        /// <summary>
        /// OKボタンクリック時に画面設定のレジストリ設定用メソッドを実行する
        /// </summary>
        public void MonSubmitClick()
        {
            //ユーザ初期設定を記録
            opeRegImageSize();
            // Runs the same sequence as opeRegData. Each step writes only when its flag is set, so
            // OK with no edits changes no registry value and raises no notification.
            opeRegBorderColor();
            opeRegFitMode();
            opeRegPrivacyMask();
            opeRegSmoothFastPlay();
            opeRegUseAsDecoder();
            opeRegASR500SmoothLive();
            opeRegTransIntervalMode();
            opeRegDecBufferNum();
            opeRegFisheyeDisplay();
            opeRegH264ColorRangeMode();
            opeRegHalftone();
            opeRegH264DecodeType();
        }
        #endregion//MonSubmitClick()

        #region MonResetClick()
        /// <summary>
        /// 「リセット」ボタンが押下された際の処理。
        /// 変更された項目を変更前の値に戻す。
        /// </summary>
        public void MonResetClick()
        {
            // Reset acts only on flagged settings: it restores each control from its baseline and
            // clears the flag. The registry and unflagged settings are left as they are.
            if (_blnChgImageSizeFlg)
            {
                //表示サイズ変更直前の値を表示サイズに反映
                chgImageSize(ChgBeforeImageSize);
                // Cleared explicitly rather than relying on rdBtn_ImageSize_Checked. If the
                // restored radio was already checked, no Checked event fires.
                _blnChgImageSizeFlg = false;
            }
            if (_blnChgBorderColorFlg)
            {
                //外周枠の色変更直前の値を外周枠の色に反映
                chgBorderColor(ChgBeforeBorderColor);
                _blnChgBorderColorFlg = false;
            }
            // Assigning IsChecked does not raise the Click handlers, so each checkbox flag is
            // cleared by hand here and below.
            if (blnFitModeFlg)
            {
                //ウィンドウフィットモードの設定を元に戻す
                chkFitMode.IsChecked = ChgBeforeFitMode;
                blnFitModeFlg = false;
            }
            if (blnPrivacyMaskFlg)
            {
                //プライバシーマスク表示の設定を元に戻す
                chkPrivacymask.IsChecked = ChgBeforePrivacyMask;
                blnPrivacyMaskFlg = false;
            }
            if (blnUseAsDecoderFlg)
            {
                //デコーダとして使用の設定を元に戻す
                chkUseAsDecoder.IsChecked = ChgBeforeUseAsDecoder;
                blnUseAsDecoderFlg = false;
            }
            if (blnTransIntervalModeFlg)
            {
                //転送間引きを行うモードのONOFFを変更
                chkTransIntervalMode.IsChecked = ChgBeforeTransIntervalMode;
                blnTransIntervalModeFlg = false;
            }
            if (blnSmoothFastPlayFlg)
            {
                //変更前の値を元に戻す
                try
                {
                    // Finds the baseline count among the items by text, with index 0 when none
                    // matches. The selection handler fires during the assignment, then the flag is
                    // forced false.
                    int intCmbItemSmoothFastPlay = 0;
                    for (int ii = 0; ii < cmb_SmoothFastPlay.Items.Count; ii++)
                    {
                        if (((ComboBoxItem)cmb_SmoothFastPlay.Items[ii]).Content.ToString().Equals(ChgBeforeSmoothFastPlayback.ToString()))
                        {
                            intCmbItemSmoothFastPlay = ii;
                            break;
                        }
                    }
                    cmb_SmoothFastPlay.SelectedIndex = intCmbItemSmoothFastPlay;
                    blnSmoothFastPlayFlg = false;
                }
                catch (Exception)
                {
                    // On any failure, the first item is selected and the flag is still cleared.
                    cmb_SmoothFastPlay.SelectedIndex = 0;
                    blnSmoothFastPlayFlg = false;
                }
            }
            if (blnSmoothLiveFlg)
            {
                //変更前の値を元に戻す
                try
                {
                    // Restores the smooth-live combo by matching ChgBeforeASR500SmoothLive against
                    // item text, falling back to index 0.
                    int intCmbItemSmoothLive = 0;
                    for (int ii = 0; ii < cmb_SmoothLiveASR500.Items.Count; ii++)
                    {
                        if (((ComboBoxItem)cmb_SmoothLiveASR500.Items[ii]).Content.ToString().Equals(ChgBeforeASR500SmoothLive.ToString()))
                        {
                            intCmbItemSmoothLive = ii;
                            break;
                        }
                    }
                    cmb_SmoothLiveASR500.SelectedIndex = intCmbItemSmoothLive;
                    blnSmoothLiveFlg = false;
                }
                catch (Exception)
                {
                    cmb_SmoothLiveASR500.SelectedIndex = 0;
                    blnSmoothLiveFlg = false;
                }
            }

            if (blnDecBufferNumFlg)
            {
                //変更前の値を元に戻す
                try
                {
                    // Restores the decode-buffer combo by matching the baseline text, with the
                    // same index-0 fallback.
                    int intCmbItemDecBufferNum = 0;
                    for (int ii = 0; ii < cmb_DecBufferNum.Items.Count; ii++)
                    {
                        if (((ComboBoxItem)cmb_DecBufferNum.Items[ii]).Content.ToString().Equals(ChgBeforeDecBufferNum.ToString()))
                        {
                            intCmbItemDecBufferNum = ii;
                            break;
                        }
                    }
                    cmb_DecBufferNum.SelectedIndex = intCmbItemDecBufferNum;
                    blnDecBufferNumFlg = false;
                }
                catch (Exception)
                {
                    cmb_DecBufferNum.SelectedIndex = 0;
                    blnDecBufferNumFlg = false;
                }
            }
            if (m_blnChgFisheyeDisplayFlg)
            {
                //歪補正表示変更直前の値を歪補正表示に反映
                try
                {
                    // The fisheye combo is restored by index, the same form opeRegFisheyeDisplay
                    // stores.
                    this.cmb_FisheyeDisplay.SelectedIndex = this.m_intChgBeforeFisheyeDisplay;
                }
                catch
                {   //Instance Initialization Error
                    //処理スキップ
                }
            }
            // The fisheye flag is cleared even when it was not set and even if restoring the index
            // threw.
            m_blnChgFisheyeDisplayFlg = false;

            if (_blnChgH264ColorRangeModeFlg)
            {
                //フルレンジカラーモードの設定を元に戻す
                try
                {
                    // Restores the color-range box from its 0/1 baseline: 1 checks it and any
                    // other value unchecks it.
                    if (ChgBeforeH264ColorRangeMode == 1)
                    {
                        chkFullRangeCorloMode.IsChecked = true;
                    }
                    else
                    {
                        chkFullRangeCorloMode.IsChecked = false;
                    }
                    // The flag clears only if the assignment succeeded. A failure leaves it set,
                    // so a later submit still writes the box state.
                    _blnChgH264ColorRangeModeFlg = false;
                }
                catch
                {   //Instance Initialization Error
                    //処理スキップ
                }
            }

            if (_blnChgHalftoneFlg)
            {
                //ハーフトーンの設定を元に戻す
                try
                {
                    // Restores halftone from its 0/1 baseline in the same way.
                    if (ChgBeforeHalftone == 1)
                    {
                        chkHalftone.IsChecked = true;
                    }
                    else
                    {
                        chkHalftone.IsChecked = false;
                    }
                    _blnChgHalftoneFlg = false;
                }
                catch
                {   //Instance Initialization Error
                    //処理スキップ
                }
            }

            if (_blnChgH264DecodeTypeFlg)
            {
                //デコード方式の設定を元に戻す
                try
                {
                    // Checking a radio here also raises its Checked handler, which recomputes the
                    // decode-type flag from the baseline. The line that follows then clears it
                    // regardless.
                    if (ChgBeforeH264DecodeType == 1)
                    {
                        RadioButton_Hardware.IsChecked = true;
                    }
                    else
                    {
                        RadioButton_Software.IsChecked = true;
                    }
                    _blnChgH264DecodeTypeFlg = false;
                }
                catch
                {   //Instance Initialization Error
                    //処理スキップ
                }
            }
        }
        #endregion//MonResetClick()
        
        #region◆画面操作系処理◆

        #region rdBtn_ImageSize_Checked(object sender, RoutedEventArgs e)
        /// <summary>
        /// 画面サイズラジオボタンをクリックする度、実行する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdBtn_ImageSize_Checked(object sender, RoutedEventArgs e)
        {
            // Only the newly checked radio raises Checked. The 16:9 radio maps to 2 and any other
            // to 0. Example: with baseline 0, picking 16:9 sets the flag; picking 4:3 again clears
            // it.
            int intChgAftImageSize = 0;
            RadioButton rdBtn = sender as RadioButton;
            // A sender that is not a RadioButton changes nothing.
            if (rdBtn != null)
            {
                if (rdBtn.Equals(rdBtn_16_9fixed))
                {
                    intChgAftImageSize = 2;
                }
                // The flag flips only on a transition. A second different value while already
                // flagged leaves it set, and returning to the baseline clears it.
                if (!_blnChgImageSizeFlg
                    && ChgBeforeImageSize != intChgAftImageSize)
                {
                    _blnChgImageSizeFlg = true;
                }
                else
                    if (_blnChgImageSizeFlg
                        && ChgBeforeImageSize == intChgAftImageSize)
                {
                    _blnChgImageSizeFlg = false;
                }
            }
        }
        #endregion//rdBtn_ImageSize_Checked(object sender, RoutedEventArgs e)

        #region rdBtn_BorderColor_Checked(object sender, RoutedEventArgs e)
        /// <summary>
        /// 外周枠の色ラジオボタンをクリックする度、実行する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdBtn_BorderColor_Checked(object sender, RoutedEventArgs e)
        {
            // Black maps to 1, white to 2, and gray or any other radio to 0, matching
            // opeRegBorderColor. Example: with baseline 2, choosing black sets the flag; choosing
            // white again clears it.
            int intChgAftBorderColor = 0;
            RadioButton rdBtn = sender as RadioButton;
            if (rdBtn.Equals(rdBtn_BorderColor_Black))
            {
                intChgAftBorderColor = 1;
            }
            else if (rdBtn.Equals(rdBtn_BorderColor_White))
            {
                intChgAftBorderColor = 2;
            }
            if (!_blnChgBorderColorFlg
                && ChgBeforeBorderColor != intChgAftBorderColor)
            {
                _blnChgBorderColorFlg = true;
            }
            else
                if (_blnChgBorderColorFlg
                    && ChgBeforeBorderColor == intChgAftBorderColor)
            {
                _blnChgBorderColorFlg = false;
            }
        }
        #endregion//rdBtn_BorderColor_Checked(object sender, RoutedEventArgs e)

        #region chkFitMode_Click(object sender, RoutedEventArgs e)
        /// <summary>
        /// ウィンドウフィットモードをクリックする度、実行する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkFitMode_Click(object sender, RoutedEventArgs e)
        {
            // Click is raised by user action after IsChecked has toggled, so the current state is
            // the new value. The flag becomes true when it differs from ChgBeforeFitMode and false
            // when it matches again; indeterminate counts as unchecked.
            if (chkFitMode.IsChecked == true)
            {
                if (!ChgBeforeFitMode)
                {
                    //変更前と変更後の値を比較し、判断　変更前 != 変更後
                    blnFitModeFlg = true;
                }
                else if (blnFitModeFlg)
                {
                    //変更前と変更後の値を比較し、判断　変更前 = 変更後
                    blnFitModeFlg = false;
                }
            }
            else
            {
                if (ChgBeforeFitMode)
                {
                    //変更前と変更後の値を比較し、判断　変更前 != 変更後
                    blnFitModeFlg = true;
                }
                else if (blnFitModeFlg)
                {
                    //変更前と変更後の値を比較し、判断　変更前 = 変更後
                    blnFitModeFlg = false;
                }
            }
        }
        #endregion//chkFitMode_Click(object sender, RoutedEventArgs e)

        #region chkPrivacymask_Click(object sender, RoutedEventArgs e)
        /// <summary>
        /// プライバシーマスク表示をクリックする度、実行する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkPrivacymask_Click(object sender, RoutedEventArgs e)
        {
            // Same toggle logic against ChgBeforePrivacyMask. Example: with baseline off, checking
            // sets the flag and unchecking clears it.
            if (chkPrivacymask.IsChecked == true)
            {
                if (!ChgBeforePrivacyMask)
                {
                    //変更前と変更後の値を比較し、判断　変更前 != 変更後
                    blnPrivacyMaskFlg = true;
                }
                else if (blnPrivacyMaskFlg)
                {
                    //変更前と変更後の値を比較し、判断　変更前 = 変更後
                    blnPrivacyMaskFlg = false;
                }
            }
            else
            {
                if (ChgBeforePrivacyMask)
                {
                    //変更前と変更後の値を比較し、判断　変更前 != 変更後
                    blnPrivacyMaskFlg = true;
                }
                else if (blnPrivacyMaskFlg)
                {
                    //変更前と変更後の値を比較し、判断　変更前 = 変更後
                    blnPrivacyMaskFlg = false;
                }
            }
        }
        #endregion//chkPrivacymask_Click(object sender, RoutedEventArgs e)

        #region cmb_SmoothFastPlay_SelectionChanged(object sender, SelectionChangedEventArgs e)
        /// <summary>
        /// 早送り再生の間引き数を変更する度、実行する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmb_SmoothFastPlay_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb == null)
            {
                return;
            }

            try
            {
                // The selected item's text is parsed as the count. Example: with baseline 0,
                // selecting "10" sets the flag, and reselecting "0" clears it. A null selection or
                // non-numeric text throws, and the catch clears the flag.
                string strIndex = ((ComboBoxItem)cmb.SelectedItem).Content.ToString();

                if (!blnSmoothFastPlayFlg
                    && ChgBeforeSmoothFastPlayback != int.Parse(strIndex))
                {
                    //変更前と変更後の値を比較し、判断　変更前 != 変更後
                    blnSmoothFastPlayFlg = true;
                }
                else if (blnSmoothFastPlayFlg
                        && ChgBeforeSmoothFastPlayback == int.Parse(strIndex))
                {
                    //変更前と変更後の値を比較し、判断　変更前 = 変更後
                    blnSmoothFastPlayFlg = false;
                }
            }
            catch (Exception)
            {
                blnSmoothFastPlayFlg = false;
            }
        }
        #endregion //cmb_SmoothFastPlay_SelectionChanged(object sender, SelectionChangedEventArgs e)

        #region chkUseAsDecoder_Click(object sender, RoutedEventArgs e)
        /// <summary>
        /// デコーダとして使用をクリックする度、実行する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkUseAsDecoder_Click(object sender, RoutedEventArgs e)
        {
            // Same toggle logic against ChgBeforeUseAsDecoder.
            if (chkUseAsDecoder.IsChecked == true)
            {
                if (!ChgBeforeUseAsDecoder)
                {
                    //変更前と変更後の値を比較し、判断　変更前 != 変更後
                    blnUseAsDecoderFlg = true;
                }
                else if (blnUseAsDecoderFlg)
                {
                    //変更前と変更後の値を比較し、判断　変更前 = 変更後
                    blnUseAsDecoderFlg = false;
                }
            }
            else
            {
                if (ChgBeforeUseAsDecoder)
                {
                    //変更前と変更後の値を比較し、判断　変更前 != 変更後
                    blnUseAsDecoderFlg = true;
                }
                else if (blnUseAsDecoderFlg)
                {
                    //変更前と変更後の値を比較し、判断　変更前 = 変更後
                    blnUseAsDecoderFlg = false;
                }
            }
        }
        #endregion//chkUseAsDecoder_Click(object sender, RoutedEventArgs e)

        #region chkTransIntervalMode_Click(object sender, RoutedEventArgs e)
        /// <summary>
        /// 転送間引きを行うモードをクリックする度、実行する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkTransIntervalMode_Click(object sender, RoutedEventArgs e)
        {
            // Same toggle logic against ChgBeforeTransIntervalMode.
            if (chkTransIntervalMode.IsChecked == true)
            {
                if (!ChgBeforeTransIntervalMode)
                {
                    //変更前と変更後の値を比較し、判断　変更前 != 変更後
                    blnTransIntervalModeFlg = true;
                }
                else if (blnTransIntervalModeFlg)
                {
                    //変更前と変更後の値を比較し、判断　変更前 = 変更後
                    blnTransIntervalModeFlg = false;
                }
            }
            else
            {
                if (ChgBeforeTransIntervalMode)
                {
                    //変更前と変更後の値を比較し、判断　変更前 != 変更後
                    blnTransIntervalModeFlg = true;
                }
                else if (blnTransIntervalModeFlg)
                {
                    //変更前と変更後の値を比較し、判断　変更前 = 変更後
                    blnTransIntervalModeFlg = false;
                }
            }
        }
        #endregion//chkTransIntervalMode_Click(object sender, RoutedEventArgs e)

        #region cmb_SmoothLiveASR500_SelectionChanged(object sender, SelectionChangedEventArgs e)
        /// <summary>
        /// ASR500ライブストリーミングの滑らかさを変更する度、実行する(ライブ映像の滑らかさ)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmb_SmoothLiveASR500_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb == null)
            {
                return;
            }

            try
            {
                // Parses the smooth-live item text and compares it with ChgBeforeASR500SmoothLive.
                // Parse or null-selection failures clear the flag.
                string strIndex = ((ComboBoxItem)cmb.SelectedItem).Content.ToString();

                if (!blnSmoothLiveFlg
                    && ChgBeforeASR500SmoothLive != int.Parse(strIndex))
                {
                    //変更前と変更後の値を比較し、判断　変更前 != 変更後
                    blnSmoothLiveFlg = true;
                }
                else if (blnSmoothLiveFlg
                        && ChgBeforeASR500SmoothLive == int.Parse(strIndex))
                {
                    //変更前と変更後の値を比較し、判断　変更前 = 変更後
                    blnSmoothLiveFlg = false;
                }
            }
            catch (Exception)
            {
                blnSmoothLiveFlg = false;
            }
        }
        #endregion //cmb_SmoothLiveASR500_SelectionChanged(object sender, SelectionChangedEventArgs e)

        #region cmb_DecBufferNum_SelectionChanged(object sender, SelectionChangedEventArgs e)
        /// <summary>
        /// デコード数を変更する度、実行する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmb_DecBufferNum_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb == null)
            {
                return;
            }

            try
            {
                // Parses the decode-buffer item text against ChgBeforeDecBufferNum, clearing the
                // flag on failure.
                string strIndex = ((ComboBoxItem)cmb.SelectedItem).Content.ToString();

                if (!blnDecBufferNumFlg
                    && ChgBeforeDecBufferNum != int.Parse(strIndex))
                {
                    //変更前と変更後の値を比較し、判断　変更前 != 変更後
                    blnDecBufferNumFlg = true;
                }
                else if (blnDecBufferNumFlg
                        && ChgBeforeDecBufferNum == int.Parse(strIndex))
                {
                    //変更前と変更後の値を比較し、判断　変更前 = 変更後
                    blnDecBufferNumFlg = false;
                }
            }
            catch (Exception)
            {
                blnDecBufferNumFlg = false;
            }
        }
        #endregion //cmb_DecBufferNum_SelectionChanged(object sender, SelectionChangedEventArgs e)

        #region cmb_FisheyeDisplay_SelectionChanged()
        /// <summary>
        /// 歪補正表示を変更する
        /// </summary> 
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmb_FisheyeDisplay_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb == null)
            {
                return;
            }

            // Compares indexes rather than text, matching what opeRegFisheyeDisplay writes.
            // Example: with baseline 0, selecting index 1 sets the flag and selecting index 0
            // clears it.
            if (!m_blnChgFisheyeDisplayFlg
                && m_intChgBeforeFisheyeDisplay != cmb.SelectedIndex)
            {
                //変更前と変更後の値を比較し、判断　変更前 != 変更後
                m_blnChgFisheyeDisplayFlg = true;
            }
            else if (m_blnChgFisheyeDisplayFlg
                    && m_intChgBeforeFisheyeDisplay == cmb.SelectedIndex)
            {
                //変更前と変更後の値を比較し、判断　変更前 = 変更後
                m_blnChgFisheyeDisplayFlg = false;
            }
        }
        #endregion cmb_FisheyeDisplay_SelectionChanged()

        #region  chkFullRangeCorloMode_Click(object sender, RoutedEventArgs e)
        /// <summary>
        /// フルレンジカラーモードをクリックする度、実行する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkFullRangeCorloMode_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cmb = (CheckBox)sender;
            if (cmb == null)
            {
                return;
            }

            // The baseline 1 means on. Checking sets the flag only when the baseline is not 1, and
            // unchecking sets it only when the baseline is 1; otherwise a set flag is cleared.
            if (cmb.IsChecked == true)
            {
                if (ChgBeforeH264ColorRangeMode != 1)
                {
                    //変更前と変更後の値を比較し、判断　変更前 != 変更後
                    _blnChgH264ColorRangeModeFlg = true;
                }
                else if (_blnChgH264ColorRangeModeFlg)
                {
                    //変更前と変更後の値を比較し、判断　変更前 = 変更後
                    _blnChgH264ColorRangeModeFlg = false;
                }
            }
            else
            {
                if (ChgBeforeH264ColorRangeMode == 1)
                {
                    //変更前と変更後の値を比較し、判断　変更前 != 変更後
                    _blnChgH264ColorRangeModeFlg = true;
                }
                else if (_blnChgH264ColorRangeModeFlg)
                {
                    //変更前と変更後の値を比較し、判断　変更前 = 変更後
                    _blnChgH264ColorRangeModeFlg = false;
                }
            }
        }
        #endregion//chkFullRangeCorloMode_Click(object sender, RoutedEventArgs e)


        #region  chkHalftone_Click(object sender, RoutedEventArgs e)
        /// <summary>
        /// ハーフトーンをクリックする度、実行する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkHalftone_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cmb = (CheckBox)sender;
            if (cmb == null)
            {
                return;
            }

            // Same comparison for halftone against ChgBeforeHalftone, the DigitalZoomMode value.
            if (cmb.IsChecked == true)
            {
                if (ChgBeforeHalftone != 1)
                {
                    //変更前と変更後の値を比較し、判断　変更前 != 変更後
                    _blnChgHalftoneFlg = true;
                }
                else if (_blnChgHalftoneFlg)
                {
                    //変更前と変更後の値を比較し、判断　変更前 = 変更後
                    _blnChgHalftoneFlg = false;
                }
            }
            else
            {
                if (ChgBeforeHalftone == 1)
                {
                    //変更前と変更後の値を比較し、判断　変更前 != 変更後
                    _blnChgHalftoneFlg = true;
                }
                else if (_blnChgHalftoneFlg)
                {
                    //変更前と変更後の値を比較し、判断　変更前 = 変更後
                    _blnChgHalftoneFlg = false;
                }
            }
        }
        #endregion//chkHalftone_Click(object sender, RoutedEventArgs e)

        #region RadioButton_Software_Checked(object sender, RoutedEventArgs e)
        /// <summary>
        /// デコード方式のソフトウェアラジオボタンをクリックする度、実行する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButton_Software_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rdBtn = sender as RadioButton;
            if (rdBtn == null)
            {
                return;
            }

            // Unlike the checkbox handlers, this recomputes the flag outright. Software is 0, so
            // the flag is true exactly when the baseline is not 0.
            if (ChgBeforeH264DecodeType != 0)
            {
                //変更前と変更後の値を比較し、判断　変更前 != 変更後
                _blnChgH264DecodeTypeFlg = true;
            }
            else
            {
                //変更前と変更後の値を比較し、判断　変更前 = 変更後
                _blnChgH264DecodeTypeFlg = false;
            }
        }
        #endregion//RadioButton_Software_Checked(object sender, RoutedEventArgs e)

        #region RadioButton_Hardware_Checked(object sender, RoutedEventArgs e)
        /// <summary>
        /// デコード方式のハードウェアラジオボタンをクリックする度、実行する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButton_Hardware_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rdBtn = sender as RadioButton;
            if (rdBtn == null)
            {
                return;
            }

            // Hardware is 1, so the flag is true exactly when the baseline is not 1. Only the
            // newly checked radio raises Checked, so this handler alone decides the flag after a
            // switch.
            if (ChgBeforeH264DecodeType != 1)
            {
                //変更前と変更後の値を比較し、判断　変更前 != 変更後
                _blnChgH264DecodeTypeFlg = true;
            }
            else
            {
                //変更前と変更後の値を比較し、判断　変更前 = 変更後
                _blnChgH264DecodeTypeFlg = false;
            }
        }
        #endregion//RadioButton_Hardware_Checked(object sender, RoutedEventArgs e)

        #region Button_Check_Click(object sender, RoutedEventArgs e)
        /// <summary>
        /// 「動作確認」ボタンをクリックする度、実行する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Check_Click(object sender, RoutedEventArgs e)
        {
            // Any exception, from parsing a threshold, the WMI query or the UserPsapi call, is
            // caught below and only traced. No dialog appears and the radios stay as they were.
            try
            {
                bool err = false;
                bool errOSVersionNG = false;
                bool errSystemTypeNG = false;
                bool errTotalVisibleMemorySizeNG = false;
                bool errPsapiQsvNG = false;
                // Thresholds are read from the Performance key, with the literal strings as
                // fallbacks. This local ClsRegAccess hides the field of the same name inside this
                // method.
                ClsRegAccess lRegAccess = new ClsRegAccess();

                // 最低必要OSバージョン
                string minOSVersion = lRegAccess.getRegData(
                        "SOFTWARE\\Lorvolin\\ASM970\\Performance",
                        "QSVMinOSVersion",
                        "6.3.9600");
                // 最低必要物理メモリ容量
                string minTotalVisibleMemorySize = lRegAccess.getRegData(
                        "SOFTWARE\\Lorvolin\\ASM970\\Performance",
                        "QSVMinTotalVisibleMemory",
                        "8000000000");

                // QSV使用条件判定のための、 OSバージョン取得
                GetOSVersion();
                // OSバージョンの比較結果
                //   比較結果により、方式を選択できるか判断する
                if (CheckOSVersion(minOSVersion) <= 0)
                {
                    // CheckOSVersion returns 0 when the required version is higher than the OS and
                    // -1 for a threshold that is not three parts; both fail. 1 (equal) and 2 (OS
                    // newer) pass.
                    err = true;
                    errOSVersionNG = true;
                }

                // プロセッサの種類取得
                if (!Environment.Is64BitOperatingSystem)
                {
                    // A 32-bit operating system fails this condition whatever the other checks
                    // give.
                    err = true;
                    errSystemTypeNG = true;
                }

                // QSV使用条件判定のための、 物理メモリ容量取得
                GetTotalVisibleMemorySize();
                // 物理メモリ容量の比較結果
                //   比較結果により、方式を選択できるか判断する
                if (CheckTotalVisibleMemorySize(minTotalVisibleMemorySize) <= 0)
                {
                    // Memory passes when the physical total is at least the threshold. Example:
                    // 8,589,934,592 bytes against 8000000000 returns 2 and passes; a smaller total
                    // returns 0 and fails.
                    err = true;
                    errTotalVisibleMemorySizeNG = true;
                }

                // PSAPIサービスの QSV使用条件判定
                if (CheckPsapiQSVAvailability() < 0)
                {
                    // Only a negative UserPsapi result fails; zero or any positive result passes.
                    err = true;
                    errPsapiQsvNG = true;
                }

                // 確認結果表示：デコード方式を一時的に任意で選択
                string msg = string.Empty;
                // All four conditions run before this point, so the message can list every
                // failure, each after a blank line, below the common heading resource.
                if (err)
                {
                    msg = CALRIVEX.control.GUI.Setup.Properties.Resources.msg3184;
                    msg += "\n";
                    if (errOSVersionNG)
                    {
                        msg += "\n";
                        msg += CALRIVEX.control.GUI.Setup.Properties.Resources.msg3185;
                    }
                    if (errSystemTypeNG)
                    {
                        msg += "\n";
                        msg += CALRIVEX.control.GUI.Setup.Properties.Resources.msg3186;
                    }
                    if (errTotalVisibleMemorySizeNG)
                    {
                        msg += "\n";
                        msg += CALRIVEX.control.GUI.Setup.Properties.Resources.msg3187;
                    }
                    if (errPsapiQsvNG)
                    {
                        msg += "\n";
                        msg += CALRIVEX.control.GUI.Setup.Properties.Resources.msg3188;
                    }
                    // Checking the software radio raises its Checked handler, which sets the
                    // decode-type flag if the baseline was hardware. The choice reaches the
                    // registry only on a later submit.
                    RadioButton_Software.IsChecked = true;
                }
                else
                {
                    msg = CALRIVEX.control.GUI.Setup.Properties.Resources.msg3183;
                    // Checking the hardware radio likewise flags a change when the baseline was
                    // software; nothing is written until submit.
                    RadioButton_Hardware.IsChecked = true;
                }
                // The dialog is modal; ShowDialog returns only after the user closes it.
                msgDialog dlg = new msgDialog(iconSelect.Information, null, CALRIVEX.control.GUI.Setup.Properties.Resources.msg3189, null, msg);
                dlg.ShowDialog();
            }
            catch (Exception ex)
            {
                // The exception text is written to trace output with the method name as prefix.
                Trace.WriteLine("ASM970.control.GUI.Setup.UsrMonitorCtrl.Button_Check_Click  [" + ex.ToString() + "]");
            }

        }
        #endregion//Button_Check_Click(object sender, RoutedEventArgs e)

        #region CheckOSVersion(string osVersion)
        /// <summary>
        /// OSバージョンの比較結果
        /// </summary>
        /// <param name="osVersion">比較対象のOSバージョン</param>
        /// <returns>0：比較対象の方が高い 1：同じ 2：比較対象の方が低い -1：上記以外の場合</returns>
        public int CheckOSVersion(string osVersion)
        {
            // Splits the threshold on dots, and only exactly three parts are accepted; anything
            // else returns -1. A non-numeric part makes int.Parse throw, which Button_Check_Click
            // catches.
            string[] arrayOSVersion = osVersion.Split('.');
            int[] arrayOSVersionResult = new int[3];

            if (arrayOSVersion.Length == 3)
            {
                int i = 0;
                foreach (string os in arrayOSVersion)
                {
                    arrayOSVersionResult[i++] = int.Parse(os);
                    if (i >= 3)
                    {
                        break;
                    }
                }
            }
            else
            {
                //レジストリ値が無効
                return -1;
            }

            // Compares major, minor and build in order, and the first differing part decides.
            // Example: threshold 6.3.9600 against OS 10.0.x returns 2 at once, since 6 < 10.
            for (int ii = 0; ii < 3; ii++)
            {

                if (arrayOSVersionResult[ii] > _osVersion[ii])
                {
                    return 0;
                }
                else if (arrayOSVersionResult[ii] == _osVersion[ii])
                {
                    // Only equality in the last part returns 1. An earlier equal part just moves
                    // on to the next one.
                    if (ii == 3 - 1)
                    {
                        return 1;
                    }
                }
                else if (arrayOSVersionResult[ii] < _osVersion[ii])
                {
                    return 2;
                }
            }

            //もしも上記の条件でひっかからなかった場合 -1を返す
            return -1;
        }
        #endregion//CheckOSVersion(string osVersion)

        #region GetOSVersion()
        /// <summary>
        /// OSバージョン取得
        /// </summary>
        /// <remarks >
        /// 引数：なし
        /// 戻値：なし（クラス変数へ格納）
        /// </remarks>
        private void GetOSVersion()
        {
            // Starts from zeros, which remain when no instance reports a version or the version is
            // not exactly three parts.
            int[] arrayOSVersion = new int[3];

            // Queries the WMI Win32_OperatingSystem class. The class and the instance collection
            // are disposed in the finally block even when parsing throws.
            ManagementClass cls = new ManagementClass("Win32_OperatingSystem");
            ManagementObjectCollection instances = cls.GetInstances();

            try
            {
                // This four-part placeholder fails the length check below, so with no Version
                // property the result stays all zero.
                string[] tempOSVersion = new string[] { "0", "0", "0", "0" };

                // If several instances report a version, the last one read wins.
                foreach (ManagementObject server in instances)
                {
                    if (server["Version"] != null)
                    {
                        tempOSVersion = server["Version"].ToString().Split('.');
                    }
                }

                // A version such as 10.0.19045 splits into three parts and is parsed; any other
                // part count skips parsing.
                if (tempOSVersion.Length == 3)
                {
                    int i = 0;
                    foreach (string os in tempOSVersion)
                    {
                        arrayOSVersion[i++] = int.Parse(os);
                        if (i >= 3)
                        {
                            break;
                        }
                    }
                }

                // Replaces the whole array, so CheckOSVersion always compares against the latest
                // query.
                _osVersion = arrayOSVersion;
            }
            finally
            {
                // Disposed in reverse order of creation.
                instances.Dispose();
                cls.Dispose();
            }
        }
        #endregion//GetOSVersion()

        #region CheckTotalVisibleMemorySize(string totalVisibleMemorySize)
        /// <summary>
        /// 物理メモリ容量の比較結果
        /// </summary>
        /// <param name="totalVisibleMemorySize">比較対象の物理メモリ容量</param>
        /// <returns>0：比較対象の方が高い 1：物理メモリの容量が同じ 2：比較対象の方が低い -1：上記以外の場合</returns>
        public int CheckTotalVisibleMemorySize(string totalVisibleMemorySize)
        {
            // ulong.Parse throws for text that is not a non-negative integer. Example: threshold
            // 8000000000 against a stored 4,294,967,296 returns 0, which the caller treats as
            // failure.
            ulong ulonginput = ulong.Parse(totalVisibleMemorySize);

            if (ulonginput > this._totalVisibleMemorySize)
                return 0;
            else if (ulonginput == this._totalVisibleMemorySize)
                return 1;
            else if (ulonginput < this._totalVisibleMemorySize)
                return 2;

            //もしも上記の条件でひっかからなかった場合 -1を返す
            return -1;
        }
        #endregion//CheckTotalVisibleMemorySize(string totalVisibleMemorySize)

        #region GetTotalVisibleMemorySize()
        /// <summary>
        /// 物理メモリ容量取得
        /// </summary>
        /// <remarks >
        /// 引数：なし
        /// 戻値：なし（クラス変数へ格納）
        /// </remarks>
        private void GetTotalVisibleMemorySize()
        {
            // ComputerInfo.TotalPhysicalMemory reports installed physical memory in bytes, so the
            // registry threshold is compared as a byte count.
            Microsoft.VisualBasic.Devices.ComputerInfo ci = new Microsoft.VisualBasic.Devices.ComputerInfo();

            //クラス内変数へ取得した値を格納
            _totalVisibleMemorySize = ci.TotalPhysicalMemory;
        }
        #endregion//GetTotalVisibleMemorySize()

        #region CheckPsapiQSVAvailability()
        /// <summary>
        /// PSAPIサービスを利用したQuick Sync Video機能の動作確認を行います
        /// </summary>
        /// <returns>PSAPIの問い合わせ結果</returns>
        public int CheckPsapiQSVAvailability()
        {
            // The UserPsapi object is disposed by the using block right after its result is read.
            // The query runs with argument 1, and QueryFunctionRet is returned unchanged for the
            // caller to test against zero.
            int ret = -1;
            using (UserPsapi psapi = new UserPsapi())
            {
                psapi.QueryFunction(1);
                ret = psapi.QueryFunctionRet;
            }

            return ret;
        }
        #endregion//CheckPsapiQSVAvailability()

        #endregion
    }
}
