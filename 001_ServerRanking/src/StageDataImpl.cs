// A stage loaded from JSON (JsonExtension.LoadFromJson); the board lives in Grid.
using System;
using System.Collections.Generic;

/// <summary>
/// Only LimitMoves and LimitTimeSec hold logic; the rest are plain auto-properties. Grid backs
/// Width, Height and the three tile lookups, so it must not be null when those are read.
/// </summary>
public class StageDataImpl : IStageData
{
	public Def.STAGE_TYPE StageType { get; set; }
	public int StageNumber { get; set; }
	public int DisplayStageNumber { get; set; }
	public int BronzeScore { get; set; }
	public int RedGrownUp { get; set; }
	public int BlueGrownUp { get; set; }
	public int YellowGrownUp { get; set; }
	public int OrangeGrownUp { get; set; }
	public int Color0 { get; set; }
	public int Color1 { get; set; }
	public int Color2 { get; set; }
	public int Color3 { get; set; }
	public int Color4 { get; set; }
	public int Color5 { get; set; }
	public int Ingredient0 { get; set; }
	public int Ingredient1 { get; set; }
	public int Ingredient2 { get; set; }
	public int Ingredient3 { get; set; }
	public int Color6 { get; set; }
	public int Wave { get; set; }
	public int Bomb { get; set; }
	public int Rainbow { get; set; }
	public int WaveWave { get; set; }
	public int BombBomb { get; set; }
	public int RainbowRainbow { get; set; }
	public int WaveBomb { get; set; }
	public int BombRainbow { get; set; }
	public int WaveRainbow { get; set; }
	public int FindStencil0 { get; set; }
	public int FindStencil1 { get; set; }
	public int FindStencil2 { get; set; }
	public int FindStencil3 { get; set; }
	public int TimerRemainMax { get; set; }
	public int JewelLimit { get; set; }
	public int AddMoveMax { get; set; }
	public int OverwriteLimitTimeSec { get; set; }
	public int OverwriteLimitMoves { get; set; }
	public int TimerRemainMin { get; set; }
	public int Pair0 { get; set; }
	public int GoldScore { get; set; }
	public int SilverScore { get; set; }
	public Def.HUNGRY_WS_ATTACK_TILE AttackUseCandy0 { get; set; }
	public Def.HUNGRY_WS_ATTACK_TILE AttackUseCandy1 { get; set; }
	public Def.HUNGRY_WS_ATTACK_TILE AttackUseCandy2 { get; set; }
	public Def.HUNGRY_WS_ATTACK_TILE AttackUseCandy3 { get; set; }
	public int FCookie1Limit { get; set; }
	public int PopCornLimit { get; set; }
	public int SmallPopCornLimit { get; set; }
	public int BonusLimit1 { get; set; }
	public int SecretCandyLimit { get; set; }
	public int ColorSugarLimit { get; set; }
	public int MarshmallowLimit { get; set; }
	public int SilkHatLimit { get; set; }
	public int Marshmallow2Limit { get; set; }
	public int SodaLimit { get; set; }
	public int SecretTimerRemainMax { get; set; }
	public int SecretTimerRemainMin { get; set; }
	public int AddMoveMin { get; set; }
	public int ChocoChipCookieBrownFreq { get; set; }
	public int ChocoChipCookieCopperFreq { get; set; }
	public int ChocoChipCookieSilverFreq { get; set; }
	public int ChocoChipCookieGoldFreq { get; set; }
	public string TestCode { get; set; }
	public int CottonCandyLimit { get; set; }
	public int CottonCandyClearNum { get; set; }
	public int Lemonade { get; set; }
	public float JewelFreq { get; set; }
	public int TimerLimit { get; set; }
	public int CandyKindNum { get; set; }
	public int HungryWSID { get; set; }
	public int HungryWSHP { get; set; }
	public Def.HUNGRY_WS_ATTACK HungryWSPattern { get; set; }
	public int BossFirstAttack { get; set; }
	public int BossAttackInterval { get; set; }
	public Def.SECRET_CANDY_KIND SecretCandy1Kind { get; set; }
	public Def.SECRET_CANDY_KIND SecretCandy2Kind { get; set; }
	public Def.SECRET_CANDY_KIND SecretCandy3Kind { get; set; }
	public Def.SECRET_CANDY_KIND SecretCandy4Kind { get; set; }
	public Def.SECRET_CANDY_KIND SecretCandy5Kind { get; set; }
	public Def.SECRET_CANDY_KIND SecretCandy6Kind { get; set; }
	public float SecretCandy1Freq { get; set; }
	public float SecretCandy2Freq { get; set; }
	public float SecretCandy3Freq { get; set; }
	public float SecretCandy4Freq { get; set; }
	public float SecretCandy5Freq { get; set; }
	public float SecretCandy6Freq { get; set; }
	public Def.SILK_HAT_KIND SilkHat1Kind { get; set; }
	public Def.SILK_HAT_KIND SilkHat2Kind { get; set; }
	public Def.SILK_HAT_KIND SilkHat3Kind { get; set; }
	public Def.SILK_HAT_KIND SilkHat4Kind { get; set; }
	public Def.SILK_HAT_KIND SilkHat5Kind { get; set; }
	public Def.SILK_HAT_KIND SilkHat6Kind { get; set; }
	public float SilkHat1Freq { get; set; }
	public float SilkHat2Freq { get; set; }
	public float SilkHat3Freq { get; set; }
	public float SilkHat4Freq { get; set; }
	public float SilkHat5Freq { get; set; }
	public float SilkHat6Freq { get; set; }
	public int Paper0 { get; set; }
	public int Paper1 { get; set; }
	public int Paper2 { get; set; }
	public int Revision { get; set; }
	public int CottonCandyGeneNum { get; set; }
	public float CottonCandyFreq { get; set; }
	public int PairLimit0 { get; set; }
	public float LemonadeIngredientFreq { get; set; }
	public int LemonadeIngredientLimit { get; set; }
	public int MakeCandyClearNum { get; set; }
	public int CollectBoneCookie { get; set; }
	public int CollectButterfly { get; set; }
	public float FCookie1Freq { get; set; }
	public int FCookie2Limit { get; set; }
	public float FCookie2Freq { get; set; }
	public int FCookie3Limit { get; set; }
	public float FCookie3Freq { get; set; }
	public float PopCornFreq { get; set; }
	public float SecretCandyFreq { get; set; }
	public float MarshmallowFreq { get; set; }
	public float SmallPopCornFreq { get; set; }
	public int ChocoChipCookieLimit { get; set; }
	public float ChocoChipCookieFreq { get; set; }
	public float ColorSugarFreq { get; set; }
	public float SilkHatFreq { get; set; }
	public int Rainbow_Limit { get; set; }
	public float Rainbow_Freq { get; set; }
	public int Wave_V_Limit { get; set; }
	public float Wave_V_Freq { get; set; }
	public int Wave_H_Limit { get; set; }
	public float Wave_H_Freq { get; set; }
	public int Bomb_Limit { get; set; }
	public float Bomb_Freq { get; set; }
	public float Marshmallow2Freq { get; set; }
	public float SodaFreq { get; set; }
	public float BonusFreq1 { get; set; }
	public float TimerFreq { get; set; }
	public int AddMoveLimit { get; set; }
	public float AddMoveFreq { get; set; }
	public int FormatVersion { get; set; }
	/// <summary>
	/// The booster slots are kept as ints and become Def.BOOSTER_KIND only when
	/// PrePazzleBoosterSlots casts them; no range check is done, so any int passes through as an
	/// enum value.
	/// </summary>
	public int BoosterSlot1 { get; set; }
	public int BoosterSlot2 { get; set; }
	public int BoosterSlot3 { get; set; }
	public float BonusFreq2 { get; set; }
	public int BonusLimit2 { get; set; }
	/// <summary>
	/// The constructor creates Grid, and OnLoaded creates it again if the loaded data left it null,
	/// so the grid-backed members can always dereference it.
	/// </summary>
	public GridData Grid { get; set; }

