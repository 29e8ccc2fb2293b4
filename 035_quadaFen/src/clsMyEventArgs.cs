/*
 * Carries an error message number and its text as event data, both settable after construction.
 */
namespace quadaFen
{
    internal class clsMyEventArgs : System.EventArgs
    {
        public clsMyEventArgs()
        {
        }

        /// <summary>エラーメッセージ番号</summary>
        public int ErrMesNo { get; set; }
        /// <summary>エラーメッセージ</summary>
        public string ErrMes { get; set; }
    }
}
