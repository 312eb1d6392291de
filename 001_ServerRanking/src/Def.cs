/*
 * Holds the game's shared constants in a static partial class: version numbers, crush scores,
 * timer and booster limits, multiplayer layout depths, sprite keys and resource download settings.
 * It also has a few helpers. InitScreenConstant must run once UICamera.mainCamera exists, because
 * the screen-size property stays 0 until then, and FADE_SCREEN_X/Y and the size ratio are all
 * derived from it. ToWin and ToLose read a StageConditionAttribute off a STAGE_TYPE member through
 * the reflective GetAttribute helper. GetTutorialStartData scans TUTORIAL_START_DATA for a stage
 * number and returns the matching entry's position as a TUTORIAL_INDEX.
 */
using System;
using System.Reflection;

public static partial class Def
{
	public const int TUTORIAL_VERSION = 1000; // .SIG file contain tutorial version.

	public const int BOOSTER_TUTORIAL_MAX_LEVEL = 30; //ブースタ解放が30以上はブースタ解放チュートリアルなし。
	public const int BOOSTER_TUTORIAL_MIN_LEVEL = 7; // tutorial of specified booster exeption
	public const int BOOSTER_TUTORIAL_6_LOSECOUNT = 2; // booster chance rampage	
	public const int BOOSTER_TUTORIAL_11_MAX_LEVEL = 999; // over clear booster nos chance tutorial
	public const int BOOSTER_TUTORIAL_11_TARGETCANDYCOUNT = 5;
	
	/// <summary>
	/// SrvVersion, ResourceDLSrvVersion and ClientDataVersion are defined as Def.Version, so
	/// changing Version moves all three. AppVersion and PhotonVersion hold their own literals and
	/// must be edited separately to stay in step.
	/// </summary>
	public const short Version = 1560;	// This constant will not be used when reading/recording development server connection.
	public const short AppVersion = 1560;		// client version
	public const short SrvVersion = Def.Version;		// server version
	public const short ResourceDLSrvVersion = Def.Version;	// server version 2
	
	/// <summary>
	/// Being const, these values are compiled into every assembly that references them, so code
	/// built against an older Def keeps the old number until it is rebuilt.
	/// </summary>
	public const short ClientDataVersion = Def.Version; 
	public const short DataFormatVersion = 290; 
	
	/// <summary>
	/// Kept as a string rather than derived from Version, so it does not follow Version
	/// automatically.
	/// </summary>
	public const string PhotonVersion = "1560";
	
	/// <summary>
	/// Returns the same fixed literal on every call; nothing here depends on the platform.
	/// </summary>
	static public string OSDirName
	{
		get 
		{ 
			return "asdjp"; 
		}
	}
	
	public const float LONG_SIDE_SCREEN_SIZE_DEAULT = 1136f;
	public const float SHORT_SIDE_SCREEN_SIZE = 639f;
	
	static public ScreenResolution ScreenResolutionType { get; private set; }
	/// <summary>
	/// Reads the pixel size of UICamera.mainCamera, so that camera must exist before the call. The
	/// method sets ScreenResolutionType and LONG_SIDE_SCREEN_SIZE, and every screen-size value
	/// below depends on both.
	/// </summary>
	static public void InitScreenConstant()
	{
		// Height over width as floats; the casts avoid integer division, which would give 0 on a
		// landscape screen.
		float h2w = (float)UICamera.mainCamera.pixelHeight / (float)UICamera.mainCamera.pixelWidth;
		ScreenResolutionType = ScreenResolution.Aspect16_9;
		LONG_SIDE_SCREEN_SIZE = LONG_SIDE_SCREEN_SIZE_DEAULT;
		if (ScreenResolutionType == ScreenResolution.Aspect2_1)
		{
			LONG_SIDE_SCREEN_SIZE = SHORT_SIDE_SCREEN_SIZE * h2w; 
		}
	}
	/// <summary>
	/// Defaults to 0f until InitScreenConstant assigns it, so the ratio and the FADE_SCREEN sizes
	/// read as 0 if used earlier.
	/// </summary>
	static public float LONG_SIDE_SCREEN_SIZE { get; private set; }

