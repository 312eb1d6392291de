using System;
using System.Text;

using UnityEngine;




/// <summary>
/// Server settings and flags from the entry API. Clone is shallow, which is enough because every
/// member is an int, bool or string.
/// </summary>
public class NetworkProfile : ICloneable
{
	object ICloneable.Clone ()
	{
		return Clone ();
	}
	public NetworkProfile Clone ()
	{
		return MemberwiseClone() as NetworkProfile;
	}
	
	public override string ToString()
	{
		StringBuilder __builder = new StringBuilder ();
		
		System.Type __type = GetType ();
		// Lists every public property, including the computed ones, through reflection.
		foreach (System.Reflection.PropertyInfo __info in __type.GetProperties ()) {
			if (__builder.Length > 0) {
				__builder.Append (',');
			}
			__builder.Append (__info.Name);
			__builder.Append ('=');
			__builder.Append (__info.GetValue (this, null));
		}
		return string.Format ("[NetworkProfile: {0}]", __builder.ToString ());
	}

	/// <summary>
	/// 初期化が成功したかどうか
	/// </summary>
	public bool IsDidConnectToGetEntryAPI {
		get {
			// Both the server time and the is_guid value must have arrived. A default or failed
			// parse leaves time at 0 and IsGuid at 0.
			return (0 < time && 1 == this.IsGuid);
		}
	}

	/// <summary>
	/// ポイントバックは、レシートをチェックしない
	/// </summary>
	public bool CheckReceipt {
		get {
			// Reads only the Android value arck. irck is not consulted.
			return (1 == arck);
		}
	}

	/// <summary>
	/// バージョンアップのフラグ
	/// </summary>
	public UpdateKind UpdateVersionFlag {
		get {
			UpdateKind __ret = UpdateKind.NONE;
			try {
				// Only the values 0, 1 and 99 map to UpdateKind. Any other afu value, for example
				// 2, gives NONE.
				if (Enum.IsDefined (typeof(UpdateKind), afu)) {
					__ret = (UpdateKind)Enum.ToObject (typeof(UpdateKind), afu);
				}
			} catch (Exception) {
			}
			return __ret;
		}
	}

	/// <summary>
	/// サーバのバージョン
	/// </summary>
	public int Version {
		get {
			// Returns the Android latest version av. The iOS value iv is not used here.
			return av;
		}
	}

	/// <summary>
	/// ネットワークタイムアウト
	/// </summary>
	public int Timeout {
		get {
			// Returns the Android timeout asto. isto is not used here.
			return asto;
		}
	}

	/// <summary>
	/// メンテナンスモード
	/// </summary>
	public bool IsMaintenance {
		get {
			// Only the exact value 1 means maintenance. Any other value counts as no maintenance.
			return (1 == mnt_mode);
		}
	}


	/// <summary>
	/// 現在時刻. API叩くとこす
	/// </summary>
	public int time { get; set; }

	/// <summary>
	/// 一意に決まるID
	/// </summary>
	public string uuid { get; set; }

	/// <summary>
	/// ガチャを引くまで、電撃ストア経由で来た人がブロックされる日数
	/// </summary>
	public bool bl { get; set; }

	/// <summary>
	/// 迷彩数（32固定に変更）
	/// </summary>
	public int pd { get; set; }

	/// <summary>
	/// ニックネーム
	/// </summary>
	public string nu { get; set; }

	/// <summary>
	/// 電撃の本プロで引いているガチャのID。（引いていないときは-1）
	/// </summary>
	public int blid { get; set; }

	/// <summary>
	/// android最新バージョン
	/// </summary>
	public int av { get; set; }

	/// <summary>
	/// android対応状態を表すvalue
	/// </summary>
	public int adv { get; set; }

	/// <summary>
	/// android強制アプリアップデチェック回数
	/// </summary>
	public int afu { get; set; }

	/// <summary>
	/// iosの最新バージョン
	/// </summary>
	public int iv { get; set; }

	/// <summary>
	/// ios対応状態を表すvalue
	/// </summary>
	public int idv { get; set; }

	/// <summary>
	/// ios強制アプリアップデートチェック回数
	/// </summary>
	public int ifu { get; set; }

