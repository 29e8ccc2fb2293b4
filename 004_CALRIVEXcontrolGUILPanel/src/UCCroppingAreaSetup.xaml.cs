/*
 * Drives a camera-image cropping editor. The user picks one of five crop layouts (four five-way
 * variants and one single crop) or none. The control keeps a per-camera ClsCroppingInfo, held in a
 * dictionary the owner supplies, in step with the frames drawn on the embedded mon_Cropping view.
 * A button click updates the stored info, SetMonCropping redraws the frames from it, and
 * OnNotifyCroppingSetting tells the owner to save; frame edits in the view flow the other way,
 * through GetMonCropping, before the same notification. CroppingInfos must be assigned before any
 * load, click or frame event, because every lookup calls ContainsKey on it; ClsCroppingFunc adds
 * static checks on camera model and minimum resolution.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CALRIVEX.Lib.RemoteTransObject;
using CALRIVEX.Lib.Common;
using System.Diagnostics;
using System.Linq;

namespace CALRIVEX.control.GUI.LPanel {
    /// <summary>
    /// Interaction logic for UCCroppingAreaSetup.xaml
    /// </summary>
    public partial class UCCroppingAreaSetup : UserControl {

        #region フィールド
        /// <summary>
        /// Sent as monitorID when an image is requested; it plays no part in finding the crop info.
        /// </summary>
        private string _MonitorLID = string.Empty;
        /// <summary>
        /// Joined with _CameraCH by a single space to form the _CroppingInfos key, and copied into
        /// every save notification, so changing either one switches which stored entry the control
        /// reads and edits.
        /// </summary>
        private string _CameraIPA = string.Empty;
        private string _CameraCH = string.Empty;
        /// <summary>
        /// The current selection shown by the button borders; it is written only through the
        /// CroppingMode property, so the borders and tooltips are redrawn each time it changes.
        /// </summary>
        private CroppingModeValue _CroppingMode;
        /// <summary>
        /// Supplied by the owner and kept by reference. The control reads entries, adds missing
        /// ones and changes them in place, so the owner's dictionary holds every edit without any
        /// copy back.
        /// </summary>
        private Dictionary<string, ClsCroppingInfo> _CroppingInfos;
        /// <summary>
        /// Starts as a fresh instance so AddSelectedCroppingInfo can read DefaultWidth even if the
        /// owner never assigns CroppingCommonInfo.
        /// </summary>
        private ClsCroppingCommonSettingBase _CroppingCommonInfo = new ClsCroppingCommonSettingBase();
        #endregion

        #region イベント
        /// <summary>
        /// Raised by UpdateImage to ask the owner for a camera image for MonitorLID; the image
        /// itself reaches the view separately through SetImage.
        /// </summary>
        public event EventHandler<RequireImageEventArgs> OnRequireImage;
        /// <summary>
        /// Raised after a mode change and after a frame edit, always with save target All. The
        /// payload names only the camera; the new values are already in the shared dictionary
        /// entry.
        /// </summary>
        public event EventHandler<CroppingSettingEventArgs> OnNotifyCroppingSetting;
        #endregion

        #region 初期化
        public UCCroppingAreaSetup() {
            InitializeComponent();
            // These subscriptions link the view's two signals: a frame edit by the user is read
            // back and announced, and a redraw request from the view rebuilds every frame from the
            // stored info.
            this.mon_Cropping.CropAreaChagned += new EventHandler<EventArgs>(MonCropping_CropAreaChagned);
            this.mon_Cropping.RequireSetCrop += new EventHandler<EventArgs>(MonCropping_RequireSetCrop);
        }
        #endregion

        #region プロパティ
        /// <summary> モニタID </summary>
        public string MonitorLID {
            get { return _MonitorLID; }
            set { _MonitorLID = value; }
        }
        /// <summary> カメラのIPAddress </summary>
        public string CameraIPA {
            get { return _CameraIPA; }
            set { _CameraIPA = value; }
        }
        /// <summary> カメラのチャンネル </summary>
        public string CameraCH {
            get { return _CameraCH; }
            set { _CameraCH = value; }
        }
        /// <summary> くり抜きモード </summary>
        public CroppingModeValue CroppingMode {
            get { return _CroppingMode; }
            set {
                _CroppingMode = value;
                // The setter refreshes borders and tooltips even when the value is unchanged, so
                // SetMonCropping can assign the mode freely to bring the buttons in line with the
                // stored info.
                ChangeCroppingModeSelectBorder();
            }
        }
        /// <summary> くり抜き情報リスト </summary>
        public Dictionary<string, ClsCroppingInfo> CroppingInfos {
            set {
                // There is no getter. The reference is stored as is, so both lookups and newly
                // created entries go straight into the caller's dictionary.
                _CroppingInfos = value;
            }
        }
        /// <summary> ASMのPTZ SettingsMenuの共通設定 </summary>
        public ClsCroppingCommonSettingBase CroppingCommonInfo {
            set {
                // Also passed to the view so the control and the view work from the same common
                // settings object.
                _CroppingCommonInfo = value;
                // くり抜き編集エリアにも共通設定を渡す
                this.mon_Cropping.CroppingCommonInfo = value;
            }
        }

        #endregion

        #region メソッド
        /// <summary>
        /// イメージ再取得を依頼
        /// </summary>
        public void UpdateImage() {
            RequireImageEventArgs eventArgs = new RequireImageEventArgs {
                monitorID = this.MonitorLID,
                mode = 0
            };
            // Without a listener this call does nothing and no image arrives.
            if (this.OnRequireImage != null) {
                this.OnRequireImage(this, eventArgs);
            }
        }
        /// <summary>
        /// カメラ画像設定
        /// </summary>
		/// <param name="buf">カメラ画像(バイト配列)</param>
        public void SetImage(byte[] buf) {
            // Mode buttons and SetMonCropping both check the view's IsImageExist before they touch
            // crop frames.
            this.mon_Cropping.SetImage(buf);
        }
        #endregion
        #region イベント処理
        /// <summary>
        /// 描画時イベント
        /// </summary>
        /// <param name="sender">発生源オブジェクト</param>
        /// <param name="e">引数</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            // On load the frames and the highlighted button are rebuilt from the stored info. If
            // the view already reports an image and no entry exists for the camera key, a default
            // entry is created at this point.
            SetMonCropping();
        }
        #region 設定変更
        /// <summary>
        /// くり抜き画像5A
        /// </summary>
        /// <param name="sender">発生元オブジェクト</param>
        /// <param name="e">引数</param>
        private void btn_Cropping5A_Click(object sender, RoutedEventArgs e) {
            // With no image the click is ignored, so a mode cannot be chosen before frames can be
            // drawn.
            if (this.mon_Cropping.IsImageExist == false) return;

            // Clicking the button of the current mode toggles back to None. For example, with 5A
            // selected a click on 5A gives None, and a click on 5B gives 5B.
            if (this.CroppingMode != CroppingModeValue.Cropping5A) {
                this.CroppingMode = CroppingModeValue.Cropping5A;
            }
            else {
                this.CroppingMode = CroppingModeValue.None;
            }

            // くり抜き設定が変更された
            CroppingModeChanged();
        }
        /// <summary>
        /// くり抜き画像5B
        /// </summary>
        /// <param name="sender">発生元オブジェクト</param>
        /// <param name="e">引数</param>
        private void btn_Cropping5B_Click(object sender, RoutedEventArgs e) {
            // Same toggle rule as the 5A button, for 5B.
            if (this.mon_Cropping.IsImageExist == false) return;

            if (this.CroppingMode != CroppingModeValue.Cropping5B) {
                this.CroppingMode = CroppingModeValue.Cropping5B;
            }
            else {
                this.CroppingMode = CroppingModeValue.None;
            }

            // くり抜き設定が変更された
            CroppingModeChanged();
        }
        /// <summary>
        /// くり抜き画像5C
        /// </summary>
        /// <param name="sender">発生元オブジェクト</param>
        /// <param name="e">引数</param>
        private void btn_Cropping5C_Click(object sender, RoutedEventArgs e) {
            // Same toggle rule, for 5C.
            if (this.mon_Cropping.IsImageExist == false) return;

            if (this.CroppingMode != CroppingModeValue.Cropping5C) {
                this.CroppingMode = CroppingModeValue.Cropping5C;
            }
            else {
                this.CroppingMode = CroppingModeValue.None;
            }

            // くり抜き設定が変更された
            CroppingModeChanged();
        }
        /// <summary>
        /// くり抜き画像5D
        /// </summary>
        /// <param name="sender">発生元オブジェクト</param>
        /// <param name="e">引数</param>
        private void btn_Cropping5D_Click(object sender, RoutedEventArgs e) {
            // Same toggle rule, for 5D.
            if (this.mon_Cropping.IsImageExist == false) return;

            if (this.CroppingMode != CroppingModeValue.Cropping5D) {
                this.CroppingMode = CroppingModeValue.Cropping5D;
            }
            else {
                this.CroppingMode = CroppingModeValue.None;
            }

            // くり抜き設定が変更された
            CroppingModeChanged();
        }
        /// <summary>
        /// くり抜き画像1
        /// </summary>
        /// <param name="sender">発生元オブジェクト</param>
        /// <param name="e">引数</param>
        private void btn_Cropping1_Click(object sender, RoutedEventArgs e) {
            // Same toggle rule, for the single crop mode.
            if (this.mon_Cropping.IsImageExist == false) return;

            if (this.CroppingMode != CroppingModeValue.Cropping1) {
                this.CroppingMode = CroppingModeValue.Cropping1;
            }
            else {
                this.CroppingMode = CroppingModeValue.None;
            }

            // くり抜き設定が変更された
            CroppingModeChanged();
        }
        #endregion
        #region モニター部分
        /// <summary>
        /// くり抜きエリア変更通知
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void MonCropping_CropAreaChagned(object sender, EventArgs e) {

            // くり抜き設定を調べる
            GetMonCropping();

            //イベント通知
            if (OnNotifyCroppingSetting != null) {

                // Frame geometry edits use target All, the same target as mode changes.
                CroppingSettingEventArgs eventArg = new CroppingSettingEventArgs();
                eventArg.IPA = this.CameraIPA;
                eventArg.CH = this.CameraCH;
                eventArg.Target = ClsCroppingSettings.SaveTargetType.All;
                this.OnNotifyCroppingSetting(this, eventArg);
            }
        }
        /// <summary>
        /// くり抜き枠の設定依頼
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void MonCropping_RequireSetCrop(object sender, EventArgs e) {

            // くり抜き枠を設定する
            SetMonCropping();
        }
        #endregion
        #endregion

        #region 内部メソッド
        /// <summary>
        /// 表示切替時のボタンの枠の表示変更
        /// </summary>
        private void ChangeCroppingModeSelectBorder() {
            // Each of the five buttons is checked on its own, so only the button matching the mode
            // gets the orange border and the selected tooltip suffix; with None all five borders
            // are cleared. The single-crop button uses msg1221 as its tooltip prefix and the four
            // five-way buttons use msg1220.
            if (this.CroppingMode == CroppingModeValue.Cropping1) {
                this.bdr_SelCropping1.BorderBrush = Brushes.Orange;
                this.btn_Cropping1.ToolTip = Properties.Resources.msg1221 + " " + Properties.Resources.msg1223;
            }
            else {
                this.bdr_SelCropping1.BorderBrush = null;
                this.btn_Cropping1.ToolTip = Properties.Resources.msg1221 + " " + Properties.Resources.msg1224;
            }

            if (this.CroppingMode == CroppingModeValue.Cropping5A) {
                this.bdr_SelCropping5A.BorderBrush = Brushes.Orange;
                this.btn_Cropping5A.ToolTip = Properties.Resources.msg1220 + " " + Properties.Resources.msg1223;
            }
            else {
                this.bdr_SelCropping5A.BorderBrush = null;
                this.btn_Cropping5A.ToolTip = Properties.Resources.msg1220 + " " + Properties.Resources.msg1224;
            }

            if (this.CroppingMode == CroppingModeValue.Cropping5B) {
                this.bdr_SelCropping5B.BorderBrush = Brushes.Orange;
                this.btn_Cropping5B.ToolTip = Properties.Resources.msg1220 + " " + Properties.Resources.msg1223;
            }
            else {
                this.bdr_SelCropping5B.BorderBrush = null;
                this.btn_Cropping5B.ToolTip = Properties.Resources.msg1220 + " " + Properties.Resources.msg1224;
            }

            if (this.CroppingMode == CroppingModeValue.Cropping5C) {
                this.bdr_SelCropping5C.BorderBrush = Brushes.Orange;
                this.btn_Cropping5C.ToolTip = Properties.Resources.msg1220 + " " + Properties.Resources.msg1223;
            }
            else {
                this.bdr_SelCropping5C.BorderBrush = null;
                this.btn_Cropping5C.ToolTip = Properties.Resources.msg1220 + " " + Properties.Resources.msg1224;
            }

            if (this.CroppingMode == CroppingModeValue.Cropping5D) {
                this.bdr_SelCropping5D.BorderBrush = Brushes.Orange;
                this.btn_Cropping5D.ToolTip = Properties.Resources.msg1220 + " " + Properties.Resources.msg1223;
            }
            else {
                this.bdr_SelCropping5D.BorderBrush = null;
                this.btn_Cropping5D.ToolTip = Properties.Resources.msg1220 + " " + Properties.Resources.msg1224;
            }
        }
        /// <summary>
        /// くり抜きエリア設定変更時の処理
        /// </summary>
        private void CroppingModeChanged() {
            // Fetching may create a default entry, so the first mode change for a new camera key
            // also seeds the dictionary.
            ClsCroppingInfo cropping = GetSelectedCroppingInfo();
            if (cropping != null) {
                // 5分割くり抜き設定を生成またはくり抜きモードを変更した
                switch(this.CroppingMode) {
                    case CroppingModeValue.Cropping5A:
                        cropping.CropFlag = true;
                        cropping.CropMode = (int)ClsCroppingInfo.CropModeType.Cropping5A;
                        break;
                    case CroppingModeValue.Cropping5B:
                        cropping.CropFlag = true;
                        cropping.CropMode = (int)ClsCroppingInfo.CropModeType.Cropping5B;
                        break;
                    case CroppingModeValue.Cropping5C:
                        cropping.CropFlag = true;
                        cropping.CropMode = (int)ClsCroppingInfo.CropModeType.Cropping5C;
                        break;
                    case CroppingModeValue.Cropping5D:
                        cropping.CropFlag = true;
                        cropping.CropMode = (int)ClsCroppingInfo.CropModeType.Cropping5D;
                        break;
                    case CroppingModeValue.Cropping1:
                        cropping.CropFlag = true;
                        cropping.CropMode = (int)ClsCroppingInfo.CropModeType.Cropping1;
                        break;
                    case CroppingModeValue.None:
                        // None clears only CropFlag and leaves CropMode as it was. The stored mode
                        // value and each mode's rectangles are kept until another mode is chosen.
                        cropping.CropFlag = false;
                        break;
                }
                // 描画をくり抜き設定に合せる
                SetMonCropping();

                // 保存設定変更を通知
                if (this.OnNotifyCroppingSetting != null) {
                    // The notification is raised after the redraw, when the dictionary entry
                    // already holds the new flag and mode.
                    CroppingSettingEventArgs eventArg = new CroppingSettingEventArgs();
                    eventArg.IPA = this.CameraIPA;
                    eventArg.CH = this.CameraCH;
                    eventArg.Target = ClsCroppingSettings.SaveTargetType.All;
                    this.OnNotifyCroppingSetting(this, eventArg);
                }
            }
        }
        /// <summary>
        /// くり抜き設定を枠に反映
        /// </summary>
        public void SetMonCropping() {

            // Any exception is written to Trace and swallowed, so a failure part-way through can
            // leave some frames updated and others not.
            try {
                // Adorner削除
                this.mon_Cropping.ClearSelectedObjectAdorner();

                // カメラ画像が存在しなければくり抜き設定しない
                if (this.mon_Cropping.IsImageExist == true) {
                    // The mode is derived again from CropFlag and CropMode instead of being taken
                    // from the buttons, so after a load or a request from the view the highlighted
                    // button matches the stored info.
                    ClsCroppingInfo cropping = GetSelectedCroppingInfo();
                    if (cropping != null) {
                        // くり抜き設定を設定する
                        if ((cropping.CropFlag == true) && (cropping.CropMode == (int)ClsCroppingInfo.CropModeType.Cropping5A)) {
                            this.CroppingMode = CroppingModeValue.Cropping5A;
                        }
                        else if ((cropping.CropFlag == true) && (cropping.CropMode == (int)ClsCroppingInfo.CropModeType.Cropping5B)) {
                            this.CroppingMode = CroppingModeValue.Cropping5B;
                        }
                        else if ((cropping.CropFlag == true) && (cropping.CropMode == (int)ClsCroppingInfo.CropModeType.Cropping5C)) {
                            this.CroppingMode = CroppingModeValue.Cropping5C;
                        }
                        else if ((cropping.CropFlag == true) && (cropping.CropMode == (int)ClsCroppingInfo.CropModeType.Cropping5D)) {
                            this.CroppingMode = CroppingModeValue.Cropping5D;
                        }
                        else if ((cropping.CropFlag == true) && (cropping.CropMode == (int)ClsCroppingInfo.CropModeType.Cropping1)) {
                            this.CroppingMode = CroppingModeValue.Cropping1;
                        }
                        else {
                            // Reached when CropFlag is false, or when it is true but CropMode
                            // matches none of the five types.
                            this.CroppingMode = CroppingModeValue.None;
                        }

                        // モニタにくり抜き情報を追加する
                        if (cropping.CropFlag == true) {
                            // Five crop rectangles and five display layouts, one of each per frame
                            // slot of the chosen mode.
                            ClsCroppingBaseInfo id1;
                            ClsCroppingBaseInfo id2;
                            ClsCroppingBaseInfo id3;
                            ClsCroppingBaseInfo id4;
                            ClsCroppingBaseInfo id5;

                            ClsCroppingBaseInfo layout_id1;
                            ClsCroppingBaseInfo layout_id2;
                            ClsCroppingBaseInfo layout_id3;
                            ClsCroppingBaseInfo layout_id4;
                            ClsCroppingBaseInfo layout_id5;
 
                            // Each mode has its own set of five rectangles and five layouts, so
                            // the geometry edited under one mode never changes another mode's
                            // frames.
                            if (cropping.CropMode == (int)ClsCroppingInfo.CropModeType.Cropping5A) {
                                id1 = cropping.Crop5A_ID1;
                                id2 = cropping.Crop5A_ID2;
                                id3 = cropping.Crop5A_ID3;
                                id4 = cropping.Crop5A_ID4;
                                id5 = cropping.Crop5A_ID5;

                                layout_id1 = cropping.Layout5A_ID1;
                                layout_id2 = cropping.Layout5A_ID2;
                                layout_id3 = cropping.Layout5A_ID3;
                                layout_id4 = cropping.Layout5A_ID4;
                                layout_id5 = cropping.Layout5A_ID5;
                            }
                            else if (cropping.CropMode == (int)ClsCroppingInfo.CropModeType.Cropping5B) {
                                id1 = cropping.Crop5B_ID1;
                                id2 = cropping.Crop5B_ID2;
                                id3 = cropping.Crop5B_ID3;
                                id4 = cropping.Crop5B_ID4;
                                id5 = cropping.Crop5B_ID5;

                                layout_id1 = cropping.Layout5B_ID1;
                                layout_id2 = cropping.Layout5B_ID2;
                                layout_id3 = cropping.Layout5B_ID3;
                                layout_id4 = cropping.Layout5B_ID4;
                                layout_id5 = cropping.Layout5B_ID5;
                            }
                            else if (cropping.CropMode == (int)ClsCroppingInfo.CropModeType.Cropping5C) {
                                id1 = cropping.Crop5C_ID1;
                                id2 = cropping.Crop5C_ID2;
                                id3 = cropping.Crop5C_ID3;
                                id4 = cropping.Crop5C_ID4;
                                id5 = cropping.Crop5C_ID5;

                                layout_id1 = cropping.Layout5C_ID1;
                                layout_id2 = cropping.Layout5C_ID2;
                                layout_id3 = cropping.Layout5C_ID3;
                                layout_id4 = cropping.Layout5C_ID4;
                                layout_id5 = cropping.Layout5C_ID5;
                            }
                            else if (cropping.CropMode == (int)ClsCroppingInfo.CropModeType.Cropping5D) {
                                id1 = cropping.Crop5D_ID1;
                                id2 = cropping.Crop5D_ID2;
                                id3 = cropping.Crop5D_ID3;
                                id4 = cropping.Crop5D_ID4;
                                id5 = cropping.Crop5D_ID5;

                                layout_id1 = cropping.Layout5D_ID1;
                                layout_id2 = cropping.Layout5D_ID2;
                                layout_id3 = cropping.Layout5D_ID3;
                                layout_id4 = cropping.Layout5D_ID4;
                                layout_id5 = cropping.Layout5D_ID5;
                            }
                            else {
                                // Any flagged CropMode other than 5A to 5D lands here and uses the
                                // single-crop set.
                                id1 = cropping.Crop1_ID1;
                                id2 = cropping.Crop1_ID2;
                                id3 = cropping.Crop1_ID3;
                                id4 = cropping.Crop1_ID4;
                                id5 = cropping.Crop1_ID5;

                                layout_id1 = cropping.Layout1_ID1;
                                layout_id2 = cropping.Layout1_ID2;
                                layout_id3 = cropping.Layout1_ID3;
                                layout_id4 = cropping.Layout1_ID4;
                                layout_id5 = cropping.Layout1_ID5;
                            }

                            // A null rectangle hides that slot. Slot numbers 1 to 5 follow the ID
                            // suffix of the rectangle and layout.
                            if (id1 != null) {
                                // 枠が未設定の場合デフォルトの枠を設定
                                if (layout_id1 == null) {
                                    // A missing layout is replaced by a default built from the
                                    // mode, slot number and the rectangle's base size. The result
                                    // lives only in this local variable and is used for this draw.
                                    layout_id1 = new ClsCroppingBaseInfo();
                                    layout_id1 = cropping.CroppingInfoInitialize_Layout((ClsCroppingInfo.CropModeType)cropping.CropMode, 1, layout_id1, id1.BaseWidth, id1.BaseHeight);
                                }
                                // くり抜き設定があれば枠を表示する
                                this.mon_Cropping.SetCrop(1, true, id1.X, id1.Y, id1.Width, id1.Height, id1.BaseWidth, id1.BaseHeight, layout_id1.Width, layout_id1.Height);
                            }
                            else {
                                // Passing false with all-zero geometry hides slot 1.
                                this.mon_Cropping.SetCrop(1, false, 0, 0, 0, 0, 0, 0, 0, 0);
                            }
                            // Slots 2 to 5 repeat slot 1's handling with their own rectangle,
                            // layout and slot number.
                            if (id2 != null) {
                                // 枠が未設定の場合デフォルトの枠を設定
                                if (layout_id2 == null) {
                                    layout_id2 = new ClsCroppingBaseInfo();
                                    layout_id2 = cropping.CroppingInfoInitialize_Layout((ClsCroppingInfo.CropModeType)cropping.CropMode, 2, layout_id2, id2.BaseWidth, id2.BaseHeight);
                                }
                                // くり抜き設定があれば枠を表示する
                                this.mon_Cropping.SetCrop(2, true, id2.X, id2.Y, id2.Width, id2.Height, id2.BaseWidth, id2.BaseHeight, layout_id2.Width, layout_id2.Height);
                            }
                            else {
                                this.mon_Cropping.SetCrop(2, false, 0, 0, 0, 0, 0, 0, 0, 0);
                            }
                            if (id3 != null) {
                                // 枠が未設定の場合デフォルトの枠を設定
                                if (layout_id3 == null) {
                                    layout_id3 = new ClsCroppingBaseInfo();
                                    layout_id3 = cropping.CroppingInfoInitialize_Layout((ClsCroppingInfo.CropModeType)cropping.CropMode, 3, layout_id3, id3.BaseWidth, id3.BaseHeight);
                                }
                                // くり抜き設定があれば枠を表示する
                                this.mon_Cropping.SetCrop(3, true, id3.X, id3.Y, id3.Width, id3.Height, id3.BaseWidth, id3.BaseHeight, layout_id3.Width, layout_id3.Height);
                            }
                            else {
                                this.mon_Cropping.SetCrop(3, false, 0, 0, 0, 0, 0, 0, 0, 0);
                            }
                            if (id4 != null) {
                                // 枠が未設定の場合デフォルトの枠を設定
                                if (layout_id4 == null) {
                                    layout_id4 = new ClsCroppingBaseInfo();
                                    layout_id4 = cropping.CroppingInfoInitialize_Layout((ClsCroppingInfo.CropModeType)cropping.CropMode, 4, layout_id4, id4.BaseWidth, id4.BaseHeight);
                                }
                                // くり抜き設定があれば枠を表示する
                                this.mon_Cropping.SetCrop(4, true, id4.X, id4.Y, id4.Width, id4.Height, id4.BaseWidth, id4.BaseHeight, layout_id4.Width, layout_id4.Height);
                            }
                            else {
                                this.mon_Cropping.SetCrop(4, false, 0, 0, 0, 0, 0, 0, 0, 0);
                            }
                            if (id5 != null) {
                                // 枠が未設定の場合デフォルトの枠を設定
                                if (layout_id5 == null) {
                                    layout_id5 = new ClsCroppingBaseInfo();
                                    layout_id5 = cropping.CroppingInfoInitialize_Layout((ClsCroppingInfo.CropModeType)cropping.CropMode, 5, layout_id5, id5.BaseWidth, id5.BaseHeight);
                                }
                                // くり抜き設定があれば枠を表示する
                                this.mon_Cropping.SetCrop(5, true, id5.X, id5.Y, id5.Width, id5.Height, id5.BaseWidth, id5.BaseHeight, layout_id5.Width, layout_id5.Height);
                            }
                            else {
                                // After slot 5 the method returns, so the hide-all block below is
                                // skipped whenever a flagged entry has been drawn.
                                this.mon_Cropping.SetCrop(5, false, 0, 0, 0, 0, 0, 0, 0, 0);
                            }
                            // くり抜き設定が存在した場合はここで終了
                            return;
                        }
                    }
                }
                // カメラ画像が存在しないか、くり抜き設定が無い場合は枠を非表示にする
                this.mon_Cropping.SetCrop(1, false, 0, 0, 0, 0, 0, 0, 0, 0);
                // Reached when there is no image, no entry, or CropFlag is false. Together with
                // the call above, every slot is hidden; for example, toggling 5A off clears all
                // five frames.
                this.mon_Cropping.SetCrop(2, false, 0, 0, 0, 0, 0, 0, 0, 0);
                this.mon_Cropping.SetCrop(3, false, 0, 0, 0, 0, 0, 0, 0, 0);
                this.mon_Cropping.SetCrop(4, false, 0, 0, 0, 0, 0, 0, 0, 0);
                this.mon_Cropping.SetCrop(5, false, 0, 0, 0, 0, 0, 0, 0, 0);
            }
            catch(Exception ex) {
                // Failures are only traced, so the control stays usable after a bad entry.
                Trace.WriteLine(ex.ToString());
            }
        }
        /// <summary>
        /// 枠のくり抜き設定を取得
        /// </summary>
        private void GetMonCropping() {

            // The reverse of SetMonCropping: frame positions are read from the view into the
            // stored rectangles of the current mode. Any exception ends up in the outer catch.
            try {
                ClsCroppingInfo cropping = GetSelectedCroppingInfo();
                // With no entry, or with CropFlag false, nothing is read, so edits made while no
                // mode is selected are not stored.
                if(cropping != null) {
                    // くり抜き設定が存在した場合
                    if(cropping.CropFlag == true) {
                        ClsCroppingBaseInfo id1;
                        ClsCroppingBaseInfo id2;
                        ClsCroppingBaseInfo id3;
                        ClsCroppingBaseInfo id4;
                        ClsCroppingBaseInfo id5;

                        // Uses the same mapping from mode to rectangle set as SetMonCropping, so
                        // each frame is read into the same rectangle it was drawn from.
                        if(cropping.CropMode == (int)ClsCroppingInfo.CropModeType.Cropping5A) {
                            id1 = cropping.Crop5A_ID1;
                            id2 = cropping.Crop5A_ID2;
                            id3 = cropping.Crop5A_ID3;
                            id4 = cropping.Crop5A_ID4;
                            id5 = cropping.Crop5A_ID5;
                        }
                        else if(cropping.CropMode == (int)ClsCroppingInfo.CropModeType.Cropping5B) {
                            id1 = cropping.Crop5B_ID1;
                            id2 = cropping.Crop5B_ID2;
                            id3 = cropping.Crop5B_ID3;
                            id4 = cropping.Crop5B_ID4;
                            id5 = cropping.Crop5B_ID5;
                        }
                        else if(cropping.CropMode == (int)ClsCroppingInfo.CropModeType.Cropping5C) {
                            id1 = cropping.Crop5C_ID1;
                            id2 = cropping.Crop5C_ID2;
                            id3 = cropping.Crop5C_ID3;
                            id4 = cropping.Crop5C_ID4;
                            id5 = cropping.Crop5C_ID5;
                        }
                        else if(cropping.CropMode == (int)ClsCroppingInfo.CropModeType.Cropping5D) {
                            id1 = cropping.Crop5D_ID1;
                            id2 = cropping.Crop5D_ID2;
                            id3 = cropping.Crop5D_ID3;
                            id4 = cropping.Crop5D_ID4;
                            id5 = cropping.Crop5D_ID5;
                        }
                        else {
                            id1 = cropping.Crop1_ID1;
                            id2 = cropping.Crop1_ID2;
                            id3 = cropping.Crop1_ID3;
                            id4 = cropping.Crop1_ID4;
                            id5 = cropping.Crop1_ID5;
                        }

                        // These output variables are reused for all five slots. Each result is
                        // used only when GetCrop returns 0 for that slot.
                        int crop_x;
                        int crop_y;
                        int crop_w;
                        int crop_h;

                        // 枠の情報を取得する
                        if(id1 != null && this.mon_Cropping.GetCrop(1, out crop_x, out crop_y, out crop_w, out crop_h, id1.BaseWidth, id1.BaseHeight) == 0) {
                            // The values go into the rectangle objects taken from the dictionary
                            // entry, so the entry already holds the edited geometry when the save
                            // notification follows.
                            try {
                                // 枠の情報を設定
                                id1.X = crop_x;
                                id1.Y = crop_y;
                                id1.Width = crop_w;
                                id1.Height = crop_h;
                            }
                            catch(Exception ex) {
                                Trace.WriteLine(ex.ToString());
                            }
                        }
                        // Slot 2 follows the same rule; a null rectangle or a nonzero GetCrop
                        // result leaves its stored values unchanged.
                        if(id2 != null && this.mon_Cropping.GetCrop(2, out crop_x, out crop_y, out crop_w, out crop_h, id2.BaseWidth, id2.BaseHeight) == 0) {
                            try {
                                // 枠の情報を設定
                                id2.X = crop_x;
                                id2.Y = crop_y;
                                id2.Width = crop_w;
                                id2.Height = crop_h;
                            }
                            catch(Exception ex) {
                                Trace.WriteLine(ex.ToString());
                            }
                        }
                        // Slot 3 follows the same rule.
                        if(id3 != null && this.mon_Cropping.GetCrop(3, out crop_x, out crop_y, out crop_w, out crop_h, id3.BaseWidth, id3.BaseHeight) == 0) {
                            try {
                                // 枠の情報を設定
                                id3.X = crop_x;
                                id3.Y = crop_y;
                                id3.Width = crop_w;
                                id3.Height = crop_h;
                            }
                            catch(Exception ex) {
                                Trace.WriteLine(ex.ToString());
                            }
                        }
                        // Slot 4 follows the same rule.
                        if(id4 != null && this.mon_Cropping.GetCrop(4, out crop_x, out crop_y, out crop_w, out crop_h, id4.BaseWidth, id4.BaseHeight) == 0) {
                            try {
                                // 枠の情報を設定
                                id4.X = crop_x;
                                id4.Y = crop_y;
                                id4.Width = crop_w;
                                id4.Height = crop_h;
                            }
                            catch(Exception ex) {
                                Trace.WriteLine(ex.ToString());
                            }
                        }
                        // Slot 5 follows the same rule.
                        if(id5 != null && this.mon_Cropping.GetCrop(5, out crop_x, out crop_y, out crop_w, out crop_h, id5.BaseWidth, id5.BaseHeight) == 0) {
                            try {
                                // 枠の情報を設定
                                id5.X = crop_x;
                                id5.Y = crop_y;
                                id5.Width = crop_w;
                                id5.Height = crop_h;
                            }
                            catch(Exception ex) {
                                Trace.WriteLine(ex.ToString());
                            }
                        }
                    }
                }
            } catch(Exception ex) {
                // Outer catch for failures outside the per-slot blocks, such as the lookup itself.
                Trace.WriteLine(ex.ToString());
            }
        }
        /// <summary>
        /// くり抜き情報のキーを取得
        /// </summary>
        /// <returns>くり抜き情報のキー</returns>
        private string GetCroppingInfosKey() {
            // Example: CameraIPA "X" and CameraCH "2" give the key "X 2". If either value is null,
            // string.Empty is used, so all such cameras share one entry.
            if (CameraIPA != null && CameraCH != null) {
                return CameraIPA + " " + CameraCH;
            }
            else {
                return string.Empty;
            }
        }
        /// <summary>
        /// くり抜き情報を取得
        /// </summary>
        /// <returns>くり抜き情報</returns>
        private ClsCroppingInfo GetSelectedCroppingInfo() {
            // Returns the existing entry, or creates and stores a default one.
            ClsCroppingInfo cropping = null;
            string key = this.GetCroppingInfosKey();
            if (this._CroppingInfos.ContainsKey(key)) {
                cropping = this._CroppingInfos[key];
            }
            // If the key maps to a null value, AddSelectedCroppingInfo finds the key and returns
            // that null. This is the only way this method returns null, and the callers' null
            // checks then skip their work.
            if (cropping == null) {
                cropping = this.AddSelectedCroppingInfo();
            }
            return cropping;
        }
        /// <summary>
        /// 無い場合にくり抜き情報を追加
        /// </summary>
        /// <returns>くり抜き情報</returns>
        private ClsCroppingInfo AddSelectedCroppingInfo() {
            // The key is checked again, so a direct call never replaces an existing entry.
            ClsCroppingInfo cropping = null;
            string key = this.GetCroppingInfosKey();
            if (this._CroppingInfos.ContainsKey(key)) {
                cropping = this._CroppingInfos[key];
            }
            else {
                // くり抜き情報を生成
                cropping = new ClsCroppingInfo();

                // The default width is copied before CroppingInfoInitialize runs, so
                // initialization sees the owner's common setting.
                cropping.defaultWidth = this._CroppingCommonInfo.DefaultWidth;

                // The sizes come from the image currently in the view, so an entry created at this
                // moment is initialized for that image's dimensions.
                int width_original = this.mon_Cropping.OriginalImageWidth;
                int height_original = this.mon_Cropping.OriginalImageHeight;

                // くり抜き情報を初期化する
                cropping.CroppingInfoInitialize(width_original, height_original);

                // 初期化したくり抜き情報を格納
                this._CroppingInfos[key] = cropping;
            }
            // The returned object is the same instance stored in the dictionary, so changes made
            // by the caller persist.
            return cropping;
        }
        #endregion
    }
    #region イベント 関連クラス
    #region RequireImageEventArgs(画像更新依頼イベント引数)
    /// <summary>
    /// 画像更新依頼イベント引数
    /// </summary>
    public class RequireImageEventArgs : EventArgs {
        #region プロパティ
        /// <summary> モニターID </summary>
        public string monitorID { get; set; }
        /// <summary> 動作モード(0:カメラ画像のみ、1：カメラ画像が無い場合は「画像なし」) </summary>
        public int mode { get; set; }
        #endregion
    }
    #endregion
    #region CroppingSettingEventArgs(切出し設定データ保存イベント引数)
    /// <summary>
    /// 切出し設定データ保存イベント引数
    /// </summary>
    public class CroppingSettingEventArgs : EventArgs {
        #region プロパティ
        /// <summary> カメラIPアドレス </summary>
        public string IPA { get; set; }
        /// <summary> カメラチャンネル </summary>
        public string CH { get; set; }
        /// <summary> 保存先（カメラ若しくはシステム） </summary>
        public ClsCroppingSettings.SaveTargetType Target { get; set; }
        #endregion
    }
    #endregion
    #region MonitorIDEventArgs(モニターID指定イベント引数)
    /// <summary>
    /// モニターID指定イベント引数
    /// </summary>
    public class MonitorIDEventArgs : EventArgs {
        #region プロパティ
        /// <summary> モニターID </summary>
        public string monitorID { get; set; }
        #endregion        
    }
    #endregion
    #endregion
    #region ClsCroppingFuncクラス
    /// <summary>
    /// くり抜き機能の判定クラス
    /// </summary>
    public class ClsCroppingFunc {

        #region 定数定義
        /// <summary> 5分割画像対応機種 </summary>
        private static string[] CroppingSupportModels = new string[]{ "WV-SPV781L", "WV-SFV781L" };

        // くり抜き画像の対象 
        /// <summary> 対象画像の幅ピクセル数 </summary>
        private static int TargetImageWidth = 1920;
        /// <summary> 対象画像の高さピクセル数 </summary>
        private static int TargetImageHeight = 1080;
        #endregion

        /// <summary>
        /// 機種チェック
        /// </summary>
        /// <param name="model">カメラ機種名</param>
        /// <param name="docheck">機種チェックが必要：1</param>
        /// <returns>判定結果 true：有効カメラ</returns>
        public static bool IsSupportCroppingCamModel(string model, int docheck) {
            // Each call is traced with its arguments.
            Trace.WriteLine("IsSupportCroppingCamModel(" + model + "," + docheck.ToString() + ")");

            bool result = false;

            // docheck 0 skips the model list entirely. Any nonzero value, not only 1, turns the
            // check on.
            if (docheck == 0) {
                return true;
            }

            //機種チェック結果判定
            if(CroppingSupportModels.Contains(model)) {
                // Contains compares the strings exactly and case-sensitively against the listed
                // models, so a null or differently cased name gives false.
                result = true;
            }

            return result;
        }

        /// <summary>
        /// 解像度チェック
        /// </summary>
        /// <param name="width">Monitorモデル:左・中央・右画面の幅（バレ分除く解像度）,カメラモデル:横幅</param>
        /// <param name="height">Monitorモデル:左・中央・右画面の高さ（バレ分除く解像度）,カメラモデル:縦幅</param>
        /// <param name="lower_width">カメラの解像度は下限チェック必要で,ここが下限横幅（1920）</param>      
        /// <param name="lower_height">カメラの解像度は下限チェック必要で,ここが下限縦幅（1080）</param>
        /// <returns>判定結果 true：有効解像度</returns>
        public static bool IsSupportCroppingResolution(int width, int height, int lower_width, int lower_height) {
            // Each call is traced with its arguments.
            Trace.WriteLine("IsSupportCroppingResolution(" + width.ToString() + "," + height.ToString() + "," + lower_width.ToString() + "," + lower_height.ToString() + ")");

            // A lower bound of zero or less turns off the check for that axis; for example,
            // lower_width 0 accepts any width.
            if(lower_width > 0) {
                //解像度下限チェック（横幅）
                if (width < lower_width) {
                    // For example, width 1280 against a lower bound of 1920 returns false here,
                    // before the height is checked.
                    return false;
                }
            }

            if (lower_height > 0) {
                //解像度下限チェック（縦幅）
                if (height < lower_height) {
                    return false;
                }
            }
            // Values equal to the bounds pass. For example, 1920 by 1080 against bounds of 1920
            // and 1080 returns true.
            return true;
        }
    }    
    #endregion
}