	/// <summary>
	/// After initialisation to the default long side this is 1136 / 1136 = 1.0; a larger long side
	/// scales proportionally above 1.
	/// </summary>
	static public float LongSizeScreenSizeRatioVSDefault { 
		get{ return LONG_SIDE_SCREEN_SIZE / LONG_SIDE_SCREEN_SIZE_DEAULT; } 
	} 

	/// <summary>
	/// The cast truncates toward zero: with the default 1136, 1136 * 1.5 = 1704 exactly. The Y size
	/// uses the same long-side formula, so the fade area is square.
	/// </summary>
	static public int FADE_SCREEN_X { get{ return (int) (LONG_SIDE_SCREEN_SIZE * 1.5f); } }
	static public int FADE_SCREEN_Y { get{ return (int) (LONG_SIDE_SCREEN_SIZE * 1.5f); } }

	/// <summary>
	/// Chooses between two fixed offsets by the resolution type set in InitScreenConstant: -310 for
	/// Aspect2_1 and -320 for every other type.
	/// </summary>
	static public float MP_BG1_Y
	{
		get
		{
			if(ScreenResolutionType == ScreenResolution.Aspect2_1)
				return -310f;
			
			return -320f;
		}
	}
	

	public const float DIALOG_FILTER_ALPHA_STRONG = 0.65f;
	public const float DIALOG_FILTER_ALPHA = 0.35f;
	public const float DIALOG_DUMMY_FILTER_ALPHA = 0.01f;
	
	public const float INGREDIENT_SPAWN_RATE = 0.5f;
	public const int INGREDIENT_SPAWN_RETRY = 3;
	

	public const int BLUE_PAPER_CRUSH_SCORE = 250;
	public const int YELLOW_PAPER_CRUSH_SCORE = 250;
	public const int JELLY3_CRUSH_SCORE = 250;
	public const int COOKIE_CRUSH_SCORE = 30;
	public const int CHOCOLATE_CRUSH_SCORE = 30;
	public const int WATER_CRUSH_SCORE = 30;
	public const int INGREDIENT_DROP_SCORE = 2500;
	public const int PRESENTBOX_DROP_SCORE = 0;
	public const int GROW_UP_SCORE = 30;
	public const int GROW_UP_FINISH = 100;
	public const int POPCORN_CRUSH_SCORE = 30;
	public const int BUS_FIND_SCORE = 2500;
	public const int LEMONADE_FINISH_SCORE = 2500;
	public const int LEMONADE_INGREDIENT_DROP_SCORE = 30;
	public const int MARSHMALLOW_CRUSH_SCORE = 50;
	public const int PEARL_OYSTER_CRUSH_SCORE = 30;
	public const int BUTTERFLY_CRUSH_SCORE = 100;
	/// <summary>
	/// A getter rather than a const, so callers read it at run time instead of having a value baked
	/// in; it returns 0 on every call.
	/// </summary>
	static public int TIMER_CRUSH_SCORE { get { return 0; } }
	
	public const int ADD_TIMER_SPAWN_COUNT_MIN = 7;
	public const int ADD_TIMER_SPAWN_COUNT_MAX = 7;
	public const int TIMERALERT_NUM = 5;
	public const float TIMER_FREQ_ADDITIONAL = 2.0f;
	public const int TIMER_MAX_COUNT = 99;
	
	public const int TIMER_TIMEUP_EFFECT_COUNT_MAX = 1;
	
	public const int TIMER_CONTINUE_AMOUNT_MAX = 5;
	/// <summary>
	/// Sits beside TIMER_CONTINUE_AMOUNT_MAX, which caps the continue count at 5.
	/// </summary>
	public const int TIMER_CONTINUE_VALUE = 20;	// timer continue amount
	
	public const int BOOSTER6_USE_MAX_COUNT = 9999; // Max counts for booster6 is used.
	public const int BOOSTER7_SWAP_RANGE = 2;	// booster7 is swapping range. 

	public const int MAX_PIAR_COUNT_IN_AREA = 8;
	
	public const int MAX_LEMONADE_INGREDIENT_COUNT_IN_AREA = 4;

	
	public const int ADD_JEWEL_SPAWN_COUNT_MIN = 7;
	public const int ADD_JEWEL_SPAWN_COUNT_MAX = 7;
	public const int JEWEL_CRUSH_SCORE = 2500;
	public const float JEWEL_FREQ_ADDITIONAL = 2.0f;
	
