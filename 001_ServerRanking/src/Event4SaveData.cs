/*
 * Turns server ranking responses into saved and displayed ranking data, and stores one player's
 * progress in an event with its own binary save format. The GetRankResponse extensions either fill
 * an EventRankingSaveData (grade, score, fetch time) or build an EventRankingDispData table with
 * one border-and-rewards entry per rank. Both paths map server grades through the same reversed
 * index. Event4SaveData holds points, trophies, tutorial flags and match counts;
 * ResetEventSaveData or Deserialize must fill its tutorial list before the tutorial setters use
 * it. Serialize and Deserialize share one field order, and a leading version short decides whether
 * the two trailing fields are present.
 */
using System;
using System.Collections.Generic;
public class GiftItemDispData
{
	public GiftKind GiftKind;
	public int ItemKind;
	public int ItemID;
	public int Quantity;

	public GiftItemDispData()
	{
		GiftKind=GiftKind.NONE;
		ItemKind=0;
		ItemID=0;
		Quantity=0;
	}
}

public class WoodStockRaceRankDispInfo
{
	public int BorderPoint;
	public List<GiftItemDispData> Rewards;

	public WoodStockRaceRankDispInfo()
	{
		BorderPoint = 0;
		Rewards=new List<GiftItemDispData>();
	}
}

public class EventRankingDispData
{
	public bool mbHideBorder;
	public Def.MULTIPLAY_PLAYER_RANK rank;
	public List<WoodStockRaceRankDispInfo> RankDatas;

	public string rankingID;
	public int wPoint;

	public EventRankingDispData()
	{
		rank = Def.MULTIPLAY_PLAYER_RANK.MP_RANK_E;
		wPoint=0;
		RankDatas=new List<WoodStockRaceRankDispInfo>();
		rankingID="0";
		mbHideBorder =false;

	}


}

/// <summary>
/// Cached ranking result for one ranking ID; sorting a list of these puts the oldest mLasUpdateTime
/// first.
/// </summary>
public class EventRankingSaveData : IComparable
{
	public Def.MULTIPLAY_PLAYER_RANK rank;
	public string rankingID;
	public int wPoint;
	public DateTime mLasUpdateTime;
	public int scoreBorderPoint;
	public int scoreSendCount;
	public int appTotalPoint;
	public int appPlayCount;

	public EventRankingSaveData()
	{
		rankingID = string.Empty;
		rank = Def.MULTIPLAY_PLAYER_RANK.MP_RANK_E;
		wPoint = 0;
		mLasUpdateTime = DateTimeUtil.UnitTimeEpoch;
		scoreBorderPoint = 0;
		scoreSendCount = 0;
		appTotalPoint = 0;
		appPlayCount = 0;
	}

	int IComparable.CompareTo(object _obj)
	{
		return CompareTo(_obj as EventRankingSaveData);
	}

	/// <summary>
	/// The field order here must match Deserialize exactly; reqVersion is not consulted.
	/// </summary>
	public void Serialize(JALTAROBinaryWriter data,int reqVersion)
	{
		data.SafeWriteUTF(rankingID);
		data.WriteInt((int)rank);
		data.WriteInt(wPoint);
		data.WriteDateTime(mLasUpdateTime);
		data.WriteInt(scoreBorderPoint);
		data.WriteInt(scoreSendCount);
		data.WriteInt(appTotalPoint);
		data.WriteInt(appPlayCount);
	}

	public static EventRankingSaveData Deserialize(JALTAROBinaryReader data,int reqVersion)
	{
		EventRankingSaveData ret = new EventRankingSaveData();
		string strbuf = data.SafeReadUTF();
		ret.rankingID = strbuf;
		int intbuf = data.ReadInt();
		// The stored integer is converted through EnumHelper, with MP_RANK_E passed as the
		// fallback value.
		ret.rank = (Def.MULTIPLAY_PLAYER_RANK)EnumHelper.FromObject<Def.MULTIPLAY_PLAYER_RANK>(intbuf, Def.MULTIPLAY_PLAYER_RANK.MP_RANK_E);
		ret.wPoint = data.ReadInt();
		ret.mLasUpdateTime = data.ReadDateTime();
		ret.scoreBorderPoint = data.ReadInt();
		ret.scoreSendCount = data.ReadInt();
		ret.appTotalPoint = data.ReadInt();
		ret.appPlayCount = data.ReadInt();
		return ret;
	}

	public int CompareTo(EventRankingSaveData _obj)
	{
		// Orders by last update time only; rankingID and the point fields play no part.
		return DateTime.Compare(mLasUpdateTime, _obj.mLasUpdateTime);
	}
}

