/*
 * Holds the shared constants for the game inside the static partial class Def.
 * GPAchievements.GetKey turns an achievement kind into one of two key strings, picking between
 * them by reading GameMain.EN on each call. Purchase keeps fixed strings behind a property and a
 * static readonly field. Two small structs carry the data for a tutorial step and a continue step,
 * and an attribute pairs a win condition with a lose condition. The rest is enums whose integer
 * values, whether implicit or explicit, are what other code compares, stores and casts.
 */
using System;
using UnityEngine;



/// <summary>
/// 定数クラス
/// </summary>
public static partial class Def
{
    /// <summary>
    /// Pairs the KIND enum with GetKey. Each of the 66 KIND members has its own case there, and
    /// each case holds exactly two keys.
    /// </summary>
    public static class GPAchievements {
        //GPアカウントの達成度に登録した識別ID一覧
        //ゲーム内にも同様の列挙子があるので間違えないように
        public enum KIND
        {
            //ストーリー
            TUTORIAL_COMPLETE,
            /// <summary>
            /// KIND values are implicit. TUTORIAL_COMPLETE is 0, so MAP_AREA_n_CLEARED is n, and
            /// MAP_AREA_14_CLEARED is 14.
            /// </summary>
            MAP_AREA_1_CLEARED,
            MAP_AREA_2_CLEARED,
            MAP_AREA_3_CLEARED,
            MAP_AREA_4_CLEARED,
            MAP_AREA_5_CLEARED,
            MAP_AREA_6_CLEARED,
            MAP_AREA_7_CLEARED,
            MAP_AREA_8_CLEARED,
            MAP_AREA_9_CLEARED,
            MAP_AREA_10_CLEARED,
            MAP_AREA_11_CLEARED,
            MAP_AREA_12_CLEARED,
            MAP_AREA_13_CLEARED,
            MAP_AREA_14_CLEARED,
            
            /// <summary>
            /// Numbering carries on from the map areas, so PEANUTS_COLLECTION_LEVEL_n is 14 + n.
            /// For example, LEVEL_1 is 15 and LEVEL_14 is 28.
            /// </summary>
            PEANUTS_COLLECTION_LEVEL_1,
            PEANUTS_COLLECTION_LEVEL_2,
            PEANUTS_COLLECTION_LEVEL_3,
            PEANUTS_COLLECTION_LEVEL_4,
            PEANUTS_COLLECTION_LEVEL_5,
            PEANUTS_COLLECTION_LEVEL_6,
            PEANUTS_COLLECTION_LEVEL_7,
            PEANUTS_COLLECTION_LEVEL_8,
            PEANUTS_COLLECTION_LEVEL_9,
            PEANUTS_COLLECTION_LEVEL_10,
            PEANUTS_COLLECTION_LEVEL_11,
            PEANUTS_COLLECTION_LEVEL_12,
            PEANUTS_COLLECTION_LEVEL_13,
            PEANUTS_COLLECTION_LEVEL_14,

            /// <summary>
            /// The combo group runs 29 to 33 and the friend group runs 34 to 40.
            /// </summary>
            YOUR_FIRST_COMBO,
            COMBO_SAVVY,
            COMBO_PRO,
            COMBO_MASTER,
            COMBO_GENIUS,

            YOUR_FIRST_FRIEND,
            POPULAR,
            YOURE_A_STAR,
            HAVE_A_HEART,
            A_FRIEND_IN_NEED,
            POST_IT,
            INVITE_A_FRIEND,

            /// <summary>
            /// STAR_CATCHER_LEVEL_n is 40 + n, so LEVEL_1 is 41 and LEVEL_14 is 54.
            /// </summary>
            STAR_CATCHER_LEVEL_1,
            STAR_CATCHER_LEVEL_2,
            STAR_CATCHER_LEVEL_3,
            STAR_CATCHER_LEVEL_4,
            STAR_CATCHER_LEVEL_5,
            STAR_CATCHER_LEVEL_6,
            STAR_CATCHER_LEVEL_7,
            STAR_CATCHER_LEVEL_8,
            STAR_CATCHER_LEVEL_9,
            STAR_CATCHER_LEVEL_10,
            STAR_CATCHER_LEVEL_11,
            STAR_CATCHER_LEVEL_12,
            STAR_CATCHER_LEVEL_13,
            STAR_CATCHER_LEVEL_14,

            ITCHING_TO_PLAY,
            CANT_GET_ENOUGH,
            HOOKED_ON_PUZZLES,
            I_HEART_SNOOPY_SUGAR_DROPS,

            IMPRESSIVE_SCORE,
            AMAZING_SCORE,
            STUPENDOUS_SCORE,

            /// <summary>
            /// The partner group holds the last values, 62 to 65. Adding a member after
            /// PARTNER_SANTA leaves every existing value as it is. Inserting one earlier shifts
            /// every member after it, which breaks any stored or compared integer.
            /// </summary>
            PARTNER_CHARLIE,
            PARTNER_WIZARD,
            PARTNER_SCOUT,
            PARTNER_SANTA
		}