	public const int BALOON_CRUSH_SCORE = 100;
	public const int PEARL_CRUSH_SCORE = 1000;
	public const int HUGHEART_COLLECT_SCORE = 2500;
	
	public const int BUTTERFLY_MOVE_TURN = 4;
	
	public const float BOOST_BUTTONS_SHOW_DELAY = 0.5f;
	public const float BOOST_BUTTONS_POSY_A = 50.0f;
	public const float BOOST_BUTTONS_POSY_B = -295.0f;

	public const float IDEL_TIME = 2f;
	
	//PresentCharacter関連パラメータ
	public const int BOOSTERCHANCE_NEED_DORPS = 5; //ブースターチャンスをもらうのに必要なドロップ数
	public const int DOUBLECHANCE_NEED_DORPS = 5; //ダブルチャンスをもらうのに必要なドロップ数
	
	public const string TIPS_KIND_BELTCONVEYOR = "BELTCONVEYOR";
	
	/// <summary>
	/// Looks up the enum member's name, then the public static field of that name, and returns its
	/// first attribute of type T. Inheritance is not searched, and the result is null when the
	/// member has no such attribute. For a value that matches no defined member, Enum.GetName
	/// returns null and GetField(null) throws ArgumentNullException.
	/// </summary>
	static private T GetAttribute <T>(Enum value) where T : Attribute {
		Type type = value.GetType();
		string name = Enum.GetName( type, value );
		T[] attrs =  (T[]) type.GetField( name ).GetCustomAttributes( typeof(T), false );
		return attrs != null && attrs.Length > 0 ? attrs[0] : null;
	}

	/// <summary>
	/// An extension method, which is allowed because Def is a static class; it is called as
	/// stageType.ToWin(). It dereferences the attribute directly, so a STAGE_TYPE member without
	/// StageConditionAttribute raises NullReferenceException here.
	/// </summary>
	static public STAGE_WIN_CONDITION ToWin(this STAGE_TYPE value) {
		StageConditionAttribute attr = GetAttribute <StageConditionAttribute> ( value );
		return attr.Win;
	}

	/// <summary>
	/// Reads the same attribute as ToWin, with the same requirement that each STAGE_TYPE member
	/// carry StageConditionAttribute.
	/// </summary>
	static public STAGE_LOSE_CONDITION ToLose(this STAGE_TYPE value) {
		StageConditionAttribute attr = GetAttribute <StageConditionAttribute> ( value );
		return attr.Lose;
	}
	
	public const int WARP_KIND_NUM = 20;

	/// <summary>
	/// Edge codes used as names: up-right 9, down-right 7, down-left 6, up-left 8.
	/// </summary>
	public const int EDGE_NAME_UP_RIGHT = 9;
	public const int EDGE_NAME_DOWN_RIGHT = 7;
	public const int EDGE_NAME_DOWN_LEFT = 6;
	public const int EDGE_NAME_UP_LEFT = 8;
	
	//Booster6によるyoubi所得
	public const int BOOSTER6_ADDMOVES = 5;
	public const float BOOSTER6_ADDTIME = 15.7f;
	
	// lemonade require ingredient
	public const int LEMONADE_NEED_INGREDIENT = 3;
	
	// Special Stage for continue exception setting
	public const int SPECIAL_CONTINUE_RATE = 2;
	
	// Companion index
	public const int COMPANION_DEFAULT_INDEX = 0;
	
	// resoure dl max retry count
	public const int RESOURCEDL_MAX_RETRY = 5;
	
	// Transform
	public const string TRANSFER_SAME_OS = "0";
	public const string TRANSFER_ANDROID_TO_IOS = "1";
	public const string TRANSFER_IOS_TO_ANDROID = "2";
	/// <summary>
	/// Positions within a transfer entry: from at 0, to at 1, relation at 2. The relation slot
	/// takes one of the TRANSFER_* strings "0", "1" or "2" above.
	/// </summary>
	public const int TRANSFER_MATRIX_IDX_FROM = 0;
	public const int TRANSFER_MATRIX_IDX_TO = 1;
	public const int TRANSFER_MATRIX_IDX_RELATION = 2;
	
	
	
	//-------------------------------------------------
	//---- Multiplayer 定数
	//-------------------------------------------------
	// マルチのバトルに参加できる上限
	public const int MULTIPLAYER_MAX	 								= 4;
	
	// ブースターが使われるまでの時間
	public const int MP_PUBOOSTER_TIME									= 15;
	
