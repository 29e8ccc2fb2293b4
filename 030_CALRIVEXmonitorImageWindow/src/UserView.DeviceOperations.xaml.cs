/*
 * Routes playback, display, caption, box, audio and multicast requests from a UserView to the
 * hosted control that matches DeviceType. DeviceType_ASR500 goes to userEvAPI once the
 * windowsFormsHost2 child exists, and DeviceType_VISVR goes to userViAPI once the
 * windowsFormsHost3 child exists. Every other type goes to the UserPsapi hosted in
 * windowsFormsHost1. Each branch first checks that its host has a child; if it has none, nothing
 * is called and value-returning members give -1 (or null for GetTitle). For DeviceType_ASR500,
 * PlayControl, ClearImage and GetPicturePosition raise an event instead of calling userEvAPI while
 * getPlayIconState is 0 and a handler is attached. Most operations write their arguments and
 * result to lOutLog.
 */
using System;
using System.Windows;
using CALRIVEX.Lib.ipropsapi;
using CALRIVEX.Lib.WriteLog;

namespace CALRIVEX.monitor.ImageWindow
{
    /// <summary>
    /// 機器への操作（再生制御・タイトル・図形・画像消去など）
    /// DeviceTypeにより、ASR500はUserEvAPI（マルチライブ中は親画面へのイベント）、VISVRはUserVIAPI、
    /// それ以外はUserPsapiへ振り分ける（PlayLiveと同じ振り分け）。
    /// ASR500・VISVRの装置に無い操作は何もせず0を返す。
    /// </summary>
    public partial class UserView
    {
        #region 状態の定数
        /// <summary>
        /// 選択状態（SelectStateの値）
        /// </summary>
        public static class SELECT_STATE
        {
            /// <summary>通常接続</summary>
            public const int NONE = 0;
            /// <summary>選択中</summary>
            public const int SINGLE = 1;
            /// <summary>同時再生中（非選択）</summary>
            public const int UNSELECTED = 2;
            /// <summary>同時再生中（選択）</summary>
            public const int SYNCED = 3;
        }

        /// <summary>
        /// 再生アイコンの状態（getPlayIconStateの値）
        /// </summary>
        public static class PLAY_STATE
        {
            /// <summary>再生中以外（ライブ）</summary>
            public const int NONE_PLAY_VIEW = 0;
        }

        /// <summary>
        /// 同時再生マークの表示状態（getSyncMarkVisibleと比べる）
        /// 呼び出し側は一致したときを同時再生として扱う。同時再生中は同期マークが表示されている。
        /// </summary>
        public static class SYNCED_STATE
        {
            public static readonly Visibility OFF = Visibility.Visible;
        }

        /// <summary>
        /// ズーム・パン・チルトの値を受け取っていないことを表す値（FCropZoom、FCropPanTiltは移動なしとして扱う）
        /// </summary>
        public const int NON_RECV_VALUE = 1000;

        /// <summary>
        /// 親画面へのエラー通知の値
        /// </summary>
        private static class Common
        {
            /// <summary>
            /// EventNo（0は受信のEventObj.EVENT_RECV。エラーは次の番号：値を示す呼び出し元は無い）
            /// </summary>
            public enum EventObj
            {
                Error = 1,
            }

            /// <summary>
            /// OccurredError
            /// </summary>
            public enum ErrorOccurred : byte
            {
                Occurred = 1,
            }
        }
        #endregion

        #region 再生制御