        /// <summary>
        /// GPアカウントの達成度に紐づいたキーを返すメソッド
        /// </summary>
        /// <returns></returns>
        public static string GetKey(GPAchievements.KIND _kind)
        {
            // GameMain.EN is read fresh on every call, not cached. A change to that flag therefore
            // takes effect on the next lookup. When EN is true the EN key is returned, and when it
            // is false the LOCAL key is returned.
            bool _isGPSignatureKey = !GameMain.EN;
            // Both branches of every case share one name after the LOCAL or EN part. A new KIND
            // member needs its own case here, or it falls through to the default.
            switch (_kind)
            {
                case KIND.TUTORIAL_COMPLETE:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_TUTORIAL_COMPLETE" : "ACHIEVEMENT_ID_EN_TUTORIAL_COMPLETE");
                case KIND.MAP_AREA_1_CLEARED:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_MAP_AREA_1_CLEARED" : "ACHIEVEMENT_ID_EN_MAP_AREA_1_CLEARED");
                case KIND.MAP_AREA_2_CLEARED:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_MAP_AREA_2_CLEARED" : "ACHIEVEMENT_ID_EN_MAP_AREA_2_CLEARED");
                case KIND.MAP_AREA_3_CLEARED:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_MAP_AREA_3_CLEARED" : "ACHIEVEMENT_ID_EN_MAP_AREA_3_CLEARED");
                case KIND.MAP_AREA_4_CLEARED:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_MAP_AREA_4_CLEARED" : "ACHIEVEMENT_ID_EN_MAP_AREA_4_CLEARED");
                case KIND.MAP_AREA_5_CLEARED:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_MAP_AREA_5_CLEARED" : "ACHIEVEMENT_ID_EN_MAP_AREA_5_CLEARED");
                case KIND.MAP_AREA_6_CLEARED:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_MAP_AREA_6_CLEARED" : "ACHIEVEMENT_ID_EN_MAP_AREA_6_CLEARED");
                case KIND.MAP_AREA_7_CLEARED:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_MAP_AREA_7_CLEARED" : "ACHIEVEMENT_ID_EN_MAP_AREA_7_CLEARED");
                case KIND.MAP_AREA_8_CLEARED:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_MAP_AREA_8_CLEARED" : "ACHIEVEMENT_ID_EN_MAP_AREA_8_CLEARED");
                case KIND.MAP_AREA_9_CLEARED:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_MAP_AREA_9_CLEARED" : "ACHIEVEMENT_ID_EN_MAP_AREA_9_CLEARED");
                case KIND.MAP_AREA_10_CLEARED:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_MAP_AREA_10_CLEARED" : "ACHIEVEMENT_ID_EN_MAP_AREA_10_CLEARED");
                case KIND.MAP_AREA_11_CLEARED:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_MAP_AREA_11_CLEARED" : "ACHIEVEMENT_ID_EN_MAP_AREA_11_CLEARED");
                case KIND.MAP_AREA_12_CLEARED:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_MAP_AREA_12_CLEARED" : "ACHIEVEMENT_ID_EN_MAP_AREA_12_CLEARED");
                case KIND.MAP_AREA_13_CLEARED:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_MAP_AREA_13_CLEARED" : "ACHIEVEMENT_ID_EN_MAP_AREA_13_CLEARED");
                case KIND.MAP_AREA_14_CLEARED:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_MAP_AREA_14_CLEARED" : "ACHIEVEMENT_ID_EN_MAP_AREA_14_CLEARED");
                case KIND.PEANUTS_COLLECTION_LEVEL_1:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_PEANUTS_COLLECTION_LEVEL_1" : "ACHIEVEMENT_ID_EN_PEANUTS_COLLECTION_LEVEL_1");
                case KIND.PEANUTS_COLLECTION_LEVEL_2:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_PEANUTS_COLLECTION_LEVEL_2" : "ACHIEVEMENT_ID_EN_PEANUTS_COLLECTION_LEVEL_2");
                case KIND.PEANUTS_COLLECTION_LEVEL_3:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_PEANUTS_COLLECTION_LEVEL_3" : "ACHIEVEMENT_ID_EN_PEANUTS_COLLECTION_LEVEL_3");
                case KIND.PEANUTS_COLLECTION_LEVEL_4:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_PEANUTS_COLLECTION_LEVEL_4" : "ACHIEVEMENT_ID_EN_PEANUTS_COLLECTION_LEVEL_4");
                case KIND.PEANUTS_COLLECTION_LEVEL_5:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_PEANUTS_COLLECTION_LEVEL_5" : "ACHIEVEMENT_ID_EN_PEANUTS_COLLECTION_LEVEL_5");
                case KIND.PEANUTS_COLLECTION_LEVEL_6:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_PEANUTS_COLLECTION_LEVEL_6" : "ACHIEVEMENT_ID_EN_PEANUTS_COLLECTION_LEVEL_6");
                case KIND.PEANUTS_COLLECTION_LEVEL_7:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_PEANUTS_COLLECTION_LEVEL_7" : "ACHIEVEMENT_ID_EN_PEANUTS_COLLECTION_LEVEL_7");
                case KIND.PEANUTS_COLLECTION_LEVEL_8:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_PEANUTS_COLLECTION_LEVEL_8" : "ACHIEVEMENT_ID_EN_PEANUTS_COLLECTION_LEVEL_8");
                case KIND.PEANUTS_COLLECTION_LEVEL_9:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_PEANUTS_COLLECTION_LEVEL_9" : "ACHIEVEMENT_ID_EN_PEANUTS_COLLECTION_LEVEL_9");
                case KIND.PEANUTS_COLLECTION_LEVEL_10:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_PEANUTS_COLLECTION_LEVEL_10" : "ACHIEVEMENT_ID_EN_PEANUTS_COLLECTION_LEVEL_10");
                case KIND.PEANUTS_COLLECTION_LEVEL_11:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_PEANUTS_COLLECTION_LEVEL_11" : "ACHIEVEMENT_ID_EN_PEANUTS_COLLECTION_LEVEL_11");
                case KIND.PEANUTS_COLLECTION_LEVEL_12:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_PEANUTS_COLLECTION_LEVEL_12" : "ACHIEVEMENT_ID_EN_PEANUTS_COLLECTION_LEVEL_12");
                case KIND.PEANUTS_COLLECTION_LEVEL_13:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_PEANUTS_COLLECTION_LEVEL_13" : "ACHIEVEMENT_ID_EN_PEANUTS_COLLECTION_LEVEL_13");
                case KIND.PEANUTS_COLLECTION_LEVEL_14:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_PEANUTS_COLLECTION_LEVEL_14" : "ACHIEVEMENT_ID_EN_PEANUTS_COLLECTION_LEVEL_14");
                case KIND.YOUR_FIRST_COMBO:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_YOUR_FIRST_COMBO" : "ACHIEVEMENT_ID_EN_YOUR_FIRST_COMBO");
                case KIND.COMBO_SAVVY:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_COMBO_SAVVY" : "ACHIEVEMENT_ID_EN_COMBO_SAVVY");
                case KIND.COMBO_PRO:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_COMBO_PRO" : "ACHIEVEMENT_ID_EN_COMBO_PRO");
                case KIND.COMBO_MASTER:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_COMBO_MASTER" : "ACHIEVEMENT_ID_EN_COMBO_MASTER");
                case KIND.COMBO_GENIUS:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_COMBO_GENIUS" : "ACHIEVEMENT_ID_EN_COMBO_GENIUS");
                case KIND.YOUR_FIRST_FRIEND:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_YOUR_FIRST_FRIEND" : "ACHIEVEMENT_ID_EN_YOUR_FIRST_FRIEND");
                case KIND.POPULAR:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_POPULAR" : "ACHIEVEMENT_ID_EN_POPULAR");
                case KIND.YOURE_A_STAR:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_YOURE_A_STAR" : "ACHIEVEMENT_ID_EN_YOURE_A_STAR");
                case KIND.HAVE_A_HEART:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_HAVE_A_HEART" : "ACHIEVEMENT_ID_EN_HAVE_A_HEART");
                case KIND.A_FRIEND_IN_NEED:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_A_FRIEND_IN_NEED" : "ACHIEVEMENT_ID_EN_A_FRIEND_IN_NEED");
                case KIND.POST_IT:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_POST_IT" : "ACHIEVEMENT_ID_EN_POST_IT");
                case KIND.INVITE_A_FRIEND:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_INVITE_A_FRIEND" : "ACHIEVEMENT_ID_EN_INVITE_A_FRIEND");
                case KIND.STAR_CATCHER_LEVEL_1:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_STAR_CATCHER_LEVEL_1" : "ACHIEVEMENT_ID_EN_STAR_CATCHER_LEVEL_1");
                case KIND.STAR_CATCHER_LEVEL_2:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_STAR_CATCHER_LEVEL_2" : "ACHIEVEMENT_ID_EN_STAR_CATCHER_LEVEL_2");
                case KIND.STAR_CATCHER_LEVEL_3:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_STAR_CATCHER_LEVEL_3" : "ACHIEVEMENT_ID_EN_STAR_CATCHER_LEVEL_3");
                case KIND.STAR_CATCHER_LEVEL_4:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_STAR_CATCHER_LEVEL_4" : "ACHIEVEMENT_ID_EN_STAR_CATCHER_LEVEL_4");
                case KIND.STAR_CATCHER_LEVEL_5:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_STAR_CATCHER_LEVEL_5" : "ACHIEVEMENT_ID_EN_STAR_CATCHER_LEVEL_5");
                case KIND.STAR_CATCHER_LEVEL_6:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_STAR_CATCHER_LEVEL_6" : "ACHIEVEMENT_ID_EN_STAR_CATCHER_LEVEL_6");
                case KIND.STAR_CATCHER_LEVEL_7:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_STAR_CATCHER_LEVEL_7" : "ACHIEVEMENT_ID_EN_STAR_CATCHER_LEVEL_7");
                case KIND.STAR_CATCHER_LEVEL_8:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_STAR_CATCHER_LEVEL_8" : "ACHIEVEMENT_ID_EN_STAR_CATCHER_LEVEL_8");
                case KIND.STAR_CATCHER_LEVEL_9:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_STAR_CATCHER_LEVEL_9" : "ACHIEVEMENT_ID_EN_STAR_CATCHER_LEVEL_9");
                case KIND.STAR_CATCHER_LEVEL_10:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_STAR_CATCHER_LEVEL_10" : "ACHIEVEMENT_ID_EN_STAR_CATCHER_LEVEL_10");
                case KIND.STAR_CATCHER_LEVEL_11:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_STAR_CATCHER_LEVEL_11" : "ACHIEVEMENT_ID_EN_STAR_CATCHER_LEVEL_11");
                case KIND.STAR_CATCHER_LEVEL_12:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_STAR_CATCHER_LEVEL_12" : "ACHIEVEMENT_ID_EN_STAR_CATCHER_LEVEL_12");
                case KIND.STAR_CATCHER_LEVEL_13:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_STAR_CATCHER_LEVEL_13" : "ACHIEVEMENT_ID_EN_STAR_CATCHER_LEVEL_13");
                case KIND.STAR_CATCHER_LEVEL_14:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_STAR_CATCHER_LEVEL_14" : "ACHIEVEMENT_ID_EN_STAR_CATCHER_LEVEL_14");
                case KIND.ITCHING_TO_PLAY:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_ITCHING_TO_PLAY" : "ACHIEVEMENT_ID_EN_ITCHING_TO_PLAY");
                case KIND.CANT_GET_ENOUGH:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_CANT_GET_ENOUGH" : "ACHIEVEMENT_ID_EN_CANT_GET_ENOUGH");
                case KIND.HOOKED_ON_PUZZLES:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_HOOKED_ON_PUZZLES" : "ACHIEVEMENT_ID_EN_HOOKED_ON_PUZZLES");
                // The key for this member is the one case whose text differs from the enum name:
                // it drops SNOOPY. Searching the keys by member name will miss it.
                case KIND.I_HEART_SNOOPY_SUGAR_DROPS:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_I_HEART_SUGAR_DROPS" : "ACHIEVEMENT_ID_EN_I_HEART_SUGAR_DROPS");
                case KIND.IMPRESSIVE_SCORE:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_IMPRESSIVE_SCORE" : "ACHIEVEMENT_ID_EN_IMPRESSIVE_SCORE");
                case KIND.AMAZING_SCORE:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_AMAZING_SCORE" : "ACHIEVEMENT_ID_EN_AMAZING_SCORE");
                case KIND.STUPENDOUS_SCORE:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_STUPENDOUS_SCORE" : "ACHIEVEMENT_ID_EN_STUPENDOUS_SCORE");
                case KIND.PARTNER_CHARLIE:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_PARTNER_CHARLIE" : "ACHIEVEMENT_ID_EN_PARTNER_CHARLIE");
                case KIND.PARTNER_WIZARD:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_PARTNER_WIZARD" : "ACHIEVEMENT_ID_EN_PARTNER_WIZARD");
                case KIND.PARTNER_SCOUT:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_PARTNER_SCOUT" : "ACHIEVEMENT_ID_EN_PARTNER_SCOUT");
                case KIND.PARTNER_SANTA:
                    return (_isGPSignatureKey ? "ACHIEVEMENT_ID_LOCAL_PARTNER_SANTA" : "ACHIEVEMENT_ID_EN_PARTNER_SANTA");
                // Every named member has a case above, so this branch is reached only by an
                // integer cast to KIND outside 0 to 65. Callers then get an empty string rather
                // than an exception.
                default:
                    return string.Empty;
            }
        }

	}

