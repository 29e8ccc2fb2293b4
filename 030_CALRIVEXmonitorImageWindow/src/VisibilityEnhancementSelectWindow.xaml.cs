/*
 * Lets the operator pick one of nine visibility-correction settings (none, four fixed modes with a
 * level, four user presets) and reports each change to the host as a preview through
 * TempParamsSet. The host fills the stored sets with SetVEInfo and reads them back with GetVEInfo.
 * SetVEInfo shows on screen only if it runs before Window_Loaded, the one place that paints the
 * sets into the combobox, slider and preset names. Slider moves reach the active fixed mode's
 * level through the bound INotifyPropertyChangedSlider. User presets are edited in one child
 * editor; this window relays the editor's save, preview and image requests and stays disabled
 * while the editor is open.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Drawing;

namespace CALRIVEX.monitor.ImageWindow {
    /// <summary>
    /// VisibilityEnhancementSelectWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class VisibilityEnhancementSelectWindow : Window {
        /// <summary>
        /// Raised only by the Set button, just before the window closes.
        /// </summary>
        public System.EventHandler<EventArgs> RequireSaveParams;
        /// <summary>
        /// Raised only when the editor raises its own RequireUpdateImage; this window is passed as
        /// sender.
        /// </summary>
        public System.EventHandler<EventArgs> RequireUpdateImage;
        /// <summary>
        /// Carries the parameter set to preview. SettingChanged raises it for changes made here,
        /// and it is relayed unchanged from the editor.
        /// </summary>
        public System.EventHandler<EventArgsVESetting> TempParamsSet;

        /// <summary>
        /// The only editor instance, or null when none exists; VECustomizeWindow_Closing clears it
        /// again.
        /// </summary>
        private VisibilityEnhancementCustomizeWindow VECustomizeWindow;

        /// <summary>
        /// Read only by DispModeChange to decide whether the Level and Custom groups may appear.
        /// Without it the operator can still choose a mode but can neither adjust nor edit it.
        /// </summary>
        private bool _isVisibilityEnhancementAuthority;

        /// <summary>
        /// These sets are created once and afterwards only overwritten through Copy, never
        /// replaced. Each fixed mode keeps its own level, so switching back to a mode restores the
        /// level last chosen for it.
        /// </summary>
        public ClsVisibilityEnhancementSettings.VETemplateParams ParamsSnowRain =
            new ClsVisibilityEnhancementSettings.VETemplateParams(VisibilityEnhancementCorrectionModeType.SnowRain);
        public ClsVisibilityEnhancementSettings.VETemplateParams ParamsFogMist =
            new ClsVisibilityEnhancementSettings.VETemplateParams(VisibilityEnhancementCorrectionModeType.FogMist);
        public ClsVisibilityEnhancementSettings.VETemplateParams ParamsBacklight =
            new ClsVisibilityEnhancementSettings.VETemplateParams(VisibilityEnhancementCorrectionModeType.Backlight);
        public ClsVisibilityEnhancementSettings.VETemplateParams ParamsDarkArea =
            new ClsVisibilityEnhancementSettings.VETemplateParams(VisibilityEnhancementCorrectionModeType.DarkArea);
        /// <summary>
        /// The user presets change only through the editor's save request; the slider never writes
        /// to them.
        /// </summary>
        public ClsVisibilityEnhancementSettings.VECustomizeParams ParamsUser1 =
            new ClsVisibilityEnhancementSettings.VECustomizeParams();
        public ClsVisibilityEnhancementSettings.VECustomizeParams ParamsUser2 =
            new ClsVisibilityEnhancementSettings.VECustomizeParams();
        public ClsVisibilityEnhancementSettings.VECustomizeParams ParamsUser3 =
            new ClsVisibilityEnhancementSettings.VECustomizeParams();
        public ClsVisibilityEnhancementSettings.VECustomizeParams ParamsUser4 =
            new ClsVisibilityEnhancementSettings.VECustomizeParams();

        /// <summary>
        /// Binding source for sliderLevel. Its setter rounds and notifies only on a real change, so
        /// GetLevelFromSliderValue never runs for an unchanged value.
        /// </summary>
        INotifyPropertyChangedSlider NotifyPropertyChangedSlider =
            new INotifyPropertyChangedSlider();

        public VisibilityEnhancementSelectWindow(bool VEAuth)
            : base() {
            InitializeComponent();

            // The DataContext is set on the slider itself, so the slider's SliderValue binding in
            // the XAML resolves against this object.
            this.sliderLevel.DataContext = this.NotifyPropertyChangedSlider;
            // Every notification ends up in GetLevelFromSliderValue, whether it comes from
            // dragging, from Reset or from SetLevelSliderValue.
            this.NotifyPropertyChangedSlider.PropertyChanged += this.NotifyPropertyChangedSlider_PropertyChanged;

            _isVisibilityEnhancementAuthority = VEAuth;
        }

        //------------------------------------
        // ***  ACCESSORS *** 
        //------------------------------------

        // 選択中の補正モード
        public VisibilityEnhancementCorrectionModeType CorrectionMode { get; set; }

        //---------------------------
        // ***  Event Handlers  ***
        //---------------------------
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // Visibility follows the mode supplied through SetVEInfo. InitialDisp then selects the
            // matching combobox item. For a known mode that item's Selected handler finds
            // CorrectionMode already equal and does nothing, so loading raises no TempParamsSet.
            this.DispModeChange();
            this.InitialDisp();
        }

        /// <summary>
        /// Closing this dialog also closes an open editor. The editor's Closing handler then
        /// re-enables this window and, unless it is frozen, resends the stored set.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e) {
            if (null != this.VECustomizeWindow) {
                this.VECustomizeWindow.Close();
            }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e) {
            // Cancel only closes; RequireSaveParams is not raised.
            this.Close();
        }

        private void buttonSet_Click(object sender, RoutedEventArgs e) {
            // The host is notified while the window is still open, so it can still call GetVEInfo
            // on it.
            if (null != this.RequireSaveParams) {
                this.RequireSaveParams(this, new System.EventArgs());
            }
            this.Close();
        }

        private void comboboxitemNoCorrection_Selected(object sender, RoutedEventArgs e) {
            // This guard, repeated in all nine handlers, turns a reselection of the current mode
            // into a no-op, including the programmatic one from SetModeComboboxSelection, so the
            // host hears only of real changes.
            if (VisibilityEnhancementCorrectionModeType.None != this.CorrectionMode) {
                this.CorrectionMode = VisibilityEnhancementCorrectionModeType.None;
                this.DispModeChange();
                // None has no level, so the slider is not touched; SettingChanged sends a fresh
                // default VEParams.
                this.SettingChanged();
            }
        }

        private void comboboxitemSnowRain_Selected(object sender, RoutedEventArgs e) {
            if (VisibilityEnhancementCorrectionModeType.SnowRain != this.CorrectionMode) {
                // CorrectionMode must change before SetLevelSliderValue runs, because the slider
                // notification makes GetLevelFromSliderValue write into the current mode's set.
                // Example: FogMist at 2, then SnowRain at 5 is picked. The slider goes to 5,
                // GetLevelFromSliderValue finds SnowRain already at 5 and raises nothing, and then
                // SettingChanged sends the SnowRain set once.
                this.CorrectionMode = VisibilityEnhancementCorrectionModeType.SnowRain;
                DispModeChange();
                this.SetLevelSliderValue();
                this.SettingChanged();
            }
        }

        private void comboboxitemFogMist_Selected(object sender, RoutedEventArgs e) {
            if (VisibilityEnhancementCorrectionModeType.FogMist != this.CorrectionMode) {
                this.CorrectionMode = VisibilityEnhancementCorrectionModeType.FogMist;
                this.DispModeChange();
                this.SetLevelSliderValue();
                this.SettingChanged();
            }
        }

        private void comboboxitemBacklight_Selected(object sender, RoutedEventArgs e) {
            if (VisibilityEnhancementCorrectionModeType.Backlight != this.CorrectionMode) {
                this.CorrectionMode = VisibilityEnhancementCorrectionModeType.Backlight;
                this.DispModeChange();
                this.SetLevelSliderValue();
                this.SettingChanged();
            }
        }

        private void comboboxitemDarkArea_Selected(object sender, RoutedEventArgs e) {
            if (VisibilityEnhancementCorrectionModeType.DarkArea != this.CorrectionMode) {
                this.CorrectionMode = VisibilityEnhancementCorrectionModeType.DarkArea;
                this.DispModeChange();
                this.SetLevelSliderValue();
                this.SettingChanged();
            }
        }

        private void comboboxitemUser1_Selected(object sender, RoutedEventArgs e) {
            if (VisibilityEnhancementCorrectionModeType.User1 != this.CorrectionMode) {
                // User presets have no level, so the slider keeps its value, and
                // GetLevelFromSliderValue ignores it in these modes.
                this.CorrectionMode = VisibilityEnhancementCorrectionModeType.User1;
                this.DispModeChange();
                this.SettingChanged();
            }
        }

        private void comboboxitemUser2_Selected(object sender, RoutedEventArgs e) {
            if (VisibilityEnhancementCorrectionModeType.User2 != this.CorrectionMode) {
                this.CorrectionMode = VisibilityEnhancementCorrectionModeType.User2;
                this.DispModeChange();
                this.SettingChanged();
            }
        }

        private void comboboxitemUser3_Selected(object sender, RoutedEventArgs e) {
            if (VisibilityEnhancementCorrectionModeType.User3 != this.CorrectionMode) {
                this.CorrectionMode = VisibilityEnhancementCorrectionModeType.User3;
                this.DispModeChange();
                this.SettingChanged();
            }
        }

        private void comboboxitemUser4_Selected(object sender, RoutedEventArgs e) {
            if (VisibilityEnhancementCorrectionModeType.User4 != this.CorrectionMode) {
                this.CorrectionMode = VisibilityEnhancementCorrectionModeType.User4;
                this.DispModeChange();
                this.SettingChanged();
            }
        }

        private void buttonReset_Click(object sender, RoutedEventArgs e) {
            // The default level comes from a freshly built set for mode None. Assigning it to the
            // slider stores it into the active fixed mode's set and raises TempParamsSet if the
            // level differs.
            int level = (
                new ClsVisibilityEnhancementSettings.VETemplateParams(VisibilityEnhancementCorrectionModeType.None)).Level;
            this.NotifyPropertyChangedSlider.SliderValue = level;
        }

        private void buttonCustomize_Click(object sender, RoutedEventArgs e) {
            // Only one editor exists at a time. A visible editor turns the click into a no-op,
            // while an existing but hidden one is dropped and replaced.
            if (null != this.VECustomizeWindow) {
                if (true == this.VECustomizeWindow.IsVisible) {
                    return;
                }
                this.VECustomizeWindow = null;
            }

            this.VECustomizeWindow = new VisibilityEnhancementCustomizeWindow();

            this.VECustomizeWindow.Closing += this.VECustomizeWindow_Closing;
            this.VECustomizeWindow.RequireSaveParams += this.VECustomizeWindow_RequireSaveParams;
            this.VECustomizeWindow.RequireUpdateImage += this.VECustomizeWindow_RequireUpdateImage;
            this.VECustomizeWindow.TempParamsSet += this.VECustomizeWindow_TempParamsSet;

            // The editor works on a copy of the selected preset. The stored preset changes only
            // when the editor raises RequireSaveParams.
            if (VisibilityEnhancementCorrectionModeType.User1 == this.CorrectionMode) {
                this.VECustomizeWindow.ParamsUser.Copy(this.ParamsUser1);
            } else if (VisibilityEnhancementCorrectionModeType.User2 == this.CorrectionMode) {
                this.VECustomizeWindow.ParamsUser.Copy(this.ParamsUser2);
            } else if (VisibilityEnhancementCorrectionModeType.User3 == this.CorrectionMode) {
                this.VECustomizeWindow.ParamsUser.Copy(this.ParamsUser3);
            } else if (VisibilityEnhancementCorrectionModeType.User4 == this.CorrectionMode) {
                this.VECustomizeWindow.ParamsUser.Copy(this.ParamsUser4);
            } else {
                // For a non-user mode nothing is copied and the editor is not shown. The Custom
                // group that holds this button is visible only in user modes.
                return;
            }

            this.VECustomizeWindow.Owner = this;
            this.VECustomizeWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // Disabling this window while the modeless editor is shown keeps CorrectionMode fixed.
            // VECustomizeWindow_RequireSaveParams therefore writes back into the same slot that
            // was copied out.
            this.IsEnabled = false;
            this.VECustomizeWindow.Show();
        }

        /// SliderValueへのBinding時に使用
        private void NotifyPropertyChangedSlider_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            // The property name is not checked; SliderValue is the only property that notifies.
            this.GetLevelFromSliderValue();
        }

        private void VECustomizeWindow_Closing(object sender, EventArgs e) {
            if (null != this.VECustomizeWindow) {
                this.VECustomizeWindow.Closing -= this.VECustomizeWindow_Closing;
                // Clearing the field lets the next Customize click create a new editor, and it
                // stops SetImage and RetryTempParamSet from forwarding.
                this.VECustomizeWindow = null;
            }
            this.IsEnabled = true;
            // While EditFreeze holds the controls disabled, nothing is resent. Otherwise the
            // stored preset is sent again, replacing the last preview the editor sent through
            // TempParamsSet.
            if (true == this.stackpanelRoot.IsEnabled)
            {
                this.SettingChanged();
            }
        }

        private void VECustomizeWindow_RequireSaveParams(object sender, EventArgs e) {
            if (null != this.VECustomizeWindow) {
                // The slot follows CorrectionMode, which cannot change while the editor is open
                // because this window is disabled.
                switch (this.CorrectionMode) {
                    case VisibilityEnhancementCorrectionModeType.User1:
                        this.ParamsUser1.Copy(this.VECustomizeWindow.ParamsUser);
                        break;
                    case VisibilityEnhancementCorrectionModeType.User2:
                        this.ParamsUser2.Copy(this.VECustomizeWindow.ParamsUser);
                        break;
                    case VisibilityEnhancementCorrectionModeType.User3:
                        this.ParamsUser3.Copy(this.VECustomizeWindow.ParamsUser);
                        break;
                    case VisibilityEnhancementCorrectionModeType.User4:
                        this.ParamsUser4.Copy(this.VECustomizeWindow.ParamsUser);
                        break;
                }
                // The editor may have changed the preset name, so the combobox captions are
                // refreshed.
                this.DispUpdateUserSettingName();
            }
        }

        private void VECustomizeWindow_RequireUpdateImage(object sender, EventArgs e) {
            if (null != this.RequireUpdateImage) {
                // Relayed with this window as sender, so the host needs no reference to the
                // editor.
                this.RequireUpdateImage(this, e);
            }
        }

        private void VECustomizeWindow_TempParamsSet(object sender, EventArgsVESetting e) {
            if (null != this.TempParamsSet) {
                this.TempParamsSet(this, e);
            }
        }

        //------------------
        // ***  PUBLIC  ***
        //------------------
        /// <summary>
        /// UIスレッドで処理を行う
        /// </summary>
        public void SetVEInfo(ClsVisibilityEnhancementSettings info) {
            // On the UI thread the work runs directly. From any other thread it is marshalled with
            // Dispatcher.Invoke at Render priority, which blocks the caller until it finishes.
            // GetVEInfo, EditFreeze and RetryTempParamSet use the same pattern.
            if (true == this.Dispatcher.CheckAccess()) {
                this._SetVEInfo(info);
            } else {
                Action act = () => {
                    this._SetVEInfo(info);
                };
                (this.Dispatcher).Invoke(System.Windows.Threading.DispatcherPriority.Render, act);
            }
        }

        private void _SetVEInfo(ClsVisibilityEnhancementSettings info)
        {
            // No control is refreshed here; only Window_Loaded paints these values.
            this.CorrectionMode = info.CorrectionMode;
            this.ParamsSnowRain.Copy(info.ParamsSnowRain);
            this.ParamsFogMist.Copy(info.ParamsFogMist);
            this.ParamsBacklight.Copy(info.ParamsBacklight);
            this.ParamsDarkArea.Copy(info.ParamsDarkArea);
            this.ParamsUser1.Copy(info.ParamsUser1);
            this.ParamsUser2.Copy(info.ParamsUser2);
            this.ParamsUser3.Copy(info.ParamsUser3);
            this.ParamsUser4.Copy(info.ParamsUser4);
        }

        public void GetVEInfo(ClsVisibilityEnhancementSettings info)
        {
            if (true == this.Dispatcher.CheckAccess()) { 
                this._GetVEInfo(info);
            } else {
                Action act = () => {
                    this._GetVEInfo(info);
                };
                (this.Dispatcher).Invoke(System.Windows.Threading.DispatcherPriority.Render, act);
            }
        }

        private void _GetVEInfo(ClsVisibilityEnhancementSettings info)
        {
            // The nine sets in info must already exist, because they are filled through Copy
            // rather than replaced.
            info.CorrectionMode = this.CorrectionMode;
            info.ParamsSnowRain.Copy(this.ParamsSnowRain);
            info.ParamsFogMist.Copy(this.ParamsFogMist);
            info.ParamsBacklight.Copy(this.ParamsBacklight);
            info.ParamsDarkArea.Copy(this.ParamsDarkArea);
            info.ParamsUser1.Copy(this.ParamsUser1);
            info.ParamsUser2.Copy(this.ParamsUser2);
            info.ParamsUser3.Copy(this.ParamsUser3);
            info.ParamsUser4.Copy(this.ParamsUser4);
        }

        public void EditFreeze(bool enable) {
            if (true == this.Dispatcher.CheckAccess()) {
                this._EditFreeze(enable);
            } else {
                Action act = () => {
                    this._EditFreeze(enable);
                };
                (this.Dispatcher).Invoke(System.Windows.Threading.DispatcherPriority.Render, act);
            }
        }

        private void _EditFreeze(bool enable) {
            // An open editor is frozen or released together with this window, so one call covers
            // both.
            if (null != this.VECustomizeWindow) {
                if (true == this.VECustomizeWindow.IsVisible) {
                    this.VECustomizeWindow.EditFreeze(enable);
                }
            }
            // stackpanelRoot holds every control, including Set and Cancel. While frozen, only the
            // window's own close button can close the dialog, and VECustomizeWindow_Closing skips
            // resending.
            if (true == enable) {
                this.stackpanelRoot.IsEnabled = false;
            } else {
                this.stackpanelRoot.IsEnabled = true;
            }
        }

        /// <summary>
        /// 適用前と適用後のプレビュー表示を更新する
        /// </summary>
        /// <param name="before">適用前</param>
        /// <param name="after">適用後</param>
        public void SetImage(System.Drawing.Image before, System.Drawing.Image after) {
            // Does nothing while no editor exists. Unlike the other public methods, it forwards
            // without a Dispatcher check.
            if (null != this.VECustomizeWindow) {
                this.VECustomizeWindow.SetImage(before, after);
            }
        }

        public void RetryTempParamSet() {
            if (true == this.Dispatcher.CheckAccess()) {
                this._RetryTempParamSet();
            } else {
                Action act = () => {
                    this._RetryTempParamSet();
                };
                (this.Dispatcher).Invoke(System.Windows.Threading.DispatcherPriority.Render, act);
            }
        }

        private void _RetryTempParamSet() {
            // A visible editor resends its own working parameters rather than the stored preset.
            // Otherwise the active mode's stored set is sent again.
            if (null != this.VECustomizeWindow) {
                if (true == this.VECustomizeWindow.IsVisible) {
                    this.VECustomizeWindow.RetryTempParamSet();
                    return;
                }
            }
            this.SettingChanged();
        }

        //---------------------------
        // ***  PRIVATE METHOD  ***
        //---------------------------
        // 各Setting値画面表示初期化
        private void InitialDisp() {
            // The combobox is set first. For an unknown mode it selects No correction, and that
            // item's handler normalizes CorrectionMode to None and raises TempParamsSet. The
            // slider then follows the now-current mode.
            this.SetModeComboboxSelection();
            this.SetLevelSliderValue();
            this.DispUpdateUserSettingName();
        }

        /// <summary>
        /// 補正モードが変わった際に表示を更新する
        /// 操作者以外にはLevel調整を隠す
        /// </summary>
        private void DispModeChange()
        {
            // Fixed modes with authority show the Level group, and user modes with authority show
            // the Custom group. Everything else collapses both: no authority, None, or any other
            // value.
            switch (this.CorrectionMode)
            {
                case VisibilityEnhancementCorrectionModeType.SnowRain:
                case VisibilityEnhancementCorrectionModeType.FogMist:
                case VisibilityEnhancementCorrectionModeType.Backlight:
                case VisibilityEnhancementCorrectionModeType.DarkArea:
                    if (_isVisibilityEnhancementAuthority == true)
                    {
                        this.groupboxLevelAdjust.Visibility = Visibility.Visible;
                        this.groupboxCustom.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        this.groupboxLevelAdjust.Visibility = Visibility.Collapsed;
                        this.groupboxCustom.Visibility = Visibility.Collapsed;
                    }
                    break;
                case VisibilityEnhancementCorrectionModeType.User1:
                case VisibilityEnhancementCorrectionModeType.User2:
                case VisibilityEnhancementCorrectionModeType.User3:
                case VisibilityEnhancementCorrectionModeType.User4:
                    if (_isVisibilityEnhancementAuthority == true)
                    {
                        this.groupboxLevelAdjust.Visibility = Visibility.Collapsed;
                        this.groupboxCustom.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.groupboxLevelAdjust.Visibility = Visibility.Collapsed;
                        this.groupboxCustom.Visibility = Visibility.Collapsed;
                    }
                    break;
                default:
                    this.groupboxLevelAdjust.Visibility = Visibility.Collapsed;
                    this.groupboxCustom.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        // 補正モードComboBoxの表示を補正モードからセットする
        private void SetModeComboboxSelection() {
            switch (this.CorrectionMode) {
                case VisibilityEnhancementCorrectionModeType.None:
                    this.comboboxitemNoCorrection.IsSelected = true;
                    break;
                case VisibilityEnhancementCorrectionModeType.SnowRain:
                    this.comboboxitemSnowRain.IsSelected = true;
                    break;
                case VisibilityEnhancementCorrectionModeType.FogMist:
                    this.comboboxitemFogMist.IsSelected = true;
                    break;
                case VisibilityEnhancementCorrectionModeType.Backlight:
                    this.comboboxitemBacklight.IsSelected = true;
                    break;
                case VisibilityEnhancementCorrectionModeType.DarkArea:
                    this.comboboxitemDarkArea.IsSelected = true;
                    break;
                case VisibilityEnhancementCorrectionModeType.User1:
                    this.comboboxitemUser1.IsSelected = true;
                    break;
                case VisibilityEnhancementCorrectionModeType.User2:
                    this.comboboxitemUser2.IsSelected = true;
                    break;
                case VisibilityEnhancementCorrectionModeType.User3:
                    this.comboboxitemUser3.IsSelected = true;
                    break;
                case VisibilityEnhancementCorrectionModeType.User4:
                    this.comboboxitemUser4.IsSelected = true;
                    break;
                default:
                    // CorrectionMode differs from None here, so the item's Selected handler sets
                    // it to None.
                    this.comboboxitemNoCorrection.IsSelected = true;
                    break;
            }
        }

        /// SliderValueと、対応Levelの設定を反映する
        private void GetLevelFromSliderValue() {
            // Only the four fixed modes take the slider value; in None and user modes a slider
            // change is ignored. The setter has already rounded the value, so Convert.ToInt32
            // fails only outside the int range, which is traced and leaves the level unchanged.
            // Example: dragging to 3.6 stores 4, so a FogMist level of 2 becomes 4 and
            // TempParamsSet is raised. A later 4.2 also rounds to 4 and never reaches here.
            try {
                if (VisibilityEnhancementCorrectionModeType.SnowRain == this.CorrectionMode) {
                    if (this.ParamsSnowRain.Level != Convert.ToInt32(this.NotifyPropertyChangedSlider.SliderValue)) {
                        this.ParamsSnowRain.Level = Convert.ToInt32(this.NotifyPropertyChangedSlider.SliderValue);
                        this.SettingChanged();
                    }
                } else if (VisibilityEnhancementCorrectionModeType.FogMist == this.CorrectionMode) {
                    if (this.ParamsFogMist.Level != Convert.ToInt32(this.NotifyPropertyChangedSlider.SliderValue)) {
                        this.ParamsFogMist.Level = Convert.ToInt32(this.NotifyPropertyChangedSlider.SliderValue);
                        this.SettingChanged();
                    }
                } else if (VisibilityEnhancementCorrectionModeType.Backlight == this.CorrectionMode) {
                    if (this.ParamsBacklight.Level != Convert.ToInt32(this.NotifyPropertyChangedSlider.SliderValue)) {
                        this.ParamsBacklight.Level = Convert.ToInt32(this.NotifyPropertyChangedSlider.SliderValue);
                        this.SettingChanged();
                    }
                } else if (VisibilityEnhancementCorrectionModeType.DarkArea == this.CorrectionMode) {
                    if (this.ParamsDarkArea.Level != Convert.ToInt32(this.NotifyPropertyChangedSlider.SliderValue)) {
                        this.ParamsDarkArea.Level = Convert.ToInt32(this.NotifyPropertyChangedSlider.SliderValue);
                        this.SettingChanged();
                    }
                }
            } catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        // SliderValueと、対応Levelの設定から、Level表示を反映する
        private void SetLevelSliderValue() {
            // For None and user modes the slider keeps its last value. The notification this
            // causes finds the level already equal in GetLevelFromSliderValue and raises nothing.
            if (VisibilityEnhancementCorrectionModeType.SnowRain == this.CorrectionMode) {
                this.NotifyPropertyChangedSlider.SliderValue = this.ParamsSnowRain.Level;
            } else if (VisibilityEnhancementCorrectionModeType.FogMist == this.CorrectionMode) {
                this.NotifyPropertyChangedSlider.SliderValue = this.ParamsFogMist.Level;
            } else if (VisibilityEnhancementCorrectionModeType.Backlight == this.CorrectionMode) {
                this.NotifyPropertyChangedSlider.SliderValue = this.ParamsBacklight.Level;
            } else if (VisibilityEnhancementCorrectionModeType.DarkArea == this.CorrectionMode) {
                this.NotifyPropertyChangedSlider.SliderValue = this.ParamsDarkArea.Level;
            }
        }

        // ユーザー保存データの名称表示を更新する
        private void DispUpdateUserSettingName() {
            // Replaces the fixed captions from the XAML with the preset names.
            this.comboboxitemUser1.Content = this.ParamsUser1.Name;
            this.comboboxitemUser2.Content = this.ParamsUser2.Name;
            this.comboboxitemUser3.Content = this.ParamsUser3.Name;
            this.comboboxitemUser4.Content = this.ParamsUser4.Name;
        }

        private void SettingChanged() {
            // Nothing is built when no handler is attached. For fixed and user modes the stored
            // set itself is assigned, not passed through Copy. For None or an unknown mode a new
            // default VEParams is sent.
            if (null != this.TempParamsSet) {
                EventArgsVESetting e = new EventArgsVESetting();
                switch (this.CorrectionMode) {
                    case VisibilityEnhancementCorrectionModeType.SnowRain:
                        e.ParamsUser = this.ParamsSnowRain;
                        break;
                    case VisibilityEnhancementCorrectionModeType.FogMist:
                        e.ParamsUser = this.ParamsFogMist;
                        break;
                    case VisibilityEnhancementCorrectionModeType.Backlight:
                        e.ParamsUser = this.ParamsBacklight;
                        break;
                    case VisibilityEnhancementCorrectionModeType.DarkArea:
                        e.ParamsUser = this.ParamsDarkArea;
                        break;
                    case VisibilityEnhancementCorrectionModeType.User1:
                        e.ParamsUser = this.ParamsUser1;
                        break;
                    case VisibilityEnhancementCorrectionModeType.User2:
                        e.ParamsUser = this.ParamsUser2;
                        break;
                    case VisibilityEnhancementCorrectionModeType.User3:
                        e.ParamsUser = this.ParamsUser3;
                        break;
                    case VisibilityEnhancementCorrectionModeType.User4:
                        e.ParamsUser = this.ParamsUser4;
                        break;
                    default:
                        e.ParamsUser = new ClsVisibilityEnhancementSettings.VEParams();
                        break;
                }
                this.TempParamsSet(this, e);
            }
        }
    }

    /// <summary>
    /// Sliderの数字表示を変更するBindingするためのクラス
    /// </summary>
    public class INotifyPropertyChangedSlider : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// WPF data binding treats an empty property name as a change of all properties, so every
        /// binding to this object refreshes.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName = "") {
            if (null != this.PropertyChanged) {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private double _SliderValue;
        public double SliderValue {
            get {
                return this._SliderValue;
            }
            set {
                // Math.Round rounds ties to even, so 2.5 becomes 2 and 3.5 becomes 4; the stored
                // value is always whole.
                double newValue = Math.Round(value);
                if (newValue != this._SliderValue) {
                    this._SliderValue = newValue;
                    this.NotifyPropertyChanged();
                }
            }
        }

    }

    public class EventArgsVESetting : System.EventArgs {
        /// <summary>
        /// Starts as a fresh default set, which SettingChanged replaces with the active mode's set.
        /// </summary>
        public ClsVisibilityEnhancementSettings.VEParams ParamsUser = new ClsVisibilityEnhancementSettings.VEParams();
    }
}
