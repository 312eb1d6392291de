/*
 * Provides static helpers for resource-download files. DeleteDLFile(DEL_TYPE) builds paths under
 * JALTAROUnity.getResourceDLPath() and passes each one to DeleteDLFile(string).
 * DeleteDLFile(string) returns without deleting unless IsDelRecordDLFile is true. It also exposes
 * setters and getters for two debug list flags that the debug dialog's toggles drive.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Linq;

public class ResourceDLUtils
{
	public static void dbg1(string a_text)
	{
	}
	public static void dbg2(string a_text)
	{
	}

	public static void err(string a_text, Exception a_e)
	{
	}

	/// <summary>
	/// DLファイル記録削除をするかどうか
	/// </summary>
	/// <returns><c>true</c>, if del record DL file was ised, <c>false</c> otherwise.</returns>
	public static bool IsDelRecordDLFile()
	{
		return false;
	}
	/// <summary>
	/// A missing file is skipped by the File.Exists check. Any exception from the delete is caught
	/// and dropped, so callers receive no failure signal.
	/// </summary>
	public static void DeleteDLFile(string a_path)
	{
		if (IsDelRecordDLFile()==false)
			return;
		
		dbg1(a_path);
		try
		{
			if (File.Exists(a_path))
			{
				File.Delete(a_path);
			}
		}
		catch (Exception)
		{
		}
	}

	public enum DEL_TYPE
	{
		DL_BGM,
		DL_ANIMATION,
		DL_IMAGE,
		DL_COMPANION_DATA,
		/// <summary>
		/// The explicit 10 makes RecordFilelist 11 and AllDLFile 12.
		/// </summary>
		RecordDLFilelist = 10,
		RecordFilelist,
		AllDLFile,
	}

	public static void DeleteDLFile(DEL_TYPE a_type)
	{
		switch (a_type)
		{
			case DEL_TYPE.DL_COMPANION_DATA:
				break;
			case DEL_TYPE.DL_ANIMATION:
				break;
			case DEL_TYPE.DL_BGM:
				break;
			case DEL_TYPE.DL_IMAGE:
				break;
			case DEL_TYPE.RecordDLFilelist:
				string df_ = JALTAROUnity.getResourceDLPath();
				df_ += Constants.RESOURCEDL_SERVERFILE;
				DeleteDLFile(df_);
				break;
			case DEL_TYPE.RecordFilelist:
				string df_l_ = JALTAROUnity.getResourceDLPath();
				df_l_ += Constants.RESOURCEDL_LOCALFILE;
				DeleteDLFile(df_l_);
				break;
			case DEL_TYPE.AllDLFile:
				string df_a_ = JALTAROUnity.getResourceDLPath();
				// Directory.GetFiles without a pattern lists only the top directory. Any path
				// containing the server file constant is kept, and every other file goes to the
				// string overload.
				string[] files = System.IO.Directory.GetFiles(df_a_);
				foreach (string f in files)
				{
					if (f.Contains(Constants.RESOURCEDL_SERVERFILE))
						continue;
					DeleteDLFile(f);
				}
				break;
		}
	}

	private static bool sDebugDLFileListToNull = false;
	public static void SetDebugDLFileListToNull(bool a_flg)
	{
	}
	public static bool IsDebugDLFileListToNull()
	{
		return false;
	}
	private static bool sDebugLocalDLFileListToNull = false;
	public static void SetDebugLocalDLFileListToNull(bool a_flg)
	{
	}
	public static bool IsDebugLocalDLFileListToNull()
	{
		return false;
	}

}
