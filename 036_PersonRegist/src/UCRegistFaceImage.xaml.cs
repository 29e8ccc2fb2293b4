/*
 * A window that registers a person's face with the face-matching server, or changes the details of
 * a person who is already registered. The caller sets screenClass and, when changing an entry,
 * personData (and optionally uri), then calls initializeWindow before showing the window. In
 * change mode initializeWindow loads the registered details and faces from the broker server into
 * the controls and the faces list. In new mode the user must pick an image file, which may first
 * go through an eye-position check; each accepted file replaces faces with that one face. OK
 * builds one registration request from the controls and faces and posts it to the broker; on
 * success it copies the result into personData, sets resOpe to 1 and closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;

namespace PersonRegist
{
    /// <summary>
    /// 識別登録画面：人物の新規登録（顔画像ファイル選択・目の位置確認）と登録内容の変更
    /// </summary>
    public partial class UCRegistFaceImage : ucDateTimeContainWindow
    {
        /// <summary>
        /// Decides whether initializeWindow creates an empty PersonData (FILE_NEW) or loads the one
        /// named by personData from the server (FILE_ADD).
        /// </summary>
        public enum REGIST_CLASS
        {
            FILE_NEW,   // 新規登録
            FILE_ADD,   // 登録内容の変更
        }

        /// <summary>
        /// Passed to ErrResult to report a limit; here only REGIST_MAX is raised, by
        /// okButton_Click.
        /// </summary>
        public enum SERVER_STATUS
        {
            REGIST_MAX,   // 登録人数の上限
            DISPLAY_MAX,  // 表示件数の上限
        }

        /// <summary>画面種別</summary>
        public REGIST_CLASS screenClass { get; set; }

        /// <summary>結果 1:登録した 0:準備完了(未登録) -1:エラー(eResult)</summary>
        public int resOpe;

        /// <summary>エラー内容</summary>
        public ErrResult eResult;

        /// <summary>登録する人物（変更時は呼出し元が設定、登録後は登録内容）</summary>
        public PersonData personData;

        /// <summary>登録後のサーバーの登録人数</summary>
        public int totalFaces;

        /// <summary>true:選択した画像の目の位置を確認する</summary>
        public bool evaluation = true;

        /// <summary>表示する登録済み顔画像のURI</summary>
        public string uri = "";

        /// <summary>
        /// RegFaces entries sent as cond.faces. In change mode these are the registered faces (id,
        /// image id, eye position, no image data); a chosen file replaces the whole list with one
        /// new face.
        /// </summary>
        private ArrayList faces = new ArrayList();
        /// <summary>
        /// Set only once a chosen file has been accepted. In new mode, null makes OK do nothing;
        /// otherwise it becomes personData.faceImage.
        /// </summary>
        private BitmapImage selectedImage;

        public UCRegistFaceImage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 画面の初期化（変更時はサーバーから登録詳細を取得する）
        /// </summary>
        public void initializeWindow()
        {
            // Cleared first so the results report only this run.
            resOpe = 0;
            eResult = null;
            cmbCategory.ItemsSource = CommonUtil.CategoryList.Values;
            if (screenClass == REGIST_CLASS.FILE_NEW)
            {
                // A new person starts with matching status "0". Its display_status "1" is later
                // copied unchanged into the request.
                personData = new PersonData { matchingStatus = "0", display_status = "1" };
                txtSensitivity.Text = CommonUtil.GetAsString("FaceAlarmSensitivity");
                return;
            }

            // File selection is turned off in change mode, so faces stays as loaded and
            // selectedImage stays null.
            btnSelectFile.IsEnabled = false;
            JsonUtil json = new JsonUtil();
            InterfaceHeader header = new InterfaceHeader();
            XmlConfig.ServerInfo broker = XmlConfig.GetBrokerNode();
            string strResult = json.PostJson(
                CommonUtil.GetInterfaceUrl(ParameterInfo.KEY2_GET_REGISTERED_DETAIL, broker.IpAddr, broker.Port),
                json.CreateJsonForRegistDetail(personData.rt_alarm_matching_info_id), header);
            // Only the first status value is checked. On failure no dialog is shown here and the
            // controls stay empty; the caller sees resOpe -1 and eResult.
            if (FaceMatchingConst.RES_OK != header.XStatus[0])
            {
                resOpe = -1;
                eResult = new ErrResult(0, header);
                return;
            }

            dynamic result = json.JsonToDynamicData(strResult);
            // Each returned image becomes a RegFaces with this person's id, its image id and the
            // eye position read from the same entry.
            foreach (var d in result.sect_result)
            {
                RegFaces face = new RegFaces { rtAlarmMatchingInfoId = personData.rt_alarm_matching_info_id, imgId = d.img_id };
                face.eye.DynamicToPosion(d);
                faces.Add(face);
            }
            txtLastName.Text = result.last_name;
            txtFirstName.Text = result.first_name;
            txtAge.Text = result.age;
            string sex = result.sex;
            // Any sex value other than MAN or WOMAN, including none, selects the unknown button.
            rdoMan.IsChecked = sex == FaceMatchingConst.MAN;
            rdoWoman.IsChecked = sex == FaceMatchingConst.WOMAN;
            rdoUnknown.IsChecked = sex != FaceMatchingConst.MAN && sex != FaceMatchingConst.WOMAN;
            txtRemarks.Text = result.remarks;
            cmbCategory.SelectedItem = UCListRegisteredFace.CategoryName(result.category);
            txtSensitivity.Text = result.sensitivity;
            // Checked means matching status "0"; okButton_Click maps it back the same way.
            chkMatching.IsChecked = personData.matchingStatus == "0";
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // When the caller gives the URI of a registered face, that image is shown; otherwise
            // the preview stays empty until a file is chosen.
            if (!string.IsNullOrEmpty(uri))
            {
                previewImage.Source = new JsonUtil().ConvUriToImage(uri);
            }
        }

        /// <summary>
        /// 顔画像ファイルの選択と目の位置の確認
        /// </summary>
        private void btnSelectFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
                dialog.Filter = "Image|*.jpg;*.jpeg;*.png;*.bmp";
                // ShowDialog returns null or false on cancel, and then nothing changes.
                if (dialog.ShowDialog(this) != true)
                {
                    return;
                }
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                // OnLoad reads the whole image during EndInit, so the file is not needed after
                // this point; Freeze then makes the bitmap read-only.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = new Uri(dialog.FileName);
                image.EndInit();
                image.Freeze();

                // A newly chosen image always gets image id "1".
                RegFaces face = new RegFaces { imgId = "1", imgBinary = image };
                // The eye check runs only when both the evaluation field is true and the
                // FaceImageEvaluation setting is 1; otherwise the face is sent without eye
                // positions from this window.
                if (evaluation && CommonUtil.GetAsInt("FaceImageEvaluation") == 1)
                {
                    UCRegistFaceImageEvaluation eval = new UCRegistFaceImageEvaluation { Owner = this, imgSrc = image };
                    // The whole image is given as the face area.
                    eval.face = new Rect(0, 0, image.PixelWidth, image.PixelHeight);
                    eval.initializeWindow();
                    eval.ShowDialog();
                    if (!eval.eye.bRegistered)
                    {
                        // Returning here leaves selectedImage, the preview and faces as they were
                        // before the file was chosen.
                        return;     // NG：画像を選び直す
                    }
                    face.eye.Copy(eval.eye);
                }
                selectedImage = image;
                previewImage.Source = image;
                // The list is replaced rather than appended to, so exactly one face is sent.
                faces = new ArrayList { face };
            }
            catch (Exception ex)
            {
                // An exception thrown after selectedImage or the preview was set leaves those
                // values in place.
                ExceptionAfterProc.AfterProc(ex);
            }
        }

        /// <summary>
        /// 登録（新規は登録人数の上限を確認してから）
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (screenClass == REGIST_CLASS.FILE_NEW)
                {
                    // In new mode OK does nothing until an image has been accepted.
                    if (selectedImage == null)
                    {
                        return;
                    }
                    // An over-limit result is reported as REGIST_MAX. Any other result that is not
                    // in range is passed to ErrResult as it is.
                    string chk = CommonUtil.IsRegistMaxOver();
                    if (chk != FaceMatchingConst.REG_MAX_CHK_INRANGE)
                    {
                        ShowError(chk == FaceMatchingConst.REG_MAX_CHK_OVER ? new ErrResult(SERVER_STATUS.REGIST_MAX) : new ErrResult(chk));
                        return;
                    }
                }

                // A new person has no id yet, so both id fields are sent as an empty string.
                string id = personData.rt_alarm_matching_info_id ?? string.Empty;
                RegImageCond cond = new RegImageCond();
                cond.rtAlearmMatchingInfoId = id;
                cond.matching_list_id = id;
                cond.lastName = txtLastName.Text;
                cond.firstName = txtFirstName.Text;
                cond.age = txtAge.Text;
                // If neither button is checked, the value sent is UNKNOWN.
                cond.sex = rdoMan.IsChecked == true ? FaceMatchingConst.MAN : rdoWoman.IsChecked == true ? FaceMatchingConst.WOMAN : FaceMatchingConst.UNKNOWN;
                cond.remarks = txtRemarks.Text;
                cond.registrationStatus = "1";
                cond.matchingStatus = chkMatching.IsChecked == true ? "0" : "1";
                cond.sensitivity = txtSensitivity.Text;
                // Looks up the key of the selected category name. If nothing is selected or the
                // name has no match, "0" is sent.
                cond.category = CommonUtil.CategoryList.Where(p => p.Value == (string)cmbCategory.SelectedItem).Select(p => p.Key.ToString()).DefaultIfEmpty("0").First();
                cond.display_status = personData.display_status;
                cond.faces = faces;
                ArrayList list = new ArrayList { cond };

                JsonUtil json = new JsonUtil();
                // The request format depends on the server version check; the URL is the same for
                // both.
                string request = CommonUtil.IsFMVer4_00() ? json.CreateJsonForRegistImg4("1", list) : json.CreateJsonForRegistImg2("1", list);
                InterfaceHeader header = new InterfaceHeader();
                XmlConfig.ServerInfo broker = XmlConfig.GetBrokerNode();
                string strResult = json.PostJson(CommonUtil.GetInterfaceUrl(ParameterInfo.KEY2_REGISTER_IMG2, broker.IpAddr, broker.Port), request, header);
                // On failure the error is shown and the window stays open, so the user can press
                // OK again.
                if (FaceMatchingConst.RES_OK != header.XStatus[0])
                {
                    ShowError(new ErrResult(0, header));
                    return;
                }

                dynamic result = json.JsonToDynamicData(strResult);
                // A data_count that is not an integer throws, and the catch below handles it.
                totalFaces = int.Parse(result.data_count.ToString());
                // Each returned entry overwrites the id and face URI, so the last entry wins. A
                // new person gets its server-assigned id here.
                foreach (var d in result.sect_result)
                {
                    personData.rt_alarm_matching_info_id = d.rt_alarm_matching_info_id;
                    string imgMatchingId = d.img_matching_id;
                    personData.faceImageUri = CommonUtil.MakeFaceUrl(broker.IpAddr, broker.Port, "2", imgMatchingId, JsonUtil.GetCheckKey(), null);
                }
                // Trim drops the separator when one part is empty; for example last name "A" with
                // an empty first name gives "A".
                personData.name = (cond.lastName + " " + cond.firstName).Trim();
                personData.age = cond.age;
                personData.sex = UCListRegisteredFace.SexName(cond.sex);
                personData.remarks = cond.remarks;
                personData.category = (string)cmbCategory.SelectedItem ?? string.Empty;
                personData.sensitivity = cond.sensitivity;
                personData.matchingStatus = cond.matchingStatus;
                personData.onSelected = cond.matchingStatus == "0";
                personData.offSelected = !personData.onSelected;
                // Only a new registration gets a registration time and image; in change mode the
                // values the caller set are kept.
                if (screenClass == REGIST_CLASS.FILE_NEW)
                {
                    personData.registDateTime = DateTime.Now;
                    personData.faceImage = selectedImage;
                }
                // Formatted in both modes from whatever registDateTime holds.
                personData.registTime = GetFormatedDate(personData.registDateTime, 0);

                CommonUtil.OpLog(CommonUtil.OPE_LOG_FACEMATCHING_CLICK_REGIST, CommonUtil.OPE_LOG_FORMNAME_FACEMATCHING, personData.name);
                // Reached only after the server accepted the request and personData was updated.
                resOpe = 1;
                Close();
            }
            catch (Exception ex)
            {
                ExceptionAfterProc.AfterProc(ex);
            }
        }

        /// <summary>
        /// Records the error for the caller and shows it without closing the window.
        /// </summary>
        private void ShowError(ErrResult err)
        {
            resOpe = -1;
            eResult = err;
            CommonUtil.ShowErrorDialog(err, this);
        }
    }
}
