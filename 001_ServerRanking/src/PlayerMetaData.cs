/*
 * Accumulates a player's play statistics for the currently selected stage, plus a profile snapshot
 * copied from a Player, and saves them in a versioned binary layout. Init either counts another
 * attempt at the same stage or resets every total for a new stage. Update then adds one play's
 * moves, time, continues, boosters and present boxes, but only when its stage matches the stage
 * Init selected. Both methods refresh the profile fields from the Player. Deserialize reads older
 * layouts by checking the stored version and filling defaults for any fields that layout lacks.
 */
using System;
using System.Reflection;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// プレイヤー情報
/// </summary>
public class PlayerMetaData : System.ICloneable
{
	public int Version { get; private set; }					// 保存バージョン
	public int StageNo { get; private set; }					// 選択ステージ
	public int PlayCount { get; set; }							// 挑戦回数
	public int WinCount { get; private set; }					// 勝利回数
	public int LoseCount { get; private set; }					// 負け回数
	public int TotalMoves { get; private set; }					// トータル使用ムーブ数
	public float TotalTime { get; private set; }				// トータル使用時間
	public int TotalContinue { get; private set; }				// トータル使用コンティニュー回数
	public int AppVersion { get; private set; } 				// APPバージョン

	public int GetTotalUseBoostDict(Def.BOOSTER_KIND a_kind)
	{
		// Returns 0 for a booster kind that was never recorded.
		int value = 0;
		if( TotalUseBoostDict.TryGetValue( a_kind, out value )) {
			return value;
		} else {
			return 0;
		}
	}
	public void AddTotalUseBoostDict( Def.BOOSTER_KIND a_kind, int a_num )
	{
		// Creates the entry on first use, so adding 2 and then 3 for one kind leaves 5.
		if (TotalUseBoostDict.ContainsKey(a_kind)) {
			TotalUseBoostDict[ a_kind ] += a_num;
		} else {
			TotalUseBoostDict.Add( a_kind, a_num );
		}
	}

	/// <summary>
	/// This is a public field, not a property, so ToString and CopyTo, which walk properties only,
	/// skip it.
	/// </summary>
	public Dictionary<Def.BOOSTER_KIND, int> TotalUseBoostDict = new Dictionary<Def.BOOSTER_KIND, int>();	// 使用ブースター辞書

	public int TotalDropPresentBox0 { get; private set; }		// トータル取得プレゼントボックス回数 元の色2取得
	public int TotalDropPresentBox1 { get; private set; }		// トータル取得プレゼントボックス回数 好きな色取得
	public int TotalDropPresentBox2 { get; private set; }		// トータル取得プレゼントボックス回数 HPゲージ取得
	public bool HasProfile { get; private set; }							// プロフィール情報を保持しているかどうか
	public short ProfilePartnerID { get; private set; }						// プロフィール情報：選択している伴侶ID
	public int ProfilePlayableMaxLevel { get; private set; }				// プロフィール情報：クリアしたレベル
	public long ProfileMaxCombo { get; private set; }						// プロフィール情報：最大コンボ数
	public long ProfileMaxScore { get; private set; }						// プロフィール情報：最大スコア
	public long ProfileTotalScore { get; private set; }						// プロフィール情報：総合スコア
	public long ProfileTotalStar { get; private set; }						// プロフィール情報：総合獲得星数

	/// <summary>
	/// デフォルトコンストラクタ
	/// </summary>
	public PlayerMetaData()
	{
		Version					= 1560;
		// A fresh instance counts as one attempt, matching the PlayCount a new stage gets in Init.
		PlayCount				= 1;
		WinCount				= 0;
		LoseCount				= 0;
		HasProfile				= false;
		ProfilePartnerID		= 0;
		ProfilePlayableMaxLevel	= Constants.FIRST_LEVEL;
		ProfileMaxCombo			= 0;
		ProfileMaxScore			= 0;
		ProfileTotalScore		= 0;
		ProfileTotalStar		= 0;
		AppVersion				= 1560;
	}

	/// <summary>
	/// クローン
	/// </summary>
	object ICloneable.Clone()
	{
		return Clone();
    }
		
	/// <summary>
	/// クローン
	/// </summary>
	public PlayerMetaData Clone()
	{
		// MemberwiseClone is shallow, so the clone shares TotalUseBoostDict with this instance.
		return this.MemberwiseClone() as PlayerMetaData;
	}

	/// <summary>
	/// デバッグ用
	/// </summary>
	public override String ToString()
	{
		StringBuilder sb = new StringBuilder();
		Type t = this.GetType();
		// Uses reflection over public properties, so new properties appear in the output without
		// editing this method.
		foreach(PropertyInfo p in t.GetProperties())
		{
			if (sb.Length > 0)
			{
				sb.Append(',');
			}

			sb.Append(p.Name);
			sb.Append('=');
			sb.Append(p.GetValue(this, null));
		}

		return String.Format("[PlayerMetadata: {0}]", sb.ToString() );
    }

