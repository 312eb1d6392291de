/*
 * Describes loadable assets, tracks downloadable resource files in a small binary save format,
 * maps download error codes to localized messages, and detects friend-ranking rank-ups. AssetInfo
 * factories fill in type, index and path, then setParameter derives the short Name. BIJDLData
 * keeps stored values (URL, serial, CRC, size, scene list) and rebuilds derived lookup fields
 * through SetData(). BIJDLDataList saves these records as a count followed by each record and
 * finds them by filename hash. ResourceDLErrorInfo picks default text from the numeric range of
 * its code, and SDFriendRanking stores a baseline in Init that later Check calls compare against,
 * each reporting at most once per Init.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Value type. Every factory builds a fresh default instance, sets its own fields and calls
/// setParameter last, which clears the bundle fields and IsInDLResource.
/// </summary>
public struct AssetInfo {
	
	public bool IsReplace;
	
	public bool IsForce;
	
	public int Index;
	
	public string FullName;
	
	public string Name;
	
	public AssetInfo.ASSET_TYPE AssetType;
	
	public bool IsNoLoad;
	
	public bool IsInDLResource;
	
	public string AssetBundleName;
	
	public int AssetBundleVersion;
	
	/// <summary>
	/// Gets the path from Res.ONDEMAND_IMAGES, using the enum's integer value as the array index,
	/// so the enum and the table must stay in the same order.
	/// </summary>
	public static AssetInfo CreateImage(Res.IMAGE a_index, bool a_replace = false, bool a_noload = false) {
		// Passes a_noload through, so images built from the on-demand table keep the caller's
		// no-load flag.
		return AssetInfo.CreateImage(a_index, Res.ONDEMAND_IMAGES[(int)(a_index)], a_replace, a_noload);
	}
	
	public static AssetInfo CreateImage(Res.IMAGE a_index, string a_name, bool a_replace = false, bool a_noload = false) {
		return AssetInfo.CreateImage((int)(a_index), a_name, a_replace, a_noload);
	}
	
	/// <summary>
	/// Only the image factories set IsReplace; the other factories leave it at its default false.
	/// </summary>
	public static AssetInfo CreateImage(int a_index, string a_name, bool a_replace = false, bool a_noload = false) {
		AssetInfo result = new AssetInfo();
		result.AssetType = AssetInfo.ASSET_TYPE.TEXTURE;
		result.IsReplace = a_replace;
		result.Index = a_index;
		result.FullName = a_name;
		result.IsNoLoad = a_noload;
		// setParameter splits FullName, so it has to run after FullName is assigned; a null name
		// makes Split throw a NullReferenceException.
		result.setParameter();
		return result;
	}
	
	/// <summary>
	/// Gets the path from Res.AnimationDatas at the enum's integer position, through
	/// GetAnimationPath.
	/// </summary>
	public static AssetInfo CreateAnimation(Res.ANIMATION_INDEX a_index, bool a_force = false, bool a_noload = false) {
		return AssetInfo.CreateAnimation(a_index, Res.AnimationDatas[(int)(a_index)].GetAnimationPath(), a_force, a_noload);
	}
	
	public static AssetInfo CreateAnimation(Res.ANIMATION_INDEX a_index, string a_name, bool a_force = false, bool a_noload = false) {
		return AssetInfo.CreateAnimation((int)(a_index), a_name, a_force, a_noload);
	}
	
	public static AssetInfo CreateAnimation(int a_index, string a_name, bool a_force = false, bool a_noload = false) {
		AssetInfo result = new AssetInfo();
		result.AssetType = AssetInfo.ASSET_TYPE.ANIMATION;
		result.Index = a_index;
		result.FullName = a_name;
		result.IsNoLoad = a_noload;
		result.setParameter();
		return result;
	}
	
	/// <summary>
	/// Index is -1 for sounds and binary data, unlike the image and animation factories, which
	/// store a table position.
	/// </summary>
	public static AssetInfo CreateBGM(string a_name, bool a_noload = false) {
		AssetInfo result = new AssetInfo();
		result.AssetType = AssetInfo.ASSET_TYPE.SOUND;
		result.Index = -1;
		result.FullName = a_name;
		result.IsNoLoad = a_noload;
		result.setParameter();
		return result;
	}
	
	/// <summary>
	/// IsNoLoad stays false because this factory takes no flag for it.
	/// </summary>
	public static AssetInfo CreateBinaryData(string a_name) {
		AssetInfo result = new AssetInfo();
		result.AssetType = AssetInfo.ASSET_TYPE.BINARY;
		result.Index = -1;
		result.FullName = a_name;
		result.setParameter();
		return result;
	}
	
	/// <summary>
	/// Derives Name as the last path segment, stepping back one segment when the path ends in a
	/// slash. Example: "ui/title/logo" gives "logo"; "ui/title/" splits into "ui", "title" and "",
	/// so it gives "title"; "" and "a//" leave Name empty.
	/// </summary>
	private void setParameter() {
		// These resets run on every factory call, so any bundle values have to be set after the
		// factory returns.
		this.IsInDLResource = false;
		this.AssetBundleName = string.Empty;
		this.AssetBundleVersion = 0;
		this.Name = string.Empty;
		char[] separator = new char[] {
			'/'
		};
		string[] array = this.FullName.Split(separator);
		if (array.Length > 0) {
			string text = array[array.Length - 1];
			if (text == string.Empty && array.Length > 1) {
				text = array[array.Length - 2];
			}
			if (text != string.Empty) {
				this.Name = text;
			}
		}
	}
	
	/// <summary>
	/// Writes Name, type, Index, download flag and bundle name as one debug log entry.
	/// </summary>
	public void Dump() {
		string text = string.Empty;
		text = string.Format("File:{0}\nType:{1}\nIndex:{2}\nDL:{3}\nBundleName:{4}", new object[] {
			this.Name,
			this.AssetType,
			this.Index,
			this.IsInDLResource,
			this.AssetBundleName,
		});
		JALTAROLog.D(text);
	}
	
	public enum ASSET_TYPE {
		
		TEXTURE,
		
		ANIMATION,
		
		SOUND,
		
		BINARY
	}
}

/// <summary>
/// Describes one downloadable file. URL, SerialNo, CRC, DataSize and SceneNamesRaw are the stored
/// values. BaseName, BaseNameHash and SceneNames are derived from them by SetData() and go stale if
/// URL or SceneNamesRaw change without calling it again.
/// </summary>
public class BIJDLData {
	
	public List<string> SceneNames;
	
	public string BaseName;
	
	/// <summary>
	/// Hash of BaseName that HasFilename matches against; it is 65535 when BaseName is empty.
	/// </summary>
	public int BaseNameHash;
	
	public BIJDLData.STATS DLDataStats;
	
	public string URL {
		
		get;
		
		set;
	}
	
	public int SerialNo {
		
		get;
		
		set;
	}
	
	public int CRC {
		
		get;
		
		set;
	}
	
	public string SceneNamesRaw {
		
		get;
		
		set;
	}
	
	public bool NeedUnZip {
		
		get;
		
		set;
	}
	
	public string Query {
		
		get;
		
		set;
	}
	
	public int DataSize {
		
		get;
		
		set;
	}
	
	/// <summary>
	/// Leaves the derived fields at empty defaults, with BaseNameHash 0, until SetData() runs.
	/// </summary>
	public BIJDLData() {
		this.URL = string.Empty;
		this.SerialNo = 0;
		this.CRC = 0;
		this.SceneNamesRaw = string.Empty;
		this.DataSize = 0;
		this.SceneNames = new List<string>();
		this.BaseName = string.Empty;
		this.Query = string.Empty;
		this.NeedUnZip = false;
		this.DLDataStats = BIJDLData.STATS.NON;
	}
	
	/// <summary>
	/// SceneNames is still null here, so SetData() creates a fresh list instead of sharing the
	/// source's list; a null a_data throws.
	/// </summary>
	public BIJDLData(BIJDLData a_data) {
		this.SetData(a_data);
	}
	
	/// <summary>
	/// Copies the stored values, then rebuilds the derived ones. This instance keeps its identity
	/// and its own SceneNames list while matching a_data.
	/// </summary>
	public void SetData(BIJDLData a_data) {
		this.URL = a_data.URL;
		this.SerialNo = a_data.SerialNo;
		this.CRC = a_data.CRC;
		this.SceneNamesRaw = a_data.SceneNamesRaw;
		this.NeedUnZip = a_data.NeedUnZip;
		this.Query = a_data.Query;
		this.DataSize = a_data.DataSize;
		this.DLDataStats = a_data.DLDataStats;
		this.SetData();
	}
	
	public void SetData() {
		if (this.SceneNames == null) {
			this.SceneNames = new List<string>();
		}
		else {
			this.SceneNames.Clear();
		}
		// Takes everything after the last '/'. Example: "dl/pack01.bin" gives "pack01.bin". A URL
		// without '/' gives -1 + 1 = 0 and keeps the whole string, and a trailing '/' gives an
		// empty name.
		this.BaseName = this.URL.Substring(this.URL.LastIndexOf('/') + 1);
		if (this.BaseName != string.Empty) {
			this.BaseNameHash = this.BaseName.GetHashCode();
		}
		else {
			// An empty name gets the fixed hash 65535 instead of the hash of the empty string.
			this.BaseNameHash = 65535;
		}
		char[] separator = new char[] {
			','
		};
		// Split always returns at least one element. An empty SceneNamesRaw therefore yields a
		// list holding one empty string, while "a,b" yields "a" and "b".
		string[] array = this.SceneNamesRaw.Split(separator);
		for (int i = 0; i < array.Length; i++) {
			string item = array[i];
			this.SceneNames.Add(item);
		}
	}
	
	/// <summary>
	/// Two records count as the same data when size, serial number and CRC all match; URL, scenes
	/// and status are not compared.
	/// </summary>
	public bool CompareData(BIJDLData a_data) {
		return this.DataSize == a_data.DataSize && this.SerialNo == a_data.SerialNo && this.CRC == a_data.CRC;
	}
	
	/// <summary>
	/// Record layout is version int, URL as UTF, serial, CRC, size. SceneNamesRaw, NeedUnZip, Query
	/// and DLDataStats are not written, and BaseNameHash is rebuilt on load rather than stored.
	/// </summary>
	public void Serialize(JALTAROBinaryWriter a_writer, int a_reqVersion) {
		a_writer.WriteInt(a_reqVersion);
		a_writer.WriteUTF(this.URL);
		a_writer.WriteInt(this.SerialNo);
		a_writer.WriteInt(this.CRC);
		a_writer.WriteInt(this.DataSize);
	}
	
	/// <summary>
	/// Reads the fields in the order Serialize wrote them, reading the leading version int only to
	/// move the reader past it. Because SceneNamesRaw stays empty, a loaded record's SceneNames
	/// holds just one empty string.
	/// </summary>
	public static BIJDLData Deserialize(JALTAROBinaryReader a_reader, int a_reqVersion) {
		BIJDLData data = new BIJDLData();
		a_reader.ReadInt();
		data.URL = a_reader.ReadUTF();
		data.SerialNo = a_reader.ReadInt();
		data.CRC = a_reader.ReadInt();
		data.DataSize = a_reader.ReadInt();
		data.SetData();
		return data;
	}
	
	/// <summary>
	/// When BaseName is empty, recomputes it with the same rule as SetData() and stores the result
	/// back, so this also works on records where SetData() never ran.
	/// </summary>
	public string GetURLFilename() {
		if (this.BaseName == string.Empty) {
			this.BaseName = this.URL.Substring(this.URL.LastIndexOf('/') + 1);
		}
		return this.BaseName;
	}
	
	/// <summary>
	/// Returns the text before the last '/', so "dl/pack01.bin" gives "dl". A URL with no '/' makes
	/// LastIndexOf return -1, and Substring then throws an ArgumentOutOfRangeException.
	/// </summary>
	public string GetURLPath() {
		string url = this.URL;
		int num = url.LastIndexOf('/');
		return url.Substring(0, num);
	}
	
	/// <summary>
	/// Compares only the hash of a_name with BaseNameHash, not the strings themselves; a null
	/// a_name throws.
	/// </summary>
	public bool HasFilename(string a_name)
	{
		bool flag = false;
		int hashCode = a_name.GetHashCode();
		if (this.BaseNameHash == hashCode) {
			flag = true;
		}
		return flag;
	}
	
	/// <summary>
	/// Exact, case-sensitive match against the parsed scene list; the loop stops at the first hit.
	/// </summary>
	public bool HasSceneName(string a_scene)
	{
		bool flag = false;
		for (int i = 0; i < this.SceneNames.Count; i++) {
			string text = this.SceneNames[i];
			if (a_scene == text) {
				flag = true;
				break;
			}
		}
		return flag;
	}
	
	public void Dump() {
		string text = string.Empty;
		text = string.Format("URL:{0}\nSerialNo:{1}\nCRC:{2}\nSecenes:{3}\nUnZip:{4}\nQuery:{5}\nBaseName:{6}\nBaseNameHash:{7}\nDataSize:{8}", new object[] {
			this.URL,
			this.SerialNo,
			this.CRC,
			this.SceneNamesRaw,
			this.NeedUnZip,
			this.Query,
			this.BaseName,
			this.BaseNameHash,
			this.DataSize,
		});
		JALTAROLog.D(text);
	}
	
	/// <summary>
	/// ALL_COMP's value 3 equals DL | UNZIP (1 | 2); ERROR and DL_WAIT sit on separate bits above
	/// them.
	/// </summary>
	public enum STATS {
		
		NON,
		
		DL,
		
		UNZIP,
		
		DL_WAIT = 4096,
		
		ALL_COMP = 3,
		
		ERROR = 256
	}
}

/// <summary>
/// Holds the download records for one save file. Filename must be set, through the two-argument
/// constructor or the field, before Save or Load, which throw otherwise. Version is passed to each
/// record's Serialize and Deserialize.
/// </summary>
public class BIJDLDataList {
	
	public string Filename;
	
	public int Version;
	
	public List<BIJDLData> DataList = new List<BIJDLData>();
	
	public int Count {
		
		get {
			return this.DataList.Count;
		}
	}
	
	public BIJDLDataList() {
		this.Filename = null;
	}
	
	public BIJDLDataList(string a_filename, int a_version) {
		this.Filename = a_filename;
		this.Version = a_version;
	}
	
	/// <summary>
	/// Appends copies made by the copy constructor, so later edits to a_list's records do not reach
	/// this list; existing entries are kept.
	/// </summary>
	public void CopyFrom(List<BIJDLData> a_list) {
		for (int i = 0; i < a_list.Count; i++) {
			this.DataList.Add(new BIJDLData(a_list[i]));
		}
	}
	
	/// <summary>
	/// File layout is the record count followed by each record. The missing-filename exception is
	/// thrown before the try and reaches the caller, while any failure during writing is caught and
	/// returns false.
	/// </summary>
	public bool Save() {
		if (this.Filename == null) {
			throw new Exception("no filename");
		}
		try {
			using (JALTAROFileBinaryWriter writer = new JALTAROFileBinaryWriter(this.Filename)) {
				int count = this.DataList.Count;
				writer.WriteInt(count);
				for (int i = 0; i < count; i++) {
					this.DataList[i].Serialize(writer, this.Version);
				}
			}
		}
		catch {
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Appends to DataList without clearing it, so loading twice duplicates entries. On failure it
	/// logs a warning and returns false, but records read before the error stay in the list.
	/// </summary>
	public bool Load() {
		if (this.Filename == null) {
			throw new Exception("no filename");
		}
		bool flag = false;
		try {
			using (JALTAROFileBinaryReader reader = new JALTAROFileBinaryReader(this.Filename)) {
				int num = reader.ReadInt();
				for (int i = 0; i < num; i++) {
					this.DataList.Add(BIJDLData.Deserialize(reader, this.Version));
				}
				flag = true;
			}
		}
		catch (Exception ex) {
			JALTAROLog.W("Load BIJDLDataList Failed.", ex);
			flag = false;
		}
		if (flag) {
			JALTAROLog.D("Load BIJDLDataList Success!!");
			return true;
		}
		return false;
	}
	
	public void Clear() {
		this.DataList.Clear();
	}
	
	/// <summary>
	/// Linear search that returns the first record whose hash matches a_name, or null.
	/// </summary>
	public BIJDLData GetDLData(string a_name) {
		BIJDLData result = null;
		for (int i = 0; i < this.DataList.Count; i++) {
			BIJDLData data = this.DataList[i];
			if (data.HasFilename(a_name)) {
				result = data;
				break;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Uses a_data.BaseName, which stays empty unless SetData() has run on a_data.
	/// </summary>
	public BIJDLData GetDLData(BIJDLData a_data) {
		return this.GetDLData(a_data.BaseName);
	}
	
	public List<BIJDLData> GetDLDataListInScene(string a_scene) {
		List<BIJDLData> list = new List<BIJDLData>();
		for (int i = 0; i < this.DataList.Count; i++) {
			BIJDLData data = this.DataList[i];
			if (data.HasSceneName(a_scene)) {
				list.Add(data);
			}
		}
		return list;
	}
	
	/// <summary>
	/// A matching record is updated in place through SetData, so references held elsewhere see the
	/// new values. Otherwise a_data itself, not a copy, is added and stays shared with the caller.
	/// </summary>
	public void UpdateDLData(BIJDLData a_data) {
		BIJDLData dLData = this.GetDLData(a_data.BaseName);
		if (dLData != null) {
			dLData.SetData(a_data);
		}
		else {
			this.DataList.Add(a_data);
		}
	}
	
	/// <summary>
	/// The shown class defines no Equals, so both calls match by reference; a copy with equal
	/// values is not removed.
	/// </summary>
	public void RemoveDLData(BIJDLData a_data) {
		if (this.DataList.Contains(a_data)) {
			this.DataList.Remove(a_data);
		}
	}
	
	/// <summary>
	/// Logs the header line, then each record through its own Dump.
	/// </summary>
	public void Dump() {
		string text = string.Empty;
		text = string.Format("Filename:{0}\nDataList Count:{1}", this.Filename, this.Count);
		JALTAROLog.D(text);
		for (int i = 0; i < this.DataList.Count; i++) {
			this.DataList[i].Dump();
		}
	}
}

/// <summary>
/// Static registry shared by all callers. Only the presence of a key matters, since AddObject
/// always stores true, and entries stay until CheckAndDestroy removes them.
/// </summary>
public class FromAssetBundleGOManager {
	
	public static Dictionary<UnityEngine.Object, bool> gameObjectDict = new Dictionary<UnityEngine.Object, bool>();
	
	public static void AddObject(UnityEngine.Object _go) {
		FromAssetBundleGOManager.gameObjectDict[_go] = true;
	}
	
	/// <summary>
	/// Objects that were never registered are ignored. For a registered one, the entry is removed
	/// and only its BIJNGUIImage component is destroyed, not the object itself. If _go is not a
	/// GameObject, the as-cast yields null and GetComponent throws.
	/// </summary>
	public static void CheckAndDestroy(UnityEngine.Object _go) {
		bool flag = false;
		if (FromAssetBundleGOManager.gameObjectDict.TryGetValue(_go, out flag)) {
			FromAssetBundleGOManager.gameObjectDict.Remove(_go);
			BIJNGUIImage component = (_go as GameObject).GetComponent<BIJNGUIImage>();
			if (component != null) {
				UnityEngine.Object.Destroy(component);
			}
		}
	}
}

/// <summary>
/// Carries one download or load failure for display. The numeric range of the code picks the
/// default title and message; the constructors never set ImageIndex, AnimationIndex or Name.
/// </summary>
public class ResourceDLErrorInfo {
	
	public ResourceDLErrorInfo.ERROR_CODE ErrorCode;

	public Res.IMAGE ImageIndex;

	public Res.ANIMATION_INDEX AnimationIndex;

	public string Name;

	public string URL;
	
	public int SerialNo;
	
	public int CRC;
	
	public string SceneNameRaw;
	
	public bool NeedUnzip;
	
	public string Query;
	
	public string ErrorTitle;
	
	public string ErrorMessage;
	
	/// <summary>
	/// ErrorCode is assigned before SetMessage because SetMessage chooses its default texts from
	/// the code. With a null a_data, the copied download fields keep their defaults.
	/// </summary>
	public ResourceDLErrorInfo(BIJDLData a_data, ResourceDLErrorInfo.ERROR_CODE a_code, string a_title, string a_message) {
		this.ErrorCode = a_code;
		this.SetMessage(a_title, a_message);
		if (a_data != null) {
			this.URL = a_data.URL;
			this.SerialNo = a_data.SerialNo;
			this.CRC = a_data.CRC;
			this.SceneNameRaw = a_data.SceneNamesRaw;
			this.NeedUnzip = a_data.NeedUnZip;
			this.Query = a_data.Query;
		}
	}
	
	/// <summary>
	/// The chained constructor first fills default texts from empty strings. SetMessage then runs
	/// again with a_title and either the exception message or, when
	/// GameMain.USE_RESOURCEDL_ERROR_DETAIL is off, an empty string that falls back to the
	/// localized default.
	/// </summary>
	public ResourceDLErrorInfo(BIJDLData a_data, ResourceDLErrorInfo.ERROR_CODE a_code, string a_title, Exception a_e) : this(a_data, a_code, string.Empty, string.Empty) {
		this.SetMessage(a_title, (!GameMain.USE_RESOURCEDL_ERROR_DETAIL) ? string.Empty : a_e.Message);
	}
	
	public string GetMessage() {
		return this.ErrorMessage;
	}
	
	/// <summary>
	/// True for codes 5000 through 5999 inclusive, the ASSET_LOAD block.
	/// </summary>
	public bool IsAssetLoadError() {
		bool result = false;
		if (this.ErrorCode >= ResourceDLErrorInfo.ERROR_CODE.ASSET_LOAD && this.ErrorCode <= ResourceDLErrorInfo.ERROR_CODE.ASSET_LOAD_ERROR_MAX) {
			result = true;
		}
		return result;
	}
	
	/// <summary>
	/// Allows retry for every code except NO_ERROR and the four codes 6001 to 6004; OTHER itself
	/// (6000) and all other blocks return true.
	/// </summary>
	public bool IsRetry() {
		bool result = true;
		switch (this.ErrorCode) {
		case ResourceDLErrorInfo.ERROR_CODE.NO_DLLIST:
		case ResourceDLErrorInfo.ERROR_CODE.NO_DLMANAGER:
		case ResourceDLErrorInfo.ERROR_CODE.NO_COMPLETE_DL:
		case ResourceDLErrorInfo.ERROR_CODE.NO_SERVERDLLIST:
		case ResourceDLErrorInfo.ERROR_CODE.NO_ERROR:
			result = false;
			break;
		}
		return result;
	}
	
	/// <summary>
	/// Only empty strings are replaced, so a null title or message stays null. Ranges are
	/// half-open: 1000-1999 connection, 2000-2999 server access, 3000-3999 memory access, 4000-4999
	/// out of memory, 5000-5999 data load, 6000-6999 other. Example: CONNECTION_TIMEOUT is 1001, so
	/// the connection message is formatted with 1001. NO_ERROR and MAX_ERROR_CODE keep the texts
	/// they were given.
	/// </summary>
	public void SetMessage(string a_title, string a_message) {
		this.ErrorTitle = a_title;
		this.ErrorMessage = a_message;
		if (this.ErrorCode >= ResourceDLErrorInfo.ERROR_CODE.CONNECTION && this.ErrorCode < ResourceDLErrorInfo.ERROR_CODE.SERVER_ACCESS) {
			if (this.ErrorTitle == string.Empty) {
				this.ErrorTitle = Localization.Get("ResourceDL_ErrorConnect_Title");
			}
			if (this.ErrorMessage == string.Empty) {
				this.ErrorMessage = string.Format(Localization.Get("ResourceDL_ErrorConnect"), (int)this.ErrorCode);
			}
		}
		else if (this.ErrorCode >= ResourceDLErrorInfo.ERROR_CODE.SERVER_ACCESS && this.ErrorCode < ResourceDLErrorInfo.ERROR_CODE.MEMORY_ACCESS) {
			if (this.ErrorTitle == string.Empty) {
				this.ErrorTitle = Localization.Get("ResourceDL_ErrorServerAccess_Title");
			}
			if (this.ErrorMessage == string.Empty) {
				this.ErrorMessage = string.Format(Localization.Get("ResourceDL_ErrorServerAccess"), (int)this.ErrorCode);
			}
		}
		else if (this.ErrorCode >= ResourceDLErrorInfo.ERROR_CODE.MEMORY_ACCESS && this.ErrorCode < ResourceDLErrorInfo.ERROR_CODE.OUT_OF_MEMORY) {
			if (this.ErrorTitle == string.Empty) {
				this.ErrorTitle = Localization.Get("ResourceDL_ErrorMemoryAccess_Title");
			}
			if (this.ErrorMessage == string.Empty) {
				this.ErrorMessage = string.Format(Localization.Get("ResourceDL_ErrorMemoryAccess"), (int)this.ErrorCode);
			}
		}
		else if (this.ErrorCode >= ResourceDLErrorInfo.ERROR_CODE.OUT_OF_MEMORY && this.ErrorCode < ResourceDLErrorInfo.ERROR_CODE.ASSET_LOAD) {
			if (this.ErrorTitle == string.Empty) {
				this.ErrorTitle = Localization.Get("ResourceDL_ErrorOutOfMemory_Title");
			}
			if (this.ErrorMessage == string.Empty) {
				this.ErrorMessage = string.Format(Localization.Get("ResourceDL_ErrorOutOfMemory"), (int)this.ErrorCode);
			}
		}
		else if (this.ErrorCode >= ResourceDLErrorInfo.ERROR_CODE.ASSET_LOAD && this.ErrorCode < ResourceDLErrorInfo.ERROR_CODE.OTHER) {
			if (this.ErrorTitle == string.Empty) {
				this.ErrorTitle = Localization.Get("ResourceDL_ErrorDataLoad_Title");
			}
			if (this.ErrorMessage == string.Empty) {
				this.ErrorMessage = string.Format(Localization.Get("ResourceDL_ErrorDataLoad"), (int)this.ErrorCode);
			}
		}
		else if (this.ErrorCode >= ResourceDLErrorInfo.ERROR_CODE.OTHER && this.ErrorCode < ResourceDLErrorInfo.ERROR_CODE.MAX_ERROR_CODE) {
			if (this.ErrorTitle == string.Empty) {
				this.ErrorTitle = Localization.Get("ResourceDL_ErrorOther_Title");
			}
			if (this.ErrorMessage == string.Empty) {
				this.ErrorMessage = string.Format(Localization.Get("ResourceDL_ErrorOther"), (int)this.ErrorCode);
			}
		}
	}
	
	public void CopyTo(ResourceDLErrorInfo _obj) {
		if (_obj == null) {
			return;
		}
		// Copies public properties and public fields, matched by name, through reflection.
		Type type = typeof(ResourceDLErrorInfo);
		// Source members come from this object's runtime type, but targets are looked up on
		// ResourceDLErrorInfo, so members declared only in a subclass are skipped.
		Type type2 = base.GetType();
		PropertyInfo[] properties = type2.GetProperties();
		PropertyInfo[] array = properties;
		for (int i = 0; i < array.Length; i++) {
			PropertyInfo propertyInfo = array[i];
			PropertyInfo property = type.GetProperty(propertyInfo.Name);
			if (property == null) {
				continue;
			}
			property.SetValue(_obj, propertyInfo.GetValue(this, null), null);
		}
		FieldInfo[] fields = type2.GetFields();
		for (int i = 0; i < fields.Length; i++) {
			FieldInfo fieldInfo = fields[i];
			FieldInfo field = type.GetField(fieldInfo.Name);
			if (field == null) {
				continue;
			}
			field.SetValue(_obj, fieldInfo.GetValue(this));
		}
	}
	
	/// <summary>
	/// Codes fall into blocks of 1000, with an *_ERROR_MAX value at the end of each block. Asset
	/// load codes use blocks of 100 per asset kind, with _WWW, _BUNDLE_NULL and _NO_OBJECT at +1,
	/// +2 and +3 (for example 5101 to 5103 for images).
	/// </summary>
	public enum ERROR_CODE {
		
		NO_ERROR,
		
		CONNECTION = 1000,
		
		CONNECTION_TIMEOUT,
		
		CONNECTION_CANCELED,
		
		CONNECTION_ERROR_MAX = 1999,
		
		SERVER_ACCESS = 2000,
		
		SERVER_ACCESS_ERROR_MAX = 2999,
		
		MEMORY_ACCESS = 3000,
		
		MEMORY_ACCESS_ERROR_MAX = 3999,
		
		OUT_OF_MEMORY = 4000,
		
		OUT_OF_MEMORY_ERROR_MAX = 4999,
		
		ASSET_LOAD = 5000,
		
		ASSET_LOAD_IMAGE = 5100,
		
		ASSET_LOAD_IMAGE_WWW,
		
		ASSET_LOAD_IMAGE_BUNDLE_NULL,
		
		ASSET_LOAD_IMAGE_NO_OBJECT,
		
		ASSET_LOAD_ANIMATION = 5200,
		
		ASSET_LOAD_ANIMATION_WWW,
		
		ASSET_LOAD_ANIMATION_BUNDLE_NULL,
		
		ASSET_LOAD_ANIMATION_NO_OBJECT,
		
		ASSET_LOAD_ANIMATION_COMPANION = 5300,
		
		ASSET_LOAD_ANIMATION_COMPANION_WWW,
		
		ASSET_LOAD_ANIMATION_COMPANION_BUNDLE_NULL,
		
		ASSET_LOAD_ANIMATION_COMPANION_NO_OBJECT,
		
		ASSET_LOAD_SOUND = 5400,
		
		ASSET_LOAD_SOUND_WWW,
		
		ASSET_LOAD_SOUND_BUNDLE_NULL,
		
		ASSET_LOAD_SOUND_NO_OBJECT,
		
		ASSET_LOAD_DATA = 5500,
		
		ASSET_LOAD_DATA_WWW,
		
		ASSET_LOAD_DATA_BUNDLE_NULL,
		
		ASSET_LOAD_DATA_NO_OBJECT,
		
		ASSET_LOAD_DATA_COMPANION = 5600,
		
		ASSET_LOAD_DATA_COMPANION_WWW,
		
		ASSET_LOAD_DATA_COMPANION_BUNDLE_NULL,
		
		ASSET_LOAD_DATA_COMPANION_NO_OBJECT,
		
		ASSET_LOAD_TO_DEFAULT = 5700,
		
		ASSET_LOAD_ERROR_MAX = 5999,
		
		OTHER = 6000,
		
		NO_DLLIST,
		
		NO_DLMANAGER,
		
		NO_COMPLETE_DL,
		
		NO_SERVERDLLIST,
		
		OTHER_ERROR_MAX = 6999,
		
		MAX_ERROR_CODE = 7000
	}
}

/// <summary>
/// Detects when the player passes a friend, either on one stage's score table or in the friend star
/// or level rankings. Init stores a baseline, and each Check method compares the current position
/// with it and returns true at most once until Init runs again.
/// </summary>
public class SDFriendRanking {
	
	private GameMain _gameMain;
	
	private int mLastCheckRankingStageNo;
	
	/// <summary>
	/// Snapshot of the stage table taken in Init; it is set to null after a successful score check,
	/// so later calls return false.
	/// </summary>
	private List<StageRankingData> mLastCheckRankingStageData;
	
	private bool mLastCheckRankUpStageScore;
	
	private bool mLastCheckRankUpFriendsStar;
	
	private bool mLastCheckRankUpFriendsLevel;
	
	/// <summary>
	/// Player positions from Init's sorts, where -1 means not found; Init leaves them unchanged
	/// when there are no friends.
	/// </summary>
	private int mLastCheckPlayerLevelRankNo = -1;
	
	private int mLastCheckPlayerStarRankNo = -1;
	
	public SDFriendRanking(GameMain gameMain) {
		this._gameMain = gameMain;
	}
	
	/// <summary>
	/// Stores Clone() results rather than the caller's entries, and never reassigns rankingData
	/// despite the ref. Also resets the three one-shot flags.
	/// </summary>
	public void Init(int stageNo, ref List<StageRankingData> rankingData, Player pPlayer) {
		this.mLastCheckRankingStageNo = stageNo;
		this.mLastCheckRankingStageData = new List<StageRankingData>();
		if (rankingData != null && rankingData.Count > 0) {
			foreach (StageRankingData current in rankingData) {
				this.mLastCheckRankingStageData.Add(current.Clone());
			}
		}
		this.mLastCheckRankUpStageScore = false;
		this.mLastCheckRankUpFriendsStar = false;
		this.mLastCheckRankUpFriendsLevel = false;
		List<FriendRankingItem> list = new List<FriendRankingItem>();
		if (this._gameMain.mOptions != null && this._gameMain.mOptions.Friends != null && this._gameMain.mOptions.Friends.Count > 0) {
			foreach (KeyValuePair<string, MyFriend> current2 in this._gameMain.mOptions.Friends) {
				list.Add(new FriendRankingItem(current2.Value));
			}
			// An item built with no arguments is appended before sorting. The player's position is
			// then found by matching mPlayer.UUID, as a 0-based index in sort order.
			list.Add(new FriendRankingItem());
			list.Sort(FriendRankingList.LevelSort);
			for (int i = 0; i < list.Count; i++) {
				if (list[i].UUID == this._gameMain.mPlayer.UUID) {
					this.mLastCheckPlayerLevelRankNo = i;
					break;
				}
			}
			list.Sort(FriendRankingList.StarSort);
			for (int j = 0; j < list.Count; j++) {
				if (list[j].UUID == this._gameMain.mPlayer.UUID) {
					this.mLastCheckPlayerStarRankNo = j;
					break;
				}
			}
		}
	}
	
	public static bool IsRankingEnabled {
		
		get {
			GameMain instance = SingletonMonoBehaviour<GameMain>.Instance;
			return instance.mNetworkProfile != null && instance.mNetworkProfile.ranking_flag == 1;
		}
	}
	
	/// <summary>
	/// Indices are positions in the Init snapshot. The loop runs from the end toward 0, so
	/// newPlayerRank ends as the lowest index whose clrscore is below score. Example: scores 900,
	/// 700 and 500 with the player at index 2 and score 800 give newPlayerRank 1, oldPlayerRank 2
	/// and the 700 entry. The result is true only if that entry belongs to a friend other than the
	/// player.
	/// </summary>
	public bool CheckRankUpStageScore(int stageNo, int score, out StageRankingData rankingData, out int newPlayerRank, out int oldPlayerRank) {
		rankingData = null;
		newPlayerRank = -1;
		oldPlayerRank = -1;
		if (!SDFriendRanking.IsRankingEnabled) {
			return false;
		}
		BIJSNS sns = SocialManager.Instance[SNS.Facebook];
		if (!GameMain.IsSNSLogined(sns)) {
			return false;
		}
		if (this.mLastCheckRankUpStageScore) {
			return false;
		}
		if (stageNo != this.mLastCheckRankingStageNo) {
			return false;
		}
		if (this.mLastCheckRankingStageData == null || this.mLastCheckRankingStageData.Count < 1) {
			return false;
		}
		for (int i = this.mLastCheckRankingStageData.Count - 1; i >= 0; i--) {
			StageRankingData stageRankingData = this.mLastCheckRankingStageData[i];
			if (score > stageRankingData.clrscore) {
				newPlayerRank = i;
				rankingData = stageRankingData;
			}
			if (stageRankingData.uuid == this._gameMain.mPlayer.UUID) {
				oldPlayerRank = i;
			}
		}
		if (rankingData == null) {
			return false;
		}
		if (rankingData.uuid == this._gameMain.mPlayer.UUID) {
			return false;
		}
		MyFriend myFriend = null;
		if (!this._gameMain.mOptions.Friends.TryGetValue(rankingData.uuid, out myFriend) || myFriend == null) {
			return false;
		}
		// If newPlayerRank equals oldPlayerRank, the chosen entry is the player's own and was
		// already rejected. Passing this check therefore means a strictly lower index, or a player
		// missing from the snapshot.
		if (newPlayerRank == -1 || (oldPlayerRank != -1 && newPlayerRank > oldPlayerRank)) {
			return false;
		}
		this.mLastCheckRankUpStageScore = true;
		this.mLastCheckRankingStageData = null;
		return true;
	}
	
	/// <summary>
	/// Rebuilds the friend list, sorts it with StarSort and compares the player's index with the
	/// one stored by Init. rankingData is the entry just after the player, so a player in last
	/// place gets none. Example: old index 3 and new index 1 return true with list[2].Info; an
	/// equal or larger index returns false.
	/// </summary>
	public bool CheckRankUpFriendsStar(int stageNo, out MyFriend rankingData, out int newPlayerRank, out int oldPlayerRank) {
		rankingData = null;
		newPlayerRank = -1;
		oldPlayerRank = -1;
		if (!SDFriendRanking.IsRankingEnabled) {
			return false;
		}
		BIJSNS sns = SocialManager.Instance[SNS.Facebook];
		if (!GameMain.IsSNSLogined(sns)) {
			return false;
		}
		if (this.mLastCheckRankUpFriendsStar) {
			return false;
		}
		List<FriendRankingItem> list = new List<FriendRankingItem>();
		if (this._gameMain.mOptions != null && this._gameMain.mOptions.Friends != null && this._gameMain.mOptions.Friends.Count > 0) {
			foreach (KeyValuePair<string, MyFriend> current in this._gameMain.mOptions.Friends) {
				list.Add(new FriendRankingItem(current.Value));
			}
		}
		else {
			return false;
		}
		list.Add(new FriendRankingItem());
		list.Sort(FriendRankingList.StarSort);
		oldPlayerRank = this.mLastCheckPlayerStarRankNo;
		for (int i = 0; i < list.Count; i++) {
			FriendRankingItem friendRankingItem = list[i];
			if (friendRankingItem.UUID == this._gameMain.mPlayer.UUID) {
				newPlayerRank = i;
				break;
			}
		}
		if (0 <= newPlayerRank && newPlayerRank < list.Count - 1) {
			rankingData = list[newPlayerRank + 1].Info;
		}
		if (rankingData == null) {
			return false;
		}
		if (newPlayerRank == -1 || oldPlayerRank == -1 || newPlayerRank >= oldPlayerRank) {
			return false;
		}
		this.mLastCheckRankUpFriendsStar = true;
		list.Clear();
		list = null;
		return true;
	}
	
	/// <summary>
	/// Same check as CheckRankUpFriendsStar, using LevelSort and the level position stored by Init.
	/// </summary>
	public bool CheckRankUpFriendsLevel(int stageNo, out MyFriend rankingData, out int newPlayerRank, out int oldPlayerRank) {
		rankingData = null;
		newPlayerRank = -1;
		oldPlayerRank = -1;
		if (!SDFriendRanking.IsRankingEnabled) {
			return false;
		}
		BIJSNS sns = SocialManager.Instance[SNS.Facebook];
		if (!GameMain.IsSNSLogined(sns)) {
			return false;
		}
		if (this.mLastCheckRankUpFriendsLevel) {
			return false;
		}
		List<FriendRankingItem> list = new List<FriendRankingItem>();
		if (this._gameMain.mOptions != null && this._gameMain.mOptions.Friends != null && this._gameMain.mOptions.Friends.Count > 0) {
			foreach (KeyValuePair<string, MyFriend> current in this._gameMain.mOptions.Friends) {
				list.Add(new FriendRankingItem(current.Value));
			}
		}
		else {
			return false;
		}
		list.Add(new FriendRankingItem());
		list.Sort(FriendRankingList.LevelSort);
		oldPlayerRank = this.mLastCheckPlayerLevelRankNo;
		for (int i = 0; i < list.Count; i++) {
			FriendRankingItem friendRankingItem = list[i];
			if (friendRankingItem.UUID == this._gameMain.mPlayer.UUID) {
				newPlayerRank = i;
				break;
			}
		}
		if (0 <= newPlayerRank && newPlayerRank < list.Count - 1) {
			rankingData = list[newPlayerRank + 1].Info;
		}
		if (rankingData == null) {
			return false;
		}
		if (newPlayerRank == -1 || oldPlayerRank == -1 || newPlayerRank >= oldPlayerRank) {
			return false;
		}
		this.mLastCheckRankUpFriendsLevel = true;
		list.Clear();
		list = null;
		return true;
	}
}
