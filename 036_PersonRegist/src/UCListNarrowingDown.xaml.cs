/*
 * A WPF user control that narrows person lists by the search fields on screen: name, age range,
 * gender, remarks, category and automatic output. It keeps two unfiltered source lists, reference
 * persons and registered persons, and each filter call starts again from the stored source and
 * applies the active criteria one after another. The registered-person filter also saves the
 * criteria it used, so that NarrowingDown_AddReg can apply the same filter again later without
 * reading the controls. The SetListDateTimeFormat methods fill in each row's display time and
 * should run after a source list is assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using PersonRegist.Properties;

namespace PersonRegist
{
    public partial class UCListNarrowingDown : ucDateTimeContain
    {
        /// <summary>
        /// Raised when the search button is pressed. The host subscribes to it and then calls a
        /// NarrowingDown method; this control never filters on its own.
        /// </summary>
        public event EventHandler SearchClick;

        /// <summary>
        /// The unfiltered reference-person rows. Filtering starts from this list and leaves it
        /// unchanged; only SetListDateTimeFormat_RTPerson replaces it, with an array copy of the
        /// same rows.
        /// </summary>
        private IEnumerable<RefferPersonData> m_lstOrgRTPersonItems;
        public IEnumerable<RefferPersonData> OrgListRTPersonItems
        {
            get { return m_lstOrgRTPersonItems; }
            set {m_lstOrgRTPersonItems = value;}
        }

        /// <summary>
        /// The unfiltered registered-person rows. NarrowingDown_RegPerson and NarrowingDown_AddReg
        /// both start from this list.
        /// </summary>
        private IEnumerable<PersonData> m_lstOrgRegPersonItems;
        public IEnumerable<PersonData> OrgListRegPersonItems
        {
            get { return m_lstOrgRegPersonItems; }
            set { m_lstOrgRegPersonItems = value; }
        }

        /// <summary>
        /// Items for the category combo: "-" at index 0, followed by the category names in
        /// CategoryList key order. The filters depend on this layout when they turn SelectedIndex
        /// back into a category.
        /// </summary>
        List<string> ComboItems = new List<string>();
        public UCListNarrowingDown()
            : base()
        {
            InitializeComponent();

            ComboItems.Add("-");

            //カテゴリ
            foreach (KeyValuePair<int, string> pair in CommonUtil.CategoryList)
            {
                this.ComboItems.Add(pair.Value);
            }

            // コンボボックスにバインド 
            this.DataContext = new { ComboItems = this.ComboItems };

            // コンボに【-】をセット
            ComboCategory.SelectedIndex = 0;
        }



        /// <summary>
        /// Passes the button's sender on and sends null event args. If nothing is subscribed,
        /// nothing happens.
        /// </summary>
        private void btn_Search_Click(object sender, RoutedEventArgs e)
        {
            if (this.SearchClick != null)
            {
                this.SearchClick(sender, null);
            }
        }

        /// <summary>
        /// Saved search criteria. An empty or null field means the criterion was off. Age limits
        /// are stored as numbers in text form, and Matching holds "on", "off" or empty.
        /// </summary>
        private struct SearchInfo
        {
            public string Name;
            public string AgeMin;
            public string AgeMax;
            public string Gender;
            public string Remarks;
            public string Category;
            public string Matching;
        }

        /// <summary>
        /// Written by NarrowingDown_RegPerson, and for Category also by NarrowingDown_RTPerson.
        /// Read by NarrowingDown_AddReg, which sees default null fields as "no filter" if neither
        /// has run yet.
        /// </summary>
        private SearchInfo m_objSerchInfo;


        /// <summary>
        /// Filters the reference-person source with the current control values. Age is read from
        /// _age, gender from gender, and automatic output from the Matching text. Of the criteria,
        /// only the category is saved to m_objSerchInfo.
        /// </summary>
        public IEnumerable<RefferPersonData> NarrowingDown_RTPerson()
        {
            IEnumerable<RefferPersonData> lstDatas = this.m_lstOrgRTPersonItems;
            try
            {
                // 名前
                string strName = this.txt_Name.Text.Trim();
                if (!string.IsNullOrEmpty(strName))
                {
                    // Each step ends with ToArray, so the next criterion works on a fixed result
                    // rather than on a chained deferred query. The name match is case-sensitive
                    // and finds substrings.
                    lstDatas = (lstDatas.Cast<RefferPersonData>().Where(item => item.name.Contains(strName))).ToArray();
                }

                strName = this.cmb_AgeMin.Text;
                if (strName != "-")
                {
                    // 年齢下限
                    int iMinAge = 0;
                    // Any combo text other than "-" that does not parse becomes 100. For example,
                    // choosing "100 +" as the lower limit keeps only ages of 100 and over.
                    if (!int.TryParse(strName, out iMinAge))
                    {
                        iMinAge = 100;
                    }
                    // Rows with an empty age are dropped whenever a lower limit is set. A
                    // non-numeric age makes int.Parse throw, and the catch below then returns the
                    // list as filtered up to that point.
                    lstDatas = (lstDatas.Cast<RefferPersonData>().Where(item => ((!string.IsNullOrEmpty(item._age)) && (int.Parse(item._age) >= iMinAge)))).ToArray();
                }

                strName = this.cmb_AgeMax.Text;
                // "-" and "100 +" both mean there is no upper limit, so no rows are removed for
                // that side.
                if ((strName != "-") && (strName != "100 +"))
                {
                    // 年齢上限
                    int iMaxAge = 0;
                    if (!int.TryParse(strName, out iMaxAge))
                    {
                        iMaxAge = 100;
                    }
                    lstDatas = (lstDatas.Cast<RefferPersonData>().Where(item => ((!string.IsNullOrEmpty(item._age)) && (int.Parse(item._age) <= iMaxAge)))).ToArray();
                }

                // 性別
                if (this.rdo_GenderUnknown.IsChecked != true)
                {
                    // The first resource string is used unless the woman button is checked. The
                    // row's gender must contain the chosen string, not equal it.
                    strName = Properties.Resources.STR_03_013;
                    if (this.rdo_GenderWoman.IsChecked == true)
                    {
                        strName = Properties.Resources.STR_03_014;
                    }
                    lstDatas = (lstDatas.Cast<RefferPersonData>().Where(item => (item.gender.Contains(strName)))).ToArray();
                }

                // 備考
                strName = this.txt_Remarks.Text.Trim();
                if (!string.IsNullOrEmpty(strName))
                {
                    // Rows with null remarks fail the check instead of throwing.
                    lstDatas = (lstDatas.Cast<RefferPersonData>().Where(item => ((item.remarks != null) && (item.remarks.Contains(strName))))).ToArray();
                }


                SortedList<int, string> lstCategory = CommonUtil.CategoryList;
                int iCategoryNumber = this.ComboCategory.SelectedIndex;
                // Index 0 is the "-" entry. Index i matches CategoryList.Keys[i - 1] because the
                // combo lists the categories in the same sorted order after "-". For example,
                // SelectedIndex 2 picks the value of the second key, and rows are kept only when
                // category equals that value exactly.
                if (iCategoryNumber != 0)
                {
                    foreach (KeyValuePair<int, string> kvp in lstCategory)
                    {
                        if (kvp.Key == lstCategory.Keys[iCategoryNumber - 1])
                        {
                            strName = kvp.Value;
                            break;
                        }
                    }
                    lstDatas = (lstDatas.Cast<RefferPersonData>().Where(item => ((item.category == strName)))).ToArray();
                    // Saving the category here also changes what a later NarrowingDown_AddReg
                    // filters on.
                    this.m_objSerchInfo.Category = strName;
                }
                else
                {
                    this.m_objSerchInfo.Category = "";
                }

                // 自動出力
                if (this.rdo_MatchingUnknown.IsChecked != true)
                {
                    if (this.rdo_MatchingOn.IsChecked == true)
                    {//可
                        // A Matching of "0" counts as allowed. The other branch keeps every row
                        // whose value is not "0", including null.
                        lstDatas = (lstDatas.Cast<RefferPersonData>().Where(item => ((item.Matching == "0")))).ToArray();
                    }
                    else
                    {//不可
                        lstDatas = (lstDatas.Cast<RefferPersonData>().Where(item => ((item.Matching != "0")))).ToArray();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are handed to the shared handler and not rethrown. The caller still gets
                // lstDatas, which may be only partly filtered.
                ExceptionAfterProc.AfterProc(ex);
            }
            return lstDatas;
        }

        /// <summary>
        /// Applies the same criteria as the reference filter to the registered-person source, with
        /// age from age, gender from sex, and automatic output from the onSelected and offSelected
        /// flags. Every criterion is saved to m_objSerchInfo, or set to empty when it is off, so
        /// that NarrowingDown_AddReg can repeat this search.
        /// </summary>
        public IEnumerable<PersonData> NarrowingDown_RegPerson()
        {
            IEnumerable<PersonData> lstDatas = this.m_lstOrgRegPersonItems;
            try
            {
                #region 検索文字列の写し取り

                // 名前
                string strName = this.txt_Name.Text.Trim();
                if (!string.IsNullOrEmpty(strName))
                {
                    this.m_objSerchInfo.Name = strName;
                    lstDatas = (lstDatas.Cast<PersonData>().Where(item => item.name.Contains(strName))).ToArray();
                }
                else
                {
                    this.m_objSerchInfo.Name = "";
                }

                strName = this.cmb_AgeMin.Text;
                if (strName != "-")
                {
                    // 年齢下限
                    int iMinAge = 0;
                    if (!int.TryParse(strName, out iMinAge))
                    {
                        iMinAge = 100;
                    }
                    lstDatas = (lstDatas.Cast<PersonData>().Where(item => ((!string.IsNullOrEmpty(item.age)) && (int.Parse(item.age) >= iMinAge)))).ToArray();
                    // The saved value is the parsed number, not the combo text, so a fallback of
                    // 100 is stored as "100".
                    this.m_objSerchInfo.AgeMin = iMinAge.ToString();
                }
                else
                {
                    this.m_objSerchInfo.AgeMin = "";
                }

                strName = this.cmb_AgeMax.Text;
                if ((strName == "-") || (strName == "100 +"))
                {
                    // Saved as empty so that NarrowingDown_AddReg applies no upper limit either.
                    this.m_objSerchInfo.AgeMax = "";
                }
                else
                {
                    // 年齢上限
                    int iMaxAge = 0;
                    if (!int.TryParse(strName, out iMaxAge))
                    {
                        iMaxAge = 100;
                    }
                    lstDatas = (lstDatas.Cast<PersonData>().Where(item => ((!string.IsNullOrEmpty(item.age)) && (int.Parse(item.age) <= iMaxAge)))).ToArray();
                    this.m_objSerchInfo.AgeMax = iMaxAge.ToString();
                }

                // 性別 
                if (this.rdo_GenderUnknown.IsChecked != true)
                {
                    strName = Properties.Resources.STR_03_013;
                    if (this.rdo_GenderWoman.IsChecked == true)
                    {
                        strName = Properties.Resources.STR_03_014;
                    }
                    lstDatas = (lstDatas.Cast<PersonData>().Where(item => (item.sex.Contains(strName)))).ToArray();
                    this.m_objSerchInfo.Gender = strName;
                }
                else
                {
                    this.m_objSerchInfo.Gender = "";
                }

                // 備考
                strName = this.txt_Remarks.Text.Trim();
                if (!string.IsNullOrEmpty(strName))
                {
                    lstDatas = (lstDatas.Cast<PersonData>().Where(item => ((item.remarks != null) && (item.remarks.Contains(strName))))).ToArray();
                    this.m_objSerchInfo.Remarks = strName;
                }
                else
                {
                    this.m_objSerchInfo.Remarks = "";
                }

                // カテゴリー
                SortedList<int, string> lstCategory = CommonUtil.CategoryList;
                int iCategoryNumber = this.ComboCategory.SelectedIndex;
                if (iCategoryNumber != 0)
                {
                    foreach (KeyValuePair<int, string> kvp in lstCategory)
                    {
                        if (kvp.Key == lstCategory.Keys[iCategoryNumber - 1])
                        {
                            strName = kvp.Value;
                            break;
                        }
                    }
                    lstDatas = (lstDatas.Cast<PersonData>().Where(item => ((item.category == strName)))).ToArray();
                    this.m_objSerchInfo.Category = strName;
                }
                else
                {
                    this.m_objSerchInfo.Category = "";
                }

                // 自動出力
                if (this.rdo_MatchingUnknown.IsChecked != true)
                {
                    if (this.rdo_MatchingOn.IsChecked == true)
                    {//可
                        // Automatic output uses the row's boolean flags here, not a text code.
                        lstDatas = (lstDatas.Cast<PersonData>().Where(item => ((item.onSelected)))).ToArray();
                        this.m_objSerchInfo.Matching = "on";
                    }
                    else
                    {//不可
                        lstDatas = (lstDatas.Cast<PersonData>().Where(item => ((item.offSelected)))).ToArray();
                        this.m_objSerchInfo.Matching = "off";
                    }
                }
                else
                {
                    this.m_objSerchInfo.Matching = "";
                }
                #endregion
            }
            catch (Exception ex)
            {
                ExceptionAfterProc.AfterProc(ex);
            }
            return lstDatas;
        }

        /// <summary>
        /// Runs the saved search again on the current registered-person source, without reading any
        /// control. It relies on an earlier NarrowingDown_RegPerson for all criteria, and on the
        /// latest category saved by either filter method.
        /// </summary>
        public IEnumerable<PersonData> NarrowingDown_AddReg()
        {
            IEnumerable<PersonData> lstDatas = this.m_lstOrgRegPersonItems;
            try
            {
                // 名前
                string strName = m_objSerchInfo.Name;
                if (!string.IsNullOrEmpty(strName))
                {
                    lstDatas = (lstDatas.Cast<PersonData>().Where(item => item.name.Contains(strName))).ToArray();
                }

                strName = m_objSerchInfo.AgeMin;
                if (!string.IsNullOrEmpty(strName))
                {
                    // 年齢下限
                    int iMinAge = 0;
                    if (!int.TryParse(strName, out iMinAge))
                    {
                        iMinAge = 100;
                    }
                    lstDatas = (lstDatas.Cast<PersonData>().Where(item => ((!string.IsNullOrEmpty(item.age)) && (int.Parse(item.age) >= iMinAge)))).ToArray();
                }

                strName = m_objSerchInfo.AgeMax;
                if (!string.IsNullOrEmpty(strName))
                {
                    // 年齢上限
                    int iMaxAge = 0;
                    if (!int.TryParse(strName, out iMaxAge))
                    {
                        iMaxAge = 100;
                    }
                    lstDatas = (lstDatas.Cast<PersonData>().Where(item => ((!string.IsNullOrEmpty(item.age)) && (int.Parse(item.age) <= iMaxAge)))).ToArray();
                }
                // 性別 
                strName = m_objSerchInfo.Gender;
                if (!string.IsNullOrEmpty(strName))
                {
                    lstDatas = (lstDatas.Cast<PersonData>().Where(item => (item.sex.Contains(strName)))).ToArray();
                }
                // 備考
                strName = m_objSerchInfo.Remarks;
                if (!string.IsNullOrEmpty(strName))
                {
                    lstDatas = (lstDatas.Cast<PersonData>().Where(item => ((item.remarks != null) && (item.remarks.Contains(strName))))).ToArray();
                }
                // カテゴリー
                strName = m_objSerchInfo.Category;
                if (!string.IsNullOrEmpty(strName))
                {
                    lstDatas = (lstDatas.Cast<PersonData>().Where(item => ((item.category == strName)))).ToArray();
                }

                // 自動出力
                strName = m_objSerchInfo.Matching;
                if (!string.IsNullOrEmpty(strName))
                {
                    // Any saved value other than "on" selects the offSelected filter.
                    // NarrowingDown_RegPerson only writes "on" or "off".
                    if (strName == "on")
                    {
                        lstDatas = (lstDatas.Cast<PersonData>().Where(item => ((item.onSelected)))).ToArray();
                    }
                    else
                    {
                        lstDatas = (lstDatas.Cast<PersonData>().Where(item => ((item.offSelected)))).ToArray();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionAfterProc.AfterProc(ex);
            }
            return lstDatas;
        }

        /// <summary>
        /// Sets each reference row's display registTime from registDateTime, using the base class's
        /// GetFormatedDate with format 0. A null source is left as it is.
        /// </summary>
        public void SetListDateTimeFormat_RTPerson()
        {
            try
            {
                IEnumerable<RefferPersonData> lstDatas = this.m_lstOrgRTPersonItems;
                if (lstDatas == null)
                {
                    return;
                }
                foreach (RefferPersonData item in lstDatas)
                {
                    // The rows are changed in place, so any list already holding these objects
                    // also shows the new text.
                    item.registTime = GetFormatedDate(item.registDateTime, 0);
                }
                // Stores an array, so later filtering enumerates fixed rows rather than running a
                // deferred query again.
                this.m_lstOrgRTPersonItems = lstDatas.ToArray();
            }
            catch (Exception ex)
            {
                // Unlike the filter methods, errors here are wrapped and rethrown to the caller.
                throw new FaceMatchingException(ex);
            }
        }

        /// <summary>
        /// Same as the reference version, but for the registered-person source.
        /// </summary>
        public void SetListDateTimeFormat_RegPerson()
        {
            try
            {
                IEnumerable<PersonData> lstDatas = this.m_lstOrgRegPersonItems;
                if (lstDatas == null)
                {
                    return;
                }
                foreach (PersonData item in lstDatas)
                {
                    item.registTime = GetFormatedDate(item.registDateTime, 0);
                }
                this.m_lstOrgRegPersonItems = lstDatas.ToArray();
            }
            catch (Exception ex)
            {
                throw new FaceMatchingException(ex);
            }
        }

        /// <summary>
        /// Puts the category combo back on "-" each time the grid loads, as the constructor does.
        /// </summary>
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            // コンボに【-】をセット
            ComboCategory.SelectedIndex = 0;
        }
    }


    //検出画面に登録した参照人物一覧の行データ
    public sealed class RefferPersonData
    {
        /// <summary>
        /// Row data for one reference person. Age, gender and category are kept as text; the
        /// reference filter uses _age, gender, category and Matching.
        /// </summary>
        public string user_id { get; set; }
        public System.Windows.Media.Imaging.BitmapImage faceImage { get; set; }
        public string faceImageUri { get; set; }
        public string registTime { get; set; }
        public DateTime registDateTime { get; set; }
        public string name { get; set; }
        public string age { get; set; }
        public string _age { get; set; }
        public string gender { get; set; }
        public string _gender { get; set; }
        public string remarks { get; set; }
        public string category { get; set; }
        /// <summary>
        /// The parameterized constructor does not set this, so it stays null unless assigned. The
        /// reference filter treats null as "not allowed".
        /// </summary>
        public string Matching { get; set; }
        public string sensitivity { get; set; }
        public string face_x { get; set; }
        public string face_y { get; set; }
        public string face_w { get; set; }
        public string face_h { get; set; }

        public RefferPersonData()
        { }


        /// <summary>
        /// Copies the given values to the properties, except category_num, which is a category key
        /// turned into its display name below.
        /// </summary>
        public RefferPersonData(string user_id,
                                System.Windows.Media.Imaging.BitmapImage faceImage,
                                string faceImageUri,
                                string registTime,
                                DateTime registDateTime,
                                string name,
                                string age,
                                string _age,
                                string gender,
                                string _gender,
                                string rMarks,
                                string category_num,
                                string sensitivity,
                                string _face_x,
                                string _face_y,
                                string _face_w,
                                string _face_h)
        {

            this.user_id = user_id;
            this.faceImage = faceImage;
            this.faceImageUri = faceImageUri;
            this.registTime = registTime;
            this.registDateTime = registDateTime;
            this.name = name;
            this.age = age;
            this._age = _age;
            this.gender = gender;
            this._gender = _gender;
            this.remarks = rMarks;
            this.sensitivity = sensitivity;
            this.face_x = _face_x;
            this.face_y = _face_y;
            this.face_w = _face_w;
            this.face_h = _face_h;

            int category_value;
            // If parsing fails, category_value is 0, so text that is not a number is looked up as
            // key 0.
            int.TryParse(category_num, out category_value);
            // Stays empty when no CategoryList key matches. Such a row is then excluded whenever a
            // category filter is active, because that filter needs an exact name match.
            this.category = "";
            foreach (KeyValuePair<int, string> pair in CommonUtil.CategoryList)
            {
                if (pair.Key == category_value)
                {
                    this.category = pair.Value;
                    break;
                }
            }

        }
    }
}
