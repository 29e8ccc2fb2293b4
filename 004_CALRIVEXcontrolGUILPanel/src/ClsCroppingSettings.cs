/*
 * Loads and saves cropping and layout settings kept in an INI file, one section per entry, and
 * holds them in memory in the Infos dictionary keyed by section name. Load reads the section list
 * and keeps only names made of two space-separated parts where the second is an integer. For each
 * of these it reads a flag, a mode, twenty-five crop entries and thirty layout entries into one
 * ClsCroppingInfo. Layout entries depend on crop entries read earlier in the same section. Save
 * writes Infos back, optionally limited to one section and to one key or group picked by
 * SaveTargetType. Load calls Save over all sections when a flag or mode had to fall back to its
 * default, and both methods log any exception through Trace and return 0 on success or -1 on
 * failure.
 */
using CALRIVEX.Lib.Common;
using CALRIVEX.Lib.RemoteTransObject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace CALRIVEX.control.GUI.LPanel
{
	/// <summary>
	/// Uses filePath and dirPath from ClsIniFileSettingBase, since neither is declared here. The
	/// only data that changes between calls is Infos, so callers read or edit Infos after Load and
	/// before Save.
	/// </summary>
	public class ClsCroppingSettings : ClsIniFileSettingBase
	{
		// INIファイル保存用キー名宣言
		private string IniKeyCropMode = "CropMode";
		/// <summary>
		/// Stored as the text 0 or 1; Load accepts no other value for this key and Save writes only
		/// those two.
		/// </summary>
		private string IniKeyCropFlag = "CropFlag";
		/// <summary>
		/// The crop keys come in five groups (5A, 5B, 5C, 5D and 1), with IDs 1 to 5 in each group.
		/// Each value is the text from ClsCroppingBaseInfo.GetString and is read back through
		/// SetString.
		/// </summary>
		private string IniKeyCrop5AID1 = "Crop5A_ID1";
		private string IniKeyCrop5AID2 = "Crop5A_ID2";
		private string IniKeyCrop5AID3 = "Crop5A_ID3";
		private string IniKeyCrop5AID4 = "Crop5A_ID4";
		private string IniKeyCrop5AID5 = "Crop5A_ID5";
		private string IniKeyCrop5BID1 = "Crop5B_ID1";
		private string IniKeyCrop5BID2 = "Crop5B_ID2";
		private string IniKeyCrop5BID3 = "Crop5B_ID3";
		private string IniKeyCrop5BID4 = "Crop5B_ID4";
		private string IniKeyCrop5BID5 = "Crop5B_ID5";
		private string IniKeyCrop5CID1 = "Crop5C_ID1";
		private string IniKeyCrop5CID2 = "Crop5C_ID2";
		private string IniKeyCrop5CID3 = "Crop5C_ID3";
		private string IniKeyCrop5CID4 = "Crop5C_ID4";
		private string IniKeyCrop5CID5 = "Crop5C_ID5";
		private string IniKeyCrop5DID1 = "Crop5D_ID1";
		private string IniKeyCrop5DID2 = "Crop5D_ID2";
		private string IniKeyCrop5DID3 = "Crop5D_ID3";
		private string IniKeyCrop5DID4 = "Crop5D_ID4";
		private string IniKeyCrop5DID5 = "Crop5D_ID5";
		private string IniKeyCrop1ID1 = "Crop1_ID1";
		private string IniKeyCrop1ID2 = "Crop1_ID2";
		private string IniKeyCrop1ID3 = "Crop1_ID3";
		private string IniKeyCrop1ID4 = "Crop1_ID4";
		private string IniKeyCrop1ID5 = "Crop1_ID5";
		/// <summary>
		/// The layout keys use IDs 0 to 5. Load parses each one against the base size of a crop
		/// entry, and both ID0 and ID1 borrow the size of crop ID1 in the same group.
		/// </summary>
		private string IniKeyLayout5AID0 = "Layout5A_ID0";
		private string IniKeyLayout5AID1 = "Layout5A_ID1";
		private string IniKeyLayout5AID2 = "Layout5A_ID2";
		private string IniKeyLayout5AID3 = "Layout5A_ID3";
		private string IniKeyLayout5AID4 = "Layout5A_ID4";
		private string IniKeyLayout5AID5 = "Layout5A_ID5";
		private string IniKeyLayout5BID0 = "Layout5B_ID0";
		private string IniKeyLayout5BID1 = "Layout5B_ID1";
		private string IniKeyLayout5BID2 = "Layout5B_ID2";
		private string IniKeyLayout5BID3 = "Layout5B_ID3";
		private string IniKeyLayout5BID4 = "Layout5B_ID4";
		private string IniKeyLayout5BID5 = "Layout5B_ID5";
		private string IniKeyLayout5CID0 = "Layout5C_ID0";
		private string IniKeyLayout5CID1 = "Layout5C_ID1";
		private string IniKeyLayout5CID2 = "Layout5C_ID2";
		private string IniKeyLayout5CID3 = "Layout5C_ID3";
		private string IniKeyLayout5CID4 = "Layout5C_ID4";
		private string IniKeyLayout5CID5 = "Layout5C_ID5";
		private string IniKeyLayout5DID0 = "Layout5D_ID0";
		private string IniKeyLayout5DID1 = "Layout5D_ID1";
		private string IniKeyLayout5DID2 = "Layout5D_ID2";
		private string IniKeyLayout5DID3 = "Layout5D_ID3";
		private string IniKeyLayout5DID4 = "Layout5D_ID4";
		private string IniKeyLayout5DID5 = "Layout5D_ID5";
		/// <summary>
		/// Group 1 follows the same six-ID layout pattern as groups 5A to 5D and depends on the
		/// Crop1 entries in the same way.
		/// </summary>
		private string IniKeyLayout1ID0 = "Layout1_ID0";
		private string IniKeyLayout1ID1 = "Layout1_ID1";
		private string IniKeyLayout1ID2 = "Layout1_ID2";
		private string IniKeyLayout1ID3 = "Layout1_ID3";
		private string IniKeyLayout1ID4 = "Layout1_ID4";
		private string IniKeyLayout1ID5 = "Layout1_ID5";

		/// <summary>
		/// InIファイルに格納した値を格納する情報
		/// </summary>
		public Dictionary<string, ClsCroppingInfo> Infos = new Dictionary<string, ClsCroppingInfo>();

		/// <summary>
		/// InIファイル情報の読み込み
		/// </summary>
		/// <returns></returns>
		public int Load()
		{
			// The result is 0 on success and -1 when any exception ends the load. Load reports
			// neither the defaults it applied nor whether the follow-up Save succeeded.
			int ret = 0;
			// This single buffer is reused for every key read in every section, so each read
			// overwrites the previous value.
			StringBuilder stb = null;
			ClsCroppingInfo defInfo = null;
			uint size = 0;
			// This becomes true once any section's flag or mode is missing or unusable. It then
			// stays true for the rest of the load and triggers the save at the end.
			bool defInfoFlag = false;

			try
			{
				ret = 0;
				// The capacity of 256 is passed as the buffer size on every read, so it bounds how
				// much of each value can come back.
				stb = new StringBuilder(256);
				// Only the CropFlag and CropMode of this default object are used, as the fallback
				// values for each section.
				defInfo = new ClsCroppingInfo();

				// Clearing first makes a reload replace the dictionary rather than merge into it.
				// If an exception stops the loop partway, Infos keeps only the sections added
				// before the failure.
				Infos.Clear();
				List<string> names = new List<string>();
				// The section list has to fit in these 2046 bytes, and the returned size limits
				// the decode below.
				byte[] memory = new byte[2046];
				// Passing null for both section and key asks for the section names. They come back
				// in memory separated by null characters, and size is the number of bytes to use.
				size = IniFileHandler.GetPrivateProfileStringByByteArray(null, null, null, memory, (uint)memory.Length, filePath);
				// TrimEnd removes the trailing nulls so Split does not add empty names at the end.
				// For example, the bytes "P 1\0Q 2\0\0" give ["P 1", "Q 2"]. A file with no
				// sections gives one empty name, which the two-part test below rejects.
				names.AddRange(Encoding.Default.GetString(memory, 0, (int)size).TrimEnd('\0').Split('\0'));
				foreach (string name in names)
				{
					// This variable is reused three times: first for the section's number (which
					// is never kept), then for the parsed flag, then for the parsed mode.
					int crossIpaNo = 0;
					// For example, "P 3" splits into ["P", "3"] and is accepted. "P", "P 3 4" and
					// "P X" are skipped. The full name, including the space, becomes the
					// dictionary key.
					string[] strs = name.Split(' ');
					if (strs.Length == 2 && int.TryParse(strs[1], out crossIpaNo))
					{
						#region "データ読込み"
						ClsCroppingInfo info = new ClsCroppingInfo();
						// The default passed here is a bool's ToString, which is "True" or
						// "False". int.TryParse rejects both, so a missing CropFlag key always
						// ends in the else branch below and marks the file for rewriting.
						IniFileHandler.GetPrivateProfileString(name, IniKeyCropFlag, defInfo.CropFlag.ToString(), stb, (uint)stb.Capacity, filePath);
						if (int.TryParse(stb.ToString(), out crossIpaNo))
						{
							// Only 0 and 1 are valid. A stored value of 2, for instance, parses
							// but still falls back to the default and sets defInfoFlag.
							if (crossIpaNo == 0 || crossIpaNo == 1)
							{
								info.CropFlag = ((crossIpaNo == 1) ? true : false);
							}
							else
							{
								info.CropFlag = defInfo.CropFlag;
								defInfoFlag = true;
							}
						}
						else
						{
							info.CropFlag = defInfo.CropFlag;
							defInfoFlag = true;
						}
						// If the key is missing, the default mode text is returned. When that text
						// parses as an integer, the default is taken without setting defInfoFlag.
						// A stored value is accepted as any integer, with no range check.
						IniFileHandler.GetPrivateProfileString(name, IniKeyCropMode, defInfo.CropMode.ToString(), stb, (uint)stb.Capacity, filePath);
						if (int.TryParse(stb.ToString(), out crossIpaNo))
						{
							info.CropMode = crossIpaNo;
						}
						else
						{
							info.CropMode = defInfo.CropMode;
							defInfoFlag = true;
						}
						// An empty default means a missing or empty key returns size 0. In that
						// case the crop entry is not created and keeps whatever a new
						// ClsCroppingInfo holds. The same read-then-create pattern repeats for all
						// twenty-five crop keys.
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyCrop5AID1, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							info.Crop5A_ID1 = new ClsCroppingBaseInfo();
							// SetString parses the stored text into the new entry. The text format
							// belongs to ClsCroppingBaseInfo, and GetString in Save produces it.
							info.Crop5A_ID1.SetString(stb.ToString());
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyCrop5AID2, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							info.Crop5A_ID2 = new ClsCroppingBaseInfo();
							info.Crop5A_ID2.SetString(stb.ToString());
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyCrop5AID3, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							info.Crop5A_ID3 = new ClsCroppingBaseInfo();
							info.Crop5A_ID3.SetString(stb.ToString());
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyCrop5AID4, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							info.Crop5A_ID4 = new ClsCroppingBaseInfo();
							info.Crop5A_ID4.SetString(stb.ToString());
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyCrop5AID5, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							info.Crop5A_ID5 = new ClsCroppingBaseInfo();
							info.Crop5A_ID5.SetString(stb.ToString());
						}
						// The 5B crop IDs 1 to 5 are read exactly like the 5A ones.
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyCrop5BID1, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							info.Crop5B_ID1 = new ClsCroppingBaseInfo();
							info.Crop5B_ID1.SetString(stb.ToString());
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyCrop5BID2, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							info.Crop5B_ID2 = new ClsCroppingBaseInfo();
							info.Crop5B_ID2.SetString(stb.ToString());
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyCrop5BID3, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							info.Crop5B_ID3 = new ClsCroppingBaseInfo();
							info.Crop5B_ID3.SetString(stb.ToString());
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyCrop5BID4, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							info.Crop5B_ID4 = new ClsCroppingBaseInfo();
							info.Crop5B_ID4.SetString(stb.ToString());
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyCrop5BID5, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							info.Crop5B_ID5 = new ClsCroppingBaseInfo();
							info.Crop5B_ID5.SetString(stb.ToString());
						}
						// The 5C crop IDs 1 to 5 are read the same way.
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyCrop5CID1, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							info.Crop5C_ID1 = new ClsCroppingBaseInfo();
							info.Crop5C_ID1.SetString(stb.ToString());
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyCrop5CID2, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							info.Crop5C_ID2 = new ClsCroppingBaseInfo();
							info.Crop5C_ID2.SetString(stb.ToString());
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyCrop5CID3, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							info.Crop5C_ID3 = new ClsCroppingBaseInfo();
							info.Crop5C_ID3.SetString(stb.ToString());
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyCrop5CID4, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							info.Crop5C_ID4 = new ClsCroppingBaseInfo();
							info.Crop5C_ID4.SetString(stb.ToString());
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyCrop5CID5, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							info.Crop5C_ID5 = new ClsCroppingBaseInfo();
							info.Crop5C_ID5.SetString(stb.ToString());
						}
						// The 5D crop IDs 1 to 5 are read the same way.
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyCrop5DID1, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							info.Crop5D_ID1 = new ClsCroppingBaseInfo();
							info.Crop5D_ID1.SetString(stb.ToString());
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyCrop5DID2, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							info.Crop5D_ID2 = new ClsCroppingBaseInfo();
							info.Crop5D_ID2.SetString(stb.ToString());
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyCrop5DID3, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							info.Crop5D_ID3 = new ClsCroppingBaseInfo();
							info.Crop5D_ID3.SetString(stb.ToString());
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyCrop5DID4, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							info.Crop5D_ID4 = new ClsCroppingBaseInfo();
							info.Crop5D_ID4.SetString(stb.ToString());
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyCrop5DID5, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							info.Crop5D_ID5 = new ClsCroppingBaseInfo();
							info.Crop5D_ID5.SetString(stb.ToString());
						}
						// The group 1 crop IDs 1 to 5 are the last crop entries. All crops must be
						// read before the layouts below, because each layout needs its crop's base
						// size.
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyCrop1ID1, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							info.Crop1_ID1 = new ClsCroppingBaseInfo();
							info.Crop1_ID1.SetString(stb.ToString());
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyCrop1ID2, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							info.Crop1_ID2 = new ClsCroppingBaseInfo();
							info.Crop1_ID2.SetString(stb.ToString());
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyCrop1ID3, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							info.Crop1_ID3 = new ClsCroppingBaseInfo();
							info.Crop1_ID3.SetString(stb.ToString());
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyCrop1ID4, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							info.Crop1_ID4 = new ClsCroppingBaseInfo();
							info.Crop1_ID4.SetString(stb.ToString());
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyCrop1ID5, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							info.Crop1_ID5 = new ClsCroppingBaseInfo();
							info.Crop1_ID5.SetString(stb.ToString());
						}
						// Layouts are read only after every crop is in place. The stored text is
						// parsed by SetLayoutString against the BaseWidth and BaseHeight of the
						// matching crop entry.
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout5AID0, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							// ID0 has no crop of its own, so it is paired with crop ID1. If that
							// crop was not read, this layout is dropped without any flag being
							// set.
							if (info.Crop5A_ID1 != null)
							{
								info.Layout5A_ID0 = new ClsCroppingBaseInfo();
								info.Layout5A_ID0.SetLayoutString(stb.ToString(), info.Crop5A_ID1.BaseWidth, info.Crop5A_ID1.BaseHeight);
							}
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout5AID1, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							// Layout ID1 also uses crop ID1. Layout IDs 2 to 5 each use the crop
							// with the same number.
							if (info.Crop5A_ID1 != null)
							{
								info.Layout5A_ID1 = new ClsCroppingBaseInfo();
								info.Layout5A_ID1.SetLayoutString(stb.ToString(), info.Crop5A_ID1.BaseWidth, info.Crop5A_ID1.BaseHeight);
							}
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout5AID2, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							if (info.Crop5A_ID2 != null)
							{
								info.Layout5A_ID2 = new ClsCroppingBaseInfo();
								info.Layout5A_ID2.SetLayoutString(stb.ToString(), info.Crop5A_ID2.BaseWidth, info.Crop5A_ID2.BaseHeight);
							}
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout5AID3, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							if (info.Crop5A_ID3 != null)
							{
								info.Layout5A_ID3 = new ClsCroppingBaseInfo();
								info.Layout5A_ID3.SetLayoutString(stb.ToString(), info.Crop5A_ID3.BaseWidth, info.Crop5A_ID3.BaseHeight);
							}
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout5AID4, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							if (info.Crop5A_ID4 != null)
							{
								info.Layout5A_ID4 = new ClsCroppingBaseInfo();
								info.Layout5A_ID4.SetLayoutString(stb.ToString(), info.Crop5A_ID4.BaseWidth, info.Crop5A_ID4.BaseHeight);
							}
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout5AID5, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							if (info.Crop5A_ID5 != null)
							{
								info.Layout5A_ID5 = new ClsCroppingBaseInfo();
								info.Layout5A_ID5.SetLayoutString(stb.ToString(), info.Crop5A_ID5.BaseWidth, info.Crop5A_ID5.BaseHeight);
							}
						}
						// Group 5B repeats the 5A pairing rule, with ID0 and ID1 both using
						// Crop5B_ID1.
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout5BID0, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							if (info.Crop5B_ID1 != null)
							{
								info.Layout5B_ID0 = new ClsCroppingBaseInfo();
								info.Layout5B_ID0.SetLayoutString(stb.ToString(), info.Crop5B_ID1.BaseWidth, info.Crop5B_ID1.BaseHeight);
							}
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout5BID1, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							if (info.Crop5B_ID1 != null)
							{
								info.Layout5B_ID1 = new ClsCroppingBaseInfo();
								info.Layout5B_ID1.SetLayoutString(stb.ToString(), info.Crop5B_ID1.BaseWidth, info.Crop5B_ID1.BaseHeight);
							}
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout5BID2, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							if (info.Crop5B_ID2 != null)
							{
								info.Layout5B_ID2 = new ClsCroppingBaseInfo();
								info.Layout5B_ID2.SetLayoutString(stb.ToString(), info.Crop5B_ID2.BaseWidth, info.Crop5B_ID2.BaseHeight);
							}
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout5BID3, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							if (info.Crop5B_ID3 != null)
							{
								info.Layout5B_ID3 = new ClsCroppingBaseInfo();
								info.Layout5B_ID3.SetLayoutString(stb.ToString(), info.Crop5B_ID3.BaseWidth, info.Crop5B_ID3.BaseHeight);
							}
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout5BID4, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							if (info.Crop5B_ID4 != null)
							{
								info.Layout5B_ID4 = new ClsCroppingBaseInfo();
								info.Layout5B_ID4.SetLayoutString(stb.ToString(), info.Crop5B_ID4.BaseWidth, info.Crop5B_ID4.BaseHeight);
							}
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout5BID5, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							if (info.Crop5B_ID5 != null)
							{
								info.Layout5B_ID5 = new ClsCroppingBaseInfo();
								info.Layout5B_ID5.SetLayoutString(stb.ToString(), info.Crop5B_ID5.BaseWidth, info.Crop5B_ID5.BaseHeight);
							}
						}
						// Group 5C uses the same pairing rule, based on Crop5C_ID1 to ID5.
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout5CID0, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							if (info.Crop5C_ID1 != null)
							{
								info.Layout5C_ID0 = new ClsCroppingBaseInfo();
								info.Layout5C_ID0.SetLayoutString(stb.ToString(), info.Crop5C_ID1.BaseWidth, info.Crop5C_ID1.BaseHeight);
							}
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout5CID1, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							if (info.Crop5C_ID1 != null)
							{
								info.Layout5C_ID1 = new ClsCroppingBaseInfo();
								info.Layout5C_ID1.SetLayoutString(stb.ToString(), info.Crop5C_ID1.BaseWidth, info.Crop5C_ID1.BaseHeight);
							}
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout5CID2, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							if (info.Crop5C_ID2 != null)
							{
								info.Layout5C_ID2 = new ClsCroppingBaseInfo();
								info.Layout5C_ID2.SetLayoutString(stb.ToString(), info.Crop5C_ID2.BaseWidth, info.Crop5C_ID2.BaseHeight);
							}
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout5CID3, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							if (info.Crop5C_ID3 != null)
							{
								info.Layout5C_ID3 = new ClsCroppingBaseInfo();
								info.Layout5C_ID3.SetLayoutString(stb.ToString(), info.Crop5C_ID3.BaseWidth, info.Crop5C_ID3.BaseHeight);
							}
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout5CID4, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							if (info.Crop5C_ID4 != null)
							{
								info.Layout5C_ID4 = new ClsCroppingBaseInfo();
								info.Layout5C_ID4.SetLayoutString(stb.ToString(), info.Crop5C_ID4.BaseWidth, info.Crop5C_ID4.BaseHeight);
							}
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout5CID5, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							if (info.Crop5C_ID5 != null)
							{
								info.Layout5C_ID5 = new ClsCroppingBaseInfo();
								info.Layout5C_ID5.SetLayoutString(stb.ToString(), info.Crop5C_ID5.BaseWidth, info.Crop5C_ID5.BaseHeight);
							}
						}
						// Group 5D uses the same pairing rule, based on Crop5D_ID1 to ID5.
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout5DID0, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							if (info.Crop5D_ID1 != null)
							{
								info.Layout5D_ID0 = new ClsCroppingBaseInfo();
								info.Layout5D_ID0.SetLayoutString(stb.ToString(), info.Crop5D_ID1.BaseWidth, info.Crop5D_ID1.BaseHeight);
							}
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout5DID1, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							if (info.Crop5D_ID1 != null)
							{
								info.Layout5D_ID1 = new ClsCroppingBaseInfo();
								info.Layout5D_ID1.SetLayoutString(stb.ToString(), info.Crop5D_ID1.BaseWidth, info.Crop5D_ID1.BaseHeight);
							}
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout5DID2, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							if (info.Crop5D_ID2 != null)
							{
								info.Layout5D_ID2 = new ClsCroppingBaseInfo();
								info.Layout5D_ID2.SetLayoutString(stb.ToString(), info.Crop5D_ID2.BaseWidth, info.Crop5D_ID2.BaseHeight);
							}
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout5DID3, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							if (info.Crop5D_ID3 != null)
							{
								info.Layout5D_ID3 = new ClsCroppingBaseInfo();
								info.Layout5D_ID3.SetLayoutString(stb.ToString(), info.Crop5D_ID3.BaseWidth, info.Crop5D_ID3.BaseHeight);
							}
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout5DID4, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							if (info.Crop5D_ID4 != null)
							{
								info.Layout5D_ID4 = new ClsCroppingBaseInfo();
								info.Layout5D_ID4.SetLayoutString(stb.ToString(), info.Crop5D_ID4.BaseWidth, info.Crop5D_ID4.BaseHeight);
							}
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout5DID5, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							if (info.Crop5D_ID5 != null)
							{
								info.Layout5D_ID5 = new ClsCroppingBaseInfo();
								info.Layout5D_ID5.SetLayoutString(stb.ToString(), info.Crop5D_ID5.BaseWidth, info.Crop5D_ID5.BaseHeight);
							}
						}
						// Group 1 uses the same pairing rule, based on Crop1_ID1 to ID5. A layout
						// whose crop is missing stays null, and a later Save will not write its
						// key.
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout1ID0, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							if (info.Crop1_ID1 != null)
							{
								info.Layout1_ID0 = new ClsCroppingBaseInfo();
								info.Layout1_ID0.SetLayoutString(stb.ToString(), info.Crop1_ID1.BaseWidth, info.Crop1_ID1.BaseHeight);
							}
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout1ID1, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							if (info.Crop1_ID1 != null)
							{
								info.Layout1_ID1 = new ClsCroppingBaseInfo();
								info.Layout1_ID1.SetLayoutString(stb.ToString(), info.Crop1_ID1.BaseWidth, info.Crop1_ID1.BaseHeight);
							}
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout1ID2, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							if (info.Crop1_ID2 != null)
							{
								info.Layout1_ID2 = new ClsCroppingBaseInfo();
								info.Layout1_ID2.SetLayoutString(stb.ToString(), info.Crop1_ID2.BaseWidth, info.Crop1_ID2.BaseHeight);
							}
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout1ID3, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							if (info.Crop1_ID3 != null)
							{
								info.Layout1_ID3 = new ClsCroppingBaseInfo();
								info.Layout1_ID3.SetLayoutString(stb.ToString(), info.Crop1_ID3.BaseWidth, info.Crop1_ID3.BaseHeight);
							}
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout1ID4, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							if (info.Crop1_ID4 != null)
							{
								info.Layout1_ID4 = new ClsCroppingBaseInfo();
								info.Layout1_ID4.SetLayoutString(stb.ToString(), info.Crop1_ID4.BaseWidth, info.Crop1_ID4.BaseHeight);
							}
						}
						size = IniFileHandler.GetPrivateProfileString(name, IniKeyLayout1ID5, string.Empty, stb, (uint)stb.Capacity, filePath);
						if (size > 0)
						{
							if (info.Crop1_ID5 != null)
							{
								info.Layout1_ID5 = new ClsCroppingBaseInfo();
								info.Layout1_ID5.SetLayoutString(stb.ToString(), info.Crop1_ID5.BaseWidth, info.Crop1_ID5.BaseHeight);
							}
						}
						// Add throws if the name is already in the dictionary. That exception goes
						// to the catch, which ends the whole load with -1.
						Infos.Add(name, info);
						#endregion
					}
				}

				// An empty ipa and ch make Save write every section with SaveTargetType.All. This
				// rewrites every stored key, not only the defaulted ones. Save's return value is
				// ignored, so Load still returns 0.
				if (defInfoFlag)
				{
					// 未設定の情報があったら、保存する
					Save(string.Empty, string.Empty, SaveTargetType.All);
				}
				// 返値セット
				ret = 0;
			}
			catch (Exception ex)
			{
				// After a failure, Infos may hold only some sections, and the defaults have not
				// been saved.
				Trace.WriteLine(ex.ToString());
				// 異常：返値セット
				ret = -1;
			}
			return ret;
		}

		/// <summary>
		/// InIファイル情報の保存
		/// </summary>
		/// <param name="ipa">IPA取得コード:全情報の時、空文字</param>
		/// <param name="ch">カメラ番号:全情報の時、空文字</param>
		/// <param name="target">保存先情報</param>
		/// <returns></returns>
		/// <remarks>
		/// ファイルが存在しない場合、ファイルを作成する
		/// </remarks>
		public int Save(string ipa, string ch, SaveTargetType target)
		{
			// The result is 0 on success and -1 when an exception stops the save.
			int ret = 0;
			// Holds the 0 or 1 written for CropFlag.
			int val = 0;
			string sec = string.Empty;
			// An empty filter means every section in Infos is written. Otherwise only the section
			// with exactly this name is written.
			string filterSec = string.Empty;
			StreamWriter sw = null;
			UnicodeEncoding u = null;

			try
			{
				ret = 0;
				val = 0;
				// If the directory cannot be created, the error is only logged and the method goes
				// on. The file creation below would then throw into the outer catch and return -1.
				if (!Directory.Exists(dirPath))
				{
					// フォルダが存在しない場合
					// フォルダ作成
					try
					{
						Directory.CreateDirectory(dirPath);
					}
					catch (Exception ex)
					{
						Trace.WriteLine(ex.ToString());
					}
				}
				// ファイルが存在しない場合
				if (!File.Exists(filePath))
				{
					// ファイルの作成
					u = new UnicodeEncoding(false, true);
					// Passing false for append means this truncates the file. That is harmless
					// here because this only runs when the file does not exist yet.
					sw = new StreamWriter(filePath, false, u);
					sw.Close();
					sw = null;
				}

				// 指定情報のセクション名称取得
				if (string.IsNullOrEmpty(ipa) || string.IsNullOrEmpty(ch))
				{
					// If either part is missing, the filter is dropped and the save covers all
					// sections rather than none.
					filterSec = string.Empty;
				}
				else
				{
					// This rebuilds a section name in the same "first second" form that Load
					// accepts. For example, ipa "P" and ch "3" select section "P 3". A name that
					// is not a key in Infos writes nothing, and no new section is created.
					filterSec = ipa + " " + ch;
				}

				// セクション毎に保存
				foreach (string section in Infos.Keys)
				{
					if (string.IsNullOrEmpty(filterSec) || section == filterSec)
					{
						ClsCroppingInfo info = Infos[section];
						// A null entry is skipped entirely, so nothing in its section is touched.
						if (info != null)
						{
							sec = section;
							// The flag and mode are written only for All or Ohter. Every other
							// target writes crop or layout keys only.
							if (target == SaveTargetType.All || target == SaveTargetType.Ohter)
							{
								IniFileHandler.WritePrivateProfileString(sec, IniKeyCropMode, info.CropMode.ToString(), filePath);
								// Converts the bool back to the 1 or 0 that Load requires. Writing
								// "True" or "False" would make the next Load treat the flag as
								// invalid.
								if (info.CropFlag)
								{
									val = 1;
								}
								else
								{
									val = 0;
								}
								IniFileHandler.WritePrivateProfileString(sec, IniKeyCropFlag, val.ToString(), filePath);
							}
							// A crop key is written when the target is All, its group's _All
							// value, or its own ID. A null entry is skipped, so the value already
							// in the file is left as it was and not removed.
							if (target == SaveTargetType.All || target == SaveTargetType.Crop5A_All || target == SaveTargetType.Crop5A_ID1)
							{
								if (info.Crop5A_ID1 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyCrop5AID1, info.Crop5A_ID1.GetString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Crop5A_All || target == SaveTargetType.Crop5A_ID2)
							{
								if (info.Crop5A_ID2 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyCrop5AID2, info.Crop5A_ID2.GetString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Crop5A_All || target == SaveTargetType.Crop5A_ID3)
							{
								if (info.Crop5A_ID3 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyCrop5AID3, info.Crop5A_ID3.GetString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Crop5A_All || target == SaveTargetType.Crop5A_ID4)
							{
								if (info.Crop5A_ID4 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyCrop5AID4, info.Crop5A_ID4.GetString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Crop5A_All || target == SaveTargetType.Crop5A_ID5)
							{
								if (info.Crop5A_ID5 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyCrop5AID5, info.Crop5A_ID5.GetString(), filePath);
								}
							}
							// Group 5B follows the same target test, using Crop5B_All and
							// Crop5B_ID1 to ID5.
							if (target == SaveTargetType.All || target == SaveTargetType.Crop5B_All || target == SaveTargetType.Crop5B_ID1)
							{
								if (info.Crop5B_ID1 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyCrop5BID1, info.Crop5B_ID1.GetString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Crop5B_All || target == SaveTargetType.Crop5B_ID2)
							{
								if (info.Crop5B_ID2 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyCrop5BID2, info.Crop5B_ID2.GetString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Crop5B_All || target == SaveTargetType.Crop5B_ID3)
							{
								if (info.Crop5B_ID3 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyCrop5BID3, info.Crop5B_ID3.GetString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Crop5B_All || target == SaveTargetType.Crop5B_ID4)
							{
								if (info.Crop5B_ID4 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyCrop5BID4, info.Crop5B_ID4.GetString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Crop5B_All || target == SaveTargetType.Crop5B_ID5)
							{
								if (info.Crop5B_ID5 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyCrop5BID5, info.Crop5B_ID5.GetString(), filePath);
								}
							}
							// Group 5C follows the same target test, using Crop5C_All and its five
							// IDs.
							if (target == SaveTargetType.All || target == SaveTargetType.Crop5C_All || target == SaveTargetType.Crop5C_ID1)
							{
								if (info.Crop5C_ID1 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyCrop5CID1, info.Crop5C_ID1.GetString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Crop5C_All || target == SaveTargetType.Crop5C_ID2)
							{
								if (info.Crop5C_ID2 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyCrop5CID2, info.Crop5C_ID2.GetString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Crop5C_All || target == SaveTargetType.Crop5C_ID3)
							{
								if (info.Crop5C_ID3 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyCrop5CID3, info.Crop5C_ID3.GetString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Crop5C_All || target == SaveTargetType.Crop5C_ID4)
							{
								if (info.Crop5C_ID4 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyCrop5CID4, info.Crop5C_ID4.GetString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Crop5C_All || target == SaveTargetType.Crop5C_ID5)
							{
								if (info.Crop5C_ID5 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyCrop5CID5, info.Crop5C_ID5.GetString(), filePath);
								}
							}
							// Group 5D follows the same target test, using Crop5D_All and its five
							// IDs.
							if (target == SaveTargetType.All || target == SaveTargetType.Crop5D_All || target == SaveTargetType.Crop5D_ID1)
							{
								if (info.Crop5D_ID1 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyCrop5DID1, info.Crop5D_ID1.GetString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Crop5D_All || target == SaveTargetType.Crop5D_ID2)
							{
								if (info.Crop5D_ID2 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyCrop5DID2, info.Crop5D_ID2.GetString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Crop5D_All || target == SaveTargetType.Crop5D_ID3)
							{
								if (info.Crop5D_ID3 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyCrop5DID3, info.Crop5D_ID3.GetString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Crop5D_All || target == SaveTargetType.Crop5D_ID4)
							{
								if (info.Crop5D_ID4 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyCrop5DID4, info.Crop5D_ID4.GetString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Crop5D_All || target == SaveTargetType.Crop5D_ID5)
							{
								if (info.Crop5D_ID5 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyCrop5DID5, info.Crop5D_ID5.GetString(), filePath);
								}
							}
							// Group 1 follows the same target test, using Crop1_All and Crop1_ID1
							// to ID5.
							if (target == SaveTargetType.All || target == SaveTargetType.Crop1_All || target == SaveTargetType.Crop1_ID1)
							{
								if (info.Crop1_ID1 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyCrop1ID1, info.Crop1_ID1.GetString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Crop1_All || target == SaveTargetType.Crop1_ID2)
							{
								if (info.Crop1_ID2 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyCrop1ID2, info.Crop1_ID2.GetString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Crop1_All || target == SaveTargetType.Crop1_ID3)
							{
								if (info.Crop1_ID3 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyCrop1ID3, info.Crop1_ID3.GetString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Crop1_All || target == SaveTargetType.Crop1_ID4)
							{
								if (info.Crop1_ID4 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyCrop1ID4, info.Crop1_ID4.GetString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Crop1_All || target == SaveTargetType.Crop1_ID5)
							{
								if (info.Crop1_ID5 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyCrop1ID5, info.Crop1_ID5.GetString(), filePath);
								}
							}
							// Layouts are written with GetLayoutString, the counterpart of the
							// SetLayoutString call in Load. ID0 is selected by its own enum value
							// even though Load pairs it with crop ID1.
							if (target == SaveTargetType.All || target == SaveTargetType.Layout5A_All || target == SaveTargetType.Layout5A_ID0)
							{
								if (info.Layout5A_ID0 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout5AID0, info.Layout5A_ID0.GetLayoutString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Layout5A_All || target == SaveTargetType.Layout5A_ID1)
							{
								if (info.Layout5A_ID1 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout5AID1, info.Layout5A_ID1.GetLayoutString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Layout5A_All || target == SaveTargetType.Layout5A_ID2)
							{
								if (info.Layout5A_ID2 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout5AID2, info.Layout5A_ID2.GetLayoutString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Layout5A_All || target == SaveTargetType.Layout5A_ID3)
							{
								if (info.Layout5A_ID3 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout5AID3, info.Layout5A_ID3.GetLayoutString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Layout5A_All || target == SaveTargetType.Layout5A_ID4)
							{
								if (info.Layout5A_ID4 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout5AID4, info.Layout5A_ID4.GetLayoutString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Layout5A_All || target == SaveTargetType.Layout5A_ID5)
							{
								if (info.Layout5A_ID5 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout5AID5, info.Layout5A_ID5.GetLayoutString(), filePath);
								}
							}
							// Layout group 5B uses Layout5B_All or its own ID, from ID0 to ID5.
							if (target == SaveTargetType.All || target == SaveTargetType.Layout5B_All || target == SaveTargetType.Layout5B_ID0)
							{
								if (info.Layout5B_ID0 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout5BID0, info.Layout5B_ID0.GetLayoutString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Layout5B_All || target == SaveTargetType.Layout5B_ID1)
							{
								if (info.Layout5B_ID1 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout5BID1, info.Layout5B_ID1.GetLayoutString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Layout5B_All || target == SaveTargetType.Layout5B_ID2)
							{
								if (info.Layout5B_ID2 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout5BID2, info.Layout5B_ID2.GetLayoutString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Layout5B_All || target == SaveTargetType.Layout5B_ID3)
							{
								if (info.Layout5B_ID3 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout5BID3, info.Layout5B_ID3.GetLayoutString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Layout5B_All || target == SaveTargetType.Layout5B_ID4)
							{
								if (info.Layout5B_ID4 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout5BID4, info.Layout5B_ID4.GetLayoutString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Layout5B_All || target == SaveTargetType.Layout5B_ID5)
							{
								if (info.Layout5B_ID5 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout5BID5, info.Layout5B_ID5.GetLayoutString(), filePath);
								}
							}
							// Layout group 5C uses Layout5C_All or its own ID, from ID0 to ID5.
							if (target == SaveTargetType.All || target == SaveTargetType.Layout5C_All || target == SaveTargetType.Layout5C_ID0)
							{
								if (info.Layout5C_ID0 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout5CID0, info.Layout5C_ID0.GetLayoutString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Layout5C_All || target == SaveTargetType.Layout5C_ID1)
							{
								if (info.Layout5C_ID1 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout5CID1, info.Layout5C_ID1.GetLayoutString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Layout5C_All || target == SaveTargetType.Layout5C_ID2)
							{
								if (info.Layout5C_ID2 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout5CID2, info.Layout5C_ID2.GetLayoutString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Layout5C_All || target == SaveTargetType.Layout5C_ID3)
							{
								if (info.Layout5C_ID3 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout5CID3, info.Layout5C_ID3.GetLayoutString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Layout5C_All || target == SaveTargetType.Layout5C_ID4)
							{
								if (info.Layout5C_ID4 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout5CID4, info.Layout5C_ID4.GetLayoutString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Layout5C_All || target == SaveTargetType.Layout5C_ID5)
							{
								if (info.Layout5C_ID5 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout5CID5, info.Layout5C_ID5.GetLayoutString(), filePath);
								}
							}
							// Layout group 5D uses Layout5D_All or its own ID, from ID0 to ID5.
							if (target == SaveTargetType.All || target == SaveTargetType.Layout5D_All || target == SaveTargetType.Layout5D_ID0)
							{
								if (info.Layout5D_ID0 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout5DID0, info.Layout5D_ID0.GetLayoutString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Layout5D_All || target == SaveTargetType.Layout5D_ID1)
							{
								if (info.Layout5D_ID1 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout5DID1, info.Layout5D_ID1.GetLayoutString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Layout5D_All || target == SaveTargetType.Layout5D_ID2)
							{
								if (info.Layout5D_ID2 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout5DID2, info.Layout5D_ID2.GetLayoutString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Layout5D_All || target == SaveTargetType.Layout5D_ID3)
							{
								if (info.Layout5D_ID3 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout5DID3, info.Layout5D_ID3.GetLayoutString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Layout5D_All || target == SaveTargetType.Layout5D_ID4)
							{
								if (info.Layout5D_ID4 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout5DID4, info.Layout5D_ID4.GetLayoutString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Layout5D_All || target == SaveTargetType.Layout5D_ID5)
							{
								if (info.Layout5D_ID5 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout5DID5, info.Layout5D_ID5.GetLayoutString(), filePath);
								}
							}
							// Layout group 1 uses Layout1_All or its own ID. These are the last
							// keys written for a section.
							if (target == SaveTargetType.All || target == SaveTargetType.Layout1_All || target == SaveTargetType.Layout1_ID0)
							{
								if (info.Layout1_ID0 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout1ID0, info.Layout1_ID0.GetLayoutString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Layout1_All || target == SaveTargetType.Layout1_ID1)
							{
								if (info.Layout1_ID1 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout1ID1, info.Layout1_ID1.GetLayoutString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Layout1_All || target == SaveTargetType.Layout1_ID2)
							{
								if (info.Layout1_ID2 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout1ID2, info.Layout1_ID2.GetLayoutString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Layout1_All || target == SaveTargetType.Layout1_ID3)
							{
								if (info.Layout1_ID3 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout1ID3, info.Layout1_ID3.GetLayoutString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Layout1_All || target == SaveTargetType.Layout1_ID4)
							{
								if (info.Layout1_ID4 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout1ID4, info.Layout1_ID4.GetLayoutString(), filePath);
								}
							}
							if (target == SaveTargetType.All || target == SaveTargetType.Layout1_All || target == SaveTargetType.Layout1_ID5)
							{
								if (info.Layout1_ID5 != null)
								{
									IniFileHandler.WritePrivateProfileString(sec, IniKeyLayout1ID5, info.Layout1_ID5.GetLayoutString(), filePath);
								}
							}
						}
					}
				}
				// 返値セット
				ret = 0;
			}
			catch (Exception ex)
			{
				// Each key is written by its own call, so a failure partway can leave some keys in
				// the file updated and others not.
				Trace.WriteLine(ex.ToString());
				// 異常：返値セット
				ret = -1;
			}
			// Callers must check for -1, because this method does not rethrow.
			return ret;
		}

		/// <summary>
		/// 保存先情報
		/// </summary>
		public enum SaveTargetType
		{
			/// <summary>
			/// すべて
			/// </summary>
			All = 0,
			/// <summary>
			/// With All at 0, the members count up from here: Crop5A_All is 1, its ID1 to ID5 are 2
			/// to 6, and Crop5B_All is 7. Inserting a member anywhere above the end shifts every
			/// value after it.
			/// </summary>
			Crop5A_All,
			Crop5A_ID1,
			Crop5A_ID2,
			Crop5A_ID3,
			Crop5A_ID4,
			Crop5A_ID5,
			/// <summary>
			/// Each crop group has one _All value followed by five IDs, so the groups start at 7,
			/// 13, 19 and 25. The last crop value, Crop1_ID5, is 30.
			/// </summary>
			Crop5B_All,
			Crop5B_ID1,
			Crop5B_ID2,
			Crop5B_ID3,
			Crop5B_ID4,
			Crop5B_ID5,
			Crop5C_All,
			Crop5C_ID1,
			Crop5C_ID2,
			Crop5C_ID3,
			Crop5C_ID4,
			Crop5C_ID5,
			Crop5D_All,
			Crop5D_ID1,
			Crop5D_ID2,
			Crop5D_ID3,
			Crop5D_ID4,
			Crop5D_ID5,
			Crop1_All,
			Crop1_ID1,
			Crop1_ID2,
			Crop1_ID3,
			Crop1_ID4,
			Crop1_ID5,
			/// <summary>
			/// Each layout group has one _All value followed by six IDs (ID0 to ID5). So
			/// Layout5A_All is 31 and the groups start seven apart, at 31, 38, 45, 52 and 59.
			/// </summary>
			Layout5A_All,
			Layout5A_ID0,
			Layout5A_ID1,
			Layout5A_ID2,
			Layout5A_ID3,
			Layout5A_ID4,
			Layout5A_ID5,
			Layout5B_All,
			Layout5B_ID0,
			Layout5B_ID1,
			Layout5B_ID2,
			Layout5B_ID3,
			Layout5B_ID4,
			Layout5B_ID5,
			Layout5C_All,
			Layout5C_ID0,
			Layout5C_ID1,
			Layout5C_ID2,
			Layout5C_ID3,
			Layout5C_ID4,
			Layout5C_ID5,
			Layout5D_All,
			Layout5D_ID0,
			Layout5D_ID1,
			Layout5D_ID2,
			Layout5D_ID3,
			Layout5D_ID4,
			Layout5D_ID5,
			/// <summary>
			/// Layout1_ID5 is 65, so Ohter, which selects only the flag and mode keys in Save, is
			/// 66.
			/// </summary>
			Layout1_All,
			Layout1_ID0,
			Layout1_ID1,
			Layout1_ID2,
			Layout1_ID3,
			Layout1_ID4,
			Layout1_ID5,

			/// <summary>
			/// その他
			/// </summary>
			Ohter,
		}
	}
}
