using System.Collections.Generic;
/// <summary>
/// 掛け合いの情報.
/// </summary>
public class MissionMansionScenarioInfo
{
	/// <summary>
	/// 掛け合いの起こるトリガータイミング
	/// </summary>
	public enum TRIGGER
	{
		/// <summary>
		/// The values must match the integer Trigger in the data.
		/// </summary>
		SAME = 0,//トリガーと同じ
		INROOM = 1,//部屋に入ったとき
		REQUEST_CLEAR = 2,//リクエストをクリアした時
		COMPLETE = 3//全ての依頼クリアした時
	}

	/// <summary>
	/// 掛け合いの立ち位置
	/// </summary>
	public enum DIR
	{
		L = 0,//左
		R = 1, //右
	}

	public int SequenceID { get; set; }
	public int RoomID { get; set; }
	/// <summary>
	/// The raw int is kept here; the sequence stores it typed as TRIGGER.
	/// </summary>
	public int Trigger { get; set; }
	public int LR { get; set; }
	public string Word { get; set; }

	// Animations around a line; the data on this build has none, so they stay None.
	public enum SnoopyAnimeKind { None, Walk }
	public enum OwnerAnimeKind { None, Happy, Anger, Fun, Wait }
	public SnoopyAnimeKind mPreSnoopyAnime;
	public SnoopyAnimeKind mPostSnoopyAnime;
	public OwnerAnimeKind mPostOwnerAnime;
}

public class MissionMansionScenarioSequence
{
	public int SequenceID { get; set; }
	public int RoomID;
	public MissionMansionScenarioInfo.TRIGGER Trigger;
	public List<MissionMansionScenarioInfo> words;
	public MissionMansionScenarioInfo.SnoopyAnimeKind mPostSnoopyAnime;
}
