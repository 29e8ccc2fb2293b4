/*
 * Works out where the calrivex.ini settings file lives. An explicitly set directory wins;
 * otherwise it uses the ClickOnce data directory from the log library, and failing that, the
 * per-user application data path with its version folder cut off. Derived classes read filePath to
 * locate the file.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Deployment.Application;

namespace CALRIVEX.control.GUI.LPanel
{
    public class ClsIniFileSettingBase
    {
        protected string dirPath
        {
            get
            {
                string dirPath;
                if (this._SpecifiedDirPath == null)
                {
                    dirPath = CALRIVEX.Lib.WriteLog.LogWriteClass.GetDeploymentDataDirectory();
                    if (dirPath == null)
                    {
                        // ClickOnce 以外なら
                        dirPath = Application.UserAppDataPath;
                        // Cuts the path at the first occurrence of the product version, so all
                        // versions share one folder; if the version text is absent, IndexOf gives
                        // -1 and Remove throws.
                        dirPath = dirPath.Remove(dirPath.IndexOf(Application.ProductVersion));
                    }
                }
                else
                {
                    dirPath = this._SpecifiedDirPath;
                }
                return dirPath;
            }
        }

        protected string filePath
        {
            get { return dirPath + @"\" + "calrivex.ini"; }
        }

        private string _SpecifiedDirPath = null;
        public string SpecifiedDirPath
        {
            // Trailing backslashes are trimmed (e.g. "C:\data\\" becomes "C:\data") because
            // filePath appends its own separator.
            set { this._SpecifiedDirPath = value.TrimEnd('\\'); }
        }

        public ClsIniFileSettingBase()
        { }
    }
}
