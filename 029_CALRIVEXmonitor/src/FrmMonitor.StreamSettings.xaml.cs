/*
 * Stream settings for the monitor's views: turns layout, resolution and stream choices into values
 * on the UserViewCtrls entries, hands out MPEG4/H264 ports, drives alarm-border and selection
 * colours, and starts the command server whose messages are moved onto the UI thread. The set*
 * methods share one pattern: compute the new value, and if it differs while ConnectFlg is set,
 * call DisConnect and then SettingDisp before storing it. DisConnect also undoes sync-play setup,
 * releasing shared recorder connections through the per-address counts in SyncPlayManageIPAddr.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.IO.Pipes;
using System.Web;
using System.Security.Cryptography;

using CALRIVEX.Lib.Common;
using CALRIVEX.Lib.WriteLog;
using CALRIVEX.Lib.XML;
using CALRIVEX.monitor.ImageWindow;
using CALRIVEX.monitor.WriteLog;
using CALRIVEX.monitor.RemoteTransObject;

using System.Windows.Media.Effects;

namespace CALRIVEX.monitor
{
    /// <summary>
    /// FrmMonitor
    /// </summary>
	public partial class FrmMonitor : Window
	{
        #region メソッド

        #region 再生レート設定
        /// <summary>
        /// 再生レート設定
        /// </summary>
        private void setPlayRate(int i)
        {
            // The JPEG rate is scaled by ten and divided by the numeric value of the current
            // layout enum, with integer truncation; for example m_JpegRate 30 with a divisor of 4
            // gives 300 / 4 = 75 before chgRate snaps it to a candidate.
            int nRate = m_JpegRate * 10 / (short)Now_Div_Id;
            int nPlayRate = chgRate(nRate, _playRateArray);
            // Only this view's transfer rate changes, and m_JpegRateSetting records the JPEG rate
            // the applied value came from.
            UserViewCtrls[i].TransFrameRate = nPlayRate;
            m_JpegRateSetting = m_JpegRate;

            OutputLog.OutputLog("[CALL]setPlayRate rate=" + nPlayRate.ToString() + ", split=" + Now_Div_Id, LogLevel.Debug);
        }

        /// <summary>
        /// レートを候補の値に変換する
        /// </summary>
        private int chgRate(int rate, int[] rateArray)
        {
            // Assumes rateArray is ascending and returns the entry just before the first later
            // entry that exceeds rate. If no later entry exceeds it, or the array has fewer than
            // two entries, the rate comes back unchanged. With candidates {1, 5, 10, 30}: rate 12
            // fails 12 < 5 and 12 < 10 and passes 12 < 30, so the result is 10; rate 40 stays 40;
            // rate 0 becomes 1.
            int nResult = rate;

            for (int i = 0; i < rateArray.Length - 1; i++)
            {
                if (rate < rateArray[i + 1])
                {
                    nResult = rateArray[i];
                    break;
                }
            }

            OutputLog.OutputLog("[CALL]chgRate " + rate.ToString() + " => " + nResult.ToString(), LogLevel.Debug);
            return nResult;
        }
        #endregion

        #region 切断
        /// <summary>
        /// 切断
        /// </summary>
        private void DisConnect(int viewNum)
		{
            // The view is released in one of three ways: playback outside sync is stopped and
            // closed; playback in sync is stopped and cleared, and its share of the recorder
            // connection is released; live view has its audio and stream stopped and its decoder
            // detached. Afterwards ConnectFlg is copied to BeforeConnectFlg.
            OutputLog.OutputLog("[CALL]DisConnect ViewNum[" + viewNum.ToString() + "]", LogLevel.Debug);

            int ret;
            // Any play icon other than PLAY_NONE means recorder playback rather than live view.
            if (UserViewCtrls[viewNum].getPlayIconState != PlayIconState.PLAY_NONE)
            {
                // A hidden sync mark means the view plays on its own, not as a member of a
                // synchronised group.
                if (UserViewCtrls[viewNum].getSyncMarkVisible == Visibility.Hidden)
                {
                    // 現在のフレーム位置を取得
                    if (flgUseMonToCon)
                    {
                        string strFrameTime = UserViewCtrls[viewNum].GetFrameTime;
                        // The frame time is cut to the length of TIME_FORMAT_TEXT before it is
                        // kept in SpecialPlayTime. A shorter string clears SpecialPlayTime
                        // instead.
                        if (strFrameTime.Length >= TIME_FORMAT_TEXT.Length)
                        {
                            UserViewCtrls[viewNum].SpecialPlayTime = strFrameTime.Substring(0, TIME_FORMAT_TEXT.Length);
                        }
                        else
                        {
                            UserViewCtrls[viewNum].SpecialPlayTime = null;
                        }
                    }

                    UserViewCtrls[viewNum].playTimerEnabled(false);

                    // The play timer is stopped first, and the view is closed only when the stop
                    // command returns 0. A nonzero result leaves it open.
                    ret = UserViewCtrls[viewNum].PlayControl(0, 1, 0);
                    if (ret == 0)
                    {
                        UserViewCtrls[viewNum].Close();
                    }
                }
                else
                {
                    // 解除側
                    CALRIVEX.monitor.ImageWindow.UserView view = UserViewCtrls[viewNum];

                    // Sync release: the mark is hidden, playback stopped and the picture cleared
                    // before the shared connection is released.
                    view.setSyncMarkVisible(Visibility.Hidden);
                    
                    view.playTimerEnabled(false);
                    view.PlayControl(0, 1, 0);

                    view.ClearImage();

                    string strIP = view.IPAddr;
                    // SyncPlayManageIPAddr counts the extra views sharing one recorder connection.
                    // The opener sets it to 0, and each view that joins adds 1. While the count is
                    // above 0 this view only detaches, and the count drops. A view that finds 0
                    // closes the connection and removes the entry. Example: three views on one
                    // address give a count of 2, and releasing them yields 1, then 0, then Close.
                    if (SyncPlayManageIPAddr.ContainsKey(strIP))
                    {
                        if (SyncPlayManageIPAddr[strIP] > 0)
                        {
                            view.DisConnect();
                            SyncPlayManageIPAddr[strIP]--;
                        }
                        else
                        {
                            view.Close();
                            SyncPlayManageIPAddr.Remove(strIP);
                        }
                    }
                    else
                    {
                        view.Close();
                    }

                    // These values undo the sync settings of 1, 0 and 1 that SyncPlayTimer_Tick
                    // applies when a view joins.
                    view.HttpTimeout = 5;                   // Http通信のタイムアウト時間(Sec)
                    view.SkipRecordGap = 1;
                    view.OnRecordStatusEnable = 0;
                    view.setPlayIconState(PlayIconState.PLAY_NONE, 0);
                    if (CgiDecoeder != null)
                    {
                        CgiDecoeder.setPlayState(viewNum, CgiDecoeder.CGIPLAYStatus[0]);
                    }
                }
            }
            else if (!UserViewCtrls[viewNum].bgwIsBusy)
            {
                // The live branch runs only when no background worker is busy, and audio is
                // stopped before the stream command.
                opeAudioStop(viewNum);

                ret = UserViewCtrls[viewNum].PlayControl(1, 1, 0);
                if (ret != 0)
                {
                    // The return code is reduced to its top digit group times 1000 plus its last
                    // three digits, using truncating integer division. For example, ret =
                    // -10000003 gives -1 * 1000 + (-3) = -1003, and ret = -20000456 gives -2456.
                    long errorCode = ret / 10000000 * 1000 + ret % 1000;
                    // For -1003 the background worker is started. While bgwIsBusy reports it
                    // running, the flag update at the end leaves ConnectFlg set.
                    if (errorCode == -1003L && !UserViewCtrls[viewNum].bgwIsBusy)
                    {
                        UserViewCtrls[viewNum].bgw_start();
                    }
                }
                else
                {
                    OutputLog.OutputLog("DisConnect:viewNum[" + viewNum.ToString() + "] DisConnectHDR()", LogLevel.Debug);
                    DisConnectHDR(viewNum);
                }
            }

			// 接続フラグを更新
			UserViewCtrls[viewNum].BeforeConnectFlg	= UserViewCtrls[viewNum].ConnectFlg;
			// ConnectFlg stays set while a background worker is busy, so the view still counts as
			// connected.
			if (!UserViewCtrls[viewNum].bgwIsBusy)
			{
				UserViewCtrls[viewNum].ConnectFlg = false;
			}
        }
        #endregion

        #region 解像度設定No
        /// <summary>
        /// 解像度設定No
        /// </summary>
        private void setResolutionNum(int i, int nRes)
		{
			// An index not listed below keeps this RES_QVGA default.
			int nSetRes = RES_QVGA;

			OutputLog.OutputLog("[CALL]setResolution(" + i.ToString() + ", " + nRes.ToString() + ")", LogLevel.Info);

			// The index is not ordered by size throughout: 0 to 3 select RES_4VGA, RES_VGA,
			// RES_QVGA and RES_QQVGA, and 4 to 10 select RES_2992 through RES_800 in listed order.
			switch (nRes)
			{
				case 3:
					nSetRes = RES_QQVGA;
					break;
				case 2:
					nSetRes = RES_QVGA;
					break;
				case 1:
					nSetRes = RES_VGA;
					break;
				case 0:
					nSetRes = RES_4VGA;
					break;
				case 4:
					nSetRes = RES_2992;
					break;
				case 5:
					nSetRes = RES_2816;
					break;
				case 6:
					nSetRes = RES_2560;
					break;
				case 7:
					nSetRes = RES_2048;
					break;
				case 8:
					nSetRes = RES_1920;
					break;
				case 9:
					nSetRes = RES_1280;
					break;
				case 10:
					nSetRes = RES_800;
					break;
			}
            // An unchanged resolution does nothing, so repeating the call does not reconnect a
            // view. A change on a connected view first disconnects it and raises SettingDisp, then
            // stores the value.
            if (UserViewCtrls[i].JPEGResolution != nSetRes)
			{
				// 通信中の場合に拡大・縮小すると、一度切断してから拡大・縮小を行う
				if (UserViewCtrls[i].ConnectFlg)
				{
					DisConnect(i);
					SettingDisp(i);
				}
                OutputLog.OutputLog("PS-API No" + i.ToString() + " SetResolutionNum:" + nRes, LogLevel.Info);
                UserViewCtrls[i].JPEGResolution = nSetRes;
            }
		}
        #endregion

        #region スキン設定MPEG4解像度
        /// <summary>
        /// スキン設定MPEG4解像度
        /// </summary>
        private void setMpeg4ResolutionNum(int i, int nRes)
        {
            // Only 1 (RES_VGA) and 2 (RES_QVGA) are recognised; any other index yields RES_QVGA.
            int nSetRes = RES_QVGA;

            OutputLog.OutputLog("[CALL]setMpeg4ResolutionNum(" + i.ToString() + ", " + nRes.ToString() + ")", LogLevel.Info);

            switch (nRes)
            {
                case 1:
                    nSetRes = RES_VGA;
                    break;
                case 2:
                    nSetRes = RES_QVGA;
                    break;
            }
            if (UserViewCtrls[i].MPEG4Resolution != nSetRes)
            {
                // 通信中の場合に拡大・縮小すると、一度切断してから拡大・縮小を行う
                if (UserViewCtrls[i].ConnectFlg)
                {
                    DisConnect(i);
                    SettingDisp(i);
                }
                OutputLog.OutputLog("PS-API No" + i.ToString() + " setMpeg4ResolutionNum:" + nRes, LogLevel.Info);
                UserViewCtrls[i].MPEG4Resolution = nSetRes;
            }
        }
        #endregion

        #region 解像度設定H264
        /// <summary>
        /// 解像度設定H264
        /// </summary>
        private void setH264ResolutionNum(int i, int nRes)
        {
            // The default is overwritten at once, because nRes is taken as the resolution value
            // itself rather than as an index.
            int nSetRes = RES_QVGA;

            OutputLog.OutputLog("[CALL]setH264ResolutionNum(" + i.ToString() + ", " + nRes.ToString() + ")", LogLevel.Info);

            nSetRes = nRes;
            // Zero means keep the current H264 resolution, which makes the comparison below equal
            // and the call a no-op apart from logging.
            if (nSetRes == 0)
            {
                nSetRes = UserViewCtrls[i].H264Resolution;
            }
            if (UserViewCtrls[i].H264Resolution != nSetRes)
            {
                // 通信中の場合に拡大・縮小すると、一度切断してから拡大・縮小を行う
                if (UserViewCtrls[i].ConnectFlg)
                {
                    DisConnect(i);
                    SettingDisp(i);
                }
                OutputLog.OutputLog("PS-API No" + i.ToString() + " setH264ResolutionNum:" + nRes, LogLevel.Info);
                UserViewCtrls[i].H264Resolution = nSetRes;
            }
        }
        #endregion

        #region スキン設定H264ストリーム名
        /// <summary>
        /// スキン設定H264ストリーム名
        /// </summary>
        private void setH264StreamNum(int i, int nStreamNum)
        {
            OutputLog.OutputLog("[CALL]setH264StreamNum ViewNum:" + i.ToString() + ", StremNo:[ " + nStreamNum + "]", LogLevel.Info);
            setH264StreamNum_sub(i, nStreamNum, UserViewCtrls[i].StreamFormat, UserViewCtrls[i].IPAddr, UserViewCtrls[i].DispCH);
        }

        private void setH264StreamNum_sub(int viewNum, int StreamNum, int StreamFormat, string IPA, int CH )
        {
            OutputLog.OutputLog("[CALL]setH264StreamNum_sub viewNum:[" + viewNum.ToString() + "], StremNo:[" + StreamNum + "], StreamFormat:[" + StreamFormat + "], IPA:[" + IPA + "], CH:[" + CH + "]", LogLevel.Debug);
            // getMaxStreamNumber gives the stream count for this address and channel. A negative
            // result is treated as 2.
            int nMaxStreamNum = getMaxStreamNumber(IPA, CH);

            if (nMaxStreamNum < 0)
            {
                // ストリーム数が取得できない場合は2とする
                nMaxStreamNum = 2;

                OutputLog.OutputLog("$$$ MaxStreamNum = getMaxStreamNumber(IPA, CH); " + nMaxStreamNum, LogLevel.Info);
            }

            // ストリーム数補正
            if (StreamFormat == 1)
            {
                // With StreamFormat 1 the device maximum is ignored, and only values of 3 or more
                // are lowered to 2. Other formats clamp to the maximum: a request of 4 with a
                // maximum of 3 gives 3, and a request of 2 stays 2.
                if (StreamNum >= 3)
                {
                    StreamNum = 2;

                    OutputLog.OutputLog("$$$ StreamNum = 2", LogLevel.Info);
                }

            }
            else
            {
                 if (nMaxStreamNum < StreamNum)
                {
                    StreamNum = nMaxStreamNum;
                    OutputLog.OutputLog("$$$ SreamNum(MaxStreamNum < StreamNum): " + StreamNum, LogLevel.Info);
                }
                else
                {
                    OutputLog.OutputLog("$$$ !(MaxStreamNum < StreamNum): " + StreamNum, LogLevel.Info);               
                }
            }

            OutputLog.OutputLog("$$$ !(MaxStreamNum < StreamNum): " + StreamNum, LogLevel.Info);               

            // A changed stream number on a connected view forces DisConnect and SettingDisp before
            // the new number is stored; an equal one changes nothing.
            if (UserViewCtrls[viewNum].StreamNumber != StreamNum)
            {
                // 通信中の場合に拡大・縮小すると、一度切断してから拡大・縮小を行う
                if (UserViewCtrls[viewNum].ConnectFlg)
                {
                    DisConnect(viewNum);
                    SettingDisp(viewNum);
                }
                OutputLog.OutputLog("PS-API No" + viewNum.ToString() + " SetStreamNum:" + StreamNum, LogLevel.Info);
                UserViewCtrls[viewNum].StreamNumber = StreamNum;
            }
        }

        private void setStreamNum(DIV div_id, int viewNum, int StreamFormat, string IPA, int CH)
        {
            // ストリーム数を決定する
            int nStreamNum = 0;

            OutputLog.OutputLog("[CALL]setStreamNum  div_id:[" + div_id.ToString() + "], viewNum:[" + viewNum + "], StreamFormat:[" + StreamFormat + "], IPA:[" + IPA + "], CH:[" + CH + "]", LogLevel.Debug);

            // The layout picks a slot in m_H264StreamNo: 1 for DIV_4, 2 for DIV_9, 3 for DIV_16,
            // and 0 for DIV_1 or any layout not listed. Mixed layouts give their first panes slot
            // 1 and the rest another slot. In DIV_7, views 0 to 2 get slot 1 and views 3 and up
            // get slot 3; in DIV_5, views 0 and 1 get slot 1 and the rest slot 2.
            switch (div_id)
            {
                case DIV.DIV_4:
                    nStreamNum = 1;
                    break;
                case DIV.DIV_9:
                    nStreamNum = 2;
                    break;
                case DIV.DIV_16:
                    nStreamNum = 3;
                    break;
                case DIV.DIV_7:
                    if (viewNum > 2)
                        nStreamNum = 3;   // DIV16と一緒
                    else
                        nStreamNum = 1;   // DIV4と一緒
                    break;
                case DIV.DIV_10:
                    if (viewNum > 1)
                        nStreamNum = 3;   // DIV16と一緒
                    else
                        nStreamNum = 1;   // DIV4と一緒
                    break;
                case DIV.DIV_13:
                    if (viewNum > 0)
                        nStreamNum = 3;   // DIV16と一緒
                    else
                        nStreamNum = 1;   // DIV4と一緒
                    break;
                case DIV.DIV_2:
                    nStreamNum = 1;   // DIV4と一緒
                    break;
                case DIV.DIV_3:
                    nStreamNum = 1;   // DIV4と一緒
                    break;
                case DIV.DIV_5:
                    if (viewNum < 2)
                        nStreamNum = 1;   // DIV4と一緒
                    else
                        nStreamNum = 2;   // DIV9と一緒
                    break;
                case DIV.DIV_6:
                    if (viewNum < 3)
                        nStreamNum = 1;   // DIV4と一緒
                    else
                        nStreamNum = 3;   // DIV16と一緒
                    break;
                case DIV.DIV_1:
                    break;
            }

            // The slot's stream number then passes through the same clamping and reconnect logic
            // as setH264StreamNum.
            setH264StreamNum_sub(viewNum, m_H264StreamNo[nStreamNum], StreamFormat, IPA, CH);
        }
        #endregion

        #region MPEG4 H264ポート番号初期化
        /// <summary>
        /// MPEG4H264ポート番号初期化
        /// </summary>
        private void initializeMpeg4H264Port()
        {
            OutputLog.OutputLog("[CALL]initializeMpeg4H264Port", LogLevel.Info);

            // The seed is minutes * 60 + seconds of the current time, modulo 1000, giving 0 to
            // 999. An odd value is raised by one, and 1000 wraps to 0. Minute 5, second 7 gives
            // 307, which becomes 308; minute 16, second 39 gives 999, which becomes 1000 and wraps
            // to 0.
            int iMpegStartMarker = (DateTime.Now.Minute * 60 + DateTime.Now.Second) % 1000;

            if (iMpegStartMarker % 2 != 0)
            {
                iMpegStartMarker++;
            }

            if (iMpegStartMarker >= 1000)
            {
                iMpegStartMarker = 0;
            }

            // Every view starts from the same even offset, and the per-view base in
            // setMpeg4H264Port keeps the views apart.
            for (int i = 0; i < _mpeg4PortNumber.Length; i++)
            {
                _mpeg4PortNumber[i] = iMpegStartMarker;
                OutputLog.OutputLog("[CALL]initializeMpeg4H264Port[" + i.ToString() + "]=" + _mpeg4PortNumber[i].ToString(), LogLevel.Info);
            }
        }
        #endregion

        #region スキン設定MPEG4H264ポート
        /// <summary>
        /// スキン設定MPEG4H264ポート
        /// </summary>
        private void setMpeg4H264Port(int i)
        {
            OutputLog.OutputLog("[CALL]setMpeg4H264Port(" + i.ToString() + ")", LogLevel.Info);
            // Each view owns a block of 1000 port numbers above MPEG4_PORT_START_NUM. The offset
            // inside the block steps by 2 per call and wraps to 0 at 1000. View 2 with offset 308
            // gets 2000 + MPEG4_PORT_START_NUM + 308, and its next call uses offset 310.
            int iMpegPort = i * 1000 + MPEG4_PORT_START_NUM + _mpeg4PortNumber[i];
            _mpeg4PortNumber[i] = _mpeg4PortNumber[i] + 2;

            if (_mpeg4PortNumber[i] >= 1000)
            {
                _mpeg4PortNumber[i] = 0;
            }

            UserViewCtrls[i].MPEG4Port = iMpegPort;
            UserViewCtrls[i].H264Port = iMpegPort;

            OutputLog.OutputLog("PS-API No" + i.ToString() + " setMpeg4H264Port:" + iMpegPort, LogLevel.Info);
        }
        #endregion

        #region アラーム枠表示設定
        /// <summary>
        /// アラーム枠表示設定
        /// <br>概要：アラーム枠の色と表示を設定する(色文字列にoffが格納されたとき非表示)</br>
        /// </summary>
        /// <param name="i">変更する表示領域のview_num</param>
        private void setAlarmBorder(int i, string strColor)
        {
            OutputLog.OutputLog("[CALL]setAlarmBorder strColor [" + strColor + "]", LogLevel.Debug);

            // SelectState encodes selection and alarm together: 0 and 2 are unselected, 1 and 3
            // selected, and 2 and 3 carry the alarm. Turning the alarm off drops the state to 0 or
            // 1 and restores the matching bar colour and font. A value outside 0 to 3 only has its
            // border hidden.
            if (strColor == "off")
            {
                UserViewCtrls[i].AlarmBorderVisible = Visibility.Hidden;

                switch (UserViewCtrls[i].SelectState)
                {
                    case 0: // 非選択、非アラーム→非選択、非アラーム
                        UserViewCtrls[i].InformationBarColorChange("#FF808080");
                        UserViewCtrls[i].InformationFontColorChange(false);
                        UserViewCtrls[i].SelectState = 0;
                        break;
                    case 1: // 選択、非アラーム→選択、非アラーム
                        UserViewCtrls[i].InformationBarColorChange("#FFFF7C00");
                        UserViewCtrls[i].InformationFontColorChange(true);
                        UserViewCtrls[i].SelectState = 1;
                        break;
                    case 2: // 非選択、アラーム→非選択、非アラーム
                        UserViewCtrls[i].InformationBarColorChange("#FF808080");
                        UserViewCtrls[i].InformationFontColorChange(false);
                        UserViewCtrls[i].SelectState = 0;
                        break;
                    case 3: // 選択、アラーム→選択、非アラーム
                        UserViewCtrls[i].InformationBarColorChange("#FFFF7C00");
                        UserViewCtrls[i].InformationFontColorChange(true);
                        UserViewCtrls[i].SelectState = 1;
                        break;
                }

            }
            else
            {
                // Any other string is used as the colour of both the information bar and the
                // border. The font gets the same setting as an unselected view, and the state
                // gains its alarm value (0 becomes 2, 1 becomes 3).
                UserViewCtrls[i].InformationBarColorChange(strColor);
                UserViewCtrls[i].AlarmColorChange(strColor);
                UserViewCtrls[i].AlarmBorderVisible = Visibility.Visible;

                UserViewCtrls[i].InformationFontColorChange(false);

                switch (UserViewCtrls[i].SelectState)
                {
                    case 0: // 非選択、非アラーム→非選択、アラーム
                        UserViewCtrls[i].SelectState = 2;
                        break;
                    case 1: // 選択、非アラーム→選択、アラーム
                        UserViewCtrls[i].SelectState = 3;
                        break;
                    case 2: // 非選択、アラーム→非選択、アラーム
                        UserViewCtrls[i].SelectState = 2;
                        break;
                    case 3: // 選択、アラーム→選択、アラーム
                        UserViewCtrls[i].SelectState = 3;
                        break;
                }
            }
        }
        #endregion

        #region 設定表示
        /// <summary>
        /// 設定表示
        /// </summary>
        private void SettingDisp(int i)
        {
            OutputLog.OutputLog("[CALL]SettingDisp", LogLevel.Info);

            UserViewCtrls[i].SettingDisp = true;
        }
        #endregion

        #region 命令メッセージの表示領域の言語切替
        private void ChgCalutureName(int lng)
        {
            OutputLog.OutputLog("[CALL]ChgCalutureName", LogLevel.Debug);

            // Value 2 and any value not listed fall back to en-US, as English does.
            switch (lng)
            {
                case 0: // English
                    m_CaltureName = "en-US";
                    break;
                case 1: // Chinese
                    m_CaltureName = "zh-cn";
                    break;
                case 3: // European
                    m_CaltureName = "en-GB";
                    break;
                default:
                    m_CaltureName = "en-US";
                    break;
            }
        }
        #endregion

        #region 命令監視サーバ
        /// <summary>
        /// 命令監視サーバセットアップ
        /// </summary>
        /// <param name="param">サーバチャネルのパラメータ</param>
        private void ms_Setup(string param)
        {
            //メッセージ受信コントロール
            ms = new ClsServer();

            //イベント追加
            ms.SendReceiveMessage += new CALRIVEX.Lib.RemoteTransObject.CallEventHandler(ms_MyProcRecved);

            //受信スタート
            ms.create_server_channel(param);
        }

        /// <summary>
        /// [受信]Delegateプロシージャ
        /// </summary>
        /// <param name="eventMsg">受信したコマンド</param>
        private void ms_MyProcRecved(CALRIVEX.Lib.RemoteTransObject.EventObj eventMsg)
        {
            // Commands from the server channel may arrive on another thread. opeMyProcRecved
            // always runs on the window's dispatcher thread: directly when the call is already
            // there, otherwise through a synchronous Invoke at Send priority that blocks the
            // caller until handling ends.
            if (Dispatcher.CheckAccess())
            {
                opeMyProcRecved(eventMsg);
                return;
            }
            else
            {
                Dispatcher.Invoke(DispatcherPriority.Send, new Action(() => { opeMyProcRecved(eventMsg); }));
                return;
            }
        }
        #endregion

        #endregion
	}
}
