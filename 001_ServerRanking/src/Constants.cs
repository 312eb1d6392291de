using System;
using System.Reflection;
using UnityEngine;

// Fixed game settings. URLs the build does not know are empty (callers then add no link).
public static class Constants
{
	// Save files under JALTAROUnity.getDataPath().
	public const string PLAYER_FILE = "player.dat";
	public const string BACKUP_FILE = "player_backup.dat";
	public const string METADATA_FILE = "metadata.dat";
	public const string STAGE_METADATA_FILE = "stagemetadata.dat";
	public const string OPTIONS_FILE = "options.dat";
	public const string PURCHASE_FILE = "purchase.dat";
	public const string TRANSFER_FILE = "transfer.dat";
	public const string RESOURCEDL_LOCALFILE = "resourcedl_local.dat";
	public const string RESOURCEDL_SERVERFILE = "resourcedl_server.dat";
	public const string RESOURCEDL_TEMPFILE = "resourcedl_temp.dat";
	// Password of the zipped player file; a placeholder, not the shipped one.
	public const string PLAYER_FILE_HASH = "placeholder-player-file-password";

	// Links and tags of posts and invites, read by Load from Data/Constants (empty until then).
	public static string POST_URL = "";
	public static string TWITTER_CARD_URL = "";
	public static string INVITE_URL = "";
	public static string INVITE_CODE = "";
	public static string INSTAGRAM_HASH_TAG = "";
	public static string MP_HINT_URL = "";

	// Levels: the first map is 15 stages; content runs to MAX_AVAILABLE_LEVEL (a multiple of 15).
	public const int FIRST_LEVEL = 1;
	public const int MAX_LEVEL = 15;
	public const int MAX_AVAILABLE_LEVEL = 1800;
	public const int USE_BOOSTER_MAX = 3;

	// New player.
	public const int FIRST_MAX_LIFE = 5;
	public const int FIRST_LIFE = 5;
	public const int FIRST_MAX_EXTENDLIFE = 0;
	public const int FIRST_EXTENDLIFE = 0;
	public const int FIRST_SD = 0;
	public const float DEF_BGM_VOL = 1.0f;
	public const float DEF_SE_VOL = 1.0f;

	public const int LIFE_RECOVER_SEC = 1800;
	public const int HAVE_LIMIT_SD = 9999;
	public const int PURCHASE_LIMIT_SD = 9000;
	public const int HAVE_LIMIT_MEDAL = 999;
	public const int PURCHASE_MAX_SEQUENCE_TIME = 60;	// minutes
	public const int PURCHASE_MAX_SEQUENCE_COUNT = 10;

	// Time cheat checks.
	public const int REMOTE_TIMECHEAT_CHECK = 24;		// hours either side of the server time
	public const double LOCAL_TIMECHEAT_MARGIN = 60.0;	// seconds
	public const double LOCAL_TIMECHEAT_PENALTY = 3600.0;	// seconds, upper bound

	// Server request intervals in minutes (0 or less: no limit).
	public const long GET_GAME_INFO_FREQ = 60;
	public const long GET_SUPPORT_FREQ = 60;
	public const long GET_GIFT_FREQ = 5;
	public const long GET_FRIEND_FREQ = 60;
	public const long GET_SOCIAL_FREQ = 60;
	public const long GET_FRIEND_ICON_FREQ = 1440;
	public const long GET_ONE_ICON_FREQ = 1440;
	public const long GET_RANK_REWARD_FREQ = 60;

	// Intervals in days.
	public const long GIFT_EXPIRED = 30;
	public const long GIFT_EXPIRED_CHECK_FREQ = 1;
	public const long SEND_HEART_FREQ = 1;
	public const long SEND_ROADBLOCK_FREQ = 1;
	public const long INVITE_COOLDOWN_INTERVAL = 1;

	public const int GIFT_AMOUNT = 100;
	public const int GIFT_SUPPORT_AMOUNT = 100;
	public const int SNS_FRIEND_MAX = 100;
	public const int MAX_NICKNAME_NUM = 12;
	public const float MIREREL_LOGO_TIME = 2.0f;

	// Data/Constants: one "NAME = value" line a setting, for the links and tags above.
	public static void Load()
	{
		TextAsset text = Resources.Load("Data/Constants") as TextAsset;
		if (text == null)
		{
			return;
		}
		foreach (string line in text.text.Split('\n'))
		{
			int eq = line.IndexOf('=');
			FieldInfo field = eq > 0 ? typeof(Constants).GetField(line.Substring(0, eq).Trim(), BindingFlags.Public | BindingFlags.Static) : null;
			if (field != null && !field.IsLiteral)
			{
				field.SetValue(null, line.Substring(eq + 1).Trim());
			}
		}
	}

	// Place sent with ServerCram.GetCCCookie (other callers pass 1 for the gem bonus, 3 for a gift).
	public enum COOKIE_HAVE_PLACE
	{
		EVENT5 = 2,
	}

	// Same number as BIJSNS.OP_TYPE.INVITE.
	public enum SOCIAL_DIALOG_OP
	{
		FRIEND_INVITE = 8,
	}

	public static class Shop
	{
		// GiftKind.ITEM
		public enum ItemCategory
		{
			BOOSTER = 4,
		}

		// ItemKind of other items (the comic ticket is one)
		public enum ItemId
		{
			COMIC_TICKET = 5,
		}
	}
}
