/// <summary>
/// NetworkConstants_Android.
/// </summary>
public sealed class
    NetworkConstants_Android
:
    INetworkConstants
{
    //
    // static field.
    //
    private static object
        mInstanceLock
    =
        new object();
    
    //
    // Singleton.
    //
    private static NetworkConstants_Android
        mInstance
    =
        null;
    
    //
    // constructor.
    //
    private NetworkConstants_Android()
    {}
    
    #region INetworkConstantsプロパティ
    
    /// <summary>
    /// 国コードを取得する。
    /// </summary>
    public string COUNTRY_CODE
    {
        // The private setter means only this class writes the property. Load assigns it once, from
        // the first value the reader returns.
        get;
        private set;
    }
    
    /// <summary>
    /// ネットワークソルトを取得する。
    /// </summary>
    public string NETWORK_SALT
    {
        get;
        private set;
    }
    
    /// <summary>
    /// アプリケーション名。
    /// </summary>
    public string APPNAME
    {
        get;
        private set;
    }
    
    /// <summary>
    /// HTTPヘッダのプレフィックス文字列。
    /// </summary>
    public string HEADER_PREFIX
    {
        get;
        private set;
    }
    
    /// <summary>
    /// アプリ本体ダウンロードURLを取得する。
    /// </summary>
    public string AppBase_URL
    {
        get;
        private set;
    }
    
    /// <summary>
    /// CDNサーバからダウンロードするリソースを格納するホスト名。
    /// </summary>
    public string ClientData_URL
    {
        get;
        private set;
    }
    
    /// <summary>
    /// Social_URL through TransferBase_URL are read as one run of consecutive strings right after
    /// ClientData_URL. Every property in this class is declared in the same order that Load reads
    /// it.
    /// </summary>
    public string Social_URL
    {
        get;
        private set;
    }
    
    public string NICKNAME_URL
    {
        get;
        private set;
    }
    
    public string BIJIN_URL
    {
        get;
        private set;
    }
    
    public string RANKING_URL
    {
        get;
        private set;
    }
    
    public string CRAM_URL
    {
        get;
        private set;
    }
    
    public string CRAM_URL_2
    {
        get;
        private set;
    }
    
    public string CRAM_DAU_URL
    {
        get;
        private set;
    }
    
    public string MusicDL_URL
    {
        get;
        private set;
    }
    
    public string MoreGames_URL
    {
        get;
        private set;
    }
    
    public string InfoBarApp_URL
    {
        get;
        private set;
    }
    
    public string InfoBarPage_URL
    {
        get;
        private set;
    }
    
    public string Campaign_URL
    {
        get;
        private set;
    }
    
    public string HELP_URL
    {
        get;
        private set;
    }
    
    public string STORE_URL
    {
        get;
        private set;
    }
    
    public string Reward_URL
    {
        get;
        private set;
    }
    
    public string Reward_Noah_URL
    {
        get;
        private set;
    }
    
    public string Reward_Adways_URL
    {
        get;
        private set;
    }
    
    public string TransferBase_URL
    {
        get;
        private set;
    }
    
    public string Facebook_APPID
    {
        get;
        private set;
    }
    
    public string Facebook_SECRET
    {
        get;
        private set;
    }
    
    public string GooglePlus_APPID
    {
        get;
        private set;
    }
    
    public string GooglePlus_CLIENTID
    {
        get;
        private set;
    }
    
    public string Twitter_KEY
    {
        get;
        private set;
    }
    
    public string Twitter_SECRET
    {
        get;
        private set;
    }
    
    /// <summary>
    /// This int is filled by ReadInt, unlike the strings around it. Load makes seven ReadInt calls
    /// mixed in with the string reads, so each property's read method must match the kind of value
    /// stored at its position.
    /// </summary>
    public int Partytrack_APPID
    {
        get;
        private set;
    }
    
    public string Partytrack_KEY
    {
        get;
        private set;
    }
    
    public int Adways_SiteID
    {
        get;
        private set;
    }
    
    public string Adways_SiteKey
    {
        get;
        private set;
    }
    
    public int Adways_MediaID
    {
        get;
        private set;
    }
    
    public int SANDBOX_Adways_SiteID
    {
        get;
        private set;
    }
    
    public string SANDBOX_Adways_SiteKey
    {
        get;
        private set;
    }
    
    public int SANDBOX_Adways_MediaID
    {
        get;
        private set;
    }
    
    public string ChartBoost_AD_APP_ID
    {
        get;
        private set;
    }
    
    public string ChartBoost_AD_APP_SIGNATURE
    {
        get;
        private set;
    }
    
    /// <summary>
    /// The iOS-named ChartBoost values are declared and read in this Android class too. Both
    /// platform classes read the same sequence of values and differ only in the resource file they
    /// open.
    /// </summary>
    public string ChartBoost_IOS_APP_ID
    {
        get;
        private set;
    }
    
    public string ChartBoost_IOS_APP_SIGNATURE
    {
        get;
        private set;
    }
    
    public string Noah_APP_ID
    {
        get;
        private set;
    }
    
    public string Noah_SecretKey
    {
        get;
        private set;
    }
    
    public string Noah_OfferID
    {
        get;
        private set;
    }
    
    public string Lobi_ClientID
    {
        get;
        private set;
    }
    
    public string Lobi_ClientSecret
    {
        get;
        private set;
    }
    
    public int Swrve_API_ID
    {
        get;
        private set;
    }
    
    public string Swrve_API_KEY
    {
        get;
        private set;
    }
    
    public string Swrve_GCM_SENDER_ID
    {
        get;
        private set;
    }
    
    public int SANDBOX_Swrve_API_ID
    {
        get;
        private set;
    }
    
    public string SANDBOX_Swrve_API_KEY
    {
        get;
        private set;
    }
    
    public string SANDBOX_Swrve_GCM_SENDER_ID
    {
        get;
        private set;
    }
    
    public string Mixpanel_API_KEY
    {
        get;
        private set;
    }
    
    public string Mixpanel_API_Secret
    {
        get;
        private set;
    }
    
    public string Mixpanel_Token
    {
        get;
        private set;
    }
    
    public string CAReward_APP_KEY
    {
        get;
        private set;
    }
    
    public string CAReward_API_KEY
    {
        get;
        private set;
    }
    
    public string CAReward_M_ID
    {
        get;
        private set;
    }
    
    public string CAReward_M_OWNER_ID
    {
        get;
        private set;
    }
    
    public string CAReward_LOADING_URL
    {
        get;
        private set;
    }
    
    public string EULA_URL
    {
        get;
        private set;
    }
    
    public string Instagram_KEY
    {
        get;
        private set;
    }
    
    public string Instagram_SECRET
    {
        get;
        private set;
    }
    
    public string Metaps_Android_Application_ID
    {
        get;
        private set;
    }
    
    public string Metaps_iOS_Application_ID
    {
        get;
        private set;
    }
    
    public string Metaps_GCM_SENDER_ID
    {
        get;
        private set;
    }
    
    /// <summary>
    /// This is the only array-valued property, filled by a single ReadUTFArray call. Unload sets it
    /// to null on the instance it releases.
    /// </summary>
    public string[] SSL_ACCEPT_CERTS
    {
        get;
        private set;
    }
    
    public string CDNServer_EdgeHostName
    {
        get;
        private set;
    }
    
    public string PRIVACTPOLICY_URL
    {
        get;
        private set;
    }
    
    /// <summary>
    /// This is the last value Load reads. A value added to the end of the file needs a matching
    /// assignment placed after the one that fills this property.
    /// </summary>
    public string SUPPORT_PAGE_APP
    {
        get;
        private set;
    }
    
    #endregion
    
    /// <summary>
    /// インスタンスを取得する。
    /// </summary>
    /// <value>The instance.</value>
    public static NetworkConstants_Android Instance
    {
        // Returns null before Load has published an instance, and again after Unload. Reading it
        // never triggers loading, so callers must run Load first.
        get
        {
            return mInstance;
        }
    }
    
    /// <summary>
    /// 外部リソースのファイルを読み込む。
    /// </summary>
    public static INetworkConstants Load()
    {
        // The reader is created before Load(reader) checks for an existing instance, so the
        // resource is opened even when one is already loaded. The using block disposes the reader
        // whether Load(reader) returns or throws.
        using( var reader = new JALTAROResourceBinaryReader("Data/Network/android.bin") )
        {
            return Load(reader);
        }
    }
    
    /// <summary>
    /// 読み込む。
    /// </summary>
    public static INetworkConstants Load( JALTAROBinaryReader reader )
    {
        // シングルトン構成。
        // 同期的に配置する。
        if(mInstance == null)
        {
            // The unlocked check lets calls after the first return without taking the lock. The
            // second check inside the lock stops two threads that both saw null from each reading
            // the file and creating separate instances.
            lock(mInstanceLock)
            {
                if(mInstance == null)
                {
                    // The new instance is filled in a local and published to mInstance only after
                    // every field is read. If a read throws, nothing is published, and a later
                    // Load call reads the file again.
                    var instance = new NetworkConstants_Android();
                    
                    // Each Read call consumes the next value from the reader, so these assignments
                    // are positional. Their order must match the order of values in the file, and
                    // moving, removing or inserting one line shifts every later value into the
                    // wrong property.
                    instance.COUNTRY_CODE = reader.ReadUTF( );
                    instance.NETWORK_SALT = reader.ReadUTF( );
                    instance.APPNAME = reader.ReadUTF( );
                    instance.HEADER_PREFIX = reader.ReadUTF( );
                    
                    instance.AppBase_URL = reader.ReadUTF( );
                    instance.ClientData_URL = reader.ReadUTF( );
                    instance.Social_URL = reader.ReadUTF( );
                    instance.NICKNAME_URL = reader.ReadUTF( );
                    instance.BIJIN_URL = reader.ReadUTF( );
                    instance.RANKING_URL = reader.ReadUTF( );
                    instance.CRAM_URL = reader.ReadUTF( );
                    instance.CRAM_URL_2 = reader.ReadUTF( );
                    instance.CRAM_DAU_URL = reader.ReadUTF( );
                    instance.MusicDL_URL = reader.ReadUTF( );
                    instance.MoreGames_URL = reader.ReadUTF( );
                    instance.InfoBarApp_URL = reader.ReadUTF( );
                    instance.InfoBarPage_URL = reader.ReadUTF( );
                    instance.Campaign_URL = reader.ReadUTF( );
                    instance.HELP_URL = reader.ReadUTF( );
                    instance.STORE_URL = reader.ReadUTF( );
                    instance.Reward_URL = reader.ReadUTF( );
                    instance.Reward_Noah_URL = reader.ReadUTF( );
                    instance.Reward_Adways_URL = reader.ReadUTF( );
                    instance.TransferBase_URL = reader.ReadUTF( );
                    
                    instance.Facebook_APPID = reader.ReadUTF( );
                    instance.Facebook_SECRET = reader.ReadUTF( );
                    instance.GooglePlus_APPID = reader.ReadUTF( );
                    instance.GooglePlus_CLIENTID = reader.ReadUTF( );
                    instance.Twitter_KEY = reader.ReadUTF( );
                    instance.Twitter_SECRET = reader.ReadUTF( );
                    instance.Partytrack_APPID = reader.ReadInt( );
                    instance.Partytrack_KEY = reader.ReadUTF( );
                    instance.Adways_SiteID = reader.ReadInt( );
                    instance.Adways_SiteKey = reader.ReadUTF( );
                    instance.Adways_MediaID = reader.ReadInt( );
                    instance.SANDBOX_Adways_SiteID = reader.ReadInt( );
                    instance.SANDBOX_Adways_SiteKey = reader.ReadUTF( );
                    instance.SANDBOX_Adways_MediaID = reader.ReadInt( );
                    instance.ChartBoost_AD_APP_ID = reader.ReadUTF( );
                    instance.ChartBoost_AD_APP_SIGNATURE = reader.ReadUTF( );
                    
                    instance.ChartBoost_IOS_APP_ID = reader.ReadUTF( );
                    instance.ChartBoost_IOS_APP_SIGNATURE = reader.ReadUTF( );
                    instance.Noah_APP_ID = reader.ReadUTF( );
                    instance.Noah_SecretKey = reader.ReadUTF( );
                    instance.Noah_OfferID = reader.ReadUTF( );
                    instance.Lobi_ClientID = reader.ReadUTF( );
                    instance.Lobi_ClientSecret = reader.ReadUTF( );
                    instance.Swrve_API_ID = reader.ReadInt( );
                    instance.Swrve_API_KEY = reader.ReadUTF( );
                    instance.Swrve_GCM_SENDER_ID = reader.ReadUTF( );
                    instance.SANDBOX_Swrve_API_ID = reader.ReadInt( );
                    instance.SANDBOX_Swrve_API_KEY = reader.ReadUTF( );
                    instance.SANDBOX_Swrve_GCM_SENDER_ID = reader.ReadUTF( );
                    instance.Mixpanel_API_KEY = reader.ReadUTF( );
                    instance.Mixpanel_API_Secret = reader.ReadUTF( );
                    instance.Mixpanel_Token = reader.ReadUTF( );
                    instance.CAReward_APP_KEY = reader.ReadUTF( );
                    instance.CAReward_API_KEY = reader.ReadUTF( );
                    instance.CAReward_M_ID = reader.ReadUTF( );
                    instance.CAReward_M_OWNER_ID = reader.ReadUTF( );
                    instance.CAReward_LOADING_URL = reader.ReadUTF( );
                    instance.EULA_URL = reader.ReadUTF( );
                    
                    instance.Instagram_KEY = reader.ReadUTF( );
                    instance.Instagram_SECRET = reader.ReadUTF( );
                    
                    instance.Metaps_Android_Application_ID = reader.ReadUTF( );
                    instance.Metaps_iOS_Application_ID = reader.ReadUTF( );
                    instance.Metaps_GCM_SENDER_ID = reader.ReadUTF( );
                    
                    instance.SSL_ACCEPT_CERTS = reader.ReadUTFArray( );
                    instance.CDNServer_EdgeHostName = reader.ReadUTF( );
                    instance.PRIVACTPOLICY_URL = reader.ReadUTF( );
                    instance.SUPPORT_PAGE_APP = reader.ReadUTF( );

                    // The barrier keeps every property write above from being reordered after the
                    // publishing assignment. A thread that sees a non-null mInstance in the
                    // unlocked check therefore also sees the properties filled in.
                    System.Threading.Thread.MemoryBarrier( );
                    mInstance = instance;
                }
            }
        }
        
        // If an instance already existed, the reader passed in is not read at all and the existing
        // instance is returned unchanged.
        return mInstance;
    }
    
    /// <summary>
    /// アンロードする。
    /// </summary>
    public static void Unload( )
    {
        // Uses the same double check as Load, so calling Unload with nothing loaded does nothing.
        if( mInstance != null )
        {
            lock( mInstanceLock )
            {
                if( mInstance != null )
                {
                    // Clearing the array changes the released object itself. Code that kept a
                    // reference from Instance or Load sees SSL_ACCEPT_CERTS as null while its
                    // other properties keep their values. The next Load reads the file into a new
                    // instance.
                    mInstance.SSL_ACCEPT_CERTS = null;
                    mInstance = null;
                }
            }
        }
    }
    
    /// <summary>
    /// 文字列化。
    /// </summary>
    public override string ToString( )
    {
        // The builder's length doubles as the first-entry flag in the loop below, so it must start
        // empty.
        var builder = new System.Text.StringBuilder();
        
        // GetType gives the runtime type, which is always this class because it is sealed. Its
        // Name also heads the returned text.
        var type = GetType( );
        // Only public instance properties are listed; the static Instance property is left out.
        var props = type.GetProperties( System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public );
        foreach( var prop in props )
        {
            // A comma goes before every entry except the first, giving Name=Value,Name=Value with
            // no trailing separator.
            if( builder.Length > 0 )
            {
                builder.Append( ',' );
            }
            builder.Append( prop.Name );
            builder.Append( '=' );
            // Append(object) writes the value's ToString. A null property adds nothing after '=',
            // and the string array prints as its type name rather than its elements.
            builder.Append( prop.GetValue( this, null ) );
        }
        
        // If COUNTRY_CODE held "ab" and NETWORK_SALT were null and both came first, the result
        // would start "[NetworkConstants_Android: COUNTRY_CODE=ab,NETWORK_SALT=,".
        return string.Format("[{0}: {1}]", type.Name, builder);
    }
}
