/**
 * @brief 定义系
 */

public static partial class Def
{
	//! ステージのゲーム勝利条件
	public enum STAGE_TYPE
	{
		#region 非表示
		/// <summary>
		/// Each stage type carries a StageCondition attribute that pairs one win condition with one
		/// lose condition, so a stage's rules follow from its type alone; NONE pairs the two NONE
		/// values.
		/// </summary>
		[StageCondition(STAGE_WIN_CONDITION.NONE, STAGE_LOSE_CONDITION.NONE)]
		NONE						= -1,
		#endregion
		#region store - Start
		/// <summary>
		/// The store types use explicit values 0 to 17. Reordering the declarations therefore
		/// leaves each number unchanged, but adding a type needs a new, unused value.
		/// </summary>
		[StageCondition(STAGE_WIN_CONDITION.SCORE, STAGE_LOSE_CONDITION.MOVES)]
		SCORE_ATTACK				= 0,				//!< スコアアタック
		[StageCondition(STAGE_WIN_CONDITION.SCORE, STAGE_LOSE_CONDITION.TIME)]
		TIME_ATTACK					= 1,				//!< タイムアタック
		[StageCondition(STAGE_WIN_CONDITION.COLLECT, STAGE_LOSE_CONDITION.MOVES)]
		COLLECT_CHALLENGE			= 2,				//!< コレクトチャレンジ
		[StageCondition(STAGE_WIN_CONDITION.EATEN, STAGE_LOSE_CONDITION.MOVES)]
		EAT_CANDIES					= 3,				//!< イートキャンディーズ
		[StageCondition(STAGE_WIN_CONDITION.CLEAN, STAGE_LOSE_CONDITION.MOVES)]
		DISCARD_PAPERS				= 4,				//!< デイスカードペーパーズ
		/// <summary>
		/// EMPTY_SACK is the one type here whose loss comes from NO_MATCH rather than a move or
		/// time limit, and it wins on ALL_CLEAN instead of CLEAN.
		/// </summary>
		[StageCondition(STAGE_WIN_CONDITION.ALL_CLEAN, STAGE_LOSE_CONDITION.NO_MATCH)]
		EMPTY_SACK					= 5,				//!< エムティーサック
		[StageCondition(STAGE_WIN_CONDITION.SPECIAL_EATEN, STAGE_LOSE_CONDITION.MOVES)]
		EAT_SPECIALCANDIES			= 6,				//!< イートスペシャルキャンディーズ
		[StageCondition(STAGE_WIN_CONDITION.PAIR, STAGE_LOSE_CONDITION.MOVES)]
		COLLECT_PAIR				= 7,				//!< コレクトペア
		[StageCondition(STAGE_WIN_CONDITION.TIMER, STAGE_LOSE_CONDITION.MOVES)]
		STOP_TIMEALERT				= 8,				//! ストップタイムアラート
		[StageCondition(STAGE_WIN_CONDITION.GROWNUP, STAGE_LOSE_CONDITION.MOVES)]
		GROWN_UP_CHALLENGE			= 9,				//!< グローンアップチャレンジ
		[StageCondition(STAGE_WIN_CONDITION.FINDBUS, STAGE_LOSE_CONDITION.MOVES)]
		FIND_BUS_CHALLENGE			= 10,				//!< ファインドバスチャレンジ
		[StageCondition(STAGE_WIN_CONDITION.MAKE_LEMONADE, STAGE_LOSE_CONDITION.MOVES)]
		MAKE_LEMONADE_CHALLENGE		= 11,				//!< メイクレモネードチャレンジ
		[StageCondition(STAGE_WIN_CONDITION.HUNGRY_WOODSTOCK, STAGE_LOSE_CONDITION.MOVES)]
		HUNGRY_WOODSTOCK_CHALLENGE	= 12,				//!< おなかペコペコウッドストック
		[StageCondition(STAGE_WIN_CONDITION.COTTONCANDY, STAGE_LOSE_CONDITION.MOVES)]
		COTTONCANDY_CHALLENGE		= 13,				//!< コットンキャンディー
		[StageCondition(STAGE_WIN_CONDITION.EXTRA_STAR, STAGE_LOSE_CONDITION.MOVES)]
		EXTRA_STAR_CHALLENGE		= 14,				//!< エキストラスターチャレンジ
		[StageCondition(STAGE_WIN_CONDITION.MAKECANDY, STAGE_LOSE_CONDITION.MOVES)]
		MAKECANDY_CHALLENGE			= 15,				//!< メイクキャンディーチャレンジ
		[StageCondition(STAGE_WIN_CONDITION.COLLECT_COOKIE, STAGE_LOSE_CONDITION.MOVES)]
		COLLECT_COOKIE_CHALLENGE	= 16,				//!< コレクトクッキーチャレンジ
		[StageCondition(STAGE_WIN_CONDITION.COLLECT_BUTTERFLY, STAGE_LOSE_CONDITION.MOVES)]
		COLLECT_BUTTERFLY_CHALLENGE	= 17,				//!< コレクトバタフライチャレンジ
		#endregion	//store - End
		#region MP
		/// <summary>
		/// The MP types from 18 to 26 reuse win conditions from the store types but all lose on
		/// TIME. For example, MP_COLLECT_CHALLENGE has the COLLECT win condition of
		/// COLLECT_CHALLENGE, paired with TIME instead of MOVES.
		/// </summary>
		[StageCondition(STAGE_WIN_CONDITION.SCORE, STAGE_LOSE_CONDITION.TIME)]
		MP_SCORE_ATTACK				= 18,				//!< [MP]スコアアタック
		[StageCondition(STAGE_WIN_CONDITION.COLLECT, STAGE_LOSE_CONDITION.TIME)]
		MP_COLLECT_CHALLENGE		= 19,				//!< [MP]コレクトチャレンジ
		[StageCondition(STAGE_WIN_CONDITION.EATEN, STAGE_LOSE_CONDITION.TIME)]
		MP_EAT_CANDIES				= 20,				//!< [MP]イートキャンディーチャレンジ
		[StageCondition(STAGE_WIN_CONDITION.CLEAN, STAGE_LOSE_CONDITION.TIME)]
		MP_DISCARD_PAPERS			= 21,				//!< [MP]ディスカードペーパーチャレンジ
		[StageCondition(STAGE_WIN_CONDITION.SPECIAL_EATEN, STAGE_LOSE_CONDITION.TIME)]
		MP_EAT_SPECIALCANDIES		= 22,				//!< [MP]イートスペシャルキャンディーチャレンジ
		[StageCondition(STAGE_WIN_CONDITION.PAIR, STAGE_LOSE_CONDITION.TIME)]
		MP_COLLECT_PAIR				= 23,				//!< [MP]コレクトペアチャレンジ
		[StageCondition(STAGE_WIN_CONDITION.GROWNUP, STAGE_LOSE_CONDITION.TIME)]
		MP_GROWN_UP					= 24,				//!< [MP]グローンアップチャレンジ
		/// <summary>
		/// MP_FIND_GUMMY is paired with the FINDBUS win condition, the same one that
		/// FIND_BUS_CHALLENGE uses.
		/// </summary>
		[StageCondition(STAGE_WIN_CONDITION.FINDBUS, STAGE_LOSE_CONDITION.TIME)]
		MP_FIND_GUMMY				= 25,				//!< [MP]ファインドガミーチャレンジ
		[StageCondition(STAGE_WIN_CONDITION.MAKE_LEMONADE, STAGE_LOSE_CONDITION.TIME)]
		MP_MAKE_LEMONADE			= 26,				//!< [MP]メイクレモネードチャレンジ
		#endregion	//MP
	};

