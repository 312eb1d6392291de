/*
 * Measures how long a play session lasts and how its time splits across play places, then reports
 * both to the server. Resuming from pause opens a session. The pause itself, destruction or quit
 * sends it. SendPlaySessionTime closes the open place interval, computes the start, end and
 * duration, and adds the network type and an ad setting before the place totals are cleared.
 * UpdatePlayTimePlace and ResetPlayTimePlace share LastPlace, LastPlaceTime and
 * PlayTimePlaceCount, so a place switch is only counted if it goes through UpdatePlayTimePlace.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

//--------------------------------------
//  シーン間やゲームパッドのポーズでシーンを
//  越えて継続しなければならないため
//  シングルトンを使用する
//--------------------------------------
public class PlaySessionManager : MonoBehaviour
{
	//--------------------------------------
    //  コンストラクタ
    //--------------------------------------
	public PlaySessionManager(){}
	
	
	//--------------------------------------
    //  コールバック
    //--------------------------------------
	private void OnApplicationPause(bool pause)
	{
		JALTAROLog.I("[TERM]@@@ PlaySessionManager OnApplicationPause: " + pause);
		
		// Going to the background sends the running session. Returning restarts the clock and
		// opens a new place interval.
		if( pause )
		{
			//	ポーズ、バックに入ったスタート
			SendPlaySessionTime();
		}
		else
		{
			//	ポーズから復帰、バックから復帰したスタート
			StartPlaySessionTime = System.DateTime.Now;
			UsePlaySessionTime = true;

			//	プレイ場所を更新
			UpdatePlayTimePlace();
		}
	}
	
	private void OnDestroy()
	{
		JALTAROLog.I("[TERM]@@@ PlaySessionManager OnDestroy: " + isTerminating);

		// OnDestroy and OnApplicationQuit share this flag, so whichever runs first sends the
		// session and the other returns.
		if( isTerminating )
		{
			return;
		}
		isTerminating = true;
	
		SendPlaySessionTime();
	}
	
	//	終了
	private void OnApplicationQuit()
	{
		JALTAROLog.I("[TERM]@@@ PlaySessionManager OnApplicationQuit: " + isTerminating);

		if( isTerminating )
		{
			return;
		}
		isTerminating = true;
		
		try
		{
			SendPlaySessionTime();
		}
		catch( System.Exception e )
		{
			JALTAROLog.E("[TERM]@@@ PlaySessionManager OnApplicationQuit: Exception : " + e.Message );
		}
	}

	
	
	//--------------------------------------
    //  プレイセッションを送信
    //--------------------------------------
	public void SendPlaySessionTime()
	{
		JALTAROLog.I( "SendPlaySessionTime: " + UsePlaySessionTime );
		
		// Returns early when no session is open, so a destroy that follows a pause sends nothing a
		// second time.
		if( ! UsePlaySessionTime )
		{
			//	なんかセッションが利用されている状態ではない
			return;
		}
		
		//	このタイミングで現状のプレイ場所を確定させる
		System.DateTime now = System.DateTime.Now;
		// Closes the current place interval so its seconds are in PlayTimePlaceCount before the
		// totals are formatted.
		UpdatePlayTimePlace();

		
		long start_time = DateTimeUtil.DateTimeToUnixTimeStamp( StartPlaySessionTime );
		long end_time = DateTimeUtil.DateTimeToUnixTimeStamp( now );
		// Example: a start of 10:00:00 and a now of 10:05:30.9 give play_sec 330, because the cast
		// truncates the fraction.
		long play_sec = (long)(now - StartPlaySessionTime).TotalSeconds;
		string other_user_list = "unknown";
		// 0 means neither LAN nor carrier reachability, 1 means LAN and 2 means carrier data.
		int is_connected = 0;
		if( InternetReachability.Status == NetworkReachability.ReachableViaLocalAreaNetwork )
		{
			is_connected = 1;	//	WiFi
		}
		else if( InternetReachability.Status == NetworkReachability.ReachableViaCarrierDataNetwork )
		{
			is_connected = 2;	//	3G
		}
		
		//	プレイ場所はこのタイミングで取得する
		UpdatePlayTimePlace();
		string other_type_list = GetPlayTimePlaceString();
		int is_use_ad_movie = 0;
		if( SingletonMonoBehaviour<GameMain>.Instance != null && SingletonMonoBehaviour<GameMain>.Instance.IsUseAdMovieUserSetting() )
		{
			is_use_ad_movie = 1;
		}
		
		JALTAROLog.I( "SendPlaySessionTime: st=" + start_time
					 	+ ",et=" + end_time
						+ ",pst=" + play_sec 
						+ ",ou=" + other_user_list 
						+ ",ot=" + other_type_list
						+ ",ic=" + is_connected
						+ ",ad=" + is_use_ad_movie
					);

		ServerCram.PlayTime(  start_time, 
							  end_time,
							  play_sec, 
							  other_user_list, 
							  other_type_list,
							  is_connected,
							  is_use_ad_movie,
							  null
						);
		
		//  DAU追加処理
		if( SingletonMonoBehaviour<GameMain>.Instance != null && SingletonMonoBehaviour<GameMain>.Instance.mPlayer != null )
		{
			// The daily-active send happens only when GameMain and its player both exist.
			ServerCram.ServerCramDauSend( SingletonMonoBehaviour<GameMain>.Instance.mPlayer.GetIntervalDay(), null);
		}
		
		// Closing the session and clearing the places means the next interval starts fresh after
		// the next resume.
		UsePlaySessionTime = false;
		
		//	プレイ場所を初期化
		ResetPlayTimePlace();

	}

	
	
    //--------------------------------------
    //	コード開始
    //--------------------------------------
	
	///	プレイ場所列挙
	public enum PlayPlace : int
	{
		NONE,
		TITLE,
		MAP,
		PUZZLE,
	}
	
	//////////////////////////////////////////////////
	//	プレイ場所管理
	
	public void UpdatePlayTimePlace()
	{
		UpdatePlayTimePlace( LastPlace );
	}
	
	public void UpdatePlayTimePlace( PlayPlace place )
	{
		System.DateTime now = System.DateTime.Now;
		// A LastPlaceTime at or before tick 0 means no interval is open, so the call only starts
		// timing the given place and adds nothing.
		if( new System.DateTime(0).CompareTo( LastPlaceTime ) >= 0 )
		{
			//	プレイ場所が一度も管理されていない
			LastPlace = place;
			LastPlaceTime = now;
			return;
		}
		
		//	直前に記録されているプレイ場所の情報を更新する
		double second = 0;
		if( ! PlayTimePlaceCount.TryGetValue( LastPlace, out second ) )
		{
			second = 0;
		}
		
		// Example: with LastPlace MAP since 10:00:00, a call with PUZZLE at 10:00:45 gives MAP 45
		// more seconds, and PUZZLE starts timing at 10:00:45.
		second += (now - LastPlaceTime).TotalSeconds;
		PlayTimePlaceCount[LastPlace] = second;
		
		//	使用したプレイ場所を記録
		LastPlace = place;
		LastPlaceTime = now;
	}
	
	//	プレイ場所の情報を文字列に変換する
	public string GetPlayTimePlaceString()
	{
		System.Text.StringBuilder builder = new StringBuilder();
		// Enum.GetValues returns the places in value order (NONE, TITLE, MAP, PUZZLE), so the
		// fields are positional.
		PlayPlace[] type_list = System.Enum.GetValues( typeof(PlayPlace) ) as PlayPlace[];
		for( int i = 0; i < type_list.Length; ++i )
		{
			double second = 0;
			
			if( ! PlayTimePlaceCount.TryGetValue( type_list[i], out second ) )
			{
				second = 0;
			}
			
			if( builder.Length > 0 )
			{
				builder.Append(",");
			}

			// Example: TITLE at 12.7 s and MAP at 30 s give 0,12,30,0, with seconds floored,
			// followed by the install field.
			builder.Append( (long)System.Math.Floor(second) );
		}
		
		string check_install_files = GetInstallCheckString();
		if( ! string.IsNullOrEmpty(check_install_files) )
		{
			if( builder.Length > 0 )
			{
				builder.Append( "," );
			}
			builder.Append( check_install_files );
		}

		return builder.ToString();
	}


	///	インストール確認
	static readonly public IDictionary<int, string> CHECK_OTHER_APPS = new SortedDictionary<int, string>()
	{
		{ 5,	"com.king.candycrushsaga" },
		{ 6, 	"com.disney.frozensaga_goo" },
		{ 7,	"jp.gungho.pad" },
		{ 8,	"com.facebook.katana" },
		{ 9,	"com.twitter.android" },
		{ 10,	"jp.naver.line.android" },
		{ 11,	"com.linecorp.LGTMTM" },
		{ 12,	"jp.co.mixi.monsterstrike" },
		{ 13,	"" },
		{ 14,	"com.capcom.snoopyJP" },
		{ 15,	"air.com.uniqlo.utme" },
		{ 16,	"com.linecorp.LGRGS" },
		{ 17,	"com.cookpad.android.activities" },
		{ 18,	"com.instagram.android" },
		{ 19,	"com.king.candycrushsodasaga" },
	};
	
	public string GetInstallCheckString()
	{
		System.Text.StringBuilder builder = new StringBuilder();
		// Writes one 0 for each entry of CHECK_OTHER_APPS, 15 zeros in all, without reading the
		// entry values.
		for( int i = 0; i < CHECK_OTHER_APPS.Count; i ++)
		{
			if( builder.Length > 0 )
			{
				builder.Append( "," );
			}
			builder.Append( "0" );
		}
		return builder.ToString();
    }

	///	プレイ場所記録をクリア
	public void ResetPlayTimePlace()
	{
		PlayTimePlaceCount.Clear();
		// LastPlace is kept, so the next UpdatePlayTimePlace restarts timing without adding to any
		// total.
		LastPlaceTime = new System.DateTime(0);
	}

	
	//--------------------------------------
    //  メンバ変数
    //--------------------------------------

	static private object mInstanceLock = new object();
	static private PlaySessionManager mInstance = null;
	static public PlaySessionManager Instance
	{
		get
		{
			lock( mInstanceLock )
			{
				// The lookup needs a GameObject named Network. If it has no PlaySessionManager,
				// mInstance stays null and the search repeats on the next access.
				if( mInstance == null )
				{
					GameObject network = GameObject.Find( "Network" );
					mInstance = network.GetComponent(typeof(PlaySessionManager)) as PlaySessionManager;
				}
				return mInstance;
			}
		}
	}
	
	
	///////////////////////////////////////////////
	//	プレイセッション

	//	開始プレイ時間
	public System.DateTime StartPlaySessionTime = new System.DateTime(0);
	
	//	プレイセッションを使用するフラグ
	public bool UsePlaySessionTime = false;



	///////////////////////////////////////////////
	//	プレイ場所情報管理
	
	///	プレイ場所ごとの利用秒数
	public SortedDictionary<PlayPlace, double> PlayTimePlaceCount = new SortedDictionary<PlayPlace, double>();
	
	///	使用したプレイ場所
	public PlayPlace LastPlace = PlayPlace.NONE;
	
	///	使用したプレイ場所の時間
	public System.DateTime LastPlaceTime = new System.DateTime(0);
	

	///	プレイ終了が処理されているのか
	private bool isTerminating = false;
}
