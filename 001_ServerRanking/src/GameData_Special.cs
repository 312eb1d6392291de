/*
 * Holds one player's save state for a special stage event and writes it to or reads it from a
 * binary stream. SpecialStageEventSaveData owns one SpecialStageEventStageSaveData record and a
 * flag table keyed by its FLAG_INDEX enum, and both are written inline in the same stream.
 * Serialize and Deserialize must keep the same field order. Deserialize uses the leading short
 * version to decide whether the trailing Segment field is present.
 */
using System;

public class SpecialStageEventSaveData
{
	public enum FLAG_INDEX
	{
		FIRST_DEMO = 0,		// 初回デモ完了
		TUT_PUZZLE_RULE,	// パズル説明チュートリアルフラグ

		MAXNUM,
	}

	public int ID{ get; private set; }	// ID
	public int EnterCount{ get; set; }	// プレイ回数
	public int stageNum{ get; set; }	// パズルのステージ数
	public SpecialStageEventStageSaveData stageData{ get; set; }	// ステージデータ
	public EnumFlagTable<FLAG_INDEX> flagTable{ get; set; }	// フラグテーブル

	public bool CollectBox{ get; set; }		// 回収ボックスを回収したかどうか
	public bool GetPartner{ get; set; }		// 伴侶を獲得したかどうか
	/// <summary>
	/// The constructor does not set this, so it starts at the int default of 0. Saves stamped below
	/// 1400 also load it as 0.
	/// </summary>
	public int Segment{ get; set; }			// 回収ボックス獲得できる分数

	public SpecialStageEventSaveData()
	{
		ID = 0;
		EnterCount = 0;
		stageNum = 1; // 初期値は1
		stageData = new SpecialStageEventStageSaveData();
		flagTable = new EnumFlagTable<FLAG_INDEX>();
		CollectBox = false;
		GetPartner = false;
	}

	public static SpecialStageEventSaveData Deserialize(JALTAROBinaryReader data, int reqVersion)
	{
		JALTAROLog.I("SpecialStageEventSaveData Deserialize 0");

		SpecialStageEventSaveData ssed = new SpecialStageEventSaveData();
		
		// This is the stamp that Serialize writes first. Its only use here is to decide whether
		// the trailing Segment field is read.
		short version = data.ReadShort();
		ssed.ID = data.ReadInt();
		ssed.EnterCount = data.ReadInt();
		ssed.stageNum = data.ReadInt();
		
		// ステージデータ
		int index = data.ReadInt();
		int stage = data.ReadInt();
		bool clear = data.ReadBool();
		int star = data.ReadInt();
		int score = data.ReadInt();
		ssed.stageData = new SpecialStageEventStageSaveData(index, stage, clear, star, score);

		ssed.flagTable = EnumFlagTable<FLAG_INDEX>.Deserialize(data);

		ssed.CollectBox = data.ReadBool();
		ssed.GetPartner = data.ReadBool();
		if (version >= 1400)
		{
			ssed.Segment = data.ReadInt();
		}
		else
		{
			ssed.Segment = 0;
		}

		return ssed;
	}

	public void Serialize(JALTAROBinaryWriter data)
	{
		// Always stamps 1560, which passes the >= 1400 check in Deserialize, so Segment is always
		// read back from new saves.
		data.WriteShort(1560);
		data.WriteInt(ID);
		data.WriteInt(EnterCount);
		data.WriteInt(stageNum);

		// ステージデータ
		data.WriteInt(stageData.Index);
		data.WriteInt(stageData.Stage);
		data.WriteBool(stageData.Clear);
		data.WriteInt(stageData.Star);
		data.WriteInt(stageData.Score);

		flagTable.Serialize(data);

		data.WriteBool(CollectBox);
		data.WriteBool(GetPartner);
		data.WriteInt(Segment);
	}

	/// <summary>
	/// Resets only ID, EnterCount and the stage record. stageNum, flags, CollectBox, GetPartner and
	/// Segment keep their values.
	/// </summary>
	public void ResetEventSaveData(int id)
	{
		ID = id;
		EnterCount = 0;
		stageData = new SpecialStageEventStageSaveData();
	}
};

public class SpecialStageEventStageSaveData
{
	public int Index { get; private set; }	// エピソードの中でのステージ番号
	public int Stage { get; private set; }	// ステージ番号(ユニーク)
	public bool Clear { get; private set; }	// クリアフラグ
	public int Star { get; private set; }	// 星の数
	public int Score { get; private set; }	// スコア

	public SpecialStageEventStageSaveData()
	{
		Index = 0;
		Stage = 0;
		Clear = false;
		Star = 0;
		Score = 0;
	}

	public SpecialStageEventStageSaveData(int Index, int Stage, bool Clear, int Star, int Score)
	{
		this.Index = Index;
		this.Stage = Stage;
		this.Clear = Clear;
		this.Star = Star;
		this.Score = Score;
	}

	/// <summary>
	/// Index and Stage are overwritten, but results only ratchet up: Clear stays true once set, and
	/// Star and Score keep the maximum. Example: with Star 2 and Score 900 stored, SetData(…,
	/// false, 1, 1200) keeps Clear, keeps Star 2 and raises Score to 1200.
	/// </summary>
	public void SetData(int Index, int Stage, bool Clear, int Star, int Score)
	{
		this.Index = Index;
		this.Stage = Stage;
		if (!this.Clear) this.Clear = Clear;
		if (this.Star < Star) this.Star = Star;
		if (this.Score < Score) this.Score = Score;
	}

	/// <summary>
	/// Uses the same best-result merge as SetData, but leaves Index and Stage unchanged.
	/// </summary>
	public void UpdateData(bool Clear, int Star, int Score)
	{
		if (!this.Clear) this.Clear = Clear;
		if (this.Star < Star) this.Star = Star;
		if (this.Score < Score) this.Score = Score;
	}

	/// <summary>
	/// This is the only method that turns Clear back to false, since SetData and UpdateData never
	/// lower it.
	/// </summary>
	public void ResetClearData()
	{
		Clear = false;
	}
}