	/// <summary>
	/// 特定のオブジェクトに値をコピー
	/// </summary>
	public void CopyTo(PlayerMetaData _obj)
	{
		if (_obj == null)
		{
			return;
		}

		Type ts = typeof(PlayerMetaData);
		Type td = this.GetType();
		// Copies by property name. A property that PlayerMetaData lacks, which only a derived type
		// could have, is skipped.
		foreach(PropertyInfo ps in td.GetProperties())
		{
			PropertyInfo pt = ts.GetProperty(ps.Name);
			if (pt == null)
				continue;

			pt.SetValue(_obj, ps.GetValue(this, null), null);
		}
	}




	// 初期化.
	public void Init(int stage, Player pPlayer, int usePartnerID = -1)
	{
		// For the same stage, only the attempt counter moves; totals and profile fields stay as
		// they were. Example: with StageNo 12 and PlayCount 3, Init(12, …) gives 4, while Init(13,
		// …) resets the count to 1.
		if( stage == StageNo ){
			PlayCount++;
			return;
		}
		
		StageNo		= stage;
		PlayCount	= 1;
		WinCount	= 0;
		LoseCount	= 0;
		TotalMoves	= 0;
		TotalTime	= 0;
		TotalContinue = 0;
		// The dictionary is a public field and can be replaced, so it is recreated if null before
		// clearing.
		if( TotalUseBoostDict == null ) {
			TotalUseBoostDict = new Dictionary<Def.BOOSTER_KIND, int>();
		}
		TotalUseBoostDict.Clear();
		TotalDropPresentBox0 = 0;
		TotalDropPresentBox1 = 0;
		TotalDropPresentBox2 = 0;
		HasProfile = true;
		// A negative partner ID, including the default of -1, keeps the current ProfilePartnerID.
		if (usePartnerID >= 0) { ProfilePartnerID = (short)usePartnerID; }
		ProfilePlayableMaxLevel = pPlayer.PlayableMaxLevel;
		ProfileMaxCombo			= pPlayer.MaxCombo;
		ProfileMaxScore			= pPlayer.MaxScore;
		ProfileTotalScore		= pPlayer.GetRankingTotalScore();
		ProfileTotalStar		= pPlayer.GetRankingTotalStar();
	}

	// 更新.
	public void Update(int stage, int stageMoves, float stageTime, int continueCount, Dictionary<Def.BOOSTER_KIND, int> useBooster, Dictionary<Def.TILE_KIND, int> dropPresentBox, Player pPlayer, bool isWon, int usePartnerID)
	{
		// Results for any stage other than the one Init last selected are dropped entirely,
		// including the win and loss counts.
		if( stage != StageNo ) {
			return;								// <= ステージ番号が一致しないので更新しないでおく
		}

		TotalMoves	+= stageMoves;
		TotalTime	+= stageTime;
		TotalContinue += continueCount;
		foreach( KeyValuePair<Def.BOOSTER_KIND, int> pair in useBooster ) {
			Def.BOOSTER_KIND kind = pair.Key;
			int num = pair.Value;
			AddTotalUseBoostDict( kind, num );
		}
		int num0;
		int num1;
		int num2;
		// TryGetValue yields 0 for a kind not in the dictionary, so missing present-box kinds add
		// nothing.
		dropPresentBox.TryGetValue(Def.TILE_KIND.PRESENTBOX0, out num0);
		dropPresentBox.TryGetValue(Def.TILE_KIND.PRESENTBOX1, out num1);
		dropPresentBox.TryGetValue(Def.TILE_KIND.PRESENTBOX2, out num2);
		TotalDropPresentBox0 += num0;
		TotalDropPresentBox1 += num1;
		TotalDropPresentBox2 += num2;

		if(isWon)
		{
			WinCount++;
		}
		else
		{
			LoseCount++;
		}
		
		HasProfile = true;
		if (usePartnerID >= 0) { ProfilePartnerID = (short)usePartnerID; }
		ProfilePlayableMaxLevel = pPlayer.PlayableMaxLevel;
		ProfileMaxCombo			= pPlayer.MaxCombo;
		ProfileMaxScore			= pPlayer.MaxScore;
		ProfileTotalScore		= pPlayer.GetRankingTotalScore();
		ProfileTotalStar		= pPlayer.GetRankingTotalStar();
	}

