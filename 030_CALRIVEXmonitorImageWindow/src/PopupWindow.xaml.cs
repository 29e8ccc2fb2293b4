/*
 * Backs a right-click menu window whose sections are shown or collapsed by the set...Visibility
 * methods before it is displayed. A click on any menu button stores the number in that button's
 * Tag as the chosen action and raises popupActionHandler. Losing activation while not closing
 * raises popupCloseHandler instead. The owner reads the choice through getActionType, which stays
 * -1 until a button is clicked.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace CALRIVEX.monitor.ImageWindow
{
    /// <summary>
    /// 映像の右クリックメニュー
    /// 選んだ操作はpopupActionHandler、メニュー外のクリック（非アクティブ化）はpopupCloseHandlerで通知する。
    /// </summary>
    public partial class PopupWindow : Window
    {
        /// <summary>
        /// 操作の選択通知
        /// </summary>
        public event EventHandler popupActionHandler;

        /// <summary>
        /// 選択せずに閉じる通知
        /// </summary>
        public event EventHandler popupCloseHandler;

        private int actionType = -1;

        /// <summary>
        /// Set once Closing starts, so a deactivation that follows does not also report the menu as
        /// dismissed.
        /// </summary>
        private bool closing;

        public PopupWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 選んだ操作番号（-1：なし）
        /// </summary>
        public int getActionType()
        {
            return actionType;
        }

        public void setFaceVisibility(bool visible)
        {
            panelFace.Visibility = ToVisibility(visible);
        }

        public void setIntelliViewVisibility(bool visible)
        {
            panelIntelliView.Visibility = ToVisibility(visible);
        }

        public void setFaceFilterVisibility(bool visible)
        {
            panelFaceFilter.Visibility = ToVisibility(visible);
        }

        public void setKnowWhoFilterVisibility(bool visible)
        {
            panelKnowWhoFilter.Visibility = ToVisibility(visible);
        }

        public void setFisheyeVisibility(bool visible)
        {
            panelFisheye.Visibility = ToVisibility(visible);
        }

        public void setVisibilityEnhancementVisibility(bool visible)
        {
            VisibilityEnhancement.Visibility = ToVisibility(visible);
        }

        private static Visibility ToVisibility(bool visible)
        {
            // Collapsed rather than Hidden, so a hidden section takes no layout space and the menu
            // shrinks to the visible items.
            return visible ? Visibility.Visible : Visibility.Collapsed;
        }

        private void MenuButton_Click(object sender, RoutedEventArgs e)
        {
            // Every menu button shares this handler. Its Tag must be a numeric string, otherwise
            // int.Parse throws. This handler does not close the window.
            actionType = int.Parse((string)((Button)sender).Tag);
            if (popupActionHandler != null)
            {
                popupActionHandler(this, EventArgs.Empty);
            }
        }

        private void Window_Deactivated(object sender, EventArgs e)
        {
            // Without the closing check, the deactivation during a normal close would be reported
            // as a dismissal.
            if (!closing && popupCloseHandler != null)
            {
                popupCloseHandler(this, EventArgs.Empty);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            closing = true;
        }
    }
}