	/// <summary>
    /// 課金初期化情報の初期値
    /// </summary>
	public static class Purchase
    {
		// ライセンスキー
        public static string LICENSE_KEY {
            // The getter has no backing field and returns the same literal on every read.
            get { return "YOUR_GOOGLE_PLAY_LICENSE_KEY"; }
        }

        /// <summary>
        /// This is static readonly rather than const. The value is fixed once when the type
        /// initialises and is read at run time, not copied into calling assemblies at compile time.
        /// </summary>
        public static readonly string AndroidTestOrederIDPrefix = "sandbox_";
    }

	/// <summary>
	/// チュートリアル個別情報
	/// </summary>
    public struct TutorialStartData
    {
        /// <summary>
        /// Every field is readonly, so a value cannot change after construction. To alter one
        /// setting, build a new TutorialStartData.
        /// </summary>
        public readonly bool		messageDisp;
        public readonly string		messageKey;
        public readonly bool		showSkip;
        public readonly bool		tapWait;
        public readonly int			stageNumber;
        /// <summary>
        /// nextIndex links one tutorial step to the one after it, and isNext tests this field
        /// alone.
        /// </summary>
        public readonly Def.TUTORIAL_INDEX nextIndex;
        public readonly float		dialogOfsY;
        public readonly bool		checkBooster;

