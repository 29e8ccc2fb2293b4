using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CALRIVEX.Lib.RemoteTransObject
{
    /// <summary>
    /// Reader and writer of INI files with the call forms of the Windows profile API
    /// (written in managed code, so that it works where that API is not).
    /// Section and key names are compared without case; a file with a byte order mark keeps its encoding.
    /// </summary>
    public static class IniFileHandler
    {
        /// <summary>
        /// Reads the value of a key, or the default when the file, section or key is missing.
        /// With a null section: the section names, each ended by '\0'.
        /// </summary>
        /// <returns>number of characters copied (at most nSize - 1)</returns>
        public static uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, uint nSize, string lpFileName)
        {
            string value = Truncate(Lookup(lpAppName, lpKeyName, lpDefault, lpFileName), nSize);
            lpReturnedString.Length = 0;
            lpReturnedString.Append(value);
            return (uint)value.Length;
        }

        /// <summary>
        /// GetPrivateProfileString into a byte buffer (system default encoding).
        /// </summary>
        /// <returns>number of bytes copied (at most nSize - 1)</returns>
        public static uint GetPrivateProfileStringByByteArray(string lpAppName, string lpKeyName, string lpDefault, byte[] lpReturnedString, uint nSize, string lpFileName)
        {
            byte[] bytes = Encoding.Default.GetBytes(Lookup(lpAppName, lpKeyName, lpDefault, lpFileName));
            int count = (int)Math.Min((uint)bytes.Length, nSize == 0 ? 0 : nSize - 1);
            Array.Clear(lpReturnedString, 0, (int)Math.Min(nSize, (uint)lpReturnedString.Length));
            Array.Copy(bytes, lpReturnedString, count);
            return (uint)count;
        }

        /// <summary>
        /// Writes the value of a key, adding the section and the file where they are missing.
        /// A null value deletes the key.
        /// </summary>
        /// <returns>true when written</returns>
        public static bool WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName)
        {
            Encoding encoding;
            List<string> lines = ReadLines(lpFileName, out encoding);
            int insertAt = -1;  // line after the section's last entry
            int found = -1;     // line of the key
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string name, value;
                if (IsSection(lines[i], out name))
                {
                    inSection = SameName(name, lpAppName);
                    if (inSection) insertAt = i + 1;
                }
                else if (inSection && IsEntry(lines[i], out name, out value))
                {
                    insertAt = i + 1;
                    if (found < 0 && SameName(name, lpKeyName)) found = i;
                }
            }
            string line = lpKeyName + "=" + lpString;
            if (found >= 0)
            {
                if (lpString == null) lines.RemoveAt(found);
                else lines[found] = line;
            }
            else if (lpString != null)
            {
                if (insertAt < 0)
                {
                    lines.Add("[" + lpAppName + "]");
                    insertAt = lines.Count;
                }
                lines.Insert(insertAt, line);
            }
            File.WriteAllLines(lpFileName, lines, encoding);
            return true;
        }

        /// <summary>value of a key, or the section names when the section is null</summary>
        private static string Lookup(string section, string key, string def, string fileName)
        {
            Encoding encoding;
            StringBuilder names = new StringBuilder();
            bool inSection = false;
            foreach (string line in ReadLines(fileName, out encoding))
            {
                string name, value;
                if (IsSection(line, out name))
                {
                    inSection = SameName(name, section);
                    names.Append(name).Append('\0');
                }
                else if (inSection && IsEntry(line, out name, out value) && SameName(name, key))
                {
                    return value;
                }
            }
            return section == null ? names.ToString() : (def ?? string.Empty);
        }

        private static List<string> ReadLines(string fileName, out Encoding encoding)
        {
            List<string> lines = new List<string>();
            encoding = Encoding.Default;
            if (!File.Exists(fileName)) return lines;
            using (StreamReader reader = new StreamReader(fileName, Encoding.Default, true))
            {
                string line;
                while ((line = reader.ReadLine()) != null) lines.Add(line);
                encoding = reader.CurrentEncoding;
            }
            return lines;
        }

        private static bool IsSection(string line, out string name)
        {
            string text = line.Trim();
            bool section = text.StartsWith("[") && text.EndsWith("]");
            name = section ? text.Substring(1, text.Length - 2).Trim() : null;
            return section;
        }

        private static bool IsEntry(string line, out string key, out string value)
        {
            int pos = line.IndexOf('=');
            bool entry = pos > 0 && !line.TrimStart().StartsWith(";");
            key = entry ? line.Substring(0, pos).Trim() : null;
            value = entry ? line.Substring(pos + 1).Trim() : null;
            return entry;
        }

        private static bool SameName(string a, string b)
        {
            return b != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private static string Truncate(string value, uint nSize)
        {
            return value.Length < nSize ? value : value.Substring(0, nSize == 0 ? 0 : (int)nSize - 1);
        }
    }
}
