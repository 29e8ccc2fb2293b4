/*
 * Turns the controller's current screen, the user's typed input and the latest MPU status into two
 * 20-column LCD lines. Each line is sent as STX, a line letter, the text, a blink mask and ETX.
 * Callers push state in through the status, input, guide and error updates and through the key,
 * jog and shuttle handlers, then read the two line properties to get fresh frames. _dispType picks
 * the screen (power-on, main, date-time search or camera menu), and _dispSubType picks the field
 * or menu page inside it. The same state also answers yes/no queries and maps function and Set
 * keys to Cu950Function codes for the current camera menu.
 */
namespace CALRIVEX.Lib.Cu950
{
  using System;
  using System.Linq;
  using CALRIVEX.Lib.pcComm64;
  using CALRIVEX.Lib.Cu950;
  using System.Diagnostics;

  /// <summary>
  /// LCDにデータを表示制御するクラスです.
  /// </summary>
  public class Cu950LcdDisplay
  {
    #region LCD制御用コマンド固定文字列
    /// <summary>開始コマンド.</summary>
    private const char STX = '\u0002';

    /// <summary>終了コマンド.</summary>
    private const char ETX = '\u0003';
    #endregion

    #region 固定文字列定義
    /// <summary>LCD1行目固定表示部（電源投入時）固定文字列.</summary>
    private const string LCD_FIX_DSP1st_INIT = "       ASM970       ";

    /// <summary>LCD2行目固定表示部（電源投入時）固定文字列.</summary>
    private const string LCD_FIX_DSP2nd_INIT = "       Unit:{0,-2}      ";

    /// <summary>LCD1行目固定表示部（通常画面）固定文字列.</summary>
    private const string LCD_FIX_DSP1st_MAIN = "{0,-1}MON {1,-10} CAM{2,-1}";

    /// <summary>LCD1行目固定表示部（通常画面：DVR照会時）固定文字列.</summary>
    private const string LCD_FIX_DSP1st_MAINDVR = "{0,-1}MON {1,-10} DVR{2,-1}";

    /// <summary>LCD1行目固定表示部（通常画面：トゥアー実行（ローカル）時）固定文字列.</summary>
    private const string LCD_FIX_DSP1st_TOURSTS_LOCAL = "A{0,-3}{1,1}{2,-4}{3,1}";

    /// <summary>LCD1行目固定表示部（通常画面：マルチトゥアー実行（グローバル）時）固定文字列.</summary>
    private const string LCD_FIX_DSP1st_MTOURSTS_GLOBAL = "{0,1}{1,-4}{2,1}    ";

    /// <summary>LCD2行目固定表示部（通常画面：ローカルの時）固定文字列.</summary>
    private const string LCD_FIX_DSP2nd_MAIN_LOCAL = "{0,-4}{1,-1}Unit:{2,-2}  {3,-1}{4,-5}";

    /// <summary>LCD2行目固定表示部（通常画面：グローバル時）固定文字列.</summary>
    private const string LCD_FIX_DSP2nd_MAIN_GLOBAL = "{0,-4}{1,-1}Unit:{2,-2}{3,-1}{4,-7}";

    /// <summary>LCD1行目固定表示部（日時検索画面）固定文字列.</summary>
    private const string LCD_FIX_DSP1st_DTSEARCH = "Mmm/DD/YYYY HH:MM   ";

    /// <summary>LCD2行目固定表示部（日時検索画面）固定文字列.</summary>
    private const string LCD_FIX_DSP2nd_DTSEARCH = "{0,-3}/{1,-2}/{2,-4} {3,-2}:{4,-2} {5,-2}";

    /// <summary>LCD1行目画面（カメラメニュー表示：AutoMode）固定文字列.</summary>
    private const string LCD_FIX_DSP1st_CMENU_AUTOMODE = "AutoMod:{0,-9}{1,-3}";

    /// <summary>LCD2行目画面（カメラメニュー表示：AutoMode）固定文字列.</summary>
    private const string LCD_FIX_DSP2nd_CMENU_AUTOMODE = " Seq Sort Pan Patrol";

    /// <summary>LCD1行目画面（カメラメニュー表示：BWMode）固定文字列.</summary>
    private const string LCD_FIX_DSP1st_CMENU_BWMODE = "BW Mode:{0,-9}{1,-3}";

    /// <summary>LCD2行目画面（カメラメニュー表示：BWMode）固定文字列.</summary>
    private const string LCD_FIX_DSP2nd_CMENU_BWMODE = "  On Off Auto1 Auto2";

    /// <summary>LCD1行目画面（カメラメニュー表示：Patrol）固定文字列.</summary>
    private const string LCD_FIX_DSP1st_CMENU_PATROL = "Patrol :{0,-9}{1,-3}";

    /// <summary>LCD2行目画面（カメラメニュー表示：BWPatrol）固定文字列.</summary>
    private const string LCD_FIX_DSP2nd_CMENU_PATROL = "Start Stop          ";

    /// <summary>LCD1行目画面（カメラメニュー表示：GrpPreset）固定文字列.</summary>
    private const string LCD_FIX_DSP1st_CMENU_GRPPRE = "GrpPre :{0,-9}{1,-3}";

    /// <summary>LCD2行目画面（カメラメニュー表示：GrpPreset）固定文字列.</summary>
    private const string LCD_FIX_DSP2nd_CMENU_GRPPRE = " Set                ";

    /// <summary>LCD1行目画面（カメラメニュー表示：OSDControl）固定文字列.</summary>
    private const string LCD_FIX_DSP1st_CMENU_OSDCTL = "OSD    :{0,-9}{1,-3}";

    /// <summary>LCD2行目画面（カメラメニュー表示：OSDControl）固定文字列.</summary>
    private const string LCD_FIX_DSP2nd_CMENU_OSDCTL = " T&D  Cam  Gen  Mon ";

    /// <summary>LCD1行目画面（カメラメニュー表示：DigitalOut）固定文字列.</summary>
    private const string LCD_FIX_DSP1st_CMENU_DIGIOUT = "DigiOut:{0,-9}{1,-3}";

    /// <summary>LCD2行目画面（カメラメニュー表示：DigitalOut）固定文字列.</summary>
    private const string LCD_FIX_DSP2nd_CMENU_DIGIOUT = " Set                ";

    /// <summary>LCD1行目画面（カメラメニュー表示：AreaSelect）固定文字列.</summary>
    private const string LCD_FIX_DSP1st_CMENU_AREASEL = "Area No:{0,-9}{1,-3}";

    /// <summary>LCD2行目画面（カメラメニュー表示：AreaSelect）固定文字列.</summary>
    private const string LCD_FIX_DSP2nd_CMENU_AREASEL = " Set                ";

    /// <summary>LCD1行目画面（カメラメニュー表示：OperationID）固定文字列.</summary>
    private const string LCD_FIX_DSP1st_CMENU_OPEID = "Ope ID :{0,-9}{1,-3}";

    /// <summary>LCD2行目画面（カメラメニュー表示：OperationID）固定文字列.</summary>
    private const string LCD_FIX_DSP2nd_CMENU_OPEID = "                    ";

    /// <summary>LCD1行目画面（カメラメニュー表示：ControllerID）固定文字列.</summary>
    private const string LCD_FIX_DSP1st_CMENU_CONTID = "Cnt ID :{0,-9}{1,-3}";

    /// <summary>LCD2行目画面（カメラメニュー表示：ControllerID）固定文字列.</summary>
    private const string LCD_FIX_DSP2nd_CMENU_CONTID = "                    ";

    /// <summary>LCD1行目画面（カメラメニュー表示：DispVersion）固定文字列.</summary>
    private const string LCD_FIX_DSP1st_CMENU_VERSION = "Ver :{0,-12}{1,-3}";

    /// <summary>LCD2行目画面（カメラメニュー表示：DispVersion）固定文字列.</summary>
    private const string LCD_FIX_DSP2nd_CMENU_VERSION = "                    ";
    #endregion

    #region 定数定義
    /// <summary>LCDに表示できる最大文字数.</summary>
    private const int LCD_MAX_LINECHR = 20;

    /// <summary>LCD.モニタビジー表示位置.</summary>
    private const int LCD_MON_BUSY_POS = 1;

    /// <summary>LCD.カメラビジー表示位置.</summary>
    private const int LCD_CAM_BUSY_POS = 20;

    /// <summary>LCD.点滅表示指示：点滅ＯＦＦ設定.</summary>
    private const int LCD_BLINK_STEADY = 0;

    /// <summary>LCD.点滅表示指示：点滅<see cref="LCD_BLINK_BLINKING"/>.</summary>
    private const int LCD_BLINK_BLINKING = 2;

    /// <summary>LCD日時検索：ＢＫ Ｍｏｎｔｈ表示開始位置.</summary>
    private const int LCD_DTS_MON_FROM = 1;

    /// <summary>LCD日時検索：ＢＫ Ｍｏｎｔｈ表示終了位置.</summary>
    private const int LCD_DTS_MON_TO = 3;

    /// <summary>LCD日時検索：ＢＫ Ｄａｙ表示開始位置.</summary>
    private const int LCD_DTS_DAY_FROM = 5;

    /// <summary>LCD日時検索：ＢＫ Ｄａｙ表示終了位置.</summary>
    private const int LCD_DTS_DAY_TO = 6;

    /// <summary>LCD日時検索：ＢＫ Ｙｅａｒ表示開始位置.</summary>
    private const int LCD_DTS_YEAR_FROM = 8;

    /// <summary>LCD日時検索：ＢＫ Ｙｅａｒ表示終了位置.</summary>
    private const int LCD_DTS_YEAR_TO = 11;

    /// <summary>LCD日時検索：ＢＫ 時間表示開始位置.</summary>
    private const int LCD_DTS_HOUR_FROM = 13;

    /// <summary>LCD日時検索：ＢＫ 時間表示終了位置.</summary>
    private const int LCD_DTS_HOUR_TO = 14;

    /// <summary>LCD日時検索：ＢＫ 分表示開始位置.</summary>
    private const int LCD_DTS_MIN_FROM = 16;

    /// <summary>LCD日時検索：ＢＫ 分表示終了位置.</summary>
    private const int LCD_DTS_MIN_TO = 17;

    /// <summary>LCD日時検索：ＢＫ ＡＭ ＰＭ表示開始位置.</summary>
    private const int LCD_DTS_AP_FROM = 19;

    /// <summary>LCD日時検索：ＢＫ ＡＭ ＰＭ表示終了位置.</summary>
    private const int LCD_DTS_AP_TO = 20;

    /// <summary>アラーム接続状態：接続済み.</summary>
    private const int ALM_CONNECT_READY = 1;

    /// <summary>アラーム制御状態：DisArm.</summary>
    private const int ALM_CTRL_DISARM = 0;

    /// <summary>アラーム制御状態：Arm.</summary>
    private const int ALM_CTRL_ARM = 1;

    /// <summary>アラーム制御状態：Active.</summary>
    private const int ALM_CTRL_ACTIVE = 2;

    /// <summary>アラーム制御状態：Acked.</summary>
    private const int ALM_CTRL_ACKED = 3;

    /// <summary>アラーム制御状態：Cleared.</summary>
    private const int ALM_CTRL_CLEARED = 4;

    /// <summary>アラーム制御状態：Reset.</summary>
    private const int ALM_CTRL_RESET = 5;
    #endregion

    #region 内部変数
    /// <summary>表示タイプ.</summary>
    private EDispType _dispType;

    /// <summary>表示サブタイプ.</summary>
    private int _dispSubType;

    /// <summary>LCD1行目表示データ.</summary>
    private string _lcd1stLine;

    /// <summary>LCD1行目点滅指示データ.</summary>
    private string _lcd1stLineBrink;

    /// <summary>LCD2行目表示データ.</summary>
    private string _lcd2ndLine;

    /// <summary>LCD2行目点滅指示データ.</summary>
    private string _lcd2ndLineBrink;

    /// <summary>ユーザー入力数値.</summary>
    private long _inputNumber;

    /// <summary>選択対象.</summary>
    private ESelector _selector;

    /// <summary>日時検索日時.</summary>
    private DateTime _dttmSearch;
    #endregion

    #region <内部列挙型>表示タイプ
    /// <summary>表示タイプ.</summary>
    internal enum EDispType
    {
      /// <summary>Initialize.</summary>
      Initial,

