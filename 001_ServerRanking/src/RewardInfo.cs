/*
 * Plain data records for event maps, stages, rewards and multiplayer settings, each deriving from
 * BaseEventData of its own type. MapInfo gathers LevelInfo and StarRewardInfo lists with a
 * LayoutInfo, and MPMapInfo gathers MPLevelInfo and MPMedalRewardInfo lists in the same way;
 * stages and rewards are tied together only by integer index fields such as RewardIndex and
 * AltRewardIndex. MPProfile carries multiplayer settings with built-in defaults and turns its
 * integer flags into boolean checks. RoadInfo, StageInfo and CharmInfo share the X and Y grid
 * position from BaseBrockInfo, and LayoutInfoSaveData holds a list of LayoutInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/**	報酬情報 */
public class RewardInfo : BaseEventData<RewardInfo>
{
	/** コンストラクタ */
	public RewardInfo() {
		// A fresh reward is valid but holds no item: every number is 0 and both messages are empty
		// strings rather than null, so string calls on them are fine without a null check. The Alt
		// fields mirror the primary ones as a second, separate reward description.
		this.KeyNum = 0;
		this.Valid = true;
		this.RewardID = 0;
		this.GiftSendType = 0;
		this.ItemType = 0;
		this.ItemId = 0;
		this.ItemNum = 0;
		this.Message = string.Empty;
		this.AltRewardID = 0;
		this.AltGiftSendType = 0;
		this.AltItemType = 0;
		this.AltItemId = 0;
		this.AltItemNum = 0;
		this.AltMessage = string.Empty;
	}
	public int KeyNum { get; set; }
	public bool Valid { get; set; }
	public int RewardID { get; set; }
	public int GiftSendType { get; set; }
	public int ItemType { get; set; }
	public int ItemId { get; set; }
	public int ItemNum { get; set; }
	public string Message { get; set; }
	public int AltRewardID { get; set; }
	public int AltGiftSendType { get; set; }
	public int AltItemType { get; set; }
	public int AltItemId { get; set; }
	public int AltItemNum { get; set; }
	public string AltMessage { get; set; }
}	//	end of class


/*
 *	クリア結果で使用する報酬情報
 * */
public class LineRewardInfo : BaseEventData<LineRewardInfo> {
	/// <summary>
	/// Both shorter constructors chain into the four-argument one, so the index, alternate index
	/// and medal count are 0 whenever they are not given.
	/// </summary>
	public LineRewardInfo() : this(0, 0, 0, 0) {}
	public LineRewardInfo(int lineNum, int RewardIndex) : this(lineNum, RewardIndex, 0, 0) {}
	public LineRewardInfo(int lineNum, int RewardIndex, int AltRewardIndex, int GainMedal) {
		this.lineNum = lineNum;
		this.RewardIndex = RewardIndex;
		this.AltRewardIndex = AltRewardIndex;
		this.GainMedal = GainMedal;
	}

	/** 完成ライン数 */
	public int lineNum { get; set; }
	/** 報酬番号 */
	public int RewardIndex { get; set; }
	/** 代替報酬番号 */
	public int AltRewardIndex { get; set; }
	/** メダル獲得数 */
	public int GainMedal { get; set; }
}

/*
 *	マルチ戦闘マネージャに渡す設定情報クラス
 * */
public class MPProfile : BaseEventData<MPProfile> {