		/// <summary>
        /// コンストラクタ
        /// </summary>
        public TutorialStartData(bool md,string mk,bool ss,bool tw,int sn,
		                         Def.TUTORIAL_INDEX ni,float ofs,bool chkBst)
        {
            // The parameters map to the fields in declaration order. For example, new
            // TutorialStartData(true, key, false, true, 3, next, 0f, false) shows the message,
            // hides skip, waits for a tap, and targets stage 3.
            messageDisp = md;
            messageKey  = mk;
            showSkip    = ss;
            tapWait     = tw;
            stageNumber = sn;
			nextIndex   = ni;
            dialogOfsY  = ofs;
            checkBooster = chkBst;
        }

		/// <summary>
		/// 次のチュートリアルが存在しているか
		/// </summary>
		public bool isNext()
		{
			// Returns true for any nextIndex other than TUTORIAL_INDEX.NONE. This means the last
			// step of a chain must be built with NONE.
			return !(nextIndex == TUTORIAL_INDEX.NONE);
		}
    }

    /// <summary>
	/// ステージ勝利・敗北条件アトリビュートクラス
	/// </summary>
	class StageConditionAttribute : System.Attribute
	{
		/// <summary>
		/// Both fields are public. They can also be set as named arguments, but the constructor
		/// already requires both values.
		/// </summary>
		public STAGE_WIN_CONDITION	Win;
		public STAGE_LOSE_CONDITION	Lose;
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public StageConditionAttribute(STAGE_WIN_CONDITION win, STAGE_LOSE_CONDITION lose)
		{
			Win		= win;
			Lose	= lose;
		}
	}