      /// <summary>Main.</summary>
      Main,

      /// <summary>Date Time Search.</summary>
      DTSearch,

      /// <summary>CameraMenu.</summary>
      CamMenu,

      /// <summary>DvrMenu.</summary>
      DvrMenu
    } 
    #endregion

    #region <内部列挙型>メニュータイプ
    /// <summary>カメラメニュー種別.</summary>
    internal enum ECamMenuType
    {
      /// <summary>AutoMode.</summary>
      AutoMode = 1,

      /// <summary>BWMode.</summary>
      BWMode,

      /// <summary>Patrol.</summary>
      Patrol,

      /// <summary>GroupPreset.</summary>
      GroupPreset,

      /// <summary>OSDControl.</summary>
      OSDControl,

      /// <summary>DigitalOut.</summary>
      DigitalOut,

      /// <summary>AreaSel.</summary>
      AreaSel,

      /// <summary>OperatorID.</summary>
      OperatorID,

      /// <summary>ControllerID.</summary>
      ControllerID,

      /// <summary>DispVersion.</summary>
      DispVersion
    } 
    #endregion

    #region <内部列挙型>選択対象
    /// <summary>選択対象.</summary>
    internal enum ESelector
    {
      /// <summary>InitialCondition.</summary>
      Initial,

      /// <summary>Monitor Selector.</summary>
      MonSel,

      /// <summary>Camera or  DVR Selector.</summary>
      CamDvrSel
    }
    #endregion

    #region <内部列挙型>点滅指示
    /// <summary>点滅指示.</summary>
    internal enum EBrink
    {
      /// <summary>点滅OFF.</summary>
      Off = 0,

      /// <summary>点滅ON.</summary>
      On = 1
    }
    #endregion

    #region <public>１行目表示データ
    /// <summary>
    /// LCD 1行目分の表示データを取得します
    /// </summary>
    /// <value>LCD 1行目分の表示データ.この関数をコールする度に、点滅表示データを作り直すので注意！！</value>
    public string Lcd1stLine
    {
      // The text is rebuilt on every read, and on the main screen so is the blink mask, through
      // FmtMonBusy and FmtCamBusy. Two reads therefore cost two rebuilds, and each reflects the
      // state at the moment of that read. The frame is STX, 'a', the line text, the blink mask (a
      // mode digit plus five hex digits) and ETX.
      get
      {
        // This must run before the concatenation below, because it assigns _lcd1stLine and, on the
        // main screen, the column 1 and column 20 bits of _lcd1stLineBrink that the frame reads.
        Make1stLineStr();
        return ((STX).ToString() + ("a") + _lcd1stLine + _lcd1stLineBrink + (ETX).ToString());
      }
    }
    #endregion

    #region <public>２行目表示データ
    /// <summary>
    /// LCD 2行目分の表示データを取得します
    /// </summary>
    /// <value>LCD 2行目分の表示データ.この関数をコールする度に、点滅表示データを作り直すので注意！！</value>
    public string Lcd2ndLine
    {
      // Uses the same framing as the first line, with 'b' as the line letter. Only the power-on
      // and date-time search screens rewrite _lcd2ndLineBrink during this read. On the main and
      // camera menu screens the mask stays as ChangeDispType left it: all steady.
      get
      {
        Make2ndLineStr();
        return ((STX).ToString() + ("b") + _lcd2ndLine + _lcd2ndLineBrink + (ETX).ToString());
      }
    }
    #endregion

    #region <public>初期化表示確認プロパティ
    /// <summary>
    /// 初期化表示中かどうかを確認します
    /// </summary>
    /// <value><c>true</c> if initial display; otherwise, <c>false</c>.</value>
    public bool IsInitialDisp
    {
      // True only on the power-on screen that the constructor and Initialize select.
      // ChangeMainDisplay and ChangeDTSearchDisplay are the public ways out of it.
      get
      {
        if (_dispType == EDispType.Initial)
          return true;

        return false;
      }
    }
    #endregion

    #region <public>メイン表示確認プロパティ
    /// <summary>
    /// メイン表示中かどうかを確認します
    /// </summary>
    /// <value><c>true</c> if Main display; otherwise, <c>false</c>.</value>
    public bool IsMainDisp
    {
      // Main is where DTSearchExit and CamMenuExit return to. It is also the only screen from
      // which CamMenuNext can open the camera menu.
      get
      {
        if (_dispType == EDispType.Main)
          return true;

        return false;
      }
    }
    #endregion

    #region <public>日時検索表示確認プロパティ
    /// <summary>
    /// 日時検索表示中かどうかを確認します
    /// </summary>
    /// <value><c>true</c> if DTS display; otherwise, <c>false</c>.</value>
    public bool IsDTSearchDisp
    {
      // DTSearchInc, DTSearchDec, the jog and shuttle handlers and DTSearchExit all act only while
      // this is true.
      get
      {
        if (_dispType == EDispType.DTSearch)
          return true;

        return false;
      }
    }
    #endregion

    #region <public>DVR照会表示確認プロパティ
    /// <summary>DVR Play Status</summary>
    private bool _fDvrPlayStatus;

    /// <summary>
    /// DVR Playing Status refer to any status except DVR Stop state.
    /// </summary>
    /// <value><c>true</c> if DVR is playing; otherwise, <c>false</c>.</value>
    public bool IsDvrPlayStatus 
    {
      // Holds the last result of UpdateDVRPlayState. It is recomputed only when CheckDVRPlayState
      // sees a monitor, camera or play-status change, so it keeps its value between such changes.
      // The setter traces every assignment, including repeats of the same value.
      get
      {
        return _fDvrPlayStatus; 
      }
      set
      {
        _fDvrPlayStatus = value;
        Trace.WriteLine("### IsDvrPlayStatus=" + _fDvrPlayStatus.ToString() + " ###");
      }
    }
    #endregion

    #region <public>カメラメニュー表示確認プロパティ
    /// <summary>
    /// カメラメニュー表示中かどうかを確認します
    /// </summary>
    /// <value><c>true</c> if CAM display; otherwise, <c>false</c>.</value>
    public bool IsCamMenuDisp
    {
      // CheckExitMenu reads this before forcing the camera-busy exit, so that exit fires only
      // while a camera menu is actually shown.
      get
      {
        if (_dispType == EDispType.CamMenu)
          return true;

        return false;
      }
    }
    #endregion

    #region <public>モニタ選択確認プロパティ
    /// <summary>
    /// モニタ選択中かどうかを確認します
    /// </summary>
    /// <value><c>true</c> if Monitor Selected.; otherwise, <c>false</c>.</value>
    public bool IsSelectMonitor
    {
      // Reflects only the cursor that PushMonEscKey sets. Unlike the camera and DVR checks below,
      // it does not require a positive MonitorID.
      get
      {
        if (_selector == ESelector.MonSel)
          return true;

        return false;
      }
    }
    #endregion

    #region <public>カメラ選択確認プロパティ
    /// <summary>
    /// カメラ選択中かどうかを確認します
    /// </summary>
    /// <value><c>true</c> if camera selector; otherwise, <c>false</c>.</value>
    public bool IsSelectCamera
    {
      // Needs both the camera/DVR cursor and a positive CameraID. If the cursor is there but no
      // camera is selected, this is false and IsSelectDvr decides.
      get
      {
        if (_mpuSts == null)
          return false;

        if (_selector == ESelector.CamDvrSel && _mpuSts.CameraID > 0)
          return true;

        return false;
      }
    }
    #endregion

    #region <public>ＤＶＲ選択確認プロパティ
    /// <summary>
    /// ＤＶＲ選択中かどうかを確認します
    /// </summary>
    /// <value><c>true</c> if dvr selector; otherwise, <c>false</c>.</value>
    public bool IsSelectDvr
    {
      // DVRID is tested independently of CameraID. If both ids are positive, this and
      // IsSelectCamera are both true, while CurrentSelID reports the camera.
      get
      {
        if (_mpuSts == null)
          return false;

        if (_selector == ESelector.CamDvrSel && _mpuSts.DVRID > 0)
          return true;

        return false;
      }
    }
    #endregion

    #region <public>カレント選択Ｉｄ
    /// <summary>
    /// カレントになっている選択されたＩｄを取得します
    /// </summary>
    /// <value>Monitor <C>Id  -1:Undefine</C></value>
    /// <value>Camera  <C>Id  -1:Undefine</C></value>
    /// <value>DVR     <C>Id  -1:Undefine</C></value>
    public int CurrentSelID
    {
      // The order is fixed: the monitor cursor wins, then the camera, then the DVR. The result is
      // -1 when the status is missing, the cursor is Initial, or the chosen target has no positive
      // id. Example: with the cursor on camera/DVR, CameraID 0 and DVRID 7, the result is 7.
      get
      {
        if (_mpuSts == null)
          return -1;

        if (_selector == ESelector.MonSel)
          return _mpuSts.MonitorID;

        if (_selector == ESelector.CamDvrSel && _mpuSts.CameraID > 0)
          return _mpuSts.CameraID;

        if (_selector == ESelector.CamDvrSel && _mpuSts.DVRID > 0)
          return _mpuSts.DVRID;

        return -1;
      }
    }
    #endregion

    #region <public>カレントトゥアー実行区分
    /// <summary>
    /// カレントトゥアー実行区分を取得します
    /// </summary>
    /// <value>トゥアー実行区分 <C>0:ローカル、1:グローバル、-1:トゥアーシーケンス動作なし</C></value>
    public int CurTourType
    {
      // A running local tour (TourSequenceID > 0 and state not DONE) is reported as 0 even if a
      // group sequence is also running. 1 means only the group sequence is live. CamMenuNext opens
      // the camera menu only while this is negative.
      get
      {
        if (_mpuSts == null)
          return -1;

        if (_mpuSts.TourSequenceID > 0 && _mpuSts.TourSequenceState != (int)ASSessionSequenceState.DONE)
          return 0;

        if (_mpuSts.GroupSequenceID > 0 && _mpuSts.GroupSequenceState != (int)ASSessionSequenceState.DONE)
          return 1;

        return -1;
      }
    }
    #endregion

    #region <public>シーケンス状態がポーズ状態が？
    /// <summary>
    /// シーケンス状態がポーズ状態か、そうじゃないかを判断し取得します
    /// </summary>
    /// <value><c>true</c> if トゥアーポーズ状態; otherwise, <c>false</c>.</value>
    public bool IsSeqPause
    {
      // Can be true only on the main screen. The local tour is checked first, but either sequence
      // in PAUSING is enough.
      get
      {
        if (_mpuSts == null)
          return false;

        if (_dispType != EDispType.Main)
          return false;

        if (_mpuSts.TourSequenceID > 0 && _mpuSts.TourSequenceState == (int)ASSessionSequenceState.PAUSING)
          return true;

        if (_mpuSts.GroupSequenceID > 0 && _mpuSts.GroupSequenceState == (int)ASSessionSequenceState.PAUSING)
          return true;

        return false;
      }
    }
    #endregion

    #region <public>ＯＳＤ表示ＯＮ？
    /// <summary>
    /// ＯＳＤ表示ＯＮかそうじゃないかを判断し取得します
    /// </summary>
    /// <value><c>true</c> if ＯＳＤ表示ＯＮ; otherwise, <c>false</c>.</value>
    public bool IsOsdAllOn
    {
      // True only when all four OSD flags (camera, date/time, general, monitor) are on. Any single
      // flag off makes it false, so false does not mean everything is off.
      get
      {
        if (_mpuSts == null)
          return false;

        if (_mpuSts.OSDCamera != false && _mpuSts.OSDDateTime != false && _mpuSts.OSDGeneral != false && _mpuSts.OSDMonitor != false)
          return true;

        return false;
      }
    }
    #endregion

    #region <public>ローカルユニットＩＤ.
    /// <summary>
    /// ローカルユニットＩＤ.<c>開始時に値を取得しておくこと</c>
    /// </summary>
    public int localUnitID { get; set; }
    #endregion

    #region <public>モニタロック情報取得
    /// <summary>
    /// モニタロック情報取得.
    /// </summary>
    public bool IsMonitorLocked
    {
      // Reads the lock flag straight from the latest status. FmtMonBusy shows the same flag as 'L'
      // in column 1, but only when a monitor is selected and READY.
      get
      {
        if (_mpuSts == null)
          return false;
        else
          return _mpuSts.MonLockState;
      }
    }
    #endregion
    