	// 部屋に表示される相手を探す距離
	public const float MP_ROOM_SEARCH_KMRANGE							= 10.0f;
	// 全ての部屋に表示される相手を探す距離
	public const float MP_ALLROOM_SEARCH_KMRANGE						= 10.0f;
	// 部屋に表示される相手を最大何人表示するのか
	public const int MP_ROOM_SEARCH_GPS_NUMBER							= 20;
	// 部屋に表示される相手の最大表示フレンド数
	public const int MP_ROOM_SEARCH_FRIEND_NUMBER						= 10;
	
	// ゲームが敗北となるまでのカウントダウン秒数
	public const float MULTIPLAYER_LOSE_COUNTDOWNTIME 					= 10.0f;	
	
	// Score list最大
	public const int MULTIPLAY_VICTORYPOINT_LISTMAX						= 2;

	//-------------------------------------------------
	// 本画面関連(背景/雲)
	public const float MP_BG_Z											= 131.0f;
	/// <summary>
	/// The depth values decrease down this list and the MIN/MAX bands do not overlap: 131, 118 to
	/// 130, 117, 115, 102 to 114, 95 to 100, then 70, 11, 10 and 9. Keep new or changed values
	/// inside the gaps so the relative order is preserved.
	/// </summary>
	public const float MP_CLOUD_Z0_MIN									= 118.0f;
	public const float MP_CLOUD_Z0_MAX									= 130.0f;
	
	// ボーナス・硬い飴
	public const float MP_BGOBJ_Z										= 117.0f;
	
	// チェックポイント
	public const float MP_CHECKPOINT_Z									= 115.0f;
	
	// NPC/プレイヤーキャラ
	public const float MP_CHAR_Z_MIN									= 102.0f;
	public const float MP_CHAR_Z_MAX									= 114.0f;
	
	// 雲
	public const float MP_CLOUD_Z1_MIN									= 95.0f;
	public const float MP_CLOUD_Z1_MAX									= 100.0f;
	// ターゲット表示
	public const float MP_TARGETCOLLECT_Z								= 70.0f;
	// スコア演出
	public const float MP_SCORE_EFFECT_Z								= 11.0f;
	// ダメージ受けた際の記号
	public const float MP_ADDTIMEUP_EFFECT_Z							= 10.0f;
	// クッキー置くためのカーソル
	public const float MP_BCURSOR_Z										= 9.0f;
	//-------------------------------------------------

	
	//-------------------------------------------------
	//--- マルチプレイ 画像定義
	//-------------------------------------------------
	
	//--- 背景 -----
	// 空
	public const string ATLAS_MP_SKY									= "1";	
	// 雲の画像２種
	public const string ATLAS_MP_CLOUD_A								= "2";
	public const string ATLAS_MP_CLOUD_B								= "3";	
	// ゴールの方向
	public const string ATLAS_MP_ARROW									= "4";	
	// ゲームの上下の黒
	public const string ATLAS_MP_DIVBG									= "5";
	// ゲージの背景
	public const string ATLAS_MP_GAUGE_BASE								= "6";
	// ゲージバーの赤
	public const string ATLAS_MP_GAUGE_BAR_R							= "7";
	// 中間距離と頭出し距離を示すライン
	public const string ATLAS_MP_SPLIT_LINE_A							= "8";
	public const string ATLAS_MP_SPLIT_LINE_B							= "9";
	// ゲージの矢印
	public const string ATLAS_MP_GOAL_ARROW								= "10";
	// タグバーの赤
	public const string ATLAS_MP_TGBAR_RED								= "11";
	// タグバーの緑
	public const string ATLAS_MP_TGBAR_GREEN							= "12";
	// タグバーのオレンジ
	public const string ATLAS_MP_TGBAR_ORANGE							= "13";
	// タグバーの青
	public const string ATLAS_MP_TGBAR_BLUE								= "14";
	// タグバーの紫
	public const string ATLAS_MP_TGBAR_PURPLE							= "15";

	
	// Enemy(NPC)
	public const string ATLAS_MP_ENEMY									= "19";	
	
	// Enemy(NPC)左下に表示されるアイコン
	public const string ATLAS_MP_ENEMY_ICON								= "20";
	// タグバーのYellow
	public const string ATLAS_MP_TGBAR_YELLOW							= "21";
	