public static class EventRankingExtensions
{
	/// <summary>
	/// Copies the grade and score from the response and stamps the local time; if total_score does
	/// not parse, TryParse writes 0 into wPoint.
	/// </summary>
	public static void SetEventRankingSaveData(this ServerRanking.GetRankResponse _res, EventRankingSaveData data)
	{
		data.rank = ConvRank(_res.grade);
		int.TryParse(_res.total_score, out data.wPoint);
		data.mLasUpdateTime = DateTime.Now;
	}

	public static EventRankingDispData ToEventRankingDispData(this ServerRanking.GetRankResponse _res, int _totalPoint ,string rankingId)
	{

		EventRankingDispData dispData = new EventRankingDispData();
		dispData.rankingID = rankingId;
		dispData.rank = ConvRank(_res.grade);
		// Server grades 0 and 99 lie outside the 1 to 6 range that ConvRank maps, so they show as
		// MP_RANK_E with no border.
		if (_res.grade == 0 ||_res.grade == 99)
			{
			dispData.mbHideBorder = true;
		}
		// One empty entry is made for each rank name first, so grades can be written by index in
		// any order. Ranks the server omits keep BorderPoint 0 and no rewards.
		int num = Enum.GetNames (typeof(Def.MULTIPLAY_PLAYER_RANK)).Length;
		for(int i = 0; i < num; i++)
		{
			WoodStockRaceRankDispInfo info = new WoodStockRaceRankDispInfo();
			dispData.RankDatas.Add(info);
		}
		if (_res.grade_info != null && _res.grade_info.Count > 0)
		{
			for(int i = 0; i < _res.grade_info.Count; i++)
			{
				ServerRanking.GetRankResponse.GradeInfo grade_info = _res.grade_info[i];
				// Uses the same reversal as ConvRank: grade 1 lands in the last slot (num - 1) and
				// grade 2 in num - 2. Grades that fall outside the list, such as 0 or anything
				// above num, are skipped.
				int index = (num - 1) - (grade_info.grade - 1);
				if (index < 0 || index >= num)
				{
					continue;
				}
				dispData.RankDatas[index].BorderPoint = (int)grade_info.lower_limit;
				if (grade_info.reward_infos != null)
				{
					foreach(ServerRanking.GetRankResponse.RewardInfo reward_info in grade_info.reward_infos)
					{
						GiftItemDispData giftInfo=new GiftItemDispData();
						giftInfo.GiftKind = EnumHelper.FromObject<GiftKind>(reward_info.category);
						giftInfo.ItemKind = (int)reward_info.sub_category;
						giftInfo.ItemID = (int)reward_info.itemid;
						giftInfo.Quantity = (int)reward_info.quantity;

						dispData.RankDatas[index].Rewards.Add(giftInfo);
					}
				}

			}
		}
		dispData.wPoint = 0;
		// A failed parse leaves 0. The caller's _totalPoint replaces the parsed score whenever
		// that score is zero or negative and _totalPoint is positive; for example, total_score ""
		// with _totalPoint 350 shows 350.
		int.TryParse(_res.total_score ,out dispData.wPoint);
		if (dispData.wPoint <= 0 && _totalPoint > 0)
		{
			dispData.wPoint = (int)_totalPoint;
		}
		return dispData;

	}


	/// <summary>
	/// Maps server grades 1 to 6 onto rank values counting down from the enum's last member. With
	/// num names, grade 1 gives value num - 1 and grade 6 gives num - 6; any other grade stays
	/// MP_RANK_E.
	/// </summary>
	public static Def.MULTIPLAY_PLAYER_RANK ConvRank(int _rank)
	{
		//ランキングEVENT4
		Def.MULTIPLAY_PLAYER_RANK ret = Def.MULTIPLAY_PLAYER_RANK.MP_RANK_E;
		
		int num = Enum.GetNames (typeof(Def.MULTIPLAY_PLAYER_RANK)).Length;
		if(_rank>=1 && _rank<=6)
		{
			ret = (Def.MULTIPLAY_PLAYER_RANK)(EnumHelper.FromObject<Def.MULTIPLAY_PLAYER_RANK>(num-1)-(_rank-1));
		}
		return ret;
	}

	/// <summary>
	/// Builds an inbox gift of the EVENT table type keyed by the reward id, recording the ranking
	/// ID as its source and the reward message as the sender name.
	/// </summary>
	public static GiftItem ToGiftItem(this ServerRanking.GetRewardResponse.Result _res)
	{
		return new GiftItem((int)Server_GiftTable.TYPE.EVENT, _res.id.ToString())
			{
				GiftKind = EnumHelper.FromObject<GiftKind>(_res.category),
				ItemKind = _res.sub_category,
				FromID   = _res.ranking_id,
				ItemID	 = _res.itemid,
				Quantity = _res.quantity,
				FromName = _res.message
			};
	}


}

