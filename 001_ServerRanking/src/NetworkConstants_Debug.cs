/*
 * Holds one process-wide set of debug network settings: service URLs, third-party SDK identifiers
 * and keys, accepted certificate strings and a CDN host name, all read from a binary asset. Load()
 * opens "Data/Network/debug.bin" and hands the reader to Load(reader), which fills a new instance
 * property by property in a fixed order and publishes it under a double-checked lock. Instance
 * returns whatever is currently published, which is null before the first successful load and
 * after Unload. ToString lists every public property by reflection.
 */
using System;
using System.Reflection;
using System.Text;

public sealed class NetworkConstants_Debug : INetworkConstants
{
	/// <summary>
	/// Shared by Load(reader) and Unload, so creating and clearing the instance never interleave.
	/// </summary>
	private static object mInstanceLock = new object();
	/// <summary>
	/// Null until Load(reader) finishes, and null again after Unload. The outer checks read it
	/// without the lock.
	/// </summary>
	private static NetworkConstants_Debug mInstance = null;
	
	/// <summary>
	/// Private, so instances come only from Load(reader).
	/// </summary>
	private NetworkConstants_Debug() {}
	
	public string COUNTRY_CODE { get; private set; }
	public string NETWORK_SALT { get; private set; }
	public string APPNAME { get; private set; }
	public string HEADER_PREFIX { get; private set; }
	
	public string AppBase_URL { get; private set; }
	public string ClientData_URL { get; private set; }
	public string Social_URL { get; private set; }
	public string NICKNAME_URL { get; private set; }
	public string BIJIN_URL { get; private set; }
	public string RANKING_URL { get; private set; }
	public string CRAM_URL { get; private set; }
	public string CRAM_URL_2 { get; private set; }
	public string CRAM_DAU_URL { get; private set; }
	public string MusicDL_URL { get; private set; }
	public string MoreGames_URL { get; private set; }
	public string InfoBarApp_URL { get; private set; }
	public string InfoBarPage_URL { get; private set; }
	public string Campaign_URL { get; private set; }
	public string HELP_URL { get; private set; }
	public string STORE_URL { get; private set; }
	public string Reward_URL { get; private set; }
	public string Reward_Noah_URL { get; private set; }
	public string Reward_Adways_URL { get; private set; }
	public string TransferBase_URL { get; private set; }
	
	public string Facebook_APPID { get; private set; }
	public string Facebook_SECRET { get; private set; }
	public string GooglePlus_APPID { get; private set; }
	public string GooglePlus_CLIENTID { get; private set; }
	public string Twitter_KEY { get; private set; }
	public string Twitter_SECRET { get; private set; }
	
	public int Partytrack_APPID { get; private set; }
	public string Partytrack_KEY { get; private set; }
	
	public int Adways_SiteID { get; private set; }
	public string Adways_SiteKey { get; private set; }
	public int Adways_MediaID { get; private set; }
	public int SANDBOX_Adways_SiteID { get; private set; }
	public string SANDBOX_Adways_SiteKey { get; private set; }
	public int SANDBOX_Adways_MediaID { get; private set; }
	
	public string ChartBoost_AD_APP_ID { get; private set; }
	public string ChartBoost_AD_APP_SIGNATURE { get; private set; }
	public string ChartBoost_IOS_APP_ID { get; private set; }
	public string ChartBoost_IOS_APP_SIGNATURE { get; private set; }
	
	public string Noah_APP_ID { get; private set; }
	public string Noah_SecretKey { get; private set; }
	public string Noah_OfferID { get; private set; }
	
	public string Lobi_ClientID { get; private set; }
	public string Lobi_ClientSecret { get; private set; }
	
	public int Swrve_API_ID { get; private set; }
	public string Swrve_API_KEY { get; private set; }
	public string Swrve_GCM_SENDER_ID { get; private set; }
	public int SANDBOX_Swrve_API_ID { get; private set; }
	public string SANDBOX_Swrve_API_KEY { get; private set; }
	public string SANDBOX_Swrve_GCM_SENDER_ID { get; private set; }
	
	public string Mixpanel_API_KEY { get; private set; }
	public string Mixpanel_API_Secret { get; private set; }
	public string Mixpanel_Token { get; private set; }
	
	public string CAReward_APP_KEY { get; private set; }
	public string CAReward_API_KEY { get; private set; }
	public string CAReward_M_ID { get; private set; }
	public string CAReward_M_OWNER_ID { get; private set; }
	public string CAReward_LOADING_URL { get; private set; }
	
	public string EULA_URL { get; private set; }
	