        /// <summary>
        /// 再生制御
        /// </summary>
        /// <param name="CommandB">コマンド</param>
        /// <param name="speed">速度</param>
        /// <param name="mode">モード</param>
        /// <returns>結果値</returns>
        public int PlayControl(int CommandB, int speed, int mode)
        {
            // ret starts at -1, so a branch whose host has no child returns -1; the log line below
            // is written in every case.
            int ret = -1;
            if (DeviceType == DeviceType_ASR500)
            {
                if (windowsFormsHost2.Child != null)
                {
                    // With getPlayIconState 0 and a handler on evPlayControl, the command goes out
                    // as an event and 0 is returned regardless of what the handler does; mode is
                    // not passed on this branch or on the userEvAPI one.
                    if (getPlayIconState == 0 && evPlayControl != null)
                    {
                        evPlayControl(this, new PlayControlArgs(CommandB, speed));
                        ret = 0;
                    }
                    else
                    {
                        ret = userEvAPI.PlayControl(CommandB, speed);
                    }
                }
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                if (windowsFormsHost3.Child != null)
                {
                    // userViAPI takes no mode argument, so mode only reaches the UserPsapi branch.
                    ret = userViAPI.PlayControl(CommandB, speed);
                }
            }
            else if (windowsFormsHost1.Child != null)
            {
                ret = ((UserPsapi)windowsFormsHost1.Child).PlayControl(CommandB, speed, mode);
            }
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " PlayControl CommandB:[" + CommandB.ToString() + "] speed:[" + speed.ToString() + "] mode:[" + mode.ToString() + "] ret[" + ret.ToString() + "]", LogLevel.Info);
            return ret;
        }

