/*
 * Runs the visibility enhancement (VE) settings window, the VE error dialog, the print preview
 * window and per-view cropping for the monitor form. All of these share the form's layout state
 * (Now_Div_Id, Now_Disp_Pattern, UserViewCtrls, UsrViewTourStatus), the VESettings object and the
 * CroppingInfos dictionary keyed by address and channel. VE and cropping are kept apart: the VE
 * window refuses to open over an enabled crop while correction is off, CroppingStart refuses while
 * correction is on or the VE window is visible, and temporary VE parameters stop cropping first.
 * Cropping changes made here are pushed out through mc.sendmessage as one-entry dictionaries, and
 * dictionaries received back replace CroppingInfos and re-evaluate every visible view.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;

using System.Collections.Generic;

using Microsoft.Win32;

using CALRIVEX.monitor.RemoteTransObject;
using CALRIVEX.Lib.RemoteTransObject;
using CALRIVEX.Lib.Common;
using CALRIVEX.monitor.ImageWindow;
using CALRIVEX.monitor.WriteLog;

using System.Windows.Threading;
using System.Globalization;
using CALRIVEX.Lib.WriteLog;
using System.Diagnostics.Eventing;
using CALRIVEX.control.GUI.LPanel;

namespace CALRIVEX.monitor
{
    public partial class FrmMonitor : System.Windows.Window
    {
        #region "Visibility Enhancement"

        /// <summary>
        /// VE設定ウインドウ表示要求
        /// </summary>
        private void ShowVESelectWindow()
        {
            // VE設定ウインドウが表示中ならウインドウ表示しない
            if (VESelectWindow != null)
            {
                // A window object that still exists but is no longer visible is dropped so a fresh
                // one is built below; a visible one ends the call, so at most one settings window
                // is open at a time.
                if (VESelectWindow.IsVisible)
                {
                    // 既に表示されている
                    return;
                }
                // 非表示（閉じられている）ウインドウ
                VESelectWindow = null;
            }

            // VE関連エラー発生時はウインドウ表示しない
            if (VEFatalErrorOccurred != 0)
            {
                // A recorded fatal VE error shows the error dialog in place of the settings
                // window, passing the code and detail unchanged to ShowVEErrorDialog.
                ShowVEErrorDialog(VEFatalErrorOccurred, VEFatalErrorOccurredDetail);
                return;
            }

            // VEライセンスが無効ならウインドウ表示しない
            if (!_isVisibilityEnhancementLicense)
            {
                return;
            }
            // WindowNumberが1以外ならウインドウ表示しない
            if (MonitorWindowNumber != 1)
            {
                // Only the monitor whose MonitorWindowNumber is 1 may open the settings window.
                return;
            }
            //分割表示数が1以外ならウインドウ表示しない
            if (Now_Div_Id != DIV.DIV_1)
            {
                // Only the single-view layout qualifies, because there Now_Disp_Pattern names the
                // one view on screen.
                return;
            }
            //表示番号を取得する
            Int32 num = Now_Disp_Pattern;
            //表示番号が0～15以外ならウインドウ表示しない
            if ((num < 0) || (MAX_COUNT_VIEW <= num))
            {
                // num indexes UserViewCtrls and UsrViewTourStatus below, so it must be inside
                // 0..MAX_COUNT_VIEW-1.
                return;
            }
            //対象カメラ非表示はウインドウ表示しない
            if (UserViewCtrls[num].ErrorMarkVisible == ErrorMarkDisp.ERROR_HIDE)
            {
                return;
            }
            //順送りが動作中ならウインドウ表示しない
            if (1 == UsrViewTourStatus[num])
            {
                return;
            }

            // 対象カメラ無しはウインドウ表示しない
            if (0 == UserViewCtrls[num].DeviceType)
            {
                return;
            }

            // ASR500はウインドウ表示しない
            if (DeviceType_ASR500 == UserViewCtrls[num].DeviceType)
            {
                // The DeviceType_ASR500 and DeviceType_VISVR device types are excluded here, as
                // they are in all the cropping methods of this form.
                return;
            }
            // Vi-SVR animationはウインドウ表示しない
            if (DeviceType_VISVR == UserViewCtrls[num].DeviceType)
            {
                return;
            }

            // アニメーションの停止中・再生中以外はウインドウ表示しない
            int playIconStatus = UserViewCtrls[num].getPlayIconState;
            // Play icon states 2, 3, 4 and 5 block the window; every other state value falls
            // through to the remaining checks.
            switch (playIconStatus)
            {
                case 3:
                case 2:
                case 4:
                case 5:
                    return;
            }

            // CorrectionModeがOFFでCropping対象なら表示不可
            if (VESettings.CorrectionMode == VisibilityEnhancementCorrectionModeType.None
                && IsExistCroppingEnable(UserViewCtrls[num].IPAddr, UserViewCtrls[num].DispCH))
            {
                // With correction mode None and a crop entry whose CropFlag is set, opening VE
                // would clash with the running crop, so the window is refused; this mirrors the VE
                // check in CroppingStart.
                return;
            }

            // The authority flag is handed to the window; every handler attached here is detached
            // again in VESelectWindow_Closing, which is what allows the field to be reset to null.
            VESelectWindow = new VisibilityEnhancementSelectWindow(_isVisibilityEnhancementAuthority);
            VESelectWindow.Closing += VESelectWindow_Closing;
            VESelectWindow.RequireSaveParams += VESelectWindow_RequireSaveParams;
            VESelectWindow.RequireUpdateImage += VESelectWindow_RequireUpdateImage;
            VESelectWindow.TempParamsSet += VESelectWindow_TempParamsSet;
            // Current VESettings are loaded into the window before it is shown, so it opens with
            // the saved values.
            VESelectWindow.SetVEInfo(VESettings);
            // Owner is set before Show so that CenterOwner can position the window over this form.
            this.VESelectWindow.Owner = this;
            this.VESelectWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.VESelectWindow.Show();
        }

        /// <summary>
        /// VE設定ウインドウ閉じる要求
        /// </summary>
        private void closeVESelectWindow()
        {
            // The window must be closed on the UI thread; from another thread the close is
            // marshalled with a synchronous Invoke at Render priority, so the caller waits until
            // it is done.
            if (this.Dispatcher.CheckAccess())
            {
                if (VESelectWindow != null)
                {
                    VESelectWindow.Close();
                }
            }
            else
            {
                Action resetDispatch = () =>
                {

                    if (VESelectWindow != null)
                    {
                        VESelectWindow.Close();
                    }
                };
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, resetDispatch);
            }
        }

        /// <summary>
        /// VE設定ウインドウイベントハンドラ
        /// ウインドウがクローズされた
        /// </summary>
        private void VESelectWindow_Closing(object sender, EventArgs e)
        {
            // 後始末を行う
            if (VESelectWindow != null)
            {
                // Detaching all four handlers before nulling the field means a closed window
                // raises no further callbacks into this form and a later ShowVESelectWindow starts
                // clean.
                VESelectWindow.Closing -= VESelectWindow_Closing;
                VESelectWindow.RequireSaveParams -= VESelectWindow_RequireSaveParams;
                VESelectWindow.RequireUpdateImage -= VESelectWindow_RequireUpdateImage;
                VESelectWindow.TempParamsSet -= VESelectWindow_TempParamsSet;
                VESelectWindow = null;

                // VE処理を起動する
                if (Now_Div_Id == DIV.DIV_1)
                {
                    // After closing, VE is restarted for the view shown in single layout; only the
                    // upper bound against UserViewCtrls.Count is checked here.
                    int i = Now_Disp_Pattern;
                    if (i < UserViewCtrls.Count)
                    {
                        VEStart(i, true);
                    }
                }
            }
        }

        /// <summary>
        /// VE設定ウインドウイベントハンドラ
        /// ユーザ設定パラメータ保存要求
        /// </summary>
        private void VESelectWindow_RequireSaveParams(object sender, EventArgs e)
        {
            // ユーザ設定パラメータ設定
            if (VESelectWindow != null)
            {
                // GetVEInfo copies the window's values into the shared VESettings, then
                // SaveSettings persists them; the restart loop below runs even when no window
                // exists.
                VESelectWindow.GetVEInfo(VESettings);
                VESettings.SaveSettings();
            }

            // Visibility Enhancement 機能パラメータ更新
            foreach (UserView user in UserViewCtrls)
            {
                // Every view, not only the displayed one, is restarted so the saved parameters
                // take effect across all views.
                VEStart(user.viewNum, true);
            }
        }


        /// <summary>
        /// VE設定ウインドウイベントハンドラ
        /// 画像更新要求
        /// </summary>
        private void VESelectWindow_RequireUpdateImage(object sender, EventArgs e)
        {
            // 表示している映像のイメージを取得する

            // VE設定ウインドウが表示中でないならウインドウ表示しない
            if (VESelectWindow != null)
            {
                //分割表示数が1以外ならウインドウ表示しない
                if (Now_Div_Id == DIV.DIV_1)
                {
                    //表示番号を取得する
                    Int32 num = Now_Disp_Pattern;
                    //表示番号が0～15以外ならウインドウ表示しない
                    if ((0 <= num) && (num < MAX_COUNT_VIEW))
                    {
                        // Mode 0 and mode 1 images of the displayed view are passed as source and
                        // destination, so the window can show the picture before and after
                        // enhancement side by side.
                        System.Drawing.Image src = UserViewCtrls[num].GetBitmapImage(0);
                        System.Drawing.Image dest = UserViewCtrls[num].GetBitmapImage(1);
                        VESelectWindow.SetImage(src, dest);
                    }
                }
            }
        }

        /// <summary>
        /// VE設定ウインドウイベントハンドラ
        /// テンポラリ設定要求
        /// </summary>
        private void VESelectWindow_TempParamsSet(object sender, EventArgsVESetting e)
        {
            // Temporary parameters are applied only to the view shown in single layout; cropping
            // is stopped first, and the parameters come from the event while the GPU flag comes
            // from the saved VESettings, which stay unchanged until RequireSaveParams.
            if (Now_Div_Id == DIV.DIV_1)
            {
                int i = Now_Disp_Pattern;
                if (i < UserViewCtrls.Count)
                {
                    UserViewCtrls[i].CroppingStop();
                    UserViewCtrls[i].VEStart(e.ParamsUser, VESettings.UseGPU);
                }
            }
        }

        /// <summary>
        /// VE関連エラー報知ダイアログ
        /// </summary>
        private void ShowVEErrorDialog(int errCode, int errCodeDetail)
        {
            // The dialog is shown only when none exists or the previous one is hidden, so repeated
            // errors do not stack dialogs.
            OutputLog.OutputLog("[CALL]FrmMonitor.ShowVEErrorDialog(" + errCode.ToString() + "," + errCodeDetail.ToString() + ")",LogLevel.Debug);
            // すでにウインドウが表示されていたら表示しない
            if ((VEErrMsgDialog == null) || ((VEErrMsgDialog != null) && !VEErrMsgDialog.IsVisible))
            {
                string msgSub = string.Empty;
                string msgMain = Properties.Resources.msg2016;
                // Only error code -2392 selects a message by detail: 50 and 52 use msg2017, 51
                // uses msg2018, the five listed values share msg2019, and any other detail or any
                // other code falls back to msg2015.
                if (errCode == -2392)
                {
                    switch (errCodeDetail)
                    {
                        case 50:
                        case 52:
                            msgSub = Properties.Resources.msg2017;
                            break;
                        case 51:
                            msgSub = Properties.Resources.msg2018;
                            break;
                        case 10:
                        case 53:
                        case 1053:
                        case 2053:
                        case 5053:
                            msgSub = Properties.Resources.msg2019;
                            break;
                        default:
                            msgSub = Properties.Resources.msg2015;
                            break;
                    }
                }
                else
                {
                    msgSub = Properties.Resources.msg2015;
                }
                // The code is appended negated with the detail after it, e.g. errCode -2392 and
                // detail 51 give the line "(2392,51)", while detail 0 is left out, giving
                // "(2392)".
                msgSub += Environment.NewLine;
                msgSub += "(";
                msgSub += (errCode * (-1)).ToString();
                if (errCodeDetail != 0)
                {
                    msgSub += ",";
                    msgSub += errCodeDetail.ToString();
                }
                msgSub += ")";

                // The field is nulled before construction, so if the constructor throws it stays
                // null and the next call can retry; any failure is only traced.
                try
                {
                    this.VEErrMsgDialog = null;
                    this.VEErrMsgDialog = new msgDialog(iconSelect.Error, null, msgMain, null, msgSub);
                    // The dialog uses a fixed 700 x 200 size.
                    this.VEErrMsgDialog.Width = 700;
                    this.VEErrMsgDialog.Height = 200;
                    this.VEErrMsgDialog.Owner = this;
                    this.VEErrMsgDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    this.VEErrMsgDialog.Show();
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.ToString());
                }
            }
        }

        /// <summary>
        /// エラー説明文字列から詳細エラーコードを取得する
        /// </summary>
        private int GetVEErrorDetailFromErrorDescriptionDialog(string errorDescription)
        {
            // Takes the text between the last "(" and the next ")", parses it and returns its
            // absolute value; e.g. "failed (-53)" yields 53, while "(2392,51)" yields 0 because
            // "2392,51" does not parse.
            int retErrorCode = 0;
            if (!string.IsNullOrEmpty(errorDescription))
            {
                int serachStart = errorDescription.LastIndexOf("(");
                if (serachStart >= 0)
                {
                    serachStart++;
                    int serachEnd = errorDescription.IndexOf(")", serachStart);
                    if (serachEnd >= 0)
                    {
                        string tmpErrorCode = errorDescription.Substring(serachStart, serachEnd - serachStart);
                        // TryParse leaves retErrorCode at 0 on failure, so unparsable text, a null
                        // or empty string and a missing bracket all return 0.
                        int.TryParse(tmpErrorCode, out retErrorCode);
                    }
                }
                if (retErrorCode < 0)
                {
                    retErrorCode = retErrorCode * -1;
                }
            }
            return retErrorCode;
        }

        /// <summary>
        /// 印刷ウィンドウ表示要求
        /// </summary>
        private void ShowPrintWindow()
        {
            // 印刷ウィンドウが表示中ならウインドウ表示しない
            if (printImageWindow != null)
            {
                // Same reuse rule as the VE window: a visible print window ends the call, a hidden
                // one is replaced.
                if (printImageWindow.IsVisible)
                {
                    // 既に表示されている
                    return;
                }
                // 非表示（閉じられている）ウインドウ
                printImageWindow = null;
            }

            // 分割数が1で無ければ表示しない
            if ((DIV.DIV_1 != Now_Div_Id))
            {
                return;
            }
            // クリックされているUserViewインデックスが範囲外なら表示しない
            if ((NowSelectViewNum < 0) || (MAX_COUNT_VIEW <= NowSelectViewNum))
            {
                // The print window uses NowSelectViewNum, the clicked view, rather than
                // Now_Disp_Pattern, so the index is range-checked separately.
                return;
            }

            // 印刷ウインドウ表示
            printImageWindow = new PrintImageWindow();

            // 取得できる画像を取得する
            System.Drawing.Image imgDest = UserViewCtrls[NowSelectViewNum].GetBitmapImage(1); // 表示画像
            // The preview takes the displayed (mode 1) image of the selected view, and its time
            // stamp is the moment of printing, not the frame's own time.
            printImageWindow.PreviewImage = imgDest;
            printImageWindow.PreviewImageDateTime = DateTimeToString(DateTime.Now);
            printImageWindow.PreviewImageTitle = getImageInfoTitle(UserViewCtrls[NowSelectViewNum].IPAddr, UserViewCtrls[NowSelectViewNum].DispCH);
            // INI value 1 turns an item on; any other value hides it.
            if (IniSettings.ParamsPrint.TimeDateItem == 1)
            {
                printImageWindow.ShowDateTimeItem = true;
            }
            else
            {
                printImageWindow.ShowDateTimeItem = false;
            }
            if (IniSettings.ParamsPrint.TitleItem == 1)
            {
                printImageWindow.ShowTitleItem = true;
            }
            else
            {
                printImageWindow.ShowTitleItem = false;
            }

            this.printImageWindow.Owner = this;
            this.printImageWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.printImageWindow.Show();
        }

        /// <summary>
        /// DateTime型をローカルの書式設定データに従った文字列に変換する
        /// </summary>
        /// <param name="dt">日時</param>
        /// <returns>表示書式に応じた日時文字列</returns>
        public string DateTimeToString(DateTime dt)
        {
            // m_DayFormat 0..4 and m_TimeFormat 0..1 pick pattern parts; other values leave a part
            // null, which concatenates as empty, e.g. day format 2 with time format 1 gives
            // "MM/dd/yyyy hh:mm:ss tt".
            string datestr = null;
            switch (m_DayFormat)
            {
                case 0:     //"dd/MM/yyyy"
                    datestr = "dd/MM/yyyy";
                    break;
                case 1:     //"dd/MMM/yyyy"
                    datestr = "dd/MMM/yyyy";
                    break;
                case 2:     //"MM/dd/yyyy"
                    datestr = "MM/dd/yyyy";
                    break;
                case 3:     //"MMM/dd/yyyy"
                    datestr = "MMM/dd/yyyy";
                    break;
                case 4:     //"yyyy/MM/dd"
                    datestr = "yyyy/MM/dd";
                    break;
            }

            string timestr = null;
            switch (m_TimeFormat)
            {
                case 0:     //" HH:mm:ss"
                    timestr = " HH:mm:ss";
                    break;
                case 1:     //" hh:mm:ss tt"
                    timestr = " hh:mm:ss tt";
                    break;
            }

            // If both parts are empty the format string is empty and ToString falls back to the
            // general format; an invalid m_CaltureName makes CultureInfo throw, which the catch
            // turns into the current culture's default text.
            try
            {
                //JPNの環境でm_FormatでDateTime型のToString()を使用すると変な文字が挿入されて表示される場合があるー＞.netFW3.5では解消か？
                return (dt.ToString(datestr + timestr, new CultureInfo(m_CaltureName)));
            }
            catch
            {
                return (dt.ToString());
            }
        }

        /// <summary>
        /// 印刷用画像情報からタイトル文字列を取得する
        /// </summary>
        /// <param name="IPA">現在選択中のIPAドレス</param>
        /// <returns></returns>
        public string getImageInfoTitle(string IPA, int CH)
        {
            // ImageInfoを取得できれば取得したデータから、タイトルを取得（表示用）
            ClsImageInfo imageInfo = getImageInfo(IPA, CH);
            // A view without image info gets an empty title rather than null.
            if (imageInfo != null)
            {
                return imageInfo.Title;
            }
            return string.Empty;
        }

        /// <summary>
        /// クロッピング開始
        /// </summary>
        /// <param name="viewNum"></param>
        private void CroppingStart(int viewNum)
        {
            // Each check below only clears isDispCropping while it is still true, so only the
            // first failing reason is logged; any failure ends in CroppingStop at the end, so this
            // method both starts and switches off cropping for a view.
            UserView user = UserViewCtrls[viewNum];

            // ASR500またはVi-SVR animationは処理しない
            if (DeviceType_ASR500 == user.DeviceType || DeviceType_VISVR == user.DeviceType)
            {
                return;
            }

            OutputLog.OutputLog("[CALL][FrmMonitor] CroppingStart()", LogLevel.Debug);
            // Hidden views skip all checks and fall straight to CroppingStop.
            if (user.IsVisible)
            {
                // クロッピング表示可能な設定か
                bool isDispCropping = true;
                if (isDispCropping && Now_Div_Id != DIV.DIV_1)
                {
                    isDispCropping = false;
                    OutputLog.OutputLog("[CALL][FrmMonitor] Cropping is not support. Dividing number is not 1", LogLevel.Debug);
                }
                if (isDispCropping && Now_Disp_Pattern != viewNum)
                {
                    isDispCropping = false;
                    OutputLog.OutputLog("[CALL][FrmMonitor] Cropping is not support. UserView is hiding", LogLevel.Debug);
                }
                if (isDispCropping && UsrViewTourStatus[viewNum] == 1) //==1 順送り実行中
                {
                    isDispCropping = false;
                    OutputLog.OutputLog("[CALL][FrmMonitor] Cropping is not support. Sequence is active", LogLevel.Debug);
                }
                if (isDispCropping && (!ClsCroppingFunc.IsSupportCroppingCamModel(user.CameraModel, CroppingCommonInfo.IsCheckSupportModel)))
                {
                    isDispCropping = false;
                    OutputLog.OutputLog("[CALL][FrmMonitor] Cropping is not support. Model[" + user.CameraModel + "]", LogLevel.Debug);
                }
                if (isDispCropping && VESettings.CorrectionMode != VisibilityEnhancementCorrectionModeType.None)
                {
                    isDispCropping = false;
                    OutputLog.OutputLog("[CALL][FrmMonitor] Cropping is not support. VE[" + VESettings.CorrectionMode.ToString() + "]", LogLevel.Debug);
                }
                if (isDispCropping && VESelectWindow != null && VESelectWindow.IsVisible)
                {
                    isDispCropping = false;
                    OutputLog.OutputLog("[CALL][FrmMonitor] Cropping is not support. VESelectWindow is visible", LogLevel.Debug);
                }
                if (isDispCropping)
                {
                    // The resolution must be readable (play status not -1 and GetImageResolution
                    // returning 0) and appear in the supported width and height lists before
                    // cropping is allowed.
                    if (user.GetPlayStatus != -1)
                    {
                        if (user.GetImageResolution == 0)
                        {
                            if (!ClsCroppingFunc.IsSupportCroppingResolution(user.ImageResolutionWidth, user.ImageResolutionHeight, CroppingCommonInfo.SuportResolutionWidth, CroppingCommonInfo.SuportResolutionHeight))
                            {
                                isDispCropping = false;
                                OutputLog.OutputLog("[CALL][FrmMonitor] Cropping is not support. Resolution[" + user.ImageResolutionWidth.ToString() + "," + user.ImageResolutionHeight.ToString() + "]", LogLevel.Debug);
                            }
                        }
                        else
                        {
                            isDispCropping = false;
                            OutputLog.OutputLog("[CALL][FrmMonitor] Cropping is not support. Resolution[NotGet]", LogLevel.Debug);
                        }
                    }
                    else
                    {
                        isDispCropping = false;
                        OutputLog.OutputLog("[CALL][FrmMonitor] Cropping is not support. Resolution[NotGet(PlayStatus is invalid)]", LogLevel.Debug);
                    }
                }
                if (isDispCropping)
                {
                    // Only stream formats 0, 3 and 6 are accepted; any other value rejects
                    // cropping.
                    if (user.StreamFormat != 0 &&
                        user.StreamFormat != 3 &&
                        user.StreamFormat != 6)
                    {
                        isDispCropping = false;
                        OutputLog.OutputLog("[CALL][FrmMonitor] Cropping is not support. StreamFormat[" + user.StreamFormat.ToString() + "]", LogLevel.Debug);
                    }
                }

                // クロッピング情報を取得できたか
                ClsCroppingBaseInfo[] cropAreaTemp;
                ClsCroppingBaseInfo[] layoutAreaTemp;
                // GetCroppingInfo runs even when earlier checks failed; it fails when there is no
                // entry for this address and channel, CropFlag is off, or CropMode is outside
                // 1..5.
                if (!GetCroppingInfo(user.IPAddr, user.DispCH, out cropAreaTemp, out layoutAreaTemp))
                {
                    isDispCropping = false;
                }

                if (isDispCropping)
                {
                    // 解像度チェック(一致していなければ実行しない)
                    if (layoutAreaTemp != null && layoutAreaTemp.Length > 0 && layoutAreaTemp[0] != null)
                    {
                        if (layoutAreaTemp[0].BaseWidth != user.ImageResolutionWidth ||
                            layoutAreaTemp[0].BaseHeight != user.ImageResolutionHeight)
                        {
                            isDispCropping = false;
                            // 現在の解像度で情報を初期化
                            InitCroppingInfo(user.IPAddr, user.DispCH, user.ImageResolutionWidth, user.ImageResolutionHeight);
                        }
                    }
                }

                if (isDispCropping)
                {
                    // The return skips the CroppingStop below, which runs for every failed check.
                    user.CroppingStart(cropAreaTemp, layoutAreaTemp);
                    return;
                }
            }

            UserViewCtrls[viewNum].CroppingStop();
        }

        /// <summary>
        /// クロッピング終了<UserView終了>
        /// </summary>
        /// <param name="viewNum"></param>
        private void CroppingStop(int viewNum)
        {
            // Excluded device types are left alone, so no crop state is touched for them.
            if (UserViewCtrls[viewNum].DeviceType == DeviceType_ASR500 || UserViewCtrls[viewNum].DeviceType == DeviceType_VISVR)
            {
                return;
            }
            OutputLog.OutputLog("[CALL][FrmMonitor] CroppingStop()", LogLevel.Debug);
            UserViewCtrls[viewNum].CroppingStop();
        }

        /// <summary>
        /// クロッピング終了<UserView終了>通知
        /// </summary>
        /// <param name="viewNum"></param>
        private void CroppingStopAndNotify(int viewNum)
        {
            if (UserViewCtrls[viewNum].DeviceType == DeviceType_ASR500 || UserViewCtrls[viewNum].DeviceType == DeviceType_VISVR)
            {
                return;
            }
            OutputLog.OutputLog("[CALL][FrmMonitor] CroppingStopAndNotify()", LogLevel.Debug);

            // After stopping locally, a stored entry whose CropFlag is true is cleared and that
            // one entry is sent out; when the flag is already false nothing is sent.
            CroppingStop(viewNum);

            UserView user = UserViewCtrls[viewNum];
            string key = CreateCroppingInfoKey(user.IPAddr, user.DispCH);
            if (CroppingInfos != null && CroppingInfos.ContainsKey(key))
            {
                if (CroppingInfos[key].CropFlag)
                {
                    CroppingInfos[key].CropFlag = false;
                    UpdateCroppingInfoFromMonitor(key);
                }
            }
        }

        /// <summary>
        /// 指定したUserViewのビットマップイメージ情報(画像、WpfUserView)を取得する
        /// </summary>
        /// <param name="num">UserViewインデックス</param>
        /// <param name="mode">0:WpfUserView取得 1:BitmapImage取得</param>
        /// <returns>バイト配列</returns>
        private byte[] GetByteArrayImage(int viewNum, int mode, int w, out int img_w, out int img_h)
        {
            // Fetches the image on the UI thread (Invoke is synchronous, so img is set before the
            // code continues) and returns it encoded as bytes, with the real size in img_w and
            // img_h.
            byte[] retByte = null;
            System.Drawing.Image img = null;
            if (this.Dispatcher.CheckAccess())
            {
                img = UserViewCtrls[viewNum].GetBitmapImage(mode);
            }
            else
            {
                Action dispatchCropping = () =>
                {
                    img = UserViewCtrls[viewNum].GetBitmapImage(mode);
                };
                this.Dispatcher.Invoke(dispatchCropping);
            }
            if (img != null)
            {
                img_w = img.Width;
                img_h = img.Height;
            }
            else
            {
                // With no image both sizes are 0 and null is returned.
                img_w = 0;
                img_h = 0;
                return retByte;
            }
            if (0 < w)
            {
                // With w > 0 the height keeps the aspect ratio by integer division, e.g. a
                // 1920x1080 image with w 480 gives h = 480*1080/1920 = 270; w <= 0 encodes the
                // image at its own size.
                int h = (w * img_h) / img_w;
                System.Drawing.Bitmap imgClone = new System.Drawing.Bitmap(w, h);
                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(imgClone);
                // Nearest-neighbor scaling copies pixels without blending.
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                g.DrawImage(img, 0, 0, w, h);
                // The scaled bitmap is encoded before the Graphics and the bitmap are disposed.
                retByte = ImageToByteArray(imgClone);
                g.Dispose();
                g = null;
                imgClone.Dispose();
                imgClone = null;
            }
            else
            {
                retByte = ImageToByteArray(img);
            }
            img = null;
            return retByte;
        }
        /// <summary>
        /// ImageをByte配列に変換する
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        private byte[] ImageToByteArray(System.Drawing.Image img)
        {
            try
            {
                if (img != null)
                {
                    // ImageConverter encodes the image to a byte array; any exception is traced
                    // and yields null, as does a null image.
                    System.Drawing.ImageConverter converter = new System.Drawing.ImageConverter();
                    return ((byte[])converter.ConvertTo(img, typeof(byte[])));
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Cropping情報更新
        /// </summary>
        /// <param name="infos"></param>
        private void UpdateCroppingInfos(Dictionary<string, ClsCroppingInfo> infos)
        {
            // A null dictionary is ignored and keeps the current one; otherwise CroppingInfos is
            // replaced and every visible view is re-evaluated, which either starts or stops its
            // crop.
            if (infos == null)
            {
                return;
            }
            CroppingInfos = infos;
            foreach (UserView user in UserViewCtrls)
            {
                if (user.IsVisible)
                {
                    CroppingStart(user.viewNum);
                }
            }
        }

        #endregion

        #region Private
        /// <summary>
        /// クロッピング表示可能な設定かチェックする
        /// </summary>
        /// <param name="viewNum"></param>
        /// <returns>クロッピング表示可能な状態</returns>
        private bool CheckDisplayableCroppingSetup(int viewNum)
        {
            // Runs the same checks as CroppingStart except the device type and the stored crop
            // entry, and returns false for an index outside 0..MAX_COUNT_VIEW-1 or a hidden view.
            bool retUpdate = true;
            if ((0 <= viewNum) && (viewNum < MAX_COUNT_VIEW))
            {
                UserView user = UserViewCtrls[viewNum];
                if (user.IsVisible)
                {
                    // クロッピング表示可能な設定か
                    if (retUpdate && Now_Div_Id != DIV.DIV_1)
                    {
                        retUpdate = false;
                        OutputLog.OutputLog("[CALL][FrmMonitor] Cropping is not support. Dividing number is not 1", LogLevel.Debug);
                    }
                    if (retUpdate && Now_Disp_Pattern != viewNum)
                    {
                        retUpdate = false;
                        OutputLog.OutputLog("[CALL][FrmMonitor] Cropping is not support. UserView is hiding", LogLevel.Debug);
                    }
                    if (retUpdate && UsrViewTourStatus[viewNum] == 1) //==1 順送り実行中
                    {
                        retUpdate = false;
                        OutputLog.OutputLog("[CALL][FrmMonitor] Cropping is not support. Sequence is active", LogLevel.Debug);
                    }
                    if (retUpdate && (!ClsCroppingFunc.IsSupportCroppingCamModel(user.CameraModel, CroppingCommonInfo.IsCheckSupportModel)))
                    {
                        retUpdate = false;
                        OutputLog.OutputLog("[CALL][FrmMonitor] Cropping is not support. Model[" + user.CameraModel + "]", LogLevel.Debug);
                    }
                    if (retUpdate && VESettings.CorrectionMode != VisibilityEnhancementCorrectionModeType.None)
                    {
                        retUpdate = false;
                        OutputLog.OutputLog("[CALL][FrmMonitor] Cropping is not support. VE[" + VESettings.CorrectionMode.ToString() + "]", LogLevel.Debug);
                    }
                    if (retUpdate && VESelectWindow != null && VESelectWindow.IsVisible)
                    {
                        retUpdate = false;
                        OutputLog.OutputLog("[CALL][FrmMonitor] Cropping is not support. VESelectWindow is visible", LogLevel.Debug);
                    }
                    if (retUpdate)
                    {
                        if (user.GetPlayStatus != -1)
                        {
                            if (user.GetImageResolution == 0)
                            {
                                if (!ClsCroppingFunc.IsSupportCroppingResolution(user.ImageResolutionWidth, user.ImageResolutionHeight, CroppingCommonInfo.SuportResolutionWidth, CroppingCommonInfo.SuportResolutionHeight))
                                {
                                    retUpdate = false;
                                    OutputLog.OutputLog("[CALL][FrmMonitor] Cropping is not support. Resolution[" + user.ImageResolutionWidth.ToString() + "," + user.ImageResolutionHeight.ToString() + "]", LogLevel.Debug);
                                }
                            }
                            else
                            {
                                retUpdate = false;
                                OutputLog.OutputLog("[CALL][FrmMonitor] Cropping is not support. Resolution[NotGet]", LogLevel.Debug);
                            }
                        }
                        else
                        {
                            retUpdate = false;
                            OutputLog.OutputLog("[CALL][FrmMonitor] Cropping is not support. Resolution[NotGet(PlayStatus is invalid)]", LogLevel.Debug);
                        }
                        // The stream format check only runs when the resolution checks passed,
                        // again accepting only 0, 3 and 6.
                        if (retUpdate &&
                            user.StreamFormat != 0 &&
                            user.StreamFormat != 3 &&
                            user.StreamFormat != 6)
                        {
                            retUpdate = false;
                            OutputLog.OutputLog("[CALL][FrmMonitor] Cropping is not support. StreamFormat[" + user.StreamFormat.ToString() + "]", LogLevel.Debug);
                        }
                    }
                    return retUpdate;
                }
            }

            return false;
        }

        /// <summary>
        /// Cropping情報内のキーを作成する
        /// </summary>
        /// <param name="ipa"></param>
        /// <param name="ch"></param>
        /// <returns></returns>
        private string CreateCroppingInfoKey(string ipa, int ch)
        {
            // Keys are the address and the channel joined by one space, e.g. channel 2 gives
            // "<ipa> 2"; every lookup in this form builds its key here, so the format must match
            // the keys in received dictionaries.
            return ipa + " " + ch.ToString();
        }

        /// <summary>
        /// Croppingで指定した情報を取得する
        /// </summary>
        /// <param name="ipa"></param>
        /// <param name="ch"></param>
        /// <param name="cropArea">5A,5B,5C,5D,1</param>
        /// <param name="layoutArea">0:SNAP,5A,5B,5C,5D,1</param>
        /// <returns></returns>
        private bool GetCroppingInfo(string ipa, int ch, out ClsCroppingBaseInfo[] cropArea, out ClsCroppingBaseInfo[] layoutArea)
        {
            // Both arrays have six slots; cropArea slot 0 is never filled and stays null, while
            // layoutArea slot 0 carries the base size checked in CroppingStart; CropMode 1..5
            // picks the 5A, 5B, 5C, 5D or 1 set.
            bool retGet = true;
            cropArea = new ClsCroppingBaseInfo[6];
            layoutArea = new ClsCroppingBaseInfo[6];
            string key = CreateCroppingInfoKey(ipa, ch);
            if (CroppingInfos != null && CroppingInfos.ContainsKey(key))
            {
                ClsCroppingInfo croppingInfo = CroppingInfos[key];
                if (croppingInfo.CropFlag)
                {
                    if (croppingInfo.CropMode == 1) // 5A
                    {
                        cropArea[1] = croppingInfo.Crop5A_ID1;
                        cropArea[2] = croppingInfo.Crop5A_ID2;
                        cropArea[3] = croppingInfo.Crop5A_ID3;
                        cropArea[4] = croppingInfo.Crop5A_ID4;
                        cropArea[5] = croppingInfo.Crop5A_ID5;

                        layoutArea[0] = croppingInfo.Layout5A_ID0;
                        layoutArea[1] = croppingInfo.Layout5A_ID1;
                        layoutArea[2] = croppingInfo.Layout5A_ID2;
                        layoutArea[3] = croppingInfo.Layout5A_ID3;
                        layoutArea[4] = croppingInfo.Layout5A_ID4;
                        layoutArea[5] = croppingInfo.Layout5A_ID5;
                    }
                    else if (croppingInfo.CropMode == 2) // 5B
                    {
                        cropArea[1] = croppingInfo.Crop5B_ID1;
                        cropArea[2] = croppingInfo.Crop5B_ID2;
                        cropArea[3] = croppingInfo.Crop5B_ID3;
                        cropArea[4] = croppingInfo.Crop5B_ID4;
                        cropArea[5] = croppingInfo.Crop5B_ID5;

                        layoutArea[0] = croppingInfo.Layout5B_ID0;
                        layoutArea[1] = croppingInfo.Layout5B_ID1;
                        layoutArea[2] = croppingInfo.Layout5B_ID2;
                        layoutArea[3] = croppingInfo.Layout5B_ID3;
                        layoutArea[4] = croppingInfo.Layout5B_ID4;
                        layoutArea[5] = croppingInfo.Layout5B_ID5;
                    }
                    else if (croppingInfo.CropMode == 3) // 5C
                    {
                        cropArea[1] = croppingInfo.Crop5C_ID1;
                        cropArea[2] = croppingInfo.Crop5C_ID2;
                        cropArea[3] = croppingInfo.Crop5C_ID3;
                        cropArea[4] = croppingInfo.Crop5C_ID4;
                        cropArea[5] = croppingInfo.Crop5C_ID5;

                        layoutArea[0] = croppingInfo.Layout5C_ID0;
                        layoutArea[1] = croppingInfo.Layout5C_ID1;
                        layoutArea[2] = croppingInfo.Layout5C_ID2;
                        layoutArea[3] = croppingInfo.Layout5C_ID3;
                        layoutArea[4] = croppingInfo.Layout5C_ID4;
                        layoutArea[5] = croppingInfo.Layout5C_ID5;
                    }
                    else if (croppingInfo.CropMode == 4) // 5D
                    {
                        cropArea[1] = croppingInfo.Crop5D_ID1;
                        cropArea[2] = croppingInfo.Crop5D_ID2;
                        cropArea[3] = croppingInfo.Crop5D_ID3;
                        cropArea[4] = croppingInfo.Crop5D_ID4;
                        cropArea[5] = croppingInfo.Crop5D_ID5;

                        layoutArea[0] = croppingInfo.Layout5D_ID0;
                        layoutArea[1] = croppingInfo.Layout5D_ID1;
                        layoutArea[2] = croppingInfo.Layout5D_ID2;
                        layoutArea[3] = croppingInfo.Layout5D_ID3;
                        layoutArea[4] = croppingInfo.Layout5D_ID4;
                        layoutArea[5] = croppingInfo.Layout5D_ID5;
                    }
                    else if (croppingInfo.CropMode == 5) // 1
                    {
                        cropArea[1] = croppingInfo.Crop1_ID1;
                        cropArea[2] = croppingInfo.Crop1_ID2;
                        cropArea[3] = croppingInfo.Crop1_ID3;
                        cropArea[4] = croppingInfo.Crop1_ID4;
                        cropArea[5] = croppingInfo.Crop1_ID5;

                        layoutArea[0] = croppingInfo.Layout1_ID0;
                        layoutArea[1] = croppingInfo.Layout1_ID1;
                        layoutArea[2] = croppingInfo.Layout1_ID2;
                        layoutArea[3] = croppingInfo.Layout1_ID3;
                        layoutArea[4] = croppingInfo.Layout1_ID4;
                        layoutArea[5] = croppingInfo.Layout1_ID5;
                    }
                    else
                    {
                        // On false the arrays are still allocated but hold only what was filled,
                        // so callers must check the return value first.
                        retGet = false;
                    }
                }
                else
                {
                    retGet = false;
                }
            }
            else
            {
                retGet = false;
            }

            return retGet;
        }

        /// <summary>
        /// Croppingで指定した情報を初期化する
        /// </summary>
        /// <param name="ipa"></param>
        /// <param name="ch"></param>
        /// <param name="imgw">画像幅</param>
        /// <param name="imgh">画像高さ</param>
        /// <returns></returns>
        private bool InitCroppingInfo(string ipa, int ch, int imgw, int imgh)
        {
            // Clears CropFlag, reinitializes the entry for the given size and sends it; returns
            // false and sends nothing when no entry exists for the key.
            OutputLog.OutputLog("[CALL][FrmMonitor] InitCroppingInfo(" + ipa + "," + ch.ToString() + "," + imgw.ToString() + "," + imgh.ToString() + ")", LogLevel.Debug);
            string key = CreateCroppingInfoKey(ipa, ch);
            if (CroppingInfos != null && CroppingInfos.ContainsKey(key))
            {
                ClsCroppingInfo croppingInfo = CroppingInfos[key];
                croppingInfo.CropFlag = false;
                croppingInfo.CroppingInfoInitialize(imgw, imgh);
                UpdateCroppingInfoFromMonitor(key);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Cropping情報を更新する
        /// </summary>
        /// <param name="key">情報ディクショナリのキー名。未指定の場合は全て</param>
        private void UpdateCroppingInfoFromMonitor(string key = "")
        {
            // Sends a FunctionNo 45 message carrying at most the one entry for key; an empty or
            // unknown key sends an empty dictionary.
            OutputLog.OutputLog("[CALL][FrmMonitor] UpdateCroppingInfoFromMonitor(" + key + ")", LogLevel.Debug);
            EventObj sendData = new EventObj();
            sendData.FunctionNo = 45;
            sendData.CroppingInfos = new Dictionary<string, ClsCroppingInfo>();
            if (CroppingInfos != null && !string.IsNullOrEmpty(key) && CroppingInfos.ContainsKey(key))
            {
                ClsCroppingInfo croppingInfo = CroppingInfos[key];
                sendData.CroppingInfos.Add(key, croppingInfo);
            }
            // Nothing is sent when mc is null; the message is tagged with this form's
            // MonitorWindowNumber.
            if (mc != null)
            {
                sendData.MonitorWindowNumber = this.MonitorWindowNumber;    //処理呼出元対象モニタWindowNumber
                mc.sendmessage(sendData);
            }
            // Clearing the temporary dictionary only drops its own references; the entries stay in
            // CroppingInfos.
            sendData.CroppingInfos.Clear();
            sendData.CroppingInfos = null;
            sendData = null;
        }

        /// <summary>
        /// DLLのバージョンを含まないフルパスを返す
        /// </summary>
        /// <returns></returns>
        public string GetIniFileDirPath()
        {
            // バージョン情報は含まないフルパス取得
            string strTemp;
            try
            {
                // UserAppDataPath ends in a folder named after the product version; cutting at the
                // first occurrence of the version text keeps the path up to and including the
                // separator before it.
                strTemp = System.Windows.Forms.Application.UserAppDataPath;

                // バージョン番号以下の文字列削除
                strTemp = strTemp.Remove(strTemp.IndexOf(System.Windows.Forms.Application.ProductVersion));

            }
            catch (Exception ex)
            {
                // If the version text is not found, IndexOf returns -1, Remove throws, and the
                // full UserAppDataPath is returned instead.
                Trace.WriteLine(ex.ToString());
                strTemp = System.Windows.Forms.Application.UserAppDataPath;
            }
            return strTemp;

        }

        /// <summary>
        /// 解像度変更要求
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmMonitor_MyOccuredChangeResolution(object sender, EventArgs e)
        {
            // On a resolution change the stored entry is reinitialized for the new size; a
            // readable and supported size is sent and ends the call, while an unreadable or
            // unsupported one has CropFlag cleared before the entry is sent.
            OutputLog.OutputLog("[EVENT][FrmMonitor] FrmMonitor_MyOccuredChangeResolution()", LogLevel.Debug);
            if (sender != null)
            {
                UserView user = sender as UserView;
                string key = CreateCroppingInfoKey(user.IPAddr, user.DispCH);
                if (CroppingInfos != null && CroppingInfos.ContainsKey(key))
                {
                    ClsCroppingInfo croppingInfo = CroppingInfos[key];

                    if (user.GetImageResolution == 0)
                    {
                        int width = user.ImageResolutionWidth;
                        int height = user.ImageResolutionHeight;
                        // 変更された解像度で取得できたら画像情報と比較する
                        croppingInfo.CroppingInfoInitialize(width, height);

                        // This branch does not touch CropFlag itself; whatever
                        // CroppingInfoInitialize leaves is what gets sent.
                        if (ClsCroppingFunc.IsSupportCroppingResolution(width, height, CroppingCommonInfo.SuportResolutionWidth, CroppingCommonInfo.SuportResolutionHeight))
                        {
                            // サーバ側に送信する
                            UpdateCroppingInfoFromMonitor(key);
                            OutputLog.OutputLog("[CALL][FrmMonitor] Cropping is not support. Resolution[" + width.ToString() + "," + height.ToString() + "]", LogLevel.Debug);
                            return;
                        }
                    }
                    if (croppingInfo.CropFlag)
                    {
                        // 停止する 
                        CroppingInfos[key].CropFlag = false;
                    }
                    UpdateCroppingInfoFromMonitor(key);    // サーバ側に送信する
                }
            }
        }

        /// <summary>
        /// Crop情報が実行可能かチェックする
        /// </summary>
        /// <param name="ipaddr"></param>
        /// <param name="ch"></param>
        /// <returns></returns>
        private bool IsExistCroppingEnable(string ipaddr, int ch)
        {
            // True only when an entry exists for the key and its CropFlag is set;
            // ShowVESelectWindow uses it to keep VE away from an enabled crop.
            bool ret = false;
            string key = CreateCroppingInfoKey(ipaddr, ch);
            if (this.CroppingInfos != null && this.CroppingInfos.ContainsKey(key) && this.CroppingInfos[key].CropFlag)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// 縮小表示サイズに対してサンプリングスキップ数を取得する
        /// </summary>
        /// <param name="viewNum">0～15</param>
        private void setVIImageSampingSkip(int viewNum)
        {
            // DIV_9 and the layouts ordered after it in the DIV enum set DivNum to 2, so the 2 <=
            // DivNum test is the same as that layout test.
            int DivNum = 0;
            if (DIV.DIV_9 <= Now_Div_Id)
            {
                DivNum = 2;
            }
            Int32 int_value = 0;
            if (2 <= DivNum)
            {
                CALRIVEX.Lib.RegistryAccess.ClsRegAccess Regaccess = new CALRIVEX.Lib.RegistryAccess.ClsRegAccess();
                // The skip value is read from the registry on every call with the arguments 1, 0
                // and 32767; layouts before DIV_9 always use 0.
                int_value = Regaccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor", "VIImageSamplingSkip", 1, 0, 32767);
            }
            else
            {
                int_value = 0;
            }
            // The chosen value is applied only to the given view, which must be a valid index into
            // UserViewCtrls.
            this.UserViewCtrls[viewNum].SetVIImageSamplingSkip(int_value);
        }
        #endregion //Private

    }
}