	/// <summary>
	/// コンティニューステップ
	/// </summary>
	public struct ContinueStepData
	{
		/// <summary>
		/// Unlike TutorialStartData, these fields are writable, so a copy can be changed without
		/// touching the original struct.
		/// </summary>
		public int					price;			//!< コンティニューコスト
		public int					addMove;		//!< 追加移動回数
		public float				addTime;		//!< 追加時間
		public int					addTimerCount;	//!< 追加タイマーの数
		public CONTINUE_ADDITIONALITEM		item;		//!< 得られるアイテム
		public int					num;			//!< アイテムの数

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ContinueStepData(int p, int move, float time, CONTINUE_ADDITIONALITEM i, int n)
		{
			// The constructor takes five values. addTimerCount is not among them, and item and num
			// are passed after time.
			price			= p; 
			addMove			= move;
			addTime			= time;
			item			= i;
			num				= n;
			// Every instance built through this constructor gets 5 timers.
			// default(ContinueStepData) gives 0 here, 0 for every number, and
			// CONTINUE_ADDITIONALITEM.NONE for item.
			addTimerCount	= 5;	//なんかこの値はデータテーブルに持ってない。
		}
	}

	/// <summary>
	/// ブースター取得区分
	/// </summary>
	public enum BOOSTER_GET_TYPE
	{
		/// <summary>
		/// BUY_OR_REWARD is 0, so an unset BOOSTER_GET_TYPE reads as this value and FREE is 1.
		/// </summary>
		BUY_OR_REWARD = 0,
		FREE,		//リワード広告
	}

	/// <summary>
	/// The real boosters run from WAVE = 0 to EV6_REQUESTUP = 12. Every other member is an alias or
	/// sits outside that range.
	/// </summary>
	public enum BOOSTER_KIND
	{
		WAVE = 0,
		BOMB,
		RAINBOW,
		SELECT_ONE,
		RANDOM_THREE,
		SELECT_LINE,
		ADD_MOVES,
		FORCE_SWAP,
		MP_POINTUP2,
		MP_POINTUP3,
		MP_POINTUP5,
		COLOR_CRUSH,
		EV6_REQUESTUP, // 紐つきボスラッシュリクエストアップ
		
		/// <summary>
		/// MAX is 13, the count of real boosters, so a loop from 0 to MAX - 1 visits each one once.
		/// </summary>
		MAX,
		/// <summary>
		/// NONE and UNKNOWN share -1 and compare equal. Enum.ToString on -1 may return either name,
		/// so code should not branch on that text.
		/// </summary>
		NONE = -1,
		UNKNOWN = NONE,
		// The race's support boosters under the names the multiplayer profile (MPProfile.BOOST_S) gives them.
		FRIENDS_BOOSTER_PAYMENT = MP_POINTUP2, FRIENDS_BOOSTER_GIVE = MP_POINTUP3, FRIENDS_BOOSTER_SEND = MP_POINTUP5,
		// Kinds other callers name that have no booster here; explicit values keep them apart from the real ones.
		COLOR_BOMB = 100, SELECT_3_MATCH, SELECT_4_MATCH, ALL_SELECT_NORMAL, MP_POINTUP1,
	}

	/// <summary>
	/// NONE is 0, so an unset BOX_TYPE field reads as NONE.
	/// </summary>
	public enum BOX_TYPE
	{
		NONE,
		ACCESSORY,
		COMPANION,
		EVENT,
		BOOSTER,
	}

	// 雲の種類
	public enum CLOUD_TYPE
	{
		CLOUD_2_1,	// 雲2つ足して1体
		CLOUD_3_2,	// 雲3つ足して2体
	}

	/// <summary>
	/// The numbers here differ from BOOSTER_KIND: WAVE is 4 here but 0 there. Convert between the
	/// two by name, not by casting.
	/// </summary>
	public enum CONTINUE_ADDITIONALITEM
	{
		NONE = 0,
		SELECT_ONE,
		RANDOM_THREE,
		SELECT_LINE,
		WAVE,
		BOMB,
		RAINBOW,
		WAVE_BOMB,
	}

	// 回転方向
	public enum DIR
	{
		/// <summary>
		/// NONE is -1, which keeps it outside the 0 to 7 range of real directions.
		/// </summary>
		NONE = -1,

		/// <summary>
		/// The directions go clockwise from UP in steps of one eighth of a turn. Adding 4 modulo
		/// DIR_NUM gives the opposite direction: UP 0 goes to DOWN 4, and LEFT 6 goes to (6 + 4) %
		/// 8 = 2, which is RIGHT.
		/// </summary>
		UP = 0,
		UP_RIGHT,
		RIGHT,
		DOWN_RIGHT,
		DOWN,
		DOWN_LEFT,
		LEFT,
		UP_LEFT,
		/// <summary>
		/// DIR_NUM is 8, the count of real directions, and can serve as the bound for loops and
		/// modulo steps.
		/// </summary>
		DIR_NUM,
	}
	