/// <summary>
/// Progress for one player in one event, reset when a new event ID begins and saved with its own
/// version header.
/// </summary>
public class Event4SaveData
{
	public enum TUTORIAL_FLAG
	{
		INTRODUCTION,
		FIRSTGAME,
		TROPHY,
		ALLROOM,
		CREATE_ROOM,
		BOOSTER,
		BOOSTER_TIME,
		TROPHY_IN,
		COUNT
	}

	public enum Flag
	{
		HowTo,
		Reward,
	}

	public enum JOIN_TYPE {
		CREATE_ROOM,
		JOIN_ROOM,
		AUTO_MATCHING,
	}

	public int WPoint;
	public int StVectoriesNum;
	public Def.BOOSTER_KIND UseBoosterKind = Def.BOOSTER_KIND.MP_POINTUP2;
	public double ReminingTimeBooster = 0;

	public int LastPlayStageNo;

	public JOIN_TYPE LastJoinType = JOIN_TYPE.JOIN_ROOM;

	/// <summary>
	/// Indexed by TUTORIAL_FLAG; it holds no entries until ResetEventSaveData or Deserialize fills
	/// it.
	/// </summary>
	public List<bool> mTutorialFlags = new List<bool>();
	public Event4SaveData()
	{
		ID = 0;
		TrophyGot = new Dictionary<int, bool>();
		EnterCount = 0;
		MatchCount = 0;
		RankCounts = new Dictionary<int, int>();
		SkipedFirstGameTutorial = false;
		flagTable = new EnumFlagTable<Flag>();
	}

	/// <summary>
	/// KeyNum is not stored, and the passed dictionaries are kept by reference. mTutorialFlags
	/// stays empty here.
	/// </summary>
	public Event4SaveData( int ID, int KeyNum, Dictionary<int,bool> _trophygot, int _enterCount, int _matchCount, Dictionary<int ,int> _rankCounts )
	{
		this.ID = ID;
		TrophyGot = _trophygot;
		EnterCount = _enterCount;
		MatchCount = _matchCount;
		RankCounts = _rankCounts;
		flagTable = new EnumFlagTable<Flag>();
	}
	public EnumFlagTable<Flag> flagTable { get; set; }
	public int ID { get; private set; }
	public Dictionary<int, bool> TrophyGot { get; private set; }
	public int EnterCount = 0;
	public int MatchCount = 0;
	public Dictionary<int, int> RankCounts = new Dictionary<int, int>();
	public bool SkipedFirstGameTutorial	= false;

	public void SetPlayInfo( int StageNo )
	{
		LastPlayStageNo = StageNo;
	}


	public void SetTropyGot( int _saveKey, bool flag )
	{
		TrophyGot[_saveKey] = flag;
	}

	public bool IsTropyGot( int _saveKey )
	{
		bool flag = false;
		TrophyGot.TryGetValue( _saveKey, out flag );
		return flag;
	}

	/// <summary>
	/// Requires mTutorialFlags to already hold an entry at the flag's index, as it does after
	/// ResetEventSaveData or Deserialize; on an empty list the List indexer throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public void SetTutorialComplete( TUTORIAL_FLAG _flag, bool _complete )
	{
		mTutorialFlags[(int)_flag] = _complete;
	}

	public void SetTutorialCompleteAll()
	{
		for(int i = 0; i<(int)TUTORIAL_FLAG.COUNT; i++)
		{
			mTutorialFlags[i] = true;
		}
	}

	/// <summary>
	/// Indexes past the end of the list read as not complete, so a freshly constructed object
	/// reports every tutorial as unfinished.
	/// </summary>
	public bool IsTutorialComplete( TUTORIAL_FLAG _flag )
	{
		int index = (int)_flag;
		if(index<mTutorialFlags.Count)
		{
			return mTutorialFlags[index];
		}
		return false;
	}



	/// <summary>
	/// Starts progress for the event in di: each reward SaveKey gets a false trophy entry and all
	/// eight tutorial flags are set false. The booster fields and LastPlayStageNo keep their
	/// values.
	/// </summary>
	public void ResetEventSaveData( SeasonEvent4DialogInfo di )
	{
		ID = di.ID;
		WPoint = 0;
		StVectoriesNum = 0;
		TrophyGot = new Dictionary<int, bool>();
		for ( int i = 0; i < di.SortedMPRewardInfoList.Count; i++ )
		{
			TrophyGot[di.SortedMPRewardInfoList[i].SaveKey] = false;
		}
		mTutorialFlags = new List<bool>();
		for(int i =0;i<(int)TUTORIAL_FLAG.COUNT;i++)
		{
			mTutorialFlags.Add(false);
		}
		EnterCount = 0;
		MatchCount = 0;
		RankCounts.Clear();
		SkipedFirstGameTutorial = false;
		flagTable = new EnumFlagTable<Flag>();
	}

	