	// Cells without a tile read as an empty one, so every cell can be asked.
	private static readonly Tile EMPTY_TILE = new Tile();
	/// <summary>
	/// Backing values for the two limit properties; their getters may return the overwrite instead
	/// of these.
	/// </summary>
	private int mLimitMoves;
	private int mLimitTimeSec;

	/// <summary>
	/// These defaults are what an instance holds before any data is loaded: an empty grid,
	/// CandyKindNum 5 and booster slots 0, 1 and 2.
	/// </summary>
	public StageDataImpl()
	{
		Grid = new GridData();
		CandyKindNum = 5;
		BoosterSlot1 = 0;
		BoosterSlot2 = 1;
		BoosterSlot3 = 2;
	}

	// A positive overwrite (set by the map for event stages) replaces the stage's own limit.
	public int LimitMoves
	{
		// With OverwriteLimitMoves 25 and a stored limit of 30 this returns 25; with the overwrite
		// at 0 it returns 30. The setter writes only the stored value, so while an overwrite is
		// active, setting LimitMoves does not change what the getter returns.
		get { return OverwriteLimitMoves > 0 ? OverwriteLimitMoves : mLimitMoves; }
		set { mLimitMoves = value; }
	}

	public int LimitTimeSec
	{
		// Same rule for time: an overwrite of 0 or less falls back to the stored seconds.
		get { return OverwriteLimitTimeSec > 0 ? OverwriteLimitTimeSec : mLimitTimeSec; }
		set { mLimitTimeSec = value; }
	}