	public void Serialize(JALTAROBinaryWriter data, int reqVersion)
	{
		// The caller's version goes first. Deserialize compares it with its own reqVersion and
		// with the branch thresholds, so every field after it must follow those branches.
		data.WriteInt(reqVersion);
		data.WriteInt(StageNo);
		data.WriteInt(PlayCount);
		data.WriteInt(TotalMoves);
		data.WriteFloat(TotalTime);
		data.WriteInt(TotalContinue);
		// The booster count is written as a short, matching the ReadShort in Deserialize.
		data.WriteShort((short)TotalUseBoostDict.Count);
		foreach( KeyValuePair<Def.BOOSTER_KIND, int> pair in TotalUseBoostDict ) {
			data.WriteInt((int)pair.Key);
			data.WriteInt(pair.Value);
		}
		data.WriteInt(TotalDropPresentBox0);
		data.WriteInt(TotalDropPresentBox1);
		data.WriteInt(TotalDropPresentBox2);
		// HasProfile is always written as true, whatever the in-memory value is.
		data.WriteBool(true);
		data.WriteShort(ProfilePartnerID);
		data.WriteInt(ProfilePlayableMaxLevel);
		data.WriteLong(ProfileMaxCombo);
		data.WriteLong(ProfileMaxScore);
		data.WriteLong(ProfileTotalScore);
		data.WriteLong(ProfileTotalStar);
		// Deserialize reads this back as AppVersion for streams at version 1180 or above.
		data.WriteInt(1560);
	}

	public static PlayerMetaData Deserialize(JALTAROBinaryReader data, int reqVersion)
	{
		PlayerMetaData pm = new PlayerMetaData();
		int version = data.ReadInt();
		// A stream written with a newer version than the reader accepts yields null instead of a
		// partly read object.
		if(reqVersion < version)
			return null;

		// Version records the reader's version, not the stored one.
		pm.Version = reqVersion;
		pm.StageNo = data.ReadInt();
		if(version >= 1060) {
			pm.PlayCount = data.ReadInt();
		} else {
			pm.PlayCount = 1;
		}

		pm.TotalMoves				= data.ReadInt();
		pm.TotalTime				= data.ReadFloat();
		pm.TotalContinue			= data.ReadInt();
		// From version 1090, the boosters are a counted list of kind/amount pairs. Older streams
		// hold exactly seven ints in the fixed kind order below.
		if(version >= 1090) {
			int kindNum = data.ReadShort();
			for(int i=0; i<kindNum; ++i) {
				int kind = data.ReadInt();
				int num = data.ReadInt();
				pm.AddTotalUseBoostDict((Def.BOOSTER_KIND)kind, num);
			}
		} else {
			pm.AddTotalUseBoostDict(Def.BOOSTER_KIND.WAVE, data.ReadInt());
			pm.AddTotalUseBoostDict(Def.BOOSTER_KIND.BOMB, data.ReadInt());
			pm.AddTotalUseBoostDict(Def.BOOSTER_KIND.RAINBOW, data.ReadInt());
			pm.AddTotalUseBoostDict(Def.BOOSTER_KIND.SELECT_ONE, data.ReadInt());
			pm.AddTotalUseBoostDict(Def.BOOSTER_KIND.RANDOM_THREE, data.ReadInt());
			pm.AddTotalUseBoostDict(Def.BOOSTER_KIND.SELECT_LINE, data.ReadInt());
			pm.AddTotalUseBoostDict(Def.BOOSTER_KIND.ADD_MOVES, data.ReadInt());
		}
		pm.TotalDropPresentBox0		= data.ReadInt();
		pm.TotalDropPresentBox1		= data.ReadInt();
		if(version >= 1030) {
			pm.TotalDropPresentBox2	= data.ReadInt();
		} else {
			pm.TotalDropPresentBox2	= 0;
		}
		// Profile fields exist only from version 1060. Older streams get the same defaults the
		// constructor sets.
		if(version >= 1060) {
			pm.HasProfile = data.ReadBool();
			pm.ProfilePartnerID = data.ReadShort();
			pm.ProfilePlayableMaxLevel = data.ReadInt();
			pm.ProfileMaxCombo = data.ReadLong();
			pm.ProfileMaxScore = data.ReadLong();
			pm.ProfileTotalScore = data.ReadLong();
			pm.ProfileTotalStar = data.ReadLong();
		} else {
			pm.HasProfile = false;
			pm.ProfilePartnerID = 0;
			pm.ProfilePlayableMaxLevel = Constants.FIRST_LEVEL;
			pm.ProfileMaxCombo = 0;
			pm.ProfileMaxScore = 0;
			pm.ProfileTotalScore = 0;
			pm.ProfileTotalStar = 0;
		}
		if(version >= 1180) {
			pm.AppVersion = data.ReadInt();
		} else {
			pm.AppVersion = 0;
		}
		return pm;
	}
}
