//	非同期バンドル化対象ファイル
public static class Res{

	/// <summary>
	/// Resource path for the font, in the same style as the atlas and prefab paths below: a folder
	/// and a name, with no file extension.
	/// </summary>
	public const string FONT_NAME = "Font/Font";

	/// <summary>
	/// Highest companion ID whose image is in the COMPANIONHUD atlas. GetCompanionAtrasType
	/// compares against it with &lt;=, so the value itself still belongs to the first atlas.
	/// </summary>
	public static readonly int COMPANIONHUD_MAX = 289;
	/// <summary>
	/// Picks which of the two companion atlases holds a companion's image. IDs up to and including
	/// COMPANIONHUD_MAX go to COMPANIONHUD and anything above goes to COMPANIONHUD2. There is no
	/// lower bound, so zero and negative IDs also land in the first atlas.
	/// </summary>
	public static Res.IMAGE GetCompanionAtrasType(int companionID) {
		// Worked cases: 289 gives COMPANIONHUD because the test is <=, and 290 is the first ID
		// that gives COMPANIONHUD2. The ONDEMAND_IMAGES entries for these two members are
		// CompanionHudAtlas and CompanionHud2Atlas.
		return (companionID <= COMPANIONHUD_MAX) ? Res.IMAGE.COMPANIONHUD : Res.IMAGE.COMPANIONHUD2;
	}

	#region アセットバンドル情報
	/// <summary>
	/// Atlas identifiers. ONDEMAND_IMAGES below has one path per member in declaration order, so
	/// the member's integer value is the array index: FADE is 0 and picks FadeAtlas, and STORY5 is
	/// 41 and picks the last entry. A new member needs its path inserted at the same position and
	/// before MAXNUM, or every later lookup shifts by one.
	/// </summary>
	public enum IMAGE {
		/// <summary>
		/// The explicit 0 anchors the numbering that ONDEMAND_IMAGES depends on; each following
		/// member counts up by one with no gaps.
		/// </summary>
		FADE = 0,
		BACKGROUND,
		INGAME,
		LOCALIZEUI,
		/// <summary>
		/// HUD and DL_HUD resolve to the same HudAtlas path in ONDEMAND_IMAGES.
		/// </summary>
		HUD,
		/// <summary>
		/// HUDRULE has an empty path in ONDEMAND_IMAGES. It is one of the members for which
		/// IsAssetBundle returns true, and ToAssetBundleName gives it hudrule.dat.
		/// </summary>
		HUDRULE,
		LOCALIZEHUD,
		TITLE,
		LOCALIZETITLEUI,
		ACCESSORY,
		/// <summary>
		/// STORY, like STORY2 to STORY5, has an empty ONDEMAND_IMAGES entry and gets a .dat name
		/// from ToAssetBundleName instead.
		/// </summary>
		STORY,
		STORY_COMMON,
		/// <summary>
		/// COLLECTION1 to COLLECTION3 are bundle members too, but their ONDEMAND_IMAGES entries are
		/// not empty. They are bare names with no folder part: CollectionAtlas, Collection2Atlas
		/// and Collection3Atlas. COLLECTION_IMAGE chooses among the three by page number.
		/// </summary>
		COLLECTION1,
		COLLECTION2,
		COLLECTION3,
		MAPEFFECT,
		EVENT,
		MULTIPLAY,
		/// <summary>
		/// DL_BACKGROUND's path is the same string as BACKGROUND's, so both members resolve to
		/// Atlas/Bg/BgAtlas.
		/// </summary>
		DL_BACKGROUND,
		DL_HUD,
		/// <summary>
		/// COLLABO_STORY's path ends in a slash and names a folder rather than one atlas file.
		/// MESSAGECARD_STORY is the only other entry shaped this way.
		/// </summary>
		COLLABO_STORY,
		/// <summary>
		/// Holds companions with IDs up to COMPANIONHUD_MAX; GetCompanionAtrasType returns this
		/// member for them.
		/// </summary>
		COMPANIONHUD,
		ANIMATIONHUD,
		/// <summary>
		/// WALLPAPER and WALLPAPER2 split wallpapers at ID 66. WALLPAPER_IMAGE makes that choice.
		/// </summary>
		WALLPAPER,
		WALLPAPER2,
		TIPS,
		/// <summary>
		/// STORY2, STORY3 and HUDTUTORIAL after them all have empty ONDEMAND_IMAGES entries, and
		/// each has a bundle name in ToAssetBundleName.
		/// </summary>
		STORY2,
		STORY3,
		HUDTUTORIAL,
		MAP_CHARA,
		MAPHUD,
		PUZZLEHUD,
		/// <summary>
		/// The member is spelled PURCHACEHUD while its path reads
		/// Atlas/PurchaseHud/PurchaseHudAtlas, so search for the member by its own spelling.
		/// </summary>
		PURCHACEHUD,
		SALEHUD,
		LOCALIZEMAPHUD,
		LOCALIZEPUZZLEHUD,
		STAMP,
		STORY4,
		DATADL,
		/// <summary>
		/// Second companion atlas, returned by GetCompanionAtrasType for IDs above
		/// COMPANIONHUD_MAX.
		/// </summary>
		COMPANIONHUD2,
		/// <summary>
		/// MESSAGECARD_STORY has a folder-style path ending in a slash, like COLLABO_STORY.
		/// </summary>
		MESSAGECARD_STORY,
		STORY5,

		/// <summary>
		/// MAXNUM equals the number of real members, 42, which is also the length of
		/// ONDEMAND_IMAGES. It is a count, not an atlas, so it has no path entry, and using it as
		/// an index into that array goes one past the end.
		/// </summary>
		MAXNUM,
	}

	//	enum IMAGE型
	public static readonly string[] ONDEMAND_IMAGES = {
		"Atlas/Fade/FadeAtlas",						 	// FADE
		"Atlas/Bg/BgAtlas",								// BACKGROUND
		"Atlas/UI/InGameUIAtlas",							// INGAME
		"Atlas/LocalizeUI/LocalizeUIAtlas",				// LOCALIZEUI
		"Atlas/Hud/HudAtlas",							// HUD
		"",												// HUDRULE
		"Atlas/LocalizeHUD/LocalizeHUDAtlas",			// LOCALIZEHUD
		"Atlas/Title/TitleAtlas",						// TITLE
		"Atlas/LocalizeTitleUI/LocalizeTitleUIAtlas",	// LOCALIZETITLEUI
        "Atlas/Accessories/AccessoriesAtlas",		    // ACCESSORY
		"",												// STORY
		"Atlas/Story/StoryCommonAtlas",					// STORY_COMMON
		"CollectionAtlas",								// COLLECTION1
		"Collection2Atlas",								// COLLECTION2
		"Collection3Atlas",								// COLLECTION3
		"Atlas/MapEffect/MapEffectAtlas",				// MAPEFFECT
		"Atlas/Event/EventAtlas",						// EVENT
		"Atlas/MultiPlay/MultiPlayAtlas",				// MULTIPLAY
		"Atlas/Bg/BgAtlas",								// DL_BACKGROUND
		"Atlas/Hud/HudAtlas",							// DL_HUD
		"Atlas/CollaboStory/",							// COLLABO_STORY
		"Atlas/CompanionHud/CompanionHudAtlas",			// COMPANIONHUD
		"Atlas/AnimationHUD/AnimationHUDAtlas",			// ANIMATIONHUD
		"Atlas/Wallpaper/WallpaperAtlas",				// WALLPAPER
		"Atlas/Wallpaper2/Wallpaper2Atlas",				// WALLPAPER2
		"Atlas/Tips/TipsAtlas",							// TIPS
		"",												// STORY2
		"",												// STORY3
		"",												// HUDTUTORIAL
		"Atlas/MapChara/MapCharaAtlas",					// MAP_CHARA
		"Atlas/MapHud/MapHudAtlas",						// MAPHUD
		"Atlas/PuzzleHud/PuzzleHudAtlas",					// PUZZLEHUD
		"Atlas/PurchaseHud/PurchaseHudAtlas",				// PURCHACEHUD
		"Atlas/SaleHud/SaleHudAtlas",						// SALEHUD
		"Atlas/LocalizeMapHUD/LocalizeMapHUDAtlas",		// LOCALIZEMAPHUD
		"Atlas/LocalizePuzzleHUD/LocalizePuzzleHUDAtlas",	// LOCALIZEPUZZLEHUD
		"Atlas/Stamp/StampAtlas",							// STAMP
		"",												// STORY4
		"Atlas/DataDL/DataDLAtlas",						// DATADL
		"Atlas/CompanionHud2/CompanionHud2Atlas",			// COMPANIONHUD2
		"Atlas/MessageCardStory/",						// MESSAGECARD_STORY
		"",												// STORY5
	};

	//	非同期バンドルファイルか
	public static bool IsAssetBundle(this Res.IMAGE name) {
		// Extension method, called as member.IsAssetBundle(). It returns true for exactly ten
		// members: STORY, STORY2 to STORY5, COLLECTION1 to COLLECTION3, HUDRULE and HUDTUTORIAL.
		// Each of those has a .dat name in ToAssetBundleName, and seven of them have empty paths
		// in ONDEMAND_IMAGES. Every other member, MAXNUM included, gives false.
		return	name == Res.IMAGE.STORY					||
				name == Res.IMAGE.STORY2				||
				name == Res.IMAGE.STORY3				||
				name == Res.IMAGE.STORY4				||
				name == Res.IMAGE.STORY5				||
				name == Res.IMAGE.COLLECTION1			||
				name == Res.IMAGE.COLLECTION2			||
				name == Res.IMAGE.COLLECTION3			||
				name == Res.IMAGE.HUDRULE				||
				name == Res.IMAGE.HUDTUTORIAL;
	}
	//	非同期アセットバンドル化ファイル名指定
	public static string ToAssetBundleName(this Res.IMAGE name) {
		// Maps an atlas member to its bundle file name. The set covered here is wider than
		// IsAssetBundle's: it has the same ten members plus LOCALIZETITLEUI, which gets title.dat
		// even though IsAssetBundle returns false for it.
		switch(name) {
			case Res.IMAGE.STORY					: return "story.dat";
			case Res.IMAGE.STORY2					: return "story2.dat";
			case Res.IMAGE.STORY3					: return "story3.dat";
			// LOCALIZETITLEUI has both a normal ONDEMAND_IMAGES path and a bundle name here;
			// nothing in this method decides which of the two a caller uses.
			case Res.IMAGE.LOCALIZETITLEUI			: return "title.dat";
			case Res.IMAGE.COLLECTION1				: return "collection1.dat";
			case Res.IMAGE.COLLECTION2				: return "collection2.dat";
			case Res.IMAGE.COLLECTION3				: return "collection3.dat";
			case Res.IMAGE.HUDRULE					: return "hudrule.dat";
			case Res.IMAGE.HUDTUTORIAL				: return "hudtutorial.dat";
			case Res.IMAGE.STORY4					: return "story4.dat";
			case Res.IMAGE.STORY5					: return "story5.dat";
		}
		// Any member without a case, including MAXNUM or an out-of-range value cast to IMAGE,
		// reaches this line and gets string.Empty rather than an exception. Callers therefore have
		// to read an empty result as no bundle name.
		return string.Empty;
	}

	/// <summary>
	/// Maps a collection page number to one of three atlases in blocks of fifty pages. The checks
	/// run from the smallest bound upward, so a page lands in the first block whose upper bound it
	/// is below.
	/// </summary>
	public static IMAGE	COLLECTION_IMAGE(	int page) {
		// Pages below 50, including 0 and any negative value, use COLLECTION1; page 49 is the last
		// page here.
		if(page<50)		return IMAGE.COLLECTION1;
		// Pages 50 to 99 use COLLECTION2; page 50 is the first and page 99 the last.
		if(page<100)	return IMAGE.COLLECTION2;
		// Everything from 100 upward uses COLLECTION3 with no upper cap, so page 100 and page 1000
		// both land here.
		return							 IMAGE.COLLECTION3;
	}
	/// <summary>
	/// Splits wallpaper IDs between two atlases at 66, with the same first-match style as
	/// COLLECTION_IMAGE.
	/// </summary>
	public static IMAGE	WALLPAPER_IMAGE(	int wallpaperID) {
		// IDs below 66, including negative ones, use WALLPAPER; 65 is the last ID here.
		if(wallpaperID<66)	return IMAGE.WALLPAPER;
		// 66 and above use WALLPAPER2, with no upper limit.
		return				IMAGE.WALLPAPER2;
	}

	#endregion	// アセットバンドル情報 --

	#region Prefab

	//	enum PREFAB型
	public static readonly string[] LOAD_PREFABSSALL = {
		"",										// NONE
		"Prefabs/P_UISprite",					// UISPRITE
		"Prefabs/P_UILabel",					// UILABEL
		"Prefabs/P_UIImageButton",				// UIIMAGEBUTTON
		"Prefabs/P_UIInput",					// UIINPUT
		"Prefabs/P_JellyImageButton",			// JELLYIMAGEBUTTON
		"Prefabs/P_JellyImageTextButton",		// JELLYIMAGETEXTBUTTON
		"Prefabs/P_GetScoreEffect",				// GETSCOREEFFECT
		"Prefabs/P_GetTimeEffect",				// GETTIMEEFFECT
		"Prefabs/P_OneShotAnime",				// ONESHOTANIME
		"Prefabs/P_OneShotAnime_AL",			// ONESHOTANIME_AL
		"Prefabs/P_OneShotAnime_ER",			// ONESHOTANIME_ER
		"Prefabs/P_LoopAnime",					// LOOPANIME
		"Prefabs/P_PuzzleTile",					// PUZZLETILE
		"Prefabs/P_PuzzleAttribute",			// PUZZLEATTRIBUTE
		"Prefabs/P_PuzzleObject",				// PUZZLEOBJECT
		"Prefabs/P_SsSprite",					// SSSPRITE
		"Prefabs/R_MultiBF",					// MULTIBF
		"Prefabs/P_GetMoveNumEffect",			// GETMOVENUMEFFECT
	};

	//	ゲーム用に予めロードしておくプレハブ
	public static readonly PREFAB[] PRELOAD_PREFABS_GAME = {
		PREFAB.UISPRITE,
		PREFAB.UILABEL,
		PREFAB.UIIMAGEBUTTON,
		PREFAB.UIINPUT,
		PREFAB.JELLYIMAGEBUTTON,
		PREFAB.JELLYIMAGETEXTBUTTON,
		PREFAB.GETSCOREEFFECT,
		PREFAB.GETTIMEEFFECT,
		PREFAB.ONESHOTANIME,
		PREFAB.ONESHOTANIME_ER,
		PREFAB.LOOPANIME,
		PREFAB.PUZZLETILE,
		PREFAB.PUZZLEATTRIBUTE,
		PREFAB.PUZZLEOBJECT,
		PREFAB.SSSPRITE,
		PREFAB.MULTIBF,
		PREFAB.GETMOVENUMEFFECT,
	};

