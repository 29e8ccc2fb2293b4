/*
 * The plain logon window of the start: it asks the operator ID and the password where no logon
 * data are stored (or Auto Login is off) and shows why a logon was refused.
 */
using System.Windows;

namespace CALRIVEX.control
{
    public partial class LogonWindow : Window
    {
        public LogonWindow(string message)
        {
            InitializeComponent();
            txtMessage.Text = message;
            txtUser.Focus();
        }

        public string User
        {
            get { return txtUser.Text; }
        }

        public string Password
        {
            get { return txtPassword.Password; }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