	public MPProfile(){
		// With these defaults MATCHTYPE 0 makes IsMatchTypeIsAverageVictoryPoint true, isARC,
		// isARC_MATCH and isSTV set to 1 make their checks true, and isMNT 0 makes IsMaintenance
		// false.
		isGPS      = 0;
		MATCHTYPE  = 0;
		AVE_MATCHNUM = 10;
		MATCH_STRONG = 10;
		MATCH_WEAK = 10;
		MATCH_NOISE = 0;
		MATCH_STRONG_VP = 10000;

		/* GPS */
		Lng = 0f;
		Lat = 0.0f;
		Rad = 10f;

		/* ミッショントリガー用射程(共通) */
		MRC_GPS = 20;
		MRC_FB = 10;
		/* オートルームコネクト */
		isARC     = 1;
		ARC_Rad   = 10f;
		isARC_MATCH = 1;
		/* ストレートビクトリー */
		isSTV = 1;
		/* ---- ルール1~2用 ---- */
		WIN_MTX = new List<List<int>>() 
		{
			// WINレシートポイント
			new List<int>(){25,5,5,5},
			new List<int>(){25,5,5,5},
			new List<int>(){35,15,5,5},
			new List<int>(){50,30,15,5}
		};
		/* ---- ルール3用 ---- */
		HRT_MTX = new List<List<int>>()
		{
			// HEART報酬
			new List<int>(){0,0,0,0},
			new List<int>(){0,0,0,0},
			new List<int>(){0,0,0,0},
			new List<int>(){1,0,0,0}
		};
		/* ブースタ設定 */
		BOOST_S = new List<int>(){(int)Def.BOOSTER_KIND.FRIENDS_BOOSTER_PAYMENT ,(int)Def.BOOSTER_KIND.FRIENDS_BOOSTER_GIVE};

		/* メンテナンス */
		isMNT = 0;
		// The maintenance text and URL start as null, not empty, so code that shows them must
		// handle null.
		MNT_txt = null;
		MNT_url = null;

		/* 勝利系用倍率 */
		STV_MT = new List<float>() { 0.0f, 0.0f,0.25f,0.5f,0.75f,1.0f };
		// STV_MT, set just above, has six entries and NGM_MT has four, so with the defaults only
		// indexes 0 to 5 and 0 to 3 are valid; the List indexer throws ArgumentOutOfRangeException
		// outside them.
		NGM_MT = new List<float>() { 0.0f, 0.1f,0.2f,0.3f };
		
		/* 更新時間 */
		UPD_SEC = 300;
		
		/* ランキング更新時間 */
		RANK_UPD_SEC = 120;
		RANK_BASE_POINT = 100;
	}
	
	/* GPS利用設定 */
	public int isGPS { get; set; }
	/* GPS */
	public float Lng { get; set; }
	public float Lat { get; set; }
	public float Rad { get; set; }
	/* 更新時間 */
	public int UPD_SEC { get; set; }

	/* ミッショントリガー用射程(共通) */
	public int MRC_GPS { get; set; }
	public int MRC_FB { get; set; }
	
	/* オートルームコネクト */
	public int isARC { get; set; }
	public float ARC_Rad { get; set; }
	public int isARC_MATCH { get; set; }
	
	/* ストレートビクトリー */
	public int isSTV { get; set; }

	/// <summary>
	/// By default both matrices are four rows of four ints, so both indexes must lie in 0 to 3;
	/// replacing a matrix with another shape changes which indexes are valid.
	/// </summary>
	public List<List<int>> WIN_MTX { get; set; }
	public List<List<int>> HRT_MTX { get; set; }
	
	/* 各利用システムの倍率 */
	public List<float> STV_MT { get; set; }
	public List<float> NGM_MT { get; set; }

	/// <summary>
	/// 0, 1 and 2 select the average, GPS and random checks; any other value makes all three of
	/// them return false.
	/// </summary>
	public int MATCHTYPE { get; set; }
	public int AVE_MATCHNUM { get; set;}
	/* マッチング要素パラメータ */
	public int MATCH_STRONG { get; set; }
	public int MATCH_WEAK { get; set;}
	public int MATCH_NOISE { get; set;}
	public int MATCH_STRONG_VP { get; set;}
	
	/* ブースター対象品 */
	public List<int> BOOST_S { get; set; }
	/* メンテナンス */
	public int isMNT { get; set; }
	public string MNT_txt { get; set; }
	public string MNT_url { get; set; }
	
	/* ランキング更新時間 */
	public int RANK_UPD_SEC { get; set; }
	/* ランキングペナルティー対象を決める基礎点数 */
	public int RANK_BASE_POINT { get; set; }
	
	/*
	 *	ストレートビクトリーシステム利用時の処理分岐用取得メソッド
	 *	return true 利用時 false 未利用
	 * */
	public bool IsEnableStrateVictory() {
		// Only exactly 1 counts as enabled; 0, 2 or any other value reads as disabled. The other
		// integer flags below follow the same rule.
		return isSTV == 1;
	}
	
	/*
	 *	オートルームコネクト利用時の処理分岐用取得メソッド
	 *	return true 利用時 false 未利用
	 * */
	public bool IsEnableAutoRoomConnect() {
		return isARC == 1;
	}
	
	/*
	 *	オートルームコネクト オートマッチング利用時の処理分岐用取得メソッド
	 *	return true 利用時 false 未利用
	 * */
	public bool IsEnableAutoRoomConnectAutoMatching() {
		return isARC_MATCH == 1;
	}
	
