/*
 * Startup holds a named mutex in a static field so only one instance runs, publishes a log folder
 * through an environment variable, optionally starts operation logging from the arguments, and
 * shuts down if ASC970Check reports false. Application_Exit releases and closes that mutex, and
 * the duplicate-instance path closes it and sets it to null first. Dispatcher exceptions are
 * marked handled, logged and end the process with code -1.
 */
using System;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using CALRIVEX.Lib.Common;

namespace quadaFen
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        // 環境変数：quadaFenのログ出力先　（他プロセスから参照されるので変更不可）
        private const string N3RLOGDIR = "N3RLOGDIR";
        /// <summary>アプリケーション名</summary>
        private const string APP_NAME = "NorlalioConvertTool.exe";

        /// <summary>Mutex</summary>
        static System.Threading.Mutex mutex;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            string strMsg = null;

            //起動確認
            mutex = new System.Threading.Mutex(false, APP_NAME);
            // A zero timeout returns at once; false means another process already owns the mutex
            // named APP_NAME.
            if (mutex.WaitOne(0, false) == false)
            {
                strMsg = "NorlalioConvertTool cannot start more than once.";
                msgDialog dlg = new msgDialog(iconSelect.ERROR, null, "OK", null, strMsg);
                dlg.ShowDialog();
                mutex.Close();
                // Setting the field to null makes Application_Exit skip ReleaseMutex on a mutex
                // this instance never owned.
                mutex = null;
                Shutdown();
                return;
            }

            // ログファイル出力先のセット
            Assembly assembly = System.Reflection.Assembly.GetEntryAssembly();
            string strLocation  = assembly.Location;
            string strAssemblyModule = assembly.ManifestModule.ToString() ;
            // TrimEnd removes every trailing character that appears anywhere in the module name,
            // not the name as one string; N3RLOGDIR becomes the result plus log\.
            strLocation = strLocation.TrimEnd(strAssemblyModule.ToCharArray());
            NativeMethods.SetEnvironmentVariable(N3RLOGDIR, strLocation + @"log\");
            
            //ASMチェック
            ASC970Check asmCheck = new ASC970Check();
            // Any failure while reading arguments is swallowed, so startup still reaches the
            // install check.
            try
            {
                // Example: arguments a,b,c,d,e and "C:\ops" call Init(a,b,c,d,e) and set the
                // folder to C:\ops\; a first argument without exactly five fields skips Init but
                // still sets the folder.
                if (e.Args.Length == 2)
                {
                    string[] strPara = e.Args[0].Split(',');
                    if (strPara.Length == 5)
                    {
                        CALRIVEX.Lib.OperationLog.clsNDConvOpeLog.Init(strPara[0],
                                                                    strPara[1],
                                                                    strPara[2],
                                                                    strPara[3],
                                                                    strPara[4]);
                    }

                    // 操作ログパス設定
                    CALRIVEX.Lib.OperationLog.clsNDConvOpeLog.SetOpeLogFolderPath(e.Args[1].Replace("\"", string.Empty) + @"\");
                }
            }
            catch
            {
                // エラーは無視
            }

            if (asmCheck.check() != true)
            {
                strMsg = "ASM970 is not installed, so you cannot start norlalio Converter.";
                msgDialog dlg = new msgDialog(iconSelect.EXECUTE, null, "OK", null, strMsg);
                dlg.ShowDialog();
                Shutdown();
                return;
            }
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            // The field is null only after the duplicate-instance path, so here it is owned by
            // this instance.
            if (mutex != null)
            {
                mutex.ReleaseMutex();
                mutex.Close();
            }
        }

        /// <summary>
        /// Unhandled 例外ハンドラ
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            //ログ出力
            e.Handled = true;
            LogWriter log = new LogWriter();
            if (log != null)
            {
                log.output(e.Exception.Message, e.Exception.StackTrace);
                log = null;
            }

            System.Environment.Exit(-1);
        }
    }
}