	/// <summary>
	/// LastPlayStageNo and LastJoinType are not written, so they return to their initial values
	/// after a save and load.
	/// </summary>
	public void Serialize( JALTAROBinaryWriter data )
	{
		// The version written here, 0x618, is at or above both thresholds that Deserialize checks
		// (0x04E2 and 0x056c). New saves therefore always carry SkipedFirstGameTutorial and the
		// flag table.
		data.WriteShort((short)0x618);
		data.WriteInt(ID);
		data.WriteInt(WPoint);
		data.WriteInt(StVectoriesNum);
		data.WriteInt((int)UseBoosterKind);
		data.WriteDouble(ReminingTimeBooster);
		data.WriteInt(TrophyGot.Count);
		foreach( int key in TrophyGot.Keys )
		{
			data.WriteInt(key);
			data.WriteBool(TrophyGot[key]);
		}
		data.WriteInt(mTutorialFlags.Count);
		foreach(bool flag in mTutorialFlags)
		{
			data.WriteBool(flag);
		}
		data.WriteInt(EnterCount);
		data.WriteInt(MatchCount);
		data.WriteInt( RankCounts.Count );
		foreach( KeyValuePair<int, int> kvp in RankCounts )
		{
			data.WriteInt(kvp.Key);
			data.WriteInt(kvp.Value);
		}
		data.WriteBool(SkipedFirstGameTutorial);
		flagTable.Serialize(data);
	}

	/// <summary>
	/// Reads fields in the same order Serialize writes them; the layout is chosen by the version
	/// short read first, not by reqVersion.
	/// </summary>
	public static Event4SaveData Deserialize( JALTAROBinaryReader data, int reqVersion )
	{
		JALTAROLog.I("Event4SaveData Deserialize 0");
		Event4SaveData ret = new Event4SaveData();
		short version = data.ReadShort();
		ret.ID = data.ReadInt();
		ret.WPoint = data.ReadInt();
		ret.StVectoriesNum = data.ReadInt();
		ret.UseBoosterKind = (Def.BOOSTER_KIND)data.ReadInt();
		ret.ReminingTimeBooster = data.ReadDouble();
		int count = data.ReadInt();
		ret.TrophyGot = new Dictionary<int, bool>();
		for (int i = 0; i < count; i++ )
		{
			int key		= data.ReadInt();
			bool flag	= data.ReadBool();
			ret.TrophyGot[key] = flag;
		}	
		count = data.ReadInt();
		ret.mTutorialFlags = new List<bool>();
		for(int i = 0; i < count; i++ )
		{
			ret.mTutorialFlags.Add(data.ReadBool());
		}
		// Older saves may hold fewer flags. Padding to 8, the value of TUTORIAL_FLAG.COUNT, keeps
		// SetTutorialComplete indexing within range.
		while(ret.mTutorialFlags.Count<8)
		{
			ret.mTutorialFlags.Add(false);
		}
		ret.EnterCount = data.ReadInt();
		ret.MatchCount = data.ReadInt();
		count = data.ReadInt();
		ret.RankCounts = new Dictionary<int,int>();
		for( int i = 0; i < count; i++ )
		{
			int key		= data.ReadInt();
			int value	= data.ReadInt();
			ret.RankCounts[key] = value;
		}

		// Data written below version 0x04E2 has no SkipedFirstGameTutorial field, so reading a
		// bool there would consume bytes belonging to the next field.
		if(version>=0x04E2)
		{
			ret.SkipedFirstGameTutorial = data.ReadBool();
		}
		else
		{
			ret.SkipedFirstGameTutorial = false;
		}

		// Likewise, data below version 0x056c ends before the flag table, which then starts empty.
		if(version>=0x056c)
		{
			ret.flagTable = EnumFlagTable<Flag>.Deserialize(data);
		}
		else
		{
			ret.flagTable = new EnumFlagTable<Flag>();
		}

		return ret;
	}

	/// <summary>
	/// These two overloads switch to the given event and zero the match counters, leaving points
	/// and trophies unchanged.
	/// </summary>
	public void debugSetAllClear(SeasonEventInfo sei)
	{
		this.ID = sei.eventBaseInfo.Id;	
		EnterCount = 0;
		MatchCount = 0;
		RankCounts.Clear();
	}

	public void debugSetAllClear(TrialEventInfo sei)
	{
		this.ID = sei.eventBaseInfo.Id;	
		EnterCount = 0;
		MatchCount = 0;
		RankCounts.Clear();
	}

	/// <summary>
	/// These two overloads set only the event ID and the points.
	/// </summary>
	public void debugSetAllClear(SeasonEventInfo sei,int point)
	{
		this.ID = sei.eventBaseInfo.Id;
		this.WPoint = point;
	}
	public void debugSetAllClear(TrialEventInfo sei,int point)
	{
		this.ID = sei.eventBaseInfo.Id;
		this.WPoint = point;
	}


}