	/// <summary>
	/// androidのポイントバック
	/// </summary>
	public int arck { get; set; }

	/// <summary>
	/// iphoneのポイントバック
	/// </summary>
	public int irck { get; set; }

	/// <summary>
	/// ネットワークタイムアウト
	/// </summary>
	public int asto { get; set; }

	/// <summary>
	/// ネットワークタイムアウト
	/// </summary>
	public int isto { get; set; }

	/// <summary>
	/// android 地域情報取得頻度
	/// </summary>
	public int gifrq { get; set; }

	/// <summary>
	/// android GEO課金情報取得成功
	/// </summary>
	public int getfs { get; set; }

	/// <summary>
	/// logフラグ
	/// </summary>
	public int log { get; set; }

	/// <summary>
	/// useragent
	/// </summary>
	public string useg { get; set; }

	/// <summary>
	/// メンテナンスモード状態
	/// </summary>
	public int mnt_mode { get; set; }

	/// <summary>
	/// メンテナンスタイトル
	/// </summary>
	public string mnt_txt { get; set; }

	/// <summary>
	/// メンテナンスURL
	/// </summary>
	public string mnt_url { get; set; }

	/// <summary>
	/// リソースダウンロードフラグ
	/// </summary>
	public int resource_dl_flag { get; set; }

	/// <summary>
	/// ブラウザ起動フラグ
	/// </summary>
	public int browser_flag { get; set; }

	/// <summary>
	/// SNS招待フラグ
	/// </summary>
	public int sns_inv { get; set; }

	/// <summary>
	/// ランキングフラグ
	/// </summary>
	public int ranking_flag { get; set; }

	/// <summary>
	/// GACHAフラグ
	/// </summary>
	public int google_flag { get; set; }

	/// <summary>
	/// GPフラグ
	/// </summary>
	public int gp_flag { get; set; }

	/// <summary>
	/// GPGSフラグ
	/// </summary>
	public int gpgs_flag { get; set; }

	/// <summary>
	/// パズルレイアウト
	/// </summary>
	public int puzzle_layout { get; set; }

	/// <summary>
	/// トランスファーコードフラグ
	/// </summary>
	public int trans_flag { get; set; }

	/// <summary>
	/// トランスファーコード状態フラグ
	/// </summary>
	public int trans_mode { get; set; }

	/// <summary>
	/// トランスファーコードタイトル
	/// </summary>
	public string trans_text { get; set; }

	/// <summary>
	/// トランスファーコードURL
	/// </summary>
	public string trans_url { get; set; }

	/// <summary>
	/// swrve状態
	/// </summary>
	public int swrve_mode { get; set; }

	/// <summary>
	/// ヘルプURL
	/// </summary>
	public string help_url { get; set; }

	/// <summary>
	/// 開発者コメントURL
	/// </summary>
	public string update_info_url { get; set; }

	/// <summary>
	/// ランキング取得リクエスト間隔
	/// </summary>
	public int rkr_frq { get; set; }

	/// <summary>
	/// Admob
	/// </summary>
	public int admov_enable { get; set; }

	/// <summary>
	/// サーバーポーリング間隔
	/// </summary>
	public int sptfrq { get; set; }

	/// <summary>
	/// タイトル画面
	/// </summary>
	public int title_img { get; set; }

	/// <summary>
	/// 初期化が成功したかどうか
	/// </summary>
	[MiniJSONAlias("is_guid")]
	public int IsGuid { get; set; }

	/// <summary>
	/// SUPPORT ID
	/// </summary>
	[MiniJSONAlias("supportid")]
	public string SupportID { get; set; }

	/// <summary>
	/// クイズ正解時のジェム付与数
	/// </summary>
	public int quiz_gem { get; set; }

	/// <summary>
	/// アップデートの種別
	/// </summary>
	public enum UpdateKind
	{
		/// <summary>
		/// 何もなし
		/// </summary>
		NONE = 0,

		/// <summary>
		/// 確認あり
		/// </summary>
		CONFIRM = 1,

		/// <summary>
		/// 強制アップデート
		/// </summary>
		FORCE = 99,
	}
}
