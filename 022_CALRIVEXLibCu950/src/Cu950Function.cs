/*
 * Lists the control functions the surveillance application can be asked to perform. They run from
 * lens, pan/tilt, AUX, wiper and preset controls through playback, recording, sequence, alarm,
 * screen-layout, dome-menu and OSD commands, then the MPU error codes (NoError, StatusNotFree,
 * StatusNotMenu) that the driver queues as Cu950MpuError.ErrorCode. No member has an explicit
 * value, so each takes the int of its position: FocusAuto is 0, FocusNear 1, and so on. Inserting,
 * removing or reordering a member therefore renumbers every later one, which matters wherever a
 * value is stored, compared or sent as a number. The #region blocks only group members in the
 * source and do not affect values. An uninitialised field of this type reads as FocusAuto, and
 * members that share the same doc text, such as the Alarm* and OSD* groups, are still distinct
 * values told apart only by name.
 */
namespace CALRIVEX.Lib.Cu950
{
    /// <summary>
    /// Cu950ファンクション
    /// </summary>
    public enum Cu950Function
    {
        #region 基本機能
        /// <summary>
        /// フォーカス オート
        /// </summary>
        FocusAuto,
        /// <summary>
        /// フォーカス NEAR
        /// </summary>
        FocusNear,
        /// <summary>
        /// フォーカス FAR
        /// </summary>
        FocusFar,
        /// <summary>
        /// アイリス OPEN
        /// </summary>
        IrisOpen,
        /// <summary>
        /// アイリス CLOSE
        /// </summary>
        IrisClose,
        /// <summary>
        /// オートパン/チルト ON
        /// </summary>
        AutoOn,
        /// <summary>
        /// オートパン/チルト OFF
        /// </summary>
        AutoOff,
        /// <summary>
        /// AUX1 ON
        /// </summary>
        Aux1On,
        /// <summary>
        /// AUX1 OFF
        /// </summary>
        Aux1Off,
        /// <summary>
        /// AUX2 ON
        /// </summary>
        Aux2On,
        /// <summary>
        /// AUX2 OFF
        /// </summary>
        Aux2Off,
        /// <summary>
        /// WIPER
        /// </summary>
        Wiper,
        /// <summary>
        /// ディフォッガ ON
        /// </summary>
        DefOn,
        /// <summary>
        /// ディフォッガ OFF
        /// </summary>
        DefOff,
        /// <summary>
        /// プリセットコール
        /// </summary>
        PresetCall,
        /// <summary>
        /// プリセット設定
        /// </summary>
        PresetSetting,
        #endregion