    #region <public>ControllerID
    /// <summary>
    /// ControllerID.<c>開始時に値を取得しておくこと</c>
    /// </summary>
    public int MyControllerID { get; set; }
    #endregion

    #region <public>mode-glob
    /// <summary>Global flag</summary>
    private bool _isGlobal;

    /// <summary>
    /// Gets or sets a value indicating whether this instance is global.
    /// </summary>
    /// <value><c>true</c> if this instance is global; otherwise, <c>false</c>.</value>
    public bool IsGlobal
    {
      // Switches the main second-line template between a 5-digit (local) and a 7-digit (global)
      // camera/DVR number. For a running local tour it also selects the shorter first-line tour
      // summary without an area.
      get { return _isGlobal; }
      set { _isGlobal = value; }
    }
    #endregion

    #region <public>Versionデータ設定
    /// <summary>
    /// ASM970.Engineバージョンデータ
    /// </summary>
    public string ASC970Version { get; set; }
    #endregion

    #region <public>DVR/nDR再生確認プロパティ
    /// <summary>
    /// DVR再生中、またはnDR対応カメラ選択中かどうかを確認します
    /// </summary>
    public bool IsDvrOrNdrPlay
    {
      // A DVR counts only while its DVRPlayStatus is above zero. An nDR camera counts as soon as
      // NDRFlag is set, whatever its play status.
      get
      {
        if (_mpuSts == null)
          return false;

        if ((_mpuSts.DVRID > 0 && _mpuSts.DVRPlayStatus > 0) || (_mpuSts.CameraID > 0 && _mpuSts.NDRFlag == true))
          return true;

        return false;
      }
    }

    /// <summary>
    /// DVR再生中かどうかを確認します
    /// </summary>
    public bool IsDvrPlay
    {
      // This is the DVR half of IsDvrOrNdrPlay on its own. The raw status is tested as greater
      // than zero here, whereas UpdateDVRPlayState compares it with PLAY_STATE.
      get
      {
        if (_mpuSts == null)
          return false;

        if (_mpuSts.DVRID > 0 && _mpuSts.DVRPlayStatus > 0)
          return true;

        return false;
      }
    }
    #endregion

    #region <public>アラーム状態確認プロパティ
    /// <summary>
    /// アラーム選択中かどうかを確認します
    /// </summary>
    public bool IsAlarmSelected
    {
      // Needs AlmConnectState equal to ALM_CONNECT_READY and a positive AlarmID. The state checks
      // below test only AlarmID and the control state, not the connection.
      get
      {
        if (_mpuSts == null)
          return false;

        if (_mpuSts.AlmConnectState == ALM_CONNECT_READY && _mpuSts.AlarmID > 0)
          return true;

        return false;
      }
    }

    /// <summary>
    /// アラームがArm状態かどうかを確認します
    /// </summary>
    public bool IsAlarmArm
    {
      // Each alarm state check compares AlmControlState with one ALM_CTRL_ constant. For a given
      // status at most one of them is true, and none is when the state lies outside 0 to 5.
      get
      {
        if (_mpuSts == null)
          return false;

        if (_mpuSts.AlarmID > 0 && _mpuSts.AlmControlState == ALM_CTRL_ARM)
          return true;

        return false;
      }
    }

    /// <summary>
    /// アラームがDisArm状態かどうかを確認します
    /// </summary>
    public bool IsAlarmDisArm
    {
      get
      {
        if (_mpuSts == null)
          return false;

        if (_mpuSts.AlarmID > 0 && _mpuSts.AlmControlState == ALM_CTRL_DISARM)
          return true;

        return false;
      }
    }

    /// <summary>
    /// アラームがActive状態かどうかを確認します
    /// </summary>
    public bool IsAlarmActive
    {
      get
      {
        if (_mpuSts == null)
          return false;

        if (_mpuSts.AlarmID > 0 && _mpuSts.AlmControlState == ALM_CTRL_ACTIVE)
          return true;

        return false;
      }
    }

    /// <summary>
    /// アラームがAcked状態かどうかを確認します
    /// </summary>
    public bool IsAlarmAcked
    {
      get
      {
        if (_mpuSts == null)
          return false;

        if (_mpuSts.AlarmID > 0 && _mpuSts.AlmControlState == ALM_CTRL_ACKED)
          return true;

        return false;
      }
    }

    /// <summary>
    /// アラームがCleared状態かどうかを確認します
    /// </summary>
    public bool IsAlarmCleared
    {
      get
      {
        if (_mpuSts == null)
          return false;

        if (_mpuSts.AlarmID > 0 && _mpuSts.AlmControlState == ALM_CTRL_CLEARED)
          return true;

        return false;
      }
    }

    /// <summary>
    /// アラームがReset状態かどうかを確認します
    /// </summary>
    public bool IsAlarmReset
    {
      get
      {
        if (_mpuSts == null)
          return false;

        if (_mpuSts.AlarmID > 0 && _mpuSts.AlmControlState == ALM_CTRL_RESET)
          return true;

        return false;
      }
    }

    /// <summary>
    /// アラーム全Arm操作.
    /// </summary>
    public bool AlarmAllArmOpe { get; set; }
    #endregion

    #region DVRNOW
    /// <summary>Mpu Status</summary>
    private Cu950MpuStatus _mpuSts = new Cu950MpuStatus();

    /// <summary>Previous Mpu Status</summary>
    private Cu950MpuStatus _mpuPrevSts = new Cu950MpuStatus();

    /// <summary>1st line operation guide</summary>
    private string _str1stLineGide = " ";

    /// <summary>Display character for month</summary>
    private string[] _dispMONTH = new string[] { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };

    /// <summary>Display character for AM,PM</summary>
    private string[] _dispAMPM = new string[] { "AM", "PM" };

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="Cu950LcdDisplay"/> class.
    /// </summary>
    public Cu950LcdDisplay()
    {
      // Starts on the power-on screen with steady blink masks. _inputNumber keeps the long default
      // of 0 here; only Initialize sets the -1 that FmtInputNumber and FmtCMenuInputOrGide treat
      // as "nothing typed".
      ChangeDispType(EDispType.Initial);
    }

    /// <summary>
    /// 初期化を行います
    /// </summary>
    public void Initialize()
    {
      // Returning to the power-on screen does not reset the cursor or the guide text; only the
      // move to Main does.
      _inputNumber = -1;
      ChangeDispType(EDispType.Initial);
    }

    /// <summary>
    /// Change main display
    /// </summary>
    public void ChangeMainDisplay()
    {
      // The move to Main also clears the cursor and guide text, so any earlier selection must be
      // made again with PushMonEscKey or PushCamSetKey.
      ChangeDispType(EDispType.Main);
    }

    /// <summary>
    /// ChangeDT search display
    /// </summary>
    public void ChangeDTSearchDisplay()
    {
      // Each entry restarts editing at the month field and reseeds the search time from the system
      // clock, which discards any earlier edits.
      ChangeDispType(EDispType.DTSearch);
    }

    /// <summary>
    /// Change CAM menu display.
    /// </summary>
    private void ChangeCamMenuDisplay()
    {
      // CamMenuNext is the only caller, and it checks tours, monitor and camera readiness first.
      // The menu always opens on AutoMode.
      ChangeDispType(EDispType.CamMenu);
    }

    #region <public>数値入力制限値取得
    /// <summary>
    /// 数値入力制限値取得（10桁まで有効)
    /// Mainディスプレイ以外は<c>ぜろ</c>
    /// </summary>
    /// <returns>数値入力制限値</returns>
    public long GetCountDigitDisplay()
    {
      // 10000000000 is one more than the largest ten-digit number, so on the main screen any id of
      // up to ten digits stays under it. DvrMenu also keeps this value through the default branch.
      long lngCntDigit = 10000000000;

      switch (_dispType)
      {
        case EDispType.Initial:
          lngCntDigit = 0;
          break;
        case EDispType.Main:
          break;
        case EDispType.DTSearch:
          lngCntDigit = 0;
          break;
        case EDispType.CamMenu:
          // Only the camera menus that take a typed number get a non-zero bound, and they are the
          // same three for which ConvertSetKeyToFunc returns a function. 100000 admits up to five
          // digits for GroupPreset and DigitalOut; 100 admits up to two for AreaSel.
          switch (_dispSubType)
          {
            case (int)ECamMenuType.GroupPreset:
            case (int)ECamMenuType.DigitalOut:
              lngCntDigit = 100000;
              break;
            case (int)ECamMenuType.AreaSel:
              lngCntDigit = 100;
              break;
            default:
              lngCntDigit = 0;
              break;
          }
          break;
        default:
          break;
      }
      return lngCntDigit;
    }
    #endregion

