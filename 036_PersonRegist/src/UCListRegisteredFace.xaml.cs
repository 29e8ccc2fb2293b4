/*
 * Fills a WPF list of registered persons from the broker and reports the list's events to its
 * host. UCListRegisteredFace_LoadPerson posts the list request, checks the status header and
 * parses the JSON reply. It then turns each row into a PersonData through ToPersonData and
 * replaces both befList and the shown items with the result. SexName and CategoryName turn codes
 * into display names, and check or selection changes in the list are forwarded as events. The done
 * event fires after a load, also when the server returned an error status.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PersonRegist
{
    /// <summary>一覧の照合要否・削除の選択が変わった</summary>
    public delegate void PersonListCheckChange(object sender, EventArgs e);

    /// <summary>登録人物一覧の取得が終わった</summary>
    public delegate void GetPersonListDone(object sender, EventArgs e);

    /// <summary>
    /// 顔認証サーバーに登録された人物の一覧
    /// </summary>
    public partial class UCListRegisteredFace : ucDateTimeContain
    {
        public event PersonListCheckChange personListCheckChange;
        public event GetPersonListDone getPersonListDone;
        public event SelectionChangedEventHandler SelectionChangeEvent;

        /// <summary>エラーダイアログのオーナー</summary>
        public Window Owner { get; set; }

        /// <summary>変更前の一覧（変更ボタンで照合要否・削除の変更を調べる元）</summary>
        public PersonData[] befList = new PersonData[0];

        /// <summary>サーバーの登録人数</summary>
        public int regFaces;

        public UCListRegisteredFace()
        {
            InitializeComponent();
            // Starts bound to the empty befList, so the list shows no rows until a load succeeds.
            registerListview.ItemsSource = befList;
        }

        /// <summary>表示する一覧</summary>
        public IEnumerable<PersonData> ListItems
        {
            get { return (IEnumerable<PersonData>)registerListview.ItemsSource; }
            set { registerListview.ItemsSource = value; }
        }

        /// <summary>
        /// ブローカーから登録人物一覧を取得して表示する
        /// </summary>
        public void UCListRegisteredFace_LoadPerson()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                JsonUtil jsonUtil = new JsonUtil();
                InterfaceHeader header = new InterfaceHeader();
                XmlConfig.ServerInfo broker = XmlConfig.GetBrokerNode();
                // The header is read after this call for the response status.
                string strResult = jsonUtil.PostJson(
                    CommonUtil.GetInterfaceUrl(ParameterInfo.KEY2_GET_REGISTERED_IMG2, broker.IpAddr, broker.Port),
                    jsonUtil.CreateJsonForRegistFaceList("2"), header);

                // Only the first status value decides; any other value shows the error dialog and
                // leaves the previous list in place.
                if (FaceMatchingConst.RES_OK != header.XStatus[0])
                {
                    CommonUtil.ShowErrorDialog(new ErrResult(0, header), Owner);
                }
                else
                {
                    dynamic result = jsonUtil.JsonToDynamicData(strResult);
                    // data_count is taken as the server's total, separately from the number of
                    // rows in sect_result; a value that is not a number throws and goes to the
                    // catch.
                    regFaces = int.Parse(result.data_count.ToString());
                    List<PersonData> persons = new List<PersonData>();
                    foreach (var d in result.sect_result)
                    {
                        persons.Add(ToPersonData(d, broker, jsonUtil));
                    }
                    befList = persons.ToArray();
                    ListItems = befList;
                }
            }
            catch (Exception ex)
            {
                ExceptionAfterProc.AfterProc(ex);
            }
            // The cursor is reset after the catch, so the wait cursor is cleared after an error
            // status and after a handled exception too.
            Mouse.OverrideCursor = null;

            if (getPersonListDone != null)
            {
                getPersonListDone(this, EventArgs.Empty);
            }
        }

        private PersonData ToPersonData(dynamic d, XmlConfig.ServerInfo broker, JsonUtil jsonUtil)
        {
            string lastName = d.last_name;
            string firstName = d.first_name;
            string sex = d.sex;
            string category = d.category;
            string registDate = d.regist_date;
            string imgMatchingId = d.img_matching_id;

            PersonData person = new PersonData();
            person.rt_alarm_matching_info_id = d.rt_alarm_matching_info_id;
            // Missing parts drop out: an empty last name and first name Ann give " Ann", which
            // Trim turns into "Ann".
            person.name = (lastName + " " + firstName).Trim();
            person.age = d.age;
            person.sex = SexName(sex);
            person.remarks = d.remarks;
            person.category = CategoryName(category);
            person.sensitivity = d.sensitivity;
            person.matchingStatus = d.matching_status;
            person.display_status = d.display_status;
            // Only the server value "0" means matching on; any other value, null included, checks
            // the off box.
            person.onSelected = person.matchingStatus == "0";
            person.offSelected = !person.onSelected;
            // regist_date must be in the server's UTC layout, or FormatException sends the whole
            // load to the catch.
            person.registDateTime = DateTimeUtil.LocalDateTime(registDate);
            person.registTime = GetFormatedDate(person.registDateTime, 0);
            person.faceImageUri = CommonUtil.MakeFaceUrl(broker.IpAddr, broker.Port, "2", imgMatchingId, JsonUtil.GetCheckKey(), null);
            person.faceImage = jsonUtil.ConvUriToImage(person.faceImageUri);
            return person;
        }

        /// <summary>性別コード→表示文字列</summary>
        internal static string SexName(string sex)
        {
            // Any code other than the two known ones, null included, shows as empty.
            if (sex == FaceMatchingConst.MAN)
            {
                return Properties.Resources.STR_01_046;
            }
            if (sex == FaceMatchingConst.WOMAN)
            {
                return Properties.Resources.STR_01_047;
            }
            return string.Empty;
        }

        /// <summary>カテゴリ番号→表示名</summary>
        internal static string CategoryName(string category)
        {
            int key;
            string name;
            // A category that is not a number or is not listed shows as empty: "x" fails parsing,
            // and "99" fails when CategoryList has no key 99.
            if (int.TryParse(category, out key) && CommonUtil.CategoryList.TryGetValue(key, out name))
            {
                return name;
            }
            return string.Empty;
        }

        private void CheckChanged(object sender, RoutedEventArgs e)
        {
            if (personListCheckChange != null)
            {
                // Says nothing about which row changed, so a handler must read the rows itself.
                personListCheckChange(this, EventArgs.Empty);
            }
        }

        private void registerListview_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectionChangeEvent != null)
            {
                SelectionChangeEvent(this, e);
            }
        }
    }
}