        #region リモート操作
        /// <summary>
        /// STOP
        /// </summary>
        Stop,
        /// <summary>
        /// PLAY
        /// </summary>
        Play,
        /// <summary>
        /// 逆再生
        /// </summary>
        BackPlay,
        /// <summary>
        /// PAUSE
        /// </summary>
        Pause,
        /// <summary>
        /// 先頭記録画像へ
        /// </summary>
        GotoLast,
        /// <summary>
        /// 順方向へ10枚スキップ
        /// </summary>
        Jump,
        /// <summary>
        /// 逆方向へ10枚スキップ 
        /// </summary>
        BackJump,
        /// <summary>
        /// 順方向1枚
        /// </summary>
        NextImage,
        /// <summary>
        /// 逆方向1枚
        /// </summary>
        PreviousImage,
        /// <summary>
        /// SKIP
        /// </summary>
        Skip,
        /// <summary>
        /// backSkip
        /// </summary>
        BackSkip,
        /// <summary>
        /// 速度:順方向 *2
        /// </summary>
        Foward1,
        /// <summary>
        /// 速度:順方向 *4
        /// </summary>
        Foward2,
        /// <summary>
        /// 速度:順方向 *8
        /// </summary>
        Foward3,
        /// <summary>
        /// 速度:順方向 *16
        /// </summary>
        Foward4,
        /// <summary>
        /// 速度:順方向 *32
        /// </summary>
        Foward5,
        /// <summary>
        /// 速度:順方向 *64
        /// </summary>
        Foward6,
        /// <summary>
        /// 速度:順方向 *128
        /// </summary>
        Foward7,
        /// <summary>
        /// 速度:逆方向 *2
        /// </summary>
        Rewind1,
        /// <summary>
        /// 速度:逆方向 *4
        /// </summary>
        Rewind2,
        /// <summary>
        /// 速度:逆方向 *8
        /// </summary>
        Rewind3,
        /// <summary>
        /// 速度:逆方向 *16
        /// </summary>
        Rewind4,
        /// <summary>
        /// 速度:逆方向 *32
        /// </summary>
        Rewind5,
        /// <summary>
        /// 速度:逆方向 *64
        /// </summary>
        Rewind6,
        /// <summary>
        /// 速度:逆方向 *128
        /// </summary>
        Rewind7,
        /// <summary>
        /// 録画を開始
        /// </summary>
        StartRecording,
        /// <summary>
        /// 録画を停止
        /// </summary>
        StopRecording,
        /// <summary>
        /// シーケンス開始
        /// </summary>
        StartSequence,
        /// <summary>
        /// シーケンス停止
        /// </summary>
        StopSequence,
        /// <summary>
        /// シーケンス終了
        /// </summary>
        EndSequence,
        /// <summary>
        /// グループシーケンス開始
        /// </summary>
        StartGroupSequence,
        /// <summary>
        /// シーケンス再開 
        /// </summary>
        ReStartSequence,
        /// <summary>
        /// シーケンスステップ変更:上
        /// </summary>
        IncSeqStep,
        /// <summary>
        /// シーケンスステップ変更:下
        /// </summary>
        DecSeqStep,
        /// <summary>
        /// HDについての報告
        /// </summary>
        AlarmLive,
        /// <summary>
        /// HDについての報告
        /// </summary>
        AlarmPlay,
        /// <summary>
        /// HDについての報告
        /// </summary>
        AlarmReset,
        /// <summary>
        /// HDについての報告
        /// </summary>
        AlarmAllArm,
        /// <summary>
        /// HDについての報告
        /// </summary>
        AlarmAllDisarm,
        /// <summary>
        /// HDについての報告 
        /// </summary>
        AlarmAllReset,
        /// <summary>
        /// HDについての報告  
        /// </summary>
        AlarmArm,
        /// <summary>
        /// HDについての報告
        /// </summary>
        AlarmDisarm,
        /// <summary>
        /// 終了(ESC)
        /// </summary>
        Esc,
        /// <summary>
        /// 決定(ENTER)
        /// </summary>
        Enter,
        /// <summary>
        /// 拡張DVRを開始
        /// </summary>
        StartDVR,
        /// <summary>
        /// ready
        /// </summary>
        StartCamera,
        /// <summary>
        /// マルチスクリーンに切換
        /// </summary>
        DisplayMultiScreen,
        /// <summary>
        /// 1画面に切換
        /// </summary>
        Display1Screen,
        /// <summary>
        /// 4画面に切換
        /// </summary>
        Display4Screen,
        /// <summary>
        /// 9画面に切換
        /// </summary>
        Display9Screen,
        /// <summary>
        /// 16画面に切換
        /// </summary>
        Display16Screen,
        /// <summary>
        /// メニューNEXT
        /// </summary>
        MenuNext,
        /// <summary>
        /// メニューPREV
        /// </summary>
        MenuPrev,
        /// <summary>
        /// 画面終了
        /// </summary>
        ExitKey,
        /// <summary>
        /// OSDALL ON 
        /// </summary>
        OSDAllOn,
        /// <summary>
        /// OSDALL OFF
        /// </summary>
        OSDAllOff,
        /// <summary>
        /// DVR1つの画像で選択していたとき、ALL画面選択
        /// DVR2つの画像で選択していたとき、右画面のみ表示
        /// </summary>
        Layout,
        /// <summary>
        /// 拡張DVRオーディオオン
        /// </summary>
        AudioOn,
        /// <summary>
        /// 拡張DVRオーディオオフ
        /// </summary>
        AudioOff,
        /// <summary>
        /// 電子式ズーム
        /// </summary>
        EleZoom,
        /// <summary>
        /// Search and DateTimeSearch have no description. Like their neighbours, they take the next
        /// positional values after EleZoom.
        /// </summary>
        Search,
        /// <summary>
        /// Moving or removing either of these two members would shift the values of every member
        /// from MonLockOn down to AreaSelect.
        /// </summary>
        DateTimeSearch,
        /// <summary>
        /// モニタロックオン WALL画面のみ 
        /// </summary>
        MonLockOn,
        /// <summary>
        /// モニタロックオフ WALL画面のみ
        /// </summary>
        MonLockOff,
        /// <summary>  
        /// ドームメニュー  
        /// </summary>
        F1Key,
        /// <summary>
        /// ドームメニューF2
        /// </summary>
        F2Key,
        /// <summary>
        /// Dドームメニュー3
        /// </summary>
        F3Key,
        /// <summary>
        /// Dドームメニュー4
        /// </summary>
        F4Key,
        /// <summary>
        /// Dドームメニュー5
        /// </summary>
        Nop,
        /// <summary>
        /// オートモード：シーケンス
        /// </summary>
        AutoModeSeq,
        /// <summary>
        /// オートモード：ソート
        /// </summary>
        AutoModeSort,
        /// <summary>
        /// オートモード：オートパン
        /// </summary>
        AutoModeAutoPan,
        /// <summary>
        /// オートモード：パトロール
        /// </summary>
        AutoModePatrol,
        /// <summary>
        /// BWモード：オン
        /// </summary>
        BWModeOn,
        /// <summary>
        /// BWモード：オフ
        /// </summary>
        BWModeOff,
        /// <summary>
        /// BWモード：オート１
        /// </summary>
        BWModeAuto1,
        /// <summary>
        /// BWモード：オート２
        /// </summary>
        BWModeAuto2,
        /// <summary>
        /// パトロール学習開始
        /// </summary>
        PatrolLearnStart,
        /// <summary>
        /// パトロール学習停止
        /// </summary>
        PatrolLearnStop,
        /// <summary>
        /// グループプリセット動作開始
        /// </summary>
        GroupPreset,
        /// <summary>
        /// OSD 設定項目への変更 
        /// </summary>
        OSDTimeDateON,
        /// <summary>
        /// OSD 設定項目への変更
        /// </summary>
        OSDTimeDateOFF,
        /// <summary>
        /// OSD 設定項目への変更
        /// </summary>
        OSDCamON,
        /// <summary>
        /// OSD 設定項目への変更
        /// </summary>
        OSDCamOFF,
        /// <summary>
        /// OSD 設定項目への変更
        /// </summary>
        OSDGenON,
        /// <summary>
        /// OSD 設定項目への変更
        /// </summary>
        OSDGenOFF,
        /// <summary>
        /// OSD 設定項目への変更
        /// </summary>
        OSDMonON,
        /// <summary>
        /// OSD 設定項目への変更
        /// </summary>
        OSDMonOFF,
        /// <summary>
        /// DIGONトグル
        /// </summary>
        DigiOut,
        /// <summary>
        /// エリア選択
        /// </summary>
        AreaSelect,
        #endregion

        #region MPUエラーコード (Cu950MpuError.ErrorCode)
        /// <summary>
        /// エラーなし
        /// </summary>
        NoError,
        /// <summary>
        /// 現在の画面・状態では使用できないキー
        /// </summary>
        StatusNotFree,
        /// <summary>
        /// カメラメニューを表示できない
        /// </summary>
        StatusNotMenu
        #endregion

    }
}