	// クリア条件タイプ
	public enum STAGE_WIN_CONDITION
	{
		/// <summary>
		/// Only NONE and SCORE have explicit values; the rest count up from SCORE. Because
		/// TIME_ATTACK shares SCORE, the numbers stop matching STAGE_TYPE after the first entry:
		/// COLLECT is 1 while COLLECT_CHALLENGE is 2. Casting one enum to the other therefore gives
		/// the wrong condition.
		/// </summary>
		NONE = -1,					//!< なし
		SCORE = 0,					//!< 規定スコア到達
		COLLECT,					//!< お菓子回収
		EATEN,						//!< ブロックを一定数破壊
		CLEAN,						//!< ペーパー消去
		ALL_CLEAN,					//!< フィールド全消去
		SPECIAL_EATEN,				//!< スペシャルタイルの破壊
		PAIR,						//!< ペア回収
		TIMER,						//!< タイマーを止める
		GROWNUP,					//!< ポッピングコーンを成長させる
		FINDBUS,					//!< バスを見つける
		MAKE_LEMONADE,				//!< 指定色のレモンキャンディを作って取る
		HUNGRY_WOODSTOCK,			//!< ハングリーウッドストックに飴を規定数食べさせる
		COTTONCANDY,				//!< コットンキャンディ消去
		EXTRA_STAR,					//!< エクストラスター回収
		MAKECANDY,					//!< メイクキャンディー
		COLLECT_COOKIE,				//!< クッキー回収
		COLLECT_BUTTERFLY,			//!< バタフライ回収
	};

