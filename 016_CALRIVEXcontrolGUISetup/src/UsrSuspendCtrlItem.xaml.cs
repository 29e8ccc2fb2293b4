/*
 * Shows one checkable alarm row: a check box whose content is the alarm ID, plus two text blocks
 * for source type and message, all exposed as pass-through properties. A left click anywhere on
 * the row flips the check and raises MyClick with the ID, which UsrSuspendCtrl uses to find the
 * row.
 */
using System;
using CALRIVEX.Lib.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace CALRIVEX.control.GUI.Setup
{
    /// <summary>
    /// UsrSuspendCtrlItem.xaml の相互作用ロジック
    /// </summary>
    public partial class UsrSuspendCtrlItem : System.Windows.Controls.UserControl
    {
        #region 対応するUserControlの変数宣言
        /// <summary>
        /// Null means the check box is indeterminate; UsrSuspendCtrl only assigns true or false and
        /// casts the value back to bool.
        /// </summary>
        public System.Nullable<bool> IsChecked
        {
            get
            {
                return this.chkAlm.IsChecked;
            }
            set
            {
                this.chkAlm.IsChecked = value;
            }
        }

        public string AlarmID
        {
            get
            {
                // Returns the content as text, i.e. whatever string was assigned, such as "00042".
                return this.chkAlm.Content.ToString();
            }
            set
            {
                this.chkAlm.Content = value;
            }
        }

        public string AlarmType
        {
            get
            {
                return this.SrcType.Text;
            }
            set
            {
                this.SrcType.Text = value;
            }
        }

        public string AlarmInfo
        {
            get
            {
                return this.SrcDisp.Text;
            }
            set
            {
                this.SrcDisp.Text = value;
            }
        }
        #endregion

        #region 自分の中で使う宣言
        public event System.EventHandler<RecvArg> MyClick;
        #endregion

        public UsrSuspendCtrlItem()
        {
            InitializeComponent();
        }

        //クリックしたときの処理
        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A null (indeterminate) state is treated like checked and flips to false.
            if (chkAlm.IsChecked == false)
            {
                chkAlm.IsChecked = true;
            }
            else
            {
                chkAlm.IsChecked = false;
            }
            // The check is changed before raising, so handlers read the new state.
            if (MyClick != null)
            {
                MyClick(this, new RecvArg(new System.EventArgs(), this.AlarmID));
            }
        }

        /// <summary>
        /// チェック＆nチェックされた場合
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkAlm_Checked(object sender, RoutedEventArgs e)
        {
            // Whenever this handler runs it sends the same ID message as a mouse click does.
            if (MyClick != null)
            {
                MyClick(this, new RecvArg(new System.EventArgs(), this.AlarmID));
            }

        }


        /// <summary>
        /// アイテムの文字色を設定する
        /// </summary>
        /// <param name="lColor">色</param>
        public void ItemForeColor(Brush lColor)
        {
            // Colors all three parts of the row alike; UsrSuspendCtrl uses it for alarms whose
            // state is 5.
            chkAlm.Foreground = lColor;
            SrcType.Foreground = lColor;
            SrcDisp.Foreground = lColor;
        }
    }
}