	/* マッチングタイプ
	 * 		gps  1 */
	public bool IsMatchTypeIsGPS() { return MATCHTYPE == 1; }
	/* 		av   0 */
	public bool IsMatchTypeIsAverageVictoryPoint() { return MATCHTYPE == 0; }
	/* 		random  2 */
	public bool IsMatchTypeIsRandom() { return MATCHTYPE == 2; }

	/*	ブースターキャラ取得	*/
	public List<Def.BOOSTER_KIND> GetMPBoosters(){
		// The result is a new list, never null: it is empty when BOOST_S is null or empty, and
		// otherwise holds each allowed kind once, in ascending numeric order.
		List<Def.BOOSTER_KIND> boost_list = new List<Def.BOOSTER_KIND>();
		
		/**
		 * 念のため重複の可能性のあるフィルタリングする処理が入ってる。
		 */
		if (BOOST_S != null && BOOST_S.Count > 0) {
			for (int i = 0; i < BOOST_S.Count; i++) {
				// Casting any int to the enum succeeds, so values other than the three listed
				// kinds match no case label and are skipped silently.
				switch ((Def.BOOSTER_KIND)BOOST_S[i]) {
				case Def.BOOSTER_KIND.FRIENDS_BOOSTER_PAYMENT:
				case Def.BOOSTER_KIND.FRIENDS_BOOSTER_GIVE:
				case Def.BOOSTER_KIND.FRIENDS_BOOSTER_SEND:
					Def.BOOSTER_KIND kind = (Def.BOOSTER_KIND)BOOST_S[i];
					// Duplicates in BOOST_S are dropped here. For example, GIVE, PAYMENT, GIVE
					// yields two entries, which are then put in numeric order.
					if (!boost_list.Contains(kind)) {
						boost_list.Add(kind);
					}
				break;
				}
			}
		}
		
		if (boost_list.Count > 0) {
			// Subtracting the underlying ints gives a negative, zero or positive result, which
			// sorts the kinds from the smallest value to the largest.
			boost_list.Sort((Def.BOOSTER_KIND a, Def.BOOSTER_KIND b) => (int)a - (int)b);	//	昇順で小さいキャラ順に。
		}
		
		return boost_list;
	}
	
	///　メンテンナンス中かどうか判定
	public bool IsMaintenance()
	{
		// Only the value 1 means maintenance.
		return isMNT==1;
	}
}


/*
 *	マルチで使用するステージ情報
 * */
public class MPLevelInfo : BaseEventData<MPLevelInfo> {

	/// <summary>
	/// The parameterless form gives zero for all six fields, through the full constructor.
	/// </summary>
	public MPLevelInfo() : this(0,0,0,0,0,0) {}
	public MPLevelInfo(int ID, int StageNo,int _rule,int _DispStageNumber, int LimitTimesOrMoves, int NoticeStageNo) {
		this.ID = ID;
		this.StageNo = StageNo;
		this.Rule = _rule;
		this.DispStageNumber = _DispStageNumber;
		this.LimitTimesOrMoves = LimitTimesOrMoves;
		this.NoticeStageNo = NoticeStageNo;
	}
	
	/** ID */
	public int ID { get; set; }
	/**	ステージ番号 */
	public int StageNo { get; set; }
	/** ルール */
	public int Rule { get; set; }
	/** ステージ番号 ゲーム内の表示番号 */
	public int DispStageNumber { get; set; }

	/** 制限回数 */
	public int LimitTimesOrMoves { get; set; }
	/**	エンディングチェック用ステージ番号	*/
	public int NoticeStageNo { get; set; }
}

/*
 *	マルチクリア結果で使用する報酬とステージ情報を合わせたクラス
 * */
public class	MPMapInfo	: BaseEventData<MPMapInfo> {
	public	MPMapInfo(){
		// Both lists start empty rather than null, so callers can add items or loop over them at
		// once; the default difficulty is 1.
		LevelInfoList = new List<MPLevelInfo>();
		MedalInfoList = new List<MPMedalRewardInfo>();
		Difficulty = 1;
	}
	/**	レベル情報リスト */
	public	List<MPLevelInfo>	LevelInfoList{ get; set; }
	public List<MPMedalRewardInfo>	MedalInfoList { get; set;}
	/** 難易度 */
	public int					Difficulty	{ get; set; }
}

/*
 *	マルチクリア結果で使用する報酬情報
 * */
public class MPRewardInfo : BaseEventData<MPRewardInfo>, IComparable {
	
