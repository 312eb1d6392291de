/// <summary>
/// Fixed network switches set once in the static constructor. Only DISABLE_CRAM_SEND can be changed
/// from outside at run time.
/// </summary>
public static class NetworkSettings
{
	static NetworkSettings()
	{
		USE_LOG = true;
		DEBUG_MODE = false;
		REACHABILITY_CHECK = true;
		DISABLE_CRAM_SEND = false;
		USE_LOG_CRAM = false;
		DEBUG_CRAM = false;
		DISABLE_SERVER_SEND = false;
		USE_LOG_SERVER = true;
		DEBUG_SERVER = true;
	}

	/// <summary>
	/// ログ使用フラグ
	/// </summary>
	public static bool USE_LOG { get; private set; }

	/// <summary>
	/// デバッグモード
	/// </summary>
	public static bool DEBUG_MODE { get; private set; }

	/// <summary>
	/// 疎通チェック
	/// </summary>
	public static bool REACHABILITY_CHECK { get; private set; }

	/// <summary>
	/// CRAM送信無効化
	/// </summary>
	/// <value><c>true</c> if disable cram send; otherwise, <c>false</c>.</value>
	public static bool DISABLE_CRAM_SEND { get; set; }

	/// <summary>
	/// ログ使用フラグ
	/// </summary>
	public static bool USE_LOG_CRAM { get; private set; }

	/// <summary>
	/// ログ使用フラグ
	/// </summary>
	public static bool DEBUG_CRAM { get; private set; }

	/// <summary>
	/// サーバ送信無効化
	/// </summary>
	/// <value><c>true</c> if disable server send; otherwise, <c>false</c>.</value>
	public static bool DISABLE_SERVER_SEND { get; private set; }

	/// <summary>
	/// ログ使用フラグ
	/// </summary>
	public static bool USE_LOG_SERVER { get; private set; }

	/// <summary>
	/// ログ使用フラグ
	/// </summary>
	public static bool DEBUG_SERVER { get; private set; }
}
