/*
 * A confirmation window that records which of its two buttons closed it in iBtnVal, 0 for OK and 1
 * for NG, for the caller to read after it closes.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Windows.Automation;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace PersonRegist
{
    /// <summary>
    /// Interaction logic for UCRegistFaceImageDialog.xaml
    /// </summary>
    public partial class UCRegistFaceImageDialog : Window
    {
        public UCRegistFaceImageDialog()
        {
            InitializeComponent();
            // Starts at NG, so closing the window any other way than the OK button reports 1.
            iBtnVal = 1;// NG
        }
        // 0=OKボタン 1=NGボタン
        public int iBtnVal { get; set; }

        // OKボタン
        private void yesButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Set before Close so the value is already in place when the window closes.
                iBtnVal = 0;// OK
                this.Close();
            }
            catch (Exception ex)
            {
                // Errors are passed to ExceptionAfterProc and marked handled rather than rethrown.
                ExceptionAfterProc.AfterProc(ex);
                e.Handled = true;
            }
        }

        // NGボタン
        private void noButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                iBtnVal = 1;// NG
                this.Close();
            }
            catch (Exception ex)
            {
                ExceptionAfterProc.AfterProc(ex);
                e.Handled = true;
            }
        }
    }
}
