/*
 * Drives the monitor window's video slots (UserViewCtrls) from timers and registry settings.
 * RetryTimer_Tick first shows the error mark on a live slot whose play status is -1, and on a
 * later tick restarts that slot; chkMonTimer_Tick hides the mark once the status leaves -1.
 * readRegistFirst loads settings into the window's members at start. opeReflectChgRegist and
 * opeRegistryChgPerf re-read changed names, and the latter restreams live slots only when the
 * current split layout uses the changed value. View work is moved onto the Dispatcher thread when
 * needed, and opeStartServer connects the CGI decoder's events to this window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Shapes;
using System.IO;
using System.Management;
using System.Threading;

using LogLevel = CALRIVEX.Lib.WriteLog.LogLevel;


namespace CALRIVEX.monitor
{
    public partial class FrmMonitor : Window
    {
        #region 音声系イベント処理

        /// <summary>
        /// 音声受信エラー（スロットウィンドウに対して指定可能になる）
        /// </summary>
        /// <param name="lView"></param>
        /// <param name="error"></param>
        private void opeAudioRcvError(CALRIVEX.monitor.ImageWindow.UserView lView, bool error)
        {
            OutputLog.OutputLog("[Call]opeAudioRcvError", LogLevel.Trace);

            // Acts only while the receive mark is shown: the slot is muted, the mark is hidden
            // and, if error is true, the error mark is shown. If the mark is already hidden
            // nothing changes, so repeated calls have no further effect.
            if (lView.AudioRcvMarkVisible == System.Windows.Visibility.Visible)
            {
                // Muting happens only on the receive side. The error flag only decides whether the
                // error mark appears, so error false just mutes and hides the mark.
                lView.AudioRcvMute = 1;

                lView.AudioRcvMarkVisible = System.Windows.Visibility.Hidden;
                if (error == true)
                {
                    lView.AudioRcvErrorMarkVisible = System.Windows.Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 音声送信エラー（スロットウィンドウに対して指定可能になる）
        /// </summary>
        /// <param name="lView">スロット</param>
        /// <param name="error"></param>
        private void opeAudioSndErrorMark(CALRIVEX.monitor.ImageWindow.UserView lView, bool error)
        {
            OutputLog.OutputLog("[Call]opeAudioSndErrorMark", LogLevel.Trace);

            // Follows the same rule as the receive side but changes no mute value; only the send
            // mark and the send error mark are switched.
            if (lView.AudioSndMarkVisible == System.Windows.Visibility.Visible)
            {
                lView.AudioSndMarkVisible = System.Windows.Visibility.Hidden;
                if (error == true)
                {
                    lView.AudioSndErrorMarkVisible = System.Windows.Visibility.Visible;
                }
            }
        }

        #endregion


        /// <summary>
        /// リトライ(ライブ最優先用タイマー)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RetryTimer_Tick(object sender, EventArgs e)
        {
            // Every slot is checked on each tick. A failed live slot needs two ticks before it is
            // retried, one to show its error mark and a later one to restart it.
            for (int i = 0; i < UserViewCtrls.Count; i++)
            {
                // リトライマークの表示中で再初期中フラグが立っていない
                if (UserViewCtrls[i].ErrorMarkVisible == System.Windows.Visibility.Hidden && UserViewCtrls[i].GetPlayStatus == -1)
                {
                    // Tour中でない場合のみ
                    if (UserViewCtrls[i].blackPicture == false)
                    {
                        // First phase: a slot with play status -1 and a hidden mark gets its mark
                        // shown, unless blackPicture is set, in which case it stays unmarked and
                        // is never retried from here.
                        UserViewCtrls[i].ErrorMarkVisible = System.Windows.Visibility.Visible;
                        OutputLog.OutputLog("[EVENT]RetryTimer_Tick Retry-Live SetErrorMark [ViewNum]" + i, LogLevel.Debug);
                    }
                }
                else if (UserViewCtrls[i].ErrorMarkVisible == System.Windows.Visibility.Visible && UserViewCtrls[i].getPlayIconState == (int)Const.ICON_MODE.STATE_DEF)
                {
                    // Second phase: a marked slot is restarted only in the default icon state
                    // (STATE_DEF). A marked slot in any other icon state is passed over on every
                    // tick until its state changes.
                    OutputLog.OutputLog("[EVENT]RetryTimer_Tick Retry-Live", LogLevel.Trace);

                    // The privacy mask for the slot's address and channel is applied again before
                    // the stream restarts.
                    usrViewWrap_opeSetPrivacyMask(UserViewCtrls[i], UserViewCtrls[i].IPAddr, UserViewCtrls[i].DispCH);
                    if (i == 0)
                    {
                        // Only slot 0 gets opeAudioCheck before its restart; every other slot runs
                        // the same two remaining calls without it.
                        opeAudioCheck(i);
                        UserViewCtrls[i].SetMultiAutoStModeAndInetModeCAM();
                        // Success is not checked here. chkMonTimer_Tick hides the mark once the
                        // play status leaves -1, and a slot still at -1 keeps its mark and is
                        // retried again on a later tick.
                        opeLiveLocal(i, false);
                    }
                    else
                    {
                        UserViewCtrls[i].SetMultiAutoStModeAndInetModeCAM();
                        opeLiveLocal(i, false);
                    }
                }
            }
        }

        /// <summary>
        /// エラー監視タイマー
        /// 再生を行っている画面のエラーマークを非表示にする。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkMonTimer_Tick(object sender, EventArgs e)
        {
            // Hides the error mark of any slot whose play status is not -1. Together with
            // RetryTimer_Tick, this keeps a mark visible only while a slot's status is -1; slots
            // with a hidden mark are not touched.
            for (int i = 0; i < UserViewCtrls.Count; i++)
            {
                if (UserViewCtrls[i].ErrorMarkVisible == System.Windows.Visibility.Visible && UserViewCtrls[i].GetPlayStatus != -1)
                {
                    UserViewCtrls[i].ErrorMarkVisible = System.Windows.Visibility.Hidden;
                    OutputLog.OutputLog("[EVENT]chkMonTimer_Tick DeleteErrorMark [ViewNum]" + i, LogLevel.Debug);
                }
            }
        }

        /// <summary>
        /// Windows form用エラーハンドラー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Dispatcher_UnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // The exception message is logged at Debug level, and the process then ends at once
            // with exit code -1, so no unhandled Dispatcher exception is survived.
            OutputLog.OutputLog("[EVENT]Dispatcher_UnhandledException:[Message:" + e.Exception.Message + "]", LogLevel.Debug);

            Environment.Exit(-1);
        }


        /// <summary>
        /// レジストリ反映対象のオンオフ切り替え（リアルタイム反映）
        /// </summary>
        /// <param name="_RegistName"></param>
        private void opeReflectChgRegist(string _RegistName)
        {
            // Handles one changed registry value name per call; matched names take effect at once
            // without a restream. Names are compared case-sensitively, each matched branch
            // returns, and an unmatched name changes nothing.
            CALRIVEX.Lib.RegistryAccess.ClsRegAccess RegAccess = new CALRIVEX.Lib.RegistryAccess.ClsRegAccess();

            OutputLog.OutputLog("[CALL]opeReflectChgRegist", LogLevel.Trace);

            if (_RegistName.Equals("Day Format"))
            {
                // The new value is copied into every view. Views are updated on the Dispatcher
                // thread: the loop runs directly when already on it, and otherwise through Invoke.
                m_DayFormat = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\System", "Day Format", 0, 0, 4);
                RegAccess  = null;

                if (this.Dispatcher.CheckAccess())
                {
                    // 現在のスレッドがディスパッチャに関連づけられているスレッドかどうかチェック
                    foreach (var item2 in UserViewCtrls)
                    {
                        item2.m_DayFormat = m_DayFormat;
                    }
                }
                else
                {
                    Action act = delegate()
                    {
                        foreach (var item2 in UserViewCtrls)
                        {
                            item2.m_DayFormat = m_DayFormat;
                        }
                    };
                    // Invoke is synchronous, so when the return below runs every view already
                    // holds the new day format.
                    this.Dispatcher.Invoke(act, null);
                    act = null;
                }
                return;
            }
            else if (_RegistName.Equals("Time Format"))
            {
                // Follows the same pattern as Day Format, with the value copied into each view's
                // m_TimeFormat.
                m_TimeFormat = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\System", "Time Format", 0, 0, 1);
                RegAccess = null;
                if (this.Dispatcher.CheckAccess())
                {
                    // 現在のスレッドがディスパッチャに関連づけられているスレッドかどうかチェック
                    foreach (var item2 in UserViewCtrls)
                    {
                        item2.m_TimeFormat = m_TimeFormat;
                    }
                }
                else
                {
                    Action act = delegate()
                    {
                        foreach (var item2 in UserViewCtrls)
                        {
                            item2.m_TimeFormat = m_TimeFormat;
                        }
                    };
                    this.Dispatcher.Invoke(act, null);
                    act = null;
                }
                return;
            }
            else if (_RegistName.Equals("BorderColor"))
            {
                int nBorder = 0;

                // The border color is read into a local and applied to every slot through
                // ViewBorderColorChange.
                nBorder = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Monitor",
                                               "BorderColor",
                                               nBorder,
                                               (int)BorderColorDefine.BORDER_BLACK,
                                               (int)BorderColorDefine.BORDER_GRAY);

                //念のためUIスレッド内で実行
                Action act = delegate()
                {
                    ViewBorderColorChange(nBorder);
                };
                // Unlike the two format branches, this branch always goes through Invoke, even
                // when already on the Dispatcher thread.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, act);

                RegAccess = null;
                return;
            }
            else if (_RegistName.Equals("ImageSize"))
            {
                //画像サイズ
                int nImageSize = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Monitor",
                                                      "ImageSize",
                                                      (int)ImageSizeDefine.ImageSize_Recommended,
                                                      (int)ImageSizeDefine.ImageSize_Recommended,
                                                      (int)ImageSizeDefine.ImageSize_16_9);
                // Recommended and 16:9 write the matching width and height under Disp and send a
                // display-change event. The user-setting value is mapped back to one of those two
                // modes, and any other value does nothing.
                switch (nImageSize)
                {
                    case (int)ImageSizeDefine.ImageSize_Recommended:
                    case (int)ImageSizeDefine.ImageSize_16_9:

                        int Res_Height;
                        int Res_Width;

                        // Chooses between the Recommended pair of size constants and the fixed
                        // 16:9 pair.
                        if (nImageSize == (int)ImageSizeDefine.ImageSize_Recommended)
                        {
                            Res_Height = Recommended_Res_Height;
                            Res_Width  = Recommended_Res_Width;
                        }
                        else
                        {
                            Res_Height = Fix_16_9_Res_Heigt;
                            Res_Width  = Fix_16_9_Res_Width;
                        }

                        // コンパネに通知
                        RegAccess.setRegData(@"SOFTWARE\Lorvolin\ASM970\Monitor\Disp", "Width", Res_Width);
                        // Width and Height are stored before the event is built, so they are
                        // already in the registry when the event goes out.
                        RegAccess.setRegData(@"SOFTWARE\Lorvolin\ASM970\Monitor\Disp", "Height", Res_Height);

                        // The fncDispChange event carries this window's number and is sent only
                        // when mc exists; the registry writes above happen either way.
                        CALRIVEX.Lib.RemoteTransObject.EventObj vEvObj = new CALRIVEX.Lib.RemoteTransObject.EventObj();
                        vEvObj.FunctionNo = (int)fncFromServer.fncDispChange;
                        if (mc != null)
                        {
                            vEvObj.MonitorWindowNumber = this.MonitorWindowNumber;
                            mc.sendmessage(vEvObj);
                        }
                        vEvObj = null;
                        break;

                    case (int)ImageSizeDefine.ImageSize_UserSetting:
                        // The stored Disp width decides the mode written back. Exactly the 16:9
                        // width gives ImageSize_16_9; any other width, including the Recommended
                        // width or a custom one, gives ImageSize_Recommended.
                        int Res_2 = RegAccess.getRegDataPos(@"SOFTWARE\Lorvolin\ASM970\Monitor\Disp",
                                                            "Width",
                                                            Recommended_Res_Width);

                        if (Fix_16_9_Res_Width == Res_2)
                        {
                            RegAccess.setRegData(@"SOFTWARE\Lorvolin\ASM970\Monitor", "ImageSize", (int)ImageSizeDefine.ImageSize_16_9);
                        }
                        else
                        {
                            RegAccess.setRegData(@"SOFTWARE\Lorvolin\ASM970\Monitor", "ImageSize", (int)ImageSizeDefine.ImageSize_Recommended);
                        }
                        RegAccess = null;

                        return;
                }
            }
            else if ("PrivacyMask".Equals(_RegistName) && this.MonitorWindowNumber == 1)
            {
                // Only window 1 handles this name. blnPrivacyMaskOnPlay records whether masks are
                // applied to slots outside the default icon state. It flips only on a real change:
                // on with value 0 clears the masks, off with value 1 applies them, and a repeat of
                // the current value does nothing.
                int PrivacyMask = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Monitor", "PrivacyMask", 0, 0, 1);

                if (blnPrivacyMaskOnPlay == true)
                {
                    if (PrivacyMask == 0)
                    {
                        foreach (var item in UserViewCtrls)
                        {
                            // Only slots outside STATE_DEF that currently show a mask are cleared;
                            // slots in the default state keep theirs.
                            if (item.getPlayIconState != (int)Const.ICON_MODE.STATE_DEF
                                && item.MaskShow == true)
                            {
                                item.OpeClearPrivacyMask(false);
                            }
                        }
                        blnPrivacyMaskOnPlay = false;
                    }
                }
                else
                {
                    if (PrivacyMask == 1)
                    {
                        foreach (var item in UserViewCtrls)
                        {
                            if (item.getPlayIconState != (int)Const.ICON_MODE.STATE_DEF)
                            {
                                // Masks are applied to every slot outside STATE_DEF, whether or
                                // not a mask was already shown.
                                item.opeSetPrivacyMaskOnPlay();
                            }
                        }
                        blnPrivacyMaskOnPlay = true;
                    }
                }

                RegAccess = null;
                return;
            }
        }

        /// <summary>
        /// レジストリ反映(反映しようによって再生・再初期化が必要）
        /// </summary>
        /// <param name="chgRegList"></param>
        private void opeRegistryChgPerf(List<string> chgRegList)
        {
            // Gathers stream-related changes and decides, after the whole list, whether live
            // streams must be renewed and whether the text display must be reset. However many
            // names change, that means at most one restream and one reset.
            bool bln_reStreamNeeded = false;
            bool bln_resetVETextDispNeeded = false;

            OutputLog.OutputLog("[CALL]opeRegistryChgPerf", LogLevel.Trace);

            CALRIVEX.Lib.RegistryAccess.ClsRegAccess RegAccess = new CALRIVEX.Lib.RegistryAccess.ClsRegAccess();
            for (int i = 0; i < chgRegList.Count; i++)
            {
                if (chgRegList[i].Equals(@"JPEG Delivery Rate"))
                {
                    // A new JPEG delivery rate always forces a restream, whatever the split
                    // layout.
                    m_JpegRate = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance", "JPEG Delivery Rate", 30, 5, MAX_FRAME_RATE);
                    bln_reStreamNeeded = true;
                }

                // Resolution names begin with a backslash and the group name and end with the
                // split name. Each value is stored at index 0 to 3 for split_1, 4, 9 and 16. A
                // name ending in split_16 does not end in split_1, so these checks never overlap.
                if (chgRegList[i].StartsWith(@"\JPEG Resolution"))
                {
                    if (chgRegList[i].EndsWith("split_1"))
                    {
                        m_JpegResolution[0] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\JPEG Resolution",
                                                                   "split_1",
                                                                   1,
                                                                   0,
                                                                   10);
                        // Only DIV_1 uses the split_1 value. In any other layout the new value is
                        // stored and no restream is requested.
                        if (Now_Div_Id == DIV.DIV_1)
                        {
                            bln_reStreamNeeded = true;
                        }
                    }
                    else if (chgRegList[i].EndsWith("split_4"))
                    {
                        m_JpegResolution[1] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\JPEG Resolution",
                                                                   "split_4",
                                                                   1,
                                                                   0,
                                                                   10);

                        // DIV_4, 2, 3, 5, 6, 7, 10 and 13 use the split_4 value. For example, with
                        // Now_Div_Id at DIV_9 a split_4 change is stored but nothing restreams.
                        if (Now_Div_Id == DIV.DIV_4
                            || Now_Div_Id == DIV.DIV_10
                            || Now_Div_Id == DIV.DIV_13
                            || Now_Div_Id == DIV.DIV_7
                            || Now_Div_Id == DIV.DIV_2
                            || Now_Div_Id == DIV.DIV_3
                            || Now_Div_Id == DIV.DIV_5
                            || Now_Div_Id == DIV.DIV_6)
                        {
                            bln_reStreamNeeded = true;
                        }
                    }
                    else if (chgRegList[i].EndsWith("split_9"))
                    {
                        m_JpegResolution[2] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\JPEG Resolution",
                                                                   "split_9",
                                                                   2,
                                                                   1,
                                                                   10);
                        // DIV_9 and DIV_5 use the split_9 value, so DIV_5 restreams on a change to
                        // either split_4 or split_9.
                        if (Now_Div_Id == DIV.DIV_9 || Now_Div_Id == DIV.DIV_5)
                        {
                            bln_reStreamNeeded = true;
                        }
                    }
                    else if (chgRegList[i].EndsWith("split_16"))
                    {
                        m_JpegResolution[3] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\JPEG Resolution",
                                                                   "split_16",
                                                                   2,
                                                                   1,
                                                                   10);
                        // DIV_16, 13, 10, 7 and 6 use the split_16 value. All of these except
                        // DIV_16 also appear under split_4.
                        if (Now_Div_Id == DIV.DIV_16
                            || Now_Div_Id == DIV.DIV_13
                            || Now_Div_Id == DIV.DIV_10
                            || Now_Div_Id == DIV.DIV_7
                            || Now_Div_Id == DIV.DIV_6)
                        {
                            bln_reStreamNeeded = true;
                        }
                    }
                }

                // MPEG4 entries follow the same split-to-layout rules as JPEG, read from their own
                // registry key.
                if (chgRegList[i].StartsWith(@"\MPEG4 Resolution"))
                {
                    if (chgRegList[i].EndsWith("split_1"))
                    {
                        m_Mpeg4Resolution[0] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\MPEG4 Resolution",
                                                                    "split_1",
                                                                    1,
                                                                    0,
                                                                    2);
                        if (Now_Div_Id == DIV.DIV_1)
                        {
                            bln_reStreamNeeded = true;
                        }
                    }
                    else if (chgRegList[i].EndsWith("split_4"))
                    {
                        m_Mpeg4Resolution[1] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\MPEG4 Resolution",
                                                                    "split_4",
                                                                    1,
                                                                    0,
                                                                    2);
                        if (Now_Div_Id == DIV.DIV_4
                            || Now_Div_Id == DIV.DIV_10
                            || Now_Div_Id == DIV.DIV_13
                            || Now_Div_Id == DIV.DIV_7
                            || Now_Div_Id == DIV.DIV_2
                            || Now_Div_Id == DIV.DIV_3
                            || Now_Div_Id == DIV.DIV_5
                            || Now_Div_Id == DIV.DIV_6)
                        {
                            bln_reStreamNeeded = true;
                        }
                    }
                    else if (chgRegList[i].EndsWith("split_9"))
                    {
                        m_Mpeg4Resolution[2] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\MPEG4 Resolution",
                                                                    "split_9",
                                                                    2,
                                                                    0,
                                                                    2);
                        if (Now_Div_Id == DIV.DIV_9 || Now_Div_Id == DIV.DIV_5)
                        {
                            bln_reStreamNeeded = true;
                        }
                    }
                    else if (chgRegList[i].EndsWith("split_16"))
                    {
                        m_Mpeg4Resolution[3] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\MPEG4 Resolution",
                                                                    "split_16",
                                                                    2,
                                                                    0,
                                                                    2);
                        if (Now_Div_Id == DIV.DIV_16
                            || Now_Div_Id == DIV.DIV_13
                            || Now_Div_Id == DIV.DIV_10
                            || Now_Div_Id == DIV.DIV_7
                            || Now_Div_Id == DIV.DIV_6)
                        {
                            bln_reStreamNeeded = true;
                        }
                    }
                }
                // H264
                if (chgRegList[i].StartsWith(@"\H264 Resolution"))
                {
                    if (chgRegList[i].EndsWith("split_1"))
                    {
                        // The H264 bounds are taken from the MIN and MAX entries of
                        // SupposedResolutions.
                        m_H264Resolution[0] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\H264 Resolution",
                                                                   "split_1",
                                                                   0,
                                                                   CALRIVEX.Lib.RegistryAccess.ClsRegAccess.SupposedResolutions["MIN"],
                                                                   CALRIVEX.Lib.RegistryAccess.ClsRegAccess.SupposedResolutions["MAX"]);

                        // A value that is not one of the SupposedResolutions values is replaced by
                        // 0 in memory only. The registry keeps what was read, whereas
                        // readRegistFirst also writes the replacement back.
                        if (CALRIVEX.Lib.RegistryAccess.ClsRegAccess.SupposedResolutions.ContainsValue(m_H264Resolution[0]) == false)
                        {
                            m_H264Resolution[0] = 0;
                        }
                        if (Now_Div_Id == DIV.DIV_1)
                        {
                            bln_reStreamNeeded = true;
                        }
                    }
                    else if (chgRegList[i].EndsWith("split_4"))
                    {
                        m_H264Resolution[1] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\H264 Resolution",
                                                                   "split_4",
                                                                   0,
                                                                   CALRIVEX.Lib.RegistryAccess.ClsRegAccess.SupposedResolutions["MIN"],
                                                                   CALRIVEX.Lib.RegistryAccess.ClsRegAccess.SupposedResolutions["MAX"]);
                        if (CALRIVEX.Lib.RegistryAccess.ClsRegAccess.SupposedResolutions.ContainsValue(m_H264Resolution[1]) == false)
                        {
                            m_H264Resolution[1] = 0;
                        }
                        if (Now_Div_Id == DIV.DIV_4
                            || Now_Div_Id == DIV.DIV_10
                            || Now_Div_Id == DIV.DIV_13
                            || Now_Div_Id == DIV.DIV_7
                            || Now_Div_Id == DIV.DIV_2
                            || Now_Div_Id == DIV.DIV_3
                            || Now_Div_Id == DIV.DIV_5
                            || Now_Div_Id == DIV.DIV_6)
                        {
                            bln_reStreamNeeded = true;
                        }
                    }
                    else if (chgRegList[i].EndsWith("split_9"))
                    {
                        m_H264Resolution[2]  = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\H264 Resolution",
                                                                    "split_9",
                                                                    640,
                                                                    CALRIVEX.Lib.RegistryAccess.ClsRegAccess.SupposedResolutions["MIN"],
                                                                    CALRIVEX.Lib.RegistryAccess.ClsRegAccess.SupposedResolutions["MAX"]);

                        // For split_9 and split_16 the replacement value is 640 instead of 0.
                        if (CALRIVEX.Lib.RegistryAccess.ClsRegAccess.SupposedResolutions.ContainsValue(m_H264Resolution[2]) == false)
                        {
                            m_H264Resolution[2] = 640;
                        }
                        if (Now_Div_Id == DIV.DIV_9 || Now_Div_Id == DIV.DIV_5)
                        {
                            bln_reStreamNeeded = true;
                        }
                    }
                    else if (chgRegList[i].EndsWith("split_16"))
                    {
                        m_H264Resolution[3] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\H264 Resolution",
                                                                   "split_16",
                                                                   640,
                                                                   CALRIVEX.Lib.RegistryAccess.ClsRegAccess.SupposedResolutions["MIN"],
                                                                   CALRIVEX.Lib.RegistryAccess.ClsRegAccess.SupposedResolutions["MAX"]);

                        if (CALRIVEX.Lib.RegistryAccess.ClsRegAccess.SupposedResolutions.ContainsValue(m_H264Resolution[3]) == false)
                        {
                            m_H264Resolution[3] = 640;
                        }
                        if (Now_Div_Id == DIV.DIV_16
                            || Now_Div_Id == DIV.DIV_13
                            || Now_Div_Id == DIV.DIV_10
                            || Now_Div_Id == DIV.DIV_7
                            || Now_Div_Id == DIV.DIV_6)
                        {
                            bln_reStreamNeeded = true;
                        }
                    }
                }
                //Quick Sync Video
                if (chgRegList[i].Equals("Quick Sync Video"))
                {
                    m_QuickSyncVideo = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance",
                                                            "Quick Sync Video",
                                                            0,
                                                            0,
                                                            1);

                    // Switching Quick Sync Video always forces a restream, whatever the layout.
                    bln_reStreamNeeded = true;
                }

                // Text Disp
                if(chgRegList[i].Equals(@"TextDisp") == true)
                {
                    // TextDisp and DispPos never cause a restream; they only request
                    // resetVETextDisp after the loop.
                    bln_resetVETextDispNeeded = true;
                }

                // Disp Pos
                if(chgRegList[i].Equals(@"DispPos") == true)
                {
                    bln_resetVETextDispNeeded = true;
                }

                // H.264 Stream number
                if (chgRegList[i].StartsWith(@"\H.264Stream number"))
                {
                    // Stream number entries use the same split-to-layout rules as the resolution
                    // entries, with values from 1 to 4.
                    if (chgRegList[i].EndsWith("split_1"))
                    {
                        m_H264StreamNo[0] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\H.264Stream number",
                                                                 "split_1",
                                                                 1,
                                                                 1,
                                                                 4);
                        if (Now_Div_Id == DIV.DIV_1)
                        {
                            bln_reStreamNeeded = true;
                        }
                    }
                    else if (chgRegList[i].EndsWith("split_4"))
                    {
                        m_H264StreamNo[1] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\H.264Stream number",
                                                                 "split_4",
                                                                 1,
                                                                 1,
                                                                 4);
                        if (Now_Div_Id == DIV.DIV_4
                            || Now_Div_Id == DIV.DIV_10
                            || Now_Div_Id == DIV.DIV_13
                            || Now_Div_Id == DIV.DIV_7
                            || Now_Div_Id == DIV.DIV_2
                            || Now_Div_Id == DIV.DIV_3
                            || Now_Div_Id == DIV.DIV_5
                            || Now_Div_Id == DIV.DIV_6)
                        {
                            bln_reStreamNeeded = true;
                        }
                    }
                    else if (chgRegList[i].EndsWith("split_9"))
                    {
                        m_H264StreamNo[2] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\H.264Stream number",
                                                                 "split_9",
                                                                 1,
                                                                 1,
                                                                 4);
                        if (Now_Div_Id == DIV.DIV_9 || Now_Div_Id == DIV.DIV_5)
                        {
                            bln_reStreamNeeded = true;
                        }
                    }
                    else if (chgRegList[i].EndsWith("split_16"))
                    {
                        m_H264StreamNo[3] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\H.264Stream number",
                                                                 "split_16",
                                                                 1,
                                                                 1,
                                                                 4);
                        if (Now_Div_Id == DIV.DIV_16
                            || Now_Div_Id == DIV.DIV_13
                            || Now_Div_Id == DIV.DIV_10
                            || Now_Div_Id == DIV.DIV_7
                            || Now_Div_Id == DIV.DIV_6)
                        {
                            bln_reStreamNeeded = true;
                        }
                    }
                }
            }

            RegAccess = null;

            // 解像度変更の場合
            if (bln_reStreamNeeded)
            {
                // Runs before the text reset when both are needed, and moves itself onto the
                // Dispatcher thread when required.
                setRenewResStream();
            }

            if(bln_resetVETextDispNeeded)
            {
                // Runs once after all names are processed, and after any restream has finished.
                resetVETextDisp();
            }
        }

        /// <summary>
        /// 再生ストリーム種別の変更
        /// </summary>
        private void setRenewResStream()
        {
            OutputLog.OutputLog("[CALL]setRenewResStream", LogLevel.Trace);

            // opeRenewResStream always runs on the Dispatcher thread. From another thread, the
            // synchronous Invoke makes the caller wait until every slot has been renewed.
            if (this.Dispatcher.CheckAccess())
            {
                // 現在のスレッドがディスパッチャに関連づけられているスレッドかどうかチェック
                opeRenewResStream();
            }
            else
            {
                Action act = delegate()
                {
                    opeRenewResStream();
                };
                this.Dispatcher.Invoke(act, null);
                act = null;
            }
        }


        /// <summary>
        ///  再生ストリーム種別の変更
        /// </summary>
        private void opeRenewResStream()
        {
            OutputLog.OutputLog("[CALL]opeRenewResStream", LogLevel.Trace);

            // Only visible slots in the default icon state are renewed; all others are skipped and
            // keep their current streams.
            foreach (var viewCtrl in UserViewCtrls)
            {
                if (viewCtrl.IsVisible == true)
                {
                    var state = viewCtrl.getPlayIconState;
                    if (state == (int)Const.ICON_MODE.STATE_DEF)
                    {
                        // The live rate, resolution and setMulticastAutoStartAndInetMode settings
                        // are reapplied from the members just updated, in that order, before any
                        // restart.
                        setLiveRate(viewCtrl.viewNum);

                        //Resの設定
                        setResolutionALL(viewCtrl.viewNum);

                        viewCtrl.setMulticastAutoStartAndInetMode();

                        if (viewCtrl.BeforeConnectFlg)
                        {
                            // The flag is cleared before opeLiveLocal, so a slot restarts at most
                            // once per pass. Slots without the flag keep the new settings and are
                            // not restarted.
                            viewCtrl.BeforeConnectFlg = false;

                            opeLiveLocal(viewCtrl.viewNum, false);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 初期化(レジストリ)
        /// </summary>
        private void readRegistFirst()
        {
            // Loads every registry setting at start: window position and size, border color, fit
            // mode, privacy mask and all stream settings later revised by opeRegistryChgPerf. It
            // loops over UserViewCtrls, so only views that already exist get the border color and
            // fit mode.
            CALRIVEX.Lib.RegistryAccess.ClsRegAccess RegAccess = new CALRIVEX.Lib.RegistryAccess.ClsRegAccess();

            OutputLog.OutputLog("[CALL]readRegistFirst", LogLevel.Trace);

            int DispTop = 0;
            int DispLeft = 0;

            // Windows 2 to 4 read position values with a _2, _3 or _4 suffix; window 1 and any
            // other number read the plain Top and Left.
            switch (this.MonitorWindowNumber)
            {
                case 2:
                {
                    DispTop = RegAccess.getRegDataPos(@"SOFTWARE\Lorvolin\ASM970\Monitor\Disp", "Top_2", 0);
                    DispLeft = RegAccess.getRegDataPos(@"SOFTWARE\Lorvolin\ASM970\Monitor\Disp", "Left_2", 0);
                    break;
                }
                case 3:
                {
                    DispTop = RegAccess.getRegDataPos(@"SOFTWARE\Lorvolin\ASM970\Monitor\Disp", "Top_3", 0);
                    DispLeft = RegAccess.getRegDataPos(@"SOFTWARE\Lorvolin\ASM970\Monitor\Disp", "Left_3", 0);
                    break;
                }
                case 4:
                {
                    DispTop = RegAccess.getRegDataPos(@"SOFTWARE\Lorvolin\ASM970\Monitor\Disp", "Top_4", 0);
                    DispLeft = RegAccess.getRegDataPos(@"SOFTWARE\Lorvolin\ASM970\Monitor\Disp", "Left_4", 0);
                    break;
                }
                default:
                {
                    DispTop = RegAccess.getRegDataPos(@"SOFTWARE\Lorvolin\ASM970\Monitor\Disp", "Top", 0);
                    DispLeft = RegAccess.getRegDataPos(@"SOFTWARE\Lorvolin\ASM970\Monitor\Disp", "Left", 0);
                    break;
                }
            }

            // Width and Height fall back to the Recommended size constants of ClsRegAccess.
            m_lngDispWidth  = RegAccess.getRegDataPos(@"SOFTWARE\Lorvolin\ASM970\Monitor\Disp", "Width", CALRIVEX.Lib.RegistryAccess.ClsRegAccess.Recommended_Res_Width);
            m_lngDispHeight = RegAccess.getRegDataPos(@"SOFTWARE\Lorvolin\ASM970\Monitor\Disp", "Height", CALRIVEX.Lib.RegistryAccess.ClsRegAccess.Recommended_Res_Height);

            // If the saved rectangle overlaps no attached screen, the window moves to 0,0 and
            // keeps its size. Example: Left 5000 with width 1280 on a single screen 1920 pixels
            // wide spans 5000 to 6280, overlaps nothing, and is placed at the origin.
            System.Drawing.Rectangle DispRect = new System.Drawing.Rectangle(DispLeft, DispTop, (int)m_lngDispWidth, (int)m_lngDispHeight);
            bool bln_adjust = false;
            foreach (Screen scr in System.Windows.Forms.Screen.AllScreens)
            {
                if (scr.Bounds.IntersectsWith(DispRect) == true)
                {
                    bln_adjust = true;
                    break;
                }
            }
            if (bln_adjust == false)
            {
                DispLeft = 0;
                DispTop = 0;
            }

            this.Top = DispTop;
            this.Left = DispLeft;

            this.Width = m_lngDispWidth;
            this.Height = m_lngDispHeight;

            int nBorderColor = 0;
            nBorderColor = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Monitor",
                                                "BorderColor",
                                                nBorderColor,
                                                (int)BorderColorDefine.BORDER_BLACK,
                                                (int)BorderColorDefine.BORDER_GRAY);

            // Here the border color is applied directly, without going through Invoke.
            ViewBorderColorChange(nBorderColor);

            // The same fit mode is given to every view.
            int pictureFitMode = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Monitor", "FitMode", 0, 0, 1);

            foreach (var item2 in UserViewCtrls)
            {
                item2.PictureFitMode = pictureFitMode;
            }

            int PrivacyMask = 0;
            // PrivacyMask is read only for window 1; other windows keep 0. The flag is only ever
            // set to true here, never cleared.
            if (this.MonitorWindowNumber == 1)
            {
                PrivacyMask = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Monitor", "PrivacyMask", 0, 0, 1);
            }
            if (PrivacyMask == 1)
            {
                blnPrivacyMaskOnPlay = true;
            }

            // These reads fill the same members, with the same keys, that opeRegistryChgPerf later
            // updates on change.
            m_JpegRate = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance", "JPEG Delivery Rate", 30, 5, MAX_FRAME_RATE);
            m_JpegResolution[0] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\JPEG Resolution", "split_1", 1, 0, 10);
            m_JpegResolution[1] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\JPEG Resolution", "split_4", 1, 0, 10);
            m_JpegResolution[2] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\JPEG Resolution", "split_9", 2, 1, 10);
            m_JpegResolution[3] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\JPEG Resolution", "split_16", 2, 1, 10);
            m_Mpeg4Resolution[0] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\MPEG4 Resolution", "split_1", 1, 1, 2);
            m_Mpeg4Resolution[1] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\MPEG4 Resolution", "split_4", 1, 1, 2);
            m_Mpeg4Resolution[2] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\MPEG4 Resolution", "split_9", 2, 1, 2);
            m_Mpeg4Resolution[3] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\MPEG4 Resolution", "split_16", 2, 1, 2);
            // An H264 resolution that is not in SupposedResolutions is corrected both in memory
            // and in the registry, so after start-up the stored value is one of the allowed
            // values.
            m_H264Resolution[0] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\H264 Resolution", "split_1", 0, CALRIVEX.Lib.RegistryAccess.ClsRegAccess.SupposedResolutions["MIN"], CALRIVEX.Lib.RegistryAccess.ClsRegAccess.SupposedResolutions["MAX"]);
            if (CALRIVEX.Lib.RegistryAccess.ClsRegAccess.SupposedResolutions.ContainsValue(m_H264Resolution[0]) == false)
            {
                m_H264Resolution[0] = 0;
                RegAccess.setRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\H264 Resolution", "split_1", m_H264Resolution[0]);
            }
            m_H264Resolution[1] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\H264 Resolution", "split_4", 0, CALRIVEX.Lib.RegistryAccess.ClsRegAccess.SupposedResolutions["MIN"], CALRIVEX.Lib.RegistryAccess.ClsRegAccess.SupposedResolutions["MAX"]);
            if (CALRIVEX.Lib.RegistryAccess.ClsRegAccess.SupposedResolutions.ContainsValue(m_H264Resolution[1]) == false)
            {
                m_H264Resolution[1] = 0;
                RegAccess.setRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\H264 Resolution", "split_4", m_H264Resolution[1]);
            }
            m_H264Resolution[2] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\H264 Resolution", "split_9", 640, CALRIVEX.Lib.RegistryAccess.ClsRegAccess.SupposedResolutions["MIN"], CALRIVEX.Lib.RegistryAccess.ClsRegAccess.SupposedResolutions["MAX"]);
            if (CALRIVEX.Lib.RegistryAccess.ClsRegAccess.SupposedResolutions.ContainsValue(m_H264Resolution[2]) == false)
            {
                m_H264Resolution[2] = 640;
                RegAccess.setRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\H264 Resolution", "split_9", m_H264Resolution[2]);
            }
            m_H264Resolution[3] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\H264 Resolution", "split_16", 640, CALRIVEX.Lib.RegistryAccess.ClsRegAccess.SupposedResolutions["MIN"], CALRIVEX.Lib.RegistryAccess.ClsRegAccess.SupposedResolutions["MAX"]);
            if (CALRIVEX.Lib.RegistryAccess.ClsRegAccess.SupposedResolutions.ContainsValue(m_H264Resolution[3]) == false)
            {
                m_H264Resolution[3] = 640;
                RegAccess.setRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\H264 Resolution", "split_16", m_H264Resolution[3]);
            }
            // Stream numbers are read for all four splits.
            m_H264StreamNo[0] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\H.264Stream number", "split_1", 1, 1, 4);
            m_H264StreamNo[1] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\H.264Stream number", "split_4", 1, 1, 4);
            m_H264StreamNo[2] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\H.264Stream number", "split_9", 1, 1, 4);
            m_H264StreamNo[3] = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance\H.264Stream number", "split_16", 1, 1, 4);

            m_QuickSyncVideo = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance", "Quick Sync Video", 0, 0, 1);

            int useDecoderBlock = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Monitor", "UseAsDecoder", 0, 0, 1);
            // Only a value of 1 turns blnUseAsDecoder on; this method never turns it off.
            if(useDecoderBlock == 1 )
            {
                blnUseAsDecoder = true;
            }

            // Disp Mode and H264ColorRangeMode are only stored in members; nothing here applies
            // them to views.
            m_DispMode = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance", "Disp Mode", 0, 0, 1);

            // H264カラーレンジ拡張切り換え
            m_H264ColorRangeMode = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Monitor", "H264ColorRangeMode", 0, 0, 1);

            RegAccess = null;
        }

        /// <summary>
        /// 指定色に外枠色を変更
        /// </summary>
        /// <param name="nBorderColor"></param>
        private void ViewBorderColorChange(int nBorderColor)
        {
            string szLogData = string.Empty;
            szLogData = "[CALL]ViewBorderColorChange nBorderColor [" + nBorderColor.ToString() + "]";
            OutputLog.OutputLog(szLogData, LogLevel.Trace);

            // Applies one color value to every slot in list order; with no slots nothing happens.
            for (int i = 0; i < UserViewCtrls.Count; i++)
            {
                UserViewCtrls[i].BorderColorChange(nBorderColor);
            }
        }

        /// <summary>
        /// CGIデコーダを起動
        /// </summary>
        private void opeStartServer()
        {
            OutputLog.OutputLog("[CALL]opeStartServer", LogLevel.Trace);
            // A new decoder is created for this window number, and each handler is attached right
            // after. Handlers such as CgiDecoeder_PSAPISettingEvent check whether they are on the
            // Dispatcher thread and switch to it when not.
            CgiDecoeder = new ClsCGIDecode(MonitorWindowNumber);
            CgiDecoeder.CGIErrorEvent += new MyErrorHandler(CGI_ErrorEvent);
            CgiDecoeder.MonDivEvent += new MyMonitorSetHandler(CgiDecoeder_MonDivEvent);
            CgiDecoeder.MonInfoEvent += new MyMonitorInfoHandler(CgiDecoeder_MonInfoEvent);

            CgiDecoeder.PSAPISettingEvent += new
                                             MyPSAPISetHandler(CgiDecoeder_PSAPISettingEvent);

            CgiDecoeder.SyncPlayInfoEvent += new
                                             MySyncPlayInfoHandler(CgiDecoeder_SyncPlayInfoEvent);

            CgiDecoeder.AVMDInfoEvent += new
                                         MyAVMDInfoHandler(CgiDecoeder_AVMDInfoEvent);

            CgiDecoeder.MonitorOffEvent += new
                                           MyMonitorOffHandler(CgiDecoeder_MonitorOffEvent);

            CgiDecoeder.AudioEvent += new MyAudioHandler(CgiDecoeder_AudioEvent);

            //HTTP POSTデータによるTOUR操作
            CgiDecoeder.TourStatusEvent += new MyTourStatusHandler(CgiDecoeder_TourStatusEvent);

            CgiDecoeder.MonSelDispEvent += new MyMonSelDispHandler(CgiDecoeder_MonSelDispEvent);
        }

        /// <summary>
        /// pageinit時にCGIデコーダから呼び出される
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="PSAPISettingList"></param>
        private void CgiDecoeder_PSAPISettingEvent(object sender,
                                                   Dictionary<int, CALRIVEX.monitor.ImageWindow.ClsPSAPISetting> PSAPISettingList)
        {
            OutputLog.OutputLog("[EVENT]CgiDecoeder_PSAPISettingEvent", LogLevel.Trace);

            // Off the Dispatcher thread, opePSAPISet runs through a synchronous Invoke and the
            // method returns. The settings are therefore applied once and only on the UI thread,
            // and the caller waits until that is done.
            if (this.Dispatcher.CheckAccess() == false)
            {
                PSAPISet_Delegate PSAPISetdel = new PSAPISet_Delegate(opePSAPISet);
                this.Dispatcher.Invoke(PSAPISetdel, PSAPISettingList);
                return;
            }
            opePSAPISet(PSAPISettingList);
        }
    }
}