    /// <summary>
    /// LCD1行目操作ガイド表示
    /// </summary>
    /// <param name="function">操作機能キー</param>
    /// <param name="number">数値入力機能の時の入力数値をセットしてください(デフォルト=0)</param>
    public void DispOpeGide(Cu950Function function, long number)
    {
      // Stores a short label in _str1stLineGide. The label shows on the next first-line read only
      // while no number is typed (_inputNumber < 0). UpdateInputNumber, the cursor keys on the
      // main screen, ClearErrDisplay and the move to Main clear it.
      switch (function)
      {
        case Cu950Function.PresetCall:
          // A number of 0 is shown as 'Preset:H' instead of a numeric preset.
          if (number == 0)
          {
            _str1stLineGide = "Preset:H";
          }
          else
          {
            // Only the last three digits are shown, left-aligned in three columns. For example,
            // 1234 becomes 'Preset:234' and 7 becomes 'Preset:7  '.
            _str1stLineGide = "Preset:" + string.Format("{0,-3}", ((int)(number % 1000)).ToString());
          }
          break;
        case Cu950Function.PresetSetting:
          // Uses the same three-digit trimming as PresetCall, but here 0 is shown as '0  ' rather
          // than H.
          _str1stLineGide = "PrgPre:" + string.Format("{0,-3}", ((int)(number % 1000)).ToString());
          break;
        case Cu950Function.OSDAllOff:
          _str1stLineGide = "OSDALL Off";
          break;
        case Cu950Function.OSDAllOn:
          _str1stLineGide = "OSDALL On";
          break;
        case Cu950Function.Aux1On:
          _str1stLineGide = "Aux1 On";
          break;
        case Cu950Function.Aux1Off:
          _str1stLineGide = "Aux1 Off";
          break;
        case Cu950Function.Aux2On:
          _str1stLineGide = "Aux2 On";
          break;
        case Cu950Function.Aux2Off:
          _str1stLineGide = "Aux2 Off";
          break;
        case Cu950Function.DefOn:
          _str1stLineGide = "Def On";
          break;
        case Cu950Function.DefOff:
          _str1stLineGide = "Def Off";
          break;
        case Cu950Function.Wiper:
          // Only number 1 shows On; 0 or any other value shows Off.
          if (number == 1)
          {
            _str1stLineGide = "Wiper On";
          }
          else
          {
            _str1stLineGide = "Wiper Off";
          }
          break;
        case Cu950Function.AudioOn:
          _str1stLineGide = "Audio On";
          break;
        case Cu950Function.AudioOff:
          _str1stLineGide = "Audio Off";
          break;
        // Layout and any function not listed leave the previous label in place.
        case Cu950Function.Layout:
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// MPUステータス更新
    /// </summary>
    /// <param name="mpusts">MPUステータス(<see cref="ASM970.Lib.Cu950.Cu950MpuStatus"/> 型のクラス)</param>
    public void UpdateMpuStatus(Cu950MpuStatus mpusts)
    {
      // The previous snapshot has to be taken from _mpuSts before _mpuSts is replaced, because
      // CheckDVRPlayState compares the two. Both fields receive new Cu950MpuStatus objects built
      // through its one-argument constructor, so _mpuSts never holds the caller's own reference.
      _mpuPrevSts = new Cu950MpuStatus(_mpuSts);
      _mpuSts = new Cu950MpuStatus(mpusts);

      // Both checks read only the refreshed snapshots. CheckExitMenu may drop the display back to
      // Main, and CheckDVRPlayState may update IsDvrPlayStatus.
      CheckExitMenu();
      CheckDVRPlayState();
    }

    /// <summary>
    /// MPIエラー表示
    /// </summary>
    /// <param name="mpuerr"> MPUエラー (<see cref="ASM970.Lib.Cu950.Cu950MpuError"/> 型のクラス)</param>
    /// <returns><c>true</c> [表示]; otherwise, <c>false</c> .</returns>
    public bool DispMpuError(Cu950MpuError mpuerr)
    {
      // For the codes in the first list, this returns false and leaves the guide untouched. Every
      // other code returns true after writing 'Prohibit' (second list) or 'Invalid' (anything
      // unlisted). That text appears on the main or camera menu first line only while _inputNumber
      // is negative.
      bool isSts = true;
      // mpuerr is dereferenced here, before the switch, so a null argument throws at this trace
      // call.
      Trace.WriteLine("DispMpuError:Called ErrorCode=0x" + mpuerr.ErrorCode.ToString("X"));
      switch (mpuerr.ErrorCode)
      {
        case 57:
        case 58:
        case 256:
        case 277:
        case 1052:
        case 1053:
        case 1054:
        case 1055:
        case 1056:
        case 1057:
        case 1058:
        case 1063:
        case 1064:
        case 1065:
        case 1066:
        case 1070:
        case 1071:
        case 1072:
        case 1073:
        case 1075:
        case 1077:
        case 1078:
        case 1083:
        case 1084:
          isSts = false;
          break;

        case 23:
        case 24:
        case 25:
        case 26:
        case 27:
        case 28:
        case 29:
        case 30:
        case 32:
        case 33:
        case 40:
        case 41:
        case 53:
        case 55:
        case 59:
        case 262:
        case 263:
        case 264:
        case 265:
        case 266:
        case 269:
        case 270:
        case 1040:
        case 1041:
        case 1042:
        case 1044:
        case 1046:
        case 1068:
        case 1086:
        case 34817:
          _str1stLineGide = "Prohibit";
          break;

        default:
          _str1stLineGide = "Invalid";
          break;
      }
      return isSts;
    }

    /// <summary>
    /// LCD.トゥアー状態表示クリア
    /// </summary>
    public void ClearTourSts()
    {
      // Clears at most one sequence: the local tour if it is running, otherwise the group
      // sequence. The change lives only in this display's snapshot until the next UpdateMpuStatus
      // replaces it, so the tour summary reappears if the next status still reports the sequence.
      if (_mpuSts == null)
        return;

      if (_mpuSts.TourSequenceID > 0 && _mpuSts.TourSequenceState != (int)ASSessionSequenceState.DONE)
      {
        _mpuSts.TourSequenceID = -1;
        _mpuSts.TourSequenceState = (int)ASSessionSequenceState.DONE;
      }
      else
      {
        if (_mpuSts.GroupSequenceID > 0 && _mpuSts.GroupSequenceState != (int)ASSessionSequenceState.DONE)
        {
          _mpuSts.GroupSequenceID = -1;
          _mpuSts.GroupSequenceState = (int)ASSessionSequenceState.DONE;
        }
      }
    }
    #region <public> ErrDisplayクリア
    /// <summary>
    /// ErrDisplayを解除する
    /// </summary>
    public void ClearErrDisplay()
    {
      // A single space, not an empty string, is the "no guide" value, and the readers trim it
      // before testing.
      _str1stLineGide = " ";
    }
    #endregion

    /// <summary>
    /// ユーザー入力データ更新
    /// </summary>
    /// <param name="inputNumber">ユーザー入力数値</param>
    public void UpdateInputNumber(long inputNumber)
    {
      // Any value of 0 or more takes over the first-line slot. Passing -1 hands the slot back to
      // the guide or tour summary. The guide is cleared here in either case.
      _inputNumber = inputNumber;
      _str1stLineGide = " ";
    }

    /// <summary>
    /// モニタ選択キー入力時アクション
    /// </summary>
    public void PushMonEscKey()
    {
      // Only on the main screen does the key move the cursor to the monitor. On every other screen
      // it drops the cursor back to Initial without clearing the guide.
      switch (_dispType)
      {
        case EDispType.Main:
          _selector = ESelector.MonSel;
          _str1stLineGide = " ";
          break;
        default:
          _selector = ESelector.Initial;
          break;
      }
    }

    /// <summary>
    /// カメラ設定キー入力時アクション
    /// カメラ
    /// </summary>
    public void PushCamSetKey()
    {
      // This mirrors PushMonEscKey for the camera/DVR cursor. Whether the '>' cursor and the
      // device's unit number actually show also depends on a positive CameraID or DVRID.
      switch (_dispType)
      {
        case EDispType.Main:
          _selector = ESelector.CamDvrSel;
          _str1stLineGide = " ";
          break;
        default:
          _selector = ESelector.Initial;
          break;
      }
    }

    /// <summary>
    /// 表示タイプを変更します
    /// </summary>
    /// <param name="dispType"> 表示タイプ <see cref="ASM970.Lib.Cu950.Cu950LcdDisplay.EDispType"/></param>
    private void ChangeDispType(EDispType dispType)
    {
      // Every handled screen resets both blink masks to the steady digit '0' followed by five zero
      // hex digits, one digit per four of the 20 columns. DvrMenu has no case, so passing it
      // changes nothing, not even _dispType.
      switch (dispType)
      {
        case EDispType.Initial:
          _lcd1stLineBrink = (LCD_BLINK_STEADY).ToString("D1") + "00000";    // 先頭行は点滅コマンド分「0xx00000」だけあればOK（点滅はNo.19 以外不使用のため）
          _lcd2ndLineBrink = (LCD_BLINK_STEADY).ToString("D1") + "00000";    // 先頭行は点滅コマンド分「0xx00000」だけあればOK（点滅はNo.19 以外不使用のため）
          _dispType = dispType;
          _dispSubType = (int)EDispType.Initial;					// 初期化時（但し点滅状態にしただけで実際の表示は値をそのまま使うためモードはクリアしとくだけ）
          break;
        case EDispType.Main:
          _lcd1stLineBrink = (LCD_BLINK_STEADY).ToString("D1") + "00000";    // 先頭行は点滅コマンド分「0xx00000」だけあればOK（点滅はNo.19 以外不使用のため）
          _lcd2ndLineBrink = (LCD_BLINK_STEADY).ToString("D1") + "00000";    // 先頭行は点滅コマンド分「0xx00000」だけあればOK（点滅はNo.19 以外不使用のため）
          _dispType = dispType;
          _dispSubType = (int)EDispType.Initial;					// 初期化時（但し点滅状態にしただけで実際の表示は値をそのまま使うためモードはクリアしとくだけ）
          // Only the move to Main clears the guide and the cursor; Initial, DTSearch and CamMenu
          // keep both.
          _str1stLineGide = " ";
          _selector = ESelector.Initial;
          break;
        case EDispType.DTSearch:
          _lcd1stLineBrink = (LCD_BLINK_STEADY).ToString("D1") + "00000";    // 先頭行は点滅コマンド分「0xx00000」だけあればOK（点滅はNo.19 以外不使用のため）
          _lcd2ndLineBrink = (LCD_BLINK_STEADY).ToString("D1") + "00000";    // 先頭行は点滅コマンド分「0xx00000」だけあればOK（点滅はNo.19 以外不使用のため）
          _dispType = dispType;
          _dispSubType = (int)EDispType.Initial;					// 初期化時（但し点滅状態にしただけで実際の表示は値をそのまま使うためモードはクリアしとくだけ）
          _dttmSearch = DateTime.Now;                   // 日時検索表示に変わる時に現在のシステム日時をセット
          break;
        case EDispType.CamMenu:
          _lcd1stLineBrink = (LCD_BLINK_STEADY).ToString("D1") + "00000";    // 先頭行は点滅コマンド分「0xx00000」だけあればOK（点滅はNo.19 以外不使用のため）
          _lcd2ndLineBrink = (LCD_BLINK_STEADY).ToString("D1") + "00000";    // 先頭行は点滅コマンド分「0xx00000」だけあればOK（点滅はNo.19 以外不使用のため）
          // On the camera menu, _dispSubType holds an ECamMenuType value from 1 to 10. On the
          // other screens it holds the 0 set above, which in date-time search selects the month
          // field.
          _dispType = dispType;
          _dispSubType = (int)ECamMenuType.AutoMode;                    // CameraMenuの初期値を設定
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// LCD1行目データ作成
    /// </summary>
    private void Make1stLineStr()
    {
      // Fills _lcd1stLine from one template per screen. On the main screen, the formatting calls
      // also set the blink bits for columns 1 and 20. A camera menu subtype outside 1 to 10, or
      // the unhandled DvrMenu, keeps the previous text.
      switch (_dispType)
      {
        case EDispType.Initial:                // 電源投入時表示中（初期化表示中は在線ユニット数を表示）
          _lcd1stLine = LCD_FIX_DSP1st_INIT;
          break;
        case EDispType.Main:                   // 通常表示中（操作モニタ／カメラデータを表示） 
          if (_mpuSts != null)
          {
            // The DVR template, with ' DVR' in place of ' CAM', is used only when CameraID is
            // negative and DVRID is positive. Every other mix, including both ids positive or both
            // zero, uses the camera template. The layout is busy mark, 'MON ', a 10-column field,
            // the device tag and a busy mark, 20 columns in all. Longer field values are not cut.
            if (_mpuSts.CameraID > 0 && _mpuSts.DVRID < 0)
              _lcd1stLine = string.Format(LCD_FIX_DSP1st_MAIN, FmtMonBusy(), FmtInputNumber(), FmtCamBusy());
            else if (_mpuSts.CameraID < 0 && _mpuSts.DVRID > 0)
              _lcd1stLine = string.Format(LCD_FIX_DSP1st_MAINDVR, FmtMonBusy(), FmtInputNumber(), FmtCamBusy());
            else
              _lcd1stLine = string.Format(LCD_FIX_DSP1st_MAIN, FmtMonBusy(), FmtInputNumber(), FmtCamBusy());
          }
          else
          {
            _lcd1stLine = string.Format(LCD_FIX_DSP1st_MAIN, FmtMonBusy(), FmtInputNumber(), FmtCamBusy());
          }
          break;
        case EDispType.DTSearch:               // 日時検索表示中（現在年月日時間をデフォルトから１行目に明記しておく）
          // This is a fixed legend whose columns line up with the editable values on the second
          // line. It never blinks, because nothing sets the first-line mask on this screen.
          _lcd1stLine = LCD_FIX_DSP1st_DTSEARCH;
          break;
        case EDispType.CamMenu:                // カメラメニュー表示中
          switch (_dispSubType)
          {
            case (int)ECamMenuType.AutoMode:
              // Each menu line is an 8-column label, a 9-column value from FmtCMenuInputOrGide and
              // the 3-digit menu number. For example, BWMode gives 'BW Mode:', the padded value,
              // then '002'.
              _lcd1stLine = string.Format(LCD_FIX_DSP1st_CMENU_AUTOMODE, FmtCMenuInputOrGide(), FmtCMenuNumber());
              break;
            case (int)ECamMenuType.BWMode:
              _lcd1stLine = string.Format(LCD_FIX_DSP1st_CMENU_BWMODE, FmtCMenuInputOrGide(), FmtCMenuNumber());
              break;
            case (int)ECamMenuType.Patrol:
              _lcd1stLine = string.Format(LCD_FIX_DSP1st_CMENU_PATROL, FmtCMenuInputOrGide(), FmtCMenuNumber());
              break;
            case (int)ECamMenuType.GroupPreset:
              _lcd1stLine = string.Format(LCD_FIX_DSP1st_CMENU_GRPPRE, FmtCMenuInputOrGide(), FmtCMenuNumber());
              break;
            case (int)ECamMenuType.OSDControl:
              _lcd1stLine = string.Format(LCD_FIX_DSP1st_CMENU_OSDCTL, FmtCMenuInputOrGide(), FmtCMenuNumber());
              break;
            case (int)ECamMenuType.DigitalOut:
              _lcd1stLine = string.Format(LCD_FIX_DSP1st_CMENU_DIGIOUT, FmtCMenuInputOrGide(), FmtCMenuNumber());
              break;
            case (int)ECamMenuType.AreaSel:
              _lcd1stLine = string.Format(LCD_FIX_DSP1st_CMENU_AREASEL, FmtCMenuInputOrGide(), FmtCMenuNumber());
              break;
            case (int)ECamMenuType.OperatorID:
              // The operator and controller id pages show stored ids instead of typed input, so
              // typed digits are not echoed. GetCountDigitDisplay returns 0 for these pages.
              _lcd1stLine = string.Format(LCD_FIX_DSP1st_CMENU_OPEID, FmtCMenuOpeID(), FmtCMenuNumber());
              break;
            case (int)ECamMenuType.ControllerID:
              _lcd1stLine = string.Format(LCD_FIX_DSP1st_CMENU_CONTID, FmtCMenuContID(), FmtCMenuNumber());
              break;
            case (int)ECamMenuType.DispVersion:
              // The version label is shorter at 5 columns, so the value gets 12 columns and the
              // line stays at 20.
              _lcd1stLine = string.Format(LCD_FIX_DSP1st_CMENU_VERSION, FmtCMenuVer(), FmtCMenuNumber());
              break;
            default:
              break;
          }
          break;

      }
    }

    /// <summary>
    /// LCD2行目データ作成
    /// </summary>
    private void Make2ndLineStr()
    {
      // Only the power-on and date-time screens touch the line-2 blink mask here. The camera menu
      // lines are fixed labels for the F1 to F4 choices.
      string lcdline;
      switch (_dispType)
      {
        case EDispType.Initial:                // 電源投入時表示中（初期化表示中で左２行表示し、下は表示更新しない／上は装置名表示で下は選択ユニット数）
          // The power-on screen shows the local unit id as two digits, or a blank when it is not
          // positive, and forces the whole line steady.
          _lcd2ndLine = string.Format(LCD_FIX_DSP2nd_INIT,FmtLocalUnitNumber());
          Brink2ndLine(1, LCD_MAX_LINECHR, EBrink.Off);
          break;
        case EDispType.Main:                   // 通常表示中（各操作データ／操作対象データを表示）

          // The local line is a 4-digit monitor, the '<' cursor, 'Unit:' with a 2-digit unit, two
          // spaces, the '>' cursor and a 5-digit camera/DVR number. The global line drops the two
          // spaces so the number can have 7 digits. Example (local): monitor 12 with the monitor
          // cursor, unit id 3 and camera 345 gives '0012<Unit:03   00345'.
          if (IsGlobal == true)
            lcdline = LCD_FIX_DSP2nd_MAIN_GLOBAL;
          else
            lcdline = LCD_FIX_DSP2nd_MAIN_LOCAL;

          _lcd2ndLine = string.Format(lcdline, FmtMonNumber(), FmtMonSelector(), FmtUnitNumber(), FmtCamSelector(), FmtCamNumber());
          break;
        case EDispType.DTSearch:               // 日時検索表示中（現在年月日時間を点滅表示）
          lcdline = LCD_FIX_DSP2nd_DTSEARCH;
          // The fields are month name, 2-digit day, 4-digit year, 12-hour hour, minute and AM/PM.
          // They sit at the columns the LCD_DTS_ constants name: month 1-3, day 5-6, year 8-11,
          // hour 13-14, minute 16-17, AM/PM 19-20.
          _lcd2ndLine = string.Format(lcdline, FmtMonth(), FmtDay(), FmtYear(), FmtHour(), FmtMinute(), FmtAMPM());
          // Marks the field that _dispSubType selects as blinking, so the next frame shows which
          // value the jog dial will change.
          BrinkDTSearch();
          break;
        case EDispType.CamMenu:                // カメラメニュー表示中（各メニュー状態に応じて２行目を作成）
          switch (_dispSubType)
          {
            case (int)ECamMenuType.AutoMode:
              _lcd2ndLine = LCD_FIX_DSP2nd_CMENU_AUTOMODE;
              break;
            case (int)ECamMenuType.BWMode:
              _lcd2ndLine = LCD_FIX_DSP2nd_CMENU_BWMODE;
              break;
            case (int)ECamMenuType.Patrol:
              _lcd2ndLine = LCD_FIX_DSP2nd_CMENU_PATROL;
              break;
            case (int)ECamMenuType.GroupPreset:
              _lcd2ndLine = LCD_FIX_DSP2nd_CMENU_GRPPRE;
              break;
            case (int)ECamMenuType.OSDControl:
              _lcd2ndLine = LCD_FIX_DSP2nd_CMENU_OSDCTL;
              break;
            case (int)ECamMenuType.DigitalOut:
              _lcd2ndLine = LCD_FIX_DSP2nd_CMENU_DIGIOUT;
              break;
            case (int)ECamMenuType.AreaSel:
              _lcd2ndLine = LCD_FIX_DSP2nd_CMENU_AREASEL;
              break;
            case (int)ECamMenuType.OperatorID:
              _lcd2ndLine = LCD_FIX_DSP2nd_CMENU_OPEID;
              break;
            case (int)ECamMenuType.ControllerID:
              _lcd2ndLine = LCD_FIX_DSP2nd_CMENU_CONTID;
              break;
            case (int)ECamMenuType.DispVersion:
              _lcd2ndLine = LCD_FIX_DSP2nd_CMENU_VERSION;
              break;
            default:
              break;
          }
          break;
      }
    }

    /// <summary>
    /// LCD2行目日時検索画面部の点滅指示作成
    /// </summary>
    private void BrinkDTSearch()
    {
      // Clears all 20 columns first, then sets only the selected field, so exactly one field
      // blinks. _dispSubType values 0 to 5 map to month, day, year, hour, minute and AM/PM; any
      // other value falls back to month. Example: subtype 2 sets columns 8 to 11 (bits 7 to 10),
      // giving the mask '201E00'.
      int iBrinkFrom = LCD_DTS_MON_FROM;
      int iBrinkTo = LCD_DTS_MON_TO;

      // 点滅最終結果を格納する前に「点滅無し」をセットした状態にしておく
      Brink2ndLine(LCD_DTS_MON_FROM, LCD_MAX_LINECHR, EBrink.Off);

      switch (_dispSubType)
      {
        case 0:
          iBrinkFrom = LCD_DTS_MON_FROM;
          iBrinkTo = LCD_DTS_MON_TO;
          break;
        case 1:
          iBrinkFrom = LCD_DTS_DAY_FROM;
          iBrinkTo = LCD_DTS_DAY_TO;
          break;
        case 2:
          iBrinkFrom = LCD_DTS_YEAR_FROM;
          iBrinkTo = LCD_DTS_YEAR_TO;
          break;
        case 3:
          iBrinkFrom = LCD_DTS_HOUR_FROM;
          iBrinkTo = LCD_DTS_HOUR_TO;
          break;
        case 4:
          iBrinkFrom = LCD_DTS_MIN_FROM;
          iBrinkTo = LCD_DTS_MIN_TO;
          break;
        case 5:
          iBrinkFrom = LCD_DTS_AP_FROM;
          iBrinkTo = LCD_DTS_AP_TO;
          break;
        default:
          iBrinkFrom = LCD_DTS_MON_FROM;
          iBrinkTo = LCD_DTS_MON_TO;
          break;
      }
      Brink2ndLine(iBrinkFrom, iBrinkTo, EBrink.On);
    }

    /// <summary>
    /// LCD１行目指定範囲の点滅指示作成
    /// </summary>
    /// <param name="posFrom">始端位置（始まり）</param>
    /// <param name="posTo">終端位置（終わり）</param>
    /// <param name="onoff">点滅指示（on/off)</param>
    private void Brink1stLine(int posFrom, int posTo, EBrink onoff)
    {
      // Binds BrinkLine to the first-line mask; positions are 1-based columns, inclusive at both
      // ends.
      BrinkLine(ref _lcd1stLineBrink, posFrom, posTo, onoff);
    }

    /// <summary>
    /// LCD２行目指定範囲の点滅指示作成
    /// </summary>
    /// <param name="posFrom">始端位置（始まり）</param>
    /// <param name="posTo">終端位置（終わり）</param>
    /// <param name="onoff">点滅指示（on/off)</param>
    private void Brink2ndLine(int posFrom, int posTo, EBrink onoff)
    {
      BrinkLine(ref _lcd2ndLineBrink, posFrom, posTo, onoff);
    }

    /// <summary>
    /// LCD行目指定範囲の点滅指示作成
    /// </summary>
    /// <param name="strLineBrink">指定のストリング変数</param>
    /// <param name="posFrom">始端位置（始まり）</param>
    /// <param name="posTo">終端位置（終わり）</param>
    /// <param name="onoff">点滅指示（on/off)</param>
    private void BrinkLine(ref string strLineBrink, int posFrom, int posTo, EBrink onoff)
    {
      // Decodes the mask string to an int with bit (column - 1) per column, sets or clears the
      // range, then encodes it again. The leading mode digit is recomputed from the result, so
      // clearing the last blinking column turns the mask back to steady '0'. Example: switching
      // column 1 on in an all-steady mask gives '280000'.
      int iLineBrink = 0;     // 1行全体の点滅指示

      // １ビット形式の文字列点滅指示を整数値に変換後、点滅指示ビットをＯＮ／ＯＦＦ
      iLineBrink = ConvBrinkOnOffBitsToInt(strLineBrink);
      // posFrom is 1-based, hence the start at posFrom - 1, and posTo is inclusive. A range with
      // posFrom greater than posTo changes nothing.
      for (int i = posFrom - 1; i < posTo; i++)
      {
        if (onoff == EBrink.On)
          iLineBrink |= (1 << i);
        else
          iLineBrink &= ~(1 << i);
      }
      strLineBrink = ConvBrinkOnOffBitsToString(iLineBrink);
    }

    /// <summary>
    /// １ビット形式の点滅指示文字列を参照し、点滅する文字の場合はその位置のビットをＯＮに設定した整数値を取得します
    /// </summary>
    /// <param name="strLineBrink">点滅指示を１ビットで表した文字列</param>
    /// <returns>点滅する文字の場合はその位置のビットをＯＮに設定した整数値</returns>
    private int ConvBrinkOnOffBitsToInt(string strLineBrink)
    {
      // Skips the mode digit and reads each following hex digit as four columns, most significant
      // bit first. Digit i's 0x8 becomes bit 4i, 0x4 becomes 4i+1, 0x2 becomes 4i+2 and 0x1
      // becomes 4i+3. Example: '280000' decodes to 1, column 1 only. A null or empty string gives
      // 0, and a non-hex character makes Convert.ToByte throw.
      int result = 0;
      int dwBuf = 0; // ビット長が足りないのでＤＷＯＲＤ型を使用

      if (string.IsNullOrEmpty(strLineBrink))
        return result;

      // The first character is the steady/blinking mode digit and carries no column bits.
      string strSubBuf = strLineBrink.Substring(1);

      for (int i = 0; i < strSubBuf.Length; i++)
      {
        byte btBuf = System.Convert.ToByte(strSubBuf.Substring(i, 1), 0x10);

        if ((btBuf & (1 << 3)) == (1 << 3))
          dwBuf |= 0x1;
        if ((btBuf & (1 << 2)) == (1 << 2))
          dwBuf |= 0x2;
        if ((btBuf & (1 << 1)) == (1 << 1))
          dwBuf |= 0x4;
        if ((btBuf & (1 << 0)) == (1 << 0))
          dwBuf |= 0x8;
        // dwBuf holds this digit's four columns in column order. Shifting by 4i places them after
        // the earlier digits, and dwBuf is reset before the next digit.
        result |= dwBuf << (4 * i);
        dwBuf = 0;
      }
      return result;
    }

    /// <summary>
    /// 点滅指示の整数値を参照し、点滅指示の文字列を作成します
    /// </summary>
    /// <param name="onoffbits">点滅指示を１ビットで表した整数値</param>
    /// <returns>点滅指示を１ビットで表した文字列</returns>
    private string ConvBrinkOnOffBitsToString(int onoffbits)
    {
      // Encodes the 20 LCD columns, the reverse of ConvBrinkOnOffBitsToInt. Each group of four
      // columns becomes one hex digit with the leftmost column as 0x8, and a digit is emitted
      // after every fourth column, giving exactly five digits. The prefix is LCD_BLINK_STEADY when
      // the int is zero and LCD_BLINK_BLINKING otherwise. Example: column 20 alone gives '200001'.
      string result = "";
      int calcbits = 0;
      int basepos = 0;

      calcbits = 0;
      for (int i = 0; i < LCD_MAX_LINECHR; i++)
      {
        basepos = 0x01 << i;

        if ((onoffbits & basepos) == basepos)
          calcbits |= (0x08 >> (i % 4));

        if ((i + 1) % 4 == 0)
        {
          result += (calcbits).ToString("X1");
          calcbits = 0;
        }
      }
      if (onoffbits == 0)
        result = (LCD_BLINK_STEADY).ToString("D1") + result;
      else
        result = (LCD_BLINK_BLINKING).ToString("D1") + result;

      return result;
    }

    /// <summary>
    /// LCD表示 ：ユニット番号（処理中も選択中のみ表示）
    /// </summary>
    /// <returns> ユニット番号 </returns>
    private string FmtUnitNumber()
    {
      // With the camera/DVR cursor on a selected camera or DVR, the selected device's unit id is
      // preferred (camera before DVR), falling back to UnitID. Otherwise UnitID is always used.
      // Non-positive ids leave a single space. Example: cursor on a camera with CameraUnitID 0, no
      // DVR and UnitID 4 gives '04'.
      string sresult = " ";

      if (_mpuSts == null)
        return sresult;

      if (_selector == ESelector.CamDvrSel && (_mpuSts.CameraID > 0 || _mpuSts.DVRID > 0))       // カメラ／ＤＶＲ選択のみユニット番号表示
      {
        if (_mpuSts.CameraID > 0 && _mpuSts.CameraUnitID > 0)
          sresult = _mpuSts.CameraUnitID.ToString("D2");
        else if (_mpuSts.DVRID > 0 && _mpuSts.DVRUnitID > 0)
          sresult = _mpuSts.DVRUnitID.ToString("D2");
        else if (_mpuSts.UnitID > 0)
          sresult = _mpuSts.UnitID.ToString("D2");
      }
      else
      {
        if (_mpuSts.UnitID > 0)
          sresult = _mpuSts.UnitID.ToString("D2");
      }
      return sresult;
    }


    /// <summary>
    /// LCD表示 ：ユニット番号（処理中も選択中のみ表示）
    /// </summary>
    /// <returns> ユニット番号 </returns>
    private string FmtLocalUnitNumber()
    {
      // localUnitID must be set by the caller before the power-on screen is read; 0 or a negative
      // value shows a blank.
      string sresult = " ";

      if (localUnitID > 0)
        sresult = localUnitID.ToString("D2");

      return sresult;
    }
    
    /// <summary>
    /// LCD表示 ：モニタ番号（表示）
    /// </summary>
    /// <returns> モニタ番号 </returns>
    private string FmtMonNumber()
    {
      // Four digits with leading zeros, so 7 becomes '0007'. Ids above 9999 print in full, because
      // the {0,-4} field pads but does not cut.
      string sresult = " ";

      if (_mpuSts == null)
        return sresult;

      if (_mpuSts.MonitorID > 0)
        sresult = _mpuSts.MonitorID.ToString("D4");

      return sresult;
    }

    /// <summary>
    /// LCD表示 ：モニタ番号選択部（カーソル）
    /// </summary>
    /// <returns> モニタ番号選択部 </returns>
    private string FmtMonSelector()
    {
      // '<' appears right after the monitor number only while the monitor cursor is active and a
      // monitor is selected.
      string sresult = " ";

      if (_mpuSts == null)
        return sresult;

      if (_selector == ESelector.MonSel && _mpuSts.MonitorID > 0)
        sresult = "<";

      return sresult;
    }

    /// <summary>
    /// LCD表示 ：カメラ／ＤＶＲ番号選択部（カーソル）
    /// </summary>
    /// <returns> カメラ／ＤＶＲ番号選択部 </returns>
    private string FmtCamSelector()
    {
      // '>' sits just before the camera/DVR number. It needs the camera/DVR cursor and at least
      // one positive id, although FmtCamNumber can still print a blank, for example when both ids
      // are positive.
      string sresult = " ";

      if (_mpuSts == null)
        return sresult;

      if (_selector == ESelector.CamDvrSel)
      {
        if (_mpuSts.CameraID > 0 || _mpuSts.DVRID > 0)
          sresult = ">";
      }
      return sresult;
    }

    /// <summary>
    /// LCD表示 ：カメラ／ＤＶＲ番号（操作対象）
    /// </summary>
    /// <returns> カメラ／ＤＶＲ番号 </returns>
    private string FmtCamNumber()
    {
      // A number is printed only for an exclusive camera (CameraID > 0 and DVRID < 0) or an
      // exclusive DVR (CameraID < 0 and DVRID > 0). An id of 0 on the other side fits neither
      // case, so the field stays blank. The width is 7 digits in global mode and 5 in local mode,
      // matching the line templates.
      string sresult = " ";

      // カメラ操作対象番号
      if (_mpuSts == null)
        return sresult;

      if (_mpuSts.CameraID > 0 && _mpuSts.DVRID < 0)
      {
        if (IsGlobal == true)
          sresult = _mpuSts.CameraID.ToString("D7");
        else
          sresult = _mpuSts.CameraID.ToString("D5");
      }
      // ＤＶＲ操作対象番号
      else if (_mpuSts.CameraID < 0 && _mpuSts.DVRID > 0)
      {
        if (IsGlobal == true)
          sresult = _mpuSts.DVRID.ToString("D7");
        else
          sresult = _mpuSts.DVRID.ToString("D5");
      }
      return sresult;
    }

    /// <summary>
    /// １行目操作対象部分、処理中など の、数値入力を フォーマットします
    /// </summary>
    /// <returns>フォーマットされた文字列</returns>
    private string FmtInputNumber()
    {
      // Fills the 10-column first-line field in priority order: a typed number, then guide text,
      // then a running tour summary, else the default text. Because _inputNumber holds 0 until
      // Initialize sets -1, an instance that was never initialised shows '0' here.
      string sresult = "  ASM970";

      if (_inputNumber >= 0)    // 数値の入力があればＩｄ表示にしょり
      {
        sresult = _inputNumber.ToString();
      }
      else if (!string.IsNullOrEmpty(_str1stLineGide.Trim()))
        sresult = _str1stLineGide;

      // その他の機能　＝＞　１行目ガイド
      else if (_mpuSts != null)
      {
        // トゥアー実行中の場合はその情報
        if ((_mpuSts.TourSequenceID > 0 && _mpuSts.TourSequenceState != (int)ASSessionSequenceState.DONE) ||
            (_mpuSts.GroupSequenceID > 0 && _mpuSts.GroupSequenceState != (int)ASSessionSequenceState.DONE))
        {
          string str = "";
          string spTourGbn = " ";
          string spTourStat = " ";
          int iStat = 0;
          int iID = 0;
          int iArea = 0;
          // Local tours win over group sequences, as in CurTourType. For a group sequence the area
          // comes from AreaNumber rather than from a sequence-specific field.
          if (_mpuSts.TourSequenceID > 0 && _mpuSts.TourSequenceState != (int)ASSessionSequenceState.DONE)       // ローカルトゥアー
          {
            spTourGbn = "T";
            iStat = _mpuSts.TourSequenceState;
            iID = _mpuSts.TourSequenceID;
            iArea = _mpuSts.TourSequenceArea;
          }
          else if (_mpuSts.GroupSequenceID > 0 && _mpuSts.GroupSequenceState != (int)ASSessionSequenceState.DONE)    // グローバルトゥアー
          {
            spTourGbn = "G";
            iStat = _mpuSts.GroupSequenceState;
            iID = _mpuSts.GroupSequenceID;
            iArea = _mpuSts.AreaNumber;
          }
          // Any state other than PAUSING or PLAYING leaves a blank status character.
          if (iStat == (int)ASSessionSequenceState.PAUSING)
            spTourStat = "P";
          else if (iStat == (int)ASSessionSequenceState.PLAYING)
            spTourStat = "R";

          // In global mode a local tour uses the shorter layout without an area: tour 12 playing
          // gives 'T0012R' followed by four spaces. Otherwise the layout adds 'A' and a 3-digit
          // area: area 5 with group sequence 12 paused gives 'A005G0012P'.
          if (IsGlobal == true && spTourGbn == "T")
            str = string.Format(LCD_FIX_DSP1st_MTOURSTS_GLOBAL, spTourGbn, iID.ToString("D4"), spTourStat);
          else
            str = string.Format(LCD_FIX_DSP1st_TOURSTS_LOCAL, iArea.ToString("D3"), spTourGbn, iID.ToString("D4"), spTourStat);
          sresult = str;
        }
      }
      return sresult;
    }

    /// <summary>
    /// モニタビジー表示（１行目左側）
    /// </summary>
    /// <returns> モニタビジー表示データ</returns>
    private string FmtMonBusy()
    {
      // Column 1 shows a blinking '*' while the selected monitor is not READY, a steady 'L' when
      // it is locked, and otherwise a steady space. Busy takes precedence over locked. Every
      // branch writes the column-1 blink bit, which keeps the mask in step with the text.
      string sresult = " ";

      if (_mpuSts == null)
        return sresult;

      //準備中には「*」文字データを送信する
      if (_mpuSts.MonitorState != (int)ASMonitorState.READY && _mpuSts.MonitorID > 0)
      {
        sresult = "*";
        Brink1stLine(LCD_MON_BUSY_POS, LCD_MON_BUSY_POS, EBrink.On);
      }
      else if (_mpuSts.MonLockState == true && _mpuSts.MonitorID > 0)
      {
        sresult = "L";
        Brink1stLine(LCD_MON_BUSY_POS, LCD_MON_BUSY_POS, EBrink.Off);
      }
      else
      {
        //正常時には「 」文字データを送信する
        sresult = " ";
        Brink1stLine(LCD_MON_BUSY_POS, LCD_MON_BUSY_POS, EBrink.Off);
      }

      return sresult;
    }

    /// <summary>
    /// カメラビジー表示（１行目右側）
    /// </summary>
    /// <returns> カメラビジー表示データ</returns>
    private string FmtCamBusy()
    {
      // Column 20 shows a blinking '*' while the exclusively selected camera or DVR is not READY,
      // judged by CamConnectState or DVRConnectState respectively. In every other case it returns
      // a space and clears the column-20 blink bit.
      string sresult = " ";

      if (_mpuSts == null)
        return sresult;
      
      // カメラの場合
      if (_mpuSts.CameraID > 0 && _mpuSts.DVRID < 0)
      {
        //準備中には「*」文字データを送信する
        if (_mpuSts.CamConnectState != (int)ASCameraState.READY && _mpuSts.CameraID > 0)
        {
          sresult = "*";
          Brink1stLine(LCD_CAM_BUSY_POS, LCD_CAM_BUSY_POS, EBrink.On);
        }
        else
        {
          //正常時には「 」文字データを送信する
          Brink1stLine(LCD_CAM_BUSY_POS, LCD_CAM_BUSY_POS, EBrink.Off);
        }
      }
      // DVRの場合
      else if (_mpuSts.CameraID < 0 && _mpuSts.DVRID > 0)
      {
        //準備中には「*」文字データを送信する
        if (_mpuSts.DVRConnectState != (int)ASDVRState.READY && _mpuSts.DVRID > 0)
        {
          sresult = "*";
          Brink1stLine(LCD_CAM_BUSY_POS, LCD_CAM_BUSY_POS, EBrink.On);
        }
        else
        {
          //正常時には「 」文字データを送信する
          Brink1stLine(LCD_CAM_BUSY_POS, LCD_CAM_BUSY_POS, EBrink.Off);
        }
      }
      else
      {
        //正常時には「 」文字データを送信する
        Brink1stLine(LCD_CAM_BUSY_POS, LCD_CAM_BUSY_POS, EBrink.Off);
      }
      return sresult;
    }

    /// <summary>
    /// 日時検索表示（Mmm）
    /// </summary>
    /// <returns>データ</returns>
    private string FmtMonth()
    {
      string sresult = " ";
      // Month is 1-based, so it indexes _dispMONTH at Month - 1. The names are fixed English
      // abbreviations whatever the culture.
      sresult = _dispMONTH[_dttmSearch.Month - 1];
      return sresult;
    }

    /// <summary>
    /// 日時検索表示（DD）
    /// </summary>
    /// <returns>データ</returns>
    private string FmtDay()
    {
      string sresult = " ";
      // Day and year use fixed-width digits so that the values stay under the LCD_DTS_ columns the
      // blink mask targets.
      sresult = _dttmSearch.Day.ToString("D2");
      return sresult;
    }

    /// <summary>
    /// 日時検索表示（YYYY）
    /// </summary>
    /// <returns>データ</returns>
    private string FmtYear()
    {
      string sresult = " ";
      sresult = _dttmSearch.Year.ToString("D4");
      return sresult;
    }

    /// <summary>
    /// 日時検索表示（HH）
    /// </summary>
    /// <returns>データ</returns>
    private string FmtHour()
    {
      // Converts to a 12-hour clock: hour 0 shows 12, 12 stays 12 and 13 shows 01. FmtAMPM
      // supplies the half of the day.
      int hour = 0;
      string sresult = " ";
      hour = _dttmSearch.Hour;
      if (hour == 0)
        hour = 12;
      else if (hour > 12)
        hour -= 12;

      sresult = hour.ToString("D2");

      return sresult;
    }

    /// <summary>
    /// 日時検索表示（MM）
    /// </summary>
    /// <returns>データ</returns>
    private string FmtMinute()
    {
      string sresult = " ";
      sresult = _dttmSearch.Minute.ToString("D2");
      return sresult;
    }

    /// <summary>
    /// 日時検索表示（AP）
    /// </summary>
    /// <returns>データ</returns>
    private string FmtAMPM()
    {
      string sresult = " ";
      // Hours 12 to 23 show PM and 0 to 11 show AM, in line with FmtHour and with the AM/PM toggle
      // in DTSearchIncDec.
      if (_dttmSearch.Hour >= 12)
        sresult = _dispAMPM[1];
      else
        sresult = _dispAMPM[0];

      return sresult;
    }

    /// <summary>
    /// カメラメニュー表示（カメラメニューの入力データ or 操作ガイド）
    /// </summary>
    /// <returns> 入力データ or 操作ガイド </returns>
    private string FmtCMenuInputOrGide()
    {
      // Uses the same priority as FmtInputNumber, for the camera menu: a typed number, then guide
      // text, then the current AreaNumber on the area page only. Other pages show a single space.
      string result = " ";

      if (_inputNumber >= 0)    // 数値の入力があればそっち
      {
        result = _inputNumber.ToString();
      }
      else if (!string.IsNullOrEmpty(_str1stLineGide.Trim()))
      {
        result = _str1stLineGide;
      }
      else
      {
        // エリア選択メニューの場合は現在のエリア番号
        if (_dispSubType == (int)ECamMenuType.AreaSel)
        {
          result = _mpuSts.AreaNumber.ToString();
        }
      }
      return result;
    }

    /// <summary>
    /// カメラメニュー表示（番号用）
    /// </summary>
    /// <returns> 番号用 </returns>
    private string FmtCMenuNumber()
    {
      string sresult = " ";
      // The menu number is the ECamMenuType value, so AreaSel shows '007' and DispVersion shows
      // '010'.
      sresult = _dispSubType.ToString("D3");
      return sresult;
    }

    /// <summary>
    /// カメラメニュー表示（OpeIDを表示）
    /// </summary>
    /// <returns> OpeID </returns>
    private string FmtCMenuOpeID()
    {
      string sresult = " ";

      if (_mpuSts == null)
        return sresult;

      // Shows the operator id from the latest status without padding; the {0,-9} field in the
      // template pads it.
      return _mpuSts.OperatorID.ToString();
    }

    /// <summary>
    /// カメラメニュー表示（ControllerIDを表示）
    /// </summary>
    /// <returns> ControllerID </returns>
    private string FmtCMenuContID()
    {
      // MyControllerID must be set by the caller at start-up; until then it prints 0.
      return this.MyControllerID.ToString();
    }

    /// <summary>
    /// カメラメニュー表示（Versionを表示）
    /// </summary>
    /// <returns> Version </returns>
    private string FmtCMenuVer()
    {
      // ASC970Version is assigned by the caller. A null value becomes an empty field in
      // string.Format.
      return this.ASC970Version;
    }

    /// <summary>
    /// 日時検索歩進（＋）
    /// </summary>
    public void DTSearchInc()
    {
      // 日時検索表示以外の場合は抜ける
      if (_dispType != EDispType.DTSearch)
        return;

      // Adds one unit to the field that _dispSubType selects. The jog dial reaches this through
      // ParseJogDial.
      DTSearchIncDec(1);
    }

    /// <summary>
    /// 日時検索歩進（−）
    /// </summary>
    public void DTSearchDec()
    {
      // 日時検索表示以外の場合は抜ける
      if (_dispType != EDispType.DTSearch)
        return;

      DTSearchIncDec(-1);
    }

    /// <summary>
    /// 日時検索抜け
    /// </summary>
    public void DTSearchExit()
    {
      // 日時検索表示以外の場合は抜ける
      if (_dispType != EDispType.DTSearch)
        return;

      // Leaving the search does not clear _dttmSearch, so GetSearchDttm still returns the edited
      // time after the return to Main.
      ChangeMainDisplay();
    }

    /// <summary>
    /// カメラメニュー抜け
    /// </summary>
    public void CamMenuExit()
    {
      // カメラメニュー表示以外の場合は抜ける
      if (_dispType != EDispType.CamMenu)
        return;
      // CheckExitMenu calls this as well as outside callers. Returning to Main also resets the
      // cursor and guide.
      ChangeMainDisplay();
    }

    /// <summary>
    /// 日時検索で指定された日時を返します
    /// </summary>
    /// <returns>
    /// 日時検索結果の日時
    /// </returns>
    public DateTime GetSearchDttm()
    {
      // Only entering the date-time search screen and editing there assign this field; before that
      // it holds DateTime's default value.
      return _dttmSearch;
    }

    /// <summary>
    /// LCD Exit Menu Check.
    /// </summary>
    private void CheckExitMenu()
    {
      // Forces the display back to Main when the device behind the current screen stops being
      // ready. A selected monitor that is not READY ends the date-time search and the camera menus
      // from AutoMode to OSDControl. A selected camera that is not READY ends only AutoMode,
      // BWMode and Patrol. The digital-out, area, id and version pages stay open in both cases.
      if (_mpuSts == null)
        return;

      if (_mpuSts.MonitorState != (int)ASMonitorState.READY && _mpuSts.MonitorID > 0)
      {
        // カメラメニュー表示状態でモニタ準備中の時は 強制キャンセル
        if (_dispType == EDispType.CamMenu)
        {
          switch (_dispSubType)
          {
            case (int)ECamMenuType.AutoMode:
            case (int)ECamMenuType.BWMode:
            case (int)ECamMenuType.Patrol:
            case (int)ECamMenuType.GroupPreset:
            case (int)ECamMenuType.OSDControl:
              this.CamMenuExit();
              break;
            default:
              break;
          }
        }

        // 日時検索効果中でモニタ準備中の時は 強制キャンセル
        switch (_dispType)
        {
          // This runs after the camera menu check. If that check already left for Main, _dispType
          // is no longer DTSearch and this does nothing.
          case EDispType.DTSearch:
            this.DTSearchExit();
            break;
          default:
            break;
        }
      }

      // The subtype alone is not enough here. In date-time search it holds a field index from 0 to
      // 5, which overlaps AutoMode to Patrol, so IsCamMenuDisp is checked before exiting.
      if (_mpuSts.CamConnectState != (int)ASCameraState.READY && _mpuSts.CameraID > 0)
      {
        // カメラメニュー表示状態でカメラ準備中の時は 強制キャンセル
        switch (_dispSubType)
        {
          case (int)ECamMenuType.AutoMode:
          case (int)ECamMenuType.BWMode:
          case (int)ECamMenuType.Patrol:
            if (this.IsCamMenuDisp == true)
              this.CamMenuExit();
            break;
          default:
            break;
        }
      }

    }

    /// <summary>
    /// DVR Playing Statusを評価し、DVRの再生状態を判定し、  IsDvrPlayStatusにセットします。
    /// </summary>
    private void CheckDVRPlayState()
    {
      // IsDvrPlayStatus is recomputed only on a change between snapshots. The triggers are a new
      // monitor (after which nothing else is checked), a new camera, a play-status change on a
      // camera that was and still is nDR, or a play-status change on a DVR present in both
      // snapshots. The DVR check is separate, so one update can recompute twice, with the same
      // result.
      if (_mpuSts == null || _mpuPrevSts == null)
        return;

      // mon-chg  ask for controllable
      // 操作対象を変えたときは、当該操作対象の戻し値を整理。 ＤＶＲチェックする。
      if (_mpuSts.MonitorID != _mpuPrevSts.MonitorID)
      {
        UpdateDVRPlayState();
        return;
      }

      // cam-chg  ask for controllable
      // 操作対象を変えたときは、当該操作対象の戻し値を整理。 ＤＶＲチェックする。
      if (_mpuSts.CameraID != _mpuPrevSts.CameraID)
      {
        UpdateDVRPlayState();
      }
      else if (_mpuSts.CameraID > 0 && _mpuPrevSts.NDRFlag == true && _mpuSts.NDRFlag == true &&
         _mpuPrevSts.DVRPlayStatus != _mpuSts.DVRPlayStatus)
      {
        // カメラがnDR対応でその制御中の場合はＤＶＲ状態を調べる
        UpdateDVRPlayState();
      }
      // DVR-DCM状態反映（DVRが操作対象の場合と、DVRが照会対象の場合）
      if (_mpuPrevSts.DVRID > 0)
      {
        if (_mpuSts.DVRID > 0 && _mpuPrevSts.DVRPlayStatus != _mpuSts.DVRPlayStatus)
          UpdateDVRPlayState();
      }
    }

    /// <summary>
    /// DVR Play Check.
    /// </summary>
    private void UpdateDVRPlayState()
    {
      // from DVR
      if (_mpuSts.DVRID > 0)
      {
        // A positive DVRID decides first: the flag is true only at PLAY_STATE. Otherwise a
        // selected camera counts as playing only if it is nDR and at PLAY_STATE. With neither a
        // DVR nor a camera selected, the flag is left unchanged.
        if (_mpuSts.DVRPlayStatus == (int)ASVcrPlayState.PLAY_STATE)
        {
          this.IsDvrPlayStatus = true;
        }
        else
        {
          this.IsDvrPlayStatus = false;
        }
      }
      // from nDR
      else if (_mpuSts.CameraID > 0)
      {
        if (_mpuSts.NDRFlag == false)
        {
          this.IsDvrPlayStatus = false;
        }
        else if (_mpuSts.DVRPlayStatus == (int)ASVcrPlayState.PLAY_STATE)
        {
          this.IsDvrPlayStatus = true;
        }
        else
        {
          this.IsDvrPlayStatus = false;
        }
      }
    }

    /// <summary>
    /// ジョグ・シャトルからのメッセージを解析し、日時検索に渡す値をインクリメント、デクリメントします
    /// </summary>
    /// <param name="message">「jP.」形式の４バイト固定のメッセージ</param>
    public void ParseJogShuttle(string message)
    {
      // メッセージは先頭からの4バイトが着信してくる
      // １．最初の１バイト（‘j’）は着信ＯＫ
      // ２．２バイト目はジョグ
      // ３．３，４バイト目はシャトル
      // ４．最後の１バイト（‘.’）は着信ＯＫ

      string jogDial;
      // The first character is skipped in every case, and only the length decides which parts
      // follow. Length 2 carries a jog digit, length 3 a two-digit shuttle value, and length 4
      // both; any other length is ignored. Example: 'j1' steps the current field up, and 'j205'
      // steps it down and then moves to the next field.
      string shuttling;

      // jogDial情報とshuttle情報に分割
      switch (message.Length)
      {
        case 2:
          jogDial = message.Substring(1, 1);
          shuttling = string.Empty;
          break;
        case 3:
          jogDial = string.Empty;
          shuttling = message.Substring(1, 2);
          break;
        case 4:
          jogDial = message.Substring(1, 1);
          shuttling = message.Substring(2, 2);
          break;
        default:
          return;
      }
      // jogを解析
      ParseJogDial(jogDial);

      // shuttleを解析
      ParseShuttling(shuttling);
    }

    /// <summary>
    /// ジョグからのメッセージを解析し、日時検索に渡す値をインクリメント、デクリメントします
    /// </summary>
    /// <param name="jogDial">1桁の数字</param>
    private void ParseJogDial(string jogDial)
    {
      // '1' increments and '2' decrements the selected date-time field; other characters and the
      // empty string do nothing. Both calls are ignored unless the date-time search screen is
      // shown.
      if (jogDial.Length == 0)
        return;

      if (jogDial.CompareTo("1") == 0)
      {
        DTSearchInc();
      }
      else if (jogDial.CompareTo("2") == 0)
      {
        DTSearchDec();
      }
    }

    /// <summary>
    /// シャトルからのメッセージを解析し、日時検索の表示を切り替えます
    /// </summary>
    /// <param name="shuttling">2桁の数字</param>
    private void ParseShuttling(string shuttling)
    {
      if (shuttling.Length == 0)
        return;

      // The two characters must parse as a decimal number, or Convert.ToInt32 throws
      // FormatException. 0 means no movement, 11 and above move to the previous field, and 1 to 10
      // move to the next. Example: '03' moves forward and '12' moves back.
      int iShuttle = System.Convert.ToInt32(shuttling, 10);
      if (iShuttle == 0)
      {
        // なにもしない
      }
      else if (iShuttle >= 11)
      {
        this.DTSearchPrev();
      }
      else
      {
        this.DTSearchNext();
      }
    }

    /// <summary>
    /// 日時検索表示を次の編集位置に進める
    /// </summary>
    private void DTSearchNext()
    {
      // 日時検索表示以外の場合は抜ける
      if (_dispType != EDispType.DTSearch)
        return;

      // Cycles through the six fields 0 to 5 (month, day, year, hour, minute, AM/PM), wrapping
      // from AM/PM back to month. The next Lcd2ndLine read moves the blinking to the new field.
      if (_dispSubType < 5)
      {
        _dispSubType += 1;
      }
      else
      {
        _dispSubType = 0;
      }
    }

    /// <summary>
    /// 日時検索表示を前の編集位置に戻す
    /// </summary>
    private void DTSearchPrev()
    {
      // 日時検索表示以外の場合は抜ける
      if (_dispType != EDispType.DTSearch)
        return;

      // Cycles in the reverse direction, wrapping from month back to AM/PM.
      if (_dispSubType > 0)
      {
        _dispSubType -= 1;
      }
      else
      {
        _dispSubType = 5;
      }
    }

    /// <summary>
    /// 日時検索表示の編集位置を増減させる
    /// </summary>
    /// <param name="addsubval">増減値（＋／−）</param>
    private void DTSearchIncDec(int addsubval)
    {
      // Uses DateTime arithmetic, so changes carry over into other fields. Adding an hour at 23
      // moves to the next day, and adding a month to the 31st lands on the last day of a shorter
      // month. Year steps clamp a leap day the same way.
      switch (_dispSubType)
      {
        case 0:
          _dttmSearch = _dttmSearch.AddMonths(addsubval);
          break;
        case 1: // Day
          _dttmSearch = _dttmSearch.AddDays(addsubval);
          break;
        case 2: // Year
          _dttmSearch = _dttmSearch.AddYears(addsubval);
          break;
        case 3: // Hour
          _dttmSearch = _dttmSearch.AddHours(addsubval);
          break;
        case 4: // min
          _dttmSearch = _dttmSearch.AddMinutes(addsubval);
          break;
        case 5: // AP
          // AM/PM toggles by exactly 12 hours within the same day: 9 becomes 21 and 21 becomes 9,
          // so the date never changes.
          if (_dttmSearch.Hour >= 0 && _dttmSearch.Hour <= 11)
            _dttmSearch = _dttmSearch.AddHours(12);
          else
            _dttmSearch = _dttmSearch.AddHours(-12);
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// カメラメニュー表示を次のメニューに進める
    /// </summary>
    /// <returns>操作パネル側にキー操作フィードバックを抑止したい場合は false を返します</returns>
    public bool CamMenuNext()
    {
      // In the camera menu, this steps to the next page and then runs CheckExitMenu again, which
      // closes the menu at once if the new page needs a device that is not ready. On the main
      // screen it opens the menu only when a monitor and a camera are both selected and READY and
      // no sequence is running. Otherwise it returns false so the panel can suppress key feedback.
      // On other screens it does nothing and returns true.
      if (_dispType == EDispType.CamMenu)
      {
        //次のメニュー
        this.CamMenuIncDec(1);
        this.CheckExitMenu();
      }
      else if (_dispType == EDispType.Main)
      {
        // ローカルトゥアー／グローバルトゥアー実行中はカメラメニュー表示はさせない
        if (_mpuSts == null)
          return false;

        // モニタ＋カメラＩｄ選択中で、準備中以外の時の制御なので・・・
        if (_mpuSts.MonitorID > 0 && _mpuSts.CameraID > 0)
        {
          if (_mpuSts.MonitorState == (int)ASMonitorState.READY && _mpuSts.CamConnectState == (int)ASCameraState.READY)
          {
            // CurTourType is negative only when neither the local tour nor the group sequence is
            // running.
            if (this.CurTourType < 0)
              this.ChangeCamMenuDisplay();
            else
              return false;
          }
          else
          {
            return false;
          }
        }
        else         // モニタからデータが未取得部分（正常な状態では起こりえないのだけど・・・念のため）
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// カメラメニュー表示を前のメニューに戻す
    /// </summary>
    /// <returns>操作パネル側にキー操作フィードバックを抑止したい場合は false を返します</returns>
    public bool CamMenuPrev()
    {
      // カメラメニュー表示以外の場合は抜ける
      if (_dispType != EDispType.CamMenu)
        return false;
      // Works like the menu branch of CamMenuNext, but backwards. It never opens the menu, and it
      // returns false outside the menu.
      this.CamMenuIncDec(-1);
      this.CheckExitMenu();
      return true;
    }

    /// <summary>
    /// カメラメニュー表示のメニュー選択を増減させる
    /// </summary>
    /// <param name="addsubval">増減値（＋／−）</param>
    private void CamMenuIncDec(int addsubval)
    {
      // 終端カウントアップ、カウントダウンチェック
      if (addsubval > 0)
      {
        // Moves by one whatever the size of addsubval, then wraps within ECamMenuType's range of 1
        // to 10. Past DispVersion it goes to AutoMode, and before AutoMode it goes to DispVersion.
        this._dispSubType++;
      }
      else
      {
        this._dispSubType--;
      }
      // カメラメニューは必ず最後までいくように強制しておく
      if (this._dispSubType <= 0)
      {
        this._dispSubType = 10;
      }
      else
      {
        if (this._dispSubType > 10)
          this._dispSubType = 1;
      }
    }


    /// <summary>
    /// 機能受け付けファンクションキーコードをASC970指定の機能キーに変換
    /// </summary>
    /// <param name="fnKey">F1/F2/F3/F4キーの Cu950Function</param>
    /// <returns>変換後の Cu950Function</returns>
    public Cu950Function ConvertFnKeyToFunc(Cu950Function fnKey)
    {
      // Outside the camera menu, every key maps to Nop. Inside it, F1 to F4 map to the choices
      // printed on the page's second line. Pages with fewer choices return Nop for the remaining
      // keys, and the operator id, controller id and version pages return Nop for all four.
      Cu950Function result = Cu950Function.Nop;             // とりあえず条件がない場合はＮＯＰ

      if (_dispType == EDispType.CamMenu)
      {
        switch (_dispSubType)
        {
          case (int)ECamMenuType.AutoMode:                  // Auto Mode
            switch (fnKey)
            {
              case Cu950Function.F1Key:
                result = Cu950Function.AutoModeSeq;
                break;
              case Cu950Function.F2Key:
                result = Cu950Function.AutoModeSort;
                break;
              case Cu950Function.F3Key:
                result = Cu950Function.AutoModeAutoPan;
                break;
              case Cu950Function.F4Key:
                result = Cu950Function.AutoModePatrol;
                break;
              default:
                break;
            }
            break;
          case (int)ECamMenuType.BWMode:                    // B/W Mode
            switch (fnKey)
            {
              case Cu950Function.F1Key:
                result = Cu950Function.BWModeOn;
                break;
              case Cu950Function.F2Key:
                result = Cu950Function.BWModeOff;
                break;
              case Cu950Function.F3Key:
                result = Cu950Function.BWModeAuto1;
                break;
              case Cu950Function.F4Key:
                result = Cu950Function.BWModeAuto2;
                break;
              default:
                break;
            }
            break;
          case (int)ECamMenuType.Patrol:                    // Patrol
            switch (fnKey)
            {
              case Cu950Function.F1Key:
                result = Cu950Function.PatrolLearnStart;
                break;
              case Cu950Function.F2Key:
                result = Cu950Function.PatrolLearnStop;
                break;

              default:
                break;
            }
            break;
          case (int)ECamMenuType.GroupPreset:               // Group preset
            switch (fnKey)
            {
              case Cu950Function.F1Key:
                result = Cu950Function.GroupPreset;
                break;

              default:
                break;
            }
            break;
          case (int)ECamMenuType.OSDControl:                // OSD Control
            switch (fnKey)
            {
              case Cu950Function.F1Key:
                result = Cu950Function.OSDTimeDateON;
                // The OSD keys toggle. With a status present, F1 sends the OFF command when
                // date/time OSD is already on, and ON otherwise; F2, F3 and F4 do the same for
                // camera, general and monitor OSD. Without a status, the ON command is sent.
                if (_mpuSts != null)
                {
                  if (_mpuSts.OSDDateTime == true)
                    result = Cu950Function.OSDTimeDateOFF;
                }
                break;
              case Cu950Function.F2Key:
                result = Cu950Function.OSDCamON;
                if (_mpuSts != null)
                {
                  if (_mpuSts.OSDCamera == true)
                    result = Cu950Function.OSDCamOFF;
                }
                break;
              case Cu950Function.F3Key:
                result = Cu950Function.OSDGenON;
                if (_mpuSts != null)
                {
                  if (_mpuSts.OSDGeneral == true)
                    result = Cu950Function.OSDGenOFF;
                }
                break;
              case Cu950Function.F4Key:
                result = Cu950Function.OSDMonON;
                if (_mpuSts != null)
                {
                  if (_mpuSts.OSDMonitor == true)
                    result = Cu950Function.OSDMonOFF;
                }
                break;
              default:
                break;
            }
            break;
          case (int)ECamMenuType.DigitalOut:                // Digital output
            switch (fnKey)
            {
              case Cu950Function.F1Key:
                result = Cu950Function.DigiOut;
                break;

              default:
                break;
            }
            break;
          case (int)ECamMenuType.AreaSel:                   // エリア選択
            // Area select uses F1 only; the area number itself is typed, and GetCountDigitDisplay
            // gives it a bound of 100.
            if (fnKey == Cu950Function.F1Key)
              result = Cu950Function.AreaSelect;
            break;
        }
      }
      return result;
    }

    /// <summary>
    /// 機能受け付けセットキーコードをASC970指定の機能キーに変換
    /// </summary>
    /// <returns>変換後の Cu950Function</returns>
    public Cu950Function ConvertSetKeyToFunc()
    {
      // The Set key acts only on the pages that take a typed number (GroupPreset, DigitalOut and
      // AreaSel), and it sends the same function as their F1 key. Every other page and screen
      // gives Nop.
      Cu950Function result = Cu950Function.Nop;             // とりあえず条件がない場合はＮＯＰ

      if (_dispType == EDispType.CamMenu)
      {
        switch (_dispSubType)
        {
          case (int)ECamMenuType.AutoMode:                  // Auto Mode
          case (int)ECamMenuType.BWMode:                    // B/W Mode
          case (int)ECamMenuType.Patrol:                    // Patrol
          case (int)ECamMenuType.OperatorID:				        // Operator ID Display
          case (int)ECamMenuType.ControllerID:				      // Controller ID Display
          case (int)ECamMenuType.DispVersion:				        // Version Display
            break;
          case (int)ECamMenuType.GroupPreset:               // Group preset
            result = Cu950Function.GroupPreset;
            break;
          case (int)ECamMenuType.DigitalOut:                // Digital output
            result = Cu950Function.DigiOut;
            break;
          case (int)ECamMenuType.AreaSel:                   // エリア選択
            result = Cu950Function.AreaSelect;
            break;
        }
      }

      return result;
    }
  }
}
