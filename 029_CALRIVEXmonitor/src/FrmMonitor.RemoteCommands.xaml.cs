/*
 * Handles the events delivered to this monitor window and, for many of them, sends a reply back
 * through mc. opeMyProcRecved switches on each received event's function number. It applies
 * startup settings to the views and the CGI decoder, reacts to selection, synchronized-playback,
 * health, camera-ID, zoom, capture and cropping messages, and marshals UI work onto the window's
 * Dispatcher when called from another thread. Playback-time requests are answered with
 * opeInstantSendTime, which uses opeGetViewNumOnSyncPlay to pick the reporting view and
 * opeGetPlayTimeInView to parse the time a view shows. A finish notification only starts
 * processTimer; its tick stops the other timers, closes owned message dialogs and shuts the
 * application down.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Threading;

using CALRIVEX.Lib.RemoteTransObject;
using CALRIVEX.Lib.XML;
using CALRIVEX.Lib.OperationLog;
using CALRIVEX.Lib.WriteLog;
using CALRIVEX.monitor.ImageWindow;
using CALRIVEX.Lib.Common;

namespace CALRIVEX.monitor
{
    /// <summary>
    /// Interaction logic for FrmMonitor.xaml
    /// </summary>
    public partial class FrmMonitor : System.Windows.Window
    {
        /// <summary>
        /// Entry point for every event delivered to this window. The whole body runs inside one try
        /// block, so an exception in any case stops the rest of that case, is logged at ERROR level
        /// and is not rethrown. Work that touches WPF elements goes through Dispatcher.Invoke when
        /// CheckAccess reports a foreign thread. Plain field and property assignments run on the
        /// caller's thread.
        /// </summary>
        private void opeMyProcRecved(EventObj eventMsg)
        {
            try
            {
                // Events whose EventNo is not EVENT_RECV skip the switch entirely and only have
                // their local reference cleared at the end.
                if (eventMsg.EventNo == EventObj.EVENT_RECV)
                {
                    //ここから先はイベント受信時の処理
                    if (eventMsg.FunctionNo != EventObj.FNC_TIME_INFORMATION_REQUEST_NOTIFICATION)
                    {
                        // Time information requests are left out of this debug trace; every other
                        // function number is logged together with its value.
                        OutputLog.OutputLog("[CALL]ms_MyProcRecved", LogLevel.DEBUG);
                        OutputLog.OutputLog("FunctionNo:" + eventMsg.FunctionNo, LogLevel.DEBUG);
                    }
                    // Each case reads only the payload members it needs and checks them itself. A
                    // function number with no matching case passes through without effect.
                    switch (eventMsg.FunctionNo)
                    {
                        // [出力:戻り値][処理No=000] 起動
                        case EventObj.FNC_STARTUP_RESPONSE:
                            // The startup response is applied only when StartNotice is present;
                            // without it none of the settings below are applied, even those
                            // carried in other members of the event.
                            if (eventMsg.StartNotice != null)
                            {
                                //接続画面利用フラグセット
                                flgUseMonToCon = true;

                                //MultiCast自動開始フラグ設定
                                if (eventMsg.MultiCastAutoStart != null)
                                {
                                    // The auto-start flag is copied to every view, whereas the
                                    // audio settings below go to the first view only.
                                    for (int index = 0; index < UserViewCtrls.Count; index++)
                                    {
                                        UserViewCtrls[index].m_MultiCastAutoStart = eventMsg.MultiCastAutoStart;
                                    }
                                }

                                //音声受信設定
                                if (eventMsg.AudioRecep != null)
                                {
                                    // Only UserViewCtrls[0] receives the audio receive and
                                    // transmit settings, so at least one view must exist by the
                                    // time startup arrives.
                                    UserViewCtrls[0].AudioRecep = eventMsg.AudioRecep;
                                }

                                //音声送信設定
                                if (eventMsg.AudioTrans != null)
                                {
                                    UserViewCtrls[0].AudioTrans = eventMsg.AudioTrans;
                                }

                                //プライバシーマスク情報
                                if (eventMsg.PrivacyMask.Count > 0)
                                {
                                    // Every view is given the mask information from the event. It
                                    // is applied only when the event carries at least one entry,
                                    // so an empty list leaves the views untouched.
                                    foreach (UserView viewImage in UserViewCtrls)
                                    {
                                        viewImage.PrivacyMaskInView = eventMsg.PrivacyMask;
                                    }
                                }

                                //DGZ情報（画像用IP補正）
                                if (eventMsg.IproForDragzoom != null)
                                {
                                    // Applied to every view only when the event carries drag-zoom
                                    // information; otherwise the views keep what they had.
                                    foreach (UserView viewImage in UserViewCtrls)
                                    {
                                        viewImage.IproForDragzoom = eventMsg.IproForDragzoom;
                                    }
                                }

                                //CGIコール起動
                                CgiDecoeder.CGIServerPortNum = eventMsg.StartNotice.PortNo;
                                CgiDecoeder.CGIServerLocalIPA = eventMsg.StartNotice.LocalIPAddress;
                                CgiDecoeder.CGIServerIPAddress = eventMsg.StartNotice.ASC970ServerIPAddress;
                                // CGIServerStart runs only after the port, local address and
                                // server address above have been assigned from StartNotice. Moving
                                // it earlier would start the server with whatever values the
                                // decoder held before.
                                CgiDecoeder.CGIServerStart();
                                UserID = eventMsg.StartNotice.UserID;

                                // 2016.05 クロップ監視
                                this._isFace = (eventMsg.IsFace && eventMsg.IsFaceSearch);
                                // _isFace needs both IsFace and IsFaceSearch; when it is false,
                                // neither the face detection initialisation nor IsFaceKnowWho is
                                // applied.
                                if (this._isFace)
                                {
                                    // Runs directly when already on the UI thread, otherwise
                                    // synchronously through Invoke, so this handler waits for the
                                    // initialisation before it continues.
                                    if (this.Dispatcher.CheckAccess())
                                    {
                                        FaceDetectInitialize(eventMsg.IsFaceReg);
                                        UserViewCtrls[0].IsFaceKnowWho = eventMsg.IsFaceKnowWho;  //顔認識ライセンスON/OFF
                                    }
                                    else
                                    {
                                        this.Dispatcher.Invoke((Action)(() =>
                                        {
                                            FaceDetectInitialize(eventMsg.IsFaceReg);
                                            UserViewCtrls[0].IsFaceKnowWho = eventMsg.IsFaceKnowWho;  //顔認識ライセンスON/OFF
                                        }));
                                    }
                                }

                                // 2016.06 魚眼カメラ補正拡張
                                this._isFisheye = eventMsg.IsFisheyeCamera;
                                // Fisheye initialisation runs only when the camera flag is set, so
                                // FisheyeInitialize always receives true from this call site.
                                if ( this._isFisheye )
                                {
                                    if ( this.Dispatcher.CheckAccess( ) )
                                    {
                                        FisheyeInitialize( eventMsg.IsFisheyeCamera );
                                    }
                                    else
                                    {
                                        this.Dispatcher.Invoke( (Action)( ( ) =>
                                        {
                                            FisheyeInitialize( eventMsg.IsFisheyeCamera );
                                        } ) );
                                    }
                                }


                                // 2017.07 視認性向上機能ライセンスが有効
                                this._isVisibilityEnhancementLicense = eventMsg.IsVisibilityEnhancementLicense;

                                // 2017.12 視認性向上機能権限が有効
                                this._isVisibilityEnhancementAuthority = eventMsg.IsVisibilityEnhancementAuthority;
                                // Either the license flag or the authority flag is enough to
                                // initialise. Both are stored in fields first, and the UI-thread
                                // lambda reads those same fields.
                                if (this._isVisibilityEnhancementLicense || this._isVisibilityEnhancementAuthority)
                                {
                                    if (this.Dispatcher.CheckAccess())
                                    {
                                        VisibilityEnhancementInitialize(this._isVisibilityEnhancementLicense, this._isVisibilityEnhancementAuthority);
                                    }
                                    else
                                    {
                                        this.Dispatcher.Invoke((Action)(() =>
                                        {
                                            VisibilityEnhancementInitialize(this._isVisibilityEnhancementLicense, this._isVisibilityEnhancementAuthority);
                                        }));
                                    }
                                }

                                // クロップ監視情報
                                if (eventMsg.CroppingInfos != null)
                                {
                                    // クロップ監視情報更新
                                    this.CroppingInfos = eventMsg.CroppingInfos;
                                }

                                // クロップ監視情報,パン/チルト共通設定情報
                                if (eventMsg.CroppingCommonInfo != null)
                                {
                                    // クロップ監視情報,パン/チルト共通設定情報更新
                                    this.CroppingCommonInfo = eventMsg.CroppingCommonInfo;
                                }

                                // Operation-log setup has its own empty catch, so a missing or
                                // malformed OperationLogParam cannot abort the rest of startup
                                // handling. Quotes are stripped and the text is split on commas,
                                // and Init runs only for exactly five fields. For example, five
                                // quoted values separated by commas become five unquoted strings.
                                // Four or six fields skip Init but still let the folder path be
                                // set.
                                try
                                {
                                // ログパラメータ設定
                                string paramStr = eventMsg.OperationLogParam.Replace("\"", string.Empty);
                                string[] param = paramStr.Split(',');
                                if(5 == param.Length)
                                {
                                    clsMonOpeLog.Init(param[0], param[1], param[2], param[3], param[4]);
                                }

                                if (!String.IsNullOrEmpty(eventMsg.OpeLogFolderPath))
                                {
                                    clsMonOpeLog.SetOpeLogFolderPath(eventMsg.OpeLogFolderPath);
                                }
                                }
                                catch { }

                                // Each view receives the event's ASR500CamID through
                                // updateASR500CamID, and the window keeps the result of Copy() in
                                // ASR500CamID for window positioning. The same steps are repeated
                                // in the camera-ID change response further down.
                                if (null != eventMsg.ASR500CamID)
                                {
                                    // ビューにセット
                                    for (int chNo = 0; chNo < UserViewCtrls.Count; chNo++)
                                    {
                                        UserViewCtrls[chNo].updateASR500CamID(eventMsg.ASR500CamID);
                                    }

                                    // ウィンドウポジション用にセット
                                    if (null != ASR500CamID)
                                    {
                                        // 初回のみ
                                        ASR500CamID = null;
                                    }
                                    ASR500CamID = eventMsg.ASR500CamID.Copy();
                                }

                                // Unlike ASR500CamID, VISVRCamID is not passed to the views; only
                                // the window's own field is replaced.
                                if (null != eventMsg.VISVRCamID)
                                {
                                    // ウィンドウポジション用にセット
                                    if (null != VISVRCamID)
                                    {
                                        // 初回のみ
                                        VISVRCamID = null;
                                    }
                                    VISVRCamID = eventMsg.VISVRCamID.Copy();
                                }


                                // IDリストセット
                                if (eventMsg.ImageInfoList != null && 0 < eventMsg.ImageInfoList.Count)
                                {
                                    // ビューにセット
                                    foreach (UserView viewImage in UserViewCtrls)
                                    {
                                        viewImage.ImageInfoList = eventMsg.ImageInfoList;
                                    }
                                    this.ImageInfoList = eventMsg.ImageInfoList;
                                }

                                // 魚眼補正対応機種リスト
                                if (eventMsg.FisheyeSupportModelList != null && 0 < eventMsg.FisheyeSupportModelList.Count)
                                {
                                    // ビューにセット
                                    foreach (UserView viewImage in UserViewCtrls)
                                    {
                                        viewImage.FisheyeSupportModel = eventMsg.FisheyeSupportModelList;
                                    }
                                }

                                // Division handling maps the ID to a DIV value, shows that layout,
                                // and records the ID and pattern as strings in the CGI decoder's
                                // MonDivInfo. Chg_DispPattern is applied only for DIV_1 through
                                // DIV_4. The layout, fisheye and setup refresh calls then run in
                                // that order after the pattern is set.
                                if (eventMsg.MonDivNotice != null)
                                {
                                    DIV mDIV = chgDIVID(eventMsg.MonDivNotice.MonitorDivID);
                                    Div_Show(mDIV, eventMsg.MonDivNotice.MonitorDispPattern);
                                    CgiDecoeder.MonDivInfo.SCREEN = eventMsg.MonDivNotice.MonitorDivID.ToString();
                                    if (mDIV == DIV.DIV_1 || mDIV == DIV.DIV_2 || mDIV == DIV.DIV_3 || mDIV == DIV.DIV_4)
                                    {
                                        Chg_DispPattern(eventMsg.MonDivNotice.MonitorDispPattern.ToString(),true);
                                    }
                                    CgiDecoeder.MonDivInfo.PATTERN = eventMsg.MonDivNotice.MonitorDispPattern.ToString();
                                    CallUpdateLayout();
                                    DivChangeFisheye();
                                    DivChangedSetup();

                                    //接続画面へ自分のウィンドウ番号を通知
                                    EventObj Send = new EventObj();
                                    // Once the division is applied, the window reports its
                                    // MonitorWindowNumber back through mc; when mc is null nothing
                                    // is sent.
                                    Send.FunctionNo = EventObj.FNC_MONITOR_NO_INFORMATION;
                                    if (mc != null)
                                    {
                                        Send.MonitorWindowNumber = MonitorWindowNumber;
                                        mc.sendmessage(Send);
                                    }
                                    Send = null;
                                }
                            }
                            break;
                        // [入力:通知]処理No=001] プロセス終了
                        case EventObj.FNC_FINISH_NOTIFICATION:
                            // Finishing only clears the flag and starts processTimer; the shutdown
                            // itself happens later in processTimer_Tick. If processTimer is null,
                            // the notification has no further effect.
                            flgUseMonToCon = false;
                            if (processTimer != null)
                            {
                                processTimer.Start();
                            }
                            break;
                        // [出力:戻り値][処理No=004] レジストリ名称リフレクト
                        case EventObj.FNC_REFLECTION_OF_CHANGE_REGISTRY_NAME_RESPONSE:
                            // A single RegistryName takes priority. The list is consulted only
                            // when the name is null or empty, and a missing or empty list does
                            // nothing.
                            if (!String.IsNullOrEmpty(eventMsg.RegistryName))
                            {
                                opeReflectChgRegist(eventMsg.RegistryName);
                            }
                            else
                            {
                                //list指定
                                if ((eventMsg.RegistryNameList != null) && (0 < eventMsg.RegistryNameList.Count))
                                {
                                    opeRegistryChgPerf(eventMsg.RegistryNameList);
                                }
                            }
                            break;
                        // [出力:戻り値][処理No=006] 起動画面切り替え
                        case EventObj.FNC_CHANGE_TO_START_SCREEN_RESPONSE:
                            // chgFormSize always runs on the UI thread, either directly or through
                            // a blocking Invoke.
                            if (this.Dispatcher.CheckAccess())
                            {
                                chgFormSize();
                            }
                            else
                            {
                                this.Dispatcher.Invoke((Action)(() => { 
                                    chgFormSize(); 
                                }));
                            }
                            break;
                        // [入力:通知]処理No=007] 収録選択通知
                        case EventObj.FNC_REC_SELECT_NOTIFICATION:
                            if (eventMsg.MonSelectNotice != null)
                            {
                                // Only the window whose MonitorWindowNumber matches acts on the
                                // selection; every other window clears its own selection state
                                // instead.
                                if (eventMsg.MonitorWindowNumber == MonitorWindowNumber)
                                {
                                    // MonitorCh is treated as one-based: a channel of 1 becomes
                                    // view index 0.
                                    int ChNo = eventMsg.MonSelectNotice.MonitorCh - 1;
                                    int State = eventMsg.MonSelectNotice.MonitorSelectState;

                                    if (this.Dispatcher.CheckAccess())
                                    {
                                        opeMonitorSelectAction(ChNo, State);
                                    }
                                    else
                                    {
                                        this.Dispatcher.Invoke((Action)(() =>
                                        {
                                            opeMonitorSelectAction(ChNo, State);
                                        }));
                                    }
                                }
                                else
                                {
                                    //ユーザービューのステータス初期化
                                    for (int index = 0; index < MAX_COUNT_VIEW; index++)
                                    {
                                        // SINGLE views are reset to NONE, with the information bar
                                        // recoloured to a fixed colour and the font colour
                                        // switched with false. SYNCED views become UNSELECTED, and
                                        // any other state is left as it is.
                                        switch (UserViewCtrls[index].SelectState)
                                        {
                                            case UserView.SELECT_STATE.SINGLE:
                                                //同時再生時なしに変更
                                                UserViewCtrls[index].InformationBarColorChange("#FF808080");
                                                UserViewCtrls[index].InformationFontColorChange(false);
                                                UserViewCtrls[index].SelectState = UserView.SELECT_STATE.NONE;
                                                break;
                                            case UserView.SELECT_STATE.SYNCED:
                                                //同時再生時選択に変更
                                                UserViewCtrls[index].SelectState = UserView.SELECT_STATE.UNSELECTED;
                                                break;
                                        }
                                    }
                                    // -1 marks that no view is selected. The zoom case below tests
                                    // for a negative value before indexing UserViewCtrls with it.
                                    NowSelectViewNum = -1;

                                    //再生モード変更フラグを戻す
                                    flgNoticeMonSelect = false;
                                }
                            }
                            break;
                        // 2013.07.26 [入力:通知][プロセスNo=014] 再生同時再生状態通知
                        case EventObj.FNC_INTERLOCK_OPERATION_NOTIFICATION:
                            // The notice list is handed to SyncPlayTimer through its Tag and
                            // handled when the timer fires, not here. An empty list, or a null
                            // timer, drops the notice.
                            if (eventMsg.SyncPlayNoticeList.Count > 0 && SyncPlayTimer != null)
                            {
                                SyncPlayTimer.Tag = eventMsg.SyncPlayNoticeList;
                                SyncPlayTimer.Start();
                            }
                            break;
                        // 2013.07.26 [入力:通知][プロセスNo=015]時刻情報要求通知
                        case EventObj.FNC_TIME_INFORMATION_REQUEST_NOTIFICATION:
                            // Time requests take two paths. SyncMode 1 replies at once, using the
                            // view chosen by opeGetViewNumOnSyncPlay; any other mode defers to
                            // opeInstantSendTime for a single view. Any exception is swallowed by
                            // the empty catch, and the remaining steps of the reply are skipped.
                            if (eventMsg.PlayTimeNotice != null)
                            {
                                // V032,手動の場合でも個別の再生・同時再生.2012-12-26
                                try
                                {
                                    if (eventMsg.PlayTimeNotice.SyncMode == 1)
                                    {
                                        // Passing -1 makes opeGetViewNumOnSyncPlay return -1 when
                                        // it finds no usable playing or ready view, which is the
                                        // signal that this window is not in synchronized playback.
                                        int getView = opeGetViewNumOnSyncPlay(-1);
                                        EventObj Send = new EventObj();
                                        Send.PlayTimeNotice = new clsTimeNotification();
                                        Send.FunctionNo = EventObj.FNC_TIME_INFORMATION_REQUEST_NOTIFICATION;

                                        //-1は、初めて同時再生の連結へ行った場合に発生
                                        if (getView != -1)
                                        {
                                            //自分が同時再生しているとき
                                            Send.PlayTimeNotice.PlayMode = clsTimeNotification.PLAY_SYNC;
                                            DateTime syncPlayTime = new DateTime();//時刻を受け取る場所
                                            // If the chosen view's displayed time cannot be
                                            // parsed, the reply falls back to live mode with the
                                            // current local time.
                                            int nRet = opeGetPlayTimeInView(getView, ref syncPlayTime);
                                            if (nRet == CommonDefine.RETURN_SUCCESS)
                                            {
                                                Send.PlayTimeNotice.PlayDateTime = syncPlayTime;
                                            }
                                            else
                                            {
                                                Send.PlayTimeNotice.PlayMode = clsTimeNotification.PLAY_LIVE;
                                                Send.PlayTimeNotice.PlayDateTime = System.DateTime.Now;
                                            }
                                        }
                                        else
                                        {
                                            // Not in synchronized playback, so the reply echoes
                                            // the requested channel number and reports live mode
                                            // with the current time.
                                            getView = eventMsg.PlayTimeNotice.chNo;
                                            Send.PlayTimeNotice.PlayMode = clsTimeNotification.PLAY_LIVE;
                                            Send.PlayTimeNotice.PlayDateTime = System.DateTime.Now;
                                        }

                                        // The reply keeps the request's SyncMode and reports
                                        // either the synced view or, when none was found, the
                                        // requested channel.
                                        Send.PlayTimeNotice.SyncMode = eventMsg.PlayTimeNotice.SyncMode;
                                        Send.PlayTimeNotice.chNo = getView;
                                        Send.MonitorWindowNumber = MonitorWindowNumber;

                                        mc.sendmessage(Send);
                                        Send.PlayTimeNotice = null;
                                        Send = null;
                                    }
                                    else
                                    {
                                        int viewNum = eventMsg.PlayTimeNotice.chNo;

                                        // Only view numbers 0 through 15 are answered; any other
                                        // chNo is ignored without a reply.
                                        if (0 <= viewNum && viewNum <= 15)
                                        {
                                            //再生中の状態で、視点ごとに再生の場合は再生中の画角のみ特定/送信。
                                            //  それ以外は、全画角に送信
                                            opeInstantSendTime(viewNum, eventMsg.PlayTimeNotice.SyncMode);
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                            break;
                        // 2013.07.26 [入力:戻り値][プロセスNo=016] 同時再生赤ブロック状態通知
                        case EventObj.FNC_INTERLOCK_OPERATION_REQUEST_NOTIFICATION:
                            // The command notice travels through the same SyncPlayTimer Tag used
                            // by the interlock notification case, so the Tag holds either a notice
                            // list or a command notice, depending on which message arrived last.
                            if (eventMsg.SyncPlayCmdNotice != null)
                            {
                                if (SyncPlayTimer != null)
                                {
                                    SyncPlayTimer.Tag = eventMsg.SyncPlayCmdNotice;
                                    SyncPlayTimer.Start();
                                }
                            }
                            break;
                        // 2013.07.26 [入力:戻り値][プロセスNo=017]画面分割情報要求
                        case EventObj.FNC_SCREEN_INFORMATION_DIVISION_REQUEST_RESPONSE:
                            // 画面分割情報を通知
                            EventObj Status = new EventObj();
                            // Replies with the current division ID, narrowed to short, and the
                            // current display pattern; if mc is null nothing is sent.
                            Status.FunctionNo = EventObj.FNC_SCREEN_INFORMATION_DIVISION_REQUEST_RESPONSE;
                            Status.MonDivNotice = new clsMonitorDivNotification();
                            Status.MonDivNotice.MonitorDivID = (short)Now_Div_Id;
                            Status.MonDivNotice.MonitorDispPattern = Now_Disp_Pattern;
                            if (mc != null)
                            {
                                Status.MonitorWindowNumber = MonitorWindowNumber;
                                mc.sendmessage(Status);
                            }
                            Status.MonDivNotice = null;
                            Status = null;
                            break;
                        // [出力:戻り値][処理No=024] ヘルス監視状態通知　（接続画面、起動通知後に最初の一回だけしか呼ばれない）
                        case EventObj.FNC_HEALTH_CHECK_RESPONSE:
                            if (eventMsg.HealthStatusNotice != null)
                            {
                                // IPAPort and HlsState are copied into locals, which the Invoke
                                // lambda captures.
                                string IPAPort = eventMsg.HealthStatusNotice.IPAPort;
                                int HlsState = eventMsg.HealthStatusNotice.HlsState;

                                if (this.Dispatcher.CheckAccess())
                                {
                                    UpdateHlsStatus(IPAPort, HlsState);
                                }
                                else
                                {
                                    this.Dispatcher.Invoke((Action)(() =>
                                    {
                                        UpdateHlsStatus(IPAPort, HlsState);
                                    }));
                                }
                            }
                            break;
                        // [出力:戻り値][処理No=025] ヘルス監視状態一括返却
                        case EventObj.FNC_HEALTH_CHECK_COMP_RESPONSE:
                            if (eventMsg.HealthStatusNoticeList != null)
                            {
                                // Upserts each status into _HlsChkRecStatusList keyed by IPAPort:
                                // a new key is added and an existing one is overwritten. When the
                                // list holds the same key twice, the later entry wins. Entries
                                // with a null or empty IPAPort are skipped.
                                foreach (ClsHealthStatus healt in eventMsg.HealthStatusNoticeList)
                                {
                                    if (!String.IsNullOrEmpty(healt.IPAPort))
                                    {
                                        if (!_HlsChkRecStatusList.ContainsKey(healt.IPAPort))
                                        {
                                            _HlsChkRecStatusList.Add(healt.IPAPort, healt.HlsState);
                                        }
                                        else
                                        {
                                            _HlsChkRecStatusList[healt.IPAPort] = healt.HlsState;
                                        }
                                    }
                                }
                                // The received list is cleared and released only after every entry
                                // has been merged.
                                eventMsg.HealthStatusNoticeList.Clear();
                                eventMsg.HealthStatusNoticeList = null;
                            }
                            break;
                        // [出力:戻り値][処理No=026] ASC970のIPアドレス変更
                        case EventObj.FNC_IP_ADRESS_CHG_RESPONSE:
                            // The CGI server address changes only when a non-empty address arrives
                            // and the decoder exists; ServerIPA is cleared on the event either
                            // way.
                            if (!String.IsNullOrEmpty(eventMsg.ServerIPA) &&
                                CgiDecoeder != null)
                            {
                                CgiDecoeder.CGIServerIPAddress = eventMsg.ServerIPA;
                            }
                            eventMsg.ServerIPA = null;
                            break;
                        // [出力:戻り値][処理No=27] SR用 クライアントから子モニタへの情報更新要求
                        case EventObj.FNC_SETUP_RECORD_CLIENT_UPDATE_NOTICE_MM:
                            if (eventMsg.RecRddNotify != null)
                            {
                                // The unit number and the four XML strings from RecRddNotify are
                                // passed straight to RecRdd_UpdateInfo, and the notify object is
                                // then released.
                                RecRdd_UpdateInfo(
                                    eventMsg.RecRddNotify.xml_unitNumber,
                                    eventMsg.RecRddNotify.xmlStr_MainRecorder,
                                    eventMsg.RecRddNotify.xmlStr_RecRddStatus,
                                    eventMsg.RecRddNotify.xmlStr_RecRddHistory,
                                    eventMsg.RecRddNotify.xmlStr_BackupRecorder);
                                eventMsg.RecRddNotify = null;
                            }
                            break;
                        // [出力:戻り値][処理No=029] ASR-500のCameraID設定更新
                        case EventObj.FNC_MONITOR_ASR500_CAMERAID_CHG_RESPONSE:
                            // Same steps as the ASR500CamID handling in the startup response:
                            // every view is updated, then the window's copy is replaced.
                            if (null != eventMsg.ASR500CamID)
                            {
                                // ビューにセット
                                for (int chNo = 0; chNo < UserViewCtrls.Count; chNo++)
                                {
                                    UserViewCtrls[chNo].updateASR500CamID(eventMsg.ASR500CamID);
                                }

                                // ウィンドウポジション用にセット
                                if (null != ASR500CamID)
                                {
                                    // 初回のみ
                                    ASR500CamID = null;
                                }
                                ASR500CamID = eventMsg.ASR500CamID.Copy();
                            }
                            break;
                        // [出力:戻り値][処理No=030] VISVRのCameraID設定更新
                        case EventObj.FNC_MONITOR_VISVR_CAMERAID_CHG_RESPONSE:
                            // Same as the VISVRCamID handling in the startup response; the views
                            // are not updated.
                            if (null != eventMsg.VISVRCamID)
                            {
                                // ウィンドウポジション用にセット
                                if (null != VISVRCamID)
                                {
                                    // 初回のみ
                                    VISVRCamID = null;
                                }
                                VISVRCamID = eventMsg.VISVRCamID.Copy();
                            }
                            break;
                        // [出力:戻り値][処理No=042] サーバからのズーム要求
                        case EventObj.FNC_ZOOM_RESPONSE:
                            // The request is ignored unless there is camera control info and a
                            // selected view, that view shows a fisheye camera, and it is in FCROP
                            // mode. The conditions short-circuit left to right, so the negative
                            // NowSelectViewNum test keeps UserViewCtrls from being indexed with
                            // -1.
                            if ((null == eventMsg.CameraControlInfo) // パン/チルト情報無し
                                || (0 > NowSelectViewNum) // 選択中のビュー番号無し
                                || (!UserViewCtrls[NowSelectViewNum].IsFisheyeCamera()) // 魚眼カメラではない
                                || (FisheyeModeCheck(NowSelectViewNum) != (int)FISHEYE_FUNC.FCROP)) // クロップモード以外
                            {
                                break;
                            }
                            UserView user = UserViewCtrls[NowSelectViewNum];
                            // ズーム情報取得
                            int newValue = eventMsg.CameraControlInfo.Zoom;
                            // Zoom and pan/tilt are independent: a zoom equal to NON_RECV_VALUE is
                            // skipped, but pan and tilt may still be applied.
                            if (UserView.NON_RECV_VALUE != newValue)
                            {
                                user.FCropZoom(newValue);
                            }

                            // パン/チルト情報取得
                            int newPan = eventMsg.CameraControlInfo.Pan;
                            int newTilt = eventMsg.CameraControlInfo.Tilt;
                            // Pan and tilt are applied only as a pair. If either equals
                            // NON_RECV_VALUE, both are skipped along with the cropping info
                            // update, though any zoom above has already been applied.
                            if((UserView.NON_RECV_VALUE == newPan) || (UserView.NON_RECV_VALUE == newTilt))
                            {
                                break;
                            }
                            // The crop info update that follows runs after FCropPanTilt, so it
                            // works from the view's position after the move.
                            user.FCropPanTilt(newPan, newTilt);

                            // クロップ監視情報(魚眼カメラ)更新
                            this.FisheyeCropInfoUpdateAfterPanTilt(user);
                            
                            break;
                        // [出力:戻り値][処理No=044] キャプチャ画像取得要求
                        case EventObj.FNC_CAPTURE_RESPONSE:
                            {
                                // Nothing is returned when the snapshot payload is missing, or
                                // when MonitorPos lies outside 0 to MAX_COUNT_VIEW - 1.
                                if (null == eventMsg.MonitorImageSnapShot)
                                {
                                    break;
                                }
                                // 画角ポジション
                                int viewPos = eventMsg.MonitorImageSnapShot.MonitorPos;
                                // スナップショットモード
                                int snapShotMode = eventMsg.MonitorImageSnapShot.SnapShotMode;

                                // 指定画角が範囲外の場合
                                if (0 > viewPos || MAX_COUNT_VIEW <= viewPos)
                                {
                                    break;
                                }
                                // 画像情報通知用イベントオブジェクト
                                EventObj resEv = new EventObj();
                                // The reply is built only when mc exists. It echoes the position
                                // and snapshot mode and adds the view's camera address and
                                // channel.
                                if (null != this.mc)
                                {
                                    // 共通
                                    resEv.FunctionNo = EventObj.FNC_CAPTURE_RESPONSE;
                                    // 画像キャプチャリング取得
                                    resEv.MonitorImageSnapShot = new ClsMonitorImageSnapShot();
                                    resEv.MonitorImageSnapShot.MonitorPos = viewPos;
                                    resEv.MonitorImageSnapShot.SnapShotMode = snapShotMode;
                                    Int32 width = 0;
                                    Int32 height = 0;

                                    // The display width passed to GetByteArrayImage comes from
                                    // CroppingCommonInfo when it is set, otherwise 0. The actual
                                    // width and height come back through the out parameters and
                                    // are sent with the image.
                                    if (null != CroppingCommonInfo)
                                    {
                                        resEv.MonitorImageSnapShot.SnapShotImage = this.GetByteArrayImage(viewPos, snapShotMode, CroppingCommonInfo.ImageDispWidth, out width, out height);
                                    }
                                    else
                                    {
                                        resEv.MonitorImageSnapShot.SnapShotImage = this.GetByteArrayImage(viewPos, snapShotMode, 0, out width, out height);
                                    }
                                    resEv.MonitorImageSnapShot.ImageWidth = width;
                                    resEv.MonitorImageSnapShot.ImageHeight = height;
                                    // カメラのIPA 
                                    resEv.MonitorImageSnapShot.CameraIPA = this.UserViewCtrls[viewPos].IPAddr;
                                    // カメラのCH
                                    resEv.MonitorImageSnapShot.CameraCh = this.UserViewCtrls[viewPos].DispCH;
                                    resEv.MonitorWindowNumber = MonitorWindowNumber;
                                    this.mc.sendmessage(resEv);
                                }
                                resEv.MonitorImageSnapShot = null;
                                resEv = null;

                                break;
                            }
                        // [出力:戻り値][処理No=045] クロップ監視情報制御
                        case EventObj.FNC_CROPPING_INFO_CONTROL:
                            // Cropping control messages without CroppingInfos are ignored;
                            // otherwise UpdateCroppingInfos applies them.
                            if (null == eventMsg.CroppingInfos)
                            {
                                break;
                            }

                            // クロップ監視情報更新
                            this.UpdateCroppingInfos(eventMsg.CroppingInfos);

                            break;
                        // [出力:戻り値][処理No=046] クロップ監視機能情報生成・送信要求
                        // クロップ情報要求
                        case EventObj.FNC_BEFORECREATE_CROPPING_INFO:
                            {
                                // 送信データ作成
                                EventObj resEv = new EventObj();
                                if (null != this.mc)
                                {
                                    resEv.FunctionNo = EventObj.FNC_BEFORECREATE_CROPPING_INFO;
                                    // The view checked defaults to the current selection, which
                                    // may be -1, and is replaced by MonitorPos when the request
                                    // carries a snapshot payload. The result of
                                    // CheckDisplayableCroppingSetup for that view is sent back.
                                    int viewPos = this.NowSelectViewNum;
                                    // クロップしている画角がある場合
                                    if (null != eventMsg.MonitorImageSnapShot)
                                    {
                                        viewPos = eventMsg.MonitorImageSnapShot.MonitorPos;
                                    }
                                    resEv.IsDisplayableCroppingSetup = this.CheckDisplayableCroppingSetup(viewPos);
                                    resEv.MonitorWindowNumber = MonitorWindowNumber;
                                    this.mc.sendmessage(resEv);
                                }
                                resEv = null;
                            }
                            break;
                    }
                }
                eventMsg = null;
            }
            catch (Exception ex)
            {
                OutputLog.OutputLog("[Error]ms_MyProcRecved :" + ex.Message, LogLevel.ERROR);
            }

        }

        /// <summary>
        /// 即時時刻情報通知処理
        /// </summary>
        /// <param name="viewNum"></param>
        /// <param name="SyncMode"></param>
        private void opeInstantSendTime(int viewNum, int SyncMode)
        {
            //0:(非表示)再生中以外は接続中
            int PlayState = UserViewCtrls[viewNum].getPlayIconState;

            // Builds a time reply for one view. A view that is not playing reports live mode and
            // the current time. A playing view reports synchronized or separate playback with the
            // time parsed from its display, and falls back to live if parsing fails.
            EventObj Send = new EventObj();
            Send.PlayTimeNotice = new clsTimeNotification();
            Send.FunctionNo = EventObj.FNC_TIME_INFORMATION_REQUEST_NOTIFICATION;
            // A getPlayIconState equal to NONE_PLAY_VIEW takes the live branch below; any other
            // icon state is treated as playback.
            if (PlayState != UserView.PLAY_STATE.NONE_PLAY_VIEW)
            {
                // A sync mark state of OFF selects the synchronized path, and the view number is
                // then replaced by the one opeGetViewNumOnSyncPlay picks, starting from this view.
                // For example, a request for view 2 while OnSyncPlayViewList begins with 4 in the
                // NONE state reports the time of view 4 and sends chNo 4.
                if (UserViewCtrls[viewNum].getSyncMarkVisible == UserView.SYNCED_STATE.OFF)
                {
                    //同時再生のとき
                    Send.PlayTimeNotice.PlayMode = clsTimeNotification.PLAY_SYNC;
                    Send.PlayTimeNotice.SyncMode = CommonDefine.PlaySyncMode.SYCNED;
                    viewNum = opeGetViewNumOnSyncPlay(viewNum);
                }
                else
                {
                    //個別再生
                    Send.PlayTimeNotice.PlayMode = clsTimeNotification.PLAY_PLAYBACK;
                    Send.PlayTimeNotice.SyncMode = CommonDefine.PlaySyncMode.SEPARATE;
                }

                DateTime getPlayTime = new DateTime();//時刻を受け取る場所
                int nRet = opeGetPlayTimeInView(viewNum, ref getPlayTime);

                // Any result other than RETURN_FAILURE counts as success; on failure the mode
                // falls back to live with the current time.
                if (nRet != CommonDefine.RETURN_FAILURE)
                {
                    Send.PlayTimeNotice.PlayDateTime = getPlayTime;
                }
                else
                {
                    Send.PlayTimeNotice.PlayMode = clsTimeNotification.PLAY_LIVE;
                    Send.PlayTimeNotice.PlayDateTime = System.DateTime.Now;
                }
            }
            else
            {
                //ライブを含むその他
                Send.PlayTimeNotice.PlayMode = clsTimeNotification.PLAY_LIVE;
                Send.PlayTimeNotice.PlayDateTime = System.DateTime.Now;
            }

            // SyncMode ends up as the caller's value whichever branch ran, and chNo carries the
            // possibly remapped view number.
            Send.PlayTimeNotice.SyncMode = SyncMode;
            Send.PlayTimeNotice.chNo = viewNum;
            // Nothing is sent when mc is null; the reply objects are released either way.
            if (mc != null)
            {
                Send.MonitorWindowNumber = MonitorWindowNumber;
                mc.sendmessage(Send);
            }
            Send.PlayTimeNotice = null;
            Send = null;
        }

        /// <summary>
        /// Parses the time text of a view into lTime and returns RETURN_SUCCESS only when
        /// TryParseExact accepts it. An empty text or a failed parse leaves the result at
        /// RETURN_FAILURE. TryParseExact writes lTime even when it fails, so callers must check the
        /// return value before using the time.
        /// </summary>
        private int opeGetPlayTimeInView(int viewNum, ref DateTime lTime)
        {
            OutputLog.OutputLog("[Call]opeGetPlayTimeInView viewNum[" + viewNum.ToString() + "]", LogLevel.DEBUG);
            int nRetValue = CommonDefine.RETURN_FAILURE;
            // The text from getNowTime is parsed with the same view's m_DayFormat and
            // m_TimeFormat, so both must describe that text.
            string lPlayTime = UserViewCtrls[viewNum].getNowTime;

            // Every '*' in the text is removed before parsing, not only the first one.
            if (!String.IsNullOrEmpty(lPlayTime))
            {
                //メッセージが出ているときは*が付いているので除去する
                if (lPlayTime.Contains("*"))
                {
                    lPlayTime = lPlayTime.Replace("*", "");
                }

                //日付書式
                string dateFormat = null;
                //時刻書式
                string timeFormat = null;

                // The date pattern follows the view's m_DayFormat; a value outside these five
                // cases leaves dateFormat null.
                switch ((CommonDefine.DateDisplay)UserViewCtrls[viewNum].m_DayFormat)
                {
                    case CommonDefine.DateDisplay.DD_MM_YYYY:
                        dateFormat = "dd/MM/yyyy";
                        break;
                    case CommonDefine.DateDisplay.DD_MMM_YYYY:
                        dateFormat = "dd/MMM/yyyy";
                        break;
                    case CommonDefine.DateDisplay.MM_DD_YYYY:
                        dateFormat = "MM/dd/yyyy";
                        break;
                    case CommonDefine.DateDisplay.MMM_DD_YYYY:
                        dateFormat = "MMM/dd/yyyy";
                        break;
                    case CommonDefine.DateDisplay.YYYY_MM_DD:
                        dateFormat = "yyyy/MM/dd";
                        break;
                }

                // Each time pattern begins with a space, so date plus time matches a date, a space
                // and the clock time. With YYYY_MM_DD and HMS24, the combined format is yyyy/MM/dd
                // HH:mm:ss.
                switch ((CommonDefine.TimeDisplay)UserViewCtrls[viewNum].m_TimeFormat)
                {
                    case CommonDefine.TimeDisplay.HMS24:
                        timeFormat = " HH:mm:ss";
                        break;
                    case CommonDefine.TimeDisplay.HMS12:
                        timeFormat = " hh:mm:ss tt";
                        break;
                }

                // An ArgumentException from parsing is caught and logged, leaving the result at
                // RETURN_FAILURE.
                try
                {
                    string format = dateFormat + timeFormat;
                    //DateTimeに変換
                    bool isParse = DateTime.TryParseExact(lPlayTime, dateFormat + timeFormat, null, System.Globalization.DateTimeStyles.None, out lTime);
                    if (isParse)
                    {
                        //正しく日時として変換できることのみ、返却する。
                        nRetValue = CommonDefine.RETURN_SUCCESS;
                    }
                }
                catch (ArgumentException ex)
                {
                    //不正な日付が指定された場合、
                    OutputLog.OutputLog("[Error]opeGetPlayTimeInView " + ex.Message, LogLevel.ERROR);
                }
            }
            return nRetValue;
        }

        /// <summary>
        /// Chooses the view that stands for the synchronized group. Without both lists it returns
        /// beforeViewNum unchanged. In the NONE or HDR state it takes the first playing view, else
        /// the first ready view. In other states it takes the first playing view whose DeviceType
        /// is 1, DeviceType_ASR500, DeviceType_VISVR or 6, else the first playing view; the ready
        /// list is not consulted, and an empty playing list returns beforeViewNum.
        /// </summary>
        private int opeGetViewNumOnSyncPlay(int beforeViewNum)
        {
            OutputLog.OutputLog("[Call]opeGetViewNumOnSyncPlay beforeViewNum[" + beforeViewNum.ToString() + "]", LogLevel.DEBUG);
            //接続画面へ返すVew番号
            int nViewNum = beforeViewNum;

            //同時再生中のview番号リストを確認
            if (OnSyncPlayViewList != null && SyncPlayReadyViewList != null)
            {
                if (nSyncConnectState == SyncConnectState.NONE || nSyncConnectState == SyncConnectState.HDR)
                {
                    if (OnSyncPlayViewList.Count > 0)
                    {
                        nViewNum = OnSyncPlayViewList[0];
                    }
                    else if (SyncPlayReadyViewList.Count > 0)
                    {
                        nViewNum = SyncPlayReadyViewList[0];
                    }
                }
                else
                {
                    //先頭がASR-500(166)のチャンネルに返却する。
                    int getSyncPlayView = -1;

                    // For example, with OnSyncPlayViewList holding 3 and 5, where only view 5 has
                    // DeviceType_ASR500, the loop returns 5; if neither view matched, the fallback
                    // would return 3.
                    if (OnSyncPlayViewList.Count > 0)
                    {
                        // -1 marks that no match has been found yet, so the check after the loop
                        // can tell that the scan found nothing.
                        nViewNum = -1;
                        for (int index = 0; index < OnSyncPlayViewList.Count; index++)
                        {
                            getSyncPlayView = OnSyncPlayViewList[index];
                            if ((UserViewCtrls[getSyncPlayView].DeviceType == 1)               //X20
                                || (UserViewCtrls[getSyncPlayView].DeviceType == DeviceType_ASR500)               //ASR-500
                                || (UserViewCtrls[getSyncPlayView].DeviceType == DeviceType_VISVR)               //VIS-VR
                                || (UserViewCtrls[getSyncPlayView].DeviceType == 6)                //SP-6A
                                )
                            {
                                nViewNum = getSyncPlayView;
                                break;
                            }
                        }

                        //何も見つからなかった場合はリストの先頭を返却する
                        if (nViewNum == -1)
                        {
                            nViewNum = OnSyncPlayViewList[0];
                        }
                    }
                }
            }
            return nViewNum;
        }

        #region タイマー　Tick

        /// <summary>
        /// Runs the deferred shutdown started by the finish notification. processTimer is stopped
        /// first so this tick does not repeat. The RecRdd control timer is stopped before the owned
        /// dialogs are closed.
        /// </summary>
        private void processTimer_Tick(object sender, EventArgs e)
        {
            OutputLog.OutputLog("[EVENT]processTimer_Elapsed", LogLevel.DEBUG);
            processTimer.Stop();

            // RetryTimer and chkMonStatusTimer are stopped, unsubscribed and set to null, so code
            // that runs after this tick must not use them.
            RetryTimer.Stop();
            RetryTimer.Tick -= new EventHandler(RetryTimer_Tick);
            RetryTimer = null;

            chkMonStatusTimer.Stop();
            chkMonStatusTimer.Tick -= new EventHandler(chkMonTimer_Tick);
            chkMonStatusTimer = null;

            // 2017.08 RecRddタイマーStop
            RecRddControlTimer.Stop();

            // 2015.07 警告ポップアップのクローズ
            if (this.OwnedWindows.Count > 0)
            {
                // Owned windows are walked from the end so that windows leaving OwnedWindows as
                // they close cannot shift the entries still to be visited. Only msgDialog windows
                // are closed here.
                for (int i = this.OwnedWindows.Count - 1; i >= 0; i--)
                {
                    var window = this.OwnedWindows[i] as msgDialog;
                    if (window != null)
                    {
                        window.Close();
                    }
                }
            }

            // Shutdown is requested only after the timers are stopped and the dialogs closed.
            System.Windows.Application.Current.Shutdown();
        }
        #endregion
    }
}