	/// <summary>
	/// Prefab identifiers. LOAD_PREFABSSALL above holds one path per member in the same order, with
	/// an empty string at position 0 for NONE, so the member's value indexes it: UISPRITE is 1 and
	/// picks Prefabs/P_UISprite, and GETMOVENUMEFFECT is 18 and picks the last path.
	/// PRELOAD_PREFABS_GAME lists the members meant to be loaded ahead for the game.
	/// </summary>
	public enum PREFAB {
		/// <summary>
		/// NONE = 0 matches the empty first LOAD_PREFABSSALL entry and is left out of
		/// PRELOAD_PREFABS_GAME.
		/// </summary>
		NONE = 0,
		UISPRITE,
		UILABEL,
		UIIMAGEBUTTON,
		UIINPUT,
		JELLYIMAGEBUTTON,
		JELLYIMAGETEXTBUTTON,
		GETSCOREEFFECT,
		GETTIMEEFFECT,
		ONESHOTANIME,
		/// <summary>
		/// Apart from NONE, ONESHOTANIME_AL is the only member missing from PRELOAD_PREFABS_GAME;
		/// its siblings ONESHOTANIME and ONESHOTANIME_ER are both in that list.
		/// </summary>
		ONESHOTANIME_AL,
		ONESHOTANIME_ER,
		LOOPANIME,
		PUZZLETILE,
		PUZZLEATTRIBUTE,
		PUZZLEOBJECT,
		SSSPRITE,
		/// <summary>
		/// MULTIBF's path uses an R_ prefix (Prefabs/R_MultiBF), where every other prefab path uses
		/// P_.
		/// </summary>
		MULTIBF,
		/// <summary>
		/// Last member. A new prefab needs its path appended to LOAD_PREFABSSALL at the matching
		/// position; adding it to PRELOAD_PREFABS_GAME is a separate choice.
		/// </summary>
		GETMOVENUMEFFECT,
	}

	#endregion	// Prefab
	
	#region AnimationData

	//	ANIMATION_KIND,
	//	 NONEはなにもなし

