/*
 * Turns operator input on the camera control panel into public events that the host handles: lens,
 * AUX, preset, menu, back focus, image and fog. Most actions are also written to the operation
 * log. Lens and back-focus holds run on worker threads that repeat their event until the mouse is
 * released; they share volatile direction fields and one two-second click-guard timer. Presets use
 * a fixed numbered list from 1 to 256, unless the selected camera's type is DEVICE_TYPE_VISVR.
 * Then named presets are fetched, registered and deleted through LibVIAPILight on background
 * threads, and the results are marshalled back to the UI thread. The host calls setInfo and
 * InitCameraList before SetPresetComboBox, and supplies SetRecorderHistory and SetVISVRCamID
 * before a named-preset server camera ID can be resolved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Input;
using System.Data;
using System.Threading;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Windows.Threading;

using CALRIVEX.control.GUI.IPanel;
using CALRIVEX.control.GUI.WriteLog;

using CALRIVEX.Lib.Common;
using CALRIVEX.Lib.OperationLog;
using CALRIVEX.Lib.RegistryAccess;
using CALRIVEX.Lib.ResolveHost;
using CALRIVEX.Lib.VIApi;
using CALRIVEX.Lib.WriteLog;
using CALRIVEX.Lib.XML;

namespace CALRIVEX.control.GUI.CPanel
{
    public partial class CameraControlPanel : UserControl, IDisposable
    {
        #region メンバ変数

        //最大プリセット
        private const int MAX_PRESET_NUM = 256;

        //最小プリセット
        private const int MIN_PRESET_NUM = 1;

        //Padフラグ
        private const String HOME = "HOME";

        //プリセット名の最大長
        private const int MAXLENGTH_PRESETNAME = 256;

        //プリセット番号
        private String _presetNumber = String.Empty;

        //コンボボックスの値の変更を反映させるためのTextBoxのパーツ
        private String _comboBoxText = String.Empty;
        /// <summary>
        /// Pad counterpart of _comboBoxText. Both are captured on every non-Enter key by the
        /// KeyDown handlers, and charCheck returns one of them when a typed digit would push the
        /// number out of range, so the box falls back to the text it had before that key.
        /// </summary>
        private String _comboBoxTextPad = String.Empty;
        /// <summary>
        /// Text of the main combo at the moment its drop-down opened. The DropDownClosed handlers
        /// compare against it so that a preset is called only when the choice actually changed. The
        /// numbered and the named main combos share this field, and so does the named pad combo.
        /// </summary>
        private String _comboBoxTextDOpen = String.Empty;
        /// <summary>
        /// Snapshot of the numbered pad combo on open. It may hold HOME, which
        /// comboBoxPresetPad_DropDownClosed maps to 0 before comparing.
        /// </summary>
        private String _comboBoxTextDOpenPad = String.Empty;

        //VIプリセット名
        private String _viPresetName = String.Empty;
        /// <summary>
        /// The matched preset's name exactly as the fetched list stores it, without trimming.
        /// VIPresetDelete sends this stored form to the server, while _viPresetName holds the
        /// trimmed text from the box.
        /// </summary>
        private String _viPresetNameOriginal = String.Empty;

        //連続クリック防止
        private bool _isClick = true;

        //ヘイズ補正レベル変更通知の有効フラグ
        private bool _enableNotifyFogCompFlg = true;

        //	リゾルバ使用最大時の連続実行待機（ms)
        private const int TIMER_RESOLVEHOST_VAL = 5000;

        //	強制スリープ時間(取得できない対策ミリ秒)
        private const int FORCE_SLEEP_GETPRESETLIST = 1000;

        //コマンド送信用スレッドの停止フラグ
        private volatile bool _threadStop;

        //送信制御引数
        private volatile Object _sender;

        //送信制御引数
        private volatile short _focus;

        //送信制御引数
        private volatile short _zoom;

        //送信制御引数
        private volatile short _iris;

        //同時2クリック防止
        private bool _mouseLeftButtonClickFlg = false;

        //コンパクトスタイル用
        private bool m_isCompactStyle = false;

        /// <summary>
        /// One-shot click guard. The hold starters clear _isClick and start this timer at 2000 ms;
        /// m_ClickTimer_Tick stops it and sets _isClick back to true. A second lens or back-focus
        /// hold within those two seconds therefore starts no new sender thread. Being a Windows
        /// Forms timer created in the constructor, it ticks on the UI thread's message loop.
        /// </summary>
        private System.Windows.Forms.Timer m_ClickTimer;

        //コマンド送信用スレッドの停止フラグ
        private volatile bool _threadBackFocusStop;

        //送信制御引数
        private volatile Object _senderBackFocus;

        //送信制御引数
        private volatile short _controlType;

        //送信制御引数
        private volatile short _controlCode;

        /// <summary>
        /// Info panel supplied through InfoPanel. GetSelectedCameraID reads the current unit and
        /// camera from it for every operation-log entry, and the same object is handed to cPad.
        /// </summary>
        private UserCtrlInfoPart m_objInfoPanel = null;
        /// <summary>
        /// Server information stored by setInfo. Both InitCameraList overloads read their XML
        /// structure lists from it; only the per-unit overload checks it for null.
        /// </summary>
        private XMLServerInfo _info = null;

        /// <summary>
        /// Camera list built by InitCameraList. SetPresetComboBox and the named Register and Delete
        /// handlers search it by unit and camera number, so it must exist before any of them runs.
        /// </summary>
        private List<CamListItem> C_CamList = null;

        /// <summary>
        /// Unit of the camera now selected. InitCameraList(int) and SetPresetComboBox write it; the
        /// named Register and Delete handlers use it to find their target.
        /// </summary>
        private int C_UnitID = 0;

        /// <summary>
        /// Camera number now selected. SetPresetComboBox writes it, and SetVIPresetComboBox drops a
        /// fetched list whose camera number no longer matches it.
        /// </summary>
        private int C_CamID = 0;

        /// <summary>
        /// Busy state last passed to SetPresetComboBox. While it is true, the named-preset Register
        /// and Delete buttons return at once.
        /// </summary>
        private bool _CamBusy = false;

        //VISVRのカメラid表示対応
        protected DataTable VISVRCamID = null;

        //録画サーバの履歴
        protected DataTable backupHistory = null;

        /// <summary>
        /// Holds the bound FogCompLevel. The constructor makes it the DataContext so the fog
        /// slider's TwoWay binding writes here, and every change reaches
        /// NotifyPropertyChangedCameraControlPanel_PropertyChanged.
        /// </summary>
        private INotifyPropertyChangedCameraControlPanel NotifyPropertyChangedCameraControlPanel = new INotifyPropertyChangedCameraControlPanel();
        #endregion

        #region デバイスタイプ定義

        /// <summary>
        /// Model-name substrings tested by getDeviceType with String.Contains in a fixed order. The
        /// first group that matches decides the code: Encorder 3, Recorder 4, NDR 1, HD3xxNW 0,
        /// NXSeries 6, EXACQs DEVICE_TYPE_ASR500, VISVR DEVICE_TYPE_VISVR.
        /// </summary>
        string[] Encorder = { "GXE5", "NT3" };
        string[] Recorder = { "HD6", "HD7" };
        string[] NDR = { "ND", "NV" };
        string[] HD3xxNW = { "HD3" };
        string[] EXACQs = { "ASR500" };
        public const string Asr500Name = "ASR500";
        /// <summary>
        /// Code getDeviceType returns for a model containing an EXACQs token, unless an earlier
        /// group matched first.
        /// </summary>
        const Int32 DEVICE_TYPE_ASR500 = 500;
        string[] VISVR = { "VideoInsight" };
        public const string VISvrName = "VideoInsight";
        /// <summary>
        /// Code for a VISVR match. SetPresetComboBox switches to the named-preset controls only for
        /// a camera carrying it, and the named Register and Delete handlers act only on such a
        /// camera.
        /// </summary>
        const Int32 DEVICE_TYPE_VISVR = 600;
        /// <summary>
        /// Tested after HD3xxNW and before EXACQs, so a model name that also contains a token of an
        /// earlier group never gets code 6.
        /// </summary>
        string[] NXSeries = { "NX4" };
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CameraControlPanel()
        {
            // InitializeComponent must run first. It creates cPad and the combo boxes that the
            // rest of the constructor fills and wires.
            InitializeComponent();


            /////////////////////////////////////////////////////////////////////////////////////////
            //プリセットコンボボックスの初期化
            //コンパクトプリセットコンボボックスの初期化
            ComboBoxItem item_home = new ComboBoxItem();

            //※"SimpleComboBoxItem"がない場合は例外が発生
            try
            {
                // FindResource throws ResourceReferenceKeyNotFoundException when no
                // SimpleComboBoxItem style is reachable from this control. The catch leaves the
                // item with its default style instead of failing construction; the same guard is
                // repeated for every item below.
                item_home.Style = (Style)(this.FindResource("SimpleComboBoxItem"));
            }
            catch (ResourceReferenceKeyNotFoundException)
            {
                // nop
            }
            // Only the pad combo gets HOME, and it goes in first, so its items read HOME, 1, 2 …
            // 256. comboBoxPresetPad_DropDownClosed turns this exact text into PresetMode 3 with
            // PresetNumber 0.
            item_home.Content = HOME;
            this.comboBoxPresetPad.Items.Add(item_home);

            //insert item
            for (int i = 1; i < MAX_PRESET_NUM + 1; i++)
            {
                //プリセットコンボボックス
                ComboBoxItem item = new ComboBoxItem();

                //※"SimpleComboBoxItem"がない場合は例外が発生
                try
                {
                    item.Style = (Style)(this.FindResource("SimpleComboBoxItem"));
                }
                catch (ResourceReferenceKeyNotFoundException)
                {
                    // nop
                }
                // Items are plain decimal strings from 1 to MAX_PRESET_NUM. The KeyDown,
                // TextChanged and DropDownClosed handlers parse the chosen text back with
                // Int16.TryParse.
                item.Content = i.ToString();
                this.comboBoxPreset.Items.Add(item);

                // The pad combo needs its own item objects, because a ComboBoxItem can be the
                // child of only one items control at a time.
                ComboBoxItem itemPad = new ComboBoxItem();

                //※"SimpleComboBoxItem"がない場合は例外が発生
                try
                {
                    itemPad.Style = (Style)(this.FindResource("SimpleComboBoxItem"));
                }
                catch (ResourceReferenceKeyNotFoundException)
                {
                    // nop
                }
                itemPad.Content = i.ToString();
                this.comboBoxPresetPad.Items.Add(itemPad);

            }
            ////////////////////////////////////////////////////////////////////////////////////////


            cPad.onPointEvent += new EventHandler<MousePointEventArg>(cPad_onPointEvent);

            // The guard timer is created here but started only by CameraCtlElemSenderThread and
            // CameraBackFocusCtlElemSenderThread; Dispose unhooks and releases it.
            m_ClickTimer = new System.Windows.Forms.Timer();
            m_ClickTimer.Tick += new EventHandler(m_ClickTimer_Tick);

            // With this DataContext, the slider's FogCompLevel binding in the XAML resolves
            // without an explicit source.
            DataContext = NotifyPropertyChangedCameraControlPanel;

            // Every FogCompLevel change reaches the handler wired here, whether it comes from the
            // slider, the repeat buttons or FogCompLevelReset. The handler decides from
            // _enableNotifyFogCompFlg whether to send a level event.
            NotifyPropertyChangedCameraControlPanel.PropertyChanged += new PropertyChangedEventHandler(NotifyPropertyChangedCameraControlPanel_PropertyChanged);
        }
        #endregion

        #region イベント
        #region カメラ制御 モニター画面 カメラ制御パネルのイベント

        #region カメラ制御
        /// <summary>
        /// カメラ制御イベント
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　カメラ制御を行う</para>
        /// </remarks>
        /// <param name="sender">送信元</param>
        /// <param name="e">
        /// カメラ制御引数のイベント引数
        /// <para>Focus = ピント調整引数(-1:遠くにフォーカスを合わせる / 1:近くにフォーカスを合わせる / 999:Auto  / 1000 動作なし)</para>
        /// <para>Zoom = ズーム引数(-1:広角 / 1:望遠 / 10:等倍 / 1000 動作なし)</para>
        /// <para>iris = Iris引数(-1:暗く / 1:明るく / 999:Reset / 1000 動作なし)</para>
        /// </param>
        public event EventHandler<CameraCtlElemEventArg> onCameraCtlElemEvent;

        /// <summary>
        /// カメラ制御パネルコントロールのマウス押下イベント
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　カメラ制御パネルのコントロールを操作(押下)した場合の引数を引き渡す</para>
        /// </remarks>
        /// <param name="sender">送信元</param>
        /// <param name="e">
        /// マウス移動制御のイベント引数
        /// <para>MousePosX = マウスのX座標</para>
        /// <para>MousePosY = マウスのY座標</para>
        /// </param>
        public event EventHandler<MousePointEventArg> onPositionEvent;

        /// <summary>
        /// ボタン押下イベント
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　カメラ制御パネル AUXボタン制御パネル AUX1,AUX2,オート,ワイパー,デフロスターのボタンイベント引き渡し</para>
        /// </remarks>
        /// <param name="sender">送信元</param>
        /// <param name="e">
        /// ボタン押下イベントのイベント引数
        /// <para>ControlType = エレメント種別フラグ</para>
        /// <para>ControlCode = ボタン押下時のTrue、解除時のFalse</para>
        /// </param>
        public event EventHandler<CameraRcvrCtlElemEventArg> AuxButtonEvent;
        #endregion

        #region プリセット
        /// <summary>
        /// プリセットイベント
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　カメラ制御パネルコントロールのボタン押下で変更処理を行う</para>
        /// </remarks>
        /// <param name="sender">送信元</param>
        /// <param name="e">
        /// プリセットエレメント制御のイベント引数
        /// <para>PresetMode = 動作モードフラグ(0:プリセット / 3:ホーム)</para>
        /// <para>PresetNumber = プリセット番号(1-256)</para>
        /// </param>
        public event EventHandler<CamPresetElemEventArg> onCamPresetEvent;
        #endregion

        #region スタイル変更
        /// <summary>
        /// パネル形態変更イベント
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　カメラ制御パネルコントロールのボタン押下でサイズ変更を行う</para>
        /// </remarks>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        public event EventHandler onChangeStyle_L;

        /// <summary>
        /// パネル形態変更イベント
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　カメラ制御パネルコントロールのボタン押下でサイズ変更を行う</para>
        /// </remarks>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        public event EventHandler onChangeStyle_S;
        #endregion

        #region カメラメニュー
        /// <summary>
        /// カメラメニューイベント
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　カメラメニューボタン</para>
        /// </remarks>
        /// <param name="sender">送信元</param>
        /// <param name="e">
        /// カメラメニューイベントのイベント引数
        /// <para>MenuCode = メニューボタンID(0:メニュー ON / 1:メニュー OFF / 2:メニュー上 / 3:メニュー下 / 4:メニュー左 / 5:メニュー右 / 7:メニュー中止 / 8:メニュー設定 / 9:リセット / 10:ALLリセット)</para>
        /// </param>
        public event EventHandler<CameraMenuCtlElemEventArg> onCameraMenuEvent;
        #endregion

        #region プレイバック
        /// <summary>
        /// プレイバックイベント
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　カメラ制御パネルコントロールのPBボタン押下で変更処理を行う</para>
        /// </remarks>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        public event RoutedEventHandler onPBMenu;
        #endregion

        #region 背面ピント
        /// <summary>
        /// 背面ピント迷いイベント
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　背面ピント、オートボタンイベント引き渡し</para>
        /// </remarks>
        /// <param name="sender">送信元</param>
        /// <param name="e">
        /// ボタン押下イベントのイベント引数
        /// <para>ControlType = エレメント種別フラグ(1:背面ピント オート / 2:背面ピント遠方,近方ボタン / 3:背面ピント再調整方式)</para>
        /// <para>ControlCode = エレメント処理方式フラグ(1(遠方) / 2(近方) / 1(従来) / 2(加速寄り１) / 3(加速遠方１) / 4(加速近方１) / 5(加速寄り２) / 6(加速遠方２) / 7(加速近方２))</para>
        /// </param>
        public event EventHandler<CameraBackFocusCtlElemEventArg> BackFocusEvent;
        #endregion

        #region イメージ詳細
        /// <summary>
        /// カメライメージ設定イベント
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　スーパーダイナミック、LDCボタンイベント引き渡し</para>
        /// </remarks>
        /// <param name="sender">送信元</param>
        /// <param name="e">
        /// ボタン押下イベントのイベント引数
        /// <para>ControlType = エレメント種別フラグ(1:スーパーダイナミック / 2:LDC)</para>
        /// <para>ControlCode = エレメント処理方式フラグ(0:オフ / 1:オン)</para>
        /// </param>
        public event EventHandler<CameraBackFocusCtlElemEventArg> CameraImageSetupEvent;
        #endregion

        #region ヘイズ補正
        /// <summary>
        /// ヘイズ補正イベント
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　ヘイズ補正ボタンイベント引き渡し</para>
        /// </remarks>
        /// <param name="sender">送信元</param>
        /// <param name="e">
        /// ボタン押下イベントのイベント引数
        /// <para>Control = エレメント種別フラグ(0:レベルスライダー / 1:ヘイズ補正オフ / 2:ヘイズ補正オン / 3:レベルリセット)</para>
        /// <para>Level = エレメント処理方式フラグ(0:レベル0 / 1-31:ヘイズ補正)</para>
        /// </param>
        public event EventHandler<CameraCtlFogCompEventArg> FogCompEvent;
        #endregion
        #endregion
        #endregion

        #region プロパティ

        /// <summary>
        /// プロパティ IsCompactStyle パネルが閉じられているかどうか
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　true = 閉じている状態 / false = 開いている状態</para>
        /// </remarks>
        public Boolean IsCompactStyle
        {
            get
            {
                // Only ChangeLongMode changes this flag; it is true once the panel has been
                // narrowed to 200.
                return m_isCompactStyle;
            }
        }

        /// <summary>
        /// ピント停止処理
        /// </summary>
        public bool threadBackFocusStop
        {
            // Reads and writes the same volatile flag that the back-focus loop polls. Setting it
            // true from outside ends a running hold within about one 100 ms sleep.
            get { return this._threadBackFocusStop; }
            set { this._threadBackFocusStop = value; }
        }

        /// <summary>
        /// コントロール種別
        /// </summary>
        public short controlType
        {
            // The back-focus loop reads this field on every pass, so a change takes effect on the
            // next repeated event.
            get { return this._controlType; }
            set { this._controlType = value; }
        }
        /// <summary>
        /// コントロール処理の種別
        /// </summary>
        public short controlCode
        {
            // Read by the back-focus loop together with controlType on each pass; the release
            // handlers reset both to 0.
            get { return this._controlCode; }
            set { this._controlCode = value; }
        }

        public UserCtrlInfoPart InfoPanel
        {
            get { return this.m_objInfoPanel; }
            set
            {
                // The panel keeps its own reference for GetSelectedCameraID and passes the same
                // object to cPad, so both see one selection.
                this.m_objInfoPanel = value;
                this.cPad.InfoPanel = value;
            }
        }

        //VISVRのカメラid表示対応
        public void SetVISVRCamID(DataTable dt)
        {
            if (this.VISVRCamID != null)
            {
                this.VISVRCamID = null;
            }
            // DataTable.Copy takes structure and rows, so later edits to the caller's table do not
            // affect RecRdd_GetVISVRInfo. A null dt throws NullReferenceException here, after the
            // previous table has been released.
            this.VISVRCamID = dt.Copy();

            //現在操作しているカメラがVISVRのだったら、改めて読み直す必要がある
            try
            {
                // Re-runs the preset switch with the stored unit, camera and busy flag. For an
                // unchanged VISVR camera a fetch starts only if the named list is still empty. Any
                // exception is swallowed, including one because C_CamList has not been built yet.
                this.SetPresetComboBox(this.C_UnitID, this.C_CamID, this._CamBusy);
            }
            catch
            {
                /* NOP */
            }
        }
        #endregion

        #region public

        /// <summary>
        /// public メソッド setInfo カメラリストの情報を受け取る
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　カメラリストメニュー生成で使用する情報を受け取る</para>
        /// </remarks>
        /// <param name="info">サーバー情報パブリッククラスのオブジェクト</param>
        /// <returns>なし</returns>
        public void setInfo(XMLServerInfo info)
        {
            // Only stored here; nothing reads it until InitCameraList runs.
            this._info = info;
        }

        /// <summary>
        /// Rebuilds C_CamList for one unit and records that unit in C_UnitID. Returns -1 when
        /// setInfo has not been called or the camera list fails, -2 when the channel list fails,
        /// and 0 on success. Once _info is known, the old list, both named combos and the
        /// remembered name are cleared before either list is read, so a failure leaves them empty.
        /// </summary>
        public int InitCameraList(int unit_id)
        {
            ClsOutputCtrLog cLog = new ClsOutputCtrLog();
            cLog.OutputLog("[Call][Cpanel]InitCameraList unit_id[" + unit_id.ToString() + "]");
            if (this._info == null)
            {
                return -1;
            }

            //リソース解法
            if (this.C_CamList != null)
            {
                // The old list is emptied and replaced. A background fetch that already holds one
                // of its CamListItem objects keeps that object.
                this.C_CamList.Clear();
                this.C_CamList = null;
            }

            this.C_CamList = new List<CamListItem>();

            //クリア
            this.comboBoxVIPreset.Items.Clear();
            this.comboBoxVIPresetPad.Items.Clear();
            // Clearing the named lists and the remembered name means the next SetPresetComboBox
            // for a VISVR camera finds the list empty and starts a fresh fetch.
            _viPresetName = string.Empty;

            ResultDat obj_Import_Data_Cameralist = new ResultDat();
            ResultDat obj_Import_Data_CameraChNM = new ResultDat();

            // The code 4 result supplies the Camera elements read below, and the code 5 result
            // supplies the VideoChnl elements used to override connection details. Either call
            // returning ErrorCode -1 ends the method.
            obj_Import_Data_Cameralist = this._info.getStructureList(4, 0, unit_id);
            if (obj_Import_Data_Cameralist.ErrorCode == -1)
            {
                return -1;
            }

            obj_Import_Data_CameraChNM = this._info.getStructureList(5, 0, unit_id);
            if (obj_Import_Data_CameraChNM.ErrorCode == -1)
            {
                return -2;
            }

            // Cameras are sorted by LogicalID as an integer because of the (int) cast. The query
            // runs lazily in the foreach, so a missing or non-numeric LogicalID throws there and
            // out of this method.
            IOrderedEnumerable<XElement> ltbUnitList = from n in XElement.Parse(obj_Import_Data_Cameralist.XmlData).Descendants("Camera")
                                                       orderby (int)n.Attribute("LogicalID")
                                                       select n;
            XElement camNamelist = XElement.Parse(obj_Import_Data_CameraChNM.XmlData);
            int idx = 0;
            foreach (XElement elm in ltbUnitList)
            {
                CamListItem item = new CamListItem();
                // Content starts with a seven-character camera number: a two-digit unit and a
                // five-digit LogicalID, then a space and the title. Unit 2, LogicalID 45, title
                // Gate gives "0200045 Gate". The Register and Delete dialogs cut the number back
                // out with Substring(0, 7).
                item.Content = unit_id.ToString("00") +
                                ((int)elm.Attribute("LogicalID")).ToString("00000") +
                                " " + (string)elm.Attribute("Title");
                // Tag keeps LogicalID as text, while CameraNo below holds it as an int for the
                // unit and camera lookups.
                item.Tag = (string)elm.Attribute("LogicalID");
                // Address, port and credentials start from the Camera element; a matching
                // VideoChnl below replaces them.
                item.IPA = (string)elm.Attribute("IPA");
                item.Port = (string)elm.Attribute("Port");
                item.Username = (string)elm.Attribute("Username");
                item.Password = (string)elm.Attribute("Password");
                // A missing or empty EncCh defaults to channel 1. GetVIPresetList and the register
                // and delete threads later int.Parse this value.
                if (string.IsNullOrEmpty((string)elm.Attribute("EncCh")))
                {
                    item.Chnl = "1";
                }
                else
                {
                    item.Chnl = (string)elm.Attribute("EncCh");
                }
                // -1 marks the type as unknown. getDeviceType also returns -1 when no substring
                // matches, and SetPresetComboBox treats -1 as a numbered-preset camera.
                item.DeviceType = -1;
                item.UnitID = unit_id;
                item.CameraNo = (int)elm.Attribute("LogicalID");
                // A channel matches only when its CameraLID equals this camera's LogicalID and its
                // parent's IPA equals the camera's IPA. The same LogicalID on another device is
                // therefore not taken. Both tests compare raw attribute strings.
                IEnumerable<XElement> chnlElm = from n in camNamelist.Descendants("VideoChnl")
                                                where (string)n.Attribute("CameraLID") == (string)elm.Attribute("LogicalID")
                                                    && (string)n.Parent.Attribute("IPA") == (string)elm.Attribute("IPA")
                                                select n;
                // With a match, the parent element's IPA, Port, Username, Password and Model win,
                // and the channel number comes from Chnl. Only the first match is used.
                if (chnlElm.Count() != 0)
                {
                    XElement chElm = chnlElm.First();
                    item.IPA = (string)chElm.Parent.Attribute("IPA");
                    item.Port = (string)chElm.Parent.Attribute("Port");
                    item.Username = (string)chElm.Parent.Attribute("Username");
                    item.Password = (string)chElm.Parent.Attribute("Password");
                    item.Chnl = (string)chElm.Attribute("Chnl");
                    item.DeviceType = getDeviceType((string)chElm.Parent.Attribute("Model"));
                }
                else
                {
                    // Without a channel match, a non-empty EncModel decides the type ahead of
                    // Model.
                    if (!string.IsNullOrEmpty((string)elm.Attribute("EncModel")))
                    {
                        item.DeviceType = getDeviceType((string)elm.Attribute("EncModel"));
                    }
                    else
                    {
                        item.DeviceType = getDeviceType((string)elm.Attribute("Model"));
                    }
                }
                this.C_CamList.Add(item);
                idx++;
            }

            // C_UnitID changes only after the list is fully built. C_CamID is left for
            // SetPresetComboBox to set.
            this.C_UnitID = unit_id;
            return 0;
        }
        /// <summary>
        /// Builds C_CamList across all units for global camera numbering. It reads the unit list,
        /// then repeats the per-unit camera and channel lookup for each Unit element. Unlike the
        /// other overload it does not check _info, reports nothing back and leaves C_UnitID
        /// unchanged. Any unit whose data fails or throws is skipped.
        /// </summary>
        public void InitCameraList()
        {
            ClsOutputCtrLog cLog = new ClsOutputCtrLog();
            cLog.OutputLog("[Call][Cpanel]InitCameraList Global");
            //リソース解法
            if (this.C_CamList != null)
            {
                this.C_CamList.Clear();
                this.C_CamList = null;
            }

            this.C_CamList = new List<CamListItem>();

            //クリア
            this.comboBoxVIPreset.Items.Clear();
            this.comboBoxVIPresetPad.Items.Clear();
            _viPresetName = string.Empty;

            // Code 0 with the server's own UnitID yields the Unit elements iterated below. A
            // failure is logged and leaves C_CamList empty.
            ResultDat obj_Import_Data = this._info.getStructureList(0, 0, _info.UnitID);
            if (obj_Import_Data.ErrorCode == -1)
            {
                cLog.OutputLog("[Error][Cpanel]InitCameraList Global: UnitData Read Error");
                return;
            }

            IEnumerable<XElement> ltbUnitList = from n in XElement.Parse(obj_Import_Data.XmlData).Descendants("Unit")
                                                select n;

            foreach (XElement elmUnit in ltbUnitList)
            {
                try
                {
                    // A Unit without a numeric UnitID throws here; the catch skips that unit only.
                    int unitID = (int)elmUnit.Attribute("UnitID");
                    ResultDat obj_Import_Data_Cameralist = this._info.getStructureList(4, 0, unitID);
                    // A failed camera list skips this unit. The channel list is checked per camera
                    // instead, so its failure only drops the override step.
                    if (obj_Import_Data_Cameralist.ErrorCode == -1)
                    {
                        obj_Import_Data_Cameralist = null;
                        continue;
                    }

                    IOrderedEnumerable<XElement> ltbUnitList2 = from n in XElement.Parse(obj_Import_Data_Cameralist.XmlData).Descendants("Camera")
                                                                orderby (int)n.Attribute("LogicalID")
                                                                select n;
                    ResultDat obj_Import_Data_CameraChNM = this._info.getStructureList(5, 0, unitID);

                    foreach (XElement elm in ltbUnitList2)
                    {
                        CamListItem item = new CamListItem();
                        // Here the prefix is the LogicalID alone in seven digits, so 45 becomes
                        // "0000045". Substring(0, 7) in the dialogs still yields the camera
                        // number.
                        item.Content = ((int)elm.Attribute("LogicalID")).ToString("0000000") +
                                        " " + (string)elm.Attribute("Title");
                        item.Tag = (string)elm.Attribute("LogicalID");
                        item.IPA = (string)elm.Attribute("IPA");
                        item.Port = (string)elm.Attribute("Port");
                        item.Username = (string)elm.Attribute("Username");
                        item.Password = (string)elm.Attribute("Password");
                        if (string.IsNullOrEmpty((string)elm.Attribute("EncCh")))
                        {
                            item.Chnl = "1";
                        }
                        else
                        {
                            item.Chnl = (string)elm.Attribute("EncCh");
                        }
                        item.DeviceType = -1;
                        item.UnitID = unitID;
                        item.CameraNo = (int)elm.Attribute("LogicalID");
                        // With a usable channel list, the same match-and-override rule as in
                        // InitCameraList(int) applies. Otherwise the type comes straight from
                        // EncModel or Model.
                        if (obj_Import_Data_CameraChNM.ErrorCode != -1)
                        {
                            IEnumerable<XElement> chnlElm = from n in XElement.Parse(obj_Import_Data_CameraChNM.XmlData).Descendants("VideoChnl")
                                                            where (string)n.Attribute("CameraLID") == (string)elm.Attribute("LogicalID")
                                                                && (string)n.Parent.Attribute("IPA") == (string)elm.Attribute("IPA")
                                                            select n;
                            if (chnlElm.Count() != 0)
                            {
                                XElement chElm = chnlElm.First();
                                item.IPA = (string)chElm.Parent.Attribute("IPA");
                                item.Port = (string)chElm.Parent.Attribute("Port");
                                item.Username = (string)chElm.Parent.Attribute("Username");
                                item.Password = (string)chElm.Parent.Attribute("Password");
                                item.Chnl = (string)chElm.Attribute("Chnl");
                                item.DeviceType = getDeviceType((string)chElm.Parent.Attribute("Model"));
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty((string)elm.Attribute("EncModel")))
                                {
                                    item.DeviceType = getDeviceType((string)elm.Attribute("EncModel"));
                                }
                                else
                                {
                                    item.DeviceType = getDeviceType((string)elm.Attribute("Model"));
                                }
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty((string)elm.Attribute("EncModel")))
                            {
                                item.DeviceType = getDeviceType((string)elm.Attribute("EncModel"));
                            }
                            else
                            {
                                item.DeviceType = getDeviceType((string)elm.Attribute("Model"));
                            }
                        }
                        this.C_CamList.Add(item);
                    }
                    obj_Import_Data_Cameralist = null;
                    obj_Import_Data_CameraChNM = null;
                }
                catch
                {
                    /* NOP */
                }
            }

            obj_Import_Data = null;
        }

        /// <summary>
        /// PresetComboBoxを初期化　DeviceTypeがVISVRならばVIPresetComboBoxを初期化、違うならコントロールを切り替える
        /// </summary>
        /// <param name="unit"></param>
        /// <param name="cam"></param>
        /// <param name="busy"></param>
        /// <returns></returns>
        public bool SetPresetComboBox(int unit, int cam, bool busy)
        {
            // Stored first, so the Register and Delete guards see the new busy state even if the
            // lookup below throws.
            this._CamBusy = busy;
            CamListItem target = null;
            // Linear scan for the first item with this unit and camera number. C_CamList must
            // already exist. With no match, devtype stays -1 and the numbered controls are shown.
            foreach (CamListItem li in this.C_CamList)
            {
                if (li.UnitID == unit && li.CameraNo == cam)
                {
                    target = li;
                    break;
                }
            }
            Int32 devtype = -1;
            if (target != null)
            {
                devtype = target.DeviceType;
            }
            // Only DEVICE_TYPE_VISVR selects the named controls; every other code, including -1,
            // uses the numbered ones. The Visibility test means the swap runs only when the kind
            // of camera changes, not on every call.
            if (devtype != DEVICE_TYPE_VISVR)
            {
                if (this.comboBoxPreset.Visibility != Visibility.Visible)
                {
                    this.comboBoxPreset.Visibility = Visibility.Visible;
                    this.comboBoxPresetPad.Visibility = Visibility.Visible;
                    this.btnPresetPrev.Visibility = Visibility.Visible;
                    this.btnPresetNext.Visibility = Visibility.Visible;
                    this.btnPresetRegist.Visibility = Visibility.Visible;

                    this.comboBoxVIPreset.Visibility = Visibility.Hidden;
                    this.comboBoxVIPresetPad.Visibility = Visibility.Hidden;
                    this.btnVIPresetPrev.Visibility = Visibility.Hidden;
                    this.btnVIPresetNext.Visibility = Visibility.Hidden;
                    this.btnVIPresetRegist.Visibility = Visibility.Hidden;
                    this.btnVIPresetDelete.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                if (this.comboBoxVIPreset.Visibility != Visibility.Visible)
                {
                    this.comboBoxPreset.Visibility = Visibility.Hidden;
                    this.comboBoxPresetPad.Visibility = Visibility.Hidden;
                    this.btnPresetPrev.Visibility = Visibility.Hidden;
                    this.btnPresetNext.Visibility = Visibility.Hidden;
                    this.btnPresetRegist.Visibility = Visibility.Hidden;

                    this.comboBoxVIPreset.Visibility = Visibility.Visible;
                    this.comboBoxVIPresetPad.Visibility = Visibility.Visible;
                    this.btnVIPresetPrev.Visibility = Visibility.Visible;
                    this.btnVIPresetNext.Visibility = Visibility.Visible;
                    this.btnVIPresetRegist.Visibility = Visibility.Visible;
                    this.btnVIPresetDelete.Visibility = Visibility.Visible;
                }
                // A fetch starts when the unit or camera changed or the named list is empty;
                // returning to the same camera with a filled list keeps that list. C_UnitID and
                // C_CamID still hold the previous selection here, since they are overwritten only
                // below.
                if (C_UnitID != unit || C_CamID != cam || this.comboBoxVIPreset.Items.Count <= 0)
                {
                    comboBoxVIPreset.Items.Clear();
                    comboBoxVIPresetPad.Items.Clear();
                    _viPresetName = string.Empty;
                    // The fetch runs on its own thread because host resolution and the server
                    // calls can block for seconds. Its result comes back through
                    // SetVIPresetComboBox.
                    Thread thGetVIPresetList = new Thread(GetVIPresetList);
                    thGetVIPresetList.Start(target);
                }
            }

            // Set after the thread starts. SetVIPresetComboBox re-enters the UI thread through
            // Dispatcher.Invoke, so its camera check cannot run until this handler returns, and it
            // always compares against these new values.
            this.C_UnitID = unit;
            this.C_CamID = cam;

            return true;
        }
        /// <summary>
        /// Works only on the UI thread. A call from a worker is re-dispatched with a synchronous
        /// Invoke, so the worker waits until the combos are rebuilt. That path always returns true,
        /// whatever the inner call decided.
        /// </summary>
        private bool SetVIPresetComboBox(int cam, ArrayList preset)
        {
            if (!(this.Dispatcher.CheckAccess()))
            {
                this.Dispatcher.Invoke(new Func<int, ArrayList, bool>(SetVIPresetComboBox), new object[] { cam, preset });
                return true;
            }
            ClsOutputCtrLog cLog = new ClsOutputCtrLog();
            cLog.OutputLog("[Call][Cpanel]SetVIPresetComboBox cam[" + cam.ToString() + "] C_CamID=[" + C_CamID.ToString() + "]");

            // A list fetched for a camera that is no longer selected is dropped. Only the camera
            // number is compared, not the unit.
            if (cam != C_CamID)
            {
                return false;
            }
            // A null list from PresetGet leaves both named combos empty, because every caller
            // cleared them before starting the fetch.
            if (preset == null)
            {
                cLog.OutputLog("[Error][Cpanel]SetVIPresetComboBox cam[" + cam.ToString() + "] Preset list is empty.");

                return false;
            }

            comboBoxVIPreset.IsDropDownOpen = false;
            comboBoxVIPresetPad.IsDropDownOpen = false;

            ComboBoxItem item = null;
            ComboBoxItem item_pad = null;

            //リストから削除
            comboBoxVIPreset.Items.Clear();
            comboBoxVIPresetPad.Items.Clear();
            foreach (PresetInfo temp in preset)
            {
                //プリセットコンボボックスに設定
                item = new ComboBoxItem();
                //※"SimpleComboBoxItem"がない場合は例外が発生
                try
                {
                    item.Style = (Style)(this.FindResource("SimpleComboBoxItem"));
                }
                catch (ResourceReferenceKeyNotFoundException)
                {
                    // nop
                }
                // Content holds the PresetInfo object itself. SearchVIPreetNo and the Prev/Next
                // handlers cast it back to read PresetName and PresetID.
                item.Content = temp;
                this.comboBoxVIPreset.Items.Add(item);

                //パッドプリセットコンボボックスに設定
                item_pad = new ComboBoxItem();
                //※"SimpleComboBoxItem"がない場合は例外が発生
                try
                {
                    item_pad.Style = (Style)(this.FindResource("SimpleComboBoxItem"));
                }
                catch (ResourceReferenceKeyNotFoundException)
                {
                    // nop
                }
                item_pad.Content = temp;
                this.comboBoxVIPresetPad.Items.Add(item_pad);
            }

            //テキスト再設定
            if (!string.IsNullOrEmpty(_viPresetName))
            {
                int presetID = 0;
                bool first = false;
                bool last = false;
                // The remembered name is written back as text so SearchVIPreetNo can look for it
                // in the new list. On a match both combos show it; otherwise the name is no longer
                // listed, and both the text and _viPresetName are cleared.
                comboBoxVIPreset.Text = _viPresetName;
                if (SearchVIPreetNo(this.comboBoxVIPreset, out presetID, out first, out last))
                {
                    comboBoxVIPreset.Text = _viPresetName;
                    comboBoxVIPresetPad.Text = _viPresetName;
                }
                else
                {
                    //覚えていたプリセット位置を持っていなかったらクリア
                    _viPresetName = string.Empty;
                    comboBoxVIPreset.Text = string.Empty;
                    comboBoxVIPresetPad.Text = string.Empty;
                }
            }
            return true;
        }

        /// <summary>
        /// Maps a model string to a type code by substring test, one group at a time, returning on
        /// the first hit. A null or empty string returns -1, as does one that matches nothing.
        /// Because Contains is used, a longer model name holding a listed token also matches.
        /// </summary>
        private int getDeviceType(string model)
        {
            int type = -1;
            if (!string.IsNullOrEmpty(model))
            {
                int i;
                for (i = 0; i < Encorder.Length; i++)
                {
                    if (model.Contains(this.Encorder[i]))
                    {
                        type = 3;
                        return type;
                    }
                }
                for (i = 0; i < Recorder.Length; i++)
                {
                    if (model.Contains(this.Recorder[i]))
                    {
                        type = 4;
                        return type;
                    }
                }
                for (i = 0; i < NDR.Length; i++)
                {
                    if (model.Contains(this.NDR[i]))
                    {
                        type = 1;
                        return type;
                    }
                }

                for (i = 0; i < HD3xxNW.Length; i++)
                {
                    if (model.Contains(this.HD3xxNW[i]))
                    {
                        type = 0;
                        return type;
                    }
                }
                for (i = 0; i < NXSeries.Length; i++)
                {
                    if (model.Contains(this.NXSeries[i]))
                    {
                        type = 6;
                        return type;
                    }
                }
                for (i = 0; i < EXACQs.Length; i++)
                {
                    if (model.Contains(this.EXACQs[i]))
                    {
                        type = DEVICE_TYPE_ASR500;
                        return type;
                    }
                }

                //VISVRのアイテムを追加
                for (i = 0; i < VISVR.Length; i++)
                {
                    if (model.Contains(this.VISVR[i]))
                    {
                        type = DEVICE_TYPE_VISVR;
                        return type;
                    }
                }
            }
            return type;
        }
        #endregion


        #region イベント処理
        /// <summary>
        /// マウスが押された 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="arg">マウス移動制御のイベント引数</param>
        private void cPad_onPointEvent(object sender, MousePointEventArg arg)
        {
            // Forwards cPad's point event unchanged, with cPad as sender, so the host receives pad
            // positions through this panel.
            if (this.onPositionEvent != null)
            {
                this.onPositionEvent.Invoke(sender, arg);
            }
        }

        /// <summary>
        /// パネルの開閉 ( ボタンが押された )
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // True means the panel is narrow, so the click widens it, and the reverse. The host's
            // style event is raised before the width animation starts.
            if (this.m_isCompactStyle)
            {
                if (this.onChangeStyle_L != null)
                {
                    this.onChangeStyle_L(sender, e);
                }
                this.ChangeLongMode(true);
            }
            else
            {
                if (this.onChangeStyle_S != null)
                {
                    this.onChangeStyle_S(sender, e);
                }
                this.ChangeLongMode(false);
            }
        }

        /// <summary>
        /// パネルの開閉処理 ( アニメーション作成 )
        /// </summary>
        /// <param name="mode">動作フラグ</param>
        public void ChangeLongMode(Boolean mode)
        {
            // 1050 restores the Width declared in the XAML. 200 equals the first grid column,
            // which holds the circle pad, the preset pad combo and the zoom labels, so compact
            // mode shows only that column. The flag and images change at once, while the width
            // reaches its target 100 ms later.
            if (mode)
            {
                //動作フラグがtrueの場合
                MakeAnimation(1050);

                this.imageOpen.Visibility = Visibility.Hidden;
                this.imageClose.Visibility = Visibility.Visible;
                this.m_isCompactStyle = false;
            }
            else
            {
                //動作フラグがfalseの場合
                MakeAnimation(200);
                this.imageOpen.Visibility = Visibility.Visible;
                this.imageClose.Visibility = Visibility.Hidden;
                this.m_isCompactStyle = true;
            }
        }

        /// <summary>
        /// パネルの開閉 ( アニメーション作成 本処理 )
        /// </summary>
        /// <param name="num">幅</param>
        private void MakeAnimation(double num)
        {
            // Animates the UserControl's Width to num over 100 ms. The target name "main" is the
            // x:Name of the root element, looked up in this control's name scope. With the default
            // fill behaviour the animation holds its end value, so the width stays at num
            // afterwards.
            Storyboard board = new Storyboard();
            Duration duration = new Duration(TimeSpan.FromMilliseconds(100));
            DoubleAnimation animation = null;
            animation = new DoubleAnimation(num, duration);
            Storyboard.SetTargetProperty(animation, new PropertyPath(WidthProperty));
            Storyboard.SetTargetName(animation, "main");
            board.Children.Add(animation);
            animation = null;

            BeginStoryboard(board);
            board.Children.Clear();
            board = null;
        }
        #endregion

        #region カメラ制御処理
        /// <summary>
        /// onCameraCtlElemEventイベント呼び出し メソッド CameraCtlElemSend
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　onCameraCtlElemEventイベントを呼び出す</para>
        /// <para>　このメソッドをスレッドで実行する</para>
        /// </remarks>
        private void CameraCtlElemSend()
        {
            // Worker loop that raises onCameraCtlElemEvent with the current volatile direction
            // fields, then sleeps 2000 ms, until _threadStop is set. Handlers therefore run on
            // this worker thread, not the UI thread. A stop during the sleep is seen only on
            // waking. If a new press has cleared _threadStop again by then, the same thread
            // carries on with the new fields.
            while (!this._threadStop)
            {
                if (this.onCameraCtlElemEvent != null)
                {
                    this.onCameraCtlElemEvent(this._sender, new CameraCtlElemEventArg() { Focus = this._focus, Zoom = this._zoom, iris = this._iris });
                    System.Threading.Thread.Sleep(2000);
                }
            }
        }

        /// <summary>
        /// メソッド CameraCtlElemSenderThread
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　onCameraCtlElemEventイベントを呼び出すスレッドの処理を実行する</para>
        /// </remarks>
        private void CameraCtlElemSenderThread()
        {
            // While _isClick is false, that is within 2000 ms of the last thread start, the press
            // starts no thread. The caller has already updated the direction fields and
            // _threadStop.
            if (!_isClick)
            {
                return;
            }
            _isClick = false;
            // The interval is set before each Start. m_ClickTimer_Tick stops the timer on its
            // first tick, which makes it one-shot.
            m_ClickTimer.Interval = 2000;
            m_ClickTimer.Start();
            try
            {
                // 1000 (FORCE_SLEEP_GETPRESETLIST) is the no-action value for Focus and Zoom, so
                // only the axis actually driven is logged. Zoom T (focus 1000, zoom 1, iris 0)
                // logs zoom only; Iris + (1000, 1000, 1) logs iris only; Near (-1, 1000, 0) logs
                // focus only.
                if (this._zoom != FORCE_SLEEP_GETPRESETLIST)
                {
                    clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_ZOOM, GetSelectedCameraID(), false);
                }
                if (this._focus != FORCE_SLEEP_GETPRESETLIST)
                {
                    clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_FOCUS, GetSelectedCameraID(), false);
                }
                if (this._iris != 0)
                {
                    clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_IRIS, GetSelectedCameraID(), false);
                }
            }
            catch
            {
                /* NOP */
            }
            // The first event goes out as soon as the new thread runs. A logging failure above
            // cannot prevent it, because the catch swallows it.
            System.Threading.Thread thr = new System.Threading.Thread(CameraCtlElemSend);
            thr.Start();
            ClsOutputCtrLog cLog = new ClsOutputCtrLog();
            cLog.OutputLog("[EVENT_CALL]onCameraCtlElemEvent  [Focus:" + this._focus.ToString() + "][Zoom:" + this._zoom.ToString() + "][iris:" + this._iris.ToString() + "]");
        }

        /// <summary>
        /// レバーコントロールの左クリック押下フラグ解除処理 ( ボタンのマウスアップ処理 )
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　スレッド停止フラグを立てる</para>
        /// <para>　_focus = 0</para>
        /// <para>　_zoom = 0</para>
        /// <para>　_iris = 0</para>
        /// <para>　_mouseLeftButtonClickFlg = false</para>
        /// <para>　制御処理を実行する</para>
        /// </remarks>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnCommon_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The stop flag and zeroed fields are set before the final event. A sender thread that
            // wakes after this exits instead of repeating the old direction, and the host receives
            // one event with focus, zoom and iris all 0, sent on the UI thread.
            this._threadStop = true;
            this._focus = 0;
            this._zoom = 0;
            this._iris = 0;
            this._mouseLeftButtonClickFlg = false;
            if (this.onCameraCtlElemEvent != null)
            {
                this.onCameraCtlElemEvent(this._sender, new CameraCtlElemEventArg() { Focus = this._focus, Zoom = this._zoom, iris = this._iris });
            }
        }

        /// <summary>
        /// レバーコントロールの左クリック押下フラグ解除処理 ( ボタンのマウスリーブ処理 )
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　スレッド停止フラグを立てる</para>
        /// <para>　_focus = 0</para>
        /// <para>　_zoom = 0</para>
        /// <para>　_iris = 0</para>
        /// <para>　_mouseLeftButtonClickFlg = false</para>
        /// <para>　制御処理を実行する</para>
        /// </remarks>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnCommon_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving a label counts only while a lens hold is active. Without this check, merely
            // passing the mouse over a lens label would send a zero event.
            if (!this._mouseLeftButtonClickFlg)
            {
                return;
            }
            this._threadStop = true;
            this._focus = 0;
            this._zoom = 0;
            this._iris = 0;
            this._mouseLeftButtonClickFlg = false;
            if (this.onCameraCtlElemEvent != null)
            {
                this.onCameraCtlElemEvent(this._sender, new CameraCtlElemEventArg() { Focus = this._focus, Zoom = this._zoom, iris = this._iris });
            }


        }

        /// <summary>
        /// ズームT 押下 ( ボタンのマウスダウン処理 )
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　スレッド停止フラグを立てる</para>
        /// <para>　_sender = sender</para>
        /// <para>　_focus = FORCE_SLEEP_GETPRESETLIST</para>
        /// <para>　_zoom = 1</para>
        /// <para>　_iris = 0</para>
        /// <para>　_mouseLeftButtonClickFlg = true</para>
        /// <para>　制御送信用スレッド処理を実行する( _focus, _zoom, _iris)</para>
        /// </remarks>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnZoomT_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Hold pattern shared by the zoom, iris and focus labels. Clear _threadStop, store the
            // sender and the three values (unused axes set to 1000 or 0), mark the hold, then try
            // to start the repeating sender.
            this._threadStop = false;
            this._sender = sender;
            this._focus = FORCE_SLEEP_GETPRESETLIST;
            this._zoom = 1;
            this._iris = 0;
            this._mouseLeftButtonClickFlg = true;
            CameraCtlElemSenderThread();
        }

        /// <summary>
        /// ズームW 押下 ( ボタンのマウスダウン処理 )
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　スレッド停止フラグを立てる</para>
        /// <para>　_sender = sender</para>
        /// <para>　_focus = FORCE_SLEEP_GETPRESETLIST</para>
        /// <para>　_zoom = -1</para>
        /// <para>　_iris = 0</para>
        /// <para>　_mouseLeftButtonClickFlg = true</para>
        /// <para>　制御送信用スレッド処理を実行する( _focus, _zoom, _iris)</para>
        /// </remarks>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnZoomW_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Zoom W differs from Zoom T only in zoom -1.
            this._threadStop = false;
            this._sender = sender;
            this._focus = FORCE_SLEEP_GETPRESETLIST;
            this._zoom = -1;
            this._iris = 0;
            this._mouseLeftButtonClickFlg = true;
            CameraCtlElemSenderThread();
        }

        /// <summary>
        /// ズーム等倍 押下 ( ボタンのマウスダウン処理 )
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　_sender = sender</para>
        /// <para>　_focus = FORCE_SLEEP_GETPRESETLIST</para>
        /// <para>　_zoom = 10</para>
        /// <para>　_iris = 0</para>
        /// <para>　制御処理を実行する</para>
        /// </remarks>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnZoom_equmag_Click(object sender, RoutedEventArgs e)
        {
            // One-shot, not a hold: zoom 10 is sent once from the UI thread, with no thread and no
            // click guard. The fields keep these values afterwards. The operation log is written
            // only when a handler is attached.
            this._sender = sender;
            this._focus = FORCE_SLEEP_GETPRESETLIST;
            this._zoom = 10;
            this._iris = 0;
            if (this.onCameraCtlElemEvent != null)
            {
                try
                {
                    clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_ZOOM, GetSelectedCameraID(), false);
                }
                catch
                {
                    /* NOP */
                }
                this.onCameraCtlElemEvent(this._sender, new CameraCtlElemEventArg() { Focus = this._focus, Zoom = this._zoom, iris = this._iris });
            }
        }

        /// <summary>
        /// Iris 解除 ( ボタンのプレビューマウス左ボタン押下処理 )
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　スレッド停止フラグを立てる</para>
        /// <para>　Focus = FORCE_SLEEP_GETPRESETLIST</para>
        /// <para>　Zoom = FORCE_SLEEP_GETPRESETLIST</para>
        /// <para>　iris = 999</para>
        /// <para>　制御処理を実行する</para>
        /// </remarks>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnBrightnessRes_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Sets _threadStop first so any running lens loop exits, then sends iris 999 once. It
            // passes the _sender stored by the last hold rather than this button, and leaves the
            // direction fields as they were.
            this._threadStop = true;
            if (this.onCameraCtlElemEvent != null)
            {
                try
                {
                    clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_IRIS, GetSelectedCameraID(), false);
                }
                catch
                {
                    /* NOP */
                }
                this.onCameraCtlElemEvent(this._sender, new CameraCtlElemEventArg() { Focus = FORCE_SLEEP_GETPRESETLIST,
                                                                                       Zoom = FORCE_SLEEP_GETPRESETLIST,
                                                                                       iris = 999 });
            }
            ClsOutputCtrLog cLog = new ClsOutputCtrLog();
            cLog.OutputLog("[EVENT_CALL]onCameraCtlElemEvent  [Focus:1000][Zoom:1000][iris:999]");
        }

        /// <summary>
        /// 明るさ マイナス処理 ( ボタンのプレビューマウス左ボタン押下処理 )
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　スレッド停止フラグを立てる</para>
        /// <para>　_sender = sender</para>
        /// <para>　_focus = FORCE_SLEEP_GETPRESETLIST</para>
        /// <para>　_zoom = FORCE_SLEEP_GETPRESETLIST</para>
        /// <para>　_iris = -1</para>
        /// <para>　_mouseLeftButtonClickFlg = true</para>
        /// <para>　制御送信用スレッド処理を実行する( _focus, _zoom, _iris)</para>
        /// </remarks>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnBrightnessMns_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this._threadStop = false;
            this._sender = sender;
            this._focus = FORCE_SLEEP_GETPRESETLIST;
            // Iris - holds focus and zoom at 1000 and drives iris -1; Iris + below drives iris 1.
            this._zoom = FORCE_SLEEP_GETPRESETLIST;
            this._iris = -1;
            this._mouseLeftButtonClickFlg = true;
            CameraCtlElemSenderThread();
        }

        /// <summary>
        /// 明るさ プラス処理 ( ボタンのプレビューマウス左ボタン押下処理 )
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　スレッド停止フラグを立てる</para>
        /// <para>　_sender = sender</para>
        /// <para>　_focus = FORCE_SLEEP_GETPRESETLIST</para>
        /// <para>　_zoom = FORCE_SLEEP_GETPRESETLIST</para>
        /// <para>　_iris = 1</para>
        /// <para>　_mouseLeftButtonClickFlg = true</para>
        /// <para>　制御送信用スレッド処理を実行する( _focus, _zoom, _iris)</para>
        /// </remarks>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnBrightnessPls_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this._threadStop = false;
            this._sender = sender;
            this._focus = FORCE_SLEEP_GETPRESETLIST;
            this._zoom = FORCE_SLEEP_GETPRESETLIST;
            this._iris = 1;
            this._mouseLeftButtonClickFlg = true;
            CameraCtlElemSenderThread();
        }

        /// <summary>
        /// フォーカスオート 押下処理 ( ボタンのプレビューマウス左ボタン押下処理 )
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　スレッド停止フラグを立てる</para>
        /// <para>　Focus = 999</para>
        /// <para>　Zoom = FORCE_SLEEP_GETPRESETLIST</para>
        /// <para>　iris = 0</para>
        /// <para>　制御処理を実行する</para>
        /// </remarks>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnFocusAuto_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Like Iris Reset: it ends any lens loop, then sends focus 999 once with zoom 1000 and
            // iris 0. The log entry is written only when a handler is attached.
            this._threadStop = true;
            if (this.onCameraCtlElemEvent != null)
            {
                try
                {
                    clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_FOCUS, GetSelectedCameraID(), false);
                }
                catch
                {
                    /* NOP */
                }
                this.onCameraCtlElemEvent(this._sender, new CameraCtlElemEventArg() { Focus = 999,
                                                                                       Zoom = FORCE_SLEEP_GETPRESETLIST,
                                                                                       iris = 0 });
            }
            ClsOutputCtrLog cLog = new ClsOutputCtrLog();
            cLog.OutputLog("[EVENT_CALL]onCameraCtlElemEvent  [Focus:999][Zoom:1000][iris:0]");

        }

        /// <summary>
        /// フォーカスローカル マイナス処理 ( ボタンのプレビューマウス左ボタン押下処理 )
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　スレッド停止フラグを立てる</para>
        /// <para>　_sender = sender</para>
        /// <para>　_focus = -1</para>
        /// <para>　_zoom = FORCE_SLEEP_GETPRESETLIST</para>
        /// <para>　_iris = 0</para>
        /// <para>　_mouseLeftButtonClickFlg = true</para>
        /// <para>　制御送信用スレッド処理を実行する( _focus, _zoom, _iris)</para>
        /// </remarks>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnFocusMns_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this._threadStop = false;
            this._sender = sender;
            // Near drives focus -1 with zoom at 1000; Far below drives focus 1.
            this._focus = -1;
            this._zoom = FORCE_SLEEP_GETPRESETLIST;
            this._iris = 0;
            this._mouseLeftButtonClickFlg = true;
            CameraCtlElemSenderThread();
        }

        /// <summary>
        /// フォーカスローカル プラス処理 ( ボタンのプレビューマウス左ボタン押下処理 )
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　スレッド停止フラグを立てる</para>
        /// <para>　_sender = sender</para>
        /// <para>　_focus = 1</para>
        /// <para>　_zoom = FORCE_SLEEP_GETPRESETLIST</para>
        /// <para>　_iris = 0</para>
        /// <para>　_mouseLeftButtonClickFlg = true</para>
        /// <para>　制御送信用スレッド処理を実行する( _focus, _zoom, _iris)</para>
        /// </remarks>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnFocusPls_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this._threadStop = false;
            this._sender = sender;
            this._focus = 1;
            this._zoom = FORCE_SLEEP_GETPRESETLIST;
            this._iris = 0;
            this._mouseLeftButtonClickFlg = true;
            CameraCtlElemSenderThread();
        }
        #endregion

        #region Auxボタン制御パネルイベント処理
        /// <summary>
        /// AUX1のONが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnAux1_On_Click(object sender, RoutedEventArgs e)
        {
            // AUX events carry one ControlType per output (AUX1 2, AUX2 3, AUX3 24), with
            // ControlCode true for ON and false for OFF. The host event is raised before logging,
            // and the operation log is written even when no handler is attached.
            if (this.AuxButtonEvent != null)
            {
                this.AuxButtonEvent(sender, new CameraRcvrCtlElemEventArg() { ControlType = 2, ControlCode = true });
            }
            try
            {
                // Operation-log failures are swallowed here and in the handlers below, so a
                // logging error never blocks or undoes the camera action.
                clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_AUX1_ON, GetSelectedCameraID(), false);
            }
            catch
            {
                /* NOP */
            }

            // ClsOutputCtrLog is a separate trace log. It records the arguments even when no
            // handler received the event.
            ClsOutputCtrLog cLog = new ClsOutputCtrLog();
            cLog.OutputLog("[EVENT_CALL]AuxButtonEvent [ControlType:2][ControlCode:true]");
        }

        /// <summary>
        /// AUX1のOFFが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnAux1_Off_Click(object sender, RoutedEventArgs e)
        {
            if (this.AuxButtonEvent != null)
            {
                this.AuxButtonEvent(sender, new CameraRcvrCtlElemEventArg() { ControlType = 2, ControlCode = false });
            }
            try
            {
                clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_AUX1_OFF, GetSelectedCameraID(), false);
            }
            catch
            {
                /* NOP */
            }
            ClsOutputCtrLog cLog = new ClsOutputCtrLog();
            cLog.OutputLog("[EVENT_CALL]AuxButtonEvent [ControlType:2][ControlCode:false]");
        }

        /// <summary>
        /// AUX2のONが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnAux2_On_Click(object sender, RoutedEventArgs e)
        {
            if (this.AuxButtonEvent != null)
            {
                // AUX2 uses ControlType 3.
                this.AuxButtonEvent(sender, new CameraRcvrCtlElemEventArg() { ControlType = 3, ControlCode = true });
            }
            try
            {
                clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_AUX2_ON, GetSelectedCameraID(), false);
            }
            catch
            {
                /* NOP */
            }
            ClsOutputCtrLog cLog = new ClsOutputCtrLog();
            cLog.OutputLog("[EVENT_CALL]AuxButtonEvent [ControlType:3][ControlCode:true]");
        }

        /// <summary>
        /// AUX2のOFFが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnAux2_Off_Click(object sender, RoutedEventArgs e)
        {
            if (this.AuxButtonEvent != null)
            {
                this.AuxButtonEvent(sender, new CameraRcvrCtlElemEventArg() { ControlType = 3, ControlCode = false });
            }
            try
            {
                clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_AUX2_OFF, GetSelectedCameraID(), false);
            }
            catch
            {
                /* NOP */
            }
            ClsOutputCtrLog cLog = new ClsOutputCtrLog();
            cLog.OutputLog("[EVENT_CALL]AuxButtonEvent [ControlType:3][ControlCode:false]");
        }


        /// <summary>
        /// AUXのONが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnAux3_On_Click(object sender, RoutedEventArgs e)
        {
            if (this.AuxButtonEvent != null)
            {
                // AUX3 uses ControlType 24, well apart from AUX1 and AUX2.
                this.AuxButtonEvent(sender, new CameraRcvrCtlElemEventArg() { ControlType = 24, ControlCode = true });
            }
            try
            {
                clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_AUX3_ON, GetSelectedCameraID(), false);
            }
            catch
            {
                /* NOP */
            }

            ClsOutputCtrLog cLog = new ClsOutputCtrLog();
            cLog.OutputLog("[EVENT_CALL]AuxButtonEvent [ControlType:24][ControlCode:true]");
        }

        /// <summary>
        /// AUXのOFFが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnAux3_Off_Click(object sender, RoutedEventArgs e)
        {
            if (this.AuxButtonEvent != null)
            {
                this.AuxButtonEvent(sender, new CameraRcvrCtlElemEventArg() { ControlType = 24, ControlCode = false });
            }
            try
            {
                clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_AUX3_OFF, GetSelectedCameraID(), false);
            }
            catch
            {
                /* NOP */
            }
            ClsOutputCtrLog cLog = new ClsOutputCtrLog();
            cLog.OutputLog("[EVENT_CALL]AuxButtonEvent [ControlType:24][ControlCode:false]");
        }

        /// <summary>
        /// AUto制御パネルのONボタンが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnCamAuto_Ctl_Click(object sender, RoutedEventArgs e)
        {
            // Maps the Auto combo index to a ControlType: 0→0, 1→8, 2→9, 3→7, 4→20, 5→21, 6→22,
            // 7→16, so Patrol (index 2) sends 9. Any other index, such as -1 when nothing is
            // selected, sends -1 and writes no log entry, because the logging switch below has no
            // default.
            short type = 0;
            switch (this.comboBoxAuto.SelectedIndex)
            {
                case 0: type = 0; break;
                case 1: type = 8; break;
                case 2: type = 9; break;
                case 3: type = 7; break;
                case 4: type = 20; break;
                case 5: type = 21; break;
                case 6: type = 22; break;
                case 7: type = 16; break;
                default:
                    type = -1;
                    break;
            }
            if (this.AuxButtonEvent != null)
            {
                this.AuxButtonEvent(sender, new CameraRcvrCtlElemEventArg() { ControlType = type, ControlCode = true });
            }
            try
            {
                // The log type follows the same index. The ON and OFF handlers write the same
                // type, so the log does not record which button was pressed.
                switch (this.comboBoxAuto.SelectedIndex)
                {
                    case 0: clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_AUTOFOCUS, GetSelectedCameraID(), false); break;
                    case 1: clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_TRACING, GetSelectedCameraID(), false); break;
                    case 2: clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_PATROL, GetSelectedCameraID(), false); break;
                    case 3: clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_PATTERN, GetSelectedCameraID(), false); break;
                    case 4: clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_PATTERNHOME, GetSelectedCameraID(), false); break;
                    case 5: clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_PATTERNPLAY, GetSelectedCameraID(), false); break;
                    case 6: clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_PATTERNSTOP, GetSelectedCameraID(), false); break;
                    case 7: clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_AUTOWIPER, GetSelectedCameraID(), false); break;
                }
            }
            catch
            {
                /* NOP */
            }

            ClsOutputCtrLog cLog = new ClsOutputCtrLog();
            cLog.OutputLog("[EVENT_CALL]AuxButtonEvent [ControlType:" + type + "][ControlCode:true]");
        }

        /// <summary>
        /// AUto制御パネルのoffボタンが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnCamAuto_Stop_Click(object sender, RoutedEventArgs e)
        {
            // Same index-to-type table as btnCamAuto_Ctl_Click; the two switches must stay in
            // step. Only ControlCode false differs.
            short type = 0;
            switch (this.comboBoxAuto.SelectedIndex)
            {
                case 0: type = 0; break;
                case 1: type = 8; break;
                case 2: type = 9; break;
                case 3: type = 7; break;
                case 4: type = 20; break;
                case 5: type = 21; break;
                case 6: type = 22; break;
                case 7: type = 16; break;
                default:
                    type = -1;
                    break;
            }
            if (this.AuxButtonEvent != null)
            {
                this.AuxButtonEvent(sender, new CameraRcvrCtlElemEventArg() { ControlType = type, ControlCode = false });
            }
            try
            {
                switch (this.comboBoxAuto.SelectedIndex)
                {
                    case 0: clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_AUTOFOCUS, GetSelectedCameraID(), false); break;
                    case 1: clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_TRACING, GetSelectedCameraID(), false); break;
                    case 2: clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_PATROL, GetSelectedCameraID(), false); break;
                    case 3: clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_PATTERN, GetSelectedCameraID(), false); break;
                    case 4: clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_PATTERNHOME, GetSelectedCameraID(), false); break;
                    case 5: clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_PATTERNPLAY, GetSelectedCameraID(), false); break;
                    case 6: clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_PATTERNSTOP, GetSelectedCameraID(), false); break;
                    case 7: clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_AUTOWIPER, GetSelectedCameraID(), false); break;
                }
            }
            catch
            {
                /* NOP */
            }

            ClsOutputCtrLog cLog = new ClsOutputCtrLog();
            cLog.OutputLog("[EVENT_CALL]AuxButtonEvent [ControlType:" + type + "][ControlCode:false]");
        }

        #endregion

        #region プリセットイベント処理


        /// <summary>
        /// プリセットが押下された パネルのプリセットが押下されたイベントの処理
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnPresetRegist_Click(object sender, RoutedEventArgs e)
        {
            // Registers the current position (PositionSet true) under the typed number. charCheck
            // keeps the text either empty or a number from 1 to 256, so short.Parse succeeds.
            // Empty text skips the event, but both log writes below still run.
            if (!String.IsNullOrEmpty(this.comboBoxPreset.Text))
            {
                this._presetNumber = this.comboBoxPreset.Text;
                if (this.onCamPresetEvent != null)
                {
                    this.onCamPresetEvent(sender, new CamPresetElemEventArg() { PresetMode = 0, PresetNumber = short.Parse(this._presetNumber), PositionSet = true });
                }
            }
            try
            {
                clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_PRESETREGISTER, GetSelectedCameraID(), false);
            }
            catch
            {
                /* NOP */
            }
            ClsOutputCtrLog cLog = new ClsOutputCtrLog();
            cLog.OutputLog("[EVENT_CALL]onCamPresetEvent  [PresetMode:0][PresetNumber:" + this._presetNumber + "][PositionSet:false]");
        }

        /// <summary>
        /// キーボードでエンターキー押下 RENAME別記
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void comboBoxPreset_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter calls the typed preset with PositionSet false and copies the number into the
            // pad combo. Text that is not a non-zero short is replaced by the last called number
            // in _presetNumber. Any other key snapshots the text into _comboBoxText, the fallback
            // charCheck returns.
            if (e.Key == Key.Return)
            {
                short num = 0;
                // A failed parse and a parsed 0 are both treated as invalid, so 0 never reaches
                // onCamPresetEvent.
                if (!Int16.TryParse(this.comboBoxPreset.Text, out num))
                {
                    num = 0;
                }
                if (num != 0)
                {
                    if (!String.IsNullOrEmpty(this.comboBoxPreset.Text))
                    {
                        this._presetNumber = this.comboBoxPreset.Text;
                        if (this.onCamPresetEvent != null)
                        {
                            this.onCamPresetEvent(sender, new CamPresetElemEventArg() { PresetMode = 0, PresetNumber = Int16.Parse(this._presetNumber), PositionSet = false });
                        }
                        // Keeps the pad combo in step. Its TextChanged runs charCheck on the
                        // copied number, which passes unchanged.
                        this.comboBoxPresetPad.Text = this._presetNumber;
                        try
                        {
                            clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_PRESETCALL, GetSelectedCameraID(), false);
                        }
                        catch
                        {
                            /* NOP */
                        }
                    }
                    ClsOutputCtrLog cLog = new ClsOutputCtrLog();
                    cLog.OutputLog("[EVENT_CALL]onCamPresetEvent  [PresetMode:0][PresetNumber:" + this._presetNumber + "][PositionSet:true]");
                }
                else
                {
                    this.comboBoxPreset.Text = this._presetNumber;
                }
            }
            else
            {
                this._comboBoxText = this.comboBoxPreset.Text;
            }
        }

        /// <summary>
        /// テキストボックスの値が変更された候補に存在する番号は値が変わらないのでその代替え関数
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void comboBoxPreset_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Filters the editable text on every change while keeping the caret in place. The
            // caret index is read from the template's PART_EditableTextBox, moved back one place
            // for each character charCheck drops, and restored after the text is replaced.
            TextBox templ = new TextBox();
            TextBox objTemp;
            objTemp = (TextBox)this.comboBoxPreset.Template.FindName("PART_EditableTextBox", this.comboBoxPreset);

            int caretIndex = objTemp.CaretIndex;

            if (!String.IsNullOrEmpty(this.comboBoxPreset.Text))
            {
                // Writing Text can re-enter this handler. The nested pass finds the filtered text
                // already valid, and the caret set below, after it returns, is the one that stays.
                this.comboBoxPreset.Text = charCheck(this.comboBoxPreset.Text, ref caretIndex, false);
            }
            objTemp.CaretIndex = caretIndex;

            Int16 _presetChec;
            // Empty or non-numeric text disables both Prev and Next. Otherwise IsEnableChange sets
            // them from the number's position.
            if (Int16.TryParse(this.comboBoxPreset.Text, out _presetChec))
            {
                IsEnableChange(_presetChec);
            }
            else
            {
                this.btnPresetNext.IsEnabled = false;
                this.btnPresetPrev.IsEnabled = false;
            }
        }

        /// <summary>
        /// プリセット番号の入力文字チェック
        /// </summary>
        /// <param name="input">入力文字列</param>
        /// <param name="Caret">キャレット位置</param>
        /// <param name="bPadFlg">パッド側かどうか</param>
        private String charCheck(String input, ref Int32 Caret, Boolean bPadFlg)
        {
            // Keeps digits while the running number stays below 257 and within three digits, drops
            // every other character, and returns empty for an empty or zero result. Each dropped
            // character moves Caret back one place. "12a5" gives "125" with the caret one to the
            // left; "0" gives empty; "007" stays "007", which parses as 7.
            var regex = new Regex(@"^[0-9]+$");

            List<Char> charList = new List<Char>();
            charList.AddRange(input.ToCharArray());

            String retValue = String.Empty;

            foreach (char cTemp in charList)
            {
                if (regex.IsMatch(cTemp.ToString()))
                {
                    // The first digit that would reach 257 or add a fourth digit abandons the
                    // whole string. The method then returns the text saved by the KeyDown handler
                    // (_comboBoxTextPad for the pad, _comboBoxText otherwise), so "257" and "1234"
                    // are rejected as a whole.
                    if ((Int32.Parse((retValue + cTemp.ToString())) < 257) && (retValue.Length < 3))
                    {
                        retValue += cTemp.ToString();
                    }
                    else
                    {
                        Caret -= 1;

                        if (bPadFlg)
                            return _comboBoxTextPad;
                        else
                            return _comboBoxText;
                    }
                }
                else
                {
                    Caret -= 1;
                }
            }

            regex = null;
            if (String.IsNullOrEmpty(retValue) || (Int32.Parse(retValue) == 0))
            {
                return String.Empty;
            }
            else
            {
                return retValue;
            }
        }

        /// <summary>
        /// スモールエディットボックスで入力デバイスEnter押下
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void comboBoxPresetPad_KeyDown(object sender, KeyEventArgs e)
        {
            // Same Enter rule as comboBoxPreset_KeyDown, but it copies the number to the main
            // combo. Typed HOME fails the short parse and is reverted, so Home can be called only
            // from the drop-down.
            if (e.Key == Key.Return)
            {
                short num = 0;
                if (!Int16.TryParse(this.comboBoxPresetPad.Text, out num))
                {
                    num = 0;
                }
                if (num != 0)
                {
                    if (!String.IsNullOrEmpty(this.comboBoxPresetPad.Text))
                    {
                        this._presetNumber = this.comboBoxPresetPad.Text;
                        if (this.onCamPresetEvent != null)
                        {
                            this.onCamPresetEvent(sender, new CamPresetElemEventArg() { PresetMode = 0, PresetNumber = Int16.Parse(this._presetNumber), PositionSet = false });
                        }
                        try
                        {
                            clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_PRESETCALL, GetSelectedCameraID(), false);
                        }
                        catch
                        {
                            /* NOP */
                        }
                        this.comboBoxPreset.Text = this._presetNumber;
                    }
                    ClsOutputCtrLog cLog = new ClsOutputCtrLog();
                    cLog.OutputLog("[EVENT_CALL]onCamPresetEvent  [PresetMode:0][PresetNumber:" + this._presetNumber + "][PositionSet:true]");
                }
                else
                {
                    this.comboBoxPresetPad.Text = this._presetNumber;
                }
            }
            else
            {
                this._comboBoxTextPad = this.comboBoxPresetPad.Text;
            }
        }

        /// <summary>
        /// テキストボックスの値が変更された候補に存在する番号は値が変わらないのでその代替え関数
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void comboBoxPresetPad_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox objTemp;
            objTemp = (TextBox)this.comboBoxPresetPad.Template.FindName("PART_EditableTextBox", this.comboBoxPresetPad);

            int caretIndex = objTemp.CaretIndex;

            if (!String.IsNullOrEmpty(this.comboBoxPresetPad.Text))
            {
                // HOME passes untouched, caret included, because charCheck would strip its letters
                // to an empty string.
                if (this.comboBoxPresetPad.Text.Equals(HOME))
                {
                    return;
                }
                else
                {
                    this.comboBoxPresetPad.Text = charCheck(this.comboBoxPresetPad.Text, ref caretIndex, true);
                }
            }

            objTemp.CaretIndex = caretIndex;
        }

        //ペーストキーを禁止する
        private void main_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            // Marks the tunnelling key event handled, which blocks Ctrl+V for every control inside
            // the panel. Modifiers is compared for equality with Control.
            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.V)
            {
                e.Handled = true;
            }
        }

        private void comboBoxPreset_DropDownOpened(object sender, EventArgs e)
        {
            this._comboBoxTextDOpen = this.comboBoxPreset.Text;
        }

        private void comboBoxPreset_DropDownClosed(object sender, EventArgs e)
        {
            // Both texts are parsed to shorts, with 0 for anything unparsable, so a preset is
            // called only when the number changed. Opening on 5 and picking 5 does nothing;
            // picking 7 calls 7; closing with no valid number on either side does nothing.
            Int16 presetNumber1 = 0;
            Int16 presetNumber2 = 0;

            if (!Int16.TryParse(this._comboBoxTextDOpen, out presetNumber1))
            { presetNumber1 = 0; }
            if (!Int16.TryParse(this.comboBoxPreset.Text, out presetNumber2))
            { presetNumber2 = 0; }

            if (presetNumber1 != presetNumber2)
            {
                if (!String.IsNullOrEmpty(this.comboBoxPreset.Text))
                {
                    this._presetNumber = this.comboBoxPreset.Text;
                    if (this.onCamPresetEvent != null)
                    {
                        this.onCamPresetEvent(sender, new CamPresetElemEventArg() { PresetMode = 0, PresetNumber = Int16.Parse(this._presetNumber), PositionSet = false });
                    }
                    // The pad combo follows the main combo's choice.
                    this.comboBoxPresetPad.Text = this._presetNumber;
                    try
                    {
                        clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_PRESETCALL, GetSelectedCameraID(), false);
                    }
                    catch
                    {
                        /* NOP */
                    }
                }
                ClsOutputCtrLog cLog = new ClsOutputCtrLog();
                cLog.OutputLog("[EVENT_CALL]onCamPresetEvent  [PresetMode:0][PresetNumber:" + this._presetNumber + "][PositionSet:true]");
            }
        }

        private void comboBoxPresetPad_DropDownOpened(object sender, EventArgs e)
        {
            this._comboBoxTextDOpenPad = this.comboBoxPresetPad.Text;
        }

        private void comboBoxPresetPad_DropDownClosed(object sender, EventArgs e)
        {
            // Here HOME counts as 0 and unparsable text as -1, so a move between HOME and a
            // number, or from empty text to HOME, counts as a change. Opening on 3 and picking
            // HOME sends PresetMode 3 with PresetNumber 0.
            Int16 presetNumber1 = -1;
            Int16 presetNumber2 = -1;

            if (this._comboBoxTextDOpenPad.Equals(HOME))
            {
                presetNumber1 = 0;
            }
            else
            {
                if (!Int16.TryParse(this._comboBoxTextDOpenPad, out presetNumber1))
                {
                    presetNumber1 = -1;
                }
            }

            if (this.comboBoxPresetPad.Text.Equals(HOME))
            {
                presetNumber2 = 0;
            }
            else
            {
                if (!Int16.TryParse(this.comboBoxPresetPad.Text, out presetNumber2))
                {
                    presetNumber2 = -1;
                }
            }

            if (presetNumber1 != presetNumber2)
            {
                if (!String.IsNullOrEmpty(this.comboBoxPresetPad.Text))
                {
                    this._presetNumber = this.comboBoxPresetPad.Text;
                    if (this.onCamPresetEvent != null)
                    {
                        // HOME (presetNumber2 0) goes out as PresetMode 3; numbers go out as
                        // PresetMode 0 with PositionSet false.
                        if (presetNumber2 == 0)
                        {
                            this.onCamPresetEvent(sender, new CamPresetElemEventArg() { PresetMode = 3, PresetNumber = 0, PositionSet = false });
                        }
                        else
                        {
                            this.onCamPresetEvent(sender, new CamPresetElemEventArg() { PresetMode = 0, PresetNumber = Int16.Parse(this._presetNumber), PositionSet = false });
                        }
                        // Here the log entry sits inside the handler check, so nothing is logged
                        // when no handler is attached.
                        try
                        {
                            clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_PRESETCALL, GetSelectedCameraID(), false);
                        }
                        catch
                        {
                            /* NOP */
                        }
                    }
                    // The main combo holds only numbers, so it is updated for a numbered choice
                    // but not for HOME.
                    if (presetNumber2 != 0)
                    {
                        this.comboBoxPreset.Text = this._presetNumber;
                    }
                }
                ClsOutputCtrLog cLog = new ClsOutputCtrLog();
                cLog.OutputLog("[EVENT_CALL]onCamPresetEvent  [PresetMode:0][PresetNumber:" + this._presetNumber + "][PositionSet:true]");
            }
        }

        /// <summary>
        /// プリセットが押下された パネルのプリセットが押下されたイベントの処理一つ前へ
        /// </summary>
        /// <param name="sender">送信元</param> 
        /// <param name="e">なし</param>
        private void btnPresetPrev_Click(object sender, RoutedEventArgs e)
        {
            // Only moves the text down by one; no preset is called until Enter or a drop-down
            // choice. Setting Text also runs comboBoxPreset_TextChanged, which recomputes the
            // buttons through IsEnableChange, so moving from 2 to 1 leaves Prev disabled.
            short presetNo = 0;
            if (Int16.TryParse(this.comboBoxPreset.Text, out presetNo))
            {
                this.comboBoxPreset.Text = (presetNo - 1).ToString();
                //パネルを変化させる
                if (Int16.Parse(this.comboBoxPreset.Text) == MIN_PRESET_NUM)
                {
                    //最小値
                    if (this.btnPresetPrev.IsEnabled)
                    {
                        this.btnPresetPrev.IsEnabled = false;
                    }
                }
                if (Int16.Parse(this.comboBoxPreset.Text) != MAX_PRESET_NUM)
                {
                    if (!this.btnPresetNext.IsEnabled)
                    {
                        this.btnPresetNext.IsEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// プリセットが押下された パネルのプリセットが押下されたイベントの処理一つ先へ
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnPresetNext_Click(object sender, RoutedEventArgs e)
        {
            // Mirror of Prev: moving from 255 to 256 disables Next. At 256 the button is already
            // disabled, so this handler cannot produce 257.
            short presetNo = 0;
            if (Int16.TryParse(this.comboBoxPreset.Text, out presetNo))
            {
                this.comboBoxPreset.Text = (presetNo + 1).ToString();
                //パネルを変化させる
                if (Int16.Parse(this.comboBoxPreset.Text) == MAX_PRESET_NUM)
                {
                    //最大値
                    if (this.btnPresetNext.IsEnabled)
                    {
                        this.btnPresetNext.IsEnabled = false;
                    }
                }
                if (Int16.Parse(this.comboBoxPreset.Text) != MIN_PRESET_NUM)
                {
                    if (!this.btnPresetPrev.IsEnabled)
                    {
                        this.btnPresetPrev.IsEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// コンボボックスプリセット及び、ボタンのイネーブル/ディセーブル制御
        /// </summary>
        /// <param name="sValue">プリセット番号</param>
        private void IsEnableChange(Int16 sValue)
        {
            // Sets Prev and Next from the number's position. 1 disables Prev and enables Next, 256
            // does the reverse, and anything else enables both. charCheck keeps the text within 1
            // to 256. Each property is written only when it differs from the wanted state.
            if (sValue == MIN_PRESET_NUM)
            {
                //最小値
                if (this.btnPresetPrev.IsEnabled)
                {
                    this.btnPresetPrev.IsEnabled = false;
                }
                if (!this.btnPresetNext.IsEnabled)
                {
                    this.btnPresetNext.IsEnabled = true;
                }
            }
            else if (sValue == MAX_PRESET_NUM)
            {
                //最大値
                if (this.btnPresetNext.IsEnabled)
                {
                    this.btnPresetNext.IsEnabled = false;
                }
                if (!this.btnPresetPrev.IsEnabled)
                {
                    this.btnPresetPrev.IsEnabled = true;
                }
            }
            else
            {
                //中間値
                if (!btnPresetNext.IsEnabled)
                {
                    this.btnPresetNext.IsEnabled = true;
                }
                if (!btnPresetPrev.IsEnabled)
                {
                    this.btnPresetPrev.IsEnabled = true;
                }
            }
        }



        #endregion
        #region VIプリセットイベント処理
        /// <summary>
        /// プリセットが押下された パネルのプリセットが押下されたイベントの処理
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void comboBoxVIPreset_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter trims the text and calls the named preset only if that name is in the list.
            // The preset's numeric ID reaches onCamPresetEvent through _presetNumber, and the name
            // is kept in _viPresetName so a list reload can restore it. An unknown name reverts to
            // the last called one.
            if (e.Key == Key.Return)
            {
                int presetID = 0;
                Boolean first = false;
                Boolean last = false;
                this.comboBoxVIPreset.Text = comboBoxVIPreset.Text.Trim();
                if (SearchVIPreetNo(this.comboBoxVIPreset, out presetID, out first, out last))
                {
                    this._presetNumber = presetID.ToString();
                    this._viPresetName = comboBoxVIPreset.Text;
                    if (this.onCamPresetEvent != null)
                    {
                        //プリセット位置へ移動させる
                        this.onCamPresetEvent(sender, new CamPresetElemEventArg() { PresetMode = 0, PresetNumber = Int16.Parse(this._presetNumber), PositionSet = false });
                    }
                    // The pad's named combo follows the main one.
                    this.comboBoxVIPresetPad.Text = this._viPresetName;
                    try
                    {
                        clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_PRESETCALL, GetSelectedCameraID(), false);
                    }
                    catch
                    {
                        /* NOP */
                    }
                    ClsOutputCtrLog cLog = new ClsOutputCtrLog();
                    cLog.OutputLog("[EVENT_CALL]onCamPresetEvent  [PresetMode:0][PresetNumber:" + this._presetNumber + "][PositionSet:true]");

                }
                else
                {
                    this.comboBoxVIPreset.Text = this._viPresetName;
                }
            }
            else
            {
                // Stores into _comboBoxText, the same field the numbered combo uses as charCheck's
                // fallback.
                this._comboBoxText = this.comboBoxVIPreset.Text;
            }
        }

        /// <summary>
        /// テキストボックスの値が変更された候補に存在する番号は値が変わらないのでその代替え関数
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void comboBoxVIPreset_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The tooltip mirrors the full text, which can be up to 256 characters. The template
            // part can be missing, hence the null check.
            TextBox templ = (TextBox)this.comboBoxVIPreset.Template.FindName("PART_EditableTextBox", this.comboBoxVIPreset);
            if (templ != null)
            {
                templ.ToolTip = templ.Text;
            }

            // Recomputes Prev and Next on every text change, so typing a listed name enables them
            // by position and any other text disables both.
            this.IsEnableChangeVIPreset(this.comboBoxVIPreset);
        }

        private void comboBoxVIPreset_DropDownOpened(object sender, EventArgs e)
        {
            // Clears any selection in the text box, then takes the snapshot for the change test on
            // close. _comboBoxTextDOpen is shared with the numbered and pad combos.
            TextBox templ = (TextBox)this.comboBoxVIPreset.Template.FindName("PART_EditableTextBox", this.comboBoxVIPreset);
            if (templ != null)
            {
                templ.SelectionLength = 0;
            }
            this._comboBoxTextDOpen = this.comboBoxVIPreset.Text;
        }

        private void comboBoxVIPreset_DropDownClosed(object sender, EventArgs e)
        {
            TextBox templ = (TextBox)this.comboBoxVIPreset.Template.FindName("PART_EditableTextBox", this.comboBoxVIPreset);
            if (templ != null)
            {
                templ.SelectionLength = 0;
            }
            // Compared as strings. A preset is called only when the text changed while the list
            // was open and the new text names a listed preset.
            if (this._comboBoxTextDOpen != this.comboBoxVIPreset.Text)
            {
                int presetID = 0;
                Boolean first = false;
                Boolean last = false;
                if (SearchVIPreetNo(this.comboBoxVIPreset, out presetID, out first, out last))
                {
                    this._presetNumber = presetID.ToString();
                    this._viPresetName = comboBoxVIPreset.Text;
                    if (this.onCamPresetEvent != null)
                    {
                        //プリセット位置へ移動させる
                        this.onCamPresetEvent(sender, new CamPresetElemEventArg() { PresetMode = 0, PresetNumber = Int16.Parse(this._presetNumber), PositionSet = false });
                    }
                    this.comboBoxVIPresetPad.Text = this._viPresetName;
                    try
                    {
                        clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_PRESETCALL, GetSelectedCameraID(), false);
                    }
                    catch
                    {
                        /* NOP */
                    }
                    ClsOutputCtrLog cLog = new ClsOutputCtrLog();
                    cLog.OutputLog("[EVENT_CALL]onCamPresetEvent  [PresetMode:0][PresetNumber:" + this._presetNumber + "][PositionSet:true]");

                }
            }
        }

        private void comboBoxVIPreset_Loaded(object sender, RoutedEventArgs e)
        {
            // Limits typed names to 256 characters. The text box is looked up in the template at
            // load time, and the null check covers a template without that part.
            TextBox templ = (TextBox)this.comboBoxVIPreset.Template.FindName("PART_EditableTextBox", this.comboBoxVIPreset);
            if (templ != null)
            {
                templ.MaxLength = 256;
            }
        }

        /// <summary>
        /// プリセットが押下された パネルのプリセットが押下されたイベントの処理一つ前へ
        /// </summary>
        /// <param name="sender">送信元</param> 
        /// <param name="e">なし</param>
        private void btnVIPresetPrev_Click(object sender, RoutedEventArgs e)
        {
            // Walks the list remembering the previous name until the text matches, then shows that
            // name: with items A, B, C and text B it shows A. Text matching the first item gives
            // empty text. The comparison uses the untrimmed PresetName. No preset is called.
            string str = comboBoxVIPreset.Text;
            string strTmp = string.Empty;
            PresetInfo target = null;
            for (int i = 0; i < comboBoxVIPreset.Items.Count; i++)
            {
                target = (PresetInfo)((ComboBoxItem)comboBoxVIPreset.Items[i]).Content;
                if (str == target.PresetName)
                {
                    break;
                }
                else
                {
                    strTmp = target.PresetName;
                }
            }
            comboBoxVIPreset.Text = strTmp;
            this.IsEnableChangeVIPreset(this.comboBoxVIPreset);
        }

        /// <summary>
        /// プリセットが押下された パネルのプリセットが押下されたイベントの処理一つ先へ
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnVIPresetNext_Click(object sender, RoutedEventArgs e)
        {
            // Once the current name matches, the next item is taken: with A, B, C and text B it
            // shows C. Text matching the last item stays as it is, and text matching no item
            // becomes empty. No preset is called.
            string str = comboBoxVIPreset.Text;
            string strTmp = string.Empty;
            PresetInfo target = null;
            for (int i = 0; i < comboBoxVIPreset.Items.Count; i++)
            {
                target = (PresetInfo)((ComboBoxItem)comboBoxVIPreset.Items[i]).Content;
                if (str == target.PresetName)
                {
                    strTmp = target.PresetName;
                }
                else if (!string.IsNullOrEmpty(strTmp))
                {
                    strTmp = target.PresetName;
                    break;
                }
            }
            comboBoxVIPreset.Text = strTmp;
            this.IsEnableChangeVIPreset(this.comboBoxVIPreset);
        }

        /// <summary>
        /// 新規登録ボタン押下
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnVIPresetRegist_Click(object sender, RoutedEventArgs e)
        {
            int presetID = 0;
            Boolean first = false;
            Boolean last = false;
            // Does nothing while the camera is busy. A name already in the list reuses that
            // preset's ID, while a new name is registered under ID 1. The worker thread later
            // reads the _presetNumber and _viPresetName set here.
            if (this._CamBusy)
            {
                return;
            }
            this.comboBoxVIPreset.Text = comboBoxVIPreset.Text.Trim();
            if (SearchVIPreetNo(this.comboBoxVIPreset, out presetID, out first, out last))
            {
                this._presetNumber = presetID.ToString();
                this._viPresetName = comboBoxVIPreset.Text;
            }
            else
            {
                this._presetNumber = "1";//新規だから一番先頭にした
                this._viPresetName = comboBoxVIPreset.Text;
            }

            CamListItem target = null;
            // Looks the selected camera up again. The confirmation and the server call happen only
            // for a DEVICE_TYPE_VISVR camera.
            foreach (CamListItem li in this.C_CamList)
            {
                if (li.UnitID == this.C_UnitID && li.CameraNo == this.C_CamID)
                {
                    target = li;
                    break;
                }
            }
            if (target != null && target.DeviceType == DEVICE_TYPE_VISVR)
            {
                string strButtonYES = CALRIVEX.control.GUI.CPanel.Properties.Resources.msg1467;
                string strButtonNO = CALRIVEX.control.GUI.CPanel.Properties.Resources.msg1468;
                // Substring(0, 7) takes the seven-character camera number that InitCameraList put
                // at the front of Content. The message shows it together with the quoted preset
                // name.
                string strMsgShort = CALRIVEX.control.GUI.CPanel.Properties.Resources.msg1469 + " " + ((string)target.Content).Substring(0, 7) + " " + CALRIVEX.control.GUI.CPanel.Properties.Resources.msg1470 + " \"" + this._viPresetName + "\" " + CALRIVEX.control.GUI.CPanel.Properties.Resources.msg1471;

                msgDialog msgBox = new msgDialog(iconSelect.ICON_INFORMATION, strButtonYES, null, strButtonNO, strMsgShort);
                try
                {
                    // An exception while assigning the owner is ignored, and the dialog then shows
                    // without an owner.
                    msgBox.Owner = Window.GetWindow(this);
                }
                catch
                {
                    /* NOP */
                }
                // ShowDialog blocks until the dialog closes. isPushButton is compared with the YES
                // caption to tell which button was pressed.
                msgBox.ShowDialog();

                if (msgBox.isPushButton == strButtonYES)
                {
                    try
                    {
                        clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_PRESETREGISTER, GetSelectedCameraID(), false);
                    }
                    catch
                    {
                        /* NOP */
                    }

                    //クリア
                    this.comboBoxVIPreset.Items.Clear();
                    // Both named lists are emptied before the thread starts. Prev/Next and name
                    // lookups find nothing until GetVIPresetList refills them, and an early
                    // failure in the thread leaves them empty.
                    this.comboBoxVIPresetPad.Items.Clear();

                    // The registration thread ends by fetching the list again over the same
                    // connection.
                    Thread thGetVIPresetList = new Thread(VIPresetRegist);
                    thGetVIPresetList.Start(target);
                }
            }
        }

        /// <summary>
        /// 削除ボタン押下
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnVIPresetDelete_Click(object sender, RoutedEventArgs e)
        {
            // Delete needs the name to be in the list; otherwise it returns without a dialog. The
            // stored, untrimmed form of the name goes into _viPresetNameOriginal for the server
            // call.
            int presetID = 0;
            Boolean first = false;
            Boolean last = false;
            if (this._CamBusy)
            {
                return;
            }
            this.comboBoxVIPreset.Text = comboBoxVIPreset.Text.Trim();
            this._viPresetNameOriginal = string.Empty;
            if (SearchVIPreetNo(this.comboBoxVIPreset, out presetID, out first, out last, out this._viPresetNameOriginal))
            {
                this._presetNumber = presetID.ToString();
                this._viPresetName = comboBoxVIPreset.Text;
            }
            else
            {
                return;
            }

            CamListItem target = null;
            foreach (CamListItem li in this.C_CamList)
            {
                if (li.UnitID == this.C_UnitID && li.CameraNo == this.C_CamID)
                {
                    target = li;
                    break;
                }
            }
            if (target != null && target.DeviceType == DEVICE_TYPE_VISVR)
            {
                string strButtonYES = CALRIVEX.control.GUI.CPanel.Properties.Resources.msg1467;
                string strButtonNO = CALRIVEX.control.GUI.CPanel.Properties.Resources.msg1468;
                // Same seven-character camera number as in the Register message.
                string strMsgShort = CALRIVEX.control.GUI.CPanel.Properties.Resources.msg1472 + " \"" + this._viPresetName + "\" " + CALRIVEX.control.GUI.CPanel.Properties.Resources.msg1473 + " " + ((string)target.Content).Substring(0, 7) + " " + CALRIVEX.control.GUI.CPanel.Properties.Resources.msg1474;

                msgDialog msgBox = new msgDialog(iconSelect.ICON_INFORMATION, strButtonYES, null, strButtonNO, strMsgShort);
                try
                {
                    msgBox.Owner = Window.GetWindow(this);
                }
                catch
                {
                    /* NOP */
                }
                msgBox.ShowDialog();

                if (msgBox.isPushButton == strButtonYES)
                {
                    try
                    {
                        clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_PRESETDELETE, GetSelectedCameraID(), false);
                    }
                    catch
                    {
                        /* NOP */
                    }

                    //クリア
                    this.comboBoxVIPreset.Items.Clear();
                    this.comboBoxVIPresetPad.Items.Clear();

                    Thread thGetVIPresetList = new Thread(VIPresetDelete);
                    thGetVIPresetList.Start(target);
                }
            }
        }

        /// <summary>
        /// キーボードでエンターキー押下
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void comboBoxVIPresetPad_KeyDown(object sender, KeyEventArgs e)
        {
            // Pad counterpart of comboBoxVIPreset_KeyDown; it updates the main named combo
            // instead.
            if (e.Key == Key.Return)
            {
                int presetID = 0;
                Boolean first = false;
                Boolean last = false;
                this.comboBoxVIPresetPad.Text = comboBoxVIPresetPad.Text.Trim();
                if (SearchVIPreetNo(this.comboBoxVIPresetPad, out presetID, out first, out last))
                {
                    this._presetNumber = presetID.ToString();
                    this._viPresetName = comboBoxVIPresetPad.Text;
                    if (this.onCamPresetEvent != null)
                    {
                        //プリセット位置へ移動させる
                        this.onCamPresetEvent(sender, new CamPresetElemEventArg() { PresetMode = 0, PresetNumber = Int16.Parse(this._presetNumber), PositionSet = false });
                    }
                    this.comboBoxVIPreset.Text = this._viPresetName;
                    try
                    {
                        clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_PRESETCALL, GetSelectedCameraID(), false);
                    }
                    catch
                    {
                        /* NOP */
                    }
                    ClsOutputCtrLog cLog = new ClsOutputCtrLog();
                    cLog.OutputLog("[EVENT_CALL]onCamPresetEvent  [PresetMode:0][PresetNumber:" + this._presetNumber + "][PositionSet:true]");

                }
                else
                {
                    this.comboBoxVIPresetPad.Text = this._viPresetName;
                }
            }
            else
            {
                this._comboBoxTextPad = this.comboBoxVIPresetPad.Text;
            }
        }

        /// <summary>
        /// テキスト変更時にツールチップを更新する
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void comboBoxVIPresetPad_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox templ = (TextBox)this.comboBoxVIPresetPad.Template.FindName("PART_EditableTextBox", this.comboBoxVIPresetPad);
            if (templ != null)
            {
                templ.ToolTip = templ.Text;
            }
        }

        private void comboBoxVIPresetPad_DropDownOpened(object sender, EventArgs e)
        {
            TextBox templ = (TextBox)this.comboBoxVIPresetPad.Template.FindName("PART_EditableTextBox", this.comboBoxVIPresetPad);
            if (templ != null)
            {
                templ.SelectionLength = 0;
            }
            // Writes the shared _comboBoxTextDOpen, the same snapshot field the main combos use.
            this._comboBoxTextDOpen = this.comboBoxVIPresetPad.Text;
        }

        private void comboBoxVIPresetPad_DropDownClosed(object sender, EventArgs e)
        {
            TextBox templ = (TextBox)this.comboBoxVIPresetPad.Template.FindName("PART_EditableTextBox", this.comboBoxVIPresetPad);
            if (templ != null)
            {
                templ.SelectionLength = 0;
            }
            if (this._comboBoxTextDOpen != this.comboBoxVIPresetPad.Text)
            {
                int presetID = 0;
                Boolean first = false;
                Boolean last = false;
                if (SearchVIPreetNo(this.comboBoxVIPresetPad, out presetID, out first, out last))
                {
                    this._presetNumber = presetID.ToString();
                    this._viPresetName = comboBoxVIPresetPad.Text;
                    if (this.onCamPresetEvent != null)
                    {
                        //プリセット位置へ移動させる
                        this.onCamPresetEvent(sender, new CamPresetElemEventArg() { PresetMode = 0, PresetNumber = Int16.Parse(this._presetNumber), PositionSet = false });
                    }
                    // The main named combo follows the pad's choice.
                    this.comboBoxVIPreset.Text = this._viPresetName;
                    try
                    {
                        clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_PRESETCALL, GetSelectedCameraID(), false);
                    }
                    catch
                    {
                        /* NOP */
                    }
                    ClsOutputCtrLog cLog = new ClsOutputCtrLog();
                    cLog.OutputLog("[EVENT_CALL]onCamPresetEvent  [PresetMode:0][PresetNumber:" + this._presetNumber + "][PositionSet:true]");

                }
            }
        }

        private void comboBoxVIPresetPad_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox templ = (TextBox)this.comboBoxVIPresetPad.Template.FindName("PART_EditableTextBox", this.comboBoxVIPresetPad);
            if (templ != null)
            {
                templ.MaxLength = 256;
            }
        }

        /// <summary>
        /// 現在選択されているプリセット名が存在しているかを調べる
        /// </summary>
        /// <param name="target"></param>
        /// <param name="presetid"></param>
        /// <param name="first"></param>
        /// <param name="last"></param>
        /// <returns></returns>
        private bool SearchVIPreetNo(System.Windows.Controls.ComboBox target, out int presetid, out Boolean first, out Boolean last)
        {
            // Shorthand overload that discards the stored original name.
            presetid = 0;
            first = false;
            last = false;
            string originalName = string.Empty;
            return SearchVIPreetNo(target, out presetid, out first, out last, out originalName);
        }

        /// <summary>
        /// 現在選択されているプリセット名が存在しているかを調べる
        /// </summary>
        /// <param name="target"></param>
        /// <param name="presetid"></param>
        /// <param name="first"></param>
        /// <param name="last"></param>
        /// <param name="presetNameOriginal"></param>
        /// <returns></returns>
        private bool SearchVIPreetNo(System.Windows.Controls.ComboBox target, out int presetid, out Boolean first, out Boolean last, out string presetNameOriginal)
        {
            // Empty text returns false without scanning. Otherwise the text is compared with each
            // item's trimmed PresetName, and the first match wins, so a duplicate name returns the
            // earlier ID. first and last give the match's position: with A, B, C and text C,
            // presetid is C's ID, first is false and last is true. A single item sets both.
            first = false;
            last = false;
            presetid = 0;
            presetNameOriginal = string.Empty;
            string str = target.Text;
            if (!string.IsNullOrEmpty(str))
            {
                for (int i = 0; i < target.Items.Count; i++)
                {
                    PresetInfo info = (PresetInfo)((ComboBoxItem)target.Items[i]).Content;
                    if (str == info.PresetName.Trim())
                    {
                        presetid = info.PresetID;
                        presetNameOriginal = info.PresetName;
                        first = (i == 0);
                        last = (i == (target.Items.Count - 1));
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// プリセット名が現在選択できるかチェックするのと、プリセット名が存在していないかチェックする
        /// </summary>
        /// <param name="target"></param>
        private void IsEnableChangeVIPreset(System.Windows.Controls.ComboBox target)
        {
            // Prev is disabled on the first item and Next on the last. Both are disabled when the
            // list holds one item or the text names no listed preset.
            int presetID = 0;
            Boolean first = false;
            Boolean last = false;
            //選択している値が先頭である場合は前を灰色にして不可にする	押下不可
            //選択している値が末尾である場合は後を灰色にして不可にする  押下不可
            if (SearchVIPreetNo(target, out presetID, out first, out last))
            {
                if (first)
                {
                    if (this.btnVIPresetPrev.IsEnabled)
                    {
                        this.btnVIPresetPrev.IsEnabled = false;
                    }
                }
                else
                {
                    if (!this.btnVIPresetPrev.IsEnabled)
                    {
                        this.btnVIPresetPrev.IsEnabled = true;
                    }
                }
                if (last)
                {
                    if (this.btnVIPresetNext.IsEnabled)
                    {
                        this.btnVIPresetNext.IsEnabled = false;
                    }
                }
                else
                {
                    if (!this.btnVIPresetNext.IsEnabled)
                    {
                        this.btnVIPresetNext.IsEnabled = true;
                    }
                }
            }
            else
            {
                if (this.btnVIPresetPrev.IsEnabled)
                {
                    this.btnVIPresetPrev.IsEnabled = false;
                }
                if (this.btnVIPresetNext.IsEnabled)
                {
                    this.btnVIPresetNext.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Preset一覧を取得してComboBoxにセットする
        /// </summary>
        /// <param name="cam"></param>
        private void GetVIPresetList(object cam)
        {
            // Thread entry taking object for ParameterizedThreadStart. Anything that is not a
            // CamListItem, null included, does nothing.
            if (cam is CamListItem)
            {
                GetVIPresetList((CamListItem)cam, null);
            }
        }

        /// <summary>
        /// Fetches the camera's named presets and hands them to SetVIPresetComboBox. Called from
        /// SetPresetComboBox, it builds its own LibVIAPILight, resolves the camera host, looks up
        /// the server details in the recorder history and opens a connection. Called from the
        /// register or delete thread with an open connection, it skips resolution and opening and
        /// uses that connection's address for the lookup. Every return path disposes the
        /// connection.
        /// </summary>
        private void GetVIPresetList(CamListItem cam, LibVIAPILight viapi)
        {
            ClsOutputCtrLog cLog = new ClsOutputCtrLog();
            cLog.OutputLog("[Call][Cpanel]GetVIPresetList cam[" + cam.CameraNo.ToString() + "]");
            UInt32 camID = 0;

            string ipa = "";
            Boolean checkResolv = true;
            if (viapi != null)
            {
                if (viapi.IsOpened())
                {
                    checkResolv = false;
                    ipa = viapi.IPAddr;
                }
            }
            else
            {
                viapi = new LibVIAPILight();
                SetVIRegValue(viapi);
            }

            // Resolution gets TIMER_RESOLVEHOST_VAL, 5000 ms. A failure ends the fetch with the
            // named combos left as the caller cleared them.
            if (checkResolv && !new ClsResolveHostName().ResolveHostName(cam.IPA, TIMER_RESOLVEHOST_VAL, ref ipa))
            {
                viapi.Dispose();
                viapi = null;
                return;
            }

            string viIPA = ipa;
            int viPort = 4011;
            int.TryParse(cam.Port, out viPort);
            string viUser = cam.Username;
            string viPass = cam.Password;
            // Chnl is parsed without a fallback; InitCameraList defaults it to "1" when the
            // attribute is missing.
            int chnl = int.Parse(cam.Chnl);
            // Looks up the server address, port, credentials and server camera ID for this address
            // and channel. The values passed in are the camera's own, and they stay in use when no
            // history row matches.
            if (!RecRdd_GetVISVRInfo(ipa, viPort, chnl, ref camID, ref viIPA, ref viPort, ref viUser, ref viPass))
            {
                if (viapi.IsOpened())
                {
                    viapi.Close();
                }
                viapi.Dispose();
                viapi = null;
                return;
            }

            // For a fresh connection the host is resolved a second time, and a failure aborts. The
            // connection is then configured from the lookup results, with HttpTimeout 3, and
            // opened.
            if (checkResolv)
            {
                if (!new ClsResolveHostName().ResolveHostName(cam.IPA, TIMER_RESOLVEHOST_VAL, ref ipa))
                {
                    viapi.Dispose();
                    viapi = null;
                    return;
                }
                viapi.IPAddr = viIPA;
                viapi.Port = (UInt16)viPort;
                viapi.UserName = viUser;
                viapi.Password = viPass;
                viapi.HttpTimeout = 3;
                viapi.Open();
            }
            if (!viapi.IsOpened())
            {
                viapi.Dispose();
                viapi = null;
                return;
            }

            // PresetGet uses the server camera ID from the history lookup. The connection is
            // released before the UI update, which blocks this thread inside Dispatcher.Invoke.
            ArrayList State = viapi.PresetGet(camID);
            viapi.Close();
            viapi.Dispose();
            viapi = null;

            // Only CameraNo is passed; SetVIPresetComboBox drops the list if another camera has
            // been selected in the meantime.
            SetVIPresetComboBox(cam.CameraNo, State);
        }

        /// <summary>
        /// Preset位置を登録する
        /// </summary>
        /// <param name="cam"></param>
        private void VIPresetRegist(object cam)
        {
            // Thread entry for Register; only a CamListItem goes on to the typed overload.
            if (cam is CamListItem)
            {
                VIPresetRegist((CamListItem)cam);
            }
        }

        /// <summary>
        /// Preset位置を登録する
        /// </summary>
        /// <param name="cam"></param>
        private void VIPresetRegist(CamListItem cam)
        {
            // Worker for Register. It resolves the host, looks up the server details, opens a
            // connection, registers _viPresetName under _presetNumber, waits, then fetches the
            // list again over the same connection. Each failure returns with the named combos as
            // the click handler left them, empty.
            LibVIAPILight viapi = new LibVIAPILight();
            SetVIRegValue(viapi);
            string ipa = "";
            if (!new ClsResolveHostName().ResolveHostName(cam.IPA, TIMER_RESOLVEHOST_VAL, ref ipa))
            {
                viapi.Dispose();
                viapi = null;
                return;
            }

            UInt32 camID = 0;
            string viIPA = ipa;
            int viPort = 4011;
            int.TryParse(cam.Port, out viPort);
            string viUser = cam.Username;
            string viPass = cam.Password;
            int chnl = int.Parse(cam.Chnl);
            if (!RecRdd_GetVISVRInfo(ipa, viPort, chnl, ref camID, ref viIPA, ref viPort, ref viUser, ref viPass))
            {
                if (viapi.IsOpened())
                {
                    viapi.Close();
                }
                viapi.Dispose();
                viapi = null;
                return;
            }

            viapi.IPAddr = viIPA;
            viapi.Port = (UInt16)viPort;
            viapi.UserName = viUser;
            viapi.Password = viPass;
            viapi.HttpTimeout = 3;
            viapi.Open();
            if (!viapi.IsOpened())
            {
                viapi.Dispose();
                viapi = null;
                return;
            }

            // camID is unsigned, so this catches only 0, its starting value.
            if (camID <= 0)
            {
                System.Diagnostics.Trace.WriteLine("[ERROR] ASC970から情報取得できていない");
                camID = uint.MaxValue;
                viapi.Close();
                viapi.Dispose();
                viapi = null;
                return;
            }

            uint scamID = 0;
            // A _presetNumber that does not parse is registered under 1, the same ID a new name
            // gets.
            if (!UInt32.TryParse(this._presetNumber, out scamID))
            {
                scamID = 1;
            }

            ClsOutputCtrLog cLog = new ClsOutputCtrLog();
            cLog.OutputLog("[Call][Cpanel]VIPresetRegist cam[" + cam.CameraNo.ToString() + "][PresetName:" + this._viPresetName + "][PresetNo:]" + scamID.ToString() + "]");

            viapi.PresetReg(camID, scamID, this._viPresetName);


            // Waits FORCE_SLEEP_GETPRESETLIST, 1000 ms, between the register call and the fetch.
            // The same constant also serves as the lens no-action code.
            System.Threading.Thread.Sleep(FORCE_SLEEP_GETPRESETLIST);

            // Hands over the open connection; GetVIPresetList closes and disposes it.
            GetVIPresetList(cam, viapi);
        }

        /// <summary>
        /// Preset位置を削除する
        /// </summary>
        /// <param name="cam"></param>
        private void VIPresetDelete(object cam)
        {
            // Thread entry for Delete; only a CamListItem goes on to the typed overload.
            if (cam is CamListItem)
            {
                VIPresetDelete((CamListItem)cam);
            }
        }

        /// <summary>
        /// Preset位置を削除する
        /// </summary>
        /// <param name="cam"></param>
        private void VIPresetDelete(CamListItem cam)
        {
            // Worker for Delete, with the same sequence as VIPresetRegist. The differences: an
            // unparsable _presetNumber aborts instead of defaulting, and the server receives the
            // untrimmed _viPresetNameOriginal together with the ID.
            LibVIAPILight viapi = new LibVIAPILight();
            SetVIRegValue(viapi);
            string ipa = "";
            if (!new ClsResolveHostName().ResolveHostName(cam.IPA, TIMER_RESOLVEHOST_VAL, ref ipa))
            {
                viapi.Dispose();
                viapi = null;
                return;
            }

            UInt32 camID = 0;
            string viIPA = ipa;
            int viPort = 4011;
            int.TryParse(cam.Port, out viPort);
            string viUser = cam.Username;
            string viPass = cam.Password;
            int chnl = int.Parse(cam.Chnl);
            if (!RecRdd_GetVISVRInfo(ipa, viPort, chnl, ref camID, ref viIPA, ref viPort, ref viUser, ref viPass))
            {
                if (viapi.IsOpened())
                {
                    viapi.Close();
                }
                viapi.Dispose();
                viapi = null;
                return;
            }

            viapi.IPAddr = viIPA;
            viapi.Port = (UInt16)viPort;
            viapi.UserName = viUser;
            viapi.Password = viPass;
            viapi.HttpTimeout = 3;
            viapi.Open();
            if (!viapi.IsOpened())
            {
                viapi.Dispose();
                viapi = null;
                return;
            }

            if (camID <= 0)
            {
                System.Diagnostics.Trace.WriteLine("[ERROR] ASC970から情報取得できていない");
                camID = uint.MaxValue;
                viapi.Close();
                viapi.Dispose();
                viapi = null;
                return;
            }

            uint scamID = 0;
            if (!UInt32.TryParse(this._presetNumber, out scamID))
            {
                viapi.Close();
                viapi.Dispose();
                viapi = null;
                return;
            }

            ClsOutputCtrLog cLog = new ClsOutputCtrLog();
            cLog.OutputLog("[Call][Cpanel]VIPresetDelete cam[" + cam.CameraNo.ToString() + "][PresetName:" + this._viPresetName + "][PresetNo:]" + scamID.ToString() + "]");
            viapi.PresetDel(camID, scamID, this._viPresetNameOriginal);

            System.Threading.Thread.Sleep(FORCE_SLEEP_GETPRESETLIST);

            // Fetches the list again over the same connection, so the combos show the server's
            // list without the deleted entry.
            GetVIPresetList(cam, viapi);
        }
        #endregion

        /// <summary>
        /// Ends the two-second guard. Stopping the timer makes it tick once, and setting _isClick
        /// lets the next lens or back-focus hold start a sender thread.
        /// </summary>
        private void m_ClickTimer_Tick(object sender, EventArgs e)
        {
            m_ClickTimer.Stop();
            _isClick = true;
        }

        #region ワイパーイベント処理

        /// <summary>
        /// ワイパースタートが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnWiper_Start_Click(object sender, RoutedEventArgs e)
        {
            if (this.AuxButtonEvent != null)
            {
                // The wiper type follows the combo selection and is read only when a handler is
                // attached.
                short ControlType = GetWiperControlType();
                this.AuxButtonEvent(sender, new CameraRcvrCtlElemEventArg() { ControlType = ControlType, ControlCode = true });
            }

            try
            {
                clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_WIPER, GetSelectedCameraID(), false);
            }
            catch
            {
                /* NOP */
            }
        }

        /// <summary>
        /// ワイパーストップが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnWiper_Stop_Click(object sender, RoutedEventArgs e)
        {
            if (this.AuxButtonEvent != null)
            {
                // Stop always sends ControlType 1 with false, whatever entry is selected.
                this.AuxButtonEvent(sender, new CameraRcvrCtlElemEventArg() { ControlType = 1, ControlCode = false });
            }

            try
            {
                clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_WIPER, GetSelectedCameraID(), false);
            }
            catch
            {
                /* NOP */
            }
        }

        public short GetWiperControlType()
        {
            // Chooses by item identity, not by index: Wiper 1, Continuous High 26, Continuous Low
            // 27, One Shot 28, Washer 29. With nothing selected, the initial 1 stays. The method
            // is public, so the host can read the same mapping.
            short ControlType = 1;//ワイパー　0x01
            if (this.comboBoxWiper.SelectedItem == ComboBoxItemWiperOn)
            {
                ControlType = 1;
            }
            else if (this.comboBoxWiper.SelectedItem == ComboBoxItemWiperContHigh)
            {
                ControlType = 26;//ワイパー連続High
            }
            else if (this.comboBoxWiper.SelectedItem == ComboBoxItemWiperContLow)
            {
                ControlType = 27;//ワイパー連続Low

            }
            else if (this.comboBoxWiper.SelectedItem == ComboBoxItemWiperOneshot)
            {
                ControlType = 28;//ワイパーoneshot
            }
            else if (this.comboBoxWiper.SelectedItem == ComboBoxItemWiperWasher)
            {
                ControlType = 29;//ワイパーwasher
            }

            return ControlType;
        }


        #endregion


        #region デフロスターイベント処理
        /// <summary>
        /// デフロスターONが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnDefroster_On_Click(object sender, RoutedEventArgs e)
        {
            if (this.AuxButtonEvent != null)
            {
                // The defroster uses ControlType 5, with true for ON and false for OFF; both
                // buttons write the same log type.
                this.AuxButtonEvent(sender, new CameraRcvrCtlElemEventArg() { ControlType = 5, ControlCode = true });
            }

            try
            {
                clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_DEFROSTER, GetSelectedCameraID(), false);
            }
            catch
            {
                /* NOP */
            }
        }

        /// <summary>
        /// デフロスターOFFが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnDefroster_Off_Click(object sender, RoutedEventArgs e)
        {
            if (this.AuxButtonEvent != null)
            {
                this.AuxButtonEvent(sender, new CameraRcvrCtlElemEventArg() { ControlType = 5, ControlCode = false });
            }

            try
            {
                clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_DEFROSTER, GetSelectedCameraID(), false);
            }
            catch
            {
                /* NOP */
            }
        }
        #endregion

        #region BWイベント処理

        private void btnBW_On_Click(object sender, RoutedEventArgs e)
        {
            if (this.AuxButtonEvent != null)
            {
                // B/W ON and OFF share ControlType 6 and differ only in ControlCode.
                this.AuxButtonEvent(sender, new CameraRcvrCtlElemEventArg() { ControlType = 6, ControlCode = true });
            }

            try
            {
                clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_BW, GetSelectedCameraID(), false);
            }
            catch
            {
                /* NOP */
            }
        }

        private void btnBW_Off_Click(object sender, RoutedEventArgs e)
        {
            if (this.AuxButtonEvent != null)
            {
                this.AuxButtonEvent(sender, new CameraRcvrCtlElemEventArg() { ControlType = 6, ControlCode = false });
            }

            try
            {
                clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_BW, GetSelectedCameraID(), false);
            }
            catch
            {
                /* NOP */
            }
        }
        #endregion

        #region BWイベント処理

        private void btnBW_Auto1_Click(object sender, RoutedEventArgs e)
        {
            if (this.AuxButtonEvent != null)
            {
                // AUTO1 and AUTO2 share ControlType 25 and differ only in ControlCode: AUTO1 sends
                // false, AUTO2 true. Each writes its own log type.
                this.AuxButtonEvent(sender, new CameraRcvrCtlElemEventArg() { ControlType = 25, ControlCode = false });
            }

            try
            {
                clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_BW_AUTO1, GetSelectedCameraID(), false);
            }
            catch
            {
                /* NOP */
            }
        }

        private void btnBW_Auto2_Click(object sender, RoutedEventArgs e)
        {
            if (this.AuxButtonEvent != null)
            {
                this.AuxButtonEvent(sender, new CameraRcvrCtlElemEventArg() { ControlType = 25, ControlCode = true });
            }

            try
            {
                clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_BW_AUTO2, GetSelectedCameraID(), false);
            }
            catch
            {
                /* NOP */
            }
        }
        #endregion

        #region ヘイズ補正イベント処理
        /// <summary>
        /// ヘイズ補正パネルのOffボタンが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnFogComp_Off_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.FogCompEvent != null)
                {
                    // Sends Control 1 with the current bound level. Convert.ToInt16 errors and
                    // handler exceptions are caught and traced, and the log write still runs
                    // afterwards.
                    this.FogCompEvent(sender, new CameraCtlFogCompEventArg() { Control = 1, Level = Convert.ToInt16(this.NotifyPropertyChangedCameraControlPanel.FogCompLevel) });
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("ASM970.control.GUI.CPanel.CameraControlPanel.btnFogComp_On_Click [" + ex.ToString() + "]");
            }
            try
            {
                clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_FOGCOMP_OFF, GetSelectedCameraID(), false);
            }
            catch
            {
                /* NOP */
            }
        }

        /// <summary>
        /// ヘイズ補正パネルのOnボタンが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnFogComp_On_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.FogCompEvent != null)
                {
                    // Control 2 turns compensation on, carrying the current level.
                    this.FogCompEvent(sender, new CameraCtlFogCompEventArg() { Control = 2, Level = Convert.ToInt16(this.NotifyPropertyChangedCameraControlPanel.FogCompLevel) });
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("ASM970.control.GUI.CPanel.CameraControlPanel.btnFogComp_On_Click [" + ex.ToString() + "]");
            }
            try
            {
                clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_FOGCOMP_ON, GetSelectedCameraID(), false);
            }
            catch
            {
                /* NOP */
            }
        }

        /// <summary>
        /// ヘイズ補正パネルのResetボタンが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnFogComp_Reset_Click(object sender, RoutedEventArgs e)
        {
            // The flag is cleared around FogCompLevelReset so that any PropertyChanged it raises
            // sends no level event; the explicit Control 3 with Level 0 below is the only event.
            // The property handler still writes a level log entry for that change.
            this._enableNotifyFogCompFlg = false;
            this.NotifyPropertyChangedCameraControlPanel.FogCompLevelReset();
            this._enableNotifyFogCompFlg = true;
            try
            {
                if (this.FogCompEvent != null)
                {
                    this.FogCompEvent(sender, new CameraCtlFogCompEventArg() { Control = 3, Level = 0 });
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("ASM970.control.GUI.CPanel.CameraControlPanel.btnFogComp_On_Click [" + ex.ToString() + "]");
            }
            try
            {
                clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_LEVEL_RESET, GetSelectedCameraID(), false);
            }
            catch
            {
                /* NOP */
            }
        }

        /// <summary>
        /// ドラッグを開始した時 - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void sliderFogComp_ThumbDragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            // Suppresses per-step level events while the thumb is dragged; the drag-completed
            // handler then sends one event with the final level.
            this._enableNotifyFogCompFlg = false;
        }

        /// <summary>
        /// ドラッグを終了した時 - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void sliderFogComp_ThumbDragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // Restores notification, then sends Control 0 with the level where the drag ended.
            this._enableNotifyFogCompFlg = true;
            try
            {
                if (this.FogCompEvent != null)
                {
                    this.FogCompEvent(sender, new CameraCtlFogCompEventArg() { Control = 0, Level = Convert.ToInt16(this.NotifyPropertyChangedCameraControlPanel.FogCompLevel) });
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("ASM970.control.GUI.CPanel.CameraControlPanel.sliderFogComp_ThumbDragCompleted [" + ex.ToString() + "]");
            }
        }

        /// <summary>
        /// RepeatButtonを押した時 - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void RepeatButtonFogCompDecrease_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // PreviewMouseDown runs before the RepeatButton executes its DecreaseSmall command, so
            // no step of the hold is sent as it happens.
            this._enableNotifyFogCompFlg = false;
        }

        /// <summary>
        /// RepeatButtonを離した時 - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void RepeatButtonFogCompDecrease_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Sends one Control 0 event with the final level. From 10, five repeats of "-" end in
            // a single event at level 5. The slider's 0 to 31 range keeps the level inside those
            // bounds.
            this._enableNotifyFogCompFlg = true;
            try
            {
                if (this.FogCompEvent != null)
                {
                    this.FogCompEvent(sender, new CameraCtlFogCompEventArg() { Control = 0, Level = Convert.ToInt16(this.NotifyPropertyChangedCameraControlPanel.FogCompLevel) });
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("ASM970.control.GUI.CPanel.CameraControlPanel.sliderFogComp_ThumbDragCompleted [" + ex.ToString() + "]");
            }
        }

        /// <summary>
        /// RepeatButtonを押した時 - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void RepeatButtonFogCompIncrease_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Same suppression for the "+" RepeatButton's IncreaseSmall steps.
            this._enableNotifyFogCompFlg = false;
        }

        /// <summary>
        /// RepeatButtonを離した時 - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void RepeatButtonFogCompIncrease_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Same single release event for "+".
            this._enableNotifyFogCompFlg = true;
            try
            {
                if (this.FogCompEvent != null)
                {
                    this.FogCompEvent(sender, new CameraCtlFogCompEventArg() { Control = 0, Level = Convert.ToInt16(this.NotifyPropertyChangedCameraControlPanel.FogCompLevel) });
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("ASM970.control.GUI.CPanel.CameraControlPanel.sliderFogComp_ThumbDragCompleted [" + ex.ToString() + "]");
            }
        }

        /// <summary>
        /// Receives every FogCompLevel change. The Control 0 event goes out only while
        /// _enableNotifyFogCompFlg is true, that is, for changes not made by a drag, a
        /// repeat-button hold or the reset. The operation-log entry is written for every change.
        /// </summary>
        private void NotifyPropertyChangedCameraControlPanel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("FogCompLevel"))
            {
                try
                {
                    if (this._enableNotifyFogCompFlg && this.FogCompEvent != null)
                    {
                        this.FogCompEvent(sender, new CameraCtlFogCompEventArg() { Control = 0, Level = Convert.ToInt16(this.NotifyPropertyChangedCameraControlPanel.FogCompLevel) });
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("ASM970.control.GUI.CPanel.CameraControlPanel.NotifyPropertyChangedCameraControlPanel_PropertyChanged [" + ex.ToString() + "]");
                }
                try
                {
                    clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_LEVEL, GetSelectedCameraID(), false);
                }
                catch
                {
                    /* NOP */
                }
            }
        }

        #endregion

        #region メニューコントロールパネルイベント処理
        /// <summary>
        /// メニューONボタンが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnMenu_On_Click(object sender, RoutedEventArgs e)
        {
            // Menu buttons raise onCameraMenuEvent with the MenuCode documented on the event.
            // Unlike the other controls, they write no operation-log entry.
            if (this.onCameraMenuEvent != null)
            {
                this.onCameraMenuEvent(sender, new CameraMenuCtlElemEventArg() { MenuCode = 0 });
            }
        }

        /// <summary>
        /// メニューOFFボタンが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnMenu_Off_Click(object sender, RoutedEventArgs e)
        {
            if (this.onCameraMenuEvent != null)
            {
                this.onCameraMenuEvent(sender, new CameraMenuCtlElemEventArg() { MenuCode = 1 });
            }
        }

        /// <summary>
        /// 上ボタンが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnMenu_Up_Click(object sender, RoutedEventArgs e)
        {
            if (this.onCameraMenuEvent != null)
            {
                this.onCameraMenuEvent(sender, new CameraMenuCtlElemEventArg() { MenuCode = 2 });
            }
        }

        /// <summary>
        /// 下ボタンが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnMenu_Down_Click(object sender, RoutedEventArgs e)
        {
            if (this.onCameraMenuEvent != null)
            {
                this.onCameraMenuEvent(sender, new CameraMenuCtlElemEventArg() { MenuCode = 3 });
            }
        }

        /// <summary>
        /// 左ボタンが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnMenu_Left_Click(object sender, RoutedEventArgs e)
        {
            if (this.onCameraMenuEvent != null)
            {
                this.onCameraMenuEvent(sender, new CameraMenuCtlElemEventArg() { MenuCode = 4 });
            }
        }

        /// <summary>
        /// 右ボタンが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnMenu_Right_Click(object sender, RoutedEventArgs e)
        {
            if (this.onCameraMenuEvent != null)
            {
                this.onCameraMenuEvent(sender, new CameraMenuCtlElemEventArg() { MenuCode = 5 });
            }
        }

        /// <summary>
        /// セットボタンが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnMenu_Set_Click(object sender, RoutedEventArgs e)
        {
            if (this.onCameraMenuEvent != null)
            {
                this.onCameraMenuEvent(sender, new CameraMenuCtlElemEventArg() { MenuCode = 8 });
            }
        }

        /// <summary>
        /// ESCボタンが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnMenu_Esc_Click(object sender, RoutedEventArgs e)
        {
            if (this.onCameraMenuEvent != null)
            {
                this.onCameraMenuEvent(sender, new CameraMenuCtlElemEventArg() { MenuCode = 7 });
            }
        }

        /// <summary>
        /// リセットボタンが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnMenu_Reset_Click(object sender, RoutedEventArgs e)
        {
            if (this.onCameraMenuEvent != null)
            {
                this.onCameraMenuEvent(sender, new CameraMenuCtlElemEventArg() { MenuCode = 9 });
            }
        }

        /// <summary>
        /// ALLリセットボタンが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnMenu_AllReset_Click(object sender, RoutedEventArgs e)
        {
            if (this.onCameraMenuEvent != null)
            {
                this.onCameraMenuEvent(sender, new CameraMenuCtlElemEventArg() { MenuCode = 10 });
            }
        }
        #endregion

        /// <summary>
        /// the actual implementation of IDisposable
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Unhooks and releases the guard timer and disposes cPad. The hold starters use
            // m_ClickTimer, so the panel must take no further hold presses after this. The -= with
            // a new delegate works because delegates compare equal by target and method.
            if (disposing)
            {
                this.m_ClickTimer.Tick -= new EventHandler(m_ClickTimer_Tick);
                this.m_ClickTimer.Dispose();
                this.m_ClickTimer = null;
                this.cPad.Dispose();
            }
        }

        #region IDisposable Members

        /// <summary>
        /// リソースを解放する
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// P/B Menuクリック時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PBMenu_Click(object sender, RoutedEventArgs e)
        {
            if (this.onPBMenu != null)
            {
                // Raises onPBMenu with the panel, not the button, as sender.
                this.onPBMenu(this, e);
            }
        }

        #region 背面ピントイベント処理

        /// <summary>
        /// 背面ピント AUTOボタンが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnAutoBackFocus_Click(object sender, RoutedEventArgs e)
        {
            // Back-focus AUTO sends ControlType 1 with ControlCode 1.
            if (this.BackFocusEvent != null)
            {
                this.BackFocusEvent(sender, new CameraBackFocusCtlElemEventArg() { ControlType = 1, ControlCode = 1 });
            }

            try
            {
                clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_BACKFOCUS_AUTO, GetSelectedCameraID(), false);
            }
            catch
            {
                /* NOP */
            }
        }

        /// <summary>
        /// 背面ピント 再調整方式ボタンが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnAdjustingMethod_Click(object sender, RoutedEventArgs e)
        {
            // Combo index plus one gives method codes 1 to 7, so the sixth entry (index 5) sends
            // 6. With no selection, index -1 sends 0.
            short type = (short)(this.comboBoxBackFocusAdjestMethod.SelectedIndex + 1);
            if (this.BackFocusEvent != null)
            {
                this.BackFocusEvent(sender, new CameraBackFocusCtlElemEventArg() { ControlType = 3, ControlCode = type });
            }

            try
            {
                clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_BACKFOCUS_ADJUSTINGMETHOD, GetSelectedCameraID(), false);
            }
            catch
            {
                /* NOP */
            }
        }

        /// <summary>
        /// 背面ピント 中央にもどるボタンが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnBackFocusReset_Click(object sender, RoutedEventArgs e)
        {
            // Reset sends ControlType 2 with ControlCode 3, alongside Far 1 and Near 2. It is
            // logged only when a handler is attached.
            if (this.BackFocusEvent != null)
            {
                try
                {
                    clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_BACKFOCUS_RESET, GetSelectedCameraID(), false);
                }
                catch
                {
                    /* NOP */
                }
                this.BackFocusEvent(sender, new CameraBackFocusCtlElemEventArg() { ControlType = 2, ControlCode = 3 });
            }
        }

        /// <summary>
        /// 背面ピント 遠方押下
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　左マウスボタンダウン処理</para>
        /// </remarks>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void labelBackFocusFar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Starts a back-focus hold: Far is ControlType 2 with ControlCode 1. It also clears
            // _mouseLeftButtonClickFlg, so a lens-label MouseLeave during this hold sends nothing.
            this._threadBackFocusStop = false;
            this._senderBackFocus = sender;
            this._controlType = 2;
            this._controlCode = 1;
            this._mouseLeftButtonClickFlg = false;
            CameraBackFocusCtlElemSenderThread();
        }

        /// <summary>
        /// 背面ピント 近方押下
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　左マウスボタンダウン処理</para>
        /// </remarks>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void labelBackFocusNear_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Near is the same hold with ControlCode 2.
            this._threadBackFocusStop = false;
            this._senderBackFocus = sender;
            this._controlType = 2;
            this._controlCode = 2;
            this._mouseLeftButtonClickFlg = false;
            CameraBackFocusCtlElemSenderThread();
        }

        /// <summary>
        /// 背面ピント 制御解除処理
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　左マウスボタンアップ処理</para>
        /// </remarks>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void BackFocus_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Release only stops the loop and zeroes the fields. Unlike the lens release, it sends
            // no final event.
            this._threadBackFocusStop = true;
            this._controlType = 0;
            this._controlCode = 0;
        }

        /// <summary>
        /// 背面ピント 制御解除処理
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　マウスリーブ処理</para>
        /// </remarks>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void BackFocus_MouseLeave(object sender, MouseEventArgs e)
        {
            this._threadBackFocusStop = true;
            this._controlType = 0;
            this._controlCode = 0;
        }

        /// <summary>
        /// BackFocusEventイベント呼び出し メソッド CameraBackFocusCtlElemSend
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　BackFocusEventイベントを呼び出す</para>
        /// <para>　このメソッドをスレッドで実行する</para>
        /// </remarks>
        private void CameraBackFocusCtlElemSend()
        {
            // Back-focus loop. It repeats every 100 ms until _threadBackFocusStop is set, reading
            // _controlType and _controlCode on each pass, so a one-second hold sends about ten
            // events. Events are raised on this worker thread.
            while (!this._threadBackFocusStop)
            {
                if (this.BackFocusEvent != null)
                {
                    this.BackFocusEvent(this._senderBackFocus, new CameraBackFocusCtlElemEventArg() { ControlType = this._controlType, ControlCode = this._controlCode });
                    System.Threading.Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// メソッド CameraBackFocusCtlElemSenderThread
        /// </summary>
        /// <remarks>
        /// <para>■用途</para>
        /// <para>　BackFocusEventイベントを呼び出すスレッドの処理を実行する</para>
        /// </remarks>
        private void CameraBackFocusCtlElemSenderThread()
        {
            // Shares _isClick and m_ClickTimer with the lens holds. A back-focus press within two
            // seconds of a lens or back-focus thread starting therefore starts no thread.
            if (!_isClick)
            {
                return;
            }
            _isClick = false;
            m_ClickTimer.Interval = 2000;
            m_ClickTimer.Start();
            System.Threading.Thread thr = new System.Threading.Thread(CameraBackFocusCtlElemSend);
            thr.Start();
            try
            {
                clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_BACKFOCUS_RESET, GetSelectedCameraID(), false);
            }
            catch
            {
                /* NOP */
            }
            ClsOutputCtrLog cLog = new ClsOutputCtrLog();
            cLog.OutputLog("[EVENT_CALL]onCameraCtlElemEvent  [Focus:" + this._focus.ToString() + "][Zoom:" + this._zoom.ToString() + "][iris:" + this._iris.ToString() + "]");
        }
        #endregion

        #region イメージ詳細イベント処理

        /// <summary>
        /// スーパーダイナミック ONボタンが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnSuperDymanic_On_Click(object sender, RoutedEventArgs e)
        {
            // Super Dynamic uses ControlType 1 on CameraImageSetupEvent, with ControlCode 1 for ON
            // and 0 for OFF; both buttons write the same log type.
            if (this.CameraImageSetupEvent != null)
            {
                this.CameraImageSetupEvent(sender, new CameraBackFocusCtlElemEventArg() { ControlType = 1, ControlCode = 1 });
            }

            try
            {
                clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_SUPERDYMANIC, GetSelectedCameraID(), false);
            }
            catch
            {
                /* NOP */
            }
        }

        /// <summary>
        /// スーパーダイナミック OFFボタンが押下された - 
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">なし</param>
        private void btnSuperDymanic_Off_Click(object sender, RoutedEventArgs e)
        {
            if (this.CameraImageSetupEvent != null)
            {
                this.CameraImageSetupEvent(sender, new CameraBackFocusCtlElemEventArg() { ControlType = 1, ControlCode = 0 });
            }

            try
            {
                clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_SUPERDYMANIC, GetSelectedCameraID(), false);
            }
            catch
            {
                /* NOP */
            }
        }
        #endregion

        /// <summary>
        /// Returns the camera number from the info panel, prefixed with the unit when
        /// GlobalCamNumbering is "1": unit 3, camera 12 gives 300012. A number of 0 or less is
        /// returned unchanged, and any exception, for example with no info panel set, yields -1.
        /// </summary>
        private int GetSelectedCameraID()
        {
            int channelID = -1;
            try
            {
                short unitID = 0;
                int camSn = 0;
                this.m_objInfoPanel.getCameraNumber(out unitID, out camSn);
                channelID = camSn;
                if (channelID > 0 && this.m_objInfoPanel.GlobalCamNumbering.Equals("1"))
                    channelID = unitID * 100000 + channelID;
            }
            catch
            {
                /* NOP */
            }
            return channelID;
        }

        /// <summary>
        /// 録画サーバの履歴を受け取る
        /// </summary>
        /// <param name="dt"></param>
        public void SetRecorderHistory(System.Data.DataTable dt)
        {
            if (this.backupHistory != null)
            {
                this.backupHistory = null;
            }
            // Stored as a copy. RecRdd_GetVISVRInfo copies it again for each lookup, so the worker
            // threads never read the caller's table.
            this.backupHistory = dt.Copy();
        }

        /// <summary>
        /// Finds the recorder history row active now for this address and port. It takes the main
        /// server's details when RecType is 0 and the backup's otherwise, then resolves the server
        /// camera ID from VISVRCamID by channel and the row's MainIPA. Returns true only when a
        /// non-empty ID was found. No history gives false at once, and any exception is traced and
        /// gives false.
        /// </summary>
        private bool RecRdd_GetVISVRInfo(string strIPA, int iPort, int channel, ref uint viCameraID, ref string curRecIPA, ref Int32 curRecPort, ref string curUserName, ref string curPass)
        {
            Boolean bRet = false;
            string fIPA = strIPA;
            if (this.backupHistory == null)
            {
                return bRet;
            }
            //録画サーバ履歴(現在時刻DB)から取得
            System.Data.DataTable dt = this.backupHistory.Copy();
            try
            {
                if (dt.Rows.Count > 0)
                {
                    //find record
                    long nowValue = 0;
                    // The current UTC time as a 14-digit yyyyMMddHHmmss number, so numeric
                    // comparison with StartTime and EndTime follows time order.
                    if (!Int64.TryParse(System.DateTime.UtcNow.ToString("yyyyMMddHHmmss"), out nowValue))
                    {
                        return bRet;
                    }

                    // Single quotes are doubled so the address can sit inside a quoted DataTable
                    // filter literal.
                    string filterIPA = (strIPA ?? string.Empty).Replace("'", "''");
                    string strFilter = string.Empty;
                    // The filter reads: ((MainIPA and MainPort match) or (BackupIPA and BackupPort
                    // match)) and StartTime ≤ now ≤ EndTime.
                    strFilter = "";
                    strFilter += "( ";
                    strFilter += "( ";
                    strFilter += "( (MainIPA = '";
                    strFilter += filterIPA;
                    strFilter += "' ) AND ( MainPort = '";
                    strFilter += iPort.ToString();
                    strFilter += "' ) )";
                    strFilter += " OR ";
                    strFilter += "( (BackupIPA = '";
                    strFilter += filterIPA;
                    strFilter += "' ) AND ( BackupPort = '";
                    strFilter += iPort.ToString();
                    strFilter += "' ) )";
                    strFilter += " )"; //end or
                    strFilter += " AND "; //time
                    strFilter += "( ";
                    strFilter += "(StartTime <= ";
                    strFilter += nowValue.ToString();
                    strFilter += ") AND (EndTime >= ";
                    strFilter += nowValue.ToString();
                    strFilter += ") ";
                    strFilter += " )"; //time
                    strFilter += " )"; //end Parentheses
                    DataRow[] drs = dt.Select(strFilter);
                    for (int idx = 0; idx < drs.Length; idx++)
                    {
                        DataRow row = drs[idx];
                        short RecType = (Int16)row["RecType"];
                        // fIPA takes the row's MainIPA even when the backup details are chosen, so
                        // the camera-ID lookup always keys on the main address.
                        fIPA = (string)row["MainIPA"];
                        if (RecType == 0)
                        {
                            curRecIPA = (string)row["MainIPA"];
                            curRecPort = (Int16)row["MainPort"];
                            curUserName = (string)row["MainUsername"];
                            curPass = (string)row["MainPassword"];
                        }
                        else
                        {
                            curRecIPA = (string)row["BackupIPA"];
                            curRecPort = (Int16)row["BackupPort"];
                            curUserName = (string)row["BackupUsername"];
                            curPass = (string)row["BackupPassword"];
                        }
                        // Only the first matching row is used.
                        break;//思想的に1件しか帰らないはずなので無視
                    }
                }

                // Runs even when no row matched. fIPA is then still the address passed in, and the
                // ref outputs keep the caller's defaults.
                string strCmdID = XMLServerInfo.getVISVRCameraID((Int16)channel, fIPA, this.VISVRCamID);
                if (!string.IsNullOrEmpty(strCmdID))
                {
                    viCameraID = Convert.ToUInt32(strCmdID);
                    bRet = true;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("RecRdd_GetVISVRInfo:Error" + ex.Message);
            }
            dt = null;
            return bRet;
        }

        /// <summary>
        /// VIオブジェクトにレジストリ設定値を反映する
        /// </summary>
        /// <param name="obj"></param>
        private void SetVIRegValue(LibVIAPILight obj)
        {
            // Copies one integer from the monitor playback registry key, 60 when the value is
            // absent, into SearchResultFilterEndTime before the connection is used.
            if (obj == null)
            {
                return;
            }
            ClsRegAccess reg = new ClsRegAccess();
            int val = reg.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor\\Play", "VISearchResultFilterEndTime", 60);
            obj.SearchResultFilterEndTime = val;
        }
    }
}
