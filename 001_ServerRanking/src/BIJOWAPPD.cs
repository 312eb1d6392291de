using System;

using UnityEngine;

public class BIJOWAPPD : BRABETIAOfferWall
{
	private static readonly DateTime _BASE_TIME = new DateTime( 2014, 1, 1 );
	private static string tag() { return "BIJOWAPPD"; }
	
	private static long time()
	{
		return( long )( ( DateTime.Now.ToUniversalTime() - _BASE_TIME ).TotalMilliseconds + 0.5 );
	}
	private static void log( string format, params object[] args )
	{
		try
		{
			long currtime = time();
			string logformat = string.Format( format, args );
			JALTAROLog.I( string.Format( "@@@ {0}({1}): {2}", tag(), currtime, logformat ) );
		}
		catch( Exception )
		{
		}
	}
	private static void dbg( string format, params object[] args )
	{
#if UNITY_EDITOR
		long currtime = time();
		string logformat = string.Format( format, args );
		if ( JALTAROLog.isOutputStackTrace() )
		{
			JALTAROLog.I( string.Format( "### {0}({1}): {2}\n{3}", tag(), currtime, logformat, StackTraceUtility.ExtractStackTrace() ) );
		}
		else
		{
			JALTAROLog.I( string.Format( "### {0}({1}): {2}", tag(), currtime, logformat ) );
		}
#endif
	}

	//============================================================
	// Prepare
	//============================================================
	public INetworkConstants MarketingConstants{
		get{return Marketing.MarketingConstants;}
	}
	
	//============================================================
	// Toolkit
	//============================================================

	public void HandleApplicationPause( bool pauseStatus )
	{
		if ( pauseStatus )
		{
		}
		else
		{
			OnOfferWallClosed( "resume" );
		}
	}
	public bool Init()
	{
		IsOfferWallOpend = false;
		
		int APPD_SiteID = 0;
		string APPD_SiteKey = string.Empty;
		
		APPD_SiteID = MarketingConstants.Adways_SiteID;
		APPD_SiteKey = MarketingConstants.Adways_SiteKey;
		
		AndroidJavaObject _option = new AndroidJavaObject( "net.adways.appdriver.sdk.ADAServiceOption" );
		_option.Set<bool>( "verboseMode", true );
		int _mode = _APPD_Tracker.MODE_REWORD;
		_option.Set<int>( "mode", _mode );

		_APPD_Tracker.setup( APPD_SiteID,APPD_SiteKey,_option );
		return true;
	}
	
	public bool IsOfferWallOpend{
		private set;
		get;
	}
	
	//============================================================
	// Offer Wall
	//============================================================
	public bool OpenOffer()
	{
		// フラグ初期化
		IsOfferWallOpend = false;
		
		if( Application.internetReachability == NetworkReachability.NotReachable )
		{
			// オフラインなため起動しない
			log( "No connection" );
			
			// スキップ
			return false;
		}
		
		int APPD_MediaID = 0;
		
		APPD_MediaID = MarketingConstants.Adways_MediaID;
		string PlayerAdvertiseGUID = Network.RegisteredGUID;
		
		_APPD_Tracker.openOfferWall( APPD_MediaID, PlayerAdvertiseGUID );
		
		// フラグ
		IsOfferWallOpend = true;
		
		return true;
	}
	
	public void CloseOffer()
	{
		OnOfferWallClosed("close");
	}
	
	// オファーウォールの終了
	public void OnOfferWallClosed( string result )
	{
		if( IsOfferWallOpend )
		{
			IsOfferWallOpend = false;
			
		}
	}
	
	//============================================================
}
