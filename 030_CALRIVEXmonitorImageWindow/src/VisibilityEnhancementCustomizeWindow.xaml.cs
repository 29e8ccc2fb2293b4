/*
 * Runs a WPF dialog that edits one set of visibility-enhancement parameters, held in ParamsUser,
 * while it shows a before image and an after image side by side. Each control handler writes its
 * new value into ParamsUser only when that value differs from the stored one, then calls
 * SettingChanged, which raises TempParamsSet with the current ParamsUser. Choosing a template, or
 * changing the template level, instead copies that template's parameters into ParamsUser and
 * reloads every control through InitialDisp. A DispatcherTimer started in Window_Loaded raises
 * RequireUpdateImage once a second until the window closes or EditFreeze(true) pauses it, and
 * SetImage replaces the stored bitmaps and redraws them. The user drags out a mask rectangle on
 * the before image; it is stored with the image size it was measured against, so ConvRectangle can
 * rescale it whenever the displayed size changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Media.Imaging;

namespace CALRIVEX.monitor.ImageWindow
{
    /// <summary>
    /// VisibilityEnhancementCustomizeWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class VisibilityEnhancementCustomizeWindow : System.Windows.Window
    {
        /// <summary>
        /// パラメータの保存を要求するイベントハンドラ
        /// </summary>
        public EventHandler<EventArgs> RequireSaveParams;

        /// <summary>
        /// 画像の再取得を要求するイベントハンドラ
        /// </summary>
        public EventHandler<EventArgs> RequireUpdateImage;

        /// <summary>
        /// パラメータ設定を要求するイベントハンドラ
        /// </summary>
        public EventHandler<EventArgsVESetting> TempParamsSet;

        /// <summary>
        /// ユーザー設定
        /// </summary>
        public ClsVisibilityEnhancementSettings.VECustomizeParams ParamsUser = new ClsVisibilityEnhancementSettings.VECustomizeParams();

        /// <summary>
        /// Beforeの画像のビットマップ
        /// </summary>
        private System.Drawing.Bitmap BeforeImageBitmap = null; // 補正前画像

        /// <summary>
        /// Afterの画像のビットマップ
        /// </summary>
        private System.Drawing.Bitmap AfterImageBitmap = null; // 補正後画像

        /// <summary>
        /// テンプレート補正強弱の通知プロパティ
        /// </summary>
        private INotifyPropertyChangedSlider NotifyPropertyChanged_TemplateLevelSlider = new INotifyPropertyChangedSlider();

        /// <summary>
        /// 降雪雨天補正強弱の通知プロパティ
        /// </summary>
        private INotifyPropertyChangedSlider NotifyPropertyChanged_SnowRainCorrectionLevelSlider = new INotifyPropertyChangedSlider();

        /// <summary>
        /// 階調補正強弱の通知プロパティ
        /// </summary>
        private INotifyPropertyChangedSlider NotifyPropertyChanged_TonalCorrectionLevelSlider = new INotifyPropertyChangedSlider();

        /// <summary>
        /// 階調明るさの通知プロパティ
        /// </summary>
        private INotifyPropertyChangedSlider NotifyPropertyChanged_TonalBrightnessSlider = new INotifyPropertyChangedSlider();

        /// <summary>
        /// 階調鮮明度の通知プロパティ
        /// </summary>
        private INotifyPropertyChangedSlider NotifyPropertyChanged_TonalChromaSlider = new INotifyPropertyChangedSlider();

        /// <summary>
        /// 階調処理範囲の通知プロパティ
        /// </summary>
        private INotifyPropertyChangedSlider NotifyPropertyChanged_TonalRadiusSlider = new INotifyPropertyChangedSlider();

        /// <summary>
        /// 多次元ノイズ除去補正強弱の通知プロパティ
        /// </summary>
        private INotifyPropertyChangedSlider NotifyPropertyChanged_MFNRCorrectionLevelSlider = new INotifyPropertyChangedSlider();

        /// <summary>
        /// 多次元ノイズ除去カメラ動き精度の通知プロパティ
        /// </summary>
        private INotifyPropertyChangedSlider NotifyPropertyChanged_MFNRMotionAccuracySlider = new INotifyPropertyChangedSlider();

        /// <summary>
        /// 多次元ノイズ除去カメラ動き範囲の通知プロパティ
        /// </summary>
        private INotifyPropertyChangedSlider NotifyPropertyChanged_MFNRMotionRangeSlider = new INotifyPropertyChangedSlider();

        /// <summary>
        /// 多次元ノイズ除去シーン変化検出強弱の通知プロパティ
        /// </summary>
        private INotifyPropertyChangedSlider NotifyPropertyChanged_MFNRDetectLevelSlider = new INotifyPropertyChangedSlider();

        /// <summary>
        /// マスクエリアの移動開始時のカーソル座標
        /// </summary>
        private Point MouseDownedPoint = new Point(0.0, 0.0);

        /// <summary>
        /// マスクエリアの移動開始したかどうか
        /// </summary>
        private bool MouseDowned = false;

        /// <summary>
        /// マスクエリアの移動中かどうか
        /// </summary>
        private bool Dragging = false;

        /// <summary>
        /// 画像の再取得間隔タイマー
        /// </summary>
        private System.Windows.Threading.DispatcherTimer ImageUpdateTimer = null;

        /// <summary>
        /// 画像の再取得間隔
        /// </summary>
        private TimeSpan ImageUpdateTimerInterval = new TimeSpan(0, 0, 1); // 設定時間

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public VisibilityEnhancementCustomizeWindow()
        {
            // InitializeComponent must run before anything else here, because it creates the named
            // sliders, checkboxes and images that the following lines dereference.
            InitializeComponent();

            // スライダのデータコンテキストを入れる
            sliderLevel.DataContext = this.NotifyPropertyChanged_TemplateLevelSlider;
            // Each slider's DataContext is its own notify object, not ParamsUser, so a slider move
            // reaches ParamsUser only through the matching PropertyChanged handler attached below.
            sliderSnowRainLevel.DataContext = this.NotifyPropertyChanged_SnowRainCorrectionLevelSlider;
            sliderTonalCorrectionLevel.DataContext = this.NotifyPropertyChanged_TonalCorrectionLevelSlider;
            sliderTonalCorrectionBrightness.DataContext = this.NotifyPropertyChanged_TonalBrightnessSlider;
            sliderTonalCorrectionChromaLevel.DataContext = this.NotifyPropertyChanged_TonalChromaSlider;
            sliderTonalCorrectionRadius.DataContext = this.NotifyPropertyChanged_TonalRadiusSlider;
            sliderMultiFrameNRLevel.DataContext = this.NotifyPropertyChanged_MFNRCorrectionLevelSlider;
            sliderMultiFrameNRAccuracy.DataContext = this.NotifyPropertyChanged_MFNRMotionAccuracySlider;
            sliderMultiFrameNRRange.DataContext = this.NotifyPropertyChanged_MFNRMotionRangeSlider;
            sliderMultiFrameNRDetectionLevel.DataContext = this.NotifyPropertyChanged_MFNRDetectLevelSlider;

            // プロパティ更新イベントハンドラを設定する
            this.NotifyPropertyChanged_TemplateLevelSlider.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(NotifyPropertyChanged_TemplateLevelSlider_PropertyChanged);
            // The handlers are attached in the constructor, before Window_Loaded runs InitialDisp.
            // InitialDisp writes SliderValue on these same objects, and each handler's equality
            // test against ParamsUser is what keeps those reloads from being treated as user
            // edits.
            this.NotifyPropertyChanged_SnowRainCorrectionLevelSlider.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(NotifyPropertyChanged_SnowRainCorrectionLevelSlider_PropertyChanged);
            this.NotifyPropertyChanged_TonalCorrectionLevelSlider.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(NotifyPropertyChanged_TonalCorrectionLevelSlider_PropertyChanged);
            this.NotifyPropertyChanged_TonalBrightnessSlider.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(NotifyPropertyChanged_TonalBrightnessSlider_PropertyChanged);
            this.NotifyPropertyChanged_TonalChromaSlider.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(NotifyPropertyChanged_TonalChromaSlider_PropertyChanged);
            this.NotifyPropertyChanged_TonalRadiusSlider.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(NotifyPropertyChanged_TonalRadiusSlider_PropertyChanged);
            this.NotifyPropertyChanged_MFNRCorrectionLevelSlider.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(NotifyPropertyChanged_MFNRCorrectionLevelSlider_PropertyChanged);
            this.NotifyPropertyChanged_MFNRMotionAccuracySlider.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(NotifyPropertyChanged_MFNRMotionAccuracySlider_PropertyChanged);
            this.NotifyPropertyChanged_MFNRMotionRangeSlider.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(NotifyPropertyChanged_MFNRMotionRangeSlider_PropertyChanged);
            this.NotifyPropertyChanged_MFNRDetectLevelSlider.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(NotifyPropertyChanged_MFNRDetectLevelSlider_PropertyChanged);
        }
        #endregion

        #region イベント処理
        #region ウィンドウのイベント処理
        /// <summary>
        /// ウィンドウ起動後の処理
        /// </summary>
        /// <param name="sender">ウィンドウ</param>
        /// <param name="e">イベント</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 表示初期化
            InitialDisp();
            // 画像初期化
            InitialImage();
            // 画像表示
            DispImage();

            // 画像再取得の更新用タイマー
            this.ImageUpdateTimer = new System.Windows.Threading.DispatcherTimer();
            // The interval comes from ImageUpdateTimerInterval, which is one second. The first
            // Tick arrives one interval after Start, not immediately.
            this.ImageUpdateTimer.Interval = this.ImageUpdateTimerInterval;
            // DispatcherTimer ticks run on the window's dispatcher thread, so
            // ImageUpdateTimer_Tick and any RequireUpdateImage subscriber can touch controls
            // without marshalling.
            this.ImageUpdateTimer.Tick += new EventHandler(ImageUpdateTimer_Tick);
            // The timer is created and started only after the display, the placeholder images and
            // the first DispImage are in place, so no update request goes out before the controls
            // hold their initial values.
            this.ImageUpdateTimer.Start();

        }
        /// <summary>
        /// ウィンドウクローズ直前の処理
        /// </summary>
        /// <param name="sender">ウィンドウ</param>
        /// <param name="e">イベント</param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // 画像再取得の更新用タイマー

            if (this.ImageUpdateTimer != null)
            {
                // Stop comes first so that no further Tick fires while the handler is being
                // detached.
                this.ImageUpdateTimer.Stop();
                // Removing a newly created delegate still works, because delegates compare equal
                // when they have the same target and method.
                this.ImageUpdateTimer.Tick -= new EventHandler(ImageUpdateTimer_Tick);
                // EditFreeze tests this field for null, so after the window closes EditFreeze
                // neither stops nor restarts a timer.
                this.ImageUpdateTimer = null;
            }
        }
        #endregion

        #region ボタンのイベント処理
        /// <summary>
        /// 設定ボタンクリック時の処理
        /// </summary>
        /// <param name="sender">ボタン</param>
        /// <param name="e">イベント</param>
        private void buttonSet_Click(object sender, RoutedEventArgs e)
        {
            // パラメータの保存を要求するイベントを宣言した側に戻して処理する
            if (this.RequireSaveParams != null)
            {
                // The save request goes out before Close, so subscribers still see the open window
                // and the final ParamsUser values. Window_Closing then stops the timer. Cancel
                // skips this event, but edits already written into ParamsUser stay there.
                this.RequireSaveParams(this, new EventArgs());
            }

            // ウィンドウを閉じる
            this.Close();
        }

        /// <summary>
        /// 取消ボタンクリック時の処理
        /// </summary>
        /// <param name="sender">ボタン</param>
        /// <param name="e">イベント</param>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // ウィンドウを閉じる
            this.Close();
        }
        #endregion

        #region テキスト名のイベント処理
        /// <summary>
        /// 名前の更新時処理
        /// </summary>
        /// <param name="sender">テキスト</param>
        /// <param name="e">イベント</param>
        private void textboxName_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // ユーザー設定の名前が変更されていたら
            if (this.ParamsUser.Name.Equals(this.textboxName.Text) == false)
            {
                // ユーザー設定に反映させる
                this.ParamsUser.Name = this.textboxName.Text;
            }
        }
        #endregion

        #region ラジオボタンのイベント処理
        /// <summary>
        /// テンプレートが降雪雨天補正の時の処理
        /// </summary>
        /// <param name="sender">ラジオボタン</param>
        /// <param name="e">イベント</param>
        private void radiobuttonTemplateModeSnowRain_Checked(object sender, RoutedEventArgs e)
        {
            // テンプレートが降雪雨天補正の時
            if (this.ParamsUser.Template != VisibilityEnhancementCorrectionModeType.SnowRain)
            {
                // ユーザー設定を「降雪雨天補正」に変更する
                this.ParamsUser.Template = VisibilityEnhancementCorrectionModeType.SnowRain;

                // テンプレートに合わせて各種パラメータを調整する
                this.TemplateChanged();
            }
        }

        /// <summary>
        /// テンプレートが霧もや補正の時の処理
        /// </summary>
        /// <param name="sender">ラジオボタン</param>
        /// <param name="e">イベント</param>
        private void radiobuttonTemplateModeFogMist_Checked(object sender, RoutedEventArgs e)
        {
            // テンプレートが霧もや補正の時
            if (this.ParamsUser.Template != VisibilityEnhancementCorrectionModeType.FogMist)
            {
                // ユーザー設定を「霧もや補正」に変更する
                this.ParamsUser.Template = VisibilityEnhancementCorrectionModeType.FogMist;

                // テンプレートに合わせて各種パラメータを調整する
                this.TemplateChanged();
            }
        }

        /// <summary>
        /// テンプレートが逆光補正の時の処理
        /// </summary>
        /// <param name="sender">ラジオボタン</param>
        /// <param name="e">イベント</param>
        private void radiobuttonTemplateModeBacklight_Checked(object sender, RoutedEventArgs e)
        {
            // テンプレートが逆光補正の時
            if (this.ParamsUser.Template != VisibilityEnhancementCorrectionModeType.Backlight)
            {
                // ユーザー設定を「逆光補正」に変更する
                this.ParamsUser.Template = VisibilityEnhancementCorrectionModeType.Backlight;

                // テンプレートに合わせて各種パラメータを調整する
                this.TemplateChanged();
            }
        }

        /// <summary>
        /// テンプレートが暗部補正の時の処理
        /// </summary>
        /// <param name="sender">ラジオボタン</param>
        /// <param name="e">イベント</param>
        private void radiobuttonTemplateModeDarkArea_Checked(object sender, RoutedEventArgs e)
        {
            // テンプレートが暗部補正の時
            if (this.ParamsUser.Template != VisibilityEnhancementCorrectionModeType.DarkArea)
            {
                // ユーザー設定を「暗部補正」に変更する
                this.ParamsUser.Template = VisibilityEnhancementCorrectionModeType.DarkArea;

                // テンプレートに合わせて各種パラメータを調整する
                this.TemplateChanged();
            }
        }

        /// <summary>
        /// マスクエリアが無効化されていた時の処理
        /// </summary>
        /// <param name="sender">ラジオボタン</param>
        /// <param name="e">イベント</param>
        private void checkboxMaskArea_Checked(object sender, RoutedEventArgs e)
        {
            // マスクエリアが無効化されていた場合
            if (this.ParamsUser.MaskEnable != 1)
            {
                // ユーザー設定を「有効」に変更する
                this.ParamsUser.MaskEnable = 1;
                // 設定変更時の処理
                this.SettingChanged();
            }
        }


        /// <summary>
        /// マスクエリアが有効化されていた時の処理
        /// </summary>
        /// <param name="sender">ラジオボタン</param>
        /// <param name="e">イベント</param>
        private void checkboxMaskArea_Unchecked(object sender, RoutedEventArgs e)
        {
            // マスクエリアが有効化されていた場合
            if (this.ParamsUser.MaskEnable != 0)
            {
                // ユーザー設定を「無効」に変更する
                this.ParamsUser.MaskEnable = 0;
                // 設定変更時の処理
                this.SettingChanged();
            }
        }

        /// <summary>
        /// マスクエリア削除ボタンが押された時の処理
        /// </summary>
        /// <param name="sender">ボタン</param>
        /// <param name="e">イベント</param>
        private void buttonMaskAreaDelete_Click(object sender, RoutedEventArgs e)
        {
            // ユーザー設定のマスクエリアを削除する
            this.ParamsUser.MaskArea.Location = new System.Drawing.Point(0, 0);
            // The mask becomes a zero-sized rectangle at the origin. MaskAreaImageSize keeps its
            // previous value.
            this.ParamsUser.MaskArea.Size = new System.Drawing.Size(0, 0);

            // マスクエリアの座標を反映させる
            Thickness borderMargin = new Thickness(this.ParamsUser.MaskArea.X, this.ParamsUser.MaskArea.Y, 0.0, 0.0);
            // The border is set straight from the zeroed ParamsUser values rather than through
            // ConvRectangle. A zero rectangle needs no scaling, and this avoids the division by
            // the stored reference size.
            this.borderMaskArea.Margin = borderMargin;
            this.borderMaskArea.Width = this.ParamsUser.MaskArea.Width;
            this.borderMaskArea.Height = this.ParamsUser.MaskArea.Height;

            // 設定変更時の処理
            this.SettingChanged();
        }

        /// <summary>
        /// 降雪雨天の補正 有効/無効 ボタンがチェックされていた時の処理
        /// </summary>
        /// <param name="sender">ラジオボタン</param>
        /// <param name="e">イベント</param>
        private void checkboxSnowRainEnable_Checked(object sender, RoutedEventArgs e)
        {
            //  降雪雨天の補正 が無効化されていた場合
            if (this.ParamsUser.SnowEnable != 1)
            {
                // ユーザー設定を「有効」に変更する
                this.ParamsUser.SnowEnable = 1;
                // CheckCorrectionEnable refuses the combination of snow/rain on, noise reduction
                // on and tonal correction off, and shows its modal message before it returns
                // false. On refusal, SnowEnable is restored to 0 before the checkbox is cleared,
                // so the Unchecked event that clearing raises finds nothing to change.
                // SettingChanged runs in both outcomes, so a refusal republishes parameters that
                // have not changed.
                if (this.CheckCorrectionEnable() == false)
                {
                    // ユーザー設定に戻す
                    this.ParamsUser.SnowEnable = 0;
                    ((CheckBox)sender).IsChecked = false;
                }

                // 設定変更時の処理
                this.SettingChanged();
            }
        }

        /// <summary>
        /// 降雪雨天の補正 有効/無効 ボタンのチェックが外れた時の処理
        /// </summary>
        /// <param name="sender">ラジオボタン</param>
        /// <param name="e">イベント</param>
        private void checkboxSnowRainEnable_Unchecked(object sender, RoutedEventArgs e)
        {
            //  降雪雨天の補正 が有効化されていた場合
            if (this.ParamsUser.SnowEnable != 0)
            {
                // ユーザー設定を「無効」に変更する
                this.ParamsUser.SnowEnable = 0;
                // As in the Checked handler, SnowEnable is restored to 1 before IsChecked is set
                // back to true. The Checked event raised by that reset then finds the value
                // already stored and returns without a second check or dialog.
                if (this.CheckCorrectionEnable() == false)
                {
                    // ユーザー設定に戻す
                    this.ParamsUser.SnowEnable = 1;
                    ((CheckBox)sender).IsChecked = true;
                }

                // 設定変更時の処理
                this.SettingChanged();
            }
        }

        /// <summary>
        /// 降雪雨天の補正の 強力モード ボタンがチェックされていた時の処理
        /// </summary>
        /// <param name="sender">ラジオボタン</param>
        /// <param name="e">イベント</param>
        private void radiobuttonSnowRainModeHeavy_Click(object sender, RoutedEventArgs e)
        {
            //  降雪雨天の補正 が通常モードの場合
            if (this.ParamsUser.SnowMode != 0)
            {
                // ユーザー設定を「強力モード」に変更する
                this.ParamsUser.SnowMode = 0;

                // 表示補正
                this.VisibilityUpdate();
                // 設定変更時の処理
                this.SettingChanged();
            }
        }

        /// <summary>
        /// 降雪雨天の補正の 通常モード ボタンがチェックされていた時の処理
        /// </summary>
        /// <param name="sender">ラジオボタン</param>
        /// <param name="e">イベント</param>
        private void radiobuttonSnowRainModeNormal_Click(object sender, RoutedEventArgs e)
        {
            //  降雪雨天の補正 が強力モードの場合
            if (this.ParamsUser.SnowMode != 1)
            {
                // ユーザー設定を「通常モード」に変更する
                this.ParamsUser.SnowMode = 1;

                // 表示補正
                this.VisibilityUpdate();
                // 設定変更時の処理
                this.SettingChanged();
            }
        }
        #endregion

        #region スライダーのイベント処理
        /// <summary>
        /// テンプレート補正強弱が変更さえた時の処理
        /// </summary>
        /// <param name="sender">スライダー</param>
        /// <param name="e">イベント</param>
        private void NotifyPropertyChanged_TemplateLevelSlider_PropertyChanged(object sender, EventArgs e)
        {
            // The try also covers TemplateChanged and every TempParamsSet subscriber it reaches,
            // so an exception there is traced and swallowed, possibly after TemplateLevel has
            // already been updated. If SliderValue holds a fractional double, Convert.ToInt32
            // rounds it to the nearest integer with ties to even: 2.5 is stored as 2 and 3.5 as 4.
            try
            {
                // スライダー値がユーザー設定と違っていたら
                if (this.ParamsUser.TemplateLevel != Convert.ToInt32(this.NotifyPropertyChanged_TemplateLevelSlider.SliderValue))
                {
                    // ユーザー設定の強弱に反映させる
                    this.ParamsUser.TemplateLevel = Convert.ToInt32(this.NotifyPropertyChanged_TemplateLevelSlider.SliderValue);

                    // テンプレートに合わせて各種パラメータを調整する
                    this.TemplateChanged();
                }
            }
            catch (Exception ex)
            {
                // The exception is traced instead of rethrown, so it does not escape into whatever
                // code raised PropertyChanged.
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// 降雪雨天の補正 強弱が変更された時の処理
        /// </summary>
        /// <param name="sender">スライダー</param>
        /// <param name="e">イベント</param>
        private void NotifyPropertyChanged_SnowRainCorrectionLevelSlider_PropertyChanged(object sender, EventArgs e)
        {
            // Unlike the template level, the snow/rain level changes only SnowLevel and
            // republishes. No template is re-applied and the other parameters stay as they are.
            try
            {
                // スライダー値がユーザー設定と違っていたら
                if (this.ParamsUser.SnowLevel != Convert.ToInt32(this.NotifyPropertyChanged_SnowRainCorrectionLevelSlider.SliderValue))
                {
                    // ユーザー設定の強弱に反映させる
                    this.ParamsUser.SnowLevel = Convert.ToInt32(this.NotifyPropertyChanged_SnowRainCorrectionLevelSlider.SliderValue);

                    // 設定変更時の処理
                    this.SettingChanged();
                }
            }
            catch (Exception ex)
            {
                // A failure here leaves SnowLevel at its old value if the conversion threw, or at
                // its new value if a TempParamsSet subscriber threw.
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }
        #endregion

        #region 階調補正のイベント処理
        /// <summary>
        ///  階調補正Enable ボタンがチェックされていた時の処理
        /// </summary>
        /// <param name="sender">ラジオボタン</param>
        /// <param name="e">イベント</param>
        private void checkboxTonalEnable_Checked(object sender, RoutedEventArgs e)
        {
            //  階調補正Enable の補正 が無効化されていた場合
            if (this.ParamsUser.DtccEnable != 1)
            {
                // ユーザー設定を「有効」に変更する
                this.ParamsUser.DtccEnable = 1;
                // This follows the same check-and-revert pattern as the snow/rain checkbox. On
                // refusal, DtccEnable goes back to 0 before the box is unchecked, so the Unchecked
                // handler's guard skips.
                if (this.CheckCorrectionEnable() == false)
                {
                    // ユーザー設定に戻す
                    this.ParamsUser.DtccEnable = 0;
                    ((CheckBox)sender).IsChecked = false;
                }

                // 設定変更時の処理
                this.SettingChanged();
            }
        }

        /// <summary>
        ///  階調補正Enable ボタンのチェックが外れた時の処理
        /// </summary>
        /// <param name="sender">ラジオボタン</param>
        /// <param name="e">イベント</param>
        private void checkboxTonalEnable_Unchecked(object sender, RoutedEventArgs e)
        {
            //  階調補正Enable の補正 が有効化されていた場合
            if (this.ParamsUser.DtccEnable != 0)
            {
                // ユーザー設定を「無効」に変更する
                this.ParamsUser.DtccEnable = 0;
                // Turning tonal correction off is refused when snow/rain and noise reduction are
                // both on. For example, with Snow 1, Frm 1 and Dtcc going from 1 to 0, the message
                // appears, DtccEnable returns to 1 and the box is checked again.
                if (this.CheckCorrectionEnable() == false)
                {
                    // ユーザー設定に戻す
                    this.ParamsUser.DtccEnable = 1;
                    ((CheckBox)sender).IsChecked = true;
                }

                // 設定変更時の処理
                this.SettingChanged();
            }
        }

        /// <summary>
        /// 階調補正Modeが「自動」の時の処理
        /// </summary>
        /// <param name="sender">ラジオボタン</param>
        /// <param name="e">イベント</param>
        private void conboboxTonalModeContrast_Selected(object sender, RoutedEventArgs e)
        {
            // 階調補正Modeが「自動」の時
            if (this.ParamsUser.DtccMode != 0)
            {
                // ユーザー設定を「自動」に変更する
                this.ParamsUser.DtccMode = 0;

                // 設定変更時の処理
                this.SettingChanged();
            }
        }

        /// <summary>
        /// 階調補正Modeが「逆光」の時の処理
        /// </summary>
        /// <param name="sender">ラジオボタン</param>
        /// <param name="e">イベント</param>
        private void conboboxTonalModeBacklight_Selected(object sender, RoutedEventArgs e)
        {
            // 階調補正Modeが「逆光」の時
            if (this.ParamsUser.DtccMode != 1)
            {
                // ユーザー設定を「逆光」に変更する
                this.ParamsUser.DtccMode = 1;

                // 設定変更時の処理
                this.SettingChanged();
            }
        }

        /// <summary>
        /// 階調補正Modeが「暗部」の時の処理
        /// </summary>
        /// <param name="sender">ラジオボタン</param>
        /// <param name="e">イベント</param>
        private void conboboxTonalModeDarkArea_Selected(object sender, RoutedEventArgs e)
        {
            // 階調補正Modeが「暗部」の時
            if (this.ParamsUser.DtccMode != 2)
            {
                // ユーザー設定を「暗部」に変更する
                this.ParamsUser.DtccMode = 2;

                // 設定変更時の処理
                this.SettingChanged();
            }
        }

        /// <summary>
        /// 階調補正Modeが「逆光低減」の時の処理
        /// </summary>
        /// <param name="sender">ラジオボタン</param>
        /// <param name="e">イベント</param>
        private void conboboxTonalModeLightArea_Selected(object sender, RoutedEventArgs e)
        {
            // 階調補正Modeが「逆光低減」の時
            if (this.ParamsUser.DtccMode != 3)
            {
                // ユーザー設定を「逆光低減」に変更する
                this.ParamsUser.DtccMode = 3;

                // 設定変更時の処理
                this.SettingChanged();
            }
        }

        /// <summary>
        /// 階調補正Level が変更された時の処理
        /// </summary>
        /// <param name="sender">スライダー</param>
        /// <param name="e">イベント</param>
        private void NotifyPropertyChanged_TonalCorrectionLevelSlider_PropertyChanged(object sender, EventArgs e)
        {
            // Stored as DtccLevel. When the slider already equals the stored value, as after
            // InitialDisp reloads it, nothing is republished.
            try
            {
                // スライダー値がユーザー設定と違っていたら
                if (this.ParamsUser.DtccLevel != Convert.ToInt32(this.NotifyPropertyChanged_TonalCorrectionLevelSlider.SliderValue))
                {
                    // ユーザー設定の強弱に反映させる
                    this.ParamsUser.DtccLevel = Convert.ToInt32(this.NotifyPropertyChanged_TonalCorrectionLevelSlider.SliderValue);

                    // 設定変更時の処理
                    this.SettingChanged();
                }
            }
            catch (Exception ex)
            {
                // Tracing keeps a bad value or a failing subscriber from interrupting further
                // slider updates.
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// 階調補正明るさが変更された時の処理
        /// </summary>
        /// <param name="sender">スライダー</param>
        /// <param name="e">イベント</param>
        private void NotifyPropertyChanged_TonalBrightnessSlider_PropertyChanged(object sender, EventArgs e)
        {
            // The brightness slider maps to DtccBrightness, using the same compare, convert and
            // publish steps as the other sliders.
            try
            {
                // スライダー値がユーザー設定と違っていたら
                if (this.ParamsUser.DtccBrightness != Convert.ToInt32(this.NotifyPropertyChanged_TonalBrightnessSlider.SliderValue))
                {
                    // ユーザー設定の明るさに反映させる
                    this.ParamsUser.DtccBrightness = Convert.ToInt32(this.NotifyPropertyChanged_TonalBrightnessSlider.SliderValue);

                    // 設定変更時の処理
                    this.SettingChanged();
                }
            }
            catch (Exception ex)
            {
                // If the conversion throws, DtccBrightness keeps its previous value.
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// 階調補正鮮明度が変更された時の処理
        /// </summary>
        /// <param name="sender">スライダー</param>
        /// <param name="e">イベント</param>
        private void NotifyPropertyChanged_TonalChromaSlider_PropertyChanged(object sender, EventArgs e)
        {
            // The chroma slider is stored in DtccColorLevel.
            try
            {
                // スライダー値がユーザー設定と違っていたら
                if (this.ParamsUser.DtccColorLevel != Convert.ToInt32(this.NotifyPropertyChanged_TonalChromaSlider.SliderValue))
                {
                    // ユーザー設定の鮮明度に反映させる
                    this.ParamsUser.DtccColorLevel = Convert.ToInt32(this.NotifyPropertyChanged_TonalChromaSlider.SliderValue);

                    // 設定変更時の処理
                    this.SettingChanged();
                }
            }
            catch (Exception ex)
            {
                // If a subscriber throws, it is traced only after DtccColorLevel has already taken
                // the new value.
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// 階調補正処理範囲が変更された時の処理
        /// </summary>
        /// <param name="sender">スライダー</param>
        /// <param name="e">イベント</param>
        private void NotifyPropertyChanged_TonalRadiusSlider_PropertyChanged(object sender, EventArgs e)
        {
            // The radius slider is stored in DtccCSize.
            try
            {
                // スライダー値がユーザー設定と違っていたら
                if (this.ParamsUser.DtccCSize != Convert.ToInt32(this.NotifyPropertyChanged_TonalRadiusSlider.SliderValue))
                {
                    // ユーザー設定の処理範囲に反映させる
                    this.ParamsUser.DtccCSize = Convert.ToInt32(this.NotifyPropertyChanged_TonalRadiusSlider.SliderValue);

                    // 設定変更時の処理
                    this.SettingChanged();
                }
            }
            catch (Exception ex)
            {
                // As with the other sliders, an exception is logged to Trace and the window
                // carries on.
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }
        #endregion

        #region 多次元ノイズ除去のイベント処理
        /// <summary>
        ///  多次元ノイズ除去Enable ボタンがチェックされていた時の処理
        /// </summary>
        /// <param name="sender">ラジオボタン</param>
        /// <param name="e">イベント</param>
        private void checkboxMFNREnable_Checked(object sender, RoutedEventArgs e)
        {
            //  多次元ノイズ除去Enable の 補正 が無効化されていた場合
            if (this.ParamsUser.FrmEnable != 1)
            {
                // ユーザー設定を「有効」に変更する
                this.ParamsUser.FrmEnable = 1;
                // Enabling noise reduction is refused when snow/rain is on and tonal correction is
                // off. FrmEnable is restored to 0 before the box is unchecked, so the resulting
                // Unchecked event finds nothing to change.
                if (this.CheckCorrectionEnable() == false)
                {
                    // ユーザー設定に戻す
                    this.ParamsUser.FrmEnable = 0;
                    ((CheckBox)sender).IsChecked = false;
                }
                // 設定変更時の処理
                this.SettingChanged();
            }
        }

        /// <summary>
        /// 多次元ノイズ除去Enable ボタンのチェックが外れた時の処理
        /// </summary>
        /// <param name="sender">ラジオボタン</param>
        /// <param name="e">イベント</param>
        private void checkboxMFNREnable_Unchecked(object sender, RoutedEventArgs e)
        {
            //  多次元ノイズ除去Enable の 補正 が有効化されていた場合
            if (this.ParamsUser.FrmEnable != 0)
            {
                // ユーザー設定を「無効」に変更する
                this.ParamsUser.FrmEnable = 0;
                // On refusal, FrmEnable is restored to 1 before the box is re-checked, so the
                // Checked event raised by that reset returns through its guard.
                if (this.CheckCorrectionEnable() == false)
                {
                    // ユーザー設定に戻す
                    this.ParamsUser.FrmEnable = 1;
                    ((CheckBox)sender).IsChecked = true;
                }
                // 設定変更時の処理
                this.SettingChanged();
            }
        }

        /// <summary>
        /// 多次元ノイズ除去強弱が変更された時の処理
        /// </summary>
        /// <param name="sender">スライダー</param>
        /// <param name="e">イベント</param>
        private void NotifyPropertyChanged_MFNRCorrectionLevelSlider_PropertyChanged(object sender, EventArgs e)
        {
            // The noise-reduction strength slider is stored in FrmNoiseLevel.
            try
            {
                // スライダー値がユーザー設定と違っていたら
                if (this.ParamsUser.FrmNoiseLevel != Convert.ToInt32(this.NotifyPropertyChanged_MFNRCorrectionLevelSlider.SliderValue))
                {
                    // ユーザー設定の強弱に反映させる
                    this.ParamsUser.FrmNoiseLevel = Convert.ToInt32(this.NotifyPropertyChanged_MFNRCorrectionLevelSlider.SliderValue);

                    // 設定変更時の処理
                    this.SettingChanged();
                }
            }
            catch (Exception ex)
            {
                // A failure is traced. FrmNoiseLevel ends up converted or unchanged depending on
                // which step threw.
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// 多次元ノイズ除去MotionTypeが「固定」の時の処理
        /// </summary>
        /// <param name="sender">ラジオボタン</param>
        /// <param name="e">イベント</param>
        private void comboboxMFNRMotionTypeFixed_Selected(object sender, RoutedEventArgs e)
        {
            // 多次元ノイズ除去MotionTypeが「固定」の時
            if (this.ParamsUser.FrmType != 0)
            {
                // ユーザー設定を「固定」に変更する
                this.ParamsUser.FrmType = 0;

                // 設定変更時の処理
                this.SettingChanged();
            }
        }

        /// <summary>
        /// 多次元ノイズ除去MotionTypeが「パン」の時の処理
        /// </summary>
        /// <param name="sender">ラジオボタン</param>
        /// <param name="e">イベント</param>
        private void comboboxMFNRMotionTypePan_Selected(object sender, RoutedEventArgs e)
        {
            // 多次元ノイズ除去MotionTypeが「パン」の時
            if (this.ParamsUser.FrmType != 1)
            {
                // ユーザー設定を「パン」に変更する
                this.ParamsUser.FrmType = 1;

                // 設定変更時の処理
                this.SettingChanged();
            }
        }

        /// <summary>
        /// 多次元ノイズ除去MotionTypeが「パン・ティルト」の時の処理
        /// </summary>
        /// <param name="sender">ラジオボタン</param>
        /// <param name="e">イベント</param>
        private void comboboxMFNRMotionTypePanTilt_Selected(object sender, RoutedEventArgs e)
        {
            // 多次元ノイズ除去MotionTypeが「パン・ティルト」の時
            if (this.ParamsUser.FrmType != 2)
            {
                // ユーザー設定を「パン・ティルト」に変更する
                this.ParamsUser.FrmType = 2;

                // 設定変更時の処理
                this.SettingChanged();
            }
        }

        /// <summary>
        /// 多次元ノイズ除去MotionTypeが「パン・ティルト・ズーム」の時の処理
        /// </summary>
        /// <param name="sender">ラジオボタン</param>
        /// <param name="e">イベント</param>
        private void comboboxMFNRMotionTypePanTiltZoom_Selected(object sender, RoutedEventArgs e)
        {
            // 多次元ノイズ除去MotionTypeが「パン・ティルト・ズーム」の時
            if (this.ParamsUser.FrmType != 3)
            {
                // ユーザー設定を「パン・ティル・ズーム」に変更する
                this.ParamsUser.FrmType = 3;

                // 設定変更時の処理
                this.SettingChanged();
            }
        }

        /// <summary>
        /// 多次元ノイズ除去MotionTypeが「自由視点」の時の処理
        /// </summary>
        /// <param name="sender">ラジオボタン</param>
        /// <param name="e">イベント</param>
        private void comboboxMFNRMotionTypeFree_Selected(object sender, RoutedEventArgs e)
        {
            // 多次元ノイズ除去MotionTypeが「自由」の時
            if (this.ParamsUser.FrmType != 4)
            {
                // ユーザー設定を「自由」に変更する
                this.ParamsUser.FrmType = 4;

                // 設定変更時の処理
                this.SettingChanged();
            }
        }

        /// <summary>
        /// 多次元ノイズ除去カメラ動き精度が変更された時の処理
        /// </summary>
        /// <param name="sender">スライダー</param>
        /// <param name="e">イベント</param>
        private void NotifyPropertyChanged_MFNRMotionAccuracySlider_PropertyChanged(object sender, EventArgs e)
        {
            // The motion-accuracy slider is stored in FrmPrecision.
            try
            {
                // スライダー値がユーザー設定と違っていたら
                if (this.ParamsUser.FrmPrecision != Convert.ToInt32(this.NotifyPropertyChanged_MFNRMotionAccuracySlider.SliderValue))
                {
                    // ユーザー設定のカメラ動き精度に反映させる
                    this.ParamsUser.FrmPrecision = Convert.ToInt32(this.NotifyPropertyChanged_MFNRMotionAccuracySlider.SliderValue);

                    // 設定変更時の処理
                    this.SettingChanged();
                }
            }
            catch (Exception ex)
            {
                // The exception is traced, and the slider may then differ from FrmPrecision until
                // the next successful change.
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// 多次元ノイズ除去カメラ動き範囲が変更された時の処理
        /// </summary>
        /// <param name="sender">スライダー</param>
        /// <param name="e">イベント</param>
        private void NotifyPropertyChanged_MFNRMotionRangeSlider_PropertyChanged(object sender, EventArgs e)
        {
            // The motion-range slider is stored in FrmRange.
            try
            {
                // スライダー値がユーザー設定と違っていたら
                if (this.ParamsUser.FrmRange != Convert.ToInt32(this.NotifyPropertyChanged_MFNRMotionRangeSlider.SliderValue))
                {
                    // ユーザー設定のカメラ動き範囲に反映させる
                    this.ParamsUser.FrmRange = Convert.ToInt32(this.NotifyPropertyChanged_MFNRMotionRangeSlider.SliderValue);

                    // 設定変更時の処理
                    this.SettingChanged();
                }
            }
            catch (Exception ex)
            {
                // The exception is traced and does not propagate.
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        ///  多次元ノイズ除去DetectModeが「標準」だった時の処理
        /// </summary>
        /// <param name="sender">ラジオボタン</param>
        /// <param name="e">イベント</param>
        private void radiobuttonMFNRDetectModeNormal_Checked(object sender, RoutedEventArgs e)
        {
            //  多次元ノイズ除去DetectModeが「標準」の場合
            if (this.ParamsUser.FrmDetectMode != 1)
            {
                // ユーザー設定を「標準」に変更する
                this.ParamsUser.FrmDetectMode = 1;

                // 設定変更時の処理
                this.SettingChanged();
            }
        }

        /// <summary>
        ///  多次元ノイズ除去DetectModeが「高速」だった時の処理
        /// </summary>
        /// <param name="sender">ラジオボタン</param>
        /// <param name="e">イベント</param>
        private void radiobuttonMFNRDetectModeFast_Checked(object sender, RoutedEventArgs e)
        {
            //  多次元ノイズ除去DetectModeが「高速」の場合
            if (this.ParamsUser.FrmDetectMode != 0)
            {
                // ユーザー設定を「高速」に変更する
                this.ParamsUser.FrmDetectMode = 0;

                // 設定変更時の処理
                this.SettingChanged();
            }
        }

        /// <summary>
        /// 多次元ノイズ除去シーン変化検出強弱が変更された時の処理
        /// </summary>
        /// <param name="sender">スライダー</param>
        /// <param name="e">イベント</param>
        private void NotifyPropertyChanged_MFNRDetectLevelSlider_PropertyChanged(object sender, EventArgs e)
        {
            // The scene-change detection strength slider is stored in FrmDetectLevel.
            // FrmDetectMode is set separately, by the two radio buttons above.
            try
            {
                // スライダー値がユーザー設定と違っていたら
                if (this.ParamsUser.FrmDetectLevel != Convert.ToInt32(this.NotifyPropertyChanged_MFNRDetectLevelSlider.SliderValue))
                {
                    // ユーザー設定のシーン変化検出に反映させる
                    this.ParamsUser.FrmDetectLevel = Convert.ToInt32(this.NotifyPropertyChanged_MFNRDetectLevelSlider.SliderValue);

                    // 設定変更時の処理
                    this.SettingChanged();
                }
            }
            catch (Exception ex)
            {
                // The exception is traced. FrmDetectLevel is left as it stood when the exception
                // occurred.
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }
        #endregion

        #region マスクエリアのイベント処理
        /// <summary>
        /// 表示画像部分でマウスのボタンが押された時の処理
        /// </summary>
        /// <param name="sender">グリッド</param>
        /// <param name="e">イベント</param>
        private void gridBefore_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The position is measured against imageBefore even though the event comes from
            // gridBefore, so the anchor is in image display coordinates. Those coordinates are
            // what MouseUp stores and what ConvRectangle rescales.
            if (sender != null)
            {
                // マウスがマスクエリアを示していたら
                if (e.ChangedButton == MouseButton.Left)
                {
                    // 表示画像部分のマウスカーソルの座標を記録する
                    Point gridClickPos = e.GetPosition(this.imageBefore);
                    // Only a left press strictly inside the image arms a drag: 0 ≤ x < ActualWidth
                    // and 0 ≤ y < ActualHeight. Presses elsewhere leave the current mask and flags
                    // untouched.
                    if (0.0 <= gridClickPos.X && gridClickPos.X < this.imageBefore.ActualWidth &&
                        0.0 <= gridClickPos.Y && gridClickPos.Y < this.imageBefore.ActualHeight)
                    {
                        // クリックした座標を記録する
                        this.MouseDownedPoint = gridClickPos;

                        // マウスがクリックされた事にする
                        this.MouseDowned = true;
                        // マウスの移動を停止する
                        this.Dragging = false;

                        // Capture keeps MouseMove and MouseUp coming to gridBefore even after the
                        // cursor leaves it. That is why MouseMove clamps coordinates and why
                        // MouseUp always releases the capture.
                        this.gridBefore.CaptureMouse();
                    }
                }
            }
        }

        /// <summary>
        /// 表示画像部分でマウスのボタンが離された時の処理
        /// </summary>
        /// <param name="sender">グリッド</param>
        /// <param name="e">イベント</param>
        private void gridBefore_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // A press that never moved past the drag threshold leaves Dragging false. A plain
            // click therefore commits nothing and keeps the stored mask.
            if (sender != null)
            {
                // マスクエリアの移動が有効中だったら
                if (e.ChangedButton == MouseButton.Left)
                {
                    // マスクエリアの移動中の場合
                    if (this.Dragging == true)
                    {
                        // 最後に移動したマスクエリアをユーザー設定に反映させる

                        try
                        {
                            // マスクエリアの位置
                            this.ParamsUser.MaskArea.X = Convert.ToInt32(borderMaskArea.Margin.Left);
                            // Margins and sizes are doubles. Convert.ToInt32 rounds them to whole
                            // pixels with ties to even, so a Left of 12.5 is stored as 12.
                            this.ParamsUser.MaskArea.Y = Convert.ToInt32(borderMaskArea.Margin.Top);
                            // マスクエリアのサイズ
                            this.ParamsUser.MaskArea.Width = Convert.ToInt32(borderMaskArea.Width);
                            // Width and Height are non-negative, because MouseMove normalises the
                            // rectangle before writing the border.
                            this.ParamsUser.MaskArea.Height = Convert.ToInt32(borderMaskArea.Height);
                            // 変換対象の座標
                            this.ParamsUser.MaskAreaImageSize.Width = Convert.ToInt32(this.imageBefore.ActualWidth);
                            // The displayed image size is stored with the rectangle as its
                            // reference frame. A mask drawn while the image shows at 400×225 keeps
                            // 400 and 225, and ConvRectangle scales from those later.
                            this.ParamsUser.MaskAreaImageSize.Height = Convert.ToInt32(this.imageBefore.ActualHeight);
                        }
                        catch (Exception ex)
                        {
                            // If a conversion throws, the fields assigned before it keep their new
                            // values and the rest keep their old ones. SettingChanged still runs
                            // below.
                            System.Diagnostics.Trace.WriteLine(ex.ToString());
                        }

                        // 設定変更時の処理
                        this.SettingChanged();
                    }
                }
            }
            // マスクエリア操作を終了する
            this.MouseDowned = false;
            // The flags are cleared for every button-up, including other buttons and a left click
            // that never became a drag, so the next press starts from a clean state.
            this.Dragging = false;
            if (this.gridBefore.IsMouseCaptured)
            {
                // Capture is released only if it is held, which covers ups that arrive without a
                // preceding in-image press.
                this.gridBefore.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// 表示画像部分でマウスが移動した時の処理
        /// </summary>
        /// <param name="sender">グリッド</param>
        /// <param name="e">イベント</param>
        private void gridBefore_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves without the left button held are ignored, so hovering never changes the mask.
            if (sender != null)
            {
                // マウスが移動している場合
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // マウスのカーソルの位置座標を記録する
                    var gridMovePos = e.GetPosition(this.imageBefore);

                    // マスクエリアをソンザイしているグリッド範囲外まで引っ張られた場合、最終位置修正を行う
                    if (gridMovePos.X < 0.0)
                    {
                        // Clamping to 0..ActualWidth and 0..ActualHeight keeps the rectangle
                        // inside the image while capture delivers positions from outside it. For
                        // example, x = -15 becomes 0.
                        gridMovePos.X = 0.0;
                    }
                    else if (this.imageBefore.ActualWidth < gridMovePos.X)
                    {
                        // The upper bound allows exactly ActualWidth, which MouseDown rejects as
                        // an anchor, so a drag can still reach the right edge.
                        gridMovePos.X = this.imageBefore.ActualWidth;
                    }
                    if (gridMovePos.Y < 0.0)
                    {
                        gridMovePos.Y = 0.0;
                    }
                    else if (this.imageBefore.ActualHeight < gridMovePos.Y)
                    {
                        // For example, with ActualHeight 180 a cursor at y = 260 is treated as
                        // 180.
                        gridMovePos.Y = this.imageBefore.ActualHeight;
                    }

                    // マウスがクリックされていたら
                    if (this.MouseDowned == true)
                    {
                        // 移動があったらマスク設定移動開始と見做す
                        if (Math.Abs(gridMovePos.X - this.MouseDownedPoint.X) > 10.0 || Math.Abs(gridMovePos.Y - this.MouseDownedPoint.Y) > 10.0)
                        {
                            // ドラッグ中にする
                            this.MouseDowned = false;
                            // A drag starts once the cursor is more than 10 units from the anchor
                            // on either axis; smaller movement still counts as a click.
                            // MouseDowned is cleared so the threshold test is skipped for the rest
                            // of this drag.
                            this.Dragging = true;
                        }
                    }

                    // マスクエリアを移動している場合
                    if (this.Dragging == true)
                    {
                        // マスクエリアの変更前設定
                        Thickness dragMargin = new Thickness(0.0, 0.0, 0.0, 0.0);

                        // マウスのカーソルがｘ座標がクリックした時よりプラスで移動していた場合
                        if (gridMovePos.X >= this.MouseDownedPoint.X)
                        {
                            // The rectangle is normalised so that Left and Top are the smaller
                            // coordinates and Width and Height are non-negative, whichever way the
                            // drag goes. For example, anchor (50, 40) and cursor (30, 90) give
                            // Left 30, Width 20, Top 40 and Height 50.
                            dragMargin.Left = this.MouseDownedPoint.X;
                            this.borderMaskArea.Width = gridMovePos.X - this.MouseDownedPoint.X;
                        }
                        else // マウスがｘ座標がクリックした時よりマイナス移動していた場合
                        {
                            // When dragging left of the anchor, the cursor becomes the left edge
                            // and the anchor becomes the right edge.
                            dragMargin.Left = gridMovePos.X;
                            this.borderMaskArea.Width = this.MouseDownedPoint.X - gridMovePos.X;
                        }

                        // マウスがｙ座標がクリックした時よりプラス移動していた場合
                        if (gridMovePos.Y >= this.MouseDownedPoint.Y)
                        {
                            // When dragging down from the anchor, the anchor stays the top edge.
                            dragMargin.Top = this.MouseDownedPoint.Y;
                            this.borderMaskArea.Height = gridMovePos.Y - this.MouseDownedPoint.Y;
                        }
                        else // マウスがｙ座標がクリックした時よりマイナス移動していた場合
                        {
                            dragMargin.Top = gridMovePos.Y;
                            // Only Left and Top of the Thickness are filled in. Right and Bottom
                            // stay 0, and the explicit Width and Height set the border's extent.
                            this.borderMaskArea.Height = this.MouseDownedPoint.Y - gridMovePos.Y;
                        }

                        // マスクエリアを再設定する
                        this.borderMaskArea.Margin = dragMargin;
                    }
                }
            }
        }

        /// <summary>
        /// 表示画像部分のサイズが変更された時の処理
        /// </summary>
        /// <param name="sender">グリッド</param>
        /// <param name="e">イベント</param>
        private void imageBefore_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // 現在の表示用画像のサイズからユーザー設定のマスクエリアの枠を表示されているサイズに変換する

            // 変換前のサイズ
            System.Drawing.Size srcMaskAreaImageSize = new System.Drawing.Size(this.ParamsUser.MaskAreaImageSize.Width, this.ParamsUser.MaskAreaImageSize.Height);
            // Every resize scales from the ParamsUser rectangle and its stored reference size, not
            // from the border's current values, so truncation from earlier resizes does not
            // accumulate.
            System.Drawing.Size dstMaskAreaImageSize = new System.Drawing.Size(Convert.ToInt32(this.imageBefore.ActualWidth), Convert.ToInt32(this.imageBefore.ActualHeight));
            // 変換後のマスク枠
            System.Drawing.Rectangle replaceMaskArea = ConvRectangle(this.ParamsUser.MaskArea, srcMaskAreaImageSize, dstMaskAreaImageSize);

            // マスクエリアの座標を反映させる
            this.borderMaskArea.Margin = new Thickness(replaceMaskArea.X, replaceMaskArea.Y, 0.0, 0.0);
            // ParamsUser is not changed here; only the border drawn over the image moves to match
            // the new display size.
            this.borderMaskArea.Width = replaceMaskArea.Width;
            this.borderMaskArea.Height = replaceMaskArea.Height;
        }
        #endregion

        #region その他のイベント処理
        /// <summary>
        /// 再画像取得の更新タイマーの更新時処理
        /// </summary>
        /// <param name="sender">タイマー</param>
        /// <param name="e">イベント</param>
        private void ImageUpdateTimer_Tick(object sender, EventArgs e)
        {
            // One request goes out per tick, whether or not the previous one has been answered.
            // The window displays new images only when SetImage is called.
            if (this.RequireUpdateImage != null)
            {
                this.RequireUpdateImage(this, new EventArgs());
            }
        }
        #endregion
        #endregion

        #region メソッド
        /// <summary>
        /// 編集中の設定変更を防止
        /// </summary>
        /// <param name="enable">有効</param>
        public void EditFreeze(bool enable)
        {
            // Passing true disables the whole window, which through IsEnabled inheritance disables
            // its child controls, and pauses the image timer. Passing false reverses both.
            if (enable == true)
            {
                // 画像再取得の更新用タイマー
                if (this.ImageUpdateTimer != null)
                {
                    // While the window is frozen, no RequireUpdateImage requests are raised.
                    this.ImageUpdateTimer.Stop();
                }
                this.IsEnabled = false;
            }
            else
            {
                // 画像再取得の更新用タイマー
                if (this.ImageUpdateTimer != null)
                {
                    // Start after Stop begins a fresh interval, so the next request comes a full
                    // second after unfreezing.
                    this.ImageUpdateTimer.Start();
                }
                this.IsEnabled = true;
            }
        }

        /// <summary>
        /// 変換前への画像をセットする
        /// </summary>
        /// <param name="before">変換前の画像</param>
        /// <param name="after">変換後の画像</param>
        public void SetImage(System.Drawing.Image before, System.Drawing.Image after)
        {
            // A null argument keeps the image currently shown on that side, so a caller can
            // refresh just one of the two.
            if (before != null)
            {
                System.Drawing.Bitmap oldBefore = this.BeforeImageBitmap;
                // new Bitmap(Image) draws the supplied image into a new bitmap that this window
                // owns, so the caller can dispose its own image afterwards.
                this.BeforeImageBitmap = new System.Drawing.Bitmap(before);
                if (oldBefore != null)
                {
                    // The old bitmap is disposed only after the field points at its replacement,
                    // so the field never refers to a disposed bitmap.
                    oldBefore.Dispose();
                }
            }

            if (after != null)
            {
                System.Drawing.Bitmap oldAfter = this.AfterImageBitmap;
                // The after image follows the same copy, replace, then dispose order as the before
                // image.
                this.AfterImageBitmap = new System.Drawing.Bitmap(after);
                if (oldAfter != null)
                {
                    oldAfter.Dispose();
                }
            }

            // 画像表示
            DispImage();
        }

        /// <summary>
        /// 遅延される可能性がある現在の画像取得設定を、再度設定しなおす
        /// </summary>
        public void RetryTempParamSet()
        {
            // 現在の画像取得設定に反映
            this.SettingChanged();
        }
        #endregion

        #region privateメソッド
        /// <summary>
        /// 表示初期化
        /// </summary>
        private void InitialDisp()
        {
            // 名前
            this.textboxName.Text = this.ParamsUser.Name;
            // テンプレートモード
            switch (this.ParamsUser.Template)
            {
                // If checking a radio button raises its Checked handler, that handler's guard
                // finds ParamsUser.Template already equal and returns, so reloading does not call
                // TemplateChanged again.
                case VisibilityEnhancementCorrectionModeType.SnowRain:
                    this.radiobuttonTemplateModeSnowRain.IsChecked = true;
                    break;
                case VisibilityEnhancementCorrectionModeType.FogMist:
                    this.radiobuttonTemplateModeFogMist.IsChecked = true;
                    break;
                case VisibilityEnhancementCorrectionModeType.Backlight:
                    this.radiobuttonTemplateModeBacklight.IsChecked = true;
                    break;
                case VisibilityEnhancementCorrectionModeType.DarkArea:
                    this.radiobuttonTemplateModeDarkArea.IsChecked = true;
                    break;
                // An unrecognised template value checks no radio button and leaves the previous
                // selection as it was.
                default:
                    break;
            }
            // テンプレートの強弱
            this.NotifyPropertyChanged_TemplateLevelSlider.SliderValue = this.ParamsUser.TemplateLevel;

            // マスク設定
            if (this.ParamsUser.MaskEnable == 0)
            {
                // MaskEnable 0 unchecks the box and any other value checks it, while the handlers
                // only ever store 0 or 1.
                this.checkboxMaskArea.IsChecked = false;
            }
            else
            {
                this.checkboxMaskArea.IsChecked = true;
            }
            // ConvRectangle divides by the stored reference size. A zero width or height throws
            // DivideByZeroException, which is traced here and leaves the border where it was.
            try
            {
                // 変換前のサイズ
                System.Drawing.Size srcMaskAreaImageSize = this.ParamsUser.MaskAreaImageSize;
                // The target size here is gridBefore's actual size, whereas
                // imageBefore_SizeChanged and MouseUp use imageBefore's size.
                System.Drawing.Size dstMaskAreaImageSize = new System.Drawing.Size(Convert.ToInt32(this.gridBefore.ActualWidth), Convert.ToInt32(this.gridBefore.ActualHeight));
                // 変換後のマスク枠
                System.Drawing.Rectangle replaceMaskArea = ConvRectangle(this.ParamsUser.MaskArea, srcMaskAreaImageSize, dstMaskAreaImageSize);

                // マスクエリアの座標を反映させる
                this.borderMaskArea.Margin = new Thickness(replaceMaskArea.X, replaceMaskArea.Y, 0.0, 0.0);
                this.borderMaskArea.Width = replaceMaskArea.Width;
                this.borderMaskArea.Height = replaceMaskArea.Height;

            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }

            // 降雪雨天の補正 Enable
            if (this.ParamsUser.SnowEnable == 0)
            {
                // As with the mask, SnowEnable 0 unchecks the box and any non-zero value checks
                // it.
                this.checkboxSnowRainEnable.IsChecked = false;
            }
            else
            {
                this.checkboxSnowRainEnable.IsChecked = true;
            }
            // 降雪雨天の補正 通常・強力モード
            if (this.ParamsUser.SnowMode == 0)
            {
                // SnowMode 0 means heavy mode and any other value means normal, matching the two
                // Click handlers, which write 0 and 1.
                this.radiobuttonSnowRainModeHeavy.IsChecked = true;
            }
            else
            {
                this.radiobuttonSnowRainModeNormal.IsChecked = true;
            }
            // 降雪雨天の補正 強弱
            this.NotifyPropertyChanged_SnowRainCorrectionLevelSlider.SliderValue = this.ParamsUser.SnowLevel;

            // 階調補正 Enable
            if (this.ParamsUser.DtccEnable == 0)
            {
                this.checkboxTonalEnable.IsChecked = false;
            }
            else
            {
                this.checkboxTonalEnable.IsChecked = true;
            }
            // 階調補正 Mode
            switch(this.ParamsUser.DtccMode)
            {
                // DtccMode values 0 to 3 select the contrast, backlight, dark-area and light-area
                // items. Any other value leaves the combobox selection as it was.
                case 0:
                    this.comboboxitemTonalCorrectionModeCotrast.IsSelected = true;
                    break;
                case 1:
                    this.comboboxitemTonalCorrectionModeBacklihgt.IsSelected = true;
                    break;
                case 2:
                    this.comboboxitemTonalCorrectionModeDarkArea.IsSelected = true;
                    break;
                case 3:
                    this.comboboxitemTonalCorrectionModeLightArea.IsSelected = true;
                    break;
            }
            // 階調補正 Level
            this.NotifyPropertyChanged_TonalCorrectionLevelSlider.SliderValue = this.ParamsUser.DtccLevel;
            // 階調補正 明るさ
            this.NotifyPropertyChanged_TonalBrightnessSlider.SliderValue = this.ParamsUser.DtccBrightness;
            // 階調補正 鮮明度
            this.NotifyPropertyChanged_TonalChromaSlider.SliderValue = this.ParamsUser.DtccColorLevel;
            // 階調補正 処理範囲
            this.NotifyPropertyChanged_TonalRadiusSlider.SliderValue = this.ParamsUser.DtccCSize;

            // 多次元ノイズ除去補正Enable
            if (this.ParamsUser.FrmEnable == 0)
            {
                // FrmEnable 0 unchecks the noise-reduction box and any non-zero value checks it.
                this.checkboxMFNREnable.IsChecked = false;
            }
            else
            {
                this.checkboxMFNREnable.IsChecked = true;
            }
            // 多次元ノイズ除去補正強弱
            this.NotifyPropertyChanged_MFNRCorrectionLevelSlider.SliderValue = this.ParamsUser.FrmNoiseLevel;
            // 多次元ノイズ除去MotionType
            switch (this.ParamsUser.FrmType)
            {
                // FrmType values 0 to 4 select fixed, pan, pan-tilt, pan-tilt-zoom and free.
                // Values outside that range change no selection.
                case 0:
                    this.comboboxitemMultiFrameNRModeFixed.IsSelected = true;
                    break;
                case 1:
                    this.comboboxitemMultiFrameNRModePan.IsSelected = true;
                    break;
                case 2:
                    this.comboboxitemMultiFrameNRModePanTilt.IsSelected = true;
                    break;
                case 3:
                    this.comboboxitemMultiFrameNRModePanTiltZoom.IsSelected = true;
                    break;
                case 4:
                    this.comboboxitemMultiFrameNRModeFree.IsSelected = true;
                    break;
            }
            // 多次元ノイズ除去カメラ動き精度
            this.NotifyPropertyChanged_MFNRMotionAccuracySlider.SliderValue = this.ParamsUser.FrmPrecision;
            // 多次元ノイズ除去カメラ動き範囲
            this.NotifyPropertyChanged_MFNRMotionRangeSlider.SliderValue = this.ParamsUser.FrmRange;
            // 多次元ノイズ除去DetectMode
            if (this.ParamsUser.FrmDetectMode == 0)
            {
                // FrmDetectMode 0 selects fast and anything else selects normal. This is the
                // inverse of the radio handlers, which store 0 for fast and 1 for normal.
                this.radiobuttonMFNRDetectModeFast.IsChecked = true;
            }
            else
            {
                // VisibilityUpdate runs after this, once the heavy/normal radio has been set,
                // because it reads that radio's state.
                this.radiobuttonMFNRDetectModeNormal.IsChecked = true;
            }
            // 多次元ノイズ除去シーン変化検出強弱
            this.NotifyPropertyChanged_MFNRDetectLevelSlider.SliderValue = this.ParamsUser.FrmDetectLevel;

            // 表示補正
            this.VisibilityUpdate();
        }

        /// <summary>
        /// 画像初期化
        /// </summary>
        private void InitialImage()
        {
            // 変換前の画像が設定されていなかったら
            if (this.BeforeImageBitmap == null)
            {
                // 変換前の初期画像を作る
                this.BeforeImageBitmap = new System.Drawing.Bitmap(320, 180);
                // The 320×180 gray placeholders are created only when no image arrived through
                // SetImage before the window loaded.
                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(this.BeforeImageBitmap);
                g.FillRectangle(System.Drawing.Brushes.Gray, 0, 0, this.BeforeImageBitmap.Width, this.BeforeImageBitmap.Height);
                // The Graphics object is disposed once the fill is done; the bitmap itself stays
                // in the field.
                g.Dispose();
            }

            // 変換後の画像が設定されていなかったら
            if (this.AfterImageBitmap == null)
            {
                // 変換後の初期画像を作る
                this.AfterImageBitmap = new System.Drawing.Bitmap(320, 180);
                // The after side gets the same placeholder, so both panes show something before
                // the first update arrives.
                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(this.AfterImageBitmap);
                g.FillRectangle(System.Drawing.Brushes.Gray, 0, 0, this.AfterImageBitmap.Width, this.AfterImageBitmap.Height);
                g.Dispose();
            }
        }

        /// <summary>
        /// 画像表示
        /// </summary>
        private void DispImage()
        {
            // 変換前の画像を表示する
            using (System.IO.Stream ms = new System.IO.MemoryStream())
            {
                // A null bitmap leaves the previous Source in place; the unused stream is still
                // disposed by the using block.
                if (this.BeforeImageBitmap != null)
                {
                    // The bitmap is round-tripped through an in-memory BMP because the WPF Image
                    // control needs an ImageSource, not a System.Drawing bitmap.
                    this.BeforeImageBitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                    // Rewinding is required: Save leaves the position at the end of the stream,
                    // and decoding from there would find no data.
                    ms.Seek(0, System.IO.SeekOrigin.Begin);
                    // BitmapCacheOption.OnLoad decodes the whole image immediately, so the stream
                    // can be disposed when the using block ends. With a deferred cache option, the
                    // frame would still depend on the stream.
                    this.imageBefore.Source = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                }
            }

            // 変換後の画像を表示する
            using (System.IO.Stream ms = new System.IO.MemoryStream())
            {
                if (this.AfterImageBitmap != null)
                {
                    this.AfterImageBitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                    ms.Seek(0, System.IO.SeekOrigin.Begin);
                    // The after image goes through the same save, rewind and OnLoad decode
                    // sequence, so its stream is also released right away.
                    this.imageAfter.Source = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                }
            }
        }

        /// <summary>
        /// 設定変更時の処理
        /// </summary>
        private void SettingChanged()
        {
            // イベントがnullでない場合はイベントを呼んで設定を反映させる
            if (this.TempParamsSet != null)
            {
                // A new EventArgsVESetting is built for each call and carries the current
                // ParamsUser. With no subscriber, changes exist only in ParamsUser.
                EventArgsVESetting arg = new EventArgsVESetting();
                arg.ParamsUser = this.ParamsUser;
                // Subscribers run synchronously inside whichever handler called SettingChanged, so
                // a slider handler's try also catches their exceptions.
                this.TempParamsSet(this, arg);
            }
        }

        /// <summary>
        /// テンプレート調整
        /// </summary>
        private void TemplateChanged()
        {
            // テンプレートに合わせた各種パラメータの取得
            ClsVisibilityEnhancementSettings.VETemplateParams VETemplateParams =
                new ClsVisibilityEnhancementSettings.VETemplateParams(this.ParamsUser.Template);

            // The level is set on the template object before Copy, so the values copied into
            // ParamsUser already reflect the chosen strength. InitialDisp then pushes every copied
            // value back into the controls, and SettingChanged publishes the result once, after
            // that reload.
            VETemplateParams.Level = this.ParamsUser.TemplateLevel;

            // ユーザー設定にテンプレートの各種パラメータをコピー
            ParamsUser.Copy(VETemplateParams);

            // 表示初期化
            this.InitialDisp();

            // 設定変更時の処理
            this.SettingChanged();
        }

        /// <summary>
        /// 表示補正
        /// </summary>
        private void VisibilityUpdate()
        {
            // 通常モードが選択されている場合
            if (this.radiobuttonSnowRainModeHeavy.IsChecked == false)
            {
                // 降雪雨天の補正強弱スライダーを編集可能にする
                this.sliderSnowRainLevel.IsEnabled = true;
            }
            // 強力モードが選択されている場合
            else
            {
                // 降雪雨天の補正強弱スライダーを編集不可にする
                this.sliderSnowRainLevel.IsEnabled = false;
            }
        }

        /// <summary>
        /// 　4つの補正の組み合わせチェック
        /// </summary>
        /// <returns>画像取得方法の設定が行えるか</returns>
        private bool CheckCorrectionEnable()
        {
            // The check starts as permitted. The only refused combination is snow/rain on, noise
            // reduction on and tonal correction off, that is (1, 1, 0); any other combination,
            // such as (1, 1, 1) or (1, 0, 0), passes.
            bool enableAcquisiton = true;

            // 階調補正強弱が無効で、降雨雪補正、周辺ノイズ補正が有効な場合
            if (this.ParamsUser.SnowEnable == 1 && this.ParamsUser.FrmEnable == 1 && this.ParamsUser.DtccEnable == 0)
            {
                // エラー扱い
                enableAcquisiton = false;
            }
            
            // The message is shown inside this check, so every caller that receives false has
            // already informed the user and only needs to revert its own value.
            if (!enableAcquisiton)
            {
                // 表示内容を設定
                string strMessage2 = Properties.Resources.msg2113;
                string strMessage1 = Properties.Resources.msg2112;
                // ShowDialog blocks the calling checkbox handler until the user closes the
                // message, and that handler reverts the checkbox only afterwards.
                System.Windows.Window wLoadMessage = new Lib.Common.msgDialog(Lib.Common.iconSelect.icon_Information, null, strMessage1, null, strMessage2);
                wLoadMessage.ShowDialog();
        
            }

            // true lets the caller keep the value it just wrote; false tells it to restore the
            // previous one.
            return enableAcquisiton;
        }

        /// <summary>
        /// 矩形範囲を指定のサイズに変更する処理
        /// </summary>
        /// <param name="maskArea">変換して欲しい矩形範囲</param>
        /// <param name="srcImageSize">変換前の座標</param>
        /// <param name="dstImageSize">変換後の座標</param>
        /// <returns>変換した座標</returns>
        private System.Drawing.Rectangle ConvRectangle(System.Drawing.Rectangle maskArea, System.Drawing.Size srcImageSize, System.Drawing.Size dstImageSize)
        {
            // Each coordinate is multiplied before it is divided, so integer division truncates
            // only once at the end. For example, X = 33 scaled from width 320 to 200 gives 33 ×
            // 200 / 320 = 6600 / 320 = 20. A zero source width or height throws
            // DivideByZeroException, and equal source and destination sizes return the rectangle
            // unchanged.
            return new System.Drawing.Rectangle(
                                            maskArea.X * dstImageSize.Width / srcImageSize.Width,
                                            maskArea.Y * dstImageSize.Height / srcImageSize.Height,
                                            maskArea.Width * dstImageSize.Width / srcImageSize.Width,
                                            maskArea.Height * dstImageSize.Height / srcImageSize.Height);
        }
        #endregion
    }
}
