/*
 * Holds small event-argument and data types for a right-hand panel. AlarmPopupEventArgs pairs an
 * AlarmData with a time. CommonListButton is a WPF user control whose click raises
 * OnButtonNameClick with a SeqEventArgs carrying the button's MINE reference. SeqOrPresetItemInfo
 * describes a sequence or preset button and sorts by button name.
 */
using System;
using CALRIVEX.Lib.Alarm;

namespace CALRIVEX.control.GUI.RPanel
{
    public class AlarmPopupEventArgs : EventArgs
    {
        private AlarmData _almData;
        private DateTime _dt;

        // コンストラクタ
        public AlarmPopupEventArgs()
        {
            // The parameterless form never leaves almData null, and dt starts at
            // DateTime.MinValue.
            _almData = new AlarmData();
            _dt = DateTime.MinValue;
        }

        public AlarmPopupEventArgs(AlarmData tmpAlmData, DateTime tmpDt)
        {
            // Both arguments are stored without checks, so a null tmpAlmData stays null.
            _almData = tmpAlmData;
            _dt = tmpDt;
        }

        public AlarmData almData
        {
            get { return _almData; }
            set { _almData = value; }
        }

        public DateTime dt
        {
            get { return _dt; }
            set { _dt = value; }
        }
    }
    public partial class CommonListButton : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
    {
        public event System.EventHandler<SeqEventArgs> OnButtonNameClick;
        /// <summary>
        /// The click handler passes this field, not this, in SeqEventArgs; nothing here sets it, so
        /// handlers receive null until the owner assigns it.
        /// </summary>
        public CommonListButton MINE;

        public int AreaID { get; set; }

        public int SeqID { get; set; }
        public int SeqType { get; set; }
        public int UnitID { get; set; }





        public object Button_Name
        {
            // Writes straight to the ButtonName element's Content, so text or any other object can
            // be shown.
            set { ButtonName.Content = value; }
            get { return ButtonName.Content; }
        }
        public object strToolTip
        {
            set { this.ToolTip = value; }
            get { return this.ToolTip; }
        }

        public CommonListButton()
        {
            InitializeComponent();
        }

        public CommonListButton(string button_name)
        {
            InitializeComponent();
            Button_Name = button_name;
        }

        private void ButtonName_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // When no handler is subscribed, no event args are built.
            if (OnButtonNameClick != null)
            {
                SeqEventArgs ea = new SeqEventArgs(this.MINE);
                this.OnButtonNameClick(this, ea);
                ea = null;
            }
        }

    }

    public class SeqOrPresetItemInfo : IComparable
    {
        public int SP_AreaID { get; set; }	//エリアID
        public int SP_SeqNum { get; set; }	//ボタンの番号
        public string SP_BtnName { get; set; }	//ボタン名
        public string SP_ToolTip { get; set; }	//ツールチップ名


        /// <summary>
        /// Uses culture-sensitive string order on SP_BtnName, so sorting a list of these orders the
        /// buttons by name; obj must be a SeqOrPresetItemInfo or the cast throws, and a null
        /// SP_BtnName on this instance throws NullReferenceException.
        /// </summary>
        public int CompareTo(object obj)
        {
            //ボタン名でソートする。
            return SP_BtnName.CompareTo(((SeqOrPresetItemInfo)obj).SP_BtnName);
        }
    }
    public class SeqEventArgs : System.Windows.RoutedEventArgs
    {
        private CommonListButton m_mine;
        public SeqEventArgs()
        {
            this.m_mine = null;
        }
        public SeqEventArgs(CommonListButton mine)
        {
            this.m_mine = mine;
        }
        public CommonListButton MINE
        {
            get { return this.m_mine; }
            set { this.m_mine = value; }
        }
    }
}