	public enum EAT_SPECIALCANDY
	{
		/// <summary>
		/// NONE is -1, so WAVE is 0 and each later member is one above the member before it.
		/// </summary>
		NONE 				= -1,
		WAVE 		,
		BOMB		,
		RAINBOW		,
		WAVEWAVE	,
		BOMBBOMB	,
		RAINBOWRAINBOW,
		WAVEBOMB ,				//スペシャルキャンディはどの順で呼ばれているかがあやしい。
		BOMBRAINBOW	,
		WAVERAINBOW	,
		/// <summary>
		/// MAXNUM is 9, the count of members from WAVE to WAVERAINBOW.
		/// </summary>
		MAXNUM		,
		
	}
	
	
	/// <summary>
	/// The combination members start at 2 here and come in a different order from EAT_SPECIALCANDY.
	/// For example, WAVE_BOMB is 3 here but WAVEBOMB is 6 there, so the two cannot be cast into
	/// each other.
	/// </summary>
	public enum EFFECT_OVERRIDE
	{
		NORMAL,				//!< 通常
		DISABLE,			//!< 無効
		WAVE_WAVE,			//!< WAVE_WAVE
		WAVE_BOMB,			//!< WAVE_BOMB
		WAVE_RAINBOW,		//!< WAVE_RAINBOW
		BOMB_BOMB,			//!< BOMB_BOMB
		BOMB_RAINBOW,		//!< BOMB_RAINBOW
		RAINBOW_RAINBOW		//!< RAINBOW_RAINBOW
	}

	/// <summary>
	/// ジェム消費種別 変更不可
	/// </summary>
	public enum GEM_SPEND_KIND
	{
		/// <summary>
		/// Every value is written out, so adding a member never shifts another. The groups are
		/// spaced by hundreds.
		/// </summary>
		UNDEFINED = 0,
		BOOSTER_STRIPE = 1,
		BOOSTER_POPPING = 2,
		BOOSTER_RAINBOW = 3,
		BOOSTER_KICK = 4,
		BOOSTER_NICESHOT = 5,
		BOOSTER_WOODSTOCKPLUS = 6,
		BOOSTER_CHANGE = 7,
		BOOSTER_PUP_2 = 8,
		BOOSTER_PUP_3 = 9,
		BOOSTER_PUP_5 = 10,
		BOOSTER_COLORCRUSH = 11,
		BOOSTER_PRE_REQUEST_UP = 12,// アイテム選択時リクエストアップ
		/// <summary>
		/// 98 lies between the booster block 1 to 12 and SUPER_RAINBOW at 99, so a range test such
		/// as 1 to 12 for boosters will leave it out.
		/// </summary>
		BOOSTER_PLAY_REQUEST_UP = 98,// ブースター使用リクエストアップ
		
		SUPER_RAINBOW = 99,
		HEART = 100,
		CONTINUE = 101,
		ROADBLOCK_OPEN = 102,
		SPECIAL_CONTINUE = 103,
		
		/// <summary>
		/// The 200 block holds three members, told apart only by the NO, LOW and HIGH billing parts
		/// of their names.
		/// </summary>
		SPECIAL_CANCE_NO_BILLING = 200,	
		SPECIAL_CANCE_LOW_BILLING = 201,	
		SPECIAL_CANCE_HIGH_BILLING = 202,
		
		/// <summary>
		/// The 300 block runs from 300 to 308 without gaps. A new member here would take 309.
		/// </summary>
		SPOTLIGHTSALE_BOOSTERSET = 300,
		SPOTLIGHTSALE_INFINITE_HEART = 301, //無制限ハート（今は使われていないはず
		SPOTLIGHTSALE_BOOSTERSET_BEGINNER_SET = 302,
		SPOTLIGHTSALE_BOOSTERSET_BARGAIN_SET = 303,
		SPOTLIGHTSALE_BOOSTERSET_JELLY_EFFECTIVE = 304,
		SPOTLIGHTSALE_BOOSTERSET_HUG_EFFECTIVE = 305,
		SPOTLIGHTSALE_BOOSTERSET_DOUBLE_WOODSTOCKPLUS = 306,
		SPOTLIGHTSALE_BOOSTERSET_TEN_RAINBOW	= 307,
		SPOTLIGHTSALE_BOOSTERSET_TEN_KICK = 308,
		
		STV_CONTINUE = 400,

		/// <summary>
		/// This block starts at 501, so 500 belongs to no member.
		/// </summary>
		DOUBLE_CHANCE_NON_PURCHASE = 501,
		DOUBLE_CHANCE_LOW_PURCHASE = 502,
		DOUBLE_CHANCE_HIGH_PURCHASE = 503,
		
		SPOTLIGHTSALE_MAX_HEART_UP = 600,
		
		CCCGAINBONUS = 700,
		
		/// <summary>
		/// 800 and 850 stand alone, outside any block.
		/// </summary>
		EXTRASTAGE = 800,	//エキストラステージコンティニュー
		PANETTOUR_KEY = 850,
	}

	public enum GIMMICK_MOVE_TYPE
	{
		/// <summary>
		/// HORIZON is 0 and VERTICAL is 1.
		/// </summary>
		HORIZON,
		VERTICAL,
	}
	
	public enum GameSpeed
	{
		/// <summary>
		/// Each value is one less than the digit in its name: X1 is 0 and X3 is 2.
		/// </summary>
		X1,
		X2,
		X3
	}

