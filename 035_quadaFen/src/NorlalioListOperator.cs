/*
 * The list of recordings to convert, behind the main window's grid: a table with the file name
 * and its folder. Files come from the Add dialog, a drop or the folder of the configuration; a
 * file that is refused is reported through ErrorEvent with its name and the message id; a folder's
 * files come in order of name. A file is added at its place by name, and the window sorts the grid
 * after an add; Up and Down move one file of the grid's order and leave the table in that order.
 * The grid shows DefaultView, so an index of the grid is one of DefaultView, which after Up or
 * Down and an add need not be the table's. getFileList gives the list that UserPsapi.ConvertFile
 * converts, in the grid's order. For a conversion without audio the network microphone's sound files (.n3a beside
 * each recording) are renamed out of the SDK's way until the next change, a restore or Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace quadaFen
{
    internal class NorlalioListOperator : IDisposable
    {
        /// <summary>一覧に登録できるファイル数</summary>
        public const int NorlalioFileMaxCount = 255;
        /// <summary>変換するファイルの拡張子</summary>
        private const string NORLALIO_EXT = ".norlalio";
        /// <summary>ネットワークマイク音声ファイルの拡張子</summary>
        private const string NETWORK_MIC_EXT = ".n3a";
        /// <summary>音声なしの変換中、ネットワークマイク音声ファイルに付ける拡張子</summary>
        private const string NETWORK_MIC_OFF_EXT = ".off";
        /// <summary>ConvertFileに渡すファイル一覧の区切り</summary>
        public const string FILE_LIST_SEPARATOR = "|";
        private const string FILE_NAME = "FileName";
        private const string LOCATION = "Location";
        /// <summary>メッセージ番号：登録済み、一覧が満杯、変換できないファイル</summary>
        private const int MES_ALREADY_LISTED = 1;
        private const int MES_LIST_FULL = 13;
        private const int MES_NOT_NORLALIO = 20;

        /// <summary>グリッドに表示するファイル一覧</summary>
        public DataTable NorlalioFileOnDataGrid { get; private set; }
        /// <summary>LogWriter</summary>
        internal LogWriter norlalioLogWriterInListOp { get; set; }
        /// <summary>拡張子を変更したネットワークマイク音声ファイル（元のフルパス）</summary>
        public ArrayList changeExtFiles { get; set; }
        /// <summary>登録できなかったファイル（ErrMes：ファイル名、ErrMesNo：メッセージ番号）</summary>
        public event EventHandler<clsMyEventArgs> ErrorEvent;

        public NorlalioListOperator()
        {
            this.NorlalioFileOnDataGrid = new DataTable();
            this.NorlalioFileOnDataGrid.Columns.Add(FILE_NAME, typeof(string));
            this.NorlalioFileOnDataGrid.Columns.Add(LOCATION, typeof(string));
            this.changeExtFiles = new ArrayList();
        }

        /// <summary>
        /// ファイル選択ダイアログで選んだファイルを追加する
        /// </summary>
        public void Add(System.Windows.Forms.Control owner)
        {
            using (System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog())
            {
                dlg.Filter = "norlalio|*" + NORLALIO_EXT;
                dlg.Multiselect = true;
                if (dlg.ShowDialog(owner) == System.Windows.Forms.DialogResult.OK)
                {
                    this.addFiles(dlg.FileNames);
                }
            }
        }

        /// <summary>
        /// ドロップされたファイルを追加する
        /// </summary>
        public void DragDrop(string path)
        {
            this.addFiles(new string[] { path });
        }

        /// <summary>
        /// フォルダのファイルを一覧にする
        /// </summary>
        public void setFileList(string dir)
        {
            if (Directory.Exists(dir))
            {
                this.addFiles(Directory.GetFiles(dir, "*" + NORLALIO_EXT).OrderBy(Path.GetFileName, StringComparer.CurrentCultureIgnoreCase));
            }
        }

        public void Delete(DataRow row)
        {
            this.NorlalioFileOnDataGrid.Rows.Remove(row);
        }

        /// <summary>
        /// 表示順で index のファイルを一つ上へ移す
        /// </summary>
        public void Up(int index)
        {
            this.swap(index, index - 1);
        }

        /// <summary>
        /// 表示順で index のファイルを一つ下へ移す
        /// </summary>
        public void Down(int index)
        {
            this.swap(index, index + 1);
        }

        /// <summary>
        /// 全ファイルの一覧（表示順）
        /// </summary>
        public string getFileList()
        {
            DataView view = this.NorlalioFileOnDataGrid.DefaultView;
            return string.Join(FILE_LIST_SEPARATOR, Enumerable.Range(0, view.Count).Select(i => this.getFileList(i)));
        }

        /// <summary>
        /// 表示順で index のファイル（なければnull）
        /// </summary>
        public string getFileList(int index)
        {
            DataView view = this.NorlalioFileOnDataGrid.DefaultView;
            if (index < 0 || view.Count <= index)
            {
                return null;
            }
            return fullPath(view[index].Row);
        }

        /// <summary>
        /// 音声なし（audio 0）の変換では、一覧の録画のネットワークマイク音声ファイルの拡張子を変える。
        /// 前回の変更は先に戻す。
        /// </summary>
        /// <returns>0：成功、失敗時は失敗したファイルの行番号（1から）</returns>
        public int changeNetworkMicSoundFilesExt(int audio)
        {
            this.restoreNetworkMicSoundFilesExt();
            if (audio != 0)
            {
                return 0;
            }
            for (int i = 0; i < this.NorlalioFileOnDataGrid.Rows.Count; i++)
            {
                string sound = Path.ChangeExtension(fullPath(this.NorlalioFileOnDataGrid.Rows[i]), NETWORK_MIC_EXT);
                try
                {
                    if (File.Exists(sound))
                    {
                        File.Move(sound, sound + NETWORK_MIC_OFF_EXT);
                        this.changeExtFiles.Add(sound);
                    }
                }
                catch (Exception ex)
                {
                    if (this.norlalioLogWriterInListOp != null)
                        this.norlalioLogWriterInListOp.output(ex.Message, ex.StackTrace);
                    return i + 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// 変更したネットワークマイク音声ファイルの拡張子を戻す
        /// </summary>
        public void restoreNetworkMicSoundFilesExt()
        {
            foreach (string sound in this.changeExtFiles)
            {
                try
                {
                    File.Move(sound + NETWORK_MIC_OFF_EXT, sound);
                }
                catch (Exception ex)
                {
                    if (this.norlalioLogWriterInListOp != null)
                        this.norlalioLogWriterInListOp.output(ex.Message, ex.StackTrace);
                }
            }
            this.changeExtFiles.Clear();
        }

        public void Dispose()
        {
            this.restoreNetworkMicSoundFilesExt();
            this.NorlalioFileOnDataGrid.Dispose();
        }

        private static string fullPath(DataRow row)
        {
            return Path.Combine((string)row[LOCATION], (string)row[FILE_NAME]);
        }

        private void addFiles(IEnumerable<string> paths)
        {
            DataRowCollection rows = this.NorlalioFileOnDataGrid.Rows;
            foreach (string path in paths)
            {
                string name = Path.GetFileName(path);
                int error = 0;
                if (!File.Exists(path) || !NORLALIO_EXT.Equals(Path.GetExtension(path), StringComparison.OrdinalIgnoreCase))
                    error = MES_NOT_NORLALIO;
                else if (rows.Cast<DataRow>().Any(r => string.Equals(fullPath(r), Path.GetFullPath(path), StringComparison.OrdinalIgnoreCase)))
                    error = MES_ALREADY_LISTED;
                else if (rows.Count >= NorlalioFileMaxCount)
                    error = MES_LIST_FULL;

                if (error == 0)
                {
                    DataRow row = this.NorlalioFileOnDataGrid.NewRow();
                    row.ItemArray = new object[] { name, Path.GetDirectoryName(Path.GetFullPath(path)) };
                    rows.InsertAt(row, rows.Cast<DataRow>().TakeWhile(r => string.Compare((string)r[FILE_NAME], name, StringComparison.CurrentCultureIgnoreCase) <= 0).Count());
                }
                else if (this.ErrorEvent != null)
                {
                    this.ErrorEvent(this, new clsMyEventArgs() { ErrMes = name, ErrMesNo = error });
                }
            }
        }

        /// <summary>
        /// 表示順の index と other を入れ替え、表の行をその順に書き換える（行オブジェクトとグリッドの選択は残る）
        /// </summary>
        private void swap(int index, int other)
        {
            List<object[]> items = this.NorlalioFileOnDataGrid.DefaultView.Cast<DataRowView>().Select(v => v.Row.ItemArray).ToList();
            if (0 <= Math.Min(index, other) && Math.Max(index, other) < items.Count)
            {
                object[] item = items[index];
                items[index] = items[other];
                items[other] = item;
                for (int i = 0; i < items.Count; i++)
                {
                    this.NorlalioFileOnDataGrid.Rows[i].ItemArray = items[i];
                }
            }
        }
    }
}