	public string Instagram_KEY { get; private set; }
	public string Instagram_SECRET { get; private set; }

	public string Metaps_Android_Application_ID { get; private set; }
	public string Metaps_iOS_Application_ID { get; private set; }
	public string Metaps_GCM_SENDER_ID { get; private set; }

	/// <summary>
	/// The only array-valued property. It is read with ReadUTFArray, and it is the only property
	/// Unload clears.
	/// </summary>
	public string[] SSL_ACCEPT_CERTS { get; private set; }
	
	public string CDNServer_EdgeHostName { get; private set; }
	
	public string PRIVACTPOLICY_URL { get; private set; }
	public string SUPPORT_PAGE_APP { get; private set; }
	
	/// <summary>
	/// Does not trigger a load. It returns null until a Load overload has published an instance, so
	/// callers that need the values should use the return value of Load.
	/// </summary>
	public static NetworkConstants_Debug Instance
	{
		get { return mInstance; }
	}
	
	/// <summary>
	/// The using block disposes the reader after Load(reader) returns or throws. When an instance
	/// is already published, the file is still opened, but nothing is read from it.
	/// </summary>
	public static INetworkConstants Load()
	{
		using(JALTAROAssetOrResourceBinaryReader reader = new JALTAROAssetOrResourceBinaryReader("Data/Network/debug.bin"))
		{
			return NetworkConstants_Debug.Load(reader);
		}
	}
	
	/// <summary>
	/// The reader is consumed in exactly the order of the assignments below, so that order is the
	/// file layout. Adding, removing or reordering a read shifts every later value. If an instance
	/// already exists, the reader is not touched and the existing instance is returned, so a
	/// different reader's data is ignored.
	/// </summary>
	public static INetworkConstants Load(JALTAROBinaryReader reader)
	{
		// The unlocked check skips the lock once an instance is published. The second check inside
		// the lock stops two threads that both saw null from each reading a file.
		if(mInstance == null)
		{
			lock(mInstanceLock)
			{
				if(mInstance == null)
				{
					// The new instance is filled in a local and published to mInstance only after
					// every field is read. If a read throws, nothing is published, and a later
					// Load call reads the file again.
					NetworkConstants_Debug instance = new NetworkConstants_Debug();
					
					instance.COUNTRY_CODE = reader.ReadUTF();
					instance.NETWORK_SALT = reader.ReadUTF();
					instance.APPNAME = reader.ReadUTF();
					instance.HEADER_PREFIX = reader.ReadUTF();
					
					instance.AppBase_URL = reader.ReadUTF();
					instance.ClientData_URL = reader.ReadUTF();
					instance.Social_URL = reader.ReadUTF();
					instance.NICKNAME_URL = reader.ReadUTF();
					instance.BIJIN_URL = reader.ReadUTF();
					instance.RANKING_URL = reader.ReadUTF();
					instance.CRAM_URL = reader.ReadUTF();
					instance.CRAM_URL_2 = reader.ReadUTF();
					instance.CRAM_DAU_URL = reader.ReadUTF();
					instance.MusicDL_URL = reader.ReadUTF();
					instance.MoreGames_URL = reader.ReadUTF();
					instance.InfoBarApp_URL = reader.ReadUTF();
					instance.InfoBarPage_URL = reader.ReadUTF();
					instance.Campaign_URL = reader.ReadUTF();
					instance.HELP_URL = reader.ReadUTF();
					instance.STORE_URL = reader.ReadUTF();
					instance.Reward_URL = reader.ReadUTF();
					instance.Reward_Noah_URL = reader.ReadUTF();
					instance.Reward_Adways_URL = reader.ReadUTF();
					instance.TransferBase_URL = reader.ReadUTF();
					
					instance.Facebook_APPID = reader.ReadUTF();
					instance.Facebook_SECRET = reader.ReadUTF();
					instance.GooglePlus_APPID = reader.ReadUTF();
					instance.GooglePlus_CLIENTID = reader.ReadUTF();
					instance.Twitter_KEY = reader.ReadUTF();
					instance.Twitter_SECRET = reader.ReadUTF();
					
					// Integer reads are interleaved with string reads. The Partytrack, Adways and
					// Swrve IDs use ReadInt, so the kind of each read matters as much as its
					// position.
					instance.Partytrack_APPID = reader.ReadInt();
					instance.Partytrack_KEY = reader.ReadUTF();
					
					instance.Adways_SiteID = reader.ReadInt();
					instance.Adways_SiteKey = reader.ReadUTF();
					instance.Adways_MediaID = reader.ReadInt();
					instance.SANDBOX_Adways_SiteID = reader.ReadInt();
					instance.SANDBOX_Adways_SiteKey = reader.ReadUTF();
					instance.SANDBOX_Adways_MediaID = reader.ReadInt();
					
					instance.ChartBoost_AD_APP_ID = reader.ReadUTF();
					instance.ChartBoost_AD_APP_SIGNATURE = reader.ReadUTF();
					instance.ChartBoost_IOS_APP_ID = reader.ReadUTF();
					instance.ChartBoost_IOS_APP_SIGNATURE = reader.ReadUTF();
					
					instance.Noah_APP_ID = reader.ReadUTF();
					instance.Noah_SecretKey = reader.ReadUTF();
					instance.Noah_OfferID = reader.ReadUTF();
					
					instance.Lobi_ClientID = reader.ReadUTF();
					instance.Lobi_ClientSecret = reader.ReadUTF();
					
					instance.Swrve_API_ID = reader.ReadInt();
					instance.Swrve_API_KEY = reader.ReadUTF();
					instance.Swrve_GCM_SENDER_ID = reader.ReadUTF();
					instance.SANDBOX_Swrve_API_ID = reader.ReadInt();
					instance.SANDBOX_Swrve_API_KEY = reader.ReadUTF();
					instance.SANDBOX_Swrve_GCM_SENDER_ID = reader.ReadUTF();
					
					instance.Mixpanel_API_KEY = reader.ReadUTF();
					instance.Mixpanel_API_Secret = reader.ReadUTF();
					instance.Mixpanel_Token = reader.ReadUTF();
					
					instance.CAReward_APP_KEY = reader.ReadUTF();
					instance.CAReward_API_KEY = reader.ReadUTF();
					instance.CAReward_M_ID = reader.ReadUTF();
					instance.CAReward_M_OWNER_ID = reader.ReadUTF();
					instance.CAReward_LOADING_URL = reader.ReadUTF();
					
					instance.EULA_URL = reader.ReadUTF();
					
					instance.Instagram_KEY = reader.ReadUTF();
					instance.Instagram_SECRET = reader.ReadUTF();

					instance.Metaps_Android_Application_ID = reader.ReadUTF();
					instance.Metaps_iOS_Application_ID = reader.ReadUTF();
					instance.Metaps_GCM_SENDER_ID = reader.ReadUTF();

					// The array's length and element encoding are decided by ReadUTFArray, so the
					// file must match that reader's format here.
					instance.SSL_ACCEPT_CERTS = reader.ReadUTFArray();
					
					instance.CDNServer_EdgeHostName = reader.ReadUTF();

					instance.PRIVACTPOLICY_URL = reader.ReadUTF();
					instance.SUPPORT_PAGE_APP = reader.ReadUTF();

					// A full fence makes every property write above complete before mInstance is
					// assigned. Without it, a thread on the unlocked path could see a published
					// but partly filled instance.
					System.Threading.Thread.MemoryBarrier();
					mInstance = instance;
				}
			}
		}
		
		// Returns the published instance, which may have come from an earlier call with a
		// different reader.
		return mInstance;
	}
	