	// チュートリアル許可場所タイプ
	public enum TUTORIAL_ALLOW_PLACE
	{
		CLEAR_BOARD					= 0,			//!< ボードクリア
		BOOSTERBUTTON_COLORCRUSH	= 1,			//!< ブースターボタン　カラークラッシュ
		LIMIT_BOARD					= 2,			//!< 爆弾ライン
		SHUFFLE_CHANCE				= 3,			//!< シャッフルチャンス
		SCOREBOAD_KEY				= 4,			//!< スコアボードキー
		MISSIONMANSION_MISSION		= 5,			//!< ミッションマンションミッション
	};

	//グリッドのチップ形態
	public enum TILE_FORM
	{
		/// <summary>
		/// The values count up implicitly from NORMAL = 0, so inserting a form in the middle
		/// renumbers every form after it.
		/// </summary>
		NORMAL = 0,
		WAVE_V,
		WAVE_H,
		BOMB,
		BOMB_B,
		RAINBOW,
		ADDTIME,
		TIMER,
		JEWEL,
		RANDOMTIMER,
		SECRET,
		RANDOMSECRET,
		ADDMOVE,
		RANDOMADDMOVE,
		COLORSUGAR,
		RANDOMCOLORSUGAR,
		COTTONCANDY,
		RANDOMCOTTONCANDY,
		PEARL,
		/// <summary>
		/// MAXNUM is 19, one past PEARL at 18, which equals the number of forms. New forms must go
		/// above it to keep that count right.
		/// </summary>
		MAXNUM,
	};

	//チップの情報
	public enum TILE_INFO_TYPE
	{
		/// <summary>
		/// NONE = 0 is also the default value of an uninitialised field of this type.
		/// </summary>
		NONE = 0,
		COTTONCANDY_OUT,			//ワタアメ排出
		/// <summary>
		/// The four conveyor directions take consecutive values 2 to 5, in the order up, down,
		/// left, right.
		/// </summary>
		BELT_CONVEYOR_UP,			//ベルトコンベア　上
		BELT_CONVEYOR_DOWN,			//ベルトコンベア　下
		BELT_CONVEYOR_LEFT,			//ベルトコンベア　左
		BELT_CONVEYOR_RIGHT,		//ベルトコンベア　右
	};

