/*
 * An area button whose ID and Title properties read and write the text of the AreaID and AreaName
 * elements, and which also holds a selection flag and a map ID. A click raises ItemClicked only
 * while the item is not marked selected, so clicking an already selected item does nothing.
 */
using System.Windows;
using System.Windows.Controls;

namespace CALRIVEX.control.GUI.LPanel
{
    /// <summary>
    /// AreaItem.xaml の相互作用ロジック
    /// </summary>
    public partial class AreaItem : UserControl
    {
        public AreaItem()
        {
            InitializeComponent();
        }

        //ボタンプロパティ定義
        public string ID
        {
            get { return AreaID.Text; }
            set { AreaID.Text = value; }
        }

        public string Title
        {
            get { return AreaName.Text; }
            set { AreaName.Text = value; }
        }

        private bool isSelected;
        //プロパティを定義
        public bool isItemSelected
        {
            get { return isSelected; }
            set { isSelected = value; }
        }


        public int MapID { get; set; }

        //イベント定義
        public event RoutedEventHandler ItemClicked;

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (!isSelected)
                if (ItemClicked != null)
                    ItemClicked(this, e);
        }
    }
}