	public const string ATLAS_MP_NUM0									= "22";
	public const string ATLAS_MP_NUM_PT									= "32";
	//-------------------------------------------------
	
	//--- 盤面上から登るポップ画面 ---------------------
	public const string ATLAS_MP_BOX									= "33";
	public const string ATLAS_MP_CPFRAME								= "34";
	public const string ATLAS_MP_BDFRAME								= "117"; // （ここに元々記述されているのは間違っている）正しくは（ブースターセレクト）MultiplayBoosterSelectDialog.cs 102行目 のスプライトはここに記述されているべき。
	public const string ATLAS_MP_TIMEBDFRAME							= "35";
	public const string ATLAS_MP_TIMEBAR								= "36";
	public const string ATLAS_MP_TIMEFRAME								= "37";
	
	public const string ATLAS_MP_BDMOVESTEXT							= "38";
	public const string ATLAS_MP_BDTIMETEXT								= "39";
	public const int NUMATLAS_MP_COUNTZERO								= 40;
	//-------------------------------------------------

	//--- 本画面上の雲付近に表示されるゲージ達 -------------
	public const string ATLAS_MP_GAUGE_BAR_G							= "97";
	public const string ATLAS_MP_GAUGE_BAR_B							= "98";
	public const string ATLAS_MP_GAUGE_BAR_P							= "99";
	
	//--- 本画面上の雲付近に表示されるアイコン達(人数数えたり) (571:153=3.73 166px)----
	public const string ATLAS_MP_MMICON_R								= "121";
	public const string ATLAS_MP_MMICON_G								= "118";
	public const string ATLAS_MP_MMICON_B								= "119";
	public const string ATLAS_MP_MMICON_P								= "120";
	public const string ATLAS_MP_MM_PLAYER								= "126";
	//-------------------------------------------------
	
	//-------- 盤面上のカーソル ブースターを設置する (155:108=1.43 --> 108px)-------------
	public const int NUMATLAS_MP_BCURSOR_R								= 125;
	public const int NUMATLAS_MP_BCURSOR_G								= 122;
	public const int NUMATLAS_MP_BCURSOR_B								= 123;
	public const int NUMATLAS_MP_BCURSOR_P								= 124;
	//-------------------------------------------------
	
	//--- KEEP ON MULTIPLAY DAILING WINDOW ---------
	public const string ATLAS_MP_TEXT1									= "105";
	public const string ATLAS_MP_TEXT2									= "106";
	public const string ATLAS_MP_TEXT3									= "107";
	public const int NUMATLAS_MP_CURSOR_P								= 108;
	public const int NUMATLAS_MP_HCURSOR_P								= 109;
	
	// ボーナスアイテムの上にくっついているやつ
	public const string ATLAS_MP_LINE									= "127";
	
	
	//--- ゲームスタート前に左からやってくる雲(360:188=1.92 --> 360px) --------
	public const int NUMATLAS_MP_BGPBJ									= 128;
	
	//--- ゲーム始まる前と終わったあとに空の上から登る雲----------
	public const string ATLAS_MP_BOXICON								= "129";
	
	//--- ゲーム終了直前の表示に使われるライン
	public const int NUMATLAS_MP_GOALLINE								= 130;
	
	public const int NUMATLAS_MP_STARTLINE								= 131;
	
	public const int NUMATLAS_MP_TOPBG00								= 236;
	public const int NUMATLAS_MP_TOPBG01								= 237;
	public const int NUMATLAS_MP_TOPBG02								= 238;
	//-------------------------------------------------
	
	//--- All other ---
	public const int TRIAL_MOUNTAIN_GRADE_MAX_LEVEL						= 5;	
	//-------------------------
	
	public const int UPDATE_PURCHASE_SEG_FREQ							= 480;

	/// <summary>
	/// Booster count ceiling used under the CRAM_ name.
	/// </summary>
	public const int CRAM_MAX_BOOSTERS									= 16;
	
	/// <summary>
	/// 9999 serves as a sentinel for an unset purchase id. The same number also appears as
	/// UNLIMITED_DAILY_BONUS_NUM and BOOSTER6_USE_MAX_COUNT, so compare against the named constant,
	/// not the literal.
	/// </summary>
	public const int UNDEFINED_IAPID									= 9999;	
	