	/// <summary>
	/// The default record has zero points and zero indexes, as the comment at the end marks.
	/// </summary>
	public MPRewardInfo() { this.SaveKey = 0; this.WPoint = 0;   this.RewardIndex = 0; this.AltRewardIndex = 0; }	//	無し
	public MPRewardInfo(int _sid , int _wp, int _rwdidx, int _altrwdidx) { this.SaveKey = _sid; this.WPoint = _wp;  this.RewardIndex = _rwdidx; this.AltRewardIndex = _altrwdidx;; }

	/** セーブID  セーブ用のIDを指定する。　年月日+時間の数字を切り捨てた識別子*/
	public int SaveKey { get; set; }
	/** 獲得ポイント数 */
	public int WPoint { get; set; }
	/** 報酬番号 */
	public int RewardIndex { get; set; }
	/** 代替報酬番号 */
	public int AltRewardIndex { get; set; }
	/* 比較　*/
	int IComparable.CompareTo(object _obj)
	{
		// The as cast turns null, or an object of another type, into null, and the typed overload
		// then throws NullReferenceException when it reads WPoint.
		return CompareTo(_obj as MPRewardInfo);
	}
    
	public int CompareTo(MPRewardInfo _obj)
	{
		// The order is ascending by WPoint. For example, 30 compared with 10 returns 20, a
		// positive value, so the 30-point reward sorts after the 10-point one.
		return WPoint - _obj.WPoint;
	}
}

/*
 *	マルチクリア結果で使用する獲得メダル情報
 * */
public class MPMedalRewardInfo : BaseEventData<MPMedalRewardInfo> {
	/// <summary>
	/// Medal rewards pair a point amount with a medal count; the default is 0 and 0.
	/// </summary>
	public MPMedalRewardInfo() { this.WPoint = 0; this.MedalGainNum = 0; }	//	無し
	public MPMedalRewardInfo(int _wp, int _gainMedal)
	{
		 this.WPoint = _wp; this.MedalGainNum = _gainMedal;
	}
	
	/** 獲得ポイント数 */
	public int WPoint { get; set; }
	/** メダル獲得数 */
	public int MedalGainNum { get; set; }
}


/*
 *	ステージ情報だけを持ったクラス
 * */
public class LevelInfo : BaseEventData<LevelInfo> {

	/// <summary>
	/// The box kind and unlock condition default to empty strings, and every number is 0.
	/// </summary>
	public LevelInfo() : this(0,0,string.Empty, 0, string.Empty, 0, 0, 0, 0, 0, 0, 0, 0, 0) {}
	/// <summary>
	/// This short form leaves the box fields empty or 0, and AltPartnerId, AltSkinId and the medal
	/// count 0. A call with only an ID and a stage number resolves here, because every other
	/// overload needs more arguments.
	/// </summary>
	public LevelInfo(int ID, int StageNo, int BoxUnlockParam = 0, int ReliefNo = 0, int LimitTimesOrMoves = 0, int RewardIndex = 0, int AltRewardIndex = 0, int NoticeStageNo = 0) : this(ID,StageNo,string.Empty, 0, string.Empty, BoxUnlockParam, ReliefNo, LimitTimesOrMoves, RewardIndex, AltRewardIndex, NoticeStageNo, 0, 0, 0) {}
	/// <summary>
	/// This twelve-argument form has no AltRewardIndex: RewardIndex is followed directly by
	/// NoticeStageNo, and 0 is passed for both the alternate index and the medal count. Positional
	/// int arguments therefore land in different fields than in the fourteen-argument form.
	/// </summary>
	public LevelInfo(int ID, int StageNo, string BoxKind, short BoxItemId, string BoxUnlock, int BoxUnlockParam, int ReliefNo, int LimitTimesOrMoves, int RewardIndex, int NoticeStageNo, int AltPartnerId, int AltSkinId) : this(ID, StageNo, BoxKind, BoxItemId, BoxUnlock, BoxUnlockParam, ReliefNo, LimitTimesOrMoves, RewardIndex, 0, NoticeStageNo, AltPartnerId, AltSkinId, 0) {}
	/// <summary>
	/// This is the only constructor that sets every field; the GainMedal parameter is stored in
	/// GainMedalNum.
	/// </summary>
	public LevelInfo(int ID, int StageNo, string BoxKind, short BoxItemId, string BoxUnlock, int BoxUnlockParam, int ReliefNo, int LimitTimesOrMoves, int RewardIndex, int AltRewardIndex, int NoticeStageNo, int AltPartnerId, int AltSkinId, int GainMedal) {
		this.ID = ID;
		this.StageNo = StageNo;
		this.BoxKind = BoxKind;
		this.BoxItemId = BoxItemId;
		this.BoxUnlock = BoxUnlock;
		this.BoxUnlockParam = BoxUnlockParam;
		this.ReliefNo = ReliefNo;
		this.LimitTimesOrMoves = LimitTimesOrMoves;
		this.NoticeStageNo = NoticeStageNo;
		this.RewardIndex = RewardIndex;
		this.AltRewardIndex = AltRewardIndex;
		this.AltPartnerId = AltPartnerId;
		this.AltSkinId = AltSkinId;
		this.GainMedalNum = GainMedal;
	}
	