	/// <summary>
	/// Sets SSL_ACCEPT_CERTS to null on the old instance before dropping the reference, and leaves
	/// every other property as it was. Code still holding that instance sees null certificates but
	/// keeps the other values. The next Load reads the file again. If nothing is loaded, the call
	/// does nothing.
	/// </summary>
	public static void Unload()
	{
		if(mInstance != null)
		{
			lock(mInstanceLock)
			{
				if(mInstance != null)
				{
					mInstance.SSL_ACCEPT_CERTS = null;
					mInstance = null;
				}
			}
		}
	}
	
	public override string ToString()
	{
		StringBuilder builder = new StringBuilder();
		Type type = this.GetType();
		// Only public instance properties are listed, in the order reflection returns them.
		PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
		
		foreach(PropertyInfo prop in properties)
		{
			// Commas go only before the second and later entries. The result has the form
			// "[NetworkConstants_Debug: COUNTRY_CODE=...,NETWORK_SALT=...]".
			if(builder.Length > 0)
			{
				builder.Append(',');
			}
			
			builder.Append(prop.Name);
			builder.Append('=');
			// A null property value appends nothing, which leaves "Name=" in the output.
			// SSL_ACCEPT_CERTS appears as the array's type name, "System.String[]", rather than
			// its elements.
			builder.Append(prop.GetValue(this, null));
		}
		
		return string.Format("[{0}: {1}]", type.Name, builder.ToString());
	}
}