	public enum HUNGRY_WS_ATTACK
	{
		/// <summary>
		/// TILECHANGE is set to 0 and TARGET follows as 1.
		/// </summary>
		TILECHANGE = 0,
		TARGET,
	}
	public enum HUNGRY_WS_ATTACK_TILE
	{
		/// <summary>
		/// NONE is 0, so an unset value means no tile; the others run from 1 to 7.
		/// </summary>
		NONE = 0,
		DROP_RANDOM,
		GROWN_UP_RED3,
		GROWN_UP_BLUE3,
		GROWN_UP_YELLOW3,
		GROWN_UP_ORANGE3,
		POP_CORN_NORMAL,
		FCOOKIE_1,
	}
	public enum ITEM_GET_KIND
	{
		/// <summary>
		/// Values are written out from 0 to 37 with no gaps, so a new member would take 38.
		/// </summary>
		UNDEFINED = 0,
		PAY = 1,		//課金
		SUPPORT = 2,		//OTMによるスポイントサポート
		PRESENTCODE = 3,	//OTMによるプレゼントコード配布
		REWARD = 4,		//広告リワード
		BEGINNER_PRESENT = 5,	//テクスチャの読み込み失敗者向け救済措置
		SHUFFLE_COMPENSATION = 6, //シャッフル補填ブースター
		COLLECTION = 7,		//ピーナッツコレクションよりのブースター
		ROADBLOCK = 8,		//ロードブロック報酬
		BINGO = 9,		//ビンゴ
		RALLY = 10,		//ラリー
		TREASURE = 11,	//トレジャー
		TRIAL = 12,		//トライアル
		MULTIPLAY_RANKING = 13, //マルチプレイランキング
		FIRST_PLAY = 14,		//リトライ特典等の初プレイ時プレゼント報酬//
		DUNGEON	= 15, //ダンジョンチョコチップガシャ当選
		STAGE_1000 = 16, //1000ステージ報酬
		BUYB_BEFOREPUZZLE = 17, //準備画面ブースター購入
		BUYB_INNERPUZZLE =	18, //ゲーム内ブースター購入
		BUYB_WSRACE_JOIN =	19,
		BUYB_WSRACE_AUTO =	20,
		BUYB_STORE_NORMAL =	21, //STORE通常品
		BUYB_STORE_EVENT =	22, //STOREイベント
		BUYB_STORE_FORCE =	23, //STORE確定
		MEDAL_STORE = 24, //メダルストア
		CONTINUE = 25, //コンティニュー
		TUTORIAL = 26, //チュートリアル
		PCO	= 27,//ピーナッツコレクションなりきりフレーム
		CHALLENGE = 28, //チレンジ
		STAMP_BONUS = 29, // ブースタースタンプボーナス
		PHX_INVITE = 30, // PHX招待
		LOGINLOTTERY = 31, // ログインスタンプ
		PASSWORD_QUIZ = 32, // 合言葉クイズ
		STAGE_1500 = 33, // 1500ステージ報酬
		PLANETTOUR = 34, // コアかけらガシャ
		MESSAGECARD = 35, // メッセージカードブースター
		MISSIONMANSION = 36,//ミッションマンションクリア報酬
		BUYB_MISSION_ROOM = 37,//ミッションマンションブースター
		
		/// <summary>
		/// 997 to 999 sit apart from the main range, leaving room for the main range to grow.
		/// </summary>
		MOVIERETURN = 997, //動画返還
		BEFORE_V1240 = 998,
		DEBUG = 999,
		/// <summary>
		/// unknown is an alias of UNDEFINED, and both equal 0, so an unset ITEM_GET_KIND reads as
		/// either name.
		/// </summary>
		unknown = UNDEFINED,
		
		
	}

	public enum LAST_BUY_ITEM
	{
		NONE = 0,
		HEART,
		BOOSTER,
	}

	/// <summary>
	/// The members carry sizes as their values, WIDTH 2 and HEIGHT 3, which can be read by casting
	/// to int.
	/// </summary>
	public enum LEMONADE_GLASS_SIZE
	{
		WIDTH  = 2,
		HEIGHT = 3,
	}


	/// <summary>
	/// Values run from 0 to 23 without gaps, and DEBUG stands apart at 999.
	/// </summary>
	public enum MEDAL_GET_KIND
	{
		UNDEFINED = 0,
		SUPPORT = 1,		//OTMによるWPOINTサポート
		
		BINGO_STARGET = 2,
		BINGO_LINE	= 3, // 未使用
		BINGO_STARCOMP = 4,
		
		RALLY_STARGET = 5,
		RALLY_StAGECLEAR = 6,
		RALLY_STARCOMP = 7,
		
		TRESURE_STARGET = 8,
		TRESURE_BOXOPEN = 9,
		
		MULTI_WPOINT = 10,
		
		TRIAL_STAGECLEAR = 11,
		TRIAL_FINISH = 12,
		DUNGEON_STAGECLEAR = 13,	// ダンジョンステージクリア
		DUNGEON_CHOCOCHIP_COOKIE = 14,	// チョコチップクッキー
		DUNGEON_AMIDA = 15, // アミダ当選
		CHALLENGE = 16, // 誕生日チャレンジ
		LOGINLOTTERY = 17, // ログインスタンプ
		ACHIEVEMENT_STAGE = 18,	// 達成度ステージ
		PLANETTOUR_BOX = 19, // コアかけらガシャ
		PLANETTOUR_KeyAlt = 20, // コアキー交換所でのノーマルアイテム交換
		MESSAGECARD = 21, // メッセージカード
		MISSIONMANSION_STAGECLEAR = 22,//ミッションマンションステージクリア
		MISSIONMANSION_REWARD = 23,//ミッションマンション報酬
		
		DEBUG = 999,
		
	}

