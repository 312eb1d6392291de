/*
 * Holds a parsed download file list, with its data version, base URLs and entries, and decides
 * which entries need downloading. ParseMusicDLJSON fills an instance from JSON and returns null
 * unless the list is non-empty. MarkNeedUpdate compares the local and server lists by Name and
 * sets updateRequest on the list it returns. NeedDLInfo and NeedDLInfoCommonPatner then collect
 * entries based on those flags and on NeedDL.
 */
using System;
using System.Collections.Generic;
using System.Linq;


public class MusicDownloadInfo
{
	public int DataVersion{ get; set; }
	public string BaseURL_Android{ get; set; }
	public string BaseURL_IOS{ get; set; }
	public List<MusicDLInfo> DLList{ get; set; }

	public string BaseURL {
		get {
			return BaseURL_Android;
		}
	}
	
	
	/// <summary>
	/// The serializer fills temp in place. The result is null whenever DLList is missing or empty.
	/// </summary>
	public static MusicDownloadInfo ParseMusicDLJSON(string _jsontxt) {
		MusicDownloadInfo temp = new MusicDownloadInfo ();
		var serializer = new MiniJSONSerializer ();
		serializer.Populate<MusicDownloadInfo> (ref temp, _jsontxt);
		if (temp != null && temp.IsCorrect) {
			JALTAROLog.I("DLfilelist parse OK");
			return temp;
		}
		JALTAROLog.I("DLfilelist parse error");
		return null; //ゲームを終了させるならここでエラー
	}
	
	public bool IsCorrect{
		get {			
			return DLList != null && DLList.Count > 0;
		}
	}
	
	/// <summary>
	/// Clears updateRequest on both lists first so flags from an earlier call do not carry over.
	/// With both lists, it returns the server list and flags a server entry when a local entry with
	/// the same Name has a different SerialNo or needUpdate set. Entries missing locally stay
	/// unflagged. With no server list, it returns the local list flagged by needUpdate. With no
	/// local list, it returns null.
	/// </summary>
	public static MusicDownloadInfo MarkNeedUpdate(MusicDownloadInfo _local, MusicDownloadInfo _server){
		
		
		//UpdateRequestを初期化する
		if(_server != null) {
			foreach (MusicDLInfo serverpack in _server.DLList) {
				serverpack.updateRequest = false;
			}
		}
		if(_local != null) {
			foreach (MusicDLInfo managerpack in _local.DLList) {
				managerpack.updateRequest = false;
			}
		}
		
		MusicDownloadInfo retDLInfo = null;
		if(_server != null && _local != null){
			retDLInfo = _server;
			foreach (MusicDLInfo serverpack in retDLInfo.DLList) {
				foreach (MusicDLInfo managerpack in _local.DLList) {
					if (serverpack.Name == managerpack.Name) {
						if (serverpack.SerialNo != managerpack.SerialNo || managerpack.needUpdate) {	
							JALTAROLog.W("MarkNeedUpdate !!" + serverpack.Name);
							serverpack.updateRequest = true;
							break;
						}
					}
				}
			}
		}
		else if(_server == null && _local != null){
            JALTAROLog.W("MarkNeedUpdate server = null && local != null");

            retDLInfo = _local;
            foreach (MusicDLInfo localpack in _local.DLList)
            {
			if( localpack.needUpdate ) {

               JALTAROLog.W("MarkNeedUpdate !!" + localpack.Name);
               localpack.updateRequest = true;
             }
            }

		}
		
		else {
			//returnがnullになる
			JALTAROLog.E("local DLList is NULL!!!!!!!!!!!!!!!!!!!!!!!!!!");
			retDLInfo = null;
		}
		return retDLInfo;
	}

	/// <summary>
	/// Builds an ordered union: first the entries whose Name, without extension, is in needFiles,
	/// then those with NeedDL == 1, then those with updateRequest set. Contains compares
	/// references, so an entry matched by several rules is added only once.
	/// </summary>
	public List<MusicDLInfo> NeedDLInfo(HashSet<String> needFiles ){
	
		List<MusicDLInfo> list = DLList.Where(t=> needFiles.Contains( Util.GetFilePathWithoutExtension(t.Name) ) ).ToList();
		List<MusicDLInfo> retNeedDLList = new List<MusicDLInfo>();

		foreach (MusicDLInfo item in list) {
			retNeedDLList.Add(item);
		}

		list = DLList.Where(t=>t.NeedDL == 1).ToList();		
		foreach (MusicDLInfo item in list) {
			if(!retNeedDLList.Contains(item)) { //リストに無ければ追加
				retNeedDLList.Add(item);
			}
		}
		
		list = DLList.Where(t=>t.updateRequest).ToList();		
		foreach (MusicDLInfo item in list) {
			if(!retNeedDLList.Contains(item)) { //リストに無ければ追加
				retNeedDLList.Add(item);
			}
		}

		return retNeedDLList;		
	}
/// <summary>
/// Collects the same NeedDL and updateRequest entries without the needFiles step, then keeps only
/// entries whose Name starts with "Companion/".
/// </summary>
public List<MusicDLInfo> NeedDLInfoCommonPatner(){
		
		List<MusicDLInfo> retNeedDLList = new List<MusicDLInfo>();
		List<MusicDLInfo> list;
		
		list = DLList.Where(t=>t.NeedDL == 1).ToList();		
		foreach (MusicDLInfo item in list) {
			if(!retNeedDLList.Contains(item)) { //リストに無ければ追加
				retNeedDLList.Add(item);
		 	}
		}		
		
		list = DLList.Where(t=>t.updateRequest).ToList();		
		foreach (MusicDLInfo item in list) {
			if(!retNeedDLList.Contains(item)) { //リストに無ければ追加
				retNeedDLList.Add(item);
		 	}
		}
		return retNeedDLList.Where(t=>t.Name.IndexOf("Companion/") == 0).ToList();
	}
}
