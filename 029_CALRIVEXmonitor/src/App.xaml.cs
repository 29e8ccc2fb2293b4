/*
 * Catches any exception left unhandled on the WPF dispatcher, writes its message, stack trace,
 * source and module to the error log, then ends the process with exit code -1.
 */
using System;
using System.Windows;
using System.Windows.Threading;

using CALRIVEX.Lib.WriteLog;
using CALRIVEX.monitor.WriteLog;

namespace CALRIVEX.monitor
{
    /// <summary>
    /// App.xaml 的互動邏輯
    /// </summary>
    public partial class App : Application
    {
        ClsOutputLog Output = new ClsOutputLog(0);

        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Marking it handled stops WPF's default crash handling, so the log write and the exit
            // below still run.
            e.Handled = true;
            Output.OutputLog("[Error]Application_DispatcherUnhandledException ExceptionMessage:" + e.Exception.Message + "\nExceptionStackTrace:" + e.Exception.StackTrace + "\nSource:" + e.Exception.Source + "\nToString:" + e.Exception.ToString() + "\n" + e.Exception.TargetSite.Module.ToString(), LogLevel.Error);

            Output = null;

            // Exit code -1 tells the caller the program ended on an error.
            Environment.Exit(-1);
        }
    }
}