	//お菓子の種類
	public enum TILE_KIND
	{
		/// <summary>
		/// NONE is -1 and sits outside the run of kinds that starts at COLOR0 = 0.
		/// </summary>
		NONE = -1,
		/// <summary>
		/// The seven colours take 0 to 6, SPECIAL is 7 and INGREDIENT0 is 8, all set by implicit
		/// counting. Any insertion above a member shifts that member's value.
		/// </summary>
		COLOR0 = 0,
		COLOR1,
		COLOR2,
		COLOR3,
		COLOR4,
		COLOR5,
		COLOR6,
		SPECIAL,
		INGREDIENT0, // クッキーだけとは限らなくなる
		INGREDIENT1,
		INGREDIENT2,
		INGREDIENT3,
		NORMAL, // ハースとタワーのマスなど
		EDGE,
		BLUE_PAPER,
		YELLOW_PAPER,
		BROKEN_COOKIE,
		COOKIE,
		THROUGH,
		WALL,
		SPAWN,
		EXIT,
		RIBBON,
		PRESENTBOX0,
		PRESENTBOX1,
		BLANK,
		WATER,
		GROWN_UP,
		PRESENTBOX2,
		JELLY3,
		COOKIE2,
		SPAWN_PAIR_R,
		PAIR0,
		PAIR0_L,
		PAIR0_R,
		SPAWN_PAIR_L,
		FCOOKIE_1,
		FCOOKIE_2,
		FCOOKIE_3,
		/// <summary>
		/// WARP_IN0 to WARP_IN9 are 39 to 48 and WARP_OUT0 to WARP_OUT9 are 49 to 58, so each OUT
		/// is its IN plus 10.
		/// </summary>
		WARP_IN0,
		WARP_IN1,
		WARP_IN2,
		WARP_IN3,
		WARP_IN4,
		WARP_IN5,
		WARP_IN6,
		WARP_IN7,
		WARP_IN8,
		WARP_IN9,
		WARP_OUT0,
		WARP_OUT1,
		WARP_OUT2,
		WARP_OUT3,
		WARP_OUT4,
		WARP_OUT5,
		WARP_OUT6,
		WARP_OUT7,
		WARP_OUT8,
		WARP_OUT9,
		RIBBON2,
		GUN_SWICTH,
		GUN_U,
		GUN_R,
		GUN_D,
		GUN_L,
		/// <summary>
		/// The second warp block starts at 65, after RIBBON2 and the gun kinds, rather than
		/// directly after WARP_IN9. So WARP_IN0 + 10 gives 49, which is WARP_OUT0, not WARP_IN10.
		/// Inside this block each OUT is still its IN plus 10: WARP_IN10 is 65 and WARP_OUT10 is
		/// 75.
		/// </summary>
		WARP_IN10,
		WARP_IN11,
		WARP_IN12,
		WARP_IN13,
		WARP_IN14,
		WARP_IN15,
		WARP_IN16,
		WARP_IN17,
		WARP_IN18,
		WARP_IN19,
		WARP_OUT10,
		WARP_OUT11,
		WARP_OUT12,
		WARP_OUT13,
		WARP_OUT14,
		WARP_OUT15,
		WARP_OUT16,
		WARP_OUT17,
		WARP_OUT18,
		WARP_OUT19,
		GROWN_UP_RED1,
		GROWN_UP_RED2,
		GROWN_UP_RED3,
		GROWN_UP_BLUE1,
		GROWN_UP_BLUE2,
		GROWN_UP_BLUE3,
		GROWN_UP_YELLOW1,
		GROWN_UP_YELLOW2,
		GROWN_UP_YELLOW3,
		GROWN_UP_ORANGE1,
		GROWN_UP_ORANGE2,
		GROWN_UP_ORANGE3,
		GROWN_UP_FINISH,
		FIND0,					// ワインダー
		FIND1,					// タート
		FIND2,					// オーレンジ
		FIND3,					// ミンティー
		POP_CORN_NORMAL,		// 普通
		POP_CORN_GROW1,			// 成長
		POP_CORN_GROW2,			// 完全に成長済み
		LEMONADE_INGREDIENT0,	// はケープ
		LEMONADE1,				// レモンキャンディーチューズ
		LEMONADE2,				// レモンキャンディーストレート
		LEMONADE3,				// レモンキャンディーデキャンタ
		LEMONADE4,				// レモンキャンディーポット
		LEMONADE_FINISH,		// 完成
		HUNGRY_WOODSTOCK0,		// ハングリーウッドストック
		CLOUD0,					// 雲
		CLOUD1,					// 透明, 見えない
		MARSHMALLOW,			// マシュマロ
		SPOWNCOTTONCANDY,		// リアルコットンキャンディー(見た目)
		SMALL_POP_CORN_NORMAL,	// 小さいポップコーン
		SMALL_POP_CORN_GROW1,	// 小さいポップコーンカップ
		CHOCOCHIPCOCKIE_BROWN,	// クッキー ブラウン
		CHOCOCHIPCOOKIE_COPPER,	// クッキー カッパー
		CHOCOCHIPCOOKIE_SILVER,	// クッキー シルバー
		CHOCOCHIPCOOKIE_GOLD,	// クッキー ゴールド
		PEARL_OYSTER1,			// 牡蠣ボトム
		PEARL_OYSTER2,			// 牡蠣トップ
		SILK_HAT,				// シルクハット
		EXTRA_STAR,				// エクストラスター
		CANDY_FACTORY1,			// キャンディーファクトリー1段階
		CANDY_FACTORY2,			// キャンディーファクトリー2段階
		CANDY_FACTORY3,			// キャンディーファクトリー3段階
		CANDY_FACTORY4,			// キャンディーファクトリー4段階
		SPAWN_SPECIAL,			// キャンディ生成スペシャル
		MARSHMALLOW2,			// マシュマロ2

