/*
 * Fetches data files from the CDN and hands the bytes, or null on failure, to a callback, with
 * coroutine wrappers that wait for it. DownloadDat serves a locally cached file when its timestamp
 * and path checks allow, skips message cards once GameMain holds their URL data, and otherwise
 * sends one HTTP GET. A successful download records a time and a path for its type and writes the
 * file to local storage, except for message cards. Only one request is kept at a time, because
 * each download first disposes the previous one.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// CDNからのデータダウンロードユーティリティ.
/// 
/// シーズンイベント・トライアル・メダルストアのパラメータ取得に利用します.
/// 
/// Abort() で何時でも通信をキャンセルさせることができます.
/// 
/// また、メッセージカード以外のデータは端末に保存され、
/// ３０分以内のロードではダウンロードを省略して保存された情報の再利用を行います。
/// </summary>
public class CDNDataDownloader
{
	public enum DataType
	{
		SeasonEvent,
		TrialEvent,
		MedalStore,
		DLFile,
		MessageCard
	}
    
	//
	// 変数
	//

	private HttpAsync httpAsync;

	//ローカルストレージキャッシュ更新間隔（分）
	private const int CACHE_UPDATE_DURATION = 30;
	
	//ローカルストレージキャッシュ最終更新時刻
	private const int DataTypeNum = (int)DataType.MessageCard+1;
	/// <summary>
	/// The two arrays are indexed by DataType and sized from MessageCard, so a new enum value must
	/// come before MessageCard or this size must change.
	/// </summary>
	private readonly DateTime[] LastDownloadTimes = new DateTime[DataTypeNum];
	private readonly string[] LastDownloadPaths = new string[DataTypeNum];

	public CDNDataDownloader()
	{
		ResetLastCacheTimes();
	}

	public void Dispose()
	{
		if (httpAsync!=null) {
			httpAsync.Dispose ();
			httpAsync = null;
		}
	}

	private static bool IsSendable
	{
		get {
			// Returns false when sending is turned off, or when reachability is checked and the
			// network is unreachable.
			if (NetworkSettings.DISABLE_SERVER_SEND) {
				return false;
			}
			if (NetworkSettings.REACHABILITY_CHECK &&
			    InternetReachability.Status == NetworkReachability.NotReachable) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// ここから現在通信している通信先への接続を強制でキャンセルすることが出来ます.
	/// </summary>
	public void Abort ()
	{
		if (httpAsync != null) {
			httpAsync.Abort ();
		}
	}

	/// <summary>
	/// ダウンロードしてきたパラメータをコールバック.
	/// ダウンロードに失敗した場合は null が返ります.
	/// </summary>
	/// <param name="info">Info.</param>
	/// <param name="didEnd">Did end.</param>
	public IEnumerator DownloadParamData(DataType type, int id, Action<byte[]> didEnd)
	{
		// Without a callback the coroutine ends at once and nothing is fetched.
		if (null == didEnd) {
			yield break;
		}
		
		// If the callback runs at once, from the cache or an offline check, the loop never runs
		// and the coroutine ends in the same frame.
		bool wait = true;
		DownloadDat(type, paramDataBaseURL, GetDataPath(type,id), delegate(byte[] rawData) {
			didEnd(rawData);
			wait=false;
		});
		while (wait) {
			yield return null;
		}
	}
    
	public IEnumerator DownloadAssetData(DataType type, Action<byte[]> didEnd)
	{
		if (null == didEnd) {
			yield break;
		}
		
		bool wait = true;
		DownloadDat( type, SingletonMonoBehaviour<Network>.Instance.CDNServer_AssetBaseURL, GetDataPath(type), delegate(byte[] rawData) {
			didEnd(rawData);
			wait=false;
		});
		while (wait) {
			yield return null;
		}
	}

	private void DownloadDat(DataType type, string baseURL, string filePath, Action<byte[]> didEnd)
	{
		// Disposes any request still in progress before a new one starts.
		Dispose();
		
		//ダウンロードしなくてよければ
		if (type == DataType.MessageCard) {
			//アプリ起動中だけメモリにURLを持っておき、通信を行わない
			if (SingletonMonoBehaviour<GameMain>.Instance.HasMessageCardURLData ()) {
				didEnd(null);
				return;
			}
		}
		else if (false == IsNeedDownload(type) && (type == DataType.MedalStore || filePath == LastDownloadPaths[(int)type]) && LocalStorageCache.IsExist(filePath)) {
			byte[] cacheData = LocalStorageCache.ReadAllBytes(filePath);
			didEnd(cacheData);
			return;
		}
		
		//ネットワークが切れていたり、ログイン前だったり
		//送信できない場合は即終了
		if (!IsSendable) {
			didEnd(null);
			return;
		}
		
		httpAsync = Network.ConnectHttpGetForCDNAsync(
			Path.Combine(baseURL,filePath),
			Server.Timeout,
			async=>{
			if (null==async || async.Result != HttpAsync.RESULT.SUCCESS || async.ResponseData==null) {
				didEnd(null);
				return;
			}
			JALTAROLog.I(string.Format(
				"[CDNDataDownloader] Download : {0}, Response {1}[B]",
				filePath,
				async.ResponseData.Length));

			// Time and path are recorded only on success, so a failed request leaves the next call
			// free to retry.
			LastDownloadTimes[(int)type] = DateTime.Now;
			LastDownloadPaths[(int)type] = filePath;

			byte[] resultData = async.ResponseData;
			if (IsNeedCache(type)) {
				LocalStorageCache.Write(filePath, resultData);
			}
			didEnd(resultData);
		},
		true);
	}

	private bool IsNeedDownload(DataType type)
	{

		if (type == DataType.MedalStore) {
			return false;
		}

		// Before any download the time is the epoch, which always exceeds the window; after a
		// download, 30 elapsed minutes still use the cache and 31 download again.
		long minutes = DateTimeUtil.BetweenMinutes(LastDownloadTimes[(int)type], DateTime.Now);
		long needMinutes = CACHE_UPDATE_DURATION;
		
		JALTAROLog.I(string.Format( "[CDNDataDownloader] DownloadDat {0} : {1}/{2}", type,minutes,needMinutes ));
		return minutes > needMinutes;
	}

	// メッセージカードの場合はリモートの画像を、
	// ローカルストレージキャッシュに書き出さず、
	// メモリ上でしようする
	private bool IsNeedCache(DataType type) {
		if (type == DataType.MessageCard) {
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// 保存したステータスコードのクリーンアップ処理.
	/// </summary>
	public void ResetLastCacheTimes ()
	{
		for (int i=0;i<DataTypeNum;++i) {
			// Resets every type to the epoch, so each type's next request is treated as stale.
			LastDownloadTimes [i] = DateTimeUtil.UnitTimeEpoch;			
		}
	}

	public void ClearLocalStorageCache(DataType type, int id = -1 /* MedalStore用 */) {
		// Only the timestamp is reset, and MedalStore skips the time check.
		LastDownloadTimes [(int)type] = DateTimeUtil.UnitTimeEpoch;
	}

	//
	// Getter
	//
	
	private static string paramDataBaseURL{
		get{
			return SingletonMonoBehaviour<Network>.Instance.CDNServer_AssetBaseURL;
		}
	}

	private static string GetDataPath(DataType type, int id=-1)
	{
		switch (type) {
		case DataType.SeasonEvent		: return "origin/" + Def.URLVersion + "/" + string.Format("seasonEvents/ev_{0}.dat", id);
		case DataType.TrialEvent		: return "origin/" + Def.URLVersion + "/" + string.Format("trialEvents/trial_{0}.dat", id);
		case DataType.MedalStore		: return "origin/" + Def.URLVersion + "/" + string.Format("MedalStore/medalstore_{0}.dat", id);
		// DLFile uses the OS directory and resource version and ignores id; an unknown type gives
		// an empty path.
		case DataType.DLFile			: return Def.OSDirName + "/" + Def.ResourceDLSrvURLVersion +"/DLfilelist.dat";
		case DataType.MessageCard		: return "origin/" + Def.URLVersion + "/" + string.Format("MessageCard/MessageCard.json");
		default		: return string.Empty;
		}
	}
}