	public int Width { get { return Grid.Width; } }
	public int Height { get { return Grid.Height; } }

	public List<Def.BOOSTER_KIND> PrePazzleBoosterSlots
	{
		// A new list is built on each read, in slot order 1, 2, 3, so changing it leaves the slot
		// values untouched.
		get { return new List<Def.BOOSTER_KIND> { (Def.BOOSTER_KIND)BoosterSlot1, (Def.BOOSTER_KIND)BoosterSlot2, (Def.BOOSTER_KIND)BoosterSlot3 }; }
	}

	// The boosters usable during play.
	public List<Def.BOOSTER_KIND> InPazzleBoosterSlots
	{
		// Also a new list on each read, always these six kinds in this order, whatever the stage
		// data says.
		get { return new List<Def.BOOSTER_KIND> { Def.BOOSTER_KIND.SELECT_ONE, Def.BOOSTER_KIND.RANDOM_THREE, Def.BOOSTER_KIND.SELECT_LINE, Def.BOOSTER_KIND.ADD_MOVES, Def.BOOSTER_KIND.FORCE_SWAP, Def.BOOSTER_KIND.COLOR_CRUSH }; }
	}

	public ITileInfo GetTileInfo(int x, int y)
	{
		// Tile info and attribute tiles come straight from the grid, so whatever the grid returns
		// for an empty cell reaches the caller; only GetTile substitutes a default.
		return Grid.GetTileInfo(x, y);
	}

	public ITile GetTile(int x, int y)
	{
		ITile tile = Grid.GetTile(x, y);
		// Every missing cell returns the same shared instance, a Tile of kind NONE and form
		// NORMAL.
		return tile != null ? tile : EMPTY_TILE;
	}

	public IAttributeTile GetAttributeTile(int x, int y)
	{
		return Grid.GetAttributeTile(x, y);
	}

	public void OnLoaded()
	{
		// The loaded data may have set Grid to null; a new empty grid keeps Width, Height and the
		// lookups readable.
		if (Grid == null)
		{
			Grid = new GridData();
		}
		// A display number of 0 or less falls back to the stage number, so StageNumber 12 with
		// DisplayStageNumber 0 gives 12. StageData.Load separately sets both from the requested
		// stage when StageNumber stays 0.
		if (DisplayStageNumber <= 0)
		{
			DisplayStageNumber = StageNumber;
		}
	}

	public void OnSaved()
	{
	}
}
