/*
 * Displays one alarm as a list entry: a five-digit alarm number with a channel name, plus a time
 * string reformatted to a caller-supplied format. The entry starts collapsed at text height and,
 * while the mouse is over it, animates taller to reveal Reset and, unless it was acknowledged,
 * Ack. Clicks on the buttons, the item and the play and live buttons are re-raised as events,
 * several of them carrying the MINE reference, which stays null until the owner assigns it.
 * AckState and ClearState move the item into later states, and once it is cleared, hovering no
 * longer expands it and chgItemsStatus applies a different colour scheme.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using CALRIVEX.control.GUI.PBPanel;


namespace CALRIVEX.control.GUI.RPanel
{
    /// <summary>
    /// AlarmListPanelItem.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AlarmListPanelItem : UserControl
    {
        public event EventHandler<myEventArgs> OnAckClick;
        public event EventHandler<myEventArgs> OnResetClick;
        public event EventHandler<myEventArgs> OnItemClick;
        public event EventHandler<PlayCtlElemEventArg> OnPlayCtlElemEvent;
        public event EventHandler<myEventArgs> OnLiveClick;

        /// <summary>
        /// NormalHeight is the expanded size shown while hovering, and TextAreaHeight is the
        /// collapsed size the item starts at.
        /// </summary>
        private const double NormalHeight = 75.0;
        private const double ButtonHeight = 30.0;
        private const double TextAreaHeight = 42.0;

        /// <summary>
        /// AckState sets this so that later hovers keep the Ack button hidden.
        /// </summary>
        private bool m_isBtnHidden = false;
        /// <summary>
        /// The Ack, Reset and item-click handlers wrap this in myEventArgs. Until the owner assigns
        /// it, those args are built from null.
        /// </summary>
        public AlarmListPanelItem MINE = null;
        public bool isCleared { get { return this._isCleared; } }

        // playback
        public Visibility playBtnVisible { get { return this.btnPlay.Visibility; } set { this.btnPlay.Visibility = value; } }
        /// <summary>
        /// This is set only when a non-empty time string was given; otherwise it stays null.
        /// </summary>
        public string m_dayFormat { get; set; }

        public AlarmListPanelItem(int almID, string ch, string tm, string dayFormat)
        {
            this.InitializeComponent();

            // D5 pads the alarm number to five digits, so alarm 42 on channel "CH1" shows "00042
            // CH1".
            this.Ch_Text = almID.ToString("D5")+" "+ch;
            // A null or empty time is shown as it is, and parsing is skipped.
            if(string.IsNullOrEmpty(tm))
                this.Dt_Text = tm;
            else
            {
                // The string must contain a date part and a time part separated by a space;
                // without a space, tmArr[1] is out of range.
                string[] tmArr = tm.Split(' ');
                System.Globalization.DateTimeFormatInfo dformat = System.Globalization.DateTimeFormatInfo.CurrentInfo;
                // The current culture's separators are rewritten to the invariant "/" and ":"
                // before parsing. For example, under a culture that uses "." as date separator, a
                // date written with dots becomes one with slashes.
                if (dformat.DateSeparator != System.Globalization.DateTimeFormatInfo.InvariantInfo.DateSeparator)
                    tmArr[0] = tmArr[0].Replace(dformat.DateSeparator, System.Globalization.DateTimeFormatInfo.InvariantInfo.DateSeparator);
                if (dformat.TimeSeparator != System.Globalization.DateTimeFormatInfo.InvariantInfo.TimeSeparator)
                    tmArr[1] = tmArr[1].Replace(dformat.TimeSeparator, System.Globalization.DateTimeFormatInfo.InvariantInfo.TimeSeparator);
                tm = string.Join(" ", tmArr);
                // DateTime.Parse throws FormatException if the rebuilt string is not a date and
                // time it recognises.
                this.Dt_Text = System.DateTime.Parse(tm).ToString(dayFormat);
                this.m_dayFormat = dayFormat;
            }
            this._AlarmID = almID;
            this._isSelected = false;
            this._isCleared = false;
            // The item starts collapsed at 42 so only the text row shows, and MEnter expands it to
            // 75 on hover.
            this.Height = AlarmListPanelItem.TextAreaHeight;
        }
        /// <summary>
        /// This is separate from AlarmID: the constructor never sets it, so it stays 0 until
        /// assigned.
        /// </summary>
        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        public string Ch_Text
        {
            get { return ChannelText.Text; }
            set { ChannelText.Text = value; }
        }

        public string Dt_Text
        {
            get { return TimeText.Text; }
            set { TimeText.Text = value;  }
        }

        /// <summary>
        /// True means the item is drawn as selected, and chgItemsStatus sets it to the inverse of
        /// its argument.
        /// </summary>
        public bool IsSelectd
        {
            get { return _isSelected; }
            set { _isSelected = value; }
        }

        public bool isBtnHidden
        {
            get { return m_isBtnHidden; }
            set { m_isBtnHidden = value; }
        }

        public int AlarmID
        {
            get { return _AlarmID; }
            set { _AlarmID = value; }
        }

        public Int32 SrcType { get;  set; }
        public Int32 SrcDevType { get; set; }
        public Int32 SrcLID { get; set; }

        public Visibility livebtnVisible { get { return this.btnLive.Visibility; } }

        //Button 
        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
           // Sends controlCode 2 with this item as sender, and no MINE reference is attached.
           if(null!=this.OnPlayCtlElemEvent)
               this.OnPlayCtlElemEvent(this, new PlayCtlElemEventArg() { controlCode = 2});
        }

        #region ItemContainer EventHandler
        /// <summary>
        /// The sender passed on is the clicked button, not this item, so the item reaches
        /// subscribers only through the args.
        /// </summary>
        private void Bt_Ack_Click(object sender, RoutedEventArgs e)
        {
            if (null != this.OnAckClick)
                this.OnAckClick(sender, new myEventArgs(this.MINE));
        }

        private void Bt_Reset_Click(object sender, RoutedEventArgs e)
        {
            if (null != this.OnResetClick)
                this.OnResetClick(sender, new myEventArgs(this.MINE));
        }

        private void MEnter(object sender, MouseEventArgs e)
        {
            // Once the item is cleared, hovering does nothing. Otherwise Reset is always revealed,
            // while Ack is revealed only if AckState has not hidden it.
            if (!_isCleared)
            {
                AnimationParts(AlarmListPanelItem.NormalHeight);
                if (!m_isBtnHidden)
                {
                    bt_Ack.Visibility = Visibility.Visible;
                }
                bt_Reset.Visibility = Visibility.Visible;
            }

        }

        private void MLeave(object sender, MouseEventArgs e)
        {
            if (!_isCleared)
            {
                AnimationParts(AlarmListPanelItem.TextAreaHeight);
                // Using Hidden rather than Collapsed keeps the buttons' layout space while they
                // are invisible.
                bt_Ack.Visibility = Visibility.Hidden;
                bt_Reset.Visibility = Visibility.Hidden;
            }

        }

        /// <summary>
        /// Animates Height to the given value over 100 ms. The target name must resolve in this
        /// control's name scope, because BeginStoryboard looks it up there. A new storyboard hands
        /// off from the current height, so leaving during an expansion shrinks from wherever the
        /// height is.
        /// </summary>
        private void AnimationParts(double height)
        {
            Storyboard storyboard = new Storyboard();
            Duration duartion = new Duration(TimeSpan.FromMilliseconds(100));

            DoubleAnimation doubleanimation = new DoubleAnimation(height, duartion);
            Storyboard.SetTargetProperty(doubleanimation, new PropertyPath(AlarmListPanelItem.HeightProperty));
            Storyboard.SetTargetName(doubleanimation, "alarmListPanelItem");

            storyboard.Children.Add(doubleanimation);

            this.BeginStoryboard(storyboard);
            storyboard.Children.Clear();
        }

        private void alarmListPanelItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.OnItemClick != null)
                this.OnItemClick(sender, new myEventArgs(this.MINE));
        }
        
        #endregion

        #region Public Method
        /// <summary>
        /// Passing true draws the unselected look and false the selected look, and _isSelected ends
        /// up as the inverse of the argument. For an active item, true gives a white background
        /// with black text, and false a dark gray background with white text. For a cleared item
        /// the text colours stay as ClearState left them, and false gives white while true gives
        /// silver.
        /// </summary>
        public void chgItemsStatus(bool blnState)
        {
            if (!_isCleared)
            {
                if (blnState)
                {
                    grd_Text.Background = Brushes.White;
                    ChannelText.Foreground = Brushes.Black;
                    TimeText.Foreground = Brushes.Black;
                }
                else
                {
                    Color newColor = new Color();
                    var cc = new ColorConverter();
                    // ColorConverter parses the #AARRGGBB string into the Color used by the brush.
                    newColor = (Color)cc.ConvertFrom(AlarmListPanelItem.STR_SELECT_COLOR);
                    SolidColorBrush l_brush = new SolidColorBrush();
                    l_brush.Color = newColor;

                    grd_Text.Background = l_brush;
                    ChannelText.Foreground = Brushes.White;
                    TimeText.Foreground = Brushes.White;
                }
            }
            else
            {
                // Clear State
                if (!blnState)
                {
                    grd_Text.Background = Brushes.White;
                }
                else
                {
                     Color newColor = new Color();
                     var cc = new ColorConverter();
                     newColor = (Color)cc.ConvertFrom(AlarmListPanelItem.STR_CLEARED_NON_SELECT_COLOR);
                     SolidColorBrush l_brush = new SolidColorBrush();
                     l_brush.Color = newColor;

                     grd_Text.Background = l_brush;
                }
            }
            _isSelected = !blnState;
        }

        public void AckState()
        {
            // Dims both borders and hides Ack, while Reset still appears on hover.
            InfoBorder.BorderBrush = Brushes.DimGray;
            BtnBorder.BorderBrush = Brushes.DimGray;

            bt_Ack.Visibility = Visibility.Hidden;
            m_isBtnHidden = true;
        }

        public void ClearState()
        {
            Color newColor = new Color();
            var cc = new ColorConverter();
            newColor = (Color)cc.ConvertFrom(AlarmListPanelItem.STR_CLEARED_NON_SELECT_COLOR);
            SolidColorBrush l_brush = new SolidColorBrush();
            l_brush.Color = newColor;

            grd_Text.Background = l_brush;

            ChannelText.Foreground = Brushes.Black;
            TimeText.Foreground = Brushes.Black;
            InfoBorder.BorderBrush = Brushes.DimGray;
            BtnBorder.BorderBrush = Brushes.DimGray;

            bt_Ack.Visibility = Visibility.Hidden;
            bt_Reset.Visibility = Visibility.Hidden;

            // grd_Alarm must have at least three row definitions, or RemoveAt throws
            // ArgumentOutOfRangeException.
            grd_Alarm.RowDefinitions.RemoveAt(2);
            // From here on MEnter and MLeave do nothing, and chgItemsStatus takes its cleared
            // branch.
            _isCleared = true;
        }

        #endregion

        #region Field

        private int m_ID;
        private bool _isSelected;
        private int _AlarmID;

        private bool _isCleared;

        private const string STR_SELECT_COLOR = "#FF3A3939";  // Dark Gray
        private const string STR_CLEARED_NON_SELECT_COLOR = "#FFC0C0C0"; // Silver
        #endregion

        private void btnLive_Click(object sender, RoutedEventArgs e)
        {
            // This event is raised with this item as sender and an empty myEventArgs, so
            // subscribers identify the item through the sender rather than through MINE.
            if (this.OnLiveClick != null)
                this.OnLiveClick(this, new myEventArgs());
        }
    }
}