        /// <summary>
        /// 録画再生開始
        /// </summary>
        /// <param name="channel">チャンネル</param>
        /// <param name="timeDate">再生開始時刻（nullは最新）</param>
        /// <param name="mode">モード</param>
        /// <returns>結果値</returns>
        public int Play(int channel, string timeDate, int mode)
        {
            int ret = -1;
            if (DeviceType == DeviceType_ASR500)
            {
                if (windowsFormsHost2.Child != null)
                {
                    // The channel number is mapped through ASR500CameraIndex before it reaches
                    // userEvAPI; mode is not used for this device type.
                    ret = userEvAPI.Play(ASR500CameraIndex(channel), timeDate);
                }
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                if (windowsFormsHost3.Child != null)
                {
                    // The channel argument is ignored here: the camera comes from curVISVRCamID,
                    // cast to uint.
                    ret = userViAPI.Play((uint)curVISVRCamID, timeDate);
                }
            }
            else if (windowsFormsHost1.Child != null)
            {
                ret = ((UserPsapi)windowsFormsHost1.Child).Play(channel, timeDate, mode);
            }
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " Play channel:[" + channel.ToString() + "] time:[" + timeDate + "] mode:[" + mode.ToString() + "] ret[" + ret.ToString() + "]", LogLevel.Info);
            return ret;
        }

        /// <summary>
        /// 時刻指定の再生位置移動
        /// </summary>
        /// <param name="timeDate">時刻</param>
        /// <param name="isDst">夏時間</param>
        /// <returns>結果値</returns>
        public int PlayControlByTime(string timeDate, int isDst)
        {
            int ret = -1;
            if (DeviceType == DeviceType_ASR500)
            {
                if (windowsFormsHost2.Child != null)
                {
                    // For DeviceType_ASR500 the move is made by starting Play again on the camera
                    // index for DispCH at the requested time; isDst is not passed.
                    ret = userEvAPI.Play(ASR500CameraIndex(DispCH), timeDate);
                }
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                if (windowsFormsHost3.Child != null)
                {
                    // isDst is not passed to userViAPI.
                    ret = userViAPI.PlayControlByTime(timeDate);
                }
            }
            else if (windowsFormsHost1.Child != null)
            {
                // The third argument is always passed as 0.
                ret = ((UserPsapi)windowsFormsHost1.Child).PlayControlByTime(timeDate, isDst, 0);
            }
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " PlayControlByTime time:[" + timeDate + "] isDst:[" + isDst.ToString() + "] ret[" + ret.ToString() + "]", LogLevel.Info);
            return ret;
        }

        /// <summary>
        /// 再生速度の取得
        /// </summary>
        public int GetPlaySpeed
        {
            get
            {
                // The speed is not read from userEvAPI, so DeviceType_ASR500 always gives -1.
                if (DeviceType == DeviceType_ASR500)
                {
                    return -1;
                }
                if (DeviceType == DeviceType_VISVR)
                {
                    if (windowsFormsHost3.Child != null)
                        return userViAPI.Speed;
                    return -1;
                }
                if (windowsFormsHost1.Child != null)
                    return ((UserPsapi)windowsFormsHost1.Child).GetPlaySpeed;
                return -1;
            }
        }

        /// <summary>
        /// 再生状態の取得
        /// </summary>
        public int GetPlayStatus
        {
            get
            {
                if (DeviceType == DeviceType_ASR500)
                {
                    if (windowsFormsHost2.Child != null)
                    {
                        // While getPlayIconState is 0, MonitorInfoUpdate refreshes
                        // ASR500MonitorInfo, and only if its WindowHandle is this view's
                        // userEvAPI.Handle is the cached ASR500PlayStatus returned; otherwise the
                        // status comes from userEvAPI.PSAPIPlayStatus.
                        if (getPlayIconState == 0)
                        {
                            MonitorInfoUpdate();
                            if (ASR500MonitorInfo.WindowHandle == userEvAPI.Handle)
                                return ASR500PlayStatus;
                        }
                        return userEvAPI.PSAPIPlayStatus;
                    }
                    return -1;
                }
                if (DeviceType == DeviceType_VISVR)
                {
                    if (windowsFormsHost3.Child != null)
                        return userViAPI.PSAPIPlayStatus;
                    return -1;
                }
                if (windowsFormsHost1.Child != null)
                    return ((UserPsapi)windowsFormsHost1.Child).GetPlayStatus;
                return -1;
            }
        }

        /// <summary>
        /// 同時再生の時刻合わせ
        /// </summary>
        public int MultiSyncTime(string syncTime, int isDst)
        {
            int ret = -1;
            // Unlike PlayControlByTime, isDst reaches the control for every device type here.
            if (DeviceType == DeviceType_ASR500)
            {
                if (windowsFormsHost2.Child != null)
                    ret = userEvAPI.MultiSyncTime(syncTime, isDst);
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                if (windowsFormsHost3.Child != null)
                    ret = userViAPI.MultiSyncTime(syncTime, isDst);
            }
            else if (windowsFormsHost1.Child != null)
            {
                ret = ((UserPsapi)windowsFormsHost1.Child).MultiSyncTime(syncTime, isDst);
            }
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " MultiSyncTime time:[" + syncTime + "] isDst:[" + isDst.ToString() + "] ret[" + ret.ToString() + "]", LogLevel.Info);
            return ret;
        }

        /// <summary>
        /// 同時再生の一時停止
        /// </summary>
        public int MultiSyncPause()
        {
            int ret = -1;
            // Same routing as MultiSyncTime, with no arguments and no event path for
            // DeviceType_ASR500.
            if (DeviceType == DeviceType_ASR500)
            {
                if (windowsFormsHost2.Child != null)
                    ret = userEvAPI.MultiSyncPause();
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                if (windowsFormsHost3.Child != null)
                    ret = userViAPI.MultiSyncPause();
            }
            else if (windowsFormsHost1.Child != null)
            {
                ret = ((UserPsapi)windowsFormsHost1.Child).MultiSyncPause();
            }
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " MultiSyncPause ret[" + ret.ToString() + "]", LogLevel.Info);
            return ret;
        }
        #endregion

        #region 表示

        /// <summary>
        /// 画像消去
        /// </summary>
        public void ClearImage()
        {
            if (DeviceType == DeviceType_ASR500)
            {
                if (windowsFormsHost2.Child != null)
                {
                    // As in PlayControl, an attached evClearImage handler takes the request while
                    // getPlayIconState is 0, and userEvAPI is not called.
                    if (getPlayIconState == 0 && evClearImage != null)
                    {
                        evClearImage(this, new EventArgs());
                    }
                    else
                    {
                        userEvAPI.ClearImage();
                    }
                }
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                if (windowsFormsHost3.Child != null)
                    userViAPI.ClearImage();
            }
            else if (windowsFormsHost1.Child != null)
            {
                ((UserPsapi)windowsFormsHost1.Child).ClearImage();
            }
            // The log line is written whatever branch ran, including when no hosted child exists.
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " ClearImage", LogLevel.Info);
        }

        /// <summary>
        /// 画像の描画範囲（PicturePos*）の更新
        /// </summary>
        public int GetPicturePosition
        {
            get
            {
                // Reading this property has side effects: it asks the device control for the
                // picture position, or raises evGetPicturePosition, on every read, and returns
                // only the result code.
                int ret = -1;
                if (DeviceType == DeviceType_ASR500)
                {
                    if (windowsFormsHost2.Child != null)
                    {
                        if (getPlayIconState == 0 && evGetPicturePosition != null)
                        {
                            // The event path returns 0 regardless of what the handler does.
                            evGetPicturePosition(this, new EventArgs());
                            ret = 0;
                        }
                        else
                        {
                            ret = userEvAPI.GetPicturePosition();
                        }
                    }
                }
                else if (DeviceType == DeviceType_VISVR)
                {
                    if (windowsFormsHost3.Child != null)
                        ret = userViAPI.GetPicturePosition();
                }
                else if (windowsFormsHost1.Child != null)
                {
                    ret = ((UserPsapi)windowsFormsHost1.Child).GetPicturePosition();
                }
                return ret;
            }
        }

        /// <summary>
        /// テロップ（OSD）の表示・消去
        /// </summary>
        public int TitleOperation(int id, int command, string text, int xPosition, int yPosition, int align, string font, int fontSize, int foreColor, int borderColor, int style)
        {
            int ret = -1;
            if (DeviceType == DeviceType_ASR500)
            {
                // DeviceType_ASR500 returns 0 without checking its host, so callers see success
                // although no caption is drawn.
                ret = 0;
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                if (windowsFormsHost3.Child != null)
                    ret = userViAPI.TitleOperation(id, command, text, xPosition, yPosition, align, font, fontSize, foreColor, borderColor, style);
            }
            else if (windowsFormsHost1.Child != null)
            {
                ret = ((UserPsapi)windowsFormsHost1.Child).TitleOperation(id, command, text, xPosition, yPosition, align, font, fontSize, foreColor, borderColor, style);
            }
            // Logged at Debug rather than Info, and only id, command and text are recorded.
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " TitleOperation id:[" + id.ToString() + "] command:[" + command.ToString() + "] text:[" + text + "] ret[" + ret.ToString() + "]", LogLevel.Debug);
            return ret;
        }

        /// <summary>
        /// テロップ（OSD）の文字列の取得
        /// </summary>
        public string GetTitle(int id)
        {
            // Neither DeviceType_ASR500 nor DeviceType_VISVR gives a title, so null is the answer
            // both for them and for a missing UserPsapi child.
            if (DeviceType == DeviceType_ASR500 || DeviceType == DeviceType_VISVR)
            {
                return null;
            }
            if (windowsFormsHost1.Child != null)
            {
                return ((UserPsapi)windowsFormsHost1.Child).GetTitle(id);
            }
            return null;
        }

        /// <summary>
        /// 図形（マスク・枠）の表示・消去
        /// </summary>
        public int BoxOperation(int id, int command, int color, int size, int xTopLeft, int yTopLeft, int xBottomRight, int yBottomRight)
        {
            int ret = -1;
            // Only the UserPsapi branch draws boxes; the other two device types report 0 without a
            // call.
            if (DeviceType == DeviceType_ASR500 || DeviceType == DeviceType_VISVR)
            {
                ret = 0;
            }
            else if (windowsFormsHost1.Child != null)
            {
                ret = ((UserPsapi)windowsFormsHost1.Child).BoxOperation(id, command, color, size, xTopLeft, yTopLeft, xBottomRight, yBottomRight);
            }
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " BoxOperation id:[" + id.ToString() + "] command:[" + command.ToString() + "] ret[" + ret.ToString() + "]", LogLevel.Debug);
            return ret;
        }

        /// <summary>
        /// デジタルズーム中の表示位置移動
        /// </summary>
        public int DigitalZoomMove(int x, int y)
        {
            // Unlike most operations here, this method and SetIntelligentView write no log line.
            if (DeviceType == DeviceType_ASR500 || DeviceType == DeviceType_VISVR)
            {
                return 0;
            }
            if (windowsFormsHost1.Child != null)
            {
                return ((UserPsapi)windowsFormsHost1.Child).DigitalZoomMove(x, y);
            }
            return -1;
        }

        /// <summary>
        /// インテリジェント表示の設定
        /// </summary>
        public int SetIntelligentView(int type, int command)
        {
            if (DeviceType == DeviceType_ASR500 || DeviceType == DeviceType_VISVR)
            {
                return 0;
            }
            if (windowsFormsHost1.Child != null)
            {
                return ((UserPsapi)windowsFormsHost1.Child).SetIntelligentView(type, command);
            }
            return -1;
        }
        #endregion

        #region 音声・配信

        /// <summary>
        /// 音声送信の開始(1)・停止(0)
        /// </summary>
        public int AudioSend(int command)
        {
            int ret = -1;
            // Audio sending only reaches the UserPsapi branch; the other two device types return
            // 0.
            if (DeviceType == DeviceType_ASR500 || DeviceType == DeviceType_VISVR)
            {
                ret = 0;
            }
            else if (windowsFormsHost1.Child != null)
            {
                ret = ((UserPsapi)windowsFormsHost1.Child).AudioSend(command);
            }
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " AudioSend command:[" + command.ToString() + "] ret[" + ret.ToString() + "]", LogLevel.Info);
            return ret;
        }

        /// <summary>
        /// マルチキャスト配信設定の対象外のボックス型番なら1
        /// </summary>
        public int checkUniMultiMode()
        {
            // uniMultiExceptModel is searched for this view's Model; a match gives 1, anything
            // else 0.
            return uniMultiExceptModel.Contains(this.Model) ? 1 : 0;
        }

        /// <summary>
        /// マルチキャスト自動配信とインターネットモードを決めて、カメラへマルチキャスト自動配信を設定する
        /// </summary>
        public int SetMultiAutoStModeAndInetModeCAM()
        {
            // setMulticastAutoStartAndInetMode runs for every device type, before the early return
            // for DeviceType_ASR500 and DeviceType_VISVR.
            setMulticastAutoStartAndInetMode();
            if (DeviceType == DeviceType_ASR500 || DeviceType == DeviceType_VISVR)
            {
                // No log line is written on this return.
                return 0;
            }
            int ret = -1;
            if (windowsFormsHost1.Child != null)
            {
                // MulticastAutoConf 2 or 3 gives command 1; any other value, for example 0 or 1,
                // gives 0.
                int command = (MulticastAutoConf == 2 || MulticastAutoConf == 3) ? 1 : 0;
                // DispCH, StreamFormat and StreamNumber are this view's current values.
                ret = ((UserPsapi)windowsFormsHost1.Child).SetMultiAutoStMode(DispCH, command, StreamFormat, StreamNumber);
            }
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " SetMultiAutoStModeAndInetModeCAM MulticastAutoConf:[" + MulticastAutoConf.ToString() + "] ret[" + ret.ToString() + "]", LogLevel.Info);
            return ret;
        }
        #endregion
    }
}
