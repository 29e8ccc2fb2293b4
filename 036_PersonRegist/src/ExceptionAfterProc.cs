/*
 * Runs as the application's last exception handler. It first writes the exception and its whole
 * inner chain to a new UTF-8 log file under the user's local application data folder. Then, if
 * that exception or any exception inside it is exactly a NoResponseException, it shows a topmost
 * dialog. Any exception raised by either step is swallowed, so AfterProc itself never throws.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using PersonRegist;
using PersonRegist.Properties;

namespace PersonRegist
{

    /// <summary>
    /// エラー発生時の後処理を定義しています。
    /// </summary>
    public static class ExceptionAfterProc
    {
        /// <summary>Log ディレクトリ</summary>
		static readonly string LOG_DIR_PATH = "Lorvolin/logs";

        /// <summary>Log ファイル名</summary>
		static readonly string FILE_NAME = "FaceMatchingSystem_Exception";

        /// <summary>Log ファイル拡張子</summary>
		static readonly string EXTENSION = ".log";

        /// <summary>
        /// アプリケーションで発生した最終例外ハンドラで実行する後処理
        /// </summary>
        /// <param name="ex">例外情報</param>
        public static void AfterProc(Exception ex)
        {
            try
            {
                // Logging comes first, so if the folder or file cannot be written, the no-response
                // check and the dialog are skipped.
                WriteLog(ex);
                if (IsNoResponseException(ex))
                {
                    // DB無応答の場合、ポップアップ表示する
                    UCDialog dialog = new UCDialog { Topmost = true };
                    dialog.AddMessage(Resources.STR_01_056, false);
                    dialog.AddMessage(Resources.STR_01_057, false);
                    dialog.SetBtnName(Resources.STR_01_045);
                    dialog.ShowDialog();
                }

            }
            catch (Exception)
            {
                // catchした先でExceptionが発生する場合は、ここではLogデータの保存は行われない
            }
        }


        #region Log ファイルに書込み
        /// <summary>
        /// Log ファイルに書込みます
        /// </summary>
        /// <param name="ex">例外情報</param>
        /// <exception cref="System.Exception">例外</exception>
        /// <exception cref="System.UnauthorizedAccessException">アクセスが拒否されました。</exception>
        /// <exception cref="System.ArgumentNullException">指定した配列がnullでした。</exception>
        /// <exception cref="System.IO.IOException">I/O エラーが発生しました。</exception>
        /// <exception cref="System.Security.SecurityException">呼出し元に、必要なアクセス許可がありません。</exception>
        /// <exception cref="System.ArgumentException">
        /// path に対して、指定したスレッドの現在のディレクトリで、Directory オブジェクトを作成する必要が
        /// ありません。codeArgumentException は、path がスレッドの現在のドライブのルート
        /// ディレクトリを識別するときに発生します。
        /// </exception>
        /// <exception cref="System.NotSupportedException">path にコロンが ':' が途中に含まれている。 </exception>
        private static void WriteLog(Exception ex)
        {
            // The version of the assembly running this code, written as the first line of each
            // log.
            string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            // LocalApplicationData 配下にログを出力する
            string logFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), LOG_DIR_PATH);

            // CreateDirectory also creates missing parent folders and does nothing when the folder
            // already exists, so it can run on every call.
            Directory.CreateDirectory(logFolderPath);

            // A UTC timestamp down to the millisecond gives each call its own file, named
            // FaceMatchingSystem_Exception_yyyyMMdd_HHmmssfff.log. The writer opens in append
            // mode, so two calls in the same millisecond write into one file.
            string logFilename = string.Concat(FILE_NAME, "_", DateTime.UtcNow.ToString("yyyyMMdd_HHmmssfff"), EXTENSION);
            using (StreamWriter sw = new StreamWriter(Path.Combine(logFolderPath, logFilename), true, Encoding.GetEncoding("UTF-8")))
            {
                sw.WriteLine(string.Format("Version   ：{0:S}", version));
                // DateTime is read again here, so these times can differ slightly from the file
                // name. The "s" format has no offset, so the UTC and local lines differ only by
                // the machine's time zone.
                sw.WriteLine(string.Format("Time(UTC) ：{0:S}", DateTime.UtcNow.ToString("s")));
                sw.WriteLine(string.Format("Time(LST) ：{0:S}", DateTime.Now.ToString("s")));

                // Strings ignore the S format, so each value is written unchanged, and a null
                // Source or StackTrace is written as empty text.
                sw.WriteLine(string.Format("Source    ：{0:S}", ex.Source));
                sw.WriteLine(string.Format("Message   ：{0:S}", ex.Message));
                sw.WriteLine(string.Format("StackTrace：{0:S}", ex.StackTrace));

                // The outer exception is not repeated. Each inner exception, outermost first, adds
                // an indented message line and an indented stack trace line.
                Exception inner = ex;
                while (inner.InnerException != null)
                {
                    inner = inner.InnerException;
                    sw.WriteLine(string.Format("            {0:S}", inner.Message));
                    sw.WriteLine(string.Format("            {0:S}", inner.StackTrace));
                }
            }
        }
        #endregion

        /// <summary>
        /// HTTP通信の無応答エラー判定
        /// </summary>
        /// <param name="ex">Exception</param>
        /// <returns></returns>
        private static bool IsNoResponseException(Exception ex)
        {
            // NoResponseExceptionはFaceMatchingExceptionの派生クラス．
            if (ex.GetType() == typeof(NoResponseException))
            {
                return true;
            }

            // Walks the inner chain from outside in and stops at the first match. For example, a
            // FaceMatchingException wrapping a NoResponseException returns true on the first step.
            Exception inner = ex;
            while (inner.InnerException != null)
            {
                inner = inner.InnerException;
                // GetType equality rather than "is" means a class derived from NoResponseException
                // does not count as a match.
                if (inner.GetType() == typeof(NoResponseException))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