		// 回収イベント クッキー
		COLLECTCOOCKIE1,		// ナッツクッキー
		COLLECTCOOCKIE2,		// ジュビリークッキー
		COLLECTCOOCKIE3,		// コーヒータイムクッキー

		// 回収イベント バタフライ
		SODA_0,					// ソーダ0
		SODA_1,					// ソーダ1
		SODA_2,					// ソーダ2
		BUTTERFLYFLOWER,		// 花(バタフライ)
		NONBUTTERFLYFLOWER,		// 花(非バタフライ)

		/// <summary>
		/// MAXNUM is one past the last kind and does not include NONE, so it serves as a count only
		/// for code that indexes from COLOR0. New kinds must go above it.
		/// </summary>
		MAXNUM,
	};

	//! Tips種別
	public enum TIPS_TYPE
	{
		GENERAL			= 0,	//!< 共通
		GIMMICK			= 1,	//!< ギミック
		WIN_CONDITION	= 2,	//!< 勝利条件
		STARTUP			= 3,	//!< 初回起動
	};

	//! トライアルマウンテンの難易度
	public enum TRIAL_MOUNTAIN_GRADE
	{
		/// <summary>
		/// NORMAL and HARD have explicit values 0 and 1.
		/// </summary>
		NORMAL	= 0,
		HARD	= 1,
	};

	// スポットライトセールの状態
	public enum SpotlightSaleStatus
	{
		/// <summary>
		/// Only ENABLE, at 0, means the sale is available. The other three, 1 to 3 in declaration
		/// order, each name a different reason it is not.
		/// </summary>
		ENABLE = 0,			// 可能
		NOT_TUTORIAL_END,
		TIME_OVER,
		NO_REMAIN,
	};

	//! 画面解像度
	public enum ScreenResolution
	{
		/// <summary>
		/// Aspect16_9 is 0 and Aspect2_1 is 1, by implicit counting.
		/// </summary>
		Aspect16_9,			//!< 16:9
		Aspect2_1,			//!< 2:1
	};
}
