/*
 * Defines one mission of the mission mansion event: its order, room, reward ids, kind and
 * kind-specific parameters, plus the display text, progress, clear target, icon and reward icon
 * derived from them. Progress is the saved mValue0 from the mission's save data. When called in
 * realtime mode, the current puzzle's records on the GameMain singleton are added, doubled when a
 * booster applies. The int kind is used both as an index into kindDescTbl and as a KIND value, so
 * the table and the enum must stay in the same order. What values holds depends on kind, and
 * GetDecription, GetClearValue and the icon methods must agree on that layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;


#region ミッションマンション
public class MissionMansionMissionInfo
{
	/// <summary>
	/// Description templates indexed by kind, one per KIND member in enum order (23 each). {0} and
	/// {1} are filled by GetDecription from values or tile data. Appending a kind means adding an
	/// entry here at the matching position.
	/// </summary>
	public static string[] kindDescTbl =
	{
		"スコアを合計{0}集めよう",
		"{0}を合計{1}個消そう",
		"{0}を合計{1}個消そう",
		"ストライプドロップ(全色)を合計{0}個消そう",
		"ルームにあるステージをすべてクリアしよう",
		"☆を合計{0}個集めよう",
		"ポッピングドロップ(全色)を合計{0}個消そう",
		"残り移動回数を合計{0}にしよう",
		"宝石(全色)を合計{0}個消そう",
		"カラーシュガー(全色)を合計{0}個消そう",
		"{0}を合計{1}個集めよう",
		"レモネードを合計{0}個完成させよう",
		"ハートを合計{0}個掛け合わせよう",
		"ケーキ(全種)を合計{0}個完成させよう",
		"グミ(全種)を合計{0}個見つけよう",
		"タイマー(全色)を合計{0}個消そう",
		"ポップコーンを合計{0}個消そう",
		"ポップコーンミニを合計{0}個消そう",
		"シークレットキャンディ(全色)を合計{0}個消そう",
		"5秒ドロップ(全色)を合計{0}個消そう",
		"マカロン(全色)を合計{0}個消そう",
		"しんじゅ(全色)を合計{0}個消そう",
		"ふうせんを合計{0}個消そう",
	};

	/// <summary>
	/// Members take implicit values 0 through 22, matching kindDescTbl positions. The kind property
	/// stores these as a plain int.
	/// </summary>
	public enum KIND
	{
		SCORE,
		ERASE_TGKIND_NUM,
		ERASE_TGFORM_NUM,
		ERASE_STRIPE_NUM,
		ALL_STAGE_CLEAR,
		STAR,
		ERASE_BOMB_NUM,
		TOTAL_REMAIN_MOVE_NUM,
		ERASE_JEWEL_NUM,
		ERASE_COLORSUGAR_NUM,
		FALL_TGKIND_NUM,
		LEMONADE_NUM,
		PAIR_NUM,
		CAKE_NUM,
		FIND_NUM,
		ERASE_TIMER_NUM,
		ERASE_POPCORN_NUM,
		ERASE_POPCORN_MINI_NUM,
		ERASE_SECRET_NUM,
		ERASE_ADDTIME_NUM,
		ERASE_ADDMOVE_NUM,
		ERASE_PEARL_NUM,
		ERASE_COTTONCANDY_NUM
	}

	/// <summary>
	/// Progress is shown as two separate strings: the current number, and "/ max" built from
	/// GetClearValue.
	/// </summary>
	const string PROGRESS_FORMAT = "{0}";
	const string PROGRESS_MAX_FORMAT = "/ {0}";

	public int id{get;set;}
	public int orderID{get;set;}
	public int roomid{get;set;}
	public int unlockRoomID{get;set;}
	public int kind{get;set;}
	public int clearRewardID{get;set;}
	public int AltRewardID{get;set;}
	public int GainMedalNum{get;set;}
	/// <summary>
	/// Meaning depends on kind. Most kinds keep the target count in values[0]. ERASE_TGKIND_NUM,
	/// ERASE_TGFORM_NUM and FALL_TGKIND_NUM keep a tile kind or form id in values[0] and the count
	/// in values[1]. ALL_STAGE_CLEAR reads neither.
	/// </summary>
	public List<int> RecommendStageIndex{get;set;}
	public List<int> values{get;set;}

	/// <summary>
	/// Number of earlier requests that must be cleared before this one opens; the first three
	/// orders need none. For example, orderID 2 gives 0 and orderID 5 gives 2.
	/// </summary>
	public int unlockCount	{get{ return((orderID <= 3) ? 0 : (orderID - 3));}}

	public string GetLockDecription()
	{
		// The text embeds unlockCount, so it changes whenever orderID changes.
		return string.Format("{0}リクエストクリアで開放",unlockCount);
	}

	public string GetDecription()
	{
		// A kind at or past the table length falls through to the unknown-request text instead of
		// indexing out of range.
		if(kindDescTbl.Length>kind)
		{
			switch((KIND)kind)
			{
			default:
				return string.Format(kindDescTbl[kind],values[0]);
			case KIND.ERASE_TGKIND_NUM:
			case KIND.FALL_TGKIND_NUM:
				// The tile's display name comes from GameMain's tile data, indexed by the tile
				// kind id in values[0]. The count comes from values[1].
				return string.Format(kindDescTbl[kind],SingletonMonoBehaviour<GameMain>.Instance.mTileData[values[0]].name,values[1]);
			case KIND.ERASE_TGFORM_NUM:
				// Same layout as above, but the name is looked up in Def.formNames by the form id
				// in values[0].
				return string.Format(kindDescTbl[kind],Def.formNames[values[0]],values[1]);
			case KIND.ERASE_STRIPE_NUM:
			case KIND.ERASE_BOMB_NUM:
			case KIND.ERASE_JEWEL_NUM:
			case KIND.ERASE_COLORSUGAR_NUM:
			case KIND.LEMONADE_NUM:
			case KIND.PAIR_NUM:
			case KIND.CAKE_NUM:
			case KIND.FIND_NUM:
			case KIND.ERASE_TIMER_NUM:
			case KIND.ERASE_POPCORN_NUM:
			case KIND.ERASE_POPCORN_MINI_NUM:
			case KIND.ERASE_SECRET_NUM:
			case KIND.ERASE_ADDTIME_NUM:
			case KIND.ERASE_ADDMOVE_NUM:
			case KIND.ERASE_PEARL_NUM:
			case KIND.ERASE_COTTONCANDY_NUM:
				return string.Format(kindDescTbl[kind],values[0]);
			case KIND.ALL_STAGE_CLEAR:
				// This template has no placeholder, so it is returned unformatted.
				return kindDescTbl[kind];
			case KIND.STAR:
			case KIND.TOTAL_REMAIN_MOVE_NUM:
				return string.Format(kindDescTbl[kind],values[0]);
			}
		}
		// Reached only when kind is at or beyond the table length.
		return "不明なリクエスト";
	}

	public string GetProgressText(Event6SaveData.MissionSaveData _msd,int _adder = 0,bool _realtime = false,bool _booster= false)
	{
		if(kindDescTbl.Length>kind)
		{
			// _adder is added after the saved and realtime values, e.g. saved 10, adder 3 gives
			// "13". It lets callers preview a pending increase.
			return string.Format(PROGRESS_FORMAT,GetProgressValue(_msd,_realtime,_booster)+_adder);
		}
		return "不明";
	}

	public string GetProgressMaxText(Event6SaveData.MissionSaveData _msd)
	{
		if(kindDescTbl.Length>kind)
		{
			return string.Format(PROGRESS_MAX_FORMAT,GetClearValue(_msd));
		}
		return "不明";
	}

	public float GetProgressGaugeValue(Event6SaveData.MissionSaveData _msd,float _adder = 0f,bool _realtime = false,bool _booster= false)
	{
		if(kindDescTbl.Length>kind)
		{
			// Ratio of progress to target, capped at 1. For example, progress 30 against a target
			// of 40 gives 0.75, and progress 50 gives 1.
			return Mathf.Min(((float)GetProgressValue(_msd,_realtime,_booster)+_adder)/GetClearValue(_msd),1f);
		}
		return 0f;
	}

	public int GetProgressValue(Event6SaveData.MissionSaveData _msd,bool _realtime = false,bool _booster= false)
	{
		// Without _realtime only the saved total counts, and _booster is then ignored.
		int a = _msd.mValue0;
		int b = (_realtime ? GetPuzzleGainValue(_booster) : 0);
		return a + b;
	}

	/// <summary>
	/// Doubles the gain when a booster applies, e.g. 7 becomes 14, otherwise returns it unchanged.
	/// The multiply happens in float before Math.Ceiling and the int cast.
	/// </summary>
	public int CalGainValue(int _gainvalue, bool _booster)
	{
		double i = System.Math.Ceiling(_gainvalue * (_booster?2f:1f));
		return (int)i;
	}

	/// <summary>
	/// Reads what the current puzzle produced from GameMain's record fields and dictionaries,
	/// choosing the dictionary and key by kind. TryGetValue leaves 0 when a key is absent, so a
	/// piece never recorded counts as zero. Unlisted kinds gain 0.
	/// </summary>
	public int GetPuzzleGainValue(bool _booster = false)
	{
		switch((KIND)kind)
		{
		default:
			return 0;
		case KIND.SCORE:
			return CalGainValue(SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_Score,_booster);
		// The tile kind to count comes from the mission's own values[0] rather than a fixed key.
		case KIND.ERASE_TGKIND_NUM:
			{
				int a = 0;
				int b;
				SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_Pieces.TryGetValue(values[0],out b);
				b = CalGainValue(b,_booster);
				a += b;
				return a;
			}
		case KIND.ERASE_TGFORM_NUM:
			{
				int a = 0;
				int b;
				SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_SpecialPieces.TryGetValue(values[0],out b);
				b = CalGainValue(b,_booster);
				a += b;
				return a;
			}
		// Two special-piece keys are summed before doubling. For example, 3 and 2 give 5, or 10
		// with a booster.
		case KIND.ERASE_STRIPE_NUM:
			{
				int a = 0;
				int b;
				int c;
				SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_SpecialPieces.TryGetValue(2,out c);
				int d;
				SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_SpecialPieces.TryGetValue(1,out d);
				b = c + d;
				b = CalGainValue(b,_booster);
				a += b;
				return a;
			}
		case KIND.ERASE_BOMB_NUM:
			{
				int a = 0;
				int b;
				SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_SpecialPieces.TryGetValue(3,out b);
				b = CalGainValue(b,_booster);
				a += b;
				return a;
			}
		case KIND.ERASE_JEWEL_NUM:
			{
				int a = 0;
				int b;
				SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_SpecialPieces.TryGetValue(8,out b);
				b = CalGainValue(b,_booster);
				a += b;
				return a;
			}
		case KIND.ERASE_COLORSUGAR_NUM:
			{
				int a = 0;
				int b;
				SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_SpecialPieces.TryGetValue(14,out b);
				b = CalGainValue(b,_booster);
				a += b;
				return a;
			}
		case KIND.ERASE_TIMER_NUM:
			{
				int a = 0;
				int b;
				SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_SpecialPieces.TryGetValue(7,out b);
				b = CalGainValue(b,_booster);
				a += b;
				return a;
			}
		case KIND.ERASE_SECRET_NUM:
			{
				int a = 0;
				int b;
				SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_SpecialPieces.TryGetValue(10,out b);
				b = CalGainValue(b,_booster);
				a += b;
				return a;
			}
		case KIND.ERASE_ADDTIME_NUM:
			{
				int a = 0;
				int b;
				SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_SpecialPieces.TryGetValue(6,out b);
				b = CalGainValue(b,_booster);
				a += b;
				return a;
			}
		case KIND.ERASE_ADDMOVE_NUM:
			{
				int a = 0;
				int b;
				SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_SpecialPieces.TryGetValue(12,out b);
				b = CalGainValue(b,_booster);
				a += b;
				return a;
			}
		case KIND.ERASE_PEARL_NUM:
			{
				int a = 0;
				int b;
				SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_SpecialPieces.TryGetValue(18,out b);
				b = CalGainValue(b,_booster);
				a += b;
				return a;
			}
		case KIND.ERASE_COTTONCANDY_NUM:
			{
				int a = 0;
				int b;
				SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_SpecialPieces.TryGetValue(16,out b);
				b = CalGainValue(b,_booster);
				a += b;
				return a;
			}
		case KIND.ERASE_POPCORN_NUM:
			{
				int a = 0;
				int b;
				// Unlike most erase kinds, popcorn is counted in the regular piece record, not the
				// special-piece record.
				SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_Pieces.TryGetValue(104,out b);
				b = CalGainValue(b,_booster);
				a += b;
				return a;
			}
		case KIND.ERASE_POPCORN_MINI_NUM:
			{
				int a = 0;
				int b;
				SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_Pieces.TryGetValue(117,out b);
				b = CalGainValue(b,_booster);
				a += b;
				return a;
			}
		// Collected pieces are read from a separate record, keyed by the tile kind in values[0].
		case KIND.FALL_TGKIND_NUM:
			{
				int a = 0;
				int b;
				SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_CollectPieces.TryGetValue(values[0],out b);
				b = CalGainValue(b,_booster);
				a += b;
				return a;
			}
		case KIND.LEMONADE_NUM:
			{
				int a = 0;
				int b;
				SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_CollectPieces.TryGetValue(109,out b);
				b = CalGainValue(b,_booster);
				a += b;
				return a;
			}
		case KIND.PAIR_NUM:
			{
				int a = 0;
				int b;
				SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_CollectPieces.TryGetValue(32,out b);
				b = CalGainValue(b,_booster);
				a += b;
				return a;
			}
		// Four collect keys are summed and the booster is applied once to the total. For example,
		// counts 1, 0, 2 and 1 give 4, or 8 with a booster.
		case KIND.CAKE_NUM:
			{
				int a = 0;
				int cake_straw;
				SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_CollectPieces.TryGetValue(87,out cake_straw);
				int cake_chocolate;
				SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_CollectPieces.TryGetValue(90,out cake_chocolate);
				int cake_orange;
				SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_CollectPieces.TryGetValue(96,out cake_orange);
				int cake_chestnut;
				SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_CollectPieces.TryGetValue(93,out cake_chestnut);
				int cake_num = cake_straw + cake_chocolate + cake_orange + cake_chestnut;
				cake_num = CalGainValue(cake_num,_booster);
				a += cake_num;
				return a;
			}
		// Same pattern as the cake case: four collect keys are summed, then the booster is applied
		// once.
		case KIND.FIND_NUM:
			{
				int a = 0;
				int gummi_red;
				SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_CollectPieces.TryGetValue(98,out gummi_red);
				int gummi_green;
				SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_CollectPieces.TryGetValue(99,out gummi_green);
				int gummi_blue;
				SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_CollectPieces.TryGetValue(100,out gummi_blue);
				int gummi_yellow;
				SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_CollectPieces.TryGetValue(101,out gummi_yellow);
				int gummi_num = gummi_red + gummi_green + gummi_blue + gummi_yellow;
				gummi_num = CalGainValue(gummi_num,_booster);
				a += gummi_num;
				return a;
			}
		// The win count is returned without CalGainValue, so a booster never changes this kind's
		// gain. This matches IsBoosterValidKind.
		case KIND.ALL_STAGE_CLEAR:
			return SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_Win;
		case KIND.STAR:
			return CalGainValue(SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_Star,_booster);
		case KIND.TOTAL_REMAIN_MOVE_NUM:
			return CalGainValue(SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecord_RemainMove,_booster);
		}
	}

	/// <summary>
	/// True only when the current gain is positive. Doubling a gain of 0 leaves it 0, and
	/// ALL_STAGE_CLEAR ignores the booster, so both compare equal.
	/// </summary>
	public bool IsBoosterValidValue()
	{
		return GetPuzzleGainValue(false)<GetPuzzleGainValue(true);
	}

	/// <summary>
	/// Only ALL_STAGE_CLEAR is reported as unaffected by boosters. Every other value, including
	/// ones outside KIND, returns true.
	/// </summary>
	public bool IsBoosterValidKind()
	{
		switch((KIND)kind)
		{
		case KIND.ALL_STAGE_CLEAR:
			return false;
		}
		return true;
	}


	/// <summary>
	/// The progress needed to clear. For ALL_STAGE_CLEAR it is the number of stages in the room
	/// from save data. Any kind outside KIND gets 99999, so CheckClear stays false until progress
	/// reaches that.
	/// </summary>
	public int GetClearValue(Event6SaveData.MissionSaveData _msd)
	{
		switch((KIND)kind)
		{
		case KIND.SCORE:
		case KIND.ERASE_STRIPE_NUM:
		case KIND.STAR:
		case KIND.ERASE_BOMB_NUM:
		case KIND.TOTAL_REMAIN_MOVE_NUM:
		case KIND.ERASE_JEWEL_NUM:
		case KIND.ERASE_COLORSUGAR_NUM:
		case KIND.LEMONADE_NUM:
		case KIND.PAIR_NUM:
		case KIND.CAKE_NUM:
		case KIND.FIND_NUM:
		case KIND.ERASE_TIMER_NUM:
		case KIND.ERASE_POPCORN_NUM:
		case KIND.ERASE_POPCORN_MINI_NUM:
		case KIND.ERASE_SECRET_NUM:
		case KIND.ERASE_ADDTIME_NUM:
		case KIND.ERASE_ADDMOVE_NUM:
		case KIND.ERASE_PEARL_NUM:
		case KIND.ERASE_COTTONCANDY_NUM:
			return values[0];
		case KIND.ERASE_TGKIND_NUM:
		case KIND.ERASE_TGFORM_NUM:
		case KIND.FALL_TGKIND_NUM:
			return values[1];
		case KIND.ALL_STAGE_CLEAR:
			return _msd.mMissionMansionRoomInfo.mPuzzleStageIDs.Count;
		}
		return 99999;
	}

	
	/// <summary>
	/// Flags the one kind whose target comes from save data instead of values.
	/// </summary>
	public bool IsSpecialValueMission()
	{
		switch((KIND)kind)
		{
		case KIND.ALL_STAGE_CLEAR:
			return true;
		}
		return false;
	}


	public bool CheckClear(Event6SaveData.MissionSaveData _msd,bool _realtime = false,bool _booster= false)
	{
		// Realtime mode lets a clear be detected during a puzzle before its gain is saved into
		// mValue0.
		return GetProgressValue(_msd,_realtime,_booster)>=GetClearValue(_msd); 
	}


	/// <summary>
	/// Chooses the atlas that GetIconSpriteNumber's index refers to, so the two methods must be
	/// changed together. For tile-targeted kinds, the listed tiles use the event atlas and all
	/// others the in-game atlas. Kinds outside KIND use the HUD atlas.
	/// </summary>
	public Res.IMAGE GetIconAtlas()
	{
		switch((KIND)kind)
		{
		case KIND.SCORE:
		case KIND.ALL_STAGE_CLEAR:
		case KIND.TOTAL_REMAIN_MOVE_NUM:
			return Res.IMAGE.EVENT;
		case KIND.ERASE_TGKIND_NUM:
			switch((Def.TILE_KIND)values[0])
			{
			case Def.TILE_KIND.COLOR0:
			case Def.TILE_KIND.COLOR1:
			case Def.TILE_KIND.COLOR2:
			case Def.TILE_KIND.COLOR3:
			case Def.TILE_KIND.COLOR4:
			case Def.TILE_KIND.COLOR5:
			case Def.TILE_KIND.BLUE_PAPER:
			case Def.TILE_KIND.BROKEN_COOKIE:
			case Def.TILE_KIND.RIBBON:
			case Def.TILE_KIND.FCOOKIE_1:
			case Def.TILE_KIND.SILK_HAT:
				return Res.IMAGE.EVENT;
			}
			return Res.IMAGE.INGAME;
		case KIND.ERASE_TGFORM_NUM:
			switch((Def.TILE_FORM)values[0])
			{
			case Def.TILE_FORM.RAINBOW:
				return  Res.IMAGE.EVENT;
			}
			return Res.IMAGE.INGAME;
		case KIND.FALL_TGKIND_NUM:
			switch((Def.TILE_KIND)values[0])
			{
			case Def.TILE_KIND.INGREDIENT0:
			case Def.TILE_KIND.INGREDIENT1:
			case Def.TILE_KIND.INGREDIENT2:
			case Def.TILE_KIND.INGREDIENT3:
				return Res.IMAGE.EVENT;
			}
			return Res.IMAGE.INGAME;
		case KIND.ERASE_STRIPE_NUM:
		case KIND.ERASE_BOMB_NUM:
		case KIND.ERASE_JEWEL_NUM:
		case KIND.ERASE_COLORSUGAR_NUM:
		case KIND.LEMONADE_NUM:
		case KIND.PAIR_NUM:
		case KIND.CAKE_NUM:
		case KIND.FIND_NUM:
		case KIND.ERASE_TIMER_NUM:
		case KIND.ERASE_POPCORN_NUM:
		case KIND.ERASE_POPCORN_MINI_NUM:
		case KIND.ERASE_SECRET_NUM:
		case KIND.ERASE_ADDTIME_NUM:
		case KIND.ERASE_ADDMOVE_NUM:
		case KIND.ERASE_PEARL_NUM:
		case KIND.ERASE_COTTONCANDY_NUM:
			return Res.IMAGE.EVENT;
		}
		return Res.IMAGE.HUD;
	}

	/// <summary>
	/// Returns a sprite index inside the atlas from GetIconAtlas. Tile kinds not listed fall back
	/// to the first image index in GameMain's tile data for that tile. Kinds outside KIND return 0.
	/// </summary>
	public int GetIconSpriteNumber()
	{
		switch((KIND)kind)
		{
		case KIND.SCORE:
			return 278;

		case KIND.ALL_STAGE_CLEAR:
			return 279;

		case KIND.TOTAL_REMAIN_MOVE_NUM:
			return 280;

		case KIND.ERASE_TGKIND_NUM:
			switch((Def.TILE_KIND)values[0])
			{
			case Def.TILE_KIND.COLOR0:
				return 172;
			case Def.TILE_KIND.COLOR1:
				return 173;
			case Def.TILE_KIND.COLOR2:
				return 174;
			case Def.TILE_KIND.COLOR3:
				return 175;
			case Def.TILE_KIND.COLOR4:
				return 176;
			case Def.TILE_KIND.COLOR5:
				return 177;
			case Def.TILE_KIND.SILK_HAT:
				return 161;
			case Def.TILE_KIND.BLUE_PAPER:
				return 162;
			case Def.TILE_KIND.BROKEN_COOKIE:
				return 148;
			case Def.TILE_KIND.RIBBON:
				return 149;
			case Def.TILE_KIND.FCOOKIE_1:
				return 150;
			}
			return SingletonMonoBehaviour<GameMain>.Instance.mTileData[values[0]].imageIndecies[0];

		case KIND.FALL_TGKIND_NUM:
			switch((Def.TILE_KIND)values[0])
			{
			case Def.TILE_KIND.INGREDIENT0:
				return 163;
			case Def.TILE_KIND.INGREDIENT1:
				return 164;
			case Def.TILE_KIND.INGREDIENT2:
				return 165;
			case Def.TILE_KIND.INGREDIENT3:
				return 163;
			}
			return SingletonMonoBehaviour<GameMain>.Instance.mTileData[values[0]].imageIndecies[0];

		case KIND.ERASE_TGFORM_NUM:
			switch((Def.TILE_FORM)values[0])
			{
			case Def.TILE_FORM.RAINBOW:
				return 147;
			}
			// Non-rainbow forms take the image of tile data entry 0 at the index given by the form
			// id.
			return SingletonMonoBehaviour<GameMain>.Instance.mTileData[0].imageIndecies[values[0]];

		case KIND.ERASE_STRIPE_NUM:
			return 145;

		case KIND.ERASE_ADDTIME_NUM:
			return 156;

		case KIND.ERASE_ADDMOVE_NUM:
			return 157;

		case KIND.ERASE_BOMB_NUM:
			return 146;

		case KIND.ERASE_JEWEL_NUM:
			return 155;

		case KIND.ERASE_COLORSUGAR_NUM:
			return 160;

		case KIND.ERASE_TIMER_NUM:
			return 151;

		case KIND.ERASE_SECRET_NUM:
			return 154;

		case KIND.ERASE_PEARL_NUM:
			return 159;

		case KIND.ERASE_POPCORN_NUM:
			return 152;

		case KIND.ERASE_POPCORN_MINI_NUM:
			return 153;


		case KIND.LEMONADE_NUM:
			return 166;

		case KIND.PAIR_NUM:
			return 167;

		case KIND.CAKE_NUM:
			return 168;

		case KIND.FIND_NUM:
			return 169;
			
		case KIND.ERASE_COTTONCANDY_NUM:
			return 170;

		case KIND.STAR:
			return 18;
		}
		return 0;
	}

	/// <summary>
	/// Every kind, and the fallback, yields an empty unit string.
	/// </summary>
	public string GetUnitText()
	{
		switch((KIND)kind)
		{
		case KIND.SCORE:
		case KIND.ERASE_TGKIND_NUM:
		case KIND.ERASE_TGFORM_NUM:
		case KIND.ERASE_STRIPE_NUM:
		case KIND.ERASE_BOMB_NUM:
		case KIND.ERASE_JEWEL_NUM:
		case KIND.ERASE_COLORSUGAR_NUM:
		case KIND.FALL_TGKIND_NUM:
		case KIND.LEMONADE_NUM:
		case KIND.PAIR_NUM:
		case KIND.CAKE_NUM:
		case KIND.FIND_NUM:
		case KIND.ERASE_TIMER_NUM:
		case KIND.ERASE_POPCORN_NUM:
		case KIND.ERASE_POPCORN_MINI_NUM:
		case KIND.ERASE_SECRET_NUM:
		case KIND.ERASE_ADDTIME_NUM:
		case KIND.ERASE_ADDMOVE_NUM:
		case KIND.ERASE_PEARL_NUM:
		case KIND.ERASE_COTTONCANDY_NUM:
		case KIND.ALL_STAGE_CLEAR:
		case KIND.STAR:
		case KIND.TOTAL_REMAIN_MOVE_NUM:
			return string.Empty;
		}
		return string.Empty;
	}

	/// <summary>
	/// Score missions alone return false; every other kind returns true.
	/// </summary>
	public bool IsDisplayPuzzleNotice()
	{
		switch((KIND)kind)
		{
		case KIND.SCORE:
			return false;
		}
		return true;
	}

	/// <summary>
	/// Finds the icon, sprite and amount to show for this mission's reward. The clear reward may be
	/// swapped for the alternate reward when the player already has its companion unlocked, and
	/// medals count too. The first granted entry decides the icon, so an item reward takes
	/// precedence over medals. Returns false with HUD, "0" and 0 when nothing would be granted.
	/// </summary>
	public bool GetRewardItemIcon(
		SeasonEvent6DialogInfo	d_info,
		Event6SaveData			s_data,
		out Res.IMAGE			_resImage,
		out string				_sprNumber,
		out int					_amount,
		bool					_altEnable = true
	)
	{
		List<GiftItem>	grantItemList	= new List<GiftItem>();
		bool			grantItem			= false;
		E2RewardData	rewardData	= null;
		// rewardData is reused below. After the alternate lookup it holds the alternate reward, or
		// null when that id is absent.
		if(d_info.RewardDict.TryGetValue(clearRewardID,out rewardData))
		{
			// 代替報酬
			if(_altEnable == true)
			{
				// The swap needs send type 5, item type 2, a non-null player, and
				// IsCompanionUnlock being true for the reward's item id. Disabling _altEnable
				// always keeps the clear reward.
				if(rewardData.GiftSendType == 5
				&& rewardData.ItemType == 2
				&& SingletonMonoBehaviour<GameMain>.Instance.mPlayer != null
				&& SingletonMonoBehaviour<GameMain>.Instance.mPlayer.IsCompanionUnlock(rewardData.ItemId) == true
				)
				{
					if(d_info.RewardDict.TryGetValue(AltRewardID,out rewardData) == false)
					{
						rewardData	= null;
					}
				}
			}
			// A reward that is absent, swapped to a missing alternate, or not Valid is treated as
			// no item.
			if(rewardData != null && rewardData.Valid)
			{
				grantItem	= true;
			}
		}
		int	gainMedalNum	= GainMedalNum;
		if(grantItem == false && gainMedalNum <= 0)
		{
			_resImage		= Res.IMAGE.HUD;
			_sprNumber		= "0";
			_amount			= 0;
			return false;
		}
		if(grantItem == true)
		{
			GiftItem	giftItem	= rewardData.Gift;
			grantItemList.Add(giftItem);
		}
		if(gainMedalNum > 0)
		{
			// Medals are wrapped in a GiftItem so they can go through the same Gift.GetItemName
			// lookup as real rewards.
			GiftItem	medalGift	= CreateDummyMedalGiftItem(gainMedalNum);
			grantItemList.Add(medalGift);
		}
		string	text;
		// Only the first list entry is resolved. A medal count matters here only when there is no
		// item reward.
		SingletonMonoBehaviour<GameMain>.Instance.Gift.GetItemName(grantItemList[0],out text, out _sprNumber, out _resImage);
		_amount		= grantItemList[0].Quantity;
		return true;
	}

	/// <summary>
	/// Builds a medal GiftItem with Kind 9, zero ItemKind and ItemID, and the given Quantity.
	/// Within this class it is used only to look up an icon and amount.
	/// </summary>
	public GiftItem CreateDummyMedalGiftItem(int quantity)
	{
		GiftItem	giftItem	= new GiftItem()
		{
			Kind			= 9,
	 		ItemKind		= 0,
			ItemID			= 0,
			Quantity		= quantity,
			FromName		= string.Empty,
		};
		return giftItem;
	}
}
#endregion
