/*
 * Keeps the monitor window's views in step with user actions and recorder reports. Record-status
 * events from views move view numbers between SyncPlayReadyViewList and OnSyncPlayViewList. Once
 * every sync view has stopped, they are restarted together from a date chosen out of nextDateDic.
 * opeMonitorSelectAction drives each view's SelectState and information bar, and the
 * NowSelectViewNum it sets is what the zoom, audio send and snapshot handlers act on. Title-menu
 * handlers mostly build an EventObj with a function number for mc.sendmessage, and the RecRdd
 * methods parse recorder XML into _MainRecorderList and _RecRddStatusTable.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using CALRIVEX.monitor.ImageWindow;
using CALRIVEX.monitor.WriteLog;
using CALRIVEX.Lib.RemoteTransObject;
using CALRIVEX.control.GUI;
using CALRIVEX.Lib.Common;
using CALRIVEX.Lib.ipropsapi;
using CALRIVEX.monitor.RemoteTransObject;
using System.Windows.Input;
using System.IO;
using System.Globalization;
using System.Windows.Forms;
using System.Reflection.Emit;
using System.Windows.Controls;
using CALRIVEX.Lib.WriteLog;
using System.Xml.Linq;
using System.Linq;
using System.Data;
using CALRIVEX.control.GUI.LPanel;
using CALRIVEX.Lib.OperationLog;
using System.Drawing;

namespace CALRIVEX.monitor
{
    public partial class FrmMonitor : Window
    {
        #region 注視イベント処理

        /// <summary>
        /// 再生位置情報変更通知イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="data"></param>
        private void View_MyUserRecordStates(object sender, OnRecordStatusArg data)
        {
            // Keeps two lists of view numbers for synchronised playback: OnSyncPlayViewList holds
            // views that are playing, and SyncPlayReadyViewList holds views that have stopped and
            // wait for the next recording. Events from anything other than a UserView are ignored.
            var view = sender as UserView;
            if (view != null)
            {
                OutputLog.OutputLog("[Call]View_MyUserRecordStates viewNum[" + view.viewNum + "] data.recType[" + data.recType + "] data.timeDate[" + data.timeDate + "] data.nextRecTime[" + data.nextRecTime + "]");
                switch (data.recType)
                {
                    #region 当日再生
                    // recType 1 means the view is playing again. It moves from the ready list to
                    // the playing list, and its pending next date is dropped so it cannot take
                    // part in a later choice.
                    case 1:
                        //SyncPlayReadyViewListから削除
                        if (SyncPlayReadyViewList.Contains(view.viewNum))
                        {
                            SyncPlayReadyViewList.Remove(view.viewNum);
                            OutputLog.OutputLog("Remove viewNum[" + view.viewNum + "] from SyncPlayReadyViewList");
                        }
                        //OnSyncPlayViewListへ追加
                        if (!OnSyncPlayViewList.Contains(view.viewNum))
                        {
                            OnSyncPlayViewList.Add(view.viewNum); //注視状態の画面番号をリストに格納
                            OutputLog.OutputLog("Add viewNum[" + view.viewNum + "] to OnSyncPlayViewList");
                        }
                        //nextDateDicを初期化
                        if (nextDateDic.ContainsKey(view.viewNum))
                        {
                            nextDateDic.Remove(view.viewNum);
                        }
                        break;
                    #endregion 当日再生
                    #region 日跨ぎ再生
                    // recType 2 means the view has stopped and reports in nextRecTime where the
                    // next recording lies. Which date is kept in nextDateDic depends on direction.
                    // In states 1 and 4 an earlier reported date replaces the stored one; in
                    // states 2 and 5 a later one does. For example, in state 2 a stored time T1 is
                    // replaced by a reported T2 later than T1, while in state 1 it is not. In any
                    // other state, a stored date is never replaced.
                    case 2:
                        //現在状態の取得
                        int NowState = view.getPlayIconState;

                        //nextDate 指定日時格納: Dic初期値無し/再生要求受入れ保留中=録画なし
                        if (nextDateDic.ContainsKey(view.viewNum))
                        {
                            string RegistDate = nextDateDic[view.viewNum];
                            if (!string.IsNullOrEmpty(data.nextRecTime))
                            {
                                OutputLog.OutputLog("###nextRecTime: exist");
                                DateTime dtRegist;
                                if (DateTime.TryParse(RegistDate, out dtRegist))
                                {
                                    OutputLog.OutputLog("###DateTime.TryParse(RegistDate, out dtRegist) TRUE");
                                    DateTime dtNowResp;
                                    if (DateTime.TryParse(data.nextRecTime, out dtNowResp))
                                    {
                                        if (NowState == 1 || NowState == 4)
                                        { //逆方向
                                            if (dtRegist > dtNowResp)
                                            {
                                                nextDateDic[view.viewNum] = data.nextRecTime;
                                                OutputLog.OutputLog("[View_MyUserRecordStaes]viewNum:" + view.viewNum + " Update NextDate:" + data.nextRecTime);
                                            }
                                        }
                                        else if (NowState == 2 || NowState == 5)
                                        { //順方向
                                            if (dtNowResp > dtRegist)
                                            {
                                                nextDateDic[view.viewNum] = data.nextRecTime;
                                                OutputLog.OutputLog("[View_MyUserRecordStaes]viewNum:" + view.viewNum + " Update NextDate:" + data.nextRecTime);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // A stored value that no longer parses as a date is discarded
                                    // instead of being compared.
                                    OutputLog.OutputLog("[Error View_MyUserRecordStaes]viewNum:" + view.viewNum + " RegistDate is not DateTime!!", LogLevel.ERROR);
                                    nextDateDic.Remove(view.viewNum);
                                    OutputLog.OutputLog("[View_MyUserRecordStaes]viewNum:" + view.viewNum + " Remove RegistDate");
                                }
                            }
                            else
                            { //再生要求受け入れ保留中
                                // An empty nextRecTime removes the stored date, which leaves this
                                // view out of the date choice below.
                                nextDateDic.Remove(view.viewNum);
                                OutputLog.OutputLog("[View_MyUserRecordStaes]viewNum:" + view.viewNum + " Remove RegistDate");
                            }
                        }
                        else
                        {
                            // With no stored date, a non-empty report is stored as it is, even if
                            // it does not parse; the choice below passes over such values.
                            if (!string.IsNullOrEmpty(data.nextRecTime))
                            {
                                nextDateDic[view.viewNum] = data.nextRecTime;
                                OutputLog.OutputLog("[View_MyUserRecordStaes]viewNum:" + view.viewNum + " Add NextDate:" + data.nextRecTime);
                            }
                        }

                        //OnSyncPlayViewListから削除
                        if (OnSyncPlayViewList.Contains(view.viewNum))
                        {
                            // The stopped view moves from the playing list to the ready list, and
                            // each list holds a view number at most once.
                            OnSyncPlayViewList.Remove(view.viewNum);
                            OutputLog.OutputLog("Remove viewNum[" + view.viewNum + "] from OnSyncPlayList");
                        }

                        //SyncPlayReadyViewListへ追加
                        if (!SyncPlayReadyViewList.Contains(view.viewNum))
                        {
                            SyncPlayReadyViewList.Add(view.viewNum);
                            OutputLog.OutputLog("Add viewNum[" + view.viewNum + "] to SyncPlayReadyList");
                        }

                        //OnSyncPlayViewList数≠0 => break;
                        if (OnSyncPlayViewList.Count != 0) break;

                        // The date is chosen only once the playing list is empty; until then the
                        // view waits in the ready list. It picks from all stored values by the
                        // current view's NowState: earliest for states 1 and 4, latest for 2 and
                        // 5, otherwise the first value enumerated. A valid value replaces an
                        // unparsable NextDate, and two unparsable values reset NextDate so the
                        // next value starts afresh. Example: X (unparsable) then D (valid) gives
                        // X, then D.
                        string NextDate = null;
                        foreach (string Result in nextDateDic.Values)
                        {
                            if (string.IsNullOrEmpty(NextDate))
                            {
                                NextDate = Result;
                            }
                            else
                            {
                                DateTime dtResult, dtNext;
                                if (DateTime.TryParse(Result, out dtResult))
                                {
                                    if (DateTime.TryParse(NextDate, out dtNext))
                                    {
                                        if (NowState == 1 || NowState == 4)
                                        { //逆方向
                                            if (dtNext > dtResult)
                                            {
                                                NextDate = Result;
                                            }
                                        }
                                        else if (NowState == 2 || NowState == 5)
                                        { //順方向
                                            if (dtResult > dtNext)
                                            {
                                                NextDate = Result;
                                            }
                                        }
                                    }
                                    else
                                    { //-局所変数dtNextの日時形式が他と異なっている
                                        NextDate = Result;
                                    }
                                }
                                else
                                {
                                    if (!DateTime.TryParse(NextDate, out dtNext))
                                    {
                                        NextDate = null;
                                    }
                                }
                            }
                        }
                        //次回再生日時が確定したら、再生するビューの監視
                        if (!string.IsNullOrEmpty(NextDate))
                        {
                            // All ready views are started at the chosen date through
                            // PlayControlByTime and moved to the playing list, draining the ready
                            // list from the front. If no usable date was found, they stay in the
                            // ready list until a later report.
                            while (SyncPlayReadyViewList.Count > 0)
                            {
                                int num = SyncPlayReadyViewList[0];
                                UserViewCtrls[num].PlayControlByTime(NextDate, 0);
                                SyncPlayReadyViewList.Remove(num);
                                OutputLog.OutputLog("Remove viewNum[" + num + "] from SyncPlayReadyList");
                                OnSyncPlayViewList.Add(num);
                                OutputLog.OutputLog("Add viewNum[" + num + "] to OnSyncPlayList");
                            }
                        }
                        break;
                    #endregion 日跨ぎ再生
                    default:
                        OutputLog.OutputLog("[Error]data.recType-Undefined!!", LogLevel.ERROR);
                        break;
                }
            }
        }

        /// <summary>
        /// 画面選択エリアクリックイベント
        /// </summary>
        /// <param name="nMonitorSelectNo">視聴画面番号（-1=モニタセレクト解除）</param>
        /// <param name="nMonitorSelectSta">視聴画面選択状態（0=選択なし、1=選択状態）</param>
        private void opeMonitorSelectAction(int nMonitorSelectNo, int nMonitorSelectSta)
        {
            // Applies a selection click to every view. Any pending notice timer is stopped first.
            // Nothing else happens when either argument is -1, and a view number at or above
            // MAX_COUNT_VIEW clears the selection instead.
            if (flgNoticeMonSelect)
            {
                flgNoticeMonSelect = false;
                NoticeMonitorTimer.Stop();
            }

            if (nMonitorSelectNo != -1 && nMonitorSelectSta != -1)
            {
                if (nMonitorSelectNo < MAX_COUNT_VIEW)
                {
                    for (int i = 0; i < MAX_COUNT_VIEW; i++)
                    {
                        if (i == nMonitorSelectNo)
                        {
                            // Per the state comments, 0 and 1 are the windowed states and 2 and 3
                            // the full-screen ones. Selecting moves the clicked view to 1 or 3,
                            // while other views drop from 1 to 0 and from 3 to 2. Only windowed
                            // states repaint the information bar, orange when selected and grey
                            // otherwise. The snapshot button then follows the clicked view's
                            // connection state.
                            if (nMonitorSelectSta == 1)
                            {
                                switch (UserViewCtrls[i].SelectState)
                                {
                                    case 0: //「通常接続」状態の場合、「選択中」状態に遷移
                                        UserViewCtrls[i].InformationBarColorChange("#FFFF7C00");
                                        UserViewCtrls[i].InformationFontColorChange(true);
                                        UserViewCtrls[i].SelectState = 1;
                                        break;
                                    case 1: //「選択中」状態の場合、画面を「選択中」状態に遷移
                                        UserViewCtrls[i].InformationBarColorChange("#FFFF7C00");
                                        UserViewCtrls[i].InformationFontColorChange(true);
                                        UserViewCtrls[i].SelectState = 1;
                                        break;
                                    case 2: //「全画面表示」状態の場合、「全画面表示（選択）」状態に遷移
                                        UserViewCtrls[i].SelectState = 3;
                                        break;
                                    case 3: //「全画面表示（選択）」状態の場合、「全画面表示（選択）」状態に遷移
                                        UserViewCtrls[i].SelectState = 3;
                                        break;
                                }

                                //スナップショットボタンの押下状態の切り替え
                                if(UserViewCtrls[nMonitorSelectNo].ConnectFlg)
                                {
                                    Btn_SnapshotIsEnable = true;
                                }
                                else
                                {
                                    Btn_SnapshotIsEnable = false;
                                }

                                // Only selection sets NowSelectViewNum; a deselect with state 0
                                // leaves it unchanged, and only the clearing branch below sets it
                                // to -1.
                                NowSelectViewNum = nMonitorSelectNo;
                                // An open fisheye control is closed when the selection changes,
                                // and then the selection frame and fisheye crop state are
                                // refreshed for the new view.
                                if (fisheyeControl != null && fisheyeControl.Visible)
                                {
                                    fisheyeControl.Close();
                                }
                                SelectAreaFrameDispCheck();
                                NotifyFisheyeCropState();
                            }
                            else if (nMonitorSelectSta == 0)
                            {
                                // Deselecting the clicked view returns it to 0 or 2 and hides its
                                // quad PTZ select area; the other views keep their states.
                                switch (UserViewCtrls[i].SelectState)
                                {
                                    case 0: //「通常接続」状態の場合、「通常接続」状態に遷移
                                        UserViewCtrls[i].InformationBarColorChange("#FF808080");
                                        UserViewCtrls[i].InformationFontColorChange(false);
                                        UserViewCtrls[i].SelectState = 0;
                                        break;
                                    case 1: //「選択中」状態の場合、「通常接続」状態に遷移
                                        UserViewCtrls[i].InformationBarColorChange("#FF808080");
                                        UserViewCtrls[i].InformationFontColorChange(false);
                                        UserViewCtrls[i].SelectState = 0;
                                        break;
                                    case 2: //「全画面表示」状態の場合、「全画面表示」状態に遷移
                                        UserViewCtrls[i].SelectState = 2;
                                        break;
                                    case 3: //「全画面表示（選択）」状態の場合、「全画面表示」状態に遷移
                                        UserViewCtrls[i].SelectState = 2;
                                        break;
                                }
                                UserViewCtrls[i].QuadPTZSelectAreaVisible = false;
                            }
                        }
                        else
                        {
                            if (nMonitorSelectSta == 1)
                            {
                                switch (UserViewCtrls[i].SelectState)
                                {
                                    case 0: //「通常接続」状態の場合、「通常接続」状態に遷移
                                        UserViewCtrls[i].SelectState = 0;
                                        break;
                                    case 1: //「選択中」状態の場合、「通常接続」状態に遷移
                                        UserViewCtrls[i].InformationBarColorChange("#FF808080");
                                        UserViewCtrls[i].InformationFontColorChange(false);
                                        UserViewCtrls[i].SelectState = 0;
                                        break;
                                    case 2: //「全画面表示」状態の場合、「全画面表示」状態に遷移
                                        UserViewCtrls[i].SelectState = 2;
                                        break;
                                    case 3: //「全画面表示（選択）」状態の場合、「全画面表示」状態に遷移
                                        UserViewCtrls[i].SelectState = 2;
                                        break;
                                }
                                // Every view except a newly selected one has its quad PTZ select
                                // area hidden.
                                UserViewCtrls[i].QuadPTZSelectAreaVisible = false;
                            }
                            else if (nMonitorSelectSta == 0)
                            {
                                switch (UserViewCtrls[i].SelectState)
                                {
                                    case 0: //「通常接続」状態の場合、「通常接続」状態に遷移
                                        UserViewCtrls[i].SelectState = 0;
                                        break;
                                    case 1: //「選択中」状態の場合、「選択中」状態に遷移
                                        UserViewCtrls[i].SelectState = 1;
                                        break;
                                    case 2: //「全画面表示」状態の場合、「全画面表示」状態に遷移
                                        UserViewCtrls[i].SelectState = 2;
                                        break;
                                    case 3: //「全画面表示（選択）」状態の場合、「全画面表示（選択）」状態に遷移
                                        UserViewCtrls[i].SelectState = 3;
                                        break;
                                }
                                UserViewCtrls[i].QuadPTZSelectAreaVisible = false;
                            }
                        }
                    }
                    // These assignments only reset the local parameters and have no effect outside
                    // the method.
                    nMonitorSelectNo = -1;
                    nMonitorSelectSta = -1;
                    flgNoticeMonSelect = false;
                }
                else
                {
                    //未選択
                    for (int i = 0; i < MAX_COUNT_VIEW; i++)
                    {
                        // Clearing the selection returns state 1 to 0 and state 3 to 2 for every
                        // view, and leaves no view selected.
                        switch (UserViewCtrls[i].SelectState)
                        {
                            case 1: //「選択中」状態の場合、「通常接続」状態に遷移
                                UserViewCtrls[i].InformationBarColorChange("#FF808080");
                                UserViewCtrls[i].InformationFontColorChange(false);
                                UserViewCtrls[i].SelectState = 0;
                                break;
                            case 3: //「全画面表示（選択）」状態の場合、「全画面表示」状態に遷移
                                UserViewCtrls[i].SelectState = 2;
                                break;
                            default:
                                break;
                        }
                    }
                    NowSelectViewNum = -1;
                    nMonitorSelectNo = -1;
                    nMonitorSelectSta = -1;
                    flgNoticeMonSelect = false;
                }
            }
        }
        #endregion 注視イベント処理

        #region モニタ分割スレッドイベント
        /// <summary>
        /// モニタ分割スレッドCLOSEイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void msw_onCloseWindow(object sender, EventArgs e)
        {
            // Detaches the two handlers that SplitScreen_Click attached, so a closed window no
            // longer calls back into this form.
            MonitorStyleWindow w = sender as MonitorStyleWindow;
            if (w != null)
            {
                //イベント解除
                w.onMonitoDivided -= msw_onMonitoDivided;
                w.onCloseWindow -= msw_onCloseWindow;
                w = null;
            }
        }

        /// <summary>
        /// モニタ分割スレッド内、「OKボタン」押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void msw_onMonitoDivided(object sender, RoutedEventArgs e)
        {
            MonitorStyleWindow w = sender as MonitorStyleWindow;
            if (w != null)
            {
                //操作ログ出力
                try
                {
                    // The split is logged only for the OTHER device type. For four views, the
                    // style number picks a letter: MonitorNumber 4 with MonitorStyle 2 logs 4C.
                    // Any other count, or an unknown style, logs the number itself.
                    if (w.GetDeviceType() == MonDevice.OTHER)
                    {
                        string StyleName;
                        if (w.MonitorNumber != 4)
                        {
                            StyleName = w.MonitorNumber.ToString();
                        }
                        else
                        {
                            switch(w.MonitorStyle)
                            {
                                case 0:
                                    StyleName = "4A";
                                    break;
                                case 1:
                                    StyleName = "4B";
                                    break;
                                case 2:
                                    StyleName = "4C";
                                    break;
                                case 3:
                                    StyleName = "4D";
                                    break;
                                default:
                                    StyleName = w.MonitorNumber.ToString();
                                    break;
                            }
                        }
                        clsMonOpeLog.Mon.Menu.Write(clsMonOpeLog.Mon.Menu.OpeType.Split, false, StyleName);                        
                    }
                }
                catch
                {
                }

                //選択デバイスから、分割通知
                EventObj event_obj = new EventObj();

                //イベント番号
                event_obj.FunctionNo = 10;

                // Function 10 carries the chosen division count and display pattern. It is sent
                // whether or not the logging above succeeded.
                clsMonitorDivNotification monDivNotice = new clsMonitorDivNotification();
                monDivNotice.MonitorDivID = w.MonitorNumber;
                monDivNotice.MonitorDispPattern = w.MonitorStyle;
                event_obj.MonDivNotice = monDivNotice;
                event_obj.MonitorWindowNumber = MonitorWindowNumber;

                mc.sendmessage(event_obj);
                event_obj = null;
            }
        }

        #endregion モニタ分割スレッドイベント


        #region タイトルメニューアイコンイベント

        /// <summary>
        /// 画面分割イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SplitScreen_Click(object sender, RoutedEventArgs e)
        {
            // Each click opens a new MonitorStyleWindow at this window's top-left corner with the
            // OTHER device preselected. The result comes back through msw_onMonitoDivided, and the
            // handlers are removed in msw_onCloseWindow.
            MonitorStyleWindow w = new MonitorStyleWindow();
            w.onMonitoDivided += new RoutedEventHandler(msw_onMonitoDivided);
            w.onCloseWindow += new EventHandler(msw_onCloseWindow);

            System.Windows.Point pt = new System.Windows.Point();
            pt = Mouse.GetPosition(this);
            pt = this.PointToScreen(pt);
            w.SelectMonitorID(MonDevice.OTHER);
            w.Top = this.Top;
            w.Left = this.Left;
            w.Show();
        }

        /// <summary>
        /// 画面全画面モードイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void MaxScreen_Click(object sender, RoutedEventArgs e)
        {
            // Full-screen switching is left entirely to chgFormSize.
            chgFormSize();
        }

        /// <summary>
        /// 画面全画面モードイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void MaxScreen_Click_Pre(object sender, RoutedEventArgs e, int type)
        {
            // Type 0 calls chgFormSize only from the Normal window state, and any other type only
            // from a non-Normal state. Popup choice 17 therefore acts only when the window is
            // Normal, and choice 18 only when it is not.
            if (type == 0)
            {
                if (WindowState == WindowState.Normal)
                {
                    chgFormSize();
                }
            }
            else
            {
                if (WindowState != WindowState.Normal)
                {
                    chgFormSize();
                }
            }
        }

        /// <summary>
        /// ロックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void MonitorLock_Click(object sender, RoutedEventArgs e)
        {
            //選択デバイスから、ロック通知
            EventObj event_obj = new EventObj();

            //イベント番号
            event_obj.FunctionNo = 11;

            // Function 11 with OnOff true, the same function number that popup actions 5 and 6
            // send.
            event_obj.OnOff = true;
            event_obj.MonitorWindowNumber = MonitorWindowNumber;
            mc.sendmessage(event_obj);
            event_obj = null;
        }

        /// <summary>
        /// ロック解除イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void MonitorUnLock_Click(object sender, RoutedEventArgs e) 
        {
            //選択デバイスから、ロック解除通知
            EventObj event_obj = new EventObj();

            //イベント番号
            event_obj.FunctionNo = 11;

            // Same function 11 with OnOff false.
            event_obj.OnOff = false;
            event_obj.MonitorWindowNumber = MonitorWindowNumber;
            mc.sendmessage(event_obj);
            event_obj = null;
        }

        /// <summary>
        /// OSDEnable送信
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Osd_on_Click(object sender, RoutedEventArgs e)
        {
            //選択デバイスから、OSD有効通知
            EventObj event_obj = new EventObj();

            //イベント番号
            event_obj.FunctionNo = 12;
            // Function 12, the same function number that popup actions 7 and 8 send.
            event_obj.OnOff = true;
            event_obj.MonitorWindowNumber = MonitorWindowNumber;
            mc.sendmessage(event_obj);
            event_obj = null;
        }

        /// <summary>
        /// OSDDesable送信
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Osd_off_Click(object sender, RoutedEventArgs e) 
        {
            //選択デバイスから、OSD無効通知
            EventObj event_obj = new EventObj();

            //イベント番号
            event_obj.FunctionNo = 12;
            // Same function 12 with OnOff false.
            event_obj.OnOff = false;
            event_obj.MonitorWindowNumber = MonitorWindowNumber;
            mc.sendmessage(event_obj);
            event_obj = null;
        }

        /// <summary>
        /// AVMDEnable送信
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Avmd_on_Click(object sender, RoutedEventArgs e)
        {
            //選択デバイスから、AVMD有効通知
            EventObj event_obj = new EventObj();

            //イベント番号
            event_obj.FunctionNo = 13;
            // Function 13, the same function number that popup actions 9 and 10 send.
            event_obj.OnOff = true;
            event_obj.MonitorWindowNumber = MonitorWindowNumber;
            mc.sendmessage(event_obj);
            event_obj = null;
        }

        /// <summary>
        /// AVMDDesable送信
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Avmd_off_Click(object sender, RoutedEventArgs e)
        {
            //選択デバイスから、AVMD無効通知
            EventObj event_obj = new EventObj();

            //イベント番号
            event_obj.FunctionNo = 13;
            // Same function 13 with OnOff false.
            event_obj.OnOff = false;
            event_obj.MonitorWindowNumber = MonitorWindowNumber;
            mc.sendmessage(event_obj);
            event_obj = null;
        }

        /// <summary>
        /// デジタルズーム
        /// </summary>
        /// <param name="x"></param>
        void zoom(int x, int viewNum)
        {
            // Digital zoom applies only to a selected, connected view with no privacy mask shown.
            // In face mode with view 0 selected, it is skipped while face recognition is working;
            // otherwise the face frames are cleared first.
            if (viewNum != -1 && UserViewCtrls[viewNum].ConnectFlg && !UserViewCtrls[viewNum].MaskShow)
            {

                //車番顔認証対象（機種取得できていてTrue ＆ 顔車認証対象の方式 ＆ 認証対象） ＆ 選択しているビューが1番
                if (_isFace && NowSelectViewNum == 0)
                {
                    //車番顔認証モード中でない
                    if (!UserViewCtrls[viewNum].IsFaceWorking)
                    {
                        //車番顔認証フレーム表示消去
                        UserViewCtrls[viewNum].ClearAllFaceFrame();
                        //デジタルズームON/OFF
                        zoom_sub(x, viewNum);
                    }
                }
                else
                {
                    //デジタルズームON/OFF
                    zoom_sub(x, viewNum);
                }
            }
        }

        /// <summary>
        /// デジタルズームメソッド
        /// </summary>
        /// <param name="x"></param>
        /// <param name="viewNum"></param>
        private void zoom_sub(int x, int viewNum)
        {
            // Zoom is stored as ten times the factor, so x 4 sets DigitalZoom to 40. Factor 1 is
            // always applied, while larger factors are ignored whenever the quad PTZ select area
            // is visible.
            if (x == 1 || !UserViewCtrls[viewNum].QuadPTZSelectAreaVisible)
            {
                UserViewCtrls[viewNum].DigitalZoom = x * 10;
            }
        }

        void zoom(int x)
        {
            // Applies to the selected view; with none selected (-1), the check in zoom(int, int)
            // stops it.
            zoom(x, NowSelectViewNum);
        }

        /// <summary>
        /// デジタルズーム×1
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Zoom_1_Click(object sender, RoutedEventArgs e)
        {
            this.zoom(1);

        }

        /// <summary>
        /// デジタルズーム×2
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Zoom_2_Click(object sender, RoutedEventArgs e) 
        {
            this.zoom(2);
        }

        /// <summary>
        /// デジタルズーム×4
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Zoom_4_Click(object sender, RoutedEventArgs e) 
        {
            this.zoom(4);
        }

        /// <summary>
        /// デジタルズーム×8
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Zoom_8_Click(object sender, RoutedEventArgs e)
        {
            this.zoom(8);
        }

        /// <summary>
        /// 音声受信ON
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Btn_AudioRecive_On_Click(object sender, RoutedEventArgs e)
        {
            // Receive audio is requested only when view 0 is selected (state 1 or 3). It is sent
            // as function 19, the same function number that popup actions 13 and 14 send.
            if (UserViewCtrls[0].SelectState == 3 || UserViewCtrls[0].SelectState == 1)
            {
                //選択デバイスから、音声受信ON通知
                EventObj event_obj = new EventObj();

                //イベント番号
                event_obj.FunctionNo = 19;
                event_obj.OnOff = true;
                event_obj.MonitorWindowNumber = MonitorWindowNumber;

                mc.sendmessage(event_obj);
                event_obj = null;
            }
        }

        /// <summary>
        /// 音声受信OFF
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Btn_AudioRecive_Off_Click(object sender, RoutedEventArgs e)
        {
            // Same condition and function 19 as the ON handler, with OnOff false.
            if (UserViewCtrls[0].SelectState == 3 || UserViewCtrls[0].SelectState == 1)
            {
                //選択デバイスから、音声受信OFF通知
                EventObj event_obj = new EventObj();

                //イベント番号
                event_obj.FunctionNo = 19;
                event_obj.OnOff = false;
                event_obj.MonitorWindowNumber = MonitorWindowNumber;

                mc.sendmessage(event_obj);
                event_obj = null;
            }
        }

        /// <summary>
        /// 音声送信ON
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Btn_AudioSend_On_Click(object sender, RoutedEventArgs e)
        {
            // Audio send works only when view 0 is the selected, visible view, and only for device
            // types 2 and 3. A send error mark is cleared first, and the send mark is shown only
            // when AudioSend returns 0.
            if (NowSelectViewNum == 0 && MonitorGrid.Children[NowSelectViewNum].IsVisible)
            {
                if (UserViewCtrls[NowSelectViewNum].AudioSndErrorMarkVisible == Visibility.Visible)
                {
                    UserViewCtrls[NowSelectViewNum].AudioSndErrorMarkVisible = Visibility.Hidden;
                }

                if (UserViewCtrls[NowSelectViewNum].DeviceType == 2 || UserViewCtrls[NowSelectViewNum].DeviceType == 3)
                {
                    int ret = UserViewCtrls[NowSelectViewNum].AudioSend(1);
                    if (ret == 0)
                    {
                        UserViewCtrls[NowSelectViewNum].AudioSndMarkVisible = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// 音声送信OFF
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Btn_AudioSend_Off_Click(object sender, RoutedEventArgs e)
        {
            // Visibility is checked on the view control here, but on the MonitorGrid child in the
            // ON handler. The send mark is hidden only when AudioSend returns 0.
            if (NowSelectViewNum == 0 && UserViewCtrls[NowSelectViewNum].IsVisible)
            {
                if (UserViewCtrls[NowSelectViewNum].AudioSndErrorMarkVisible == Visibility.Visible)
                {
                    UserViewCtrls[NowSelectViewNum].AudioSndErrorMarkVisible = Visibility.Hidden;
                }

                if (UserViewCtrls[NowSelectViewNum].DeviceType == 2 || UserViewCtrls[NowSelectViewNum].DeviceType == 3)
                {
                    int ret = UserViewCtrls[NowSelectViewNum].AudioSend(0);
                    if (ret == 0)
                    {
                        UserViewCtrls[NowSelectViewNum].AudioSndMarkVisible = Visibility.Hidden;
                    }
                }
            }
        }
        #endregion タイトルメニューアイコンイベント

        #region ログアウト

        /// <summary>
        /// ログアウトイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void BtnLogout_Click(object sender, RoutedEventArgs e)
        {
            //選択デバイスから、ログアウト通知
            if (mc != null)
            {
                // Function 22 with EndMyself requests the logout; without mc, nothing is sent.
                EventObj event_obj = new EventObj();
                event_obj.FunctionNo = 22;
                event_obj.EndFromMonitor = EndReason.EndMyself;

                event_obj.MonitorWindowNumber = MonitorWindowNumber;
                mc.sendmessage(event_obj);
            }
        }

        /// <summary>
        /// スナップショットで保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void BtnSnapShot_Click(object sender, RoutedEventArgs e)
        {
            if (NowSelectViewNum != -1)
            {
                // Offers JPEG (filter index 1) and BMP, with a default name built from the current
                // local time in yyyyMMddHHmmss form.
                SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                saveFileDialog1.Filter = "JPEG (*.JPG,*.JPEG,*.JPE,*.JFIF)|*.JPG;*.JPEG;*.JPE;*.JFIF|Bitmap Image(*.BMP)|*.BMP";
                saveFileDialog1.FileName = DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + ".jpg";
                saveFileDialog1.AddExtension = false;

                if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string fileName = saveFileDialog1.FileName;
                    string ext = Path.GetExtension(fileName);
                    var filter = saveFileDialog1.FilterIndex;
                    // The extension is made to match the chosen filter: a missing one is appended
                    // and a different one replaced. With JPEG chosen, shot becomes shot.jpg and
                    // shot.png also becomes shot.jpg. Only the listed spellings are kept, so
                    // shot.Jpg becomes shot.jpg too.
                    if (filter == 1)
                    {//JPEG
                        if (string.IsNullOrEmpty(ext))
                        {//拡張子無しのとき .jpgとしてファイル名変更
                            fileName += ".jpg";
                        }
                        else
                        {
                            switch (ext)
                            {
                                case ".JPG": break;
                                case ".JPEG": break;
                                case ".JPE": break;
                                case ".JFIF": break;
                                case ".jpg": break;
                                case ".jpeg": break;
                                case ".jpe": break;
                                case ".jfif": break;
                                default: //拡張子違うとき
                                    fileName = Path.ChangeExtension(fileName, ".jpg");
                                    break;
                            }
                        }
                        //選択した映像をjpegで保存
                        UserViewCtrls[NowSelectViewNum].SaveJpegImage(fileName);
                        OutputLog.OutputLog("MonitorWindow SaveJpegImage fileName[" + fileName + "]");
                    }
                    else
                    {//BMP
                        // BMP keeps only .BMP or .bmp as they are; shot.Bmp becomes shot.bmp, and
                        // shot becomes shot.bmp.
                        if (string.IsNullOrEmpty(ext))
                        {//拡張子無しのとき .bmpとしてファイル名変更
                            fileName += ".bmp";
                        }
                        else if (ext != ".BMP" && ext != ".bmp")
                        {
                            fileName = Path.ChangeExtension(fileName, ".bmp");
                        }

                        UserViewCtrls[NowSelectViewNum].SaveBitmapImage(fileName);
                        OutputLog.OutputLog("MonitorWindow SaveBitmapImage fileName[" + fileName + "]");
                    }
                    //操作ログ出力
                    try
                    {
                        // Logged only after an image was saved; a logging failure is swallowed.
                        clsMonOpeLog.Mon.Menu.Write(clsMonOpeLog.Mon.Menu.OpeType.SnapShot, false);
                    }
                    catch
                    {
                    }
                }
                // The dialog is disposed whether or not the user confirmed it.
                saveFileDialog1.Dispose();
                saveFileDialog1 = null;
            }
        }

        #endregion ログアウト
        #region HLS関連
        /// <summary>
        /// Sets HlsState on every view whose address and HTTP port together equal IPAPort. Views
        /// without an address are skipped, and a view already in that state is left alone, so only
        /// real changes are logged.
        /// </summary>
        private void UpdateHlsStatus(string IPAPort, int HlsState)
        {
            for (int i = 0; i < UserViewCtrls.Count; i++)
            {
                string IPAPortOrgIdx = UserViewCtrls[i].IPAddr;   //"192.168.1.12"

                if (!string.IsNullOrEmpty(IPAPortOrgIdx))
                {
                    IPAPortOrgIdx = IPAPortOrgIdx + ":" + UserViewCtrls[i].HttpPort.ToString();  //"192.168.1.12"+":"+ "80"

                    if ((IPAPortOrgIdx == IPAPort) && (UserViewCtrls[i].HlsState != HlsState))
                    {
                        //状態変化
                        UserViewCtrls[i].HlsState = HlsState;
                        OutputLog.OutputLog("MonitorWindow UpdateHlsStatus UserViewIDX=" + i.ToString() + " IPAPort=" + IPAPortOrgIdx + " HlsSts=" + HlsState.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the HLS status for an address and port in _HlsChkRecStatusList using the same
        /// IP:port key form; an address that is not listed reads as 0.
        /// </summary>
        private int GetHlsStsFromRecStatusList(string IPAddr, int PortNum)
        {
            var IpAPort = IPAddr + ":" + PortNum.ToString();
            int sts = 0; //ダウン
            if (_HlsChkRecStatusList.ContainsKey(IpAPort))
            {
                sts = _HlsChkRecStatusList[IpAPort];  //正常
            }
            return sts;
        }

        #endregion
        /// <summary>
        /// Refreshes one unit's recorder information in a fixed order: main recorders first, then
        /// redundancy status, then history.
        /// </summary>
        private void RecRdd_UpdateInfo(short unitId, string xmlStr_MainRecorder, string xmlStr_RecRddStatus, string xmlStr_RecRddHistory, string xmlStr_BackupRecorder)
        {
            OutputLog.OutputLog("### [Call]RecRdd_UpdateInfo Start");
            RecRdd_UpdateInfo_MainRec(unitId, xmlStr_MainRecorder);
            RecRdd_UpdateInfo_RecRddStatus(unitId, xmlStr_RecRddStatus);
            RecRdd_UpdateInfo_RecRddHistory(unitId, xmlStr_RecRddHistory);
            OutputLog.OutputLog("### [Call]RecRdd_UpdateInfo End");
        }

        private void RecRdd_UpdateInfo_MainRec(short unitId, string xmlStr)
        {
            try
            {
                // Any parse or query failure is swallowed, and _MainRecorderList is left as it was
                // up to that point.
                var xmlRoot = XElement.Parse(xmlStr);

                // Only recorders whose Model attribute contains ND4 or VideoInsight are taken.
                var recorders = from n in xmlRoot.Descendants("Recorder")
                                where n.Attribute("Model").Value.Contains("ND4") ||  n.Attribute("Model").Value.Contains("VideoInsight")
                                select n;

                foreach (var recorder in recorders)
                {
                    try
                    {
                        string strIPAddr = "";
                        string strIPPort = "";
                        int LogicalID = 0;
                        try
                        {
                            // Converting a missing attribute to string gives null, so a recorder
                            // without IPA or Port is skipped by the checks below.
                            strIPAddr = (string)recorder.Attribute("IPA");
                        }
                        catch (Exception)
                        {
                        }
                        if (string.IsNullOrEmpty(strIPAddr))
                        {
                            continue;
                        }
                        try
                        {
                            strIPPort = (string)recorder.Attribute("Port");
                        }
                        catch (Exception)
                        {
                        }
                        if (string.IsNullOrEmpty(strIPPort))
                        {
                            continue;
                        }

                        // The dictionary key is IP:port, the same key form used for the HLS status
                        // lookups.
                        strIPAddr = strIPAddr + ":";
                        strIPAddr = strIPAddr + strIPPort;
                        try
                        {
                            // Converting a missing or non-numeric LogicalID to int throws, and the
                            // catch then leaves it at 0.
                            LogicalID = (int)recorder.Attribute("LogicalID");
                        }
                        catch (Exception)
                        {
                        }

                        // LogicalID gets the unit number as a prefix unless it already carries it.
                        // For unit 3, LogicalID 12 gives 12 / 100000 = 0, which is not 3, so it
                        // becomes 300012, while 300012 is left as it is. A missing ID ends up as
                        // 300000.
                        if ((LogicalID / 100000) != unitId)
                        {
                            LogicalID = (unitId * 100000) + LogicalID;
                        }
                        //dic格納
                        try
                        {
                            // An address already present is overwritten, so the last recorder in
                            // the XML with that address wins; entries for addresses no longer in
                            // the XML stay in the list.
                            if (!_MainRecorderList.ContainsKey(strIPAddr))
                            {
                                _MainRecorderList.Add(strIPAddr, LogicalID);
                            }
                            else
                            {
                                _MainRecorderList[strIPAddr] = LogicalID;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                xmlRoot = null;
                recorders = null;
            }
            catch (Exception)
            {
            }
        }

        private void RecRdd_UpdateInfo_RecRddStatus(short unitId, string xmlStr)
        {
            try
            {
                var xmlRoot = XElement.Parse(xmlStr);
                DataRow[] findrows;
                // All rows of this unit are removed before any row is added, so the table holds
                // only what the latest XML reports for the unit. The filter compares UnitID with
                // the unit number as a quoted string. Since parsing runs first, a parse failure
                // leaves the old rows in place.
                findrows = _RecRddStatusTable.Select("UnitID = " + "\'" + unitId.ToString() + "\'");
                foreach (DataRow row in findrows)
                {
                    _RecRddStatusTable.Rows.Remove(row);
                }
                
                // Each MainRecorder element, whatever its model, is turned into one row.
                var recorders = from n in xmlRoot.Descendants("MainRecorder")
                                select n;

                foreach (var recorder in recorders)
                {
                    try
                    {
                        string strLogicalID = "";
                        short RedundantStatus = 0;
                        string strMainIPA = "";
                        string strMainPort = "";
                        string strBackupID = "";
                        string strBackupIPA = "";
                        string strBackupPort = "";
                        try
                        {
                            // All seven attributes are read in one block. A recorder whose
                            // RedundantStatus is missing or not an integer makes the conversion
                            // throw and is skipped completely.
                            strLogicalID = (string)recorder.Attribute("LogicalID");
                            RedundantStatus = (short)(int)recorder.Attribute("RedundantStatus");
                            strMainIPA = (string)recorder.Attribute("MainIPA");
                            strMainPort = (string)recorder.Attribute("MainPort");
                            strBackupID = (string)recorder.Attribute("BackupID");
                            strBackupIPA = (string)recorder.Attribute("BackupIPA");
                            strBackupPort = (string)recorder.Attribute("BackupPort");
                        }
                        catch (Exception)
                        {
                            continue;
                        }

                        try
                        {
                            // A row that cannot be built or added is dropped without affecting the
                            // other recorders.
                            DataRow dr = _RecRddStatusTable.NewRow();

                            dr["UnitID"] = unitId;
                            dr["LogicalID"] = strLogicalID;
                            dr["RedundantStatus"] = RedundantStatus;
                            dr["MainIPA"] = strMainIPA;
                            dr["MainPort"] = strMainPort;
                            dr["BackupID"] = strBackupID;
                            dr["BackupIPA"] = strBackupIPA;
                            dr["BackupPort"] = strBackupPort;

                            _RecRddStatusTable.Rows.Add(dr);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                xmlRoot = null;
                recorders = null;
            }
            catch (Exception)
            {
            }
        }
    }
}