	public const int UNLIMITED_DAILY_BONUS_NUM							= 9999;	
	
	//-----------------
	// Resource DL 用 
	public const int RESOURCEDL_CHECKSUM_BUFFSIZ						= 524288;  // ( 512 KB )
	/// <summary>
	/// Lives alongside ZIP_CONTENTS_FILE_VER (1200), which is a different number from
	/// TUTORIAL_VERSION (1000), even though the comment on TUTORIAL_VERSION ties it to the same
	/// .SIG file.
	/// </summary>
	public const string ZIP_CONTENTS_FILE								= ".SIG";  // 圧縮コンテンツの内容を格納するファイル 拡張子で管理するためにこの名称固定。
	public const int ZIP_CONTENTS_FILE_VER								= 1200;

	public const int STAGE_1000											= 1000;
	public const int STAGE_1500											= 1500;
	
	/// <summary>
	/// Walks TUTORIAL_START_DATA in order, counting each entry, and returns the first one whose
	/// stageNumber equals _level. Its position becomes _tidx; for example, a match on the third
	/// entry gives (TUTORIAL_INDEX)2. This relies on the list order lining up with the
	/// TUTORIAL_INDEX values. When no entry matches, _tidx stays NONE and a newly built fallback
	/// entry is returned, with -1 and TUTORIAL_INDEX.NONE among its arguments.
	/// </summary>
	static public TutorialStartData GetTutorialStartData(int _level, out TUTORIAL_INDEX _tidx)
	{
		// An out parameter must be assigned on every path, so NONE is set first and then
		// overwritten only on a match.
		_tidx = TUTORIAL_INDEX.NONE;
		int index = 0;
		foreach (TutorialStartData data in TUTORIAL_START_DATA)
		{
			if (data.stageNumber == _level)
			{
				_tidx = (TUTORIAL_INDEX)index;
				return data;
			}
			index++;
		}
		// A new fallback object is created on each miss, so callers should check _tidx rather than
		// compare the returned reference.
		return new TutorialStartData(false, string.Empty, false, false, -1, TUTORIAL_INDEX.NONE, 0f, true);
	}
	
	/// <summary>
	/// Six-digit ceiling on the multiplayer ranking value: 999999.
	/// </summary>
	public const int MULTIPLAY_RANKING_POINT_MAX = 999999;
	
	public const int MAX_DUALDIALOG = 8;
	public const int MAX_CAROUSEL = 5;
	
	public const int BUBBLEDEFERRED_TM_ARRANGMAX = 0;
	
	public const int BUBBLEITEMCHOICEDIALOG_MAXITEM = 7;

	// CompanionItem
	//Bubbleチュートリアル
	public const string TUTIRIALBUBBLE_KEY_INITIAL = "0";
	/// <summary>
	/// The bubble tutorial keys and the special-stage seal-alert keys both use "0" to "3". Two keys
	/// with the same text are only distinct if they are stored in separate places.
	/// </summary>
	public const string TUTIRIALBUBBLE_KEY_SEND = "1";
	public const string TUTIRIALBUBBLE_KEY_RECEIVED = "2";
	public const string TUTIRIALBUBBLE_KEY_WITHDRAW = "3";
	
	public const string SPECIALSTAGE_SEALALERT_KEY_INITIAL = "0";
	public const string SPECIALSTAGE_SEALALERT_KEY_FREEZE = "1";
	public const string SPECIALSTAGE_SEALALERT_KEY_CURRENTNUM = "2";
	public const string SPECIALSTAGE_SEALALERT_KEY_REMAIN = "3";
	
	/// <summary>
	/// -1 marks an offer bubble number that has not been set yet, so real numbers are expected to
	/// be 0 or above.
	/// </summary>
	public const int OFFERBUBBLE_INITIAL_NUMBER = -1;
	
	/// <summary>
	/// A large negative start time, presumably meant to make the advertisement look long overdue
	/// from the start; its actual effect depends on how it is compared elsewhere.
	/// </summary>
	public const float ADVERTISEMENT_INITIAL_TIME = -999.0f;

	/// <summary>
	/// Depth value for the stage event level panel; it must rank correctly against the depths of
	/// the other widgets in that window.
	/// </summary>
	public const int SPSTAGE_EVENT_LEVELINFO_DEPTH = 65;//ゲームスタート直前画面に表示(frontのwindow内表示)
}
