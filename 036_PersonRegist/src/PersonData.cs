/*
 * Holds one registered person as a row of the list. Each property raises PropertyChanged through
 * Set, so a bound view refreshes when a value is assigned. Server values are kept as strings,
 * beside display forms: registTime is text made from registDateTime, and sex and category hold
 * display names. Three flags record the row's choice of matching on, matching off and deletion.
 * The copy constructor duplicates a row without raising any event.
 */
using System;
using System.ComponentModel;
using System.Windows.Media.Imaging;

namespace PersonRegist
{
    /// <summary>
    /// 登録人物一覧の行データ
    /// </summary>
    public class PersonData : INotifyPropertyChanged
    {
        /// <summary>
        /// Null until a binding or other listener subscribes, which is why Set checks it first.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public PersonData()
        {
        }

        /// <summary>
        /// コピーコンストラクタ
        /// </summary>
        public PersonData(PersonData src)
        {
            // Fields are copied directly, so no PropertyChanged fires, and the face image is the
            // same BitmapImage object as in src, not a new one.
            _name = src._name;
            _age = src._age;
            _sex = src._sex;
            _remarks = src._remarks;
            _category = src._category;
            _sensitivity = src._sensitivity;
            _registTime = src._registTime;
            _registDateTime = src._registDateTime;
            _faceImage = src._faceImage;
            _faceImageUri = src._faceImageUri;
            _rt_alarm_matching_info_id = src._rt_alarm_matching_info_id;
            _matchingStatus = src._matchingStatus;
            _display_status = src._display_status;
            _onSelected = src._onSelected;
            _offSelected = src._offSelected;
            _isSelected = src._isSelected;
        }

        /// <summary>
        /// Assigns and raises the event every time, even when the new value equals the old one.
        /// </summary>
        private void Set<T>(ref T field, T value, string propertyName)
        {
            field = value;
            if (PropertyChanged != null)
            {
                // The name passed must match the property's name exactly, or a binding on that
                // property will not see the change.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private string _name;
        /// <summary>名前</summary>
        public string name
        {
            get { return _name; }
            set { Set(ref _name, value, "name"); }
        }

        private string _age;
        /// <summary>年齢</summary>
        public string age
        {
            get { return _age; }
            set { Set(ref _age, value, "age"); }
        }

        private string _sex;
        /// <summary>性別（表示文字列）</summary>
        public string sex
        {
            get { return _sex; }
            set { Set(ref _sex, value, "sex"); }
        }

        private string _remarks;
        /// <summary>備考</summary>
        public string remarks
        {
            get { return _remarks; }
            set { Set(ref _remarks, value, "remarks"); }
        }

        private string _category;
        /// <summary>カテゴリ（表示名）</summary>
        public string category
        {
            get { return _category; }
            set { Set(ref _category, value, "category"); }
        }

        private string _sensitivity;
        /// <summary>感度</summary>
        public string sensitivity
        {
            get { return _sensitivity; }
            set { Set(ref _sensitivity, value, "sensitivity"); }
        }

        private string _registTime;
        /// <summary>登録日時（表示文字列）</summary>
        public string registTime
        {
            get { return _registTime; }
            // Separate from registDateTime: setting one does not update the other, so a loader
            // must set both.
            set { Set(ref _registTime, value, "registTime"); }
        }

        private DateTime _registDateTime;
        /// <summary>登録日時</summary>
        public DateTime registDateTime
        {
            get { return _registDateTime; }
            set { Set(ref _registDateTime, value, "registDateTime"); }
        }

        private BitmapImage _faceImage;
        /// <summary>顔画像</summary>
        public BitmapImage faceImage
        {
            get { return _faceImage; }
            set { Set(ref _faceImage, value, "faceImage"); }
        }

        private string _faceImageUri;
        /// <summary>顔画像URI</summary>
        public string faceImageUri
        {
            get { return _faceImageUri; }
            // Assigning a new URI does not reload faceImage, because the two are set separately.
            set { Set(ref _faceImageUri, value, "faceImageUri"); }
        }

        private string _rt_alarm_matching_info_id;
        /// <summary>照合情報ID</summary>
        public string rt_alarm_matching_info_id
        {
            get { return _rt_alarm_matching_info_id; }
            set { Set(ref _rt_alarm_matching_info_id, value, "rt_alarm_matching_info_id"); }
        }

        private string _matchingStatus;
        /// <summary>照合要否（サーバーの値 0:する 1:しない）</summary>
        public string matchingStatus
        {
            get { return _matchingStatus; }
            // Kept as the server sends it; when the list is loaded, only "0" is read as matching
            // on.
            set { Set(ref _matchingStatus, value, "matchingStatus"); }
        }

        private string _display_status;
        /// <summary>表示フラグ</summary>
        public string display_status
        {
            get { return _display_status; }
            set { Set(ref _display_status, value, "display_status"); }
        }

        private bool _onSelected;
        /// <summary>照合する（一覧の選択）</summary>
        public bool onSelected
        {
            get { return _onSelected; }
            // Not tied to offSelected here, so setting one leaves the other as it was.
            set { Set(ref _onSelected, value, "onSelected"); }
        }

        private bool _offSelected;
        /// <summary>照合しない（一覧の選択）</summary>
        public bool offSelected
        {
            get { return _offSelected; }
            set { Set(ref _offSelected, value, "offSelected"); }
        }

        private bool _isSelected;
        /// <summary>削除する（一覧の選択）</summary>
        public bool isSelected
        {
            get { return _isSelected; }
            // Independent of the two matching flags, so a row can be marked for deletion under
            // either matching choice.
            set { Set(ref _isSelected, value, "isSelected"); }
        }
    }
}