	/** ID */
	public int ID { get; set; }
	/**	ステージ番号 */
	public int StageNo { get; set; }
	/**	箱ステージの種類 */
	public string BoxKind { get; set; }
	/** 箱アイテムID */
	public short BoxItemId { get; set; }
	/**	箱開錠条件	*/
	public string BoxUnlock { get; set; }
	/**	箱開錠パラメータ	*/
	public int BoxUnlockParam { get; set; }
	/**	救済番号	*/
	public int ReliefNo { get; set; }
	/** 制限回数 */
	public int LimitTimesOrMoves { get; set; }
	/**	エンディングチェック用ステージ番号	*/
	public int NoticeStageNo { get; set; }
	/**	報酬番号	*/
	public int RewardIndex { get; set; }
	/** 代替報酬番号	*/
	public int AltRewardIndex { get; set; }
	/**	代替のキャラID	*/
	public int AltPartnerId { get; set; }
	/**	代替のスキンID	*/
	public int AltSkinId { get; set; }
	/** 獲得メダル数 */
	public int GainMedalNum { get; set; }
}


/*
 *	スターで使用する報酬情報
 * */
public class StarRewardInfo : BaseEventData<StarRewardInfo> {
	/// <summary>
	/// Any value that is not given, whether the alternate index or the medal count, becomes 0.
	/// </summary>
	public StarRewardInfo() : this(0, 0, 0, 0) {}
	public StarRewardInfo(int StarNum, int RewardIndex) : this(StarNum, RewardIndex, 0, 0) {}
	public StarRewardInfo(int StarNum, int RewardIndex, int AltRewardIndex, int gainMedalNum) {
		this.StarNum = StarNum;
		this.RewardIndex = RewardIndex;
		this.AltRewardIndex = AltRewardIndex;
		this.GainMedalNum = gainMedalNum;
	}

	/** スター数 */
	public int StarNum { get; set; }
	/** 報酬番号 */
	public int RewardIndex { get; set; }
	/** 代替報酬番号 */
	public int AltRewardIndex { get; set; }
	/** メダル獲得数 */
	public int GainMedalNum { get; set; }
}

/*
 *	レベル、ステージ、レイアウトまとめたクラス
 * */
public class MapInfo : BaseEventData<MapInfo> {

	/// <summary>
	/// LayoutType is not set here and stays 0; the lists start empty and a new LayoutInfo is
	/// created.
	/// </summary>
	public MapInfo() {
		LevelInfoList = new List<LevelInfo>();
		StarRewardInfoList = new List<StarRewardInfo>();
		LayoutList = new LayoutInfo();
		Difficulty = 1;
	}
	/// <summary>
	/// The lists and the layout passed in are stored by reference, not copied, so later changes
	/// made through the caller's references show up here. Null is accepted without a check.
	/// </summary>
	public MapInfo(List<LevelInfo> LevelInfoList, List<StarRewardInfo> StarRewardInfoList, LayoutInfo LayoutList, int Difficulty) {
		this.LevelInfoList = LevelInfoList;
		this.StarRewardInfoList = StarRewardInfoList;
		this.LayoutList = LayoutList;
		this.Difficulty = Difficulty;
	}

	/** レベル情報リスト */
	public List<LevelInfo> LevelInfoList { get; set; }
	/** 星の条件情報 */
	public List<StarRewardInfo> StarRewardInfoList { get; set; }
	/** レイアウト情報 */
	public LayoutInfo LayoutList { get; set; }
	public int LayoutType { get; set; }	// LayoutType.LAYOUT1..5, read by MapInfoExtension
	/** 難易度 */
	public int Difficulty { get; set; }
}

/// <summary>
/// Adds a grid position to an event record; T must be a reference type, as the constraint requires.
/// </summary>
public class BaseBrockInfo<T> : BaseEventData<T>, BrockInfo where T : class
{
	public BaseBrockInfo() : base(){}
	
