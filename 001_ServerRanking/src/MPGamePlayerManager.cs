/*
 * Builds and holds the per-match player list, up to four entries, from NetworkManager's player
 * info, and ranks players by score on request. A single persistent instance is reached through the
 * static field. MakeMPGamePlayerInfoArray must run first: it fills both the index array and the
 * HiveID dictionary with the same objects and sets mPlayerNum. The rank methods then walk only
 * those slots and write score and rank back into the shared objects. MPGamePlayerInfo copies one
 * player's fields and formats a color-tagged nickname.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MPGamePlayerManager : MonoBehaviour
{
	/// <summary>
	/// Receives a player's array index (0 up to mPlayerNum-1) and returns that player's score for
	/// ranking.
	/// </summary>
	public delegate int GetMPGMIScore(int index);

	public static MPGamePlayerManager instance = null;


	public MPGamePlayerInfo[] mpGMPMArray = new MPGamePlayerInfo[4];	///< プレイヤー情報
	/// <summary>
	/// Keyed by HiveID and holding the same objects as mpGMPMArray, so a change made through one
	/// lookup shows through the other.
	/// </summary>
	private Dictionary<string, MPGamePlayerInfo> mpGMPMDict = new Dictionary<string, MPGamePlayerInfo>();
	/// <summary>
	/// Number of filled array slots; the ranking loops stop here, not at the array length.
	/// </summary>
	public int mPlayerNum = 0;

	private MPGamePlayerInfo mMyMPGamePlayerInfo;

	/// <summary>
	/// Returns the existing instance if there is one; otherwise it creates a GameObject, and Awake
	/// (run during AddComponent) also registers it.
	/// </summary>
	public static MPGamePlayerManager Make()
	{
		if (instance == null) {
			var go = new GameObject("MPGamePlayerManager");

			var instance = go.AddComponent<MPGamePlayerManager>();

			MPGamePlayerManager.instance = instance;
		}
		return instance;
	}

	/// <summary>
	/// Destroys the object and clears the static field, so the next Make builds a fresh manager.
	/// </summary>
	public void SelfKill()
	{
		JALTAROLog.W("MPGamePlayerManager SelfKill");
		if (MPGamePlayerManager.instance != null) {
	        Destroy(gameObject);
			MPGamePlayerManager.instance = null;
		}
	}

	void Awake()
	{
		mpGMPMDict.Clear();

		MPGamePlayerManager.instance = this;

		// Keeps the manager alive across scene loads so player data outlasts the scene change.
		DontDestroyOnLoad(this.gameObject);
	}

	void OnDestroy()
	{
		JALTAROLog.W("MPGamePlayerManager OnDestroy");
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

	public MPGamePlayerInfo GetMPGamePlayerInfo(int _plidx)
	{
		return(mpGMPMArray[_plidx]);
	}

	/// <summary>
	/// Returns null when no player has that HiveID.
	/// </summary>
	public MPGamePlayerInfo GetMPGamePlayerInfo(string _hiveid)
	{
		MPGamePlayerInfo mpinfo = null;

		MPGamePlayerManager.instance.mpGMPMDict.TryGetValue(_hiveid, out mpinfo);

		return(mpinfo);
	}

	public MPGamePlayerInfo MyMPGamePlayerInfo
	{
		// Skips null slots and does not stop at the first match, so the last local entry wins; if
		// none is found the cache stays null and every call scans again.
		get {
			// 初回だけ探す
			// 自分を探してとっておく
			if (this.mMyMPGamePlayerInfo == null) {
				foreach (MPGamePlayerInfo mpgmpi in this.mpGMPMArray) {
					if (mpgmpi != null) {
						if (mpgmpi.isLocal == true) {
							this.mMyMPGamePlayerInfo = mpgmpi;
						}
					}
				}
			}

			return(this.mMyMPGamePlayerInfo);
		}
	}

	public int MyPlayerIndex
	{
		get {
			if (this.MyMPGamePlayerInfo != null) {
				return MyMPGamePlayerInfo.playerIndex;
			}
			else {
				// -1 means no local player was found.
				return -1;
			}
		}
	}



	// NetworkManagerのMultiPlayerInfo[]情報から
	// GameMainのMPGamePlayerManagerを作る
	// この情報は、マッチング時のスコア集計のために他の人のスコアが必要になるので常時保存
	public void MakeMPGamePlayerInfoArray()
	{
		JALTAROLog.W("MakeMPGamePlayerInfoArray 0");
		// Replaces the array rather than clearing it, and resets the cached local player so it is
		// looked up again in the new array.
		this.mpGMPMArray = new MPGamePlayerInfo[4];
		this.mMyMPGamePlayerInfo = null;
		this.mpGMPMDict.Clear();
		this.mPlayerNum = 0;

		this.mPlayerNum = 0;
		// Entries are numbered in enumeration order, so each playerIndex equals its array slot.
		foreach (MultiPlayerInfo mpi in NetworkManager.instance.mpInfoArray) {
			MPGamePlayerInfo mpgmpi = new MPGamePlayerInfo(this.mPlayerNum, mpi);
			this.mpGMPMArray[this.mPlayerNum] = mpgmpi;
			// A repeated HiveID overwrites the dictionary entry, while the array keeps both
			// objects.
			this.mpGMPMDict[mpi.HiveID] = mpgmpi;
			++this.mPlayerNum;
		}
		JALTAROLog.W("MakeMPGamePlayerInfoArray 1 this.mPlayerNum = " + this.mPlayerNum);
	}

	public List<MPGamePlayerInfo> GetMPGMISortedRank(GetMPGMIScore _handler)
	{
		List<MPGamePlayerInfo> mpgmilist = new List<MPGamePlayerInfo>();
		for (int ii=0; ii<this.mPlayerNum; ++ii) {
			// A null handler gives every player score 0, which overwrites the copied score.
			this.GetMPGamePlayerInfo(ii).score = (_handler == null) ? 0 : (_handler(ii));
			mpgmilist.Add(this.GetMPGamePlayerInfo(ii));
		}

		// Sorts highest score first; players with equal scores may end up in any order.
		mpgmilist.Sort(CompareByScore);

		return(mpgmilist);
	}
	static private int CompareByScore(MPGamePlayerInfo a, MPGamePlayerInfo b)
	{
		// Returns a positive value when b outscores a, so b comes first.
		return(b.score - a.score);
	}

	public List<MPGamePlayerInfo> GetSortedRankPlayers(GetMPGMIScore _handler)
	{
		List<MPGamePlayerInfo> mpgmilist = this.GetMPGMISortedRank(_handler);

		int iRanking = -1;
		int preScore = -1;
		// Dense, zero-based ranks: scores 50, 50, 30 give ranks 0, 0, 1.
		for (int i = 0, Max = mpgmilist.Count; i < Max; ++i) {
			if (preScore != mpgmilist[i].score) {
				++iRanking;
			}
			mpgmilist[i].rank = iRanking;
			preScore = mpgmilist[i].score;
		}

		return(mpgmilist);
	}
}





// プレイヤー情報クラス
// MultiPlayerInfo[]対応で使ってる情報を少なめに
public class MPGamePlayerInfo
{
	public bool isLocal;                        ///< 個々のプレイヤー情報がローカルから見たPlayerDataであるか
	public int playerIndex;                        ///< MPGMP的プレイヤーインデックス
	public string HiveID                                = string.Empty;
	public string NickName                                = string.Empty;
	public int		level				= 1;
	public int		characterIndex;
	public int		woodstockIndex;
	public int score;
	public int rank;
	public int match_rank;
	public int ranking_rank;
	public bool dummyPlayer = false; //ダミーフラグ


	public MPGamePlayerInfo(int _playerIndex, MultiPlayerInfo _mpi)
	{
		this.playerIndex = _playerIndex;
		this.HiveID = _mpi.HiveID;
		this.NickName = _mpi.NickName;
		this.level = _mpi.level;
		this.characterIndex = _mpi.characterIndex;
		this.woodstockIndex = _mpi.woodstockIndex;
		this.score = _mpi.score;
		this.rank = _mpi.rank;
		this.match_rank = _mpi.match_rank;
		this.ranking_rank = _mpi.ranking_rank;

		// Marks the entry local when its HiveID matches the current GameMain player's HiveId.
		if (_mpi.HiveID == SingletonMonoBehaviour<GameMain>.Instance.mPlayer.HiveId){
			isLocal = true;
		}
	}

	// トークに出す時にプレイヤー色つけるためにはプレイヤー番号が必要なのでここで作っておくかなって
	public string GetColorNickName(Color _nowcolor)
	{
		// Scales channels by 256 and caps at 255: r = 1.0 gives 256, capped to FF; r = 0.5 gives
		// 128, or 80.
		int ri = Math.Min((int)(_nowcolor.r * 256.0f), 255);
		int gi = Math.Min((int)(_nowcolor.g * 256.0f), 255);
		int bi = Math.Min((int)(_nowcolor.b * 256.0f), 255);

		// Builds a "[RRGGBB]" tag in the caller's current color, placed after the name to switch
		// back to that color.
		string wColorCode = string.Format("[{0:X2}{1:X2}{2:X2}]", ri, gi, bi);

		// Indexes 0–3 wrap the name in that player's Def message color; any other index returns
		// the bare name.
		switch(this.playerIndex) {
		case 0:
			string rC1 = string.Format("[{0:X2}{1:X2}{2:X2}]", Math.Min((int)(Def.MP_MESSAGE_COLOR_P1.r * 256.0f), 255), Math.Min((int)(Def.MP_MESSAGE_COLOR_P1.g * 256.0f), 255), Math.Min((int)(Def.MP_MESSAGE_COLOR_P1.b * 256.0f), 255));
			return(rC1 + this.NickName + wColorCode);
		case 1:
			string rC2 = string.Format("[{0:X2}{1:X2}{2:X2}]", Math.Min((int)(Def.MP_MESSAGE_COLOR_P2.r * 256.0f), 255), Math.Min((int)(Def.MP_MESSAGE_COLOR_P2.g * 256.0f), 255), Math.Min((int)(Def.MP_MESSAGE_COLOR_P2.b * 256.0f), 255));
			return(rC2 + this.NickName + wColorCode);
		case 2:
			string rC3 = string.Format("[{0:X2}{1:X2}{2:X2}]", Math.Min((int)(Def.MP_MESSAGE_COLOR_P3.r * 256.0f), 255), Math.Min((int)(Def.MP_MESSAGE_COLOR_P3.g * 256.0f), 255), Math.Min((int)(Def.MP_MESSAGE_COLOR_P3.b * 256.0f), 255));
			return(rC3 + this.NickName + wColorCode);
		case 3:
			string rC4 = string.Format("[{0:X2}{1:X2}{2:X2}]", Math.Min((int)(Def.MP_MESSAGE_COLOR_P4.r * 256.0f), 255), Math.Min((int)(Def.MP_MESSAGE_COLOR_P4.g * 256.0f), 255), Math.Min((int)(Def.MP_MESSAGE_COLOR_P4.b * 256.0f), 255));
			return(rC4 + this.NickName + wColorCode);
		default:
			return(this.NickName);
		}

	}
}