	//	種類, animationファイル名, 予めロードしておくか？
	public static AnimationData[]	AnimationDatas = new AnimationData[] {
		new AnimationData(ANIMATION_KIND.NONE, "", false),	// −1〜0 : 使ってないANIMATION_KIND分の領域をとる
		
		// 0.ドロップ //
		new AnimationData(ANIMATION_KIND.UI, "drop_afterChange_ssa", true),                      // 0.通常ドロップ＋追加効果の強調
		new AnimationData(ANIMATION_KIND.UI, "drop_normalExplosion_ssa", true),                  // 1.通常ドロップ落下時の消滅
		new AnimationData(ANIMATION_KIND.UI, "drop_glow_appeal_ssa", true),                      // 2.戦記ドロップ＋追加効果の強調
		new AnimationData(ANIMATION_KIND.UI, "drop_glow_bombWait_ssa", true),                    // 3.爆弾ドロップ待機
		new AnimationData(ANIMATION_KIND.UI, "drop_glow_tap_ssa", true),                         // 4.ドロップ＋効果の強調
		new AnimationData(ANIMATION_KIND.UI, "drop_landing_ssa", true),                          // 5.ドロップ着弾の瞬間
		new AnimationData(ANIMATION_KIND.UI, "drop_normal_ssa", true),                           // 6.通常ドロップ常時ループ
		new AnimationData(ANIMATION_KIND.UI, "drop_waitSpecial_A_ssa", true),                    // 7.空中で待機中の追加効果
		new AnimationData(ANIMATION_KIND.UI, "drop_waitMaterial_A_ssa", true),                   // 8.ドロップ着弾後の材料待機
		new AnimationData(ANIMATION_KIND.UI, "drop_clock_count0_A_ssa", true),                   //
		new AnimationData(ANIMATION_KIND.UI, "efc_CakeA12_A_ssa", true),                         // 9.ケーキA:ドロップ成長1-2・３-４発生
		new AnimationData(ANIMATION_KIND.UI, "efc_CakeA23_A_ssa", true),                         // 10.ケーキA:ドロップ成長2-3発生
		new AnimationData(ANIMATION_KIND.UI, "efc_CakeA34_A_ssa", true),                         // 11.ケーキA:ドロップ成長4-4（通常ドロップに）発生
		new AnimationData(ANIMATION_KIND.UI, "efc_CakeB12_A_ssa", true),                         // 12.ケーキB:ドロップ成長1-2・３-４発生
		new AnimationData(ANIMATION_KIND.UI, "efc_CakeB23_A_ssa", true),                         // 13.ケーキB:ドロップ成長2-3発生
		new AnimationData(ANIMATION_KIND.UI, "efc_CakeB34_A_ssa", true),                         // 14.ケーキB:ドロップ成長4-4（通常ドロップに）発生
		new AnimationData(ANIMATION_KIND.UI, "efc_CakeC12_A_ssa", true),                         // 15.ケーキC:ドロップ成長1-2・３-４発生
		new AnimationData(ANIMATION_KIND.UI, "efc_CakeC23_A_ssa", true),                         // 16.ケーキC:ドロップ成長2-3発生
		new AnimationData(ANIMATION_KIND.UI, "efc_CakeC34_A_ssa", true),                         // 17.ケーキC:ドロップ成長3-4（通常ドロップに）発生
		new AnimationData(ANIMATION_KIND.UI, "efc_CakeD12_A_ssa", true),                         // 18.ケーキD:ドロップ成長1-2・３-４発生
		new AnimationData(ANIMATION_KIND.UI, "efc_CakeD23_A_ssa", true),                         // 19.ケーキD:ドロップ成長2-3発生
		new AnimationData(ANIMATION_KIND.UI, "efc_CakeD34_A_ssa", true),                         // 20.ケーキD:ドロップ成長3-4（通常ドロップに）発生
		new AnimationData(ANIMATION_KIND.UI, "efc_cakeFinish_A_ssa", true),                      // 21.ケーキX：成長終了（消えてなくなる）
		new AnimationData(ANIMATION_KIND.UI, "efc_Popcorn_down1_A_ssa", true),                   // 22.ドロップポップコーン1x1:ダウン時のエフェクト
		new AnimationData(ANIMATION_KIND.UI, "efc_Popcorn_down2_A_ssa", true),                   // 23.ドロップポップコーン2x2:ダウン時のエフェクト
		new AnimationData(ANIMATION_KIND.UI, "efc_Popcorn_up1_A_ssa", true),                     // 24.ドロップポップコーン1x1:アップ時のエフェクト
		new AnimationData(ANIMATION_KIND.UI, "efc_Popcorn_up2_A_ssa", true),                     // 25.ドロップポップコーン2x2:アップ時のエフェクト
		new AnimationData(ANIMATION_KIND.UI, "efc_PopcornExplosion_A_ssa", true),                // 26.ドロップポップコーン:起爆（３マッチ）
		new AnimationData(ANIMATION_KIND.UI, "cannon_switch_A_ssa", true),                       // 27.ドロップキャノン:スイッチ
		new AnimationData(ANIMATION_KIND.UI, "cannon_idle_N_ssa", true),                         // 28.ドロップキャノン:ニュートラル
		new AnimationData(ANIMATION_KIND.UI, "cannon_idle_E_ssa", true),                         // 29.ドロップキャノン:イースト
		new AnimationData(ANIMATION_KIND.UI, "cannon_idle_S_ssa", true),                         // 30.ドロップキャノン:サウス
		new AnimationData(ANIMATION_KIND.UI, "cannon_idle_W_ssa", true),                         // 31.ドロップキャノン:ウエスト
		new AnimationData(ANIMATION_KIND.UI, "cannon_launch_N_ssa", true),                       // 32.ドロップキャノン:ニュートラル発射
		new AnimationData(ANIMATION_KIND.UI, "cannon_launch_E_ssa", true),                       // 33.ドロップキャノン:イースト発射
		new AnimationData(ANIMATION_KIND.UI, "cannon_launch_S_ssa", true),                       // 34.ドロップキャノン:サウス発射
		new AnimationData(ANIMATION_KIND.UI, "cannon_launch_W_ssa", true),                       // 35.ドロップキャノン:ウエスト発射
		new AnimationData(ANIMATION_KIND.UI, "cannon_move_NE_ssa", true),                        // 36.ドロップキャノン:ニュートラル→イースト
		new AnimationData(ANIMATION_KIND.UI, "cannon_move_ES_ssa", true),                        // 37.ドロップキャノン:イースト  →サウス
		new AnimationData(ANIMATION_KIND.UI, "cannon_move_SW_ssa", true),                        // 38.ドロップキャノン:サウス    →ウエスト
		new AnimationData(ANIMATION_KIND.UI, "cannon_move_WN_ssa", true),                        // 39.ドロップキャノン:ウエスト  →ニュートラル
		new AnimationData(ANIMATION_KIND.UI, "warpin_idle_ssa", true),                           // 40.ドロップワープイン
		new AnimationData(ANIMATION_KIND.UI, "warpout_idle_ssa", true),                          // 41.ドロップワープアウト
		new AnimationData(ANIMATION_KIND.UI, "lemonade_add_01_ssa", true),                       // 42.ドロップレモンジュース:0→1
		new AnimationData(ANIMATION_KIND.UI, "lemonade_add_12_ssa", true),                       // 43.ドロップレモンジュース:1→2
		new AnimationData(ANIMATION_KIND.UI, "lemonade_add_23_ssa", true),                       // 44.ドロップレモンジュース:2→3
		new AnimationData(ANIMATION_KIND.UI, "lemonade_add_fin_ssa", true),                      // 45.ドロップレモンジュース:3→4
		new AnimationData(ANIMATION_KIND.UI, "lemonade_idle_00_ssa", true),                      // 46.ドロップレモンジュース:状態=0
		new AnimationData(ANIMATION_KIND.UI, "lemonade_idle_01_ssa", true),                      // 47.ドロップレモンジュース:状態=1
		new AnimationData(ANIMATION_KIND.UI, "lemonade_idle_02_ssa", true),                      // 48.ドロップレモンジュース:状態=2
		new AnimationData(ANIMATION_KIND.UI, "lemonade_idle_03_ssa", true),                      // 49.ドロップレモンジュース:状態=3
		new AnimationData(ANIMATION_KIND.UI, "lemonade_add_fin_ssa", true),                      // 50.ドロップレモンジュース:状態=4
		new AnimationData(ANIMATION_KIND.UI, "lemonade_return_00_ssa", true),                    // 51.ドロップレモンジュース：状態=3-2:状態=2-1（アニメ流用に注意）
		new AnimationData(ANIMATION_KIND.UI, "manpuku_bar_A_ssa", true),                         // 52.ドロップ満腹：プレイヤーへの被害のゲージ
		new AnimationData(ANIMATION_KIND.UI, "harapeco_idle_00_ssa", true),                      // 53.ドロップ腹ペコ：idle 口を開けたり閉じたり
		new AnimationData(ANIMATION_KIND.UI, "harapeco_idle_01_ssa", true),                      // 54.ドロップ腹ペコ：待機0ーー＞1         怒っていない
		new AnimationData(ANIMATION_KIND.UI, "harapeco_idle_in_ssa", true),                      // 55.ドロップ腹ペコ：待機流し込み
		new AnimationData(ANIMATION_KIND.UI, "harapeco_ang_00_ssa", true),                       // 56.ドロップ腹ペコ：アニメ0.5 怒っていない→怒った
		new AnimationData(ANIMATION_KIND.UI, "harapeco_ang_01_ssa", true),                       // 57.ドロップ腹ペコ：アニメ0  怒った待機                 開始0.26 終了0.33
		new AnimationData(ANIMATION_KIND.UI, "harapeco_getdrop_00_ssa", true),                   // 58.ドロップ腹ペコ：ドロップを食べる
		new AnimationData(ANIMATION_KIND.UI, "harapeco_stuff_00_ssa", true),                     // 59.ドロップ腹ペコ：タオルを詰める1.5.バグで困る
		new AnimationData(ANIMATION_KIND.UI, "harapeco_stuff_in_ssa", true),                     // 60.ドロップ腹ペコ　タオルを詰める流し込みで使う
		new AnimationData(ANIMATION_KIND.UI, "harapeco_4_3_ssa", true),                          // 61.ドロップ腹ペコ：アニメ3.4 gauge4-->3
		new AnimationData(ANIMATION_KIND.UI, "harapeco_3_2_ssa", true),                          // 62.ドロップ腹ペコ：アニメ3.4 gauge3-->2
		new AnimationData(ANIMATION_KIND.UI, "harapeco_2_1_ssa", true),                          // 63.ドロップ腹ペコ：アニメ3.4 gauge2-->1
		new AnimationData(ANIMATION_KIND.UI, "harapeco_1_1_ssa", true),                          // 64.ドロップ腹ペコ：アニメ3.4 gauge1-->1
		new AnimationData(ANIMATION_KIND.UI, "efc_dropbrake_A_ssa", true),                       //
		new AnimationData(ANIMATION_KIND.UI, "efc_marshmallowBouncing_A_ssa", true),             // 65.ドロップマシュマロ: 起爆屈折
		new AnimationData(ANIMATION_KIND.UI, "efc_marshmallowExplosion_A_ssa", true),            // 66.ドロップマシュマロ: 起爆起点
		new AnimationData(ANIMATION_KIND.UI, "efc_marshmallow2Bouncing_A_ssa", true),            // 67.ドロップマシュマロ2 : 起爆屈折（ちょっとおいしそう）
		new AnimationData(ANIMATION_KIND.UI, "efc_marshmallow2Explosion_A_ssa", true),           // 68.ドロップマシュマロ2 : 起爆起点
		new AnimationData(ANIMATION_KIND.UI, "efc_Popcorn_S_down1_A_ssa", true),                 // 69.ドロップマシュマロ2 : ダウン時のエフェクト
		new AnimationData(ANIMATION_KIND.UI, "efc_Popcorn_S_up1_A_ssa", true),                   // 70.ドロップマシュマロ2 : アップ時のエフェクト（ドロップアニメは無し）
		new AnimationData(ANIMATION_KIND.UI, "efc_balloon_appear_A_ssa", true),                  // 71.ドロップ風船×5
		new AnimationData(ANIMATION_KIND.UI, "efc_balloon_explosion_A_ssa", true),               // 72.
		new AnimationData(ANIMATION_KIND.UI, "efc_balloon_get_A_ssa", true),                     // 73.
		new AnimationData(ANIMATION_KIND.UI, "efc_balloon_idle_A_ssa", true),                    // 74.
		new AnimationData(ANIMATION_KIND.UI, "efc_balloon_lose_A_ssa", true),                    // 75.
		new AnimationData(ANIMATION_KIND.UI, "efc_balloon_stand_generate_A_ssa", true),          // 76.
		new AnimationData(ANIMATION_KIND.UI, "efc_balloon_wall_idle_A_ssa", true),               // 77.
		new AnimationData(ANIMATION_KIND.UI, "efc_balloon_wall_idle_A_1_ssa", true),             // 78.
		new AnimationData(ANIMATION_KIND.UI, "efc_balloon_null_A_ssa", true),                    //
		new AnimationData(ANIMATION_KIND.UI, "efc_generator01_A_ssa", true),                     // 79.ドロップ 工房１：ドロップ形態：変形準備ー＞１ー＞２
		new AnimationData(ANIMATION_KIND.UI, "efc_generator02_A_ssa", true),                     // 80.ドロップ 工房２：ドロップ形態：変形準備ー＞１
		new AnimationData(ANIMATION_KIND.UI, "efc_generator03_A_ssa", true),                     // 81.ドロップ 工房３：ドロップ形態：変形準備ー＞１ー＞２
		new AnimationData(ANIMATION_KIND.UI, "efc_generator04_A_ssa", true),                     // 82.ドロップ 工房４：ドロップ形態：変形準備ー＞１
		new AnimationData(ANIMATION_KIND.UI, "efc_generatorIdle_A_ssa", true),                   // 83.ドロップ 工房：ドロップ効果待機
		new AnimationData(ANIMATION_KIND.UI, "efc_conveyorMove03_A_ssa", true),                  // 84.ドロップ 生クリーム作りのベルトコンベア（低速）
		new AnimationData(ANIMATION_KIND.UI, "efc_conveyorMove03_B_ssa", true),                  // 85.ドロップ 生クリーム作りのベルトコンベア（低速）
		new AnimationData(ANIMATION_KIND.UI, "efc_conveyorMove01_A_ssa", true),                  // 86.ドロップ 水のベルトコンベア（遅い）
		new AnimationData(ANIMATION_KIND.UI, "efc_conveyorMove02_A_ssa", true),                  // 87.ドロップ 水のベルトコンベア（速い）
		new AnimationData(ANIMATION_KIND.UI, "efc_soda_down1_A_ssa", true),                      // 88.ドロップ 炭酸水　ベースドロップ１、　ダウン待機
		new AnimationData(ANIMATION_KIND.UI, "efc_soda_down2_A_ssa", true),                      // 89.ドロップ 炭酸水  派生ドロップ２、　ダウン待機
		new AnimationData(ANIMATION_KIND.UI, "efc_soda_up1_A_ssa", true),                        // 90.ドロップ 炭酸水　ベースドロップ１、　アップ待機
		new AnimationData(ANIMATION_KIND.UI, "efc_soda_up2_A_ssa", true),                        // 91.ドロップ 炭酸水  派生ドロップ２、　アップ待機
		new AnimationData(ANIMATION_KIND.UI, "efc_sodaExplosion_A_ssa", true),                   // 92.ドロップ 炭酸水：　爆発
		new AnimationData(ANIMATION_KIND.UI, "efc_butterflyIdle_A_ssa", true),                   // 93.ドロップバタフライ：待機
		new AnimationData(ANIMATION_KIND.UI, "efc_butterflyMove_A_ssa", true),                   // 94.ドロップバタフライ：退場
		new AnimationData(ANIMATION_KIND.UI, "efc_butterflyMove_B_ssa", true),                   // 95.ドロップバタフライ：入場
		new AnimationData(ANIMATION_KIND.UI, "efc_afterChange_A_ssa", true),                     // 96.ドロップ追加効果エフェクト（成長・ギフト出現）
		new AnimationData(ANIMATION_KIND.UI, "efc_bombExplosion_A_ssa", true),                   // 97.ドロップ追加効果発動エフェクト　爆弾爆発
		new AnimationData(ANIMATION_KIND.UI, "efc_changeCursor_A_ssa", true),                    // 98.エフェクト交換カーソル
		new AnimationData(ANIMATION_KIND.UI, "efc_normalExplosion_A_ssa", true),                 // 99.エフェクト 通常ドロップの自然崩壊
		new AnimationData(ANIMATION_KIND.UI, "efc_jellyExplosion_A_ssa", true),                  // 100.エフェクト ドロップジェリーの自然崩壊
		new AnimationData(ANIMATION_KIND.UI, "efc_cookieExplosion_A_ssa", true),                 // 101.エフェクト：クッキーの自然崩壊
		new AnimationData(ANIMATION_KIND.UI, "efc_chocolateExplosion_A_ssa", true),              // 102.エフェクト：チョコレートの自然崩壊
		new AnimationData(ANIMATION_KIND.UI, "efc_ribbonExplosion_A_ssa", true),                 // 103.エフェクト：リボンの自然崩壊
		new AnimationData(ANIMATION_KIND.UI, "efc_ribbon02Explosion_A_ssa", true),               // 104.エフェクト：リボン（マカロン）の自然崩壊
		new AnimationData(ANIMATION_KIND.UI, "efc_stripe_H_ssa", true),                          // 105.エフェクト：タオル（横）の光追加
		new AnimationData(ANIMATION_KIND.UI, "efc_bombStripe_H_ssa", true),                      // 106.エフェクト：爆弾×助手（全般）の組み合わせ
		new AnimationData(ANIMATION_KIND.UI, "efc_rainbowDebris_A_ssa", true),                   // 107.エフェクト：破片　	ＷＳ14_純和風ドロップF（ = ねじりドーナツ）
		new AnimationData(ANIMATION_KIND.UI, "efc_ExplosionR_A_ssa", true),                      // 108.エフェクト 虹ドロップの自然崩壊
		new AnimationData(ANIMATION_KIND.UI, "efc_specialEntry_A_ssa", true),                    // 109.エフェクト 特殊ドロップワープイン
		new AnimationData(ANIMATION_KIND.UI, "efc_rainbowExplosion_A_ssa", true),                // 110.エフェクト 虹ドロップワープアウト
		new AnimationData(ANIMATION_KIND.UI, "efc_footprintEntry_A_ssa", true),                  // 111.エフェクト 足跡ドロップワープイン
		new AnimationData(ANIMATION_KIND.UI, "efc_jewelIdle_A_ssa", true),                       // 112.エフェクト ジュエルイフェクト
		new AnimationData(ANIMATION_KIND.UI, "efc_pearlIdle_A_ssa", true),                       // 113.エフェクト パールイフェクト
		new AnimationData(ANIMATION_KIND.UI, "efc_shellExplosion_A_ssa", true),                  // 114.エフェクト パール貝通常エフェクト
		new AnimationData(ANIMATION_KIND.UI, "efc_shell02Explosion_A_ssa", true),                // 115.エフェクト パール貝グリッターエフェクト
		new AnimationData(ANIMATION_KIND.UI, "efc_silkhatIdle_A_ssa", true),                     // 116.エフェクト シルクハットイフェクト
		new AnimationData(ANIMATION_KIND.UI, "efc_silkhatChange1_A_ssa", true),                  // 117.エフェクト シルクハット変化爆発
		new AnimationData(ANIMATION_KIND.UI, "efc_silkhatChange2_A_ssa", true),                  // 118.エフェクト シルクハット復元爆発
		new AnimationData(ANIMATION_KIND.UI, "efc_clock_num_A_ssa", true),                       // 119.エフェクト 時計上の数字の出現
		new AnimationData(ANIMATION_KIND.UI, "efc_clock_count_A_ssa", true),                     // 123.エフェクトタイマー：カウントアップ＆カウントダウンリング
		new AnimationData(ANIMATION_KIND.UI, "efc_clock_count_num_A_ssa", true),                 // 124.エフェクトタイマー：カウントアップ＆カウントダウン　下の数字の出現
		new AnimationData(ANIMATION_KIND.UI, "efc_clockCountLow_A_ssa", true),                   // 125.エフェクトタイマー：カウントダウン＆タイムアップ前警告
		new AnimationData(ANIMATION_KIND.UI, "efc_clock_count0_A_ssa", true),                    // 126.エフェクトタイマ：カウントダウン＆タイムアップ爆発
		new AnimationData(ANIMATION_KIND.UI, "efc_clock_count0_front_A_ssa", true),              // 127.エフェクトタイマー：カウントダウン＆カウント枠：タイムアップ直前の白フラッシュ
		new AnimationData(ANIMATION_KIND.UI, "efc_heartExplosion_A_ssa", true),                  // 128.エフェクト ハートの爆発
		new AnimationData(ANIMATION_KIND.UI, "efc_heart_reach_A_ssa", true),                     // 129.エフェクト ドロップハート：リーチかかったとき
		new AnimationData(ANIMATION_KIND.UI, "efc_cannon_launch_A_ssa", true),                   // 130.エフェクト キャノンドロップ　着弾エフェクト
		new AnimationData(ANIMATION_KIND.UI, "efc_ScandyExplosion_A_ssa", true),                 // 131.エフェクト：時間ドロップの自然崩壊
		new AnimationData(ANIMATION_KIND.UI, "efc_macaron_num_A_ssa", true),                     // 132.エフェクト:手数　エフェクト
		new AnimationData(ANIMATION_KIND.UI, "efc_sugerlight_A_ssa", true),                      // 133.エフェクト:マシュマロ爆発の白フラッシュ
		new AnimationData(ANIMATION_KIND.UI, "efc_whitechocolateExplosion_A_ssa", true),         // 134.エフェクト:ホワイトチョコの爆発

		// 4.テキスト：エフェクト //
		new AnimationData(ANIMATION_KIND.UI, "text_COOL_A_ssa", false),                          // 135
		new AnimationData(ANIMATION_KIND.UI, "text_EXCELLENT_A_ssa", false),                     // 136
		new AnimationData(ANIMATION_KIND.UI, "text_GOODJOB_A_ssa", false),                       // 137
		new AnimationData(ANIMATION_KIND.UI, "text_HAPPINESS_A_ssa", false),                     // 138
		new AnimationData(ANIMATION_KIND.UI, "text_LEVELCLEAR_A_ssa", false),                    // 139

		new AnimationData(ANIMATION_KIND.UI, "efc_wsExplosion_A_ssa", true),                    // 140.エフェクト ＷＳ１４ｐ ポインテッド 爆発
		new AnimationData(ANIMATION_KIND.UI, "woodstockSE_standing_ssa", true),                 // 141.エフェクト ウッドストックＳＥ 立ちビー
		new AnimationData(ANIMATION_KIND.UI, "woodstockSE_walking_ssa", true),                  // 142.エフェクト ウッドストックＳＥ 歩きビー
		new AnimationData(ANIMATION_KIND.UI, "woodstockSE_flying_ssa", true),                   // 143.エフェクト ウッドストックＳＥ 飛びビー

		// 6.HUD //
		new AnimationData(ANIMATION_KIND.LOCALIZEUI, "itemText_A_ssa", false),                  // 144
		new AnimationData(ANIMATION_KIND.LOCALIZEUI, "booster_kick_A_ssa", false),              // 145
		new AnimationData(ANIMATION_KIND.LOCALIZEUI, "booster_punch_A_ssa", false),             // 146
		new AnimationData(ANIMATION_KIND.LOCALIZEUI, "booster_golf_A_ssa", false),              // 147
		new AnimationData(ANIMATION_KIND.LOCALIZEUI, "booster_wsplus_A_ssa", false),            // 148
		new AnimationData(ANIMATION_KIND.LOCALIZEUI, "booster_change_A_ssa", false),            // 149
		new AnimationData(ANIMATION_KIND.LOCALIZEUI, "booster_hammer_A_ssa", false),            // 150
		new AnimationData(ANIMATION_KIND.LOCALIZEUI, "text_wsBonus_A_ssa", true),                // 151
		new AnimationData(ANIMATION_KIND.LOCALIZEUI, "text_shuffle_A_ssa", false),              // 152

		new AnimationData(ANIMATION_KIND.UI, "efc_sp_rainbowExplosion_A_ssa", false),              // 153

		// 7.マップ上のエフェクト //
		new AnimationData(ANIMATION_KIND.MAPEFFECT, "map_01_route_A_ssa", false),                 // 156
		new AnimationData(ANIMATION_KIND.MAPEFFECT, "map_02_route_A_ssa", false),                 // 157
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "map_Snoopy_stand_ssa", false),                      // 158
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "map_Snoopy_walk_ssa", false),                       // 159
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_cb01_idle_ssa", false),                          // 160
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_cb01_tapped_ssa", false),                        // 161
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_li01_idle_ssa", false),                          // 162
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_li01_tapped_ssa", false),                        // 163
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_lu01_idle_ssa", false),                          // 164
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_lu01_tapped_ssa", false),                        // 165
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_lu02_idle_ssa", false),                          // 166
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_lu02_tapped_ssa", false),                        // 167
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_ma01_idle_ssa", false),                          // 168
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_ma01_tapped_ssa", false),                        // 169
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_pp01_idle_ssa", false),                          // 170
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_pp01_tapped_ssa", false),                        // 171
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_sp01_idle_ssa", false),                          // 172
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_sp01_tapped_ssa", false),                        // 173
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_rr01_idle_ssa", false),                          // 174
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_rr01_tapped_ssa", false),                        // 175
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_ol01_idle_ssa", false),                          // 176
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_ol01_tapped_ssa", false),                        // 177
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_fr01_idle_ssa", false),                          // 178
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_fr01_tapped_ssa", false),                        // 179
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_sb01_idle_ssa", false),                          // 180
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_sb01_tapped_ssa", false),                        // 181
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_cb02_idle_ssa", false),                          // 182
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_cb02_tapped_ssa", false),                        // 183
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_tw01_idle_ssa", false),                          // 184
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_tw01_tapped_ssa", false),                        // 185
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_ps01_idle_ssa", false),                          // 186
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_ps01_tapped_ssa", false),                        // 187
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_ws_dance_idle_ssa", false),                      // 188
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_ws_dance_tapped_ssa", false),                    // 189
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_ws_dance_none_A_ssa", false),                    // 190
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_ws_fly_idle_ssa", false),                        // 191
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_ws_fly_tapped_ssa", false),                      // 192
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_ws_fly_none_A_ssa", false),                      // 193
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_ws_sleep_idle_ssa", false),                      // 194
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_ws_sleep_tapped_ssa", false),                    // 195
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_ws_sleep_none_A_ssa", false),                    // 196
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_ws_stand_idle_ssa", false),                      // 197
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_ws_stand_tapped_ssa", false),                    // 198
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_ws_stand_none_A_ssa", false),                    // 199
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_ws_walk_idle_ssa", false),                       // 200
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_ws_walk_tapped_ssa", false),                     // 201
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_ws_walk_none_A_ssa", false),                     // 202
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_ws_hr_fly_idle_ssa", false),                     // 203
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_ws_hr_fly_tapped_ssa", false),                   // 204
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_ws_rm_fly_idle_ssa", false),                     // 205
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_ws_rm_fly_tapped_ssa", false),                   // 206
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_ws_hr_dance_idle_ssa", false),                   // 207
		new AnimationData(ANIMATION_KIND.ACCESSORIES, "ac_ws_rm_dance_idle_ssa", false),                    // 208
		new AnimationData(ANIMATION_KIND.MAPEFFECT, "map_cloud_A_ssa", true),                      // 209
		new AnimationData(ANIMATION_KIND.MAPEFFECT, "map_tile_A_ssa", true),                       // 210
		new AnimationData(ANIMATION_KIND.MAPEFFECT, "top_bg_A_ssa", false),                        // 211
		new AnimationData(ANIMATION_KIND.MAPEFFECT, "efc_comprainbow_00_ssa", false),              // 212
		new AnimationData(ANIMATION_KIND.MAPEFFECT, "cloud_all_idle_ssa", false),                  // 213
		new AnimationData(ANIMATION_KIND.MAPEFFECT, "efc_areaReleace_A_ssa", false),               // 214
		new AnimationData(ANIMATION_KIND.MAPEFFECT, "efc_acReleace_A_ssa", false),                 // 215
		new AnimationData(ANIMATION_KIND.MAPEFFECT, "efc_compstar_00_ssa", false),                 // 216
		new AnimationData(ANIMATION_KIND.MAPEFFECT, "mapend_01_idle_ssa", true),                  // 217
		new AnimationData(ANIMATION_KIND.MAPEFFECT, "mapend_01_release_ssa", true),               // 218
		new AnimationData(ANIMATION_KIND.MAPEFFECT, "sns_icon_A_ssa", true),                       // 219
		new AnimationData(ANIMATION_KIND.LOCALIZEMAPEFFECT, "text_mapClear_A_ssa", false),          // 220
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "efc_rewardshineA_01_ssa", false),          // 221
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "efc_rewardshineB_02_ssa", false),          // 222
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "efc_rewardshineB_03_ssa", false),          // 223

		// 8.マルチプレイ //
		new AnimationData(ANIMATION_KIND.MULTIPLAY, "cloud_idle_ssa", false),                      // 224
		new AnimationData(ANIMATION_KIND.MULTIPLAY, "box_idle_A_ssa", false),                      // 225
		new AnimationData(ANIMATION_KIND.MULTIPLAY, "box_open_A_ssa", false),                      // 226
		new AnimationData(ANIMATION_KIND.MULTIPLAY, "char_flagWS_idle_ssa", false),                // 227
		new AnimationData(ANIMATION_KIND.MULTIPLAY, "char_raceWS_idle_ssa", false),                // 228
		new AnimationData(ANIMATION_KIND.MULTIPLAY, "char_raceWS_lose_ssa", false),                // 229
		new AnimationData(ANIMATION_KIND.MULTIPLAY, "char_raceWS_win_ssa", false),                 // 230
		new AnimationData(ANIMATION_KIND.MULTIPLAY, "char_raceWS_crisis_ssa", false),              // 231
		new AnimationData(ANIMATION_KIND.MULTIPLAY, "char_raceWS_dash_loop_ssa", false),           // 232
		new AnimationData(ANIMATION_KIND.MULTIPLAY, "char_raceWS_dash_start_ssa", false),          // 233
		new AnimationData(ANIMATION_KIND.MULTIPLAY, "char_raceWS_sleep_ssa", false),               // 234
		new AnimationData(ANIMATION_KIND.MULTIPLAY, "text_START_A_ssa", false),                    // 235

		// 12.タップ演出 //
		new AnimationData(ANIMATION_KIND.MAPEFFECT, "pt_curtain_open_ssa", true),                  // 256

		// 13.お買得UI //
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "lbl_sale_L_ssa", true),                    // 257
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "lbl_sale_R_ssa", true),                    // 258
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "lbl_sale_tag_A_ssa", true),                // 259
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "lbl_sale_off_A_ssa", true),                // 260
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "sale_balloon_A_ssa", true),                // 261

		// 14.体験バッジ //
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "trialBadge_A_ssa", false),                 // 262
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "trialBadge_B_A_ssa", false),               // 263
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "trialBadge_C_A_ssa", false),               // 264
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "trialBadge_D_A_ssa", false),               // 265
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "trialBadge_get_A_ssa", false),             // 266
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "trialBadge_get_B_A_ssa", false),           // 267
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "trialBadge_mypage_ssa", false),            // 268
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "trialBadge_B_mypage_ssa", false),          // 269
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "trialBadge_C_mypage_ssa", false),          // 270
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "trialBadge_D_mypage_ssa", false),          // 271
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "trial_clear_A_ssa", false),                // 272

		// 15.お買得ダイアログ //
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "sale_dialog_idle_ssa", false),             // 273
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "lbl_phx_in_ssa", false),                   // 274
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "lbl_phx_A_ssa", false),                    // 275

		// 16.主人公メッセージガチャ //
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "garagara_idle_ssa", false),                // 276
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "garagara_turn_ssa", false),                // 277
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "garagara_resultA_in_ssa", false),          // 278
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "garagara_resultA_idle_ssa", false),        // 279
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "garagara_resultB_in_ssa", false),          // 280
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "garagara_resultB_idle_ssa", false),        // 281
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "garagara_prizelist_idle_ssa", false),      // 282
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "garagara_chance_A_ssa", false),            // 283

		// 17.ログインロッタリー CXD2195 //
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "efc_comickoma_open_ssa", false),           // 284

		// 18.惑星バッジ //
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "planetBadge_A_ssa", false),                    // 285
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "planetBadge_mypage_ssa", false),               // 286

		// 19.リザルト
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "result_baridle_A_ssa", false),                  // 287
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "result_star1_in_ssa", false),                   // 288
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "result_star1_idle_ssa", false),                 // 289
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "result_star2_in_ssa", false),                   // 290
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "result_star2_idle_ssa", false),                 // 291
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "result_star3_in_ssa", false),                   // 292
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "result_star3_idle_ssa", false),                 // 293
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "result_star1_lbl_in_ssa", false),               // 294
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "result_star1_lbl_idle_ssa", false),             // 295
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "result_star2_lbl_in_ssa", false),               // 296
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "result_star2_lbl_idle_ssa", false),             // 297
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "result_star3_lbl_in_ssa", false),               // 298
		new AnimationData(ANIMATION_KIND.ANIMATIONHUD, "result_star3_lbl_idle_ssa", false),             // 299

		// DLアトラス //
		new AnimationData(ANIMATION_KIND.DATADL, "cloud_A_ssa", false),                            // 300
		new AnimationData(ANIMATION_KIND.DATADL, "cloud_bottom_A_ssa", false),                     // 301
		new AnimationData(ANIMATION_KIND.DATADL, "sn_balloon_idle_ssa", false),                    // 302
		new AnimationData(ANIMATION_KIND.DATADL, "sn_balloon_tap_ssa", false),                     // 303
		new AnimationData(ANIMATION_KIND.DATADL, "ws_balloon_idle_ssa", false),                    // 304
		new AnimationData(ANIMATION_KIND.DATADL, "ws_balloon_tap01_ssa", false),                   // 305
		new AnimationData(ANIMATION_KIND.DATADL, "ws_balloon_tap02_ssa", false),                   // 306
		new AnimationData(ANIMATION_KIND.DATADL, "ws_balloon_tap03_ssa", false),                   // 307
		new AnimationData(ANIMATION_KIND.DATADL, "ws_fly_A_ssa", false),                           // 308
		new AnimationData(ANIMATION_KIND.DATADL, "ws_fly_B_ssa", false),                           // 309
		new AnimationData(ANIMATION_KIND.DATADL, "big_balloon_idle_ssa", false),                   // 310
		new AnimationData(ANIMATION_KIND.DATADL, "btn_dl_start_A_ssa", false),                     // 311

		new AnimationData(ANIMATION_KIND.NONE, "", false),	// Max
	};

    /// <summary>
    /// Animation identifiers. Each member's value is a position in AnimationDatas, which starts
    /// with a NONE placeholder at 0, lists the files in the same order as these members, and ends
    /// with another NONE placeholder at the position MAXNUM takes. The numbers in the trailing
    /// comments here and in the table are labels and often differ from the real values, so count
    /// positions from NONE = 0.
    /// </summary>
    public enum ANIMATION_INDEX {
		/// <summary>
		/// NONE = 0 lines up with the empty-name AnimationDatas entry of kind NONE. The first real
		/// animation, DROP_AFTER_CHANGE, therefore has value 1 even though its label reads 0.
		/// </summary>
		NONE = 0,

		// 0.ドロップ //
		DROP_AFTER_CHANGE,			// 0.通常ドロップ＋追加効果の強調
		/// <summary>
		/// Value 2, which picks drop_normalExplosion_ssa. Every entry in this drop block has its
		/// preload flag set to true.
		/// </summary>
		DROP_EXPLOSION,				// 1.通常ドロップ落下時の消滅
		DROP_GLOW_APPEAL,			// 2.戦記ドロップ＋追加効果の強調
		DROP_GLOW_BOM_WAIT,			// 3.爆弾ドロップ待機
		DROP_GLOW_TAP,				// 4.ドロップ＋効果の強調
		DROP_LANDING,				// 5.ドロップ着弾の瞬間
		DROP_NORMAL,				// 6.通常ドロップ常時ループ
		DROP_WAIT_SPECIAL,			// 7.空中で待機中の追加効果
		DROP_WAIT_MATERIAL,			// 8.ドロップ着弾後の材料待機
		/// <summary>
		/// Value 10, which picks drop_clock_count0_A_ssa, the table entry whose comment carries no
		/// number.
		/// </summary>
		DROP_TIMER_TIMEUP,			// 9.ドロップ：残り時間少し前に出る効果
		/// <summary>
		/// The twelve cake members come in groups of three per cake letter, A to D (12, 23, 34),
		/// followed by DROP_GROWNUP_FINISH. This is the same order as the efc_Cake files and
		/// efc_cakeFinish in the table.
		/// </summary>
		DROP_GROWNUP_A_12,			// 10.ケーキA:ドロップ成長1-2・３-４発生
		DROP_GROWNUP_A_23,			// 11.ケーキA:ドロップ成長2-3発生
		DROP_GROWNUP_A_34,			// 12.ケーキA:ドロップ成長4-4（通常ドロップに）発生
		DROP_GROWNUP_B_12,			// 13.ケーキB:ドロップ成長1-2・３-４発生
		DROP_GROWNUP_B_23,			// 14.ケーキB:ドロップ成長2-3発生
		DROP_GROWNUP_B_34,			// 15.ケーキB:ドロップ成長4-4（通常ドロップに）発生
		DROP_GROWNUP_C_12,			// 16.ケーキC:ドロップ成長1-2・３-４発生
		DROP_GROWNUP_C_23,			// 17.ケーキC:ドロップ成長2-3発生
		DROP_GROWNUP_C_34,			// 18.ケーキC:ドロップ成長3-4（通常ドロップに）発生
		DROP_GROWNUP_D_12,			// 19.ケーキD:ドロップ成長1-2・３-４発生
		DROP_GROWNUP_D_23,			// 20.ケーキD:ドロップ成長2-3発生
		DROP_GROWNUP_D_34,			// 21.ケーキD:ドロップ成長3-4（通常ドロップに）発生
		DROP_GROWNUP_FINISH,		// 22.ケーキX：成長終了（消えてなくなる）
		DROP_POPCORN_DOWN1,			// 23.ドロップポップコーン1x1:ダウン時のエフェクト
		DROP_POPCORN_DOWN2,			// 24.ドロップポップコーン2x2:ダウン時のエフェクト
		DROP_POPCORN_UP1,			// 25.ドロップポップコーン1x1:アップ時のエフェクト
		DROP_POPCORN_UP2,			// 26.ドロップポップコーン2x2:アップ時のエフェクト
		DROP_POPCORN_EXP,			// 27.ドロップポップコーン:起爆（３マッチ）
		/// <summary>
		/// Cannon block: one switch member, then four idle, four launch and four move members,
		/// thirteen in all. They match the thirteen cannon_ files in the table in order.
		/// </summary>
		CANNON_SWITCH_TRG,			// 28.ドロップキャノン:スイッチ
		CANNON_IDLE_N,				// 29.ドロップキャノン:ニュートラル
		CANNON_IDLE_E,				// 30.ドロップキャノン:イースト
		CANNON_IDLE_S,				// 31.ドロップキャノン:サウス
		CANNON_IDLE_W,				// 32.ドロップキャノン:ウエスト
		CANNON_LAUNCH_N,			// 33.ドロップキャノン:ニュートラル発射
		CANNON_LAUNCH_E,			// 34.ドロップキャノン:イースト発射
		CANNON_LAUNCH_S,			// 35.ドロップキャノン:サウス発射
		CANNON_LAUNCH_W,			// 36.ドロップキャノン:ウエスト発射
		CANNON_MOVE_NE,				// 37.ドロップキャノン:ニュートラル→イースト
		CANNON_MOVE_ES,				// 38.ドロップキャノン:イースト  →サウス
		CANNON_MOVE_SW,				// 39.ドロップキャノン:サウス    →ウエスト
		CANNON_MOVE_WN,				// 40.ドロップキャノン:ウエスト  →ニュートラル
		/// <summary>
		/// WARP_IN and WARP_OUT pick warpin_idle_ssa and warpout_idle_ssa.
		/// </summary>
		WARP_IN,					// 41.ドロップワープイン
		WARP_OUT,					// 42.ドロップワープアウト
		LEMONADE_ADD_01,			// 43.ドロップレモンジュース:0→1
		LEMONADE_ADD_12,			// 44.ドロップレモンジュース:1→2
		LEMONADE_ADD_23,			// 45.ドロップレモンジュース:2→3
		/// <summary>
		/// LEMONADE_ADD_FINISH and LEMONADE_IDEL_FINISH both pick lemonade_add_fin_ssa, so these
		/// two values share one file.
		/// </summary>
		LEMONADE_ADD_FINISH,		// 46.ドロップレモンジュース:3→4
		LEMONADE_IDEL_00,			// 47.ドロップレモンジュース:状態=0
		LEMONADE_IDEL_01,			// 48.ドロップレモンジュース:状態=1
		LEMONADE_IDEL_02,			// 49.ドロップレモンジュース:状態=2
		LEMONADE_IDEL_03,			// 50.ドロップレモンジュース:状態=3
		LEMONADE_IDEL_FINISH,		// 51.ドロップレモンジュース:状態=4
		/// <summary>
		/// LEMONADE_RETURN_23 picks lemonade_return_00_ssa; its label notes that the animation is
		/// reused for both the 3-2 and 2-1 steps.
		/// </summary>
		LEMONADE_RETURN_23,			// 52.ドロップレモンジュース：状態=3-2:状態=2-1（アニメ流用に注意）
		/// <summary>
		/// The HUNGRY_WS block has fourteen members. This first one, the gauge, picks
		/// manpuku_bar_A_ssa, and the members after it pick harapeco_ files until the last one.
		/// </summary>
		HUNGRY_WS_GAUGE,			// 53.ドロップ満腹：プレイヤーへの被害のゲージ
		HUNGRY_WS_IDLE0,			// 54.ドロップ腹ペコ：idle 口を開けたり閉じたり
		HUNGRY_WS_IDLE1,			// 55.ドロップ腹ペコ：待機0ーー＞1         怒っていない
		HUNGRY_WS_IDLE_IN,			// 56.ドロップ腹ペコ：待機流し込み
		HUNGRY_WS_ANGRY_IDLE0,		// 57.ドロップ腹ペコ：アニメ0.5 怒っていない→怒った
		HUNGRY_WS_ANGRY_IDLE1,		// 58.ドロップ腹ペコ：アニメ0  怒った待機                 開始0.26 終了0.33
		HUNGRY_WS_EATDROP,			// 59.ドロップ腹ペコ：ドロップを食べる
		HUNGRY_WS_STUFF,			// 60.ドロップ腹ペコ：タオルを詰める1.5.バグで困る
		HUNGRY_WS_STUFFIN,			// 61.ドロップ腹ペコ　タオルを詰める流し込みで使う
		HUNGRY_WS_DROPCHANGE_4_3,	// 62.ドロップ腹ペコ：アニメ3.4 gauge4-->3
		HUNGRY_WS_DROPCHANGE_3_2,	// 63.ドロップ腹ペコ：アニメ3.4 gauge3-->2
		HUNGRY_WS_DROPCHANGE_2_1,	// 64.ドロップ腹ペコ：アニメ3.4 gauge2-->1
		HUNGRY_WS_DROPCHANGE_1_1,	// 65.ドロップ腹ペコ：アニメ3.4 gauge1-->1
		/// <summary>
		/// HUNGRY_WS_DROPATTACK closes the block and picks efc_dropbrake_A_ssa, another table line
		/// with no number in its comment.
		/// </summary>
		HUNGRY_WS_DROPATTACK,		// 66.ドロップ腹ペコ：ドロップをタオルに詰めれる非発動待機
		/// <summary>
		/// Six marshmallow members follow. The last two, DROP_SMALLPOPCORN_DOWN1 and
		/// DROP_SMALLPOPCORN_UP1, pick the efc_Popcorn_S down and up files.
		/// </summary>
		MARSHMALLOW_HIT_STRIPE,		// 67.ドロップマシュマロ: 起爆屈折
		MARSHMALLOW_EXP,			// 68.ドロップマシュマロ: 起爆起点
		MARSHMALLOW2_HIT_STRIPE,	// 69.ドロップマシュマロ2 : 起爆屈折（ちょっとおいしそう）
		MARSHMALLOW2_EXP,			// 70.ドロップマシュマロ2 : 起爆起点
		DROP_SMALLPOPCORN_DOWN1,	// 71.ドロップマシュマロ2 : ダウン時のエフェクト
		DROP_SMALLPOPCORN_UP1,		// 72.ドロップマシュマロ2 : アップ時のエフェクト（ドロップアニメは無し）
		/// <summary>
		/// Nine balloon members map one to one onto the nine efc_balloon_ files, in this order:
		/// appear, explosion, get, idle, lose, stand_generate, wall_idle, wall_idle_A_1, null.
		/// </summary>
		BALOON_APPEAR,				// 73.ドロップ風船×5
		BALOON_EXPLOSION,			// 74.
		BALOON_GET,					// 75.
		BALOON_IDLE,				// 76.
		BALOON_LOSE,				// 77.
		BALOONSTAND_GENE,			// 78.
		BALOONWALL_IDLE,			// 79.
		BALOONWALL_HIT,				// 80.
		/// <summary>
		/// BALOON_NULL picks efc_balloon_null_A_ssa, the third table line without a number. Each
		/// such line still takes a position, which is one reason later labels drift from the real
		/// values.
		/// </summary>
		BALOON_NULL,				// 81.
		/// <summary>
		/// Five factory members pick efc_generator01 to efc_generator04, then efc_generatorIdle.
		/// </summary>
		CANDY_FACTORY1_2,			// 82.ドロップ 工房１：ドロップ形態：変形準備ー＞１ー＞２
		CANDY_FACTORY2_3,			// 83.ドロップ 工房２：ドロップ形態：変形準備ー＞１
		CANDY_FACTORY3_4,			// 84.ドロップ 工房３：ドロップ形態：変形準備ー＞１ー＞２
		CANDY_FACTORY4_1,			// 85.ドロップ 工房４：ドロップ形態：変形準備ー＞１
		CANDY_FACTORY4_IDLE,		// 86.ドロップ 工房４：ドロップ効果待機
		/// <summary>
		/// CONVEYOR_IN_0 and CONVEYOR_IN_1 pick efc_conveyorMove03_A and efc_conveyorMove03_B.
		/// CONVEYOR_MOVE_0 and CONVEYOR_MOVE_1 pick efc_conveyorMove01_A and efc_conveyorMove02_A.
		/// </summary>
		CONVEYOR_IN_0,				// 87.ドロップ 生クリーム作りのベルトコンベア（低速）
		CONVEYOR_IN_1,				// 88.ドロップ 生クリーム作りのベルトコンベア（低速）
		CONVEYOR_MOVE_0,			// 89.ドロップ 水のベルトコンベア（遅い）
		CONVEYOR_MOVE_1,			// 90.ドロップ 水のベルトコンベア（速い）
		/// <summary>
		/// Five soda members, two down, two up, then the explosion, in the same order as the
		/// efc_soda_ files.
		/// </summary>
		DROP_SODA_DOWN1,			// 91.ドロップ 炭酸水　ベースドロップ１、　ダウン待機
		DROP_SODA_DOWN2,			// 92.ドロップ 炭酸水  派生ドロップ２、　ダウン待機
		DROP_SODA_UP1,				// 93.ドロップ 炭酸水　ベースドロップ１、　アップ待機
		DROP_SODA_UP2,				// 94.ドロップ 炭酸水  派生ドロップ２、　アップ待機
		DROP_SODA_EXP,				// 95.ドロップ 炭酸水：　爆発
		/// <summary>
		/// BUTTERFLY_OUT picks efc_butterflyMove_A_ssa and BUTTERFLY_IN picks
		/// efc_butterflyMove_B_ssa.
		/// </summary>
		BUTTERFLY_IDLE,				// 96.ドロップバタフライ：待機
		BUTTERFLY_OUT,				// 97.ドロップバタフライ：退場
		BUTTERFLY_IN,				// 98.ドロップバタフライ：入場
		/// <summary>
		/// This starts twenty-three effect members, from EFFECT_AFTER_CHANGE to
		/// EFFECT_SILK_HAT_REVERT, which match twenty-three efc_ files in order, all preloaded.
		/// </summary>
		EFFECT_AFTER_CHANGE,		// 99.ドロップ追加効果エフェクト（成長・ギフト出現）
		EFFECT_BOMB_EXPLOSION,		// 100.ドロップ追加効果発動エフェクト　爆弾爆発
		EFFECT_CHANGE_CURSOR,		// 101.エフェクト交換カーソル
		EFFECT_EXPLOSION,			// 102.エフェクト 通常ドロップの自然崩壊
		EFFECT_JELLY_EXPLOSION,		// 103.エフェクト ドロップジェリーの自然崩壊
		EFFECT_COOKIE_EXPLOSION,	// 104.エフェクト：クッキーの自然崩壊
		/// <summary>
		/// EFFECT_COOKIE2_EXPLOSION picks efc_chocolateExplosion_A_ssa.
		/// </summary>
		EFFECT_COOKIE2_EXPLOSION,	// 105.エフェクト：チョコレートの自然崩壊
		EFFECT_RIBBON_EXPLOSION,	// 106.エフェクト：リボンの自然崩壊
		EFFECT_RIBBON2_EXPLOSION,	// 107.エフェクト：リボン（マカロン）の自然崩壊
		EFFECT_STRIPE_EXPLOSION_H,	// 108.エフェクト：タオル（横）の光追加
		EFFECT_BOMB_STRIPE_H,		// 109.エフェクト：爆弾×助手（全般）の組み合わせ
		EFFECT_RAINBOW_DEBRIS,		// 110.エフェクト：破片　	ＷＳ14_純和風ドロップF（ = ねじりドーナツ）
		EFFECT_EXPLOSION_R,			// 111.エフェクト 虹ドロップの自然崩壊
		EFFECT_DROP_ENTRY,			// 112.エフェクト 特殊ドロップワープイン
		EFFECT_RAINBOW_EXPLOSION,	// 113.エフェクト 虹ドロップワープアウト
		/// <summary>
		/// EFFECT_WATER_ENTRY picks efc_footprintEntry_A_ssa.
		/// </summary>
		EFFECT_WATER_ENTRY,			// 114.エフェクト 足跡ドロップワープイン
		EFFECT_JEWEL_SHINE,			// 115.エフェクト ジュエルイフェクト
		EFFECT_PEARL_SHINE,			// 116.エフェクト パールイフェクト
		EFFECT_PEARL_OYSTER_EXPLOSION,// 117.エフェクト パール貝通常エフェクト
		EFFECT_PEARL_OYSTER2_EXPLOSION,// 118.エフェクト パール貝グリッターエフェクト
		EFFECT_SILK_HAT_IDLE,		// 119.エフェクト シルクハットイフェクト
		EFFECT_SILK_HAT_EXPLOSION,	// 120.エフェクト シルクハット変化爆発
		EFFECT_SILK_HAT_REVERT,		// 121.エフェクト シルクハット復元爆発
		/// <summary>
		/// The nine members from here to EFFECT_CANNON_LAUNCH pick, in order: efc_clock_num,
		/// efc_clock_count, efc_clock_count_num, efc_clockCountLow, efc_clock_count0,
		/// efc_clock_count0_front, efc_heartExplosion, efc_heart_reach and efc_cannon_launch. Go by
		/// this order, because the labels here and in the table describe the timer entries
		/// differently.
		/// </summary>
		EFFECT_TIMER_COUNT,			// 122.エフェクトタイマー:カウントアップ＆カウントダウンリング
		EFFECT_TIMER_COUNT_DOWN,	// 123.エフェクトタイマー：カウントダウン＆タイムアップ爆発
		EFFECT_TIMER_COUNT_DOWN_NUM,// 124.エフェクトタイマー：カウントアップ＆カウントダウン　下の数字の出現
		EFFECT_TIMER_TIMEUP_PRE,	// 125.エフェクトタイマー：カウントアップ＆カウントダウン　直前（赤エフェクト吐く　残り10秒前後）
		EFFECT_CLOCK_COUNT0TEXT,	// 126.
		EFFECT_TIMER_TIMEUP_SCREENEFFECT,// 127.エフェクトタイマー：カウントダウン＆タイムアップ前警告
		/// <summary>
		/// EFFECT_PAIR0_COMP picks efc_heartExplosion_A_ssa and EFFECT_PAIR0_REACH picks
		/// efc_heart_reach_A_ssa.
		/// </summary>
		EFFECT_PAIR0_COMP,			// 128.ドロップのやったぜ常時アニメーション
		EFFECT_PAIR0_REACH,			// 129.ドロップのなんとかサーキュレータースロット表示（リーチ表示）
		EFFECT_CANNON_LAUNCH,		// 130.ドロップのキャノン発射前演出（行き先表示）
	
		
		/// <summary>
		/// Four more preloaded effects: the scandy explosion, the macaron number, the sugar light
		/// and the white chocolate break.
		/// </summary>
		EFFECT_SCANDY_EXPLOSION,	// 131.エフェクト：時間ドロップの自然崩壊
		EFFECT_ADDMOVE_COUNT,		// 132.エフェクト:手数　エフェクト
		EFFECT_SUGAR_LIGHT,			// 133.エフェクト:マシュマロ爆発の白フラッシュ
		EFFECT_BROKEN_WHITECHOCOLATE,// 134.エフェクト:ホワイトチョコの爆発

		// 4.テキスト：エフェクト //
		TEXT_COOL,					// 135
		/// <summary>
		/// The five TEXT_ members pick text_COOL, text_EXCELLENT, text_GOODJOB, text_HAPPINESS and
		/// text_LEVELCLEAR. Their preload flag is off, unlike the drop and effect entries before
		/// them.
		/// </summary>
		TEXT_EXELLENT,				// 136
		TEXT_GOODJOB,				// 137
		TEXT_HAPPINESS,				// 138
		TEXT_LEVELCLEAR,			// 139
		
		/// <summary>
		/// Picks efc_wsExplosion_A_ssa; this member and the next three are preloaded UI entries.
		/// </summary>
		EFFECT_WOODSTOCK_BONUS,		// 140.エフェクト ドロップMP５ウッドストックボーナス

		/// <summary>
		/// The three members from here pick the standing, walking and flying files, in that order.
		/// </summary>
		WOODSTOCK_STAND,			// 141.ドロップ ウッドストック：立ち
		WOODSTOCK_WALK,				// 142.ドロップ ウッドストック：歩き
		WOODSTOCK_FLY,				// 143.ドロップ ウッドストック：飛び
		
		// 6.HUD //
		TEXT_BOOSTER,				// 144
		/// <summary>
		/// The HUD block has kind LOCALIZEUI in the table. TEXT_BOOSTER picks itemText_A_ssa,
		/// EFFECT_BOOSTER3 to EFFECT_BOOSTER7 pick booster_kick, punch, golf, wsplus and change,
		/// and EFFECT_BOOSTER11 picks booster_hammer.
		/// </summary>
		EFFECT_BOOSTER3,			// 145
		EFFECT_BOOSTER4,			// 146
		EFFECT_BOOSTER5,			// 147
		EFFECT_BOOSTER6,			// 148
		EFFECT_BOOSTER7,			// 149
		EFFECT_BOOSTER11,			// 150
		/// <summary>
		/// This member picks text_wsBonus_A_ssa and is the only LOCALIZEUI entry with the preload
		/// flag on.
		/// </summary>
		TEXT_WOODSTOCK_BONUS,		// 151
		TEXT_SHUFFLE,				// 152

		/// <summary>
		/// EFFECT_SUPERRAINBOW picks efc_sp_rainbowExplosion_A_ssa, of kind UI and not preloaded.
		/// </summary>
		EFFECT_SUPERRAINBOW,		// 153

		// 7.マップ上のエフェクト //
		MAP_01_ROUTE,				// 155
		/// <summary>
		/// The map block mixes kinds. The two route members are MAPEFFECT; the next two and every
		/// accessory member are ACCESSORIES; and from MAP_CLOUD on they are MAPEFFECT again, except
		/// for one LOCALIZEMAPEFFECT entry and three ANIMATIONHUD entries at the end.
		/// </summary>
		MAP_02_ROUTE,				// 156
		/// <summary>
		/// This member and the next pick the map character's stand and walk files, but their kind
		/// in the table is ACCESSORIES, not MAPEFFECT.
		/// </summary>
		MAP_SNOOPY_STAY,			// 157
		MAP_SNOOPY_WALK,			// 158
		/// <summary>
		/// Fourteen accessory codes follow as IDLE and TAPPED pairs, each pair matching an idle
		/// file and a tapped file with the same code, such as ac_cb01_idle_ssa and
		/// ac_cb01_tapped_ssa.
		/// </summary>
		ACCESSORY_CB01_IDLE,		// 159
		ACCESSORY_CB01_TAPPED,		// 160
		ACCESSORY_LI01_IDLE,		// 161
		ACCESSORY_LI01_TAPPED,		// 162
		ACCESSORY_LU01_IDLE,		// 163
		ACCESSORY_LU01_TAPPED,		// 164
		ACCESSORY_LU02_IDLE,		// 165
		ACCESSORY_LU02_TAPPED,		// 166
		ACCESSORY_MA01_IDLE,		// 167
		ACCESSORY_MA01_TAPPED,		// 168
		ACCESSORY_PP01_IDLE,		// 169
		ACCESSORY_PP01_TAPPED,		// 170
		ACCESSORY_SP01_IDLE,		// 171
		ACCESSORY_SP01_TAPPED,		// 172
		ACCESSORY_RR01_IDLE,		// 173
		ACCESSORY_RR01_TAPPED,		// 174
		ACCESSORY_OL01_IDLE,		// 175
		ACCESSORY_OL01_TAPPED,		// 176
		ACCESSORY_FR01_IDLE,		// 177
		ACCESSORY_FR01_TAPPED,		// 178
		ACCESSORY_SB01_IDLE,		// 179
		ACCESSORY_SB01_TAPPED,		// 180
		ACCESSORY_CB02_IDLE,		// 181
		ACCESSORY_CB02_TAPPED,		// 182
		ACCESSORY_TW01_IDLE,		// 183
		ACCESSORY_TW01_TAPPED,		// 184
		ACCESSORY_PS01_IDLE,		// 185
		ACCESSORY_PS01_TAPPED,		// 186
		/// <summary>
		/// The five WS poses (dance, fly, sleep, stand, walk) have three members each: idle, tap,
		/// and a _LOCK member that picks the matching ac_ws_ none_A_ssa file.
		/// </summary>
		ACCESSORY_WS_DANCE,			// 187
		ACCESSORY_WS_DANCETAP,		// 188
		ACCESSORY_WS_DANCE_LOCK,	// 189
		ACCESSORY_WS_FLY,			// 190
		ACCESSORY_WS_FLYTAP,		// 191
		ACCESSORY_WS_FLY_LOCK,		// 192
		ACCESSORY_WS_SLEEP,			// 193
		ACCESSORY_WS_SLEEPTAP,		// 194
		ACCESSORY_WS_SLEEP_LOCK,	// 195
		ACCESSORY_WS_STAND,			// 196
		ACCESSORY_WS_STANDTAP,  	// 197
		ACCESSORY_WS_STAND_LOCK,  	// 198
		ACCESSORY_WS_WALK,  		// 199
		ACCESSORY_WS_WALKTAP,  		// 200
		ACCESSORY_WS_WALK_LOCK,  	// 201
		/// <summary>
		/// Six HR and RM members: fly idle and fly tapped for each, then one dance idle for each.
		/// </summary>
		ACCESSORY_HR_FLY_IDLE,		// 202
		ACCESSORY_HR_FLY_TAPPED,	// 203
		ACCESSORY_RM_FLY_IDLE,		// 204
		ACCESSORY_RM_FLY_TAPPED,	// 205
		ACCESSORY_HR_DANCE_IDLE,	// 206
		ACCESSORY_RM_DANCE_IDLE,	// 207
		/// <summary>
		/// MAP_CLOUD and MAP_STAGEBUTTON pick map_cloud_A_ssa and map_tile_A_ssa, and both are
		/// preloaded.
		/// </summary>
		MAP_CLOUD,					// 208
		MAP_STAGEBUTTON,			// 209
		/// <summary>
		/// MAP_TOP_DUMMY picks top_bg_A_ssa.
		/// </summary>
		MAP_TOP_DUMMY,				// 210
		MAP_RAINBOW,				// 211
		MAP_CLOUD_ALL_IDLE,			// 212
		/// <summary>
		/// EFFECT_LEVEL_UNLOCK picks efc_areaReleace_A_ssa and EFFECT_ACCESSORY_UNLOCK picks
		/// efc_acReleace_A_ssa.
		/// </summary>
		EFFECT_LEVEL_UNLOCK,		// 213
		EFFECT_ACCESSORY_UNLOCK,	// 214
		EFFECT_STAR_COMPLETE,		// 215
		/// <summary>
		/// The two MAPEND members and MAP_SNS_ICON are preloaded MAPEFFECT entries.
		/// </summary>
		MAPEND_EVEN_IDLE,			// 216
		MAPEND_EVEN_RELEASE,		// 217
		MAP_SNS_ICON,				// 218
		/// <summary>
		/// EFFECT_ROADBLOCK_UNLOCK picks text_mapClear_A_ssa, the only LOCALIZEMAPEFFECT entry in
		/// the table.
		/// </summary>
		EFFECT_ROADBLOCK_UNLOCK,	// 219
		/// <summary>
		/// The three reward shine members are of kind ANIMATIONHUD and are not preloaded.
		/// </summary>
		EFFECT_REWARDSHINE_1,	// 220
		EFFECT_REWARDSHINE_2,	// 221
		EFFECT_REWARDSHINE_3,	// 222

		// 8.マルチプレイ //
		MP_CLOUD,					// 224
		/// <summary>
		/// Twelve multiplay members, from MP_CLOUD to MP_TEXT_START, map onto the twelve MULTIPLAY
		/// entries in order; none of them is preloaded.
		/// </summary>
		MP_BOX_IDLE,				// 225
		MP_BOX_OPEN,				// 226
		MP_FLAG_WS_IDLE,			// 227
		MP_WS_IDLE,					// 228
		MP_WS_LOSE,					// 229
		MP_WS_WIN,					// 230
		MP_WS_CRISIS,				// 231
		MP_WS_DASH_LOOP,			// 232
		MP_WS_DASH_START,			// 233
		MP_WS_SLEEP,				// 234
		MP_TEXT_START,				// 235

		// 12.タップ演出 //
		PT_CURTAIN_OPEN,			// 256

		// 13.お買得UI //
		POFF_SALE_L,				// 257
		/// <summary>
		/// PT_CURTAIN_OPEN just above is a preloaded MAPEFFECT entry. The five POFF members are
		/// preloaded ANIMATIONHUD entries that pick lbl_sale_L, lbl_sale_R, lbl_sale_tag,
		/// lbl_sale_off and sale_balloon.
		/// </summary>
		POFF_SALE_R,				// 258
		POFF_SALE_TAG,				// 259
		POFF_OFF_TAG,				// 260
		/// <summary>
		/// POFF_HEART_APPEAL picks sale_balloon_A_ssa.
		/// </summary>
		POFF_HEART_APPEAL,			// 261

		// 14.体験バッジ //
		TE_BADGE_A,					// 262
		/// <summary>
		/// Eleven TE members pick the trialBadge files in order: four badges, two get animations,
		/// four mypage variants, then trial_clear_A_ssa.
		/// </summary>
		TE_BADGE_B,					// 263
		TE_BADGE_C,					// 264
		TE_BADGE_D,					// 265
		TE_GET_BADGE,				// 266
		TE_GET_BADGE_B,				// 267
		/// <summary>
		/// The MAYPAGE members pick the trialBadge mypage files.
		/// </summary>
		TE_BADGE_MAYPAGE,			// 268
		TE_BADGE_MAYPAGE_B,			// 269
		TE_BADGE_MAYPAGE_C,			// 270
		TE_BADGE_MAYPAGE_D,			// 271
		TE_STAGE_CLEAR,				// 272

		// 15.お買得ダイアログ //
		SPT_SALEDIALOG_IDLE,		// 273
		/// <summary>
		/// PHX_INVITE_ICON_IN and PHX_INVITE_ICON_IDLE pick lbl_phx_in_ssa and lbl_phx_A_ssa;
		/// SPT_SALEDIALOG_IDLE above them picks sale_dialog_idle_ssa.
		/// </summary>
		PHX_INVITE_ICON_IN,			// 274
		PHX_INVITE_ICON_IDLE,		// 275

		// 16.主人公メッセージガチャ //
		LOGINLOTTERY_IDLE,			// 276
		/// <summary>
		/// The LOGINLOTTERY members pick the garagara_ files in order; LOGINLOTTERY_REWARDLIST
		/// picks garagara_prizelist_idle_ssa.
		/// </summary>
		LOGINLOTTERY_TURN,			// 277
		LOGINLOTTERY_RESULTA_IN,	// 278
		LOGINLOTTERY_RESULTA_IDLE,	// 279
		LOGINLOTTERY_RESULTB_IN,	// 280
		LOGINLOTTERY_RESULTB_IDLE,	// 281
		LOGINLOTTERY_REWARDLIST,	// 282
		LOGINLOTTERY_CHANCE,		// 283

		// 17.ログインロッタリー CXD2195 //
		COMICLIST_KOMAOPEN,			// 284

		// 18.惑星バッジ //
		PL_BADGE,					// 285
		/// <summary>
		/// PL_BADGE and PL_BADGE_MAYPAGE pick planetBadge_A_ssa and planetBadge_mypage_ssa.
		/// COMICLIST_KOMAOPEN above them picks efc_comickoma_open_ssa.
		/// </summary>
		PL_BADGE_MAYPAGE,			// 286

		// 19.リザルト
		WIN_SNOOPY_JUMP,			// 287
		/// <summary>
		/// The result block starts one line up with the member that picks result_baridle_A_ssa. It
		/// continues with in and idle pairs for star counts one to three, then in and idle pairs
		/// for the matching labels.
		/// </summary>
		RESULT_STAR1_SNOOPY_IN,		// 288
		RESULT_STAR1_SNOOPY_IDLE,	// 289
		RESULT_STAR2_SNOOPY_IN,		// 290
		RESULT_STAR2_SNOOPY_IDLE,	// 291
		RESULT_STAR3_SNOOPY_IN,		// 292
		RESULT_STAR3_SNOOPY_IDLE,	// 293
		RESULT_STAR1_LBL_IN,		// 294
		RESULT_STAR1_LBL_IDLE,		// 295
		RESULT_STAR2_LBL_IN,		// 296
		RESULT_STAR2_LBL_IDLE,		// 297
		RESULT_STAR3_LBL_IN,		// 298
		RESULT_STAR3_LBL_IDLE,		// 299

		/// <summary>
		/// The MUSIC_ members are the DATADL entries. Their files have no music_ prefix; for
		/// example, this first one picks cloud_A_ssa.
		/// </summary>
		MUSIC_CLOUD_A,				// 300
		MUSIC_CLOUD_BOTTOM_A,		// 301
		MUSIC_SN_BALLOON_IDLE,		// 302
		MUSIC_SN_BALLOON_TAP,		// 303
		MUSIC_WS_BALLOON_IDLE,		// 304
		MUSIC_WS_BALLOON_TAP01,		// 305
		MUSIC_WS_BALLOON_TAP02,		// 306
		MUSIC_WS_BALLOON_TAP03,		// 307
		MUSIC_WS_FLY_A,				// 308
		MUSIC_WS_FLY_B,				// 309
		MUSIC_BIG_BALLOON_IDLE,		// 310
		/// <summary>
		/// Last real animation. A new one goes before MAXNUM here and at the matching position in
		/// AnimationDatas, before its trailing NONE entry.
		/// </summary>
		MUSIC_BTN_DL_START,			// 311

		/// <summary>
		/// MAXNUM is one past the last real value, so it counts NONE plus every animation. In
		/// AnimationDatas it lines up with the trailing NONE placeholder, so a lookup with MAXNUM
		/// gives that empty-name entry instead of running past the array.
		/// </summary>
		MAXNUM,
	}
	/// <summary>
	/// Exposes that count as an int constant; real animations take the values 1 to ANIMATION_NUM -
	/// 1.
	/// </summary>
	public const int ANIMATION_NUM = (int)ANIMATION_INDEX.MAXNUM;
	// Background image numbers the multiplay puzzle asks for (indices into the BACKGROUND atlas).
	public enum IMG_BACKGROUND { MULTI_PLAYING_01_BG01, MULTI_PLAYING_01_BG02, MULTI_PLAYING_01_BG03 }

	// ANIMATION_INDEXの範囲区切りに使う
	public enum ANIMATION_KIND {
		/// <summary>
		/// Groups that each AnimationDatas entry is tagged with. NONE is -1, so UI is 0 and the
		/// rest count up: LOCALIZEUI 1, HUD 2, COMPANION 3, ACCESSORIES 4, MAPEFFECT 5,
		/// LOCALIZEMAPEFFECT 6, MULTIPLAY 7, ANIMATIONHUD 8, DATADL 9.
		/// </summary>
		NONE = -1,

		/// <summary>
		/// UI takes 0 because NONE was set to -1. It is the kind of every drop, effect and text
		/// entry in AnimationDatas.
		/// </summary>
		UI,
		LOCALIZEUI,
		HUD,
		COMPANION,
		ACCESSORIES,
		MAPEFFECT,
		LOCALIZEMAPEFFECT,
		MULTIPLAY,
		ANIMATIONHUD,
		DATADL,

		/// <summary>
		/// MAP1 is 10 and the following members count up to MAP8 at 17.
		/// </summary>
		MAP1,
		MAP2,
		MAP3,
		MAP4,
		MAP5,
		MAP6,
		MAP7,
		MAP8,
	}

	#endregion //AnimationData

	#region Sound
	
	//	SE_CHANNEL,
	public enum SE_CHANNEL {
		/// <summary>
		/// AUTO = -1 sits outside the 0 to 3 range of the named channels, so it can never equal one
		/// of them. SWAP is set to 0, and COMBO, SPECIAL and JINGLE follow as 1, 2 and 3.
		/// </summary>
		AUTO = -1,
		SWAP=0,
		COMBO,
		SPECIAL,
		JINGLE
	}
	#region SoundData
	//	SOUND_INDEX,
	//	SoundResourceInfo["パス",プリロード]
	public class SoundResourceInfo {
		/// <summary>
		/// Resource path of the sound; the field is public and can still be changed after
		/// construction.
		/// </summary>
		public string path;
		/// <summary>
		/// The flag the header comment describes as loading the sound ahead of use.
		/// </summary>
		public bool   preLoad;
		/// <summary>
		/// Copies both arguments into the fields with no check, so a null or empty path is stored
		/// as given.
		/// </summary>
		public SoundResourceInfo(string _path,bool _preLoad) {
			path	= _path;
			preLoad	= _preLoad;
		}
	}

	//	種類, ファイル名, 予めロードしておくか？
	public static SoundData[]	SoundDatas = new SoundData[] {
		new SoundData(SoundData.Kind.BGM, "map", false),					// BGM_MENU
		new SoundData(SoundData.Kind.BGM, "musicDL", false),				// BGM_MUSIC_DL
		new SoundData(SoundData.Kind.BGM, "bgmMessagecard", false),		// BGM_MESSAGECARD
		new SoundData(SoundData.Kind.SE, "se_01", true),					// SE_PUSH
		new SoundData(SoundData.Kind.SE, "se_02", true),					// SE_POSITIVE
		new SoundData(SoundData.Kind.SE, "se_03", true),					// SE_NEGATIVE
		new SoundData(SoundData.Kind.SE, "se_05", true),					// SE_DIALOG_OPEN
		new SoundData(SoundData.Kind.SE, "se_06", false),					// SE_PAY
		new SoundData(SoundData.Kind.SE, "se_08", false),					// SE_START_BUTTON
		new SoundData(SoundData.Kind.SE, "se_09", false),					// SE_MAP_PAGE
		new SoundData(SoundData.Kind.SE, "se_10", false),					// SE_LEVEL_BUTTON
		new SoundData(SoundData.Kind.SE, "se_11", false),					// SE_LEVEL_UNLOCK
		new SoundData(SoundData.Kind.SE, "se_12", false),					// SE_CHECK_BOOSTER
		new SoundData(SoundData.Kind.SE, "se_13", false),					// SE_PLAY_BUTTON
		new SoundData(SoundData.Kind.SE, "se_14", false),					// SE_COLLECTION_UNLOCK
		new SoundData(SoundData.Kind.SE, "se_15", false),					// SE_BALLOON_SPEAK
		new SoundData(SoundData.Kind.SE, "se_17", false),					// SE_COOL
		new SoundData(SoundData.Kind.SE, "se_18", false),					// SE_GOODJOB
		new SoundData(SoundData.Kind.SE, "se_19", false),					// SE_EXCELLENT
		new SoundData(SoundData.Kind.SE, "se_20", false),					// SE_HAPPINESS
		new SoundData(SoundData.Kind.SE, "se_21", false),					// SE_BOOSTER0
		new SoundData(SoundData.Kind.SE, "se_22", false),					// SE_BOOSTER1
		new SoundData(SoundData.Kind.SE, "se_23", false),					// SE_BOOSTER2
		new SoundData(SoundData.Kind.SE, "se_24_01", false),				// SE_BOOSTER3_1
		new SoundData(SoundData.Kind.SE, "se_24_02", false),				// SE_BOOSTER3_2
		new SoundData(SoundData.Kind.SE, "se_24_03", false),				// SE_BOOSTER3_3
		new SoundData(SoundData.Kind.SE, "se_25_01", false),				// SE_BOOSTER4_1
		new SoundData(SoundData.Kind.SE, "se_25_02", false),				// SE_BOOSTER4_2
		new SoundData(SoundData.Kind.SE, "se_25_03", false),				// SE_BOOSTER4_3
		new SoundData(SoundData.Kind.SE, "se_25_04", false),				// SE_BOOSTER4_4
		new SoundData(SoundData.Kind.SE, "se_26_01", false),				// SE_BOOSTER5_1
		new SoundData(SoundData.Kind.SE, "se_26_02", false),				// SE_BOOSTER5_2
		new SoundData(SoundData.Kind.SE, "se_26_03", false),				// SE_BOOSTER5_3
		new SoundData(SoundData.Kind.SE, "se_77_01", false),				// SE_BOOSTER6_1
		new SoundData(SoundData.Kind.SE, "se_77_02", false),				// SE_BOOSTER6_2
		new SoundData(SoundData.Kind.SE, "se_77_03", false),				// SE_BOOSTER6_3
		new SoundData(SoundData.Kind.SE, "se_57", false),					// SE_BOOSTER7_1
		new SoundData(SoundData.Kind.SE, "se_41_01", false),				// SE_BOOSTER7_2
		new SoundData(SoundData.Kind.SE, "se_17", false),					// SE_BOOSTER7_3
		new SoundData(SoundData.Kind.SE, "se_27", true),					// SE_WAVE
		new SoundData(SoundData.Kind.SE, "se_28", true),					// SE_BOMB
		new SoundData(SoundData.Kind.SE, "se_29", true),					// SE_RAINBOW
		new SoundData(SoundData.Kind.SE, "se_31", true),					// SE_WAVE_BOMB
		new SoundData(SoundData.Kind.SE, "se_32", true),					// SE_WAVE_RAINBOW
		new SoundData(SoundData.Kind.SE, "se_33", true),					// SE_BOMB_RAINBOW
		new SoundData(SoundData.Kind.SE, "se_34", true),					// SE_RAINBOW_RAINBOW
		new SoundData(SoundData.Kind.SE, "se_35", true),					// SE_PRESENTBOX
		new SoundData(SoundData.Kind.SE, "se_36", true),					// SE_INGREDIENT
		new SoundData(SoundData.Kind.SE, "se_38", true),					// SE_SWAP
		new SoundData(SoundData.Kind.SE, "se_39", true),					// SE_SWAPRETURN
		new SoundData(SoundData.Kind.SE, "se_40", true),					// SE_BOUND
		new SoundData(SoundData.Kind.SE, "se_44", true),					// SE_CRUSH_JELLY
		new SoundData(SoundData.Kind.SE, "se_45_01", true),				// SE_CRUSH_COOKIE1
		new SoundData(SoundData.Kind.SE, "se_45_02", true),				// SE_CRUSH_COOKIE2
		new SoundData(SoundData.Kind.SE, "se_46", true),					// SE_CRUSH_CHOCOLATE
		new SoundData(SoundData.Kind.SE, "se_79_01", true),				// SE_CRUSH_GROWNUP_1_2
		new SoundData(SoundData.Kind.SE, "se_79_02", true),				// SE_CRUSH_GROWNUP_3
		new SoundData(SoundData.Kind.SE, "se_80_01", true),				// SE_ROCKET_SWITCH
		new SoundData(SoundData.Kind.SE, "se_80_02", true),				// SE_ROCKET_ROT
		new SoundData(SoundData.Kind.SE, "se_81_01", true),				// SE_POPCORN_GROW
		new SoundData(SoundData.Kind.SE, "se_81_02", true),				// SE_POPCORN_DEFEAT
		new SoundData(SoundData.Kind.SE, "se_81_03", true),				// SE_POPCORN_BOMB
		new SoundData(SoundData.Kind.SE, "se_82_01", true),				// SE_GUMMY_COLLECT
		new SoundData(SoundData.Kind.SE, "se_82_02", true),				// SE_GUMMY_APPEAR
		new SoundData(SoundData.Kind.SE, "se_83_01", true),				// SE_SCANDY_ROT
		new SoundData(SoundData.Kind.SE, "se_83_02", true),				// SE_SCANDY_ITEM_APPEAR
		new SoundData(SoundData.Kind.SE, "se_84_01", true),				// SE_LEMONADE_INGREDIENT
		new SoundData(SoundData.Kind.SE, "se_84_02", true),				// SE_CRUSH_LEMONADE_1_2
		new SoundData(SoundData.Kind.SE, "se_84_03", true),				// SE_CRUSH_LEMONADE_3
		new SoundData(SoundData.Kind.SE, "se_85_01", true),				// SE_HUNGRY_WS_ANGRY
		new SoundData(SoundData.Kind.SE, "se_85_02", true),				// SE_HUNGRY_WS_COOLDOWN
		new SoundData(SoundData.Kind.SE, "marshmallow01", true),			// SE_MARSHMALLOW_HIT
		new SoundData(SoundData.Kind.SE, "se_ccc01", true),				// SE_CRUSH_CCCOOKIE1
		new SoundData(SoundData.Kind.SE, "se_ccc02", true),				// SE_CRUSH_CCCOOKIE2
		new SoundData(SoundData.Kind.SE, "se_srb_01", true),				// SE_SRB_APPEAR
		new SoundData(SoundData.Kind.SE, "se_srb_02", true),				// SE_SRB_FADE
		new SoundData(SoundData.Kind.SE, "se_srb_03", true),				// SE_SRB_CRUSH
		new SoundData(SoundData.Kind.SE, "se_47", true),					// SE_BEGIN_APPEAL
		new SoundData(SoundData.Kind.SE, "se_48", true),					// SE_GET_STAR
		new SoundData(SoundData.Kind.SE, "se_49_01", true),				// SE_RESULT_STAR_BRONZE
		new SoundData(SoundData.Kind.SE, "se_49_02", true),				// SE_RESULT_STAR_SILVER
		new SoundData(SoundData.Kind.SE, "se_49_03", true),				// SE_RESULT_STAR_GOLD
		new SoundData(SoundData.Kind.SE, "se_51", false),					// SE_SHUFFLE
		new SoundData(SoundData.Kind.SE, "se_52", false),					// SE_WIN
		new SoundData(SoundData.Kind.SE, "se_53", false),					// SE_LOSE
		new SoundData(SoundData.Kind.SE, "se_54", false),					// SE_CONTINUE
		new SoundData(SoundData.Kind.SE, "se_57", false),					// SE_WS_BONUS
		new SoundData(SoundData.Kind.SE, "se_86_01", true),				// SE_ROTTERY_ROLL
		new SoundData(SoundData.Kind.SE, "se_86_02", true),				// SE_ROTTERY_BIGWIN
		new SoundData(SoundData.Kind.SE, "se_86_03", true),				// SE_ROTTERY_WIN
		new SoundData(SoundData.Kind.SE, "se_86_02_02", true),			// SE_PLANET_COMP
		new SoundData(SoundData.Kind.SE, "se_58", false),					// SE_WIN_MESSAGE
		new SoundData(SoundData.Kind.SE, "se_59", false),					// SE_LOSE_MESSAGE
		new SoundData(SoundData.Kind.SE, "se_60", true),					// SE_ENTER_PRESENTBOX
		new SoundData(SoundData.Kind.SE, "se_61", false),					// SE_ACCESSORY_UNLOCK
		new SoundData(SoundData.Kind.SE, "se_62", true),					// SE_ACCESSORY_SELECT
		new SoundData(SoundData.Kind.SE, "se_63", true),					// SE_RECEIVE_GIFT
		new SoundData(SoundData.Kind.SE, "se_64", false),					// SE_MAP_CLEAR
		new SoundData(SoundData.Kind.SE, "se_68", true),					// SE_ADDTIME_CANDY
		new SoundData(SoundData.Kind.SE, "se_69", true),					// SE_COLLECTION_REWARD1
		new SoundData(SoundData.Kind.SE, "se_70", true),					// SE_COLLECTION_REWARD2
		new SoundData(SoundData.Kind.SE, "se_71", true),					// SE_CAMERA_SHUTTER
		new SoundData(SoundData.Kind.SE, "se_72", true),					// SE_CRUSH_WATER
		new SoundData(SoundData.Kind.SE, "se_73", true),					// SE_GENERATE_WATER
		new SoundData(SoundData.Kind.SE, "se_74", false),					// SE_RANKUP
		new SoundData(SoundData.Kind.SE, "se_75", false),					// SE_TIMER_COUNTDOWN
		new SoundData(SoundData.Kind.SE, "se_76", false),					// SE_TIMER_BELL
		new SoundData(SoundData.Kind.SE, "se_78_01", false),				// SE_WSP_ROLLING
		new SoundData(SoundData.Kind.SE, "se_78_02", false),				// SE_WSP_FLYING
		new SoundData(SoundData.Kind.SE, "se_09", false),					// SE_FORCE_SWAP1
		new SoundData(SoundData.Kind.SE, "01_combo_01", true),			// SE_COMBO00
		new SoundData(SoundData.Kind.SE, "01_combo_02", true),			// SE_COMBO01
		new SoundData(SoundData.Kind.SE, "01_combo_03", true),			// SE_COMBO02
		new SoundData(SoundData.Kind.SE, "01_combo_04", true),			// SE_COMBO03
		new SoundData(SoundData.Kind.SE, "01_combo_05", true),			// SE_COMBO04
		new SoundData(SoundData.Kind.SE, "01_combo_06", true),			// SE_COMBO05
		new SoundData(SoundData.Kind.SE, "01_combo_07", true),			// SE_COMBO06
		new SoundData(SoundData.Kind.SE, "01_combo_08", true),			// SE_COMBO07
		new SoundData(SoundData.Kind.SE, "01_combo_09", true),			// SE_COMBO08
		new SoundData(SoundData.Kind.SE, "01_combo_10", true),			// SE_COMBO09
		new SoundData(SoundData.Kind.SE, "01_combo_11", true),			// SE_COMBO10
		new SoundData(SoundData.Kind.SE, "01_combo_12", true),			// SE_COMBO11
		new SoundData(SoundData.Kind.SE, "woodstock_vo03", true),			// SE_WOODSTOCK01
		new SoundData(SoundData.Kind.SE, "woodstock_vo01", true),			// SE_WOODSTOCK02
		new SoundData(SoundData.Kind.SE, "woodstock_vo04", true),			// SE_WOODSTOCK_VOICE1
		new SoundData(SoundData.Kind.SE, "woodstock_vo05", true),			// SE_WOODSTOCK_VOICE2
		new SoundData(SoundData.Kind.SE, "woodstock_vo06", true),			// SE_WOODSTOCK_VOICE3
		new SoundData(SoundData.Kind.SE, "bingo_01", false),				// SE_BINGO_BINGO
		new SoundData(SoundData.Kind.SE, "bingo_02", false),				// SE_BINGO_CLEAR
		new SoundData(SoundData.Kind.SE, "bingo_03", false),				// SE_BINGO_COMP
		new SoundData(SoundData.Kind.SE, "bingo_04", false),				// SE_BINGO_REACH
		new SoundData(SoundData.Kind.SE, "bingo_05", false),				// SE_BINGO_LAMP
		new SoundData(SoundData.Kind.SE, "bingo_06", false),				// SE_BINGO_BLINK
		new SoundData(SoundData.Kind.SE, "bingo_07", false),				// SE_BINGO_LOTTERY
		new SoundData(SoundData.Kind.SE, "rally_01", false),				// SE_RALLY_UNLOCK
		new SoundData(SoundData.Kind.SE, "rally_02", false),				// SE_RALLY_COURSE_CLEAR
		new SoundData(SoundData.Kind.SE, "rally_03", false),				// SE_RALLY_STAR_COMP
		new SoundData(SoundData.Kind.SE, "treasure_01", false),			// SE_TREASURE_BOX_OPEN
		new SoundData(SoundData.Kind.SE, "treasure_02", false),			// SE_TREASURE_BOX_OPEN_NG
		new SoundData(SoundData.Kind.SE, "treasure_03", false),			// SE_TREASURE_DOOR_OPEN
		new SoundData(SoundData.Kind.SE, "multiplay_01", false),			// SE_MP_POSITION_DOWN
		new SoundData(SoundData.Kind.SE, "multiplay_02", false),			// SE_MP_POSITION_UP
		new SoundData(SoundData.Kind.SE, "multiplay_03", false),			// SE_MP_COUNTDOWN
		new SoundData(SoundData.Kind.SE, "multiplay_04", false),			// SE_MP_START
		new SoundData(SoundData.Kind.SE, "multiplay_05", false),			// SE_MP_GOAL
		new SoundData(SoundData.Kind.SE, "se_mrq_01", false),				// SE_MANSION_RQ
		new SoundData(SoundData.Kind.SE, "se_mrq_02", false),				// SE_MANSION_RQ_CLEAR
		new SoundData(SoundData.Kind.SE, "se_mm_01", false),				// SE_MANSION_WINDOW
	};

	/// <summary>
	/// Five BGM names that, unlike the DLBGMNAME constants below, have neither a Sound/ folder nor
	/// an .mp3 extension.
	/// </summary>
	public static readonly string[] AssetBundleSoundList = {
			"bgmsnowman", "bgmloveletter", "bgmstrawberry", "bgmgw2016", "bgmonsen",
	};
	/// <summary>
	/// Downloaded BGM paths, each a Sound/ folder plus an .mp3 file name.
	/// </summary>
	public const string		DLBGMNAME_EVENT1		= "Sound/event1.mp3";
	public const string		DLBGMNAME_EVENT2		= "Sound/event2.mp3";
	public const string		DLBGMNAME_EVENT3		= "Sound/event3.mp3";
	/// <summary>
	/// EVENT5 and EVENT6 point at bgmDungeon.mp3 and bgmMansion.mp3 rather than at eventN files.
	/// </summary>
	public const string		DLBGMNAME_EVENT5		= "Sound/bgmDungeon.mp3";
	public const string		DLBGMNAME_EVENT6		= "Sound/bgmMansion.mp3";
	public const string		DLBGMNAME_STORY			= "Sound/story.mp3";
	public const string		DLBGMNAME_PUZZLE		= "Sound/puzzle00.mp3";
	public const string		DLBGMNAME_MUTIPLAY_GAME	= "Sound/bgmMultiplayGame.mp3";
	public const string		DLBGMNAME_MOUNTAIN		= "Sound/bgmMountain.mp3";
	public const string		DLBGMNAME_PLANETTOUR	= "Sound/bgmPlanet.mp3";
	/// <summary>
	/// Sound identifiers. SoundDatas lists one entry per member in the same order, and each entry's
	/// trailing comment names its member, so the member's value is its position in that table.
	/// BGM_MENU is 0 and picks map; SE_MANSION_WINDOW is last and picks se_mm_01. Values count from
	/// 0 with no gaps, and the //NN labels are not the real values.
	/// </summary>
	public enum SOUND_INDEX {
		/// <summary>
		/// The BGM members come first, so they take values 0 to 2 and every SE member comes after
		/// them.
		/// </summary>
		BGM_MENU,				//00	// メニューBGM
		BGM_MUSIC_DL,			//01	// ディレクション再生画面
		/// <summary>
		/// BGM_MESSAGECARD is value 2 and picks bgmMessagecard. Because it sits here, each SE
		/// member's real value is one above its //NN label.
		/// </summary>
		BGM_MESSAGECARD,		// 63 メッセージカードBGM

		/// <summary>
		/// SE_PUSH is 3, not the 02 in its label, and picks se_01. The first four SE entries are
		/// preloaded; SE_PAY is the first with the flag off.
		/// </summary>
		SE_PUSH,				//02	// ボタンを押した時
		SE_POSITIVE,			//03	//SE,MenuOpt000     //
		SE_NEGATIVE,			//04	//SE,MenuComPan0    //
		SE_DIALOG_OPEN,			//05	//SE,DialogComOpen1 //
		SE_PAY,					//06	//SE,StoreComPay0   //
		SE_START_BUTTON,		//07	//SE,LevelStartStart//
		SE_MAP_PAGE,			//08	//SE,MapCom000      //
		SE_LEVEL_BUTTON,		//09	//SE,MapPartsPush3  //
		SE_LEVEL_UNLOCK,		//10	//SE,UnlockCom000   //
		SE_CHECK_BOOSTER,		//11	//SE,LevelCheck0	//
		SE_PLAY_BUTTON,			//12	//SE,PuzzleCom000   //
		SE_COLLECTION_UNLOCK,	//13	// コレクションページ開放時
		SE_BALLOON_SPEAK,		//14	# 吹き出し会話時
		/// <summary>
		/// SE_COOL picks se_17, the same file as SE_BOOSTER7_3.
		/// </summary>
		SE_COOL,				//15	//SE,VoicePraiseCool // 
		SE_GOODJOB,				//16	//SE,VoicePraiseGood// 
		SE_EXCELLENT,			//17	//SE,VoicePraiseExce// 
		SE_HAPPINESS,			//18	//SE,VoicePraiseHapp// 

		// ##### ブースター関連 ##### ##### ##### ##### ##### ##### ##### ##### ##### ##### ##### //
		SE_BOOSTER0,			//19	//SE,PuzzleBooster0 // 
		SE_BOOSTER1,			//20	//SE,PuzzleBooster1 // 
		SE_BOOSTER2,			//21	//SE,PuzzleBooster2 // 
		/// <summary>
		/// Booster members with numeric suffixes pick files that share a stem: SE_BOOSTER3_x use
		/// se_24_0x, SE_BOOSTER4_x use se_25_0x, SE_BOOSTER5_x use se_26_0x and SE_BOOSTER6_x use
		/// se_77_0x. None of the booster sounds is preloaded.
		/// </summary>
		SE_BOOSTER3_1,			//22	//SE,PuzzleBooster3-1
		SE_BOOSTER3_2,			//23	//SE,PuzzleBooster3-2
		SE_BOOSTER3_3,			//24	//SE,PuzzleBooster3-3
		SE_BOOSTER4_1,			//25	//SE,PuzzleBooster4-1
		SE_BOOSTER4_2,			//26	//SE,PuzzleBooster4-2
		SE_BOOSTER4_3,			//27	//SE,PuzzleBooster4-3
		SE_BOOSTER4_4,			//28	//SE,PuzzleBooster4-4
		SE_BOOSTER5_1,			//29	//SE,PuzzleBooster5-1
		SE_BOOSTER5_2,			//30	//SE,PuzzleBooster5-2
		SE_BOOSTER5_3,			//31	//SE,PuzzleBooster5-3
		SE_BOOSTER6_1,			//32	//SE,PuzzleBooster6-1
		SE_BOOSTER6_2,			//33	//SE,PuzzleBooster6-2
		SE_BOOSTER6_3,			//34	//SE,PuzzleBooster6-3
		/// <summary>
		/// SE_BOOSTER7_1 to SE_BOOSTER7_3 pick se_57, se_41_01 and se_17. The first and last are
		/// shared with SE_WS_BONUS and SE_COOL, while se_41_01 appears only here.
		/// </summary>
		SE_BOOSTER7_1,			//35	//SE,PuzzleBooster7-1
		SE_BOOSTER7_2,			//36	//SE,PuzzleBooster7-2
		SE_BOOSTER7_3,			//37	//SE,PuzzleBooster7-3

		// ##### ドロップ発動 ##### ##### ##### ##### ##### ##### ##### ##### ##### ##### ##### //
		SE_WAVE,				//38	// タオル発動
		/// <summary>
		/// From SE_WAVE through SE_RESULT_STAR_GOLD, every entry is preloaded; SE_SHUFFLE is the
		/// first one after them with the flag off.
		/// </summary>
		SE_BOMB,				//39	// 爆弾発動
		SE_RAINBOW,				//40	// 虹発動
		SE_WAVE_BOMB,			//41	// 爆弾＋タオル発動
		SE_WAVE_RAINBOW,		//42	// 虹＋タオル発動
		SE_BOMB_RAINBOW,		//43	// 虹＋爆弾発動
		SE_RAINBOW_RAINBOW,		//44	// 虹＋虹発動
		SE_PRESENTBOX,			//45	// プレゼントボックスのドロップが発動した時
		SE_INGREDIENT,			//46	// 素材ドロップ出現時
		/// <summary>
		/// SE_SWAP picks se_38 and SE_SWAPRETURN picks se_39.
		/// </summary>
		SE_SWAP,				//47	// ドロップの並び替え
		SE_SWAPRETURN,			//48	//SE,PuzzleSwapCan2 // ドロップの並び替え（失敗）
		SE_BOUND,				//49	//SE,PuzzleBound000 // 素材ドロップバウンド

		// ##### ドロップ破壊 ##### ##### ##### ##### ##### ##### ##### ##### ##### ##### ##### //
		SE_CRUSH_JELLY,			//50	// ジェリードロップバロネーズで破壊
		SE_CRUSH_COOKIE1,		//51	// かえるクッキー破壊
		SE_CRUSH_COOKIE2,		//52	// もんきぃクッキー破壊
		SE_CRUSH_CHOCOLATE,		//53	//SE,PuzzleDestroyC0// 虫チョコレート破壊
		SE_CRUSH_GROWNUP_1_2,	//54	//SE,PuzzleDestroyD0// 超ちょっと、ちょっと、な、かな破壊
		SE_CRUSH_GROWNUP_3,		//55	//SE,PuzzleDestroyD1// ケーキ3段目破壊
		SE_ROCKET_SWITCH,		//56	// 方向変更
		SE_ROCKET_ROT,			//57	// ロケットの回転
		SE_POPCORN_GROW,		//58	// ポップコーン成長
		SE_POPCORN_DEFEAT,		//59	// 成長ポップコーンのダウン
		SE_POPCORN_BOMB,		//60	// ポップコーンが爆発した時
		SE_GUMMY_COLLECT,		//61	//SE,PuzzleGumy0001 // 収集ドロップ・グミ
		SE_GUMMY_APPEAR,		//62	//SE,PuzzleGumy0002 // グミ出現
		SE_SCANDY_ROT,			//63	// 時間ドロップ回転
		SE_SCANDY_ITEM_APPEAR,	//64	// 時間ドロップ生成
		SE_LEMONADE_INGREDIENT,	//65	// 素材ドロップ出現時
		SE_CRUSH_LEMONADE_1_2,	//66	// レモンジュース1-2発生
		SE_CRUSH_LEMONADE_3,	//67	// レモンジュース3発生
		SE_HUNGRY_WS_ANGRY,		//68	// 満腹ドロップ、怒る時
		SE_HUNGRY_WS_COOLDOWN,	//69	// 満腹ドロップ、落ち着いた時
		/// <summary>
		/// SE_MARSHMALLOW_HIT picks marshmallow01, one of the few SE files without an se_ stem.
		/// </summary>
		SE_MARSHMALLOW_HIT,		//70	// マシュマロドロップ弾けた時
		SE_CRUSH_CCCOOKIE1,		//71	// クッキー破壊
		SE_CRUSH_CCCOOKIE2,		//72	// クッキー破壊
		SE_SRB_APPEAR,			//73	// 					レインボー専用　アペール
		SE_SRB_FADE,			//74	// 					レインボー専用　フェード
		SE_SRB_CRUSH,			//75	// 					レインボー専用　クラッシュ
		SE_BEGIN_APPEAL,		//76	//SE,PuzzleBeginA0// アピールと戦記読みたいので
		SE_GET_STAR,			//77	// スターを取得時
		SE_RESULT_STAR_BRONZE,	//78	//SE,ResultStar0000	// リザルト星ブロンズ
		SE_RESULT_STAR_SILVER,	//79	//SE,ResultStar0001	// リザルト星シルバー
		SE_RESULT_STAR_GOLD,	//80	//SE,ResultStar0002	// リザルト星ゴールド
		/// <summary>
		/// SE_SHUFFLE, and SE_WIN to SE_WS_BONUS after it, have the preload flag off.
		/// </summary>
		SE_SHUFFLE,				//81	//SE,Shufflechari	// シャッフル

		SE_WIN,					//82	//SE,ResultWin0000	// リザルト星ゴールド
		SE_LOSE,				//83	//SE,ResultLose0000	// リザルト星ゴールド
		SE_CONTINUE,			//84	//SE,ContinueGame0000	// コンティニュー
		/// <summary>
		/// SE_WS_BONUS picks se_57, the same file as SE_BOOSTER7_1.
		/// </summary>
		SE_WS_BONUS,			//85	//SE,PuzzleBonusB0	// ウッドストックボーナス
	
		//中央管理表のみで使っているロス防止
		SE_ROTTERY_ROLL,		//86	//SE,RotteryActRoll0000// ロッタリーガチャ：回転
		/// <summary>
		/// The three lottery sounds pick se_86_01 to se_86_03 and are preloaded; SE_PLANET_COMP
		/// below picks se_86_02_02, also preloaded.
		/// </summary>
		SE_ROTTERY_BIGWIN,		//87	//SE,RotteryActBigwin00// ロッタリーガチャ：大当たり
		SE_ROTTERY_WIN,			//88	//SE,RotteryActWin01	// ロッタリーガチャ：通常当たり

		// ストーリー関係
		SE_PLANET_COMP,			//89	//SE,ResultComplete000	// 全部集めたら
		/// <summary>
		/// SE_WIN_MESSAGE and SE_LOSE_MESSAGE pick se_58 and se_59, neither preloaded.
		/// </summary>
		SE_WIN_MESSAGE,			//90	//SE_ce_WIN_MESSAGE		// お祝いメッセージ
		SE_LOSE_MESSAGE,		//91	//SE_ce_LOSE_MESSAGE	// 残念メッセージ

		// その他
		SE_ENTER_PRESENTBOX,	//92	//SE,MapComPpset0000                     //
		/// <summary>
		/// SE_ACCESSORY_UNLOCK is not preloaded, while SE_ENTER_PRESENTBOX, SE_ACCESSORY_SELECT and
		/// SE_RECEIVE_GIFT around it are.
		/// </summary>
		SE_ACCESSORY_UNLOCK,	//93	//SE,UnlockAceshri	// アクセサリ開放
		SE_ACCESSORY_SELECT,	//94	//SE,DialogTouch001	// アクセサリボタンをタッチ
		SE_RECEIVE_GIFT,		//95	//SE,PuzzleGift0000	// ギフトを受け取る
		SE_MAP_CLEAR,			//96	//SE,MapClear0000	// マップ全クリア
		SE_ADDTIME_CANDY,		//97	//SE,ItemThrough002	// 飴時計による残り時間追加SE
		SE_COLLECTION_REWARD1,	//98	//SE,RewardCom000		//	収集ドロップ全取得
		SE_COLLECTION_REWARD2,	//99	//SE,RewardBron000		//	武家収集タスク
		SE_CAMERA_SHUTTER,		//100	//SE,CameraShut		// カメラのシャッター

		// 2015.03.04追加 //
		SE_CRUSH_WATER,			//101	新規追加
		/// <summary>
		/// SE_CRUSH_WATER and SE_GENERATE_WATER pick se_72 and se_73, and both are preloaded.
		/// </summary>
		SE_GENERATE_WATER,		//102	新規追加

		/// <summary>
		/// SE_RANKUP, the two timer sounds and the two WSP sounds are not preloaded.
		/// </summary>
		SE_RANKUP,				//103	//SE,ResultRankUp		// スコア：ランクアップ
		SE_TIMER_COUNTDOWN,		//104	新規かちかち音
		SE_TIMER_BELL,			//105	新規学校のチャイム

		// 2015.03.22追加 //
		SE_WSP_ROLLING,			//106	新規追加（プラスドロップ回転）
		SE_WSP_FLYING,			//107	新規追加（プラスドロップ飛翔）

		/// <summary>
		/// SE_FORCE_SWAP1 picks se_09, the same file as SE_MAP_PAGE.
		/// </summary>
		SE_FORCE_SWAP1,			//108	ディレクションで強制スワップ時に鳴らす //

		// 2015.04.05コンボSE追加 //
		SE_COMBO00,				//109	新規追加（コンボ00）
		/// <summary>
		/// SE_COMBO00 to SE_COMBO11 are twelve consecutive values that pick 01_combo_01 to
		/// 01_combo_12. The file number is therefore the combo number plus one; for example,
		/// SE_COMBO05 picks 01_combo_06. All twelve are preloaded.
		/// </summary>
		SE_COMBO01,				//110	新規追加（コンボ01）
		SE_COMBO02,				//111	新規追加（コンボ02）
		SE_COMBO03,				//112	新規追加（コンボ03）
		SE_COMBO04,				//113	新規追加（コンボ04）
		SE_COMBO05,				//114	新規追加（コンボ05）
		SE_COMBO06,				//115	新規追加（コンボ06）
		SE_COMBO07,				//116	新規追加（コンボ07）
		SE_COMBO08,				//117	新規追加（コンボ08）
		SE_COMBO09,				//118	新規追加（コンボ09）
		SE_COMBO10,				//119	新規追加（コンボ10）
		SE_COMBO11,				//120	新規追加（コンボ11）

		// 2015.04.09ウッドストックボイスシステム改修より //
		SE_WOODSTOCK01,			//121	ウッドストックプラスドロップ落下着弾	ノーマル用
		/// <summary>
		/// The two landing members pick the vo03 and vo01 voice files, in that order.
		/// </summary>
		SE_WOODSTOCK02,			//122	ウッドストックプラスドロップ落下着弾	レインボー用

		/// <summary>
		/// The three VOICE members pick the vo04, vo05 and vo06 files. All five voice entries are
		/// preloaded.
		/// </summary>
		SE_WOODSTOCK_VOICE1,	//123	ウッドストックプラスドロップ：ボイス初発20%
		SE_WOODSTOCK_VOICE2,	//124	ウッドストックプラスドロップ：ボイス2打目50%
		SE_WOODSTOCK_VOICE3,	//125	ウッドストックプラスドロップ：ボイス3打目100%

		// 2015.4.17 ビンゴSE
		SE_BINGO_BINGO,			//126	@@CXD3751	ビンゴ SE ハイ→ビンゴ
		/// <summary>
		/// Seven bingo members pick bingo_01 to bingo_07 in order, and none is preloaded.
		/// </summary>
		SE_BINGO_CLEAR,			//127	@@CXD3751	ビンゴ SE ハイ→ビンゴ
		SE_BINGO_COMP,			//128	@@CXD3751	ビンゴ SE ハイ→ビンゴ
		SE_BINGO_REACH,			//129	@@CXD3751	ビンゴ SE ハイ→ビンゴ
		SE_BINGO_LAMP,			//130	@@CXD3751	ビンゴ SE ハイ→ビンゴ
		SE_BINGO_BLINK,			//131	@@CXD3751	ビンゴ SE ハイ→ビンゴ
		SE_BINGO_LOTTERY,		//132	@@CXD3751	ビンゴ SE ハイ→ビンゴ

		// 2015.05.08 怪盗ラリーSE
		SE_RALLY_UNLOCK,		//133	@@CXD3751	怪盗ラリー SE
		/// <summary>
		/// Three rally members pick rally_01 to rally_03 in order, not preloaded.
		/// </summary>
		SE_RALLY_COURSE_CLEAR,	//134	@@CXD3751	怪盗ラリー SE
		SE_RALLY_STAR_COMP,		//135	@@CXD3751	怪盗ラリー SE

		//2015.05.11　宝箱
		SE_TREASURE_BOX_OPEN,		// 136	@@CXD3752 宝箱シーン SE
		/// <summary>
		/// Three treasure members pick treasure_01 to treasure_03 in order, not preloaded.
		/// </summary>
		SE_TREASURE_BOX_OPEN_NG,	// 137	@@CXD3752 宝箱シーン SE
		SE_TREASURE_DOOR_OPEN,		// 138	@@CXD3752 宝箱シーン SE

		// 2015.05.19　マルチプレイ　SE
		SE_MP_POSITION_DOWN,		// 139	マルチプレイSE
		/// <summary>
		/// Five multiplay members pick multiplay_01 to multiplay_05 in order: position down,
		/// position up, countdown, start, goal.
		/// </summary>
		SE_MP_POSITION_UP,			// 140	マルチプレイSE
		SE_MP_COUNTDOWN,			// 141	マルチプレイSE
		SE_MP_START,				// 142	マルチプレイSE
		SE_MP_GOAL,					// 143	マルチプレイSE

		// 2015.09.24 マンションラリー　SE
		SE_MANSION_RQ,				// 144
		/// <summary>
		/// The mansion sounds pick se_mrq_01, se_mrq_02 and se_mm_01, none preloaded.
		/// </summary>
		SE_MANSION_RQ_CLEAR,		// 145
		/// <summary>
		/// Last member. A new sound goes after it here and as a new last entry in SoundDatas, so
		/// both lists keep the same length and order.
		/// </summary>
		SE_MANSION_WINDOW,			// 146
	}
	#endregion
	#endregion

}