	public int X {
		get;set;
	}
	
	public int Y {
		get;set;
	}
}

public class RoadInfo : BaseBrockInfo<RoadInfo> {
	
	public RoadInfo()
	{
		// A default road is horizontal at grid position 0, 0.
		Type=Ev2RoadType.HORIZONTAL;
		X = 0;
		Y = 0;
	}
	public RoadInfo(Ev2RoadType Type, int X, int Y)
	{
		this.Type = Type;
		this.X = X;
		this.Y = Y;
	}
	
	public Ev2RoadType Type{ get;set; }
}

public class StageInfo : BaseBrockInfo<StageInfo> {
	
	/// <summary>
	/// The eight-argument constructor below does not set X or Y, so they stay 0; use the
	/// ten-argument form for a placed stage. In both forms the image parameters come in the order
	/// clear, play, lock.
	/// </summary>
	public StageInfo()
	{
		Index = 0;
		Offset = JALTAROPoint.EMPTY;
		DrawNo = false;
		ImgLock = 0;
		ImgPlay = 0;
		ImgClear = 0;
		
		BaloonType = RallyBaloonType.NONE;
		BaloonOffset = new JALTAROPoint(0,0);
	}
	public StageInfo(int Index, JALTAROPoint Offset, bool DrawNo, int ImgClear, int ImgPlay, int ImgLock, RallyBaloonType baloonType, JALTAROPoint baloonOffset)
	{
		this.Index = Index;
		this.Offset = Offset;
		this.DrawNo = DrawNo;
		this.ImgLock = ImgLock;
		this.ImgPlay = ImgPlay;
		this.ImgClear = ImgClear;
		this.BaloonType = baloonType;
		this.BaloonOffset = baloonOffset;
	}

	public StageInfo(int Index, int x, int y, JALTAROPoint Offset, bool DrawNo, int ImgClear, int ImgPlay, int ImgLock, RallyBaloonType baloonType, JALTAROPoint baloonOffset)
	{
		this.Index = Index;
		this.X = x;
		this.Y = y;
		this.Offset = Offset;
		this.DrawNo = DrawNo;
		this.ImgLock = ImgLock;
		this.ImgPlay = ImgPlay;
		this.ImgClear = ImgClear;
		this.BaloonType = baloonType;
		this.BaloonOffset = baloonOffset;
	}
	
	/// ステージ番号
	public int Index { get; set; }
	/// ステージ番号を表示する位置
	public JALTAROPoint Offset { get; set; }
	/// ステージ番号を書くか
	public bool DrawNo { get; set; }
	//	ステージで表示する画像Index
	public int ImgClear { get; set; }
	
	//	遊べる状態で使う画像index
	public int ImgPlay { get; set; }
		
	//	表示は出来るがステージ解放されていない
	public int ImgLock { get; set; }
	//	吹き出し形状タイプ 
	public RallyBaloonType BaloonType{ get; set; }
	//	吹き出し位置Offset
	public JALTAROPoint BaloonOffset{ get;set; }
	
}
	
public class CharmInfo : BaseBrockInfo<CharmInfo> {

	/// <summary>
	/// The default charm has no sprite name, is not flipped and has a scale of 1.0, the same as the
	/// optional Scale parameter below.
	/// </summary>
	public CharmInfo()
	{
		X = 0;
		Y = 0;
		SpriteName = string.Empty;
		Offset = JALTAROPoint.EMPTY;
		Flip = false;
		Scale = 1.0f;
	}
	public CharmInfo(int X, int Y, string SpriteName, JALTAROPoint Offset, bool Flip, float Scale = 1.0f)
	{
		this.X = X;
		this.Y = Y;
		this.SpriteName = SpriteName;
		this.Offset = Offset;
		this.Flip = Flip;
		this.Scale = Scale;
	}
	
	/// アニメーション名
	public string SpriteName { get; set; }
	/// アニメーションを表示する位置
	public JALTAROPoint Offset { get; set; }
	/// 左右どちらを向くか
	public bool Flip { get; set; }
	/// 配置したアニメーションの大きさ
	public float Scale { get; set; }
	
}

/*
 * テストプレイで生成したマップ追加情報
 */
public class LayoutInfoSaveData : BaseEventData<LayoutInfoSaveData>
{
	public LayoutInfoSaveData()
	{
		// The list starts empty rather than null, so layouts can be appended at once.
		this.layoutInfo = new List<LayoutInfo>();
	}
	
	public List<LayoutInfo> layoutInfo { get; set; }
}
