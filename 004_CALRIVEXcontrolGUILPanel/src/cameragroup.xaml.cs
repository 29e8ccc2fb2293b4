/*
 * Shows a camera group's title beside a fold button and carries the group's unit and DVR
 * identifiers. A click on the button swaps the button icon according to isOpened and raises
 * onToggleClicked, so the subscriber decides what happens to stkPanel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;

namespace CALRIVEX.control.GUI.LPanel
{
    public partial class CameraGroup : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Starts true in the constructor; Button_Click reads it only to choose which icon to show.
        /// </summary>
        public bool isOpened;

        /// <summary>
        /// Both icon paths are relative and are resolved through UriKind.RelativeOrAbsolute each
        /// time the icon is swapped.
        /// </summary>
        private const string btn_open_img = @"..\Resources\screen\asm970_tree_open.png";
        private const string btn_close_img = @"..\Resources\screen\asm970_tree_close.png";

        public event RoutedEventHandler onToggleClicked;         

        public CameraGroup()
        {
            InitializeComponent();

            isOpened = true;
        }

        public string GroupName
        {
            get { return CamGroupName.Text; }
            set { CamGroupName.Text = value; }
        }

        public Int16 UnitID
        {
            get;
            set;
        }

        public string DvrID
        {
            get;
            set;
        }


        /// <summary>
        /// While isOpened is true the open icon is loaded, otherwise the close icon; the handler
        /// itself changes neither isOpened nor stkPanel.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (isOpened == true)
            {
                btn_img.BeginInit();
                btn_img.Source = new BitmapImage(new Uri(btn_open_img, UriKind.RelativeOrAbsolute));
                btn_img.EndInit();
            }
            else
            {
                btn_img.BeginInit();
                btn_img.Source = new BitmapImage(new Uri(btn_close_img, UriKind.RelativeOrAbsolute));
                btn_img.EndInit();
            } 

            // send event to notify stkPanel visibility
            if (onToggleClicked != null)
            {
                onToggleClicked(this, e);
            }
        }

    }
}