	public enum MEDAL_STORE_PRIZE_TAG
	{
		/// <summary>
		/// COMPANION is 0, so an unset tag reads as COMPANION.
		/// </summary>
		COMPANION = 0,
		WALLPAPER,
		ITEM,
	}


	public enum MULTIPLAY_PLAYER_RANK
	{
		/// <summary>
		/// The ranks go up from MP_RANK_E at 0 to MP_RANK_S at 5, so a higher integer means a
		/// higher rank.
		/// </summary>
		MP_RANK_E,
		MP_RANK_D,
		MP_RANK_C,
		MP_RANK_B,
		MP_RANK_A,
		MP_RANK_S,
	}

	public enum MULTIPLAY_TUTORIAL_STATUS
	{
		/// <summary>
		/// The first part runs from 0 to 12 in sequence, and a second group starts at 100.
		/// </summary>
		HOWTOPLAY = 0,
		INTRO = 1,
		NAME_INPUT = 2,
		COLOR_CHOICE = 3,
		PLACTICE_GAME_INTRO = 4,
		CHOICE_JELLY = 5,
		CHOICE_CORCE = 6,
		CHOICE_JOIN = 7,
		JOIN_ROOM = 8,
		MATCH_SUCESS = 9,
		START_RACE = 10,
		RACE_RESULT = 11,
		FINISH_RACE = 12,
		
		/// <summary>
		/// This group runs from 100 to 105, apart from the first part, so the first part can grow
		/// past 12 without clashing.
		/// </summary>
		AUTOMATHCING = 100,
		MAKE_ROOM = 101,
		PRIZE_LIST = 102,
		BOOSTER_ROOM_CREATE = 103,
		BOOSTER_AUTO_MATCH = 104,
		RANK = 105,
	}

	public enum OTHERITEM_KIND
	{
		/// <summary>
		/// ROADBLOCKTICKET is 0, SKIPTICKET is 1 and COMICTICKET is 2.
		/// </summary>
		ROADBLOCKTICKET = 0,
		SKIPTICKET,
		COMICTICKET
	}

	public enum RULE_TYPE
	{
		/// <summary>
		/// Numbering starts at 1, so default(RULE_TYPE), which is 0, matches no named member.
		/// </summary>
		GIMMICK = 1,	//!< ギミック
		WIN_CONDITION,	//!< 勝利条件
	}

	public enum SAVEDATA_RESTORE_STATUS
	{
		/// <summary>
		/// NONE is 0, so an unset status means no restore step is pending.
		/// </summary>
		NONE = 0,
		NEED_FETCH_BACKUP,   //セーブデータ取得要求
		NEED_UPLOAD_BACKUP,  //セーブデータ転送要求
	}
	
	public enum SECRET_CANDY_KIND
	{
		/// <summary>
		/// Several names match SILK_HAT_KIND but the values do not line up. WAVE_V is 1 here and 2
		/// there, because SILK_HAT_KIND puts NORMAL at 1.
		/// </summary>
		NONE = 0,
		WAVE_V,
		WAVE_H,
		BOMB,
		RAINBOW,
		TIMER,
		JEWEL,
		FCOOKIE_1,
		POP_CORN_NORMAL,
		ADDMOVE,
		SMALL_POP_CORN_NORMAL,
		COLORSUGAR,
		MARSHMALLOW,
		MARSHMALLOW2,
		SODA,
	}

	public enum SILK_HAT_KIND
	{
		/// <summary>
		/// This enum has NORMAL at 1 and no TIMER, POP_CORN_NORMAL or SODA, so its values cannot be
		/// cast to or from SECRET_CANDY_KIND.
		/// </summary>
		NONE = 0,
		NORMAL,
		WAVE_V,
		WAVE_H,
		BOMB,
		RAINBOW,
		JEWEL,
		FCOOKIE_1,
		ADDMOVE,
		MARSHMALLOW,
		COLORSUGAR,
		MARSHMALLOW2,
	}
	
	public enum STAGE_LOSE_CONDITION
	{
		/// <summary>
		/// NONE is -1 and MOVES is 0. NO_MATCH is 2, TIMER_TIMEOUT is 3 and COTTONCANDY is 4.
		/// </summary>
		NONE = -1,
		MOVES = 0,   //!< 移動回数制限
		TIME,        //!< 時間制限
		NO_MATCH,    //!< 残り移動回数制限
		TIMER_TIMEOUT, //!< 時間制限用タイマー出現
		COTTONCANDY, // !<ワタアメ猫相撲でワタアメをすべて消費する
		/// <summary>
		/// MOVE is an alias of MOVES, and both equal 0.
		/// </summary>
		MOVE = MOVES,
	}

	public enum STAGE_LOSE_REASON
	{
		/// <summary>
		/// Only MOVES, TIME and COTTONCANDY share their values with STAGE_LOSE_CONDITION.
		/// TIMER_TIMEOUT is 2 here but 3 there, so convert between the two enums by name.
		/// </summary>
		NONE = -1,
		MOVES = 0,
		TIME,
		TIMER_TIMEOUT,
		/// <summary>
		/// GIVE_UP takes 3, the value that TIMER_TIMEOUT holds in STAGE_LOSE_CONDITION.
		/// </summary>
		GIVE_UP,
		COTTONCANDY,
		SHUFFULE,  // ルール認知の時間が無いため、ステージバトルでは使わないことにした。
		/// <summary>
		/// NO_MOVE is an alias of MOVES, and both equal 0.
		/// </summary>
		NO_MOVE = MOVES,
	}

}
