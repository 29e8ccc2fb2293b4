/*
 * Shows the registered face entries in a list where the user can mark rows for deletion, switch
 * matching on or off, add a new registration, edit one entry and filter the list, then sends the
 * pending changes to every configured server. Loading takes two timer steps: window_loaded waits
 * briefly and then starts the list load, and PersonDownLoaded waits again before handing the
 * loaded rows to the narrowing control. uCListReGisteredFace1.befList holds the last known state
 * of the rows. ChangeList compares it with the rows on screen to build the change list that drives
 * the apply button, the close confirmation and the apply request. The narrowing control's
 * OrgListRegPersonItems holds the full list, while the list control shows only the filtered
 * result, so every edit has to keep both lists and befList in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Collections;
using System.Windows.Forms.Integration;
using Lib_CFaceDetect;

namespace PersonRegist
{
    /// <summary>
    /// UCListRegisterWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class UCListRegisterdFaceWindow : ucDateTimeContainWindow
    {
        /// <summary>
        /// Registration limit as text from CommonUtil.MaxRegist, read once in the constructor and
        /// used as the right-hand side of the count label. It stays null in design mode.
        /// </summary>
        private string resCount;

        /// <summary>
        /// Timer
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timer1;

        /// <summary>
        /// UCListRegisterdFaceWindowの初期化
        /// </summary>
        public UCListRegisterdFaceWindow()
        {
            // Windowの表示で失敗した場合に、どのWindow表示しているか分かるように。
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                CommonUtil.Log("MainAp", CommonUtil.Level.Debug, "UCFaceRegist.UCListRegisterdFaceWindow START");
            }

            // The wait cursor applies to the whole application during construction. It is cleared
            // after the try/catch, so it is also reset when initialisation throws and the
            // exception is handled here.
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

            try
            {
                InitializeComponent();
                // Each change to a row's check boxes re-runs ChangeList through this handler,
                // which keeps the apply button's enabled state current.
                uCListReGisteredFace1.personListCheckChange += new PersonListCheckChange(uCListReGisteredFace1_personListCheckChange);
                if (!DesignerProperties.GetIsInDesignMode(this))
                {
                    // Read only outside the designer, because it goes through CommonUtil.
                    resCount = CommonUtil.MaxRegist();

                    CommonUtil.Log("MainAp", CommonUtil.Level.Debug, "UCFaceRegist.UCListRegisterdFaceWindow END");
                }
            }
            catch (Exception ex)
            {
                // 投げられた例外を捕捉する
                CommonUtil.Log("MainAp", CommonUtil.Level.Debug,
                    "UCListRegisterdFaceWindow Exception : Message = " + ex.Message + ", StackTrace = " + ex.StackTrace);
                // The exception goes to ExceptionAfterProc and is not rethrown, so the constructor
                // still goes on to reset the cursor.
                ExceptionAfterProc.AfterProc(ex);
            }

            System.Windows.Input.Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Rebuilds the pending change list and enables the apply button only when at least one
        /// displayed row differs from befList or is marked for deletion. The two counts are
        /// computed but not used here.
        /// </summary>
        private void uCListReGisteredFace1_personListCheckChange(object sender, EventArgs e)
        {
            ArrayList chgList = new ArrayList();
            int deleteChgCount = 0;
            int matchingChgCount = 0;
            ChangeList(chgList, ref deleteChgCount, ref matchingChgCount);

            if ( chgList.Count == 0 )
            {
                applyButton.IsEnabled = false;
            }
            else
            {
                applyButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Windowロード時のイベント
        /// </summary>
        /// <param name="sender">イベント発生コントロール</param>
        /// <param name="e">イベントの状態</param>
        private void window_loaded(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("★★★★★[UCListRegisteredWindow]Window_loaded "
                + Topmost.ToString());
            // The list control gets this window as its owner, presumably so its dialogs can be
            // placed over this window.
            uCListReGisteredFace1.Owner = this;

            // The person list is not loaded inside the Loaded event itself. A 10 ms one-shot timer
            // at Normal priority lets the window finish loading first, and personGetStart then
            // starts the fetch.
            timer1 = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.Normal);
            timer1.Interval = new TimeSpan(0, 0, 0, 0, 10);
            timer1.Tick += new EventHandler(personGetStart);
            timer1.Start();
        }

        /// <summary>
        /// Stops the timer and clears timer1 before doing anything else, so the tick runs only once
        /// and PersonDownLoaded can put a new timer in the same field.
        /// </summary>
        private void personGetStart(object sender, EventArgs e)
        {
            timer1.Stop();
            timer1 = null;

            // Subscribed before the load is started, so PersonDownLoaded is already attached when
            // the list control raises getPersonListDone.
            uCListReGisteredFace1.getPersonListDone += new GetPersonListDone(PersonDownLoaded);
            uCListReGisteredFace1.UCListRegisteredFace_LoadPerson();
        }

        /// <summary>
        /// 閉じるボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            // When nothing has changed, the window closes at once. Otherwise a confirmation dialog
            // shows the deletion and matching-change counts, and the window closes only when OK is
            // pressed. No change is sent on this path.
            ArrayList chgList = new ArrayList();
            int deleteChgCount = 0;
            int matchingChgCount = 0;
            ChangeList(chgList, ref deleteChgCount, ref matchingChgCount);

            if (chgList.Count == 0)
            {
                Close();
                return;
            }

            // Owned by this window and shown topmost so the confirmation appears above it.
            // ShowDialog blocks until the user answers.
            UCDialog uc_Dialog = new UCDialog()
            {
                Owner = this,
                Topmost = true,
            };
            uc_Dialog.ExcIconVisibility(Visibility.Visible);
            uc_Dialog.AddMessage(Properties.Resources.STR_NO_APPLYCHECK_MESSAGE1, true);
            string msg = Properties.Resources.STR_APPLYCHECK_DELETECOUNT;
            msg = String.Format(msg, deleteChgCount);
            string msg2 = Properties.Resources.STR_APPLYCHECK_CHENGECOUNT;
            msg2 = String.Format(msg2, matchingChgCount);
            uc_Dialog.AddMessage(msg, true);
            uc_Dialog.AddMessage(msg2, true);
            uc_Dialog.buttonOK.Focus();
            uc_Dialog.ShowDialog();

            // opeOKClick tells whether the dialog's OK button ended it.
            if (uc_Dialog.opeOKClick)
            {
                Close();
            }
        }

        /// <summary>
        /// 変更ボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void applyButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Rebuilds the change list from scratch here. If it is empty, the else branch at
                // the end simply closes the window.
                ArrayList chgList = new ArrayList();
                int deleteChgCount = 0;
                int matchingChgCount = 0;
                ChangeList(chgList, ref deleteChgCount, ref matchingChgCount);

                if (chgList.Count != 0)
                {
                    UCDialog uc_Dialog = new UCDialog()
                    {
                        Owner = this,
                        Topmost = true,
                    };
                    uc_Dialog.ExcIconVisibility(Visibility.Visible);
                    uc_Dialog.AddMessage(Properties.Resources.STR_APPLYCHECK_MESSAGE1, true);
                    string msg = Properties.Resources.STR_APPLYCHECK_DELETECOUNT;
                    msg = String.Format(msg, deleteChgCount);
                    string msg2 = Properties.Resources.STR_APPLYCHECK_CHENGECOUNT;
                    msg2 = String.Format(msg2, matchingChgCount);
                    uc_Dialog.AddMessage(msg, true);
                    uc_Dialog.AddMessage(msg2, true);
                    uc_Dialog.buttonOK.Focus();
                    uc_Dialog.ShowDialog();

                    if (uc_Dialog.opeOKClick)
                    {
                        JsonUtil jsonCreUtilChange = new JsonUtil();
                        // The whole change list goes into one JSON message, and the same message
                        // is posted to every server.
                        string jsonMessage = jsonCreUtilChange.CreateJsonForRegistAttr("0", chgList);
                        // ④顔認証システムの登録画像取得I/Fを呼び出す
                        bool err = false;  // ネットワーク不通
                        // headerChange is the header later passed to the error dialog. It first
                        // receives the connectivity check's status and is then overwritten by the
                        // status of any server whose update fails.
                        InterfaceHeader headerChange = new InterfaceHeader();

                        // The update is sent only if every server answers the probe in
                        // CheckConnectionServer. One NG answer means no server gets the update and
                        // err is set.
                        if (CheckConnectionServer(headerChange))
                        {
                            // Each server gets the update in turn, and a failure does not stop the
                            // loop. When several servers fail, headerChange ends up holding the
                            // last failing server's status and error code.
                            foreach (var x in XmlConfig.GetAllServer())
                            {
                                var UpdateResposeHeader = new InterfaceHeader();
                                String updateRes = jsonCreUtilChange.PostJson(
                                                        CommonUtil.GetInterfaceUrl(ParameterInfo.KEY2_REGISTER_IMG2, x.IpAddr, x.Port),
                                                        jsonMessage,
                                                        UpdateResposeHeader);

                                if (FaceMatchingConst.RES_NG == UpdateResposeHeader.XStatus[0])
                                {
                                    err = true;
                                    // Errors while copying the failing server's status into
                                    // headerChange are swallowed, so the remaining servers are
                                    // still updated.
                                    try
                                    {
                                        if (UpdateResposeHeader.XStatus != null)
                                        {
                                            headerChange.XStatus = new String[] { UpdateResposeHeader.XStatus[0] };
                                        }
                                        if (UpdateResposeHeader.XErrorCode != null)
                                        {
                                            headerChange.XErrorCode = new String[] { UpdateResposeHeader.XErrorCode[0] };
                                        }
                                    }
                                    catch
                                    {
                                        //IgnoreError
                                    }

                                }
                            }
                        }
                        else
                        {
                            err = true;
                        }

                        // 変更前リスト.変更後リストより項目を検索し、変更のあったマッチング要否リストの値を
                        // 変更後リストにコピーする
                        PersonData[] befList = uCListReGisteredFace1.befList;
                        // aftList holds only the rows the list currently shows, which is the
                        // filtered subset of the full list.
                        PersonData[] aftList = uCListReGisteredFace1.registerListview.ItemsSource.Cast<PersonData>().ToArray();
                        // Sets matchingStatus on the shown rows to the user's choice so they
                        // become the new baseline. On becomes "0" and off becomes "1", but only
                        // where befList held a different value. For example, before "1" with
                        // onSelected true gives "0".
                        foreach (PersonData afterPerson in aftList)
                        {
                            foreach (PersonData beforePerson in befList)
                            {
                                if (beforePerson.rt_alarm_matching_info_id == afterPerson.rt_alarm_matching_info_id)
                                {
                                    if ((beforePerson.matchingStatus != "0") && (afterPerson.onSelected == true))
                                    {
                                        afterPerson.matchingStatus = "0";
                                    }
                                    if ((beforePerson.matchingStatus != "1") && (afterPerson.offSelected == true))
                                    {
                                        afterPerson.matchingStatus = "1";
                                    }
                                }
                            }
                        }

                        // After削除した分を (persons hidden by the narrowing stay)
                        List<PersonData> delAfterList = new List<PersonData>();
                        // Builds the new baseline from the full list. A row is dropped only if it
                        // is marked for deletion and also shown. Rows hidden by the filter stay
                        // even when their flag is set, since they were not part of aftList and so
                        // not part of the change list.
                        foreach (PersonData x in uc_ListNarrowingDown.OrgListRegPersonItems)
                        {
                            if (!x.isSelected || !aftList.Contains(x))
                            {
                                delAfterList.Add(x);
                            }
                        }

                        // befList and the narrowing control's full list each get their own array,
                        // built with ToArray, over the same PersonData objects. The shown list is
                        // then recomputed from the full list.
                        uCListReGisteredFace1.befList = delAfterList.ToArray();
                        uc_ListNarrowingDown.OrgListRegPersonItems = uCListReGisteredFace1.befList.ToArray();
                        uCListReGisteredFace1.ListItems = uc_ListNarrowingDown.NarrowingDown_AddReg();

                        JsonUtil jsonCreation = new JsonUtil();
                        // After the update, the registered-face count is requested again from the
                        // broker node so the count label matches the server.
                        string jsonRegist = jsonCreation.CreateJsonForRegistFaceList("2");
                        InterfaceHeader geisteredHeader = new InterfaceHeader();
                        var serverInfo = XmlConfig.GetBrokerNode();

                        /***********************************************************
                         * 顔認証システム登録画像一覧取得リクエスト処理
                         **********************************************************/
                        string strbuondanResult =
                            jsonCreation.PostJson(
                            CommonUtil.GetInterfaceUrl(ParameterInfo.KEY2_GET_REGISTERED_IMG2, serverInfo.IpAddr, serverInfo.Port),
                                jsonRegist, geisteredHeader);

                        // The response is parsed before its status is checked.
                        dynamic result = jsonCreation.JsonToDynamicData(strbuondanResult);

                        // With an NG status, err is set and the label is left as it was. Otherwise
                        // data_count is turned into text (both branches call ToString), parsed as
                        // int and shown.
                        if (FaceMatchingConst.RES_NG == geisteredHeader.XStatus[0])
                        {
                            err = true;
                        }
                        else
                        {
                        string count = (result.data_count is string) ? result.data_count.ToString() : result.data_count.ToString();

                        //登録数取得
                        uCListReGisteredFace1.regFaces = int.Parse(count);
                        UpdateFaceCount();
                        }

                        // The apply button is disabled because the baseline now matches the
                        // screen. Any error shows a dialog built from headerChange and then closes
                        // the window.
                        applyButton.IsEnabled = false;
                        if (err)
                        {
                            CommonUtil.ShowErrorDialog(new ErrResult(0, headerChange), this);
                            Close();
                        }
                    }

                }
                else
                {
                    Close();
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the whole apply sequence go to ExceptionAfterProc, and the click
                // event is marked handled.
                ExceptionAfterProc.AfterProc(ex);
                e.Handled = true;
            }
        }

        /// <summary>
        /// サーバ接続チェック
        /// </summary>
        /// <param name="header">InterfaceHeader</param>
        /// <returns>true：接続OK　false:接続NG</returns>
        private bool CheckConnectionServer(InterfaceHeader header)
        {
            // Posts a registered-image list request to each configured server in order, sharing
            // one header, and stops at the first NG status. It returns true when no server
            // reported NG, which includes an empty server list. The header keeps the status of the
            // last server asked, and the caller reports that status on failure.
            JsonUtil jsonCre = new JsonUtil();
            bool connectOK = true;
            foreach (var x in XmlConfig.GetAllServer())
            {
                string url = CommonUtil.GetInterfaceUrl(ParameterInfo.KEY2_GET_REGISTERED_IMG2, x.IpAddr, x.Port);
                string jsonMessage = jsonCre.CreateJsonForRegistFaceList("2");
                jsonCre.PostJson(url, jsonMessage, header);

                if (FaceMatchingConst.RES_NG == header.XStatus[0])
                {
                    connectOK = false;
                    break;
                }
            }
            return connectOK;
        }

        /// <summary>
        /// 識別登録ボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Checks the registration limit first. Any result other than REG_MAX_CHK_INRANGE
                // shows an error dialog and opens nothing.
                string result = CommonUtil.IsRegistMaxOver();
                // 登録枚数上限超過チェック
                if (result != FaceMatchingConst.REG_MAX_CHK_INRANGE)
                {
                    CommonUtil.ShowErrorDialog(new ErrResult(result), this);
                    return;
                }
                else
                {
                    // 登録画像選択画面
                    UCRegistFaceImage UCRegistWin = new UCRegistFaceImage();
                    UCRegistWin.SetCulture(LangType);
                    UCRegistWin.SetDayFormat(m_intDayType, m_intTimeType);
                    // FILE_NEW opens the registration dialog for a new entry, as opposed to
                    // FILE_ADD used by the edit button.
                    UCRegistWin.screenClass = UCRegistFaceImage.REGIST_CLASS.FILE_NEW;
                    UCRegistWin.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                    UCRegistWin.Owner = this;
                    UCRegistWin.initializeWindow();
                    UCRegistWin.ShowDialog();
                    // The list is updated only when the dialog ends with resOpe 1.
                    if (UCRegistWin.resOpe == 1)
                    {
                        PersonData clickItems = UCRegistWin.personData;

                        // 追加でOrgListRegPersonItemsに追加したので1行目に追加した項目を戻す為、workでコピー

                        List<PersonData> work = new List<PersonData>();
                        // The full list can still be null before the first load finishes, so the
                        // work list starts empty in that case.
                        if (uc_ListNarrowingDown.OrgListRegPersonItems != null)
                        {
                            work = uc_ListNarrowingDown.OrgListRegPersonItems.ToList();
                        }
                        // The new person goes in at index 0 of the full list, and the filter is
                        // applied again, so the entry appears first if it passes the filter.
                        work.Insert(0, clickItems);

                        uc_ListNarrowingDown.OrgListRegPersonItems = work.ToArray();

                        uCListReGisteredFace1.ListItems = uc_ListNarrowingDown.NarrowingDown_AddReg();

                        // 変更前リストにも1行目に追加した項目をいれておく（変更ボタンクリック時のチェック用）
                        List<PersonData> befList = uCListReGisteredFace1.befList.ToList();
                        befList.Insert(0, clickItems);
                        uCListReGisteredFace1.befList = befList.ToArray();

                        // 登録件数
                        uCListReGisteredFace1.regFaces = UCRegistWin.totalFaces;
                        UpdateFaceCount();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionAfterProc.AfterProc(ex);
                e.Handled = true;
            }
        }


        public void SetCulture(int langType)
        {
            // The culture is passed to the base window and to the list control. The narrowing
            // control is not updated here.
            base.SetCulture(langType);
            uCListReGisteredFace1.SetCulture(langType);
        }

        /// <summary>
        /// Set Day&Time Format
        /// </summary>
        /// <param name="dayType"></param>
        /// <param name="timeType"></param>
        public void SetDayFormat(int dayType, int timeType)
        {
            // The format is passed to the base window, the list control and the narrowing control.
            // The narrowing control's date/time columns are then reformatted so the new format
            // shows at once.
            base.SetDayFormat(dayType, timeType);
            uCListReGisteredFace1.SetDayFormat(dayType, timeType);
            uc_ListNarrowingDown.SetDayFormat(dayType, timeType);
            uc_ListNarrowingDown.SetListDateTimeFormat_RegPerson();
        }

        /// <summary>
        /// Runs when the list control reports that the person list has loaded. The count label is
        /// updated at once, and a 300 ms timer at Background priority delays the hand-off to the
        /// narrowing control, so that step runs after higher-priority dispatcher work.
        /// </summary>
        private void PersonDownLoaded(object sender, EventArgs e)
        {
            try
            {
                timer1 = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.Background);
                timer1.Interval = new TimeSpan(0, 0, 0, 0, 300);
                timer1.Tick += new EventHandler(PersonDownLoaded2);
                timer1.Start();

                UpdateFaceCount();
            }
            catch (Exception ex)
            {
                ExceptionAfterProc.AfterProc(ex);
            }
        }

        private void PersonDownLoaded2(object sender, EventArgs e)
        {
            // One-shot, like personGetStart: the timer is stopped and the field cleared before the
            // rows are used.
            timer1.Stop();
            timer1 = null;

            // The freshly loaded rows become the narrowing control's full, unfiltered list, and
            // their date/time display is formatted.
            uc_ListNarrowingDown.OrgListRegPersonItems = uCListReGisteredFace1.ListItems;
            uc_ListNarrowingDown.SetListDateTimeFormat_RegPerson();
        }

        /// <summary>
        /// Does the same hand-off when the list control raises Loaded, and also updates the count.
        /// Nothing is done in the designer.
        /// </summary>
        private void uCRegistFaceSelectList1_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // デザインモードの場合は処理を行わない
                if (DesignerProperties.GetIsInDesignMode(this))
                {
                    return;
                }

                uc_ListNarrowingDown.OrgListRegPersonItems = uCListReGisteredFace1.ListItems;
                uc_ListNarrowingDown.SetListDateTimeFormat_RegPerson();

                UpdateFaceCount();
            }
            catch (Exception ex)
            {
                ExceptionAfterProc.AfterProc(ex);
                e.Handled = true;
            }
        }

        private void UpdateFaceCount()
        {
            try
            {
                // Shows "regFaces/limit". For example, 12 registered and a limit of "100" gives
                // "12/100". A count of 0 gives "0/100".
                if (uCListReGisteredFace1.regFaces != 0)
                {
                    lbl_Count.Content = String.Format("{0}/{1}", uCListReGisteredFace1.regFaces.ToString(), resCount);
                }
                else
                {
                    lbl_Count.Content = String.Format("{0}/{1}", (0).ToString(), resCount);
                }
            }
            catch (Exception ex)
            {
                ExceptionAfterProc.AfterProc(ex);
            }
        }

        private void uc_ListNarrowingDown_SearchClick(object sender, EventArgs e)
        {
            try
            {
                // Before filtering again, the on, off and delete flags of each shown row are
                // copied onto the full-list entry with the same id. Marks made on shown rows
                // therefore survive the new filter, while rows that were hidden keep their own
                // flags.
                var regLists = uc_ListNarrowingDown.OrgListRegPersonItems;
                var itemss = uCListReGisteredFace1.registerListview.ItemsSource.Cast<PersonData>();
                List<PersonData> RegList = new List<PersonData>();
                foreach (PersonData item in regLists)
                {
                    foreach (PersonData oitem in itemss)
                    {
                        if (oitem.rt_alarm_matching_info_id == item.rt_alarm_matching_info_id)
                        {
                            item.offSelected = oitem.offSelected;
                            item.onSelected = oitem.onSelected;
                            item.isSelected = oitem.isSelected;

                            // Stops at the first shown row with a matching id, so the first such
                            // row decides the flags.
                            break;
                        }
                    }

                    RegList.Add(item);
                }
                uc_ListNarrowingDown.OrgListRegPersonItems = RegList.ToArray();

                // The shown list becomes the result of the narrowing control's filter applied to
                // the updated full list.
                uCListReGisteredFace1.ListItems = uc_ListNarrowingDown.NarrowingDown_RegPerson();

                // 選択アイテムが無い場合は、ボタンを非活性
                if (uCListReGisteredFace1.registerListview.SelectedItems.Count == 0)
                {
                    button_Edit.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                ExceptionAfterProc.AfterProc(ex);
            }
        }

        /// <summary>
        /// Walks the shown rows, pairs each with the befList entry that has the same id, and adds
        /// one RegImageCond for each pair that is marked for deletion or whose on/off state differs
        /// from the stored status. Shown rows with no befList entry add nothing. The counts are
        /// reset here but chgList is not cleared, so callers pass a new list. Exceptions go to
        /// ExceptionAfterProc, and the list built so far is what the caller gets.
        /// </summary>
        public void ChangeList(ArrayList chgList, ref int deleteChgCount, ref int matchingChgCount)
        {
            try
            {
                // 変更前リスト.変更後リストより項目を検索し、変更のあったマッチング要否リストの値を
                // 変更後リストにコピーする
                PersonData[] befList = uCListReGisteredFace1.befList;
                PersonData[] aftList = uCListReGisteredFace1.registerListview.ItemsSource.Cast<PersonData>().ToArray();
                deleteChgCount = 0;
                matchingChgCount = 0;
                foreach (PersonData afterPerson in aftList)
                {
                    foreach (PersonData beforePerson in befList)
                    {
                        if (beforePerson.rt_alarm_matching_info_id == afterPerson.rt_alarm_matching_info_id)
                        {
                            // 変更や削除が無ければ追加しない
                            if (afterPerson.isSelected == false)
                            {
                                // Unchanged means the stored status is "0" exactly when on is
                                // checked, and "1" exactly when off is checked. For example,
                                // before "0" with on true and off false passes both tests and the
                                // row is skipped.
                                if ((beforePerson.matchingStatus == "0") == (afterPerson.onSelected == true))
                                {
                                    if ((beforePerson.matchingStatus == "1") == (afterPerson.offSelected == true))
                                    {
                                        break;
                                    }
                                }
                            }

                            // The counts are independent. A row that is marked for deletion and
                            // has also had its matching changed adds one to each count.
                            if (afterPerson.isSelected == true)
                            {
                                deleteChgCount = deleteChgCount + 1;
                            }
                            if ((beforePerson.matchingStatus == "0") != (afterPerson.onSelected == true)
                                || (beforePerson.matchingStatus == "1") != (afterPerson.offSelected == true))
                            {
                                matchingChgCount = matchingChgCount + 1;
                            }

                            RegImageCond cond = new RegImageCond();
                            cond.rtAlearmMatchingInfoId = afterPerson.rt_alarm_matching_info_id;
                            // 20130917 MATCHINGSV-2082 識別登録詳細画面で性別、年齢を変更後、一覧で削除を行うと、更新エラーがおきる
                            cond.firstName = ""; //! dont update
                            cond.lastName = ""; //! dont update
                            cond.age = ""; //! dont update
                            // The displayed sex text is compared with two resource strings and
                            // mapped to "0" or "1". Any other text gives "-1".
                            if (afterPerson.sex == Properties.Resources.STR_01_046)
                            {
                                cond.sex = "0";
                            }
                            else if (afterPerson.sex == Properties.Resources.STR_01_047)
                            {
                                cond.sex = "1";
                            }
                            else
                            {
                                //! dont update
                                cond.sex = "-1";
                            }
                            cond.remarks = "";
                            cond.sensitivity = afterPerson.sensitivity;
                            // The category is "0" unless the row's category text matches a value
                            // in CommonUtil.CategoryList, in which case the matching key is sent,
                            // for example key 2 becomes "2".
                            cond.category = "0";

                            foreach (KeyValuePair<Int32, string> pair in CommonUtil.CategoryList)
                            {
                                if (pair.Value == afterPerson.category)
                                {
                                    cond.category = pair.Key.ToString();
                                    break;
                                }
                            }

                            cond.display_status = afterPerson.display_status;
                            // A row marked for deletion is sent with registrationStatus "3", and
                            // every other row with "1".
                            if (afterPerson.isSelected)
                            {
                                cond.registrationStatus = "3";
                            }
                            else
                            {
                                cond.registrationStatus = "1";
                            }
                            // Only onSelected decides this value: on gives "0", and anything else,
                            // including neither box checked, gives "1".
                            if (afterPerson.onSelected)
                            {
                                cond.matchingStatus = "0";
                            }
                            else
                            {
                                cond.matchingStatus = "1";
                            }
                            // The matching list id is sent with the same value as the entry's id.
                            cond.matching_list_id = cond.rtAlearmMatchingInfoId;

                            // 表示フラグ追加
                            if (afterPerson.display_status == "0")
                            {
                                cond.display_status = "0";
                            }
                            else
                            {
                                cond.display_status = "1";
                            }

                            // 登録画像ファイルパスは設定不要
                            cond.registeredImgBinary = null;

                            // Each row adds at most one entry, because the loop over befList stops
                            // right after this one.
                            chgList.Add(cond);

                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionAfterProc.AfterProc(e);
            }
        }


        private void button_Edit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //選択した行アイテムを取得
                PersonData clickItems = (PersonData)uCListReGisteredFace1.registerListview.SelectedItem;

                if (clickItems == null)
                {
                    return;
                }

                UCRegistFaceImage UCRegistWin = new UCRegistFaceImage();
                UCRegistWin.SetCulture(LangType);
                UCRegistWin.SetDayFormat(m_intDayType, m_intTimeType);
                UCRegistWin.screenClass = UCRegistFaceImage.REGIST_CLASS.FILE_ADD;

                // 選択行の情報を set
                PersonData WinItems = new PersonData(clickItems);

                UCRegistWin.personData = WinItems;

                UCRegistWin.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                UCRegistWin.Owner = this;

                // initializeWindow can already finish the dialog before it is shown. Any non-zero
                // resOpe stops here, and -1 with an eResult shows that error.
                UCRegistWin.initializeWindow();

                if (UCRegistWin.resOpe != 0)
                {
                    if (UCRegistWin.resOpe == -1 && UCRegistWin.eResult != null)
                    {
                        CommonUtil.ShowErrorDialog(UCRegistWin.eResult, this);
                    }

                    return;
                }
                UCRegistWin.evaluation = false;
                UCRegistWin.uri = WinItems.faceImageUri;
                UCRegistWin.ShowDialog();

                // 識別登録画面で OK ボタン押下時のみ行う
                if (UCRegistWin.resOpe == 1)
                {
                    // Copies the edited fields back onto the selected row, gets its image path
                    // again from the server, then redraws the list and updates the count.
                    PersonData pDate = UCRegistWin.personData;

                    // 画面の項目に戻す ** uCListReGisteredFace1.ListItems の項目を修正した方が良い **
                    clickItems.name = pDate.name;
                    clickItems.age = pDate.age;
                    clickItems.sex = pDate.sex;
                    clickItems.remarks = pDate.remarks;
                    clickItems.category = pDate.category;
                    clickItems.sensitivity = pDate.sensitivity;
                    clickItems.registDateTime = pDate.registDateTime;
                    clickItems.faceImage = pDate.faceImage;
                    // getFaceImageUri returns null when the detail request fails, so the row's
                    // image path is then cleared.
                    clickItems.faceImageUri = getFaceImageUri(pDate.rt_alarm_matching_info_id);
                    
                    uCListReGisteredFace1.registerListview.Items.Refresh();

                    // 登録件数を返す
                    uCListReGisteredFace1.regFaces = UCRegistWin.totalFaces;
                    UpdateFaceCount();
                }
            }
            catch (Exception ex)
            {
                ExceptionAfterProc.AfterProc(ex);
                e.Handled = true;
            }


        }

        /// <summary>
        /// Requests the registration detail for the given id from the broker node and returns null
        /// when the status is not OK. Otherwise it returns registered_img_binary from the
        /// sect_result entry with the smallest img_id, counting only ids below 1000. For example,
        /// ids "3", "1" and "2" pick the entry with id 1. A tie keeps the first entry, and a
        /// non-numeric img_id makes int.Parse throw.
        /// </summary>
        private string getFaceImageUri(string id)
        {
            string retPath = null;
            JsonUtil json = new JsonUtil();
            String strJson =  json.CreateJsonForRegistDetail(id);
            var ifheader = new InterfaceHeader();
            var serverInfo = XmlConfig.GetBrokerNode();

            string strResult = json.PostJson(
                CommonUtil.GetInterfaceUrl(ParameterInfo.KEY2_GET_REGISTERED_DETAIL, serverInfo.IpAddr, serverInfo.Port),
                strJson, ifheader);
            if (FaceMatchingConst.RES_OK != ifheader.XStatus[0])
            {
                return retPath;
            }

            dynamic result = json.JsonToDynamicData(strResult);

            //認知結果一覧のループ処理
            int minImgId = 1000;  //不正な値をセットする
            foreach (var d in result.sect_result)
            {
                int imgId = int.Parse(d.img_id);
                if(minImgId > imgId)
                {
                    minImgId = imgId;
                    retPath = d.registered_img_binary;
                }
            }//forEach loop_end

            return retPath;
        }

        private void uCListReGisteredFace1_SelectionChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            // Any selection change enables the edit button. The edit handler itself returns when
            // nothing is selected.
            button_Edit.IsEnabled = true;
        }

        private void ucDateTimeContainWindow_Closing(object sender, CancelEventArgs e)
        {
            // The temporary JPEG folder is deleted whenever the window closes, whichever path
            // closed it.
            CommonUtil.DeleteTempJpegFolder();
        }

        private void listWindowClosed(object sender, EventArgs e)
        {
        }
    }
}
