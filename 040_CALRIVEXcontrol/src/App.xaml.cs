/*
 * The controller's start: the operator's program whose panels are 002-007, 015-017, 027, 031 and 036.
 */
using System.Windows;

namespace CALRIVEX.control
{
    public partial class App : Application
    {
        private void App_Startup(object sender, StartupEventArgs e)
        {
        }
    }
}
