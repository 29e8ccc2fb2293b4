/*
 * Shows a cancel prompt while faces are being detected. Every way of closing it passes through
 * Window_Closing, which calls FaceTrackCancel while _additionalProcessFlag is set: the Cancel
 * button, Enter or Escape on the focused button, or the window's close button.
 */
using System.Windows;
using System.Windows.Input;

namespace CALRIVEX.monitor.ImageWindow {
    /// <summary>
    /// FaceDetectWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class FaceDetectWindow : Window
    {
        private bool _additionalProcessFlag = true;
        public FaceTrackCancelDelegate FaceTrackCancel;

        public FaceDetectWindow()
        {
            InitializeComponent();
            // Focus starts on the button so Enter and Escape reach its KeyUp handler without a
            // click.
            CancelButton.Focus();
        }

        private void Cancel()
        {
            if (_additionalProcessFlag)
            {
                FaceTrackCancel();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Cancel();
        }

        /// <summary>
        /// ボタンにフォーカスがあるときにキー入力を受け付ける
        /// </summary>
        private void CancelButton_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Enterキー押下
                case Key.Return:
                // Escapeキー押下
                case Key.Escape:
                    Close();
                    break;
            }
        }
    }
}
