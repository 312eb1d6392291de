/// <summary>
/// NetworkConstants_iOS.
/// </summary>
public sealed class
    NetworkConstants_iOS
:
    INetworkConstants
{
    //
    // static field.
    //
    private static object
        mInstanceLock
    =
        new object( );

    //
    // Singleton.
    //
    private static NetworkConstants_iOS
        mInstance
    =
        null;

    //
    // constructor.
    //
    private NetworkConstants_iOS( )
    {}

    #region INetworkConstantsプロパティ

    /// <summary>
    /// 国コードを取得する。
    /// </summary>
    public string COUNTRY_CODE
    {
        // Like every property here, this one is set only by Load through its private setter. It
        // receives the first string read from ios.bin.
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
    /// ソーシャルゲームサーバURLを取得する。
    /// </summary>
    public string Social_URL
    {
        // From AppBase_URL to TransferBase_URL, twenty strings are read back to back. Their
        // declaration order here matches their read order, as it does for every property in this
        // class.
        get;
        private set;
    }

    /// <summary>
    /// ニックネーム変更ページURLを取得する。
    /// </summary>
    public string NICKNAME_URL
    {
        get;
        private set;
    }

    /// <summary>
    /// 美人コンテストURLを取得する。
    /// </summary>
    public string BIJIN_URL
    {
        get;
        private set;
    }

    /// <summary>
    /// ランキングURLを取得する。
    /// </summary>
    public string RANKING_URL
    {
        get;
        private set;
    }

    /// <summary>
    /// ログサーバURLを取得する。
    /// </summary>
    public string CRAM_URL
    {
        get;
        private set;
    }

    /// <summary>
    /// ログサーバURLを取得する。
    /// </summary>
    public string CRAM_URL_2
    {
        get;
        private set;
    }

    /// <summary>
    /// DAU用ログサーバURLを取得する。
    /// </summary>
    public string CRAM_DAU_URL
    {
        get;
        private set;
    }

    /// <summary>
    /// 音楽配信URLを取得する。
    /// </summary>
    public string MusicDL_URL
    {
        get;
        private set;
    }

    /// <summary>
    /// もっと遊ぼうURLを取得する。
    /// </summary>
    public string MoreGames_URL
    {
        get;
        private set;
    }

    /// <summary>
    /// 広告リンク集URLを取得する。
    /// </summary>
    public string InfoBarApp_URL
    {
        get;
        private set;
    }

    /// <summary>
    /// ページ広告リンクURLを取得する。
    /// </summary>
    public string InfoBarPage_URL
    {
        get;
        private set;
    }

    /// <summary>
    /// キャンペーンURLを取得する。
    /// </summary>
    public string Campaign_URL
    {
        get;
        private set;
    }

    /// <summary>
    /// ヘルプページURLを取得する。
    /// </summary>
    public string HELP_URL
    {
        get;
        private set;
    }

    /// <summary>
    /// おさいふページURLを取得する。
    /// </summary>
    public string STORE_URL
    {
        get;
        private set;
    }

    /// <summary>
    /// リワードページURLを取得する。
    /// </summary>
    public string Reward_URL
    {
        get;
        private set;
    }

    /// <summary>
    /// ノアリワードページURLを取得する。
    /// </summary>
    public string Reward_Noah_URL
    {
        get;
        private set;
    }

    /// <summary>
    /// ADWAYSリワードページURLを取得する。
    /// </summary>
    public string Reward_Adways_URL
    {
        get;
        private set;
    }

    /// <summary>
    /// 機種変ページURLを取得する。
    /// </summary>
    public string TransferBase_URL
    {
        get;
        private set;
    }

    /// <summary>
    /// Facebook連携用アプリIDを取得する。
    /// </summary>
    public string Facebook_APPID
    {
        get;
        private set;
    }

    /// <summary>
    /// Facebook連携用Secretを取得する。
    /// </summary>
    public string Facebook_SECRET
    {
        get;
        private set;
    }

    /// <summary>
    /// Google+連携用アプリIDを取得する。
    /// </summary>
    public string GooglePlus_APPID
    {
        get;
        private set;
    }

    /// <summary>
    /// Google+連携用クライアントIDを取得する。
    /// </summary>
    public string GooglePlus_CLIENTID
    {
        get;
        private set;
    }

    /// <summary>
    /// Twitter連携用KEYを取得する。
    /// </summary>
    public string Twitter_KEY
    {
        get;
        private set;
    }

    /// <summary>
    /// Twitter連携用SECRETを取得する。
    /// </summary>
    public string Twitter_SECRET
    {
        get;
        private set;
    }

    /// <summary>
    /// パーティートラック用アプリIDを取得する。
    /// </summary>
    public int Partytrack_APPID
    {
        // This is the first of the seven int properties. Each is filled by ReadInt while the
        // strings use ReadUTF, so swapping the read method for a position misreads that value and
        // every value after it.
        get;
        private set;
    }

    /// <summary>
    /// パーティートラック用アプリKEYを取得する。
    /// </summary>
    public string Partytrack_KEY
    {
        get;
        private set;
    }

    /// <summary>
    /// メディア取得用ID。
    /// </summary>
    public int Adways_SiteID
    {
        get;
        private set;
    }

    /// <summary>
    /// メディア取得用キー。
    /// </summary>
    public string Adways_SiteKey
    {
        get;
        private set;
    }

    /// <summary>
    /// メディアID。
    /// </summary>
    public int Adways_MediaID
    {
        get;
        private set;
    }

    /// <summary>
    /// サンドボックス環境でのメディア取得用ID。
    /// </summary>
    public int SANDBOX_Adways_SiteID
    {
        get;
        private set;
    }

    /// <summary>
    /// サンドボックス環境でのメディア取得用キー。
    /// </summary>
    public string SANDBOX_Adways_SiteKey
    {
        get;
        private set;
    }

    /// <summary>
    /// サンドボックス環境でのメディアID。
    /// </summary>
    public int SANDBOX_Adways_MediaID
    {
        get;
        private set;
    }

    /// <summary>
    /// アプリID。
    /// </summary>
    public string ChartBoost_AD_APP_ID
    {
        get;
        private set;
    }

    /// <summary>
    /// アプリシグネチャ。
    /// </summary>
    public string ChartBoost_AD_APP_SIGNATURE
    {
        get;
        private set;
    }

    /// <summary>
    /// アプリID（iOS 版）。
    /// </summary>
    public string ChartBoost_IOS_APP_ID
    {
        // The iOS-specific ChartBoost values are read here just as in the Android class. Both
        // classes read the same value sequence and differ only in the resource path.
        get;
        private set;
    }

    /// <summary>
    /// アプリシグネチャ（iOS 版）。
    /// </summary>
    public string ChartBoost_IOS_APP_SIGNATURE
    {
        get;
        private set;
    }

    /// <summary>
    /// SDK初期化用アプリID。
    /// </summary>
    public string Noah_APP_ID
    {
        // Noah_APP_ID begins a run of seven strings that ends with Lobi_ClientSecret and sits
        // between the ChartBoost pair and Swrve_API_ID.
        get;
        private set;
    }

    /// <summary>
    /// SDK初期化用トークン。
    /// </summary>
    public string Noah_SecretKey
    {
        get;
        private set;
    }

    /// <summary>
    /// オファーウォール表示広告枠ID。
    /// </summary>
    public string Noah_OfferID
    {
        get;
        private set;
    }

    /// <summary>
    /// SDK初期化用クライアントID。
    /// </summary>
    public string Lobi_ClientID
    {
        get;
        private set;
    }

    /// <summary>
    /// SDK初期化用クライアントシークレット。
    /// </summary>
    public string Lobi_ClientSecret
    {
        get;
        private set;
    }

    /// <summary>
    /// SDK初期化用アプリケーションID。
    /// </summary>
    public int Swrve_API_ID
    {
        // Swrve_API_ID and SANDBOX_Swrve_API_ID are the last two ints in the read sequence. Each
        // is followed by two strings, the key and the sender ID.
        get;
        private set;
    }

    /// <summary>
    /// SDK初期化用アプリケーションに対応した認証キー。
    /// </summary>
    public string Swrve_API_KEY
    {
        get;
        private set;
    }

    /// <summary>
    /// プッシュ通知のプロジェクトID。
    /// </summary>
    public string Swrve_GCM_SENDER_ID
    {
        get;
        private set;
    }

    /// <summary>
    /// テスト用アプリケーションID。
    /// </summary>
    public int SANDBOX_Swrve_API_ID
    {
        get;
        private set;
    }

    /// <summary>
    /// テスト用アプリケーションの認証キー。
    /// </summary>
    public string SANDBOX_Swrve_API_KEY
    {
        get;
        private set;
    }

    /// <summary>
    /// テスト用プッシュ通知のプロジェクトID。
    /// </summary>
    public string SANDBOX_Swrve_GCM_SENDER_ID
    {
        get;
        private set;
    }

    /// <summary>
    /// APIのkey。
    /// </summary>
    public string Mixpanel_API_KEY
    {
        get;
        private set;
    }

    /// <summary>
    /// APIのSecret。
    /// </summary>
    public string Mixpanel_API_Secret
    {
        get;
        private set;
    }

    /// <summary>
    /// SDKで認証に使用されるtoken。
    /// </summary>
    public string Mixpanel_Token
    {
        get;
        private set;
    }

    /// <summary>
    /// アプリケーションキー。
    /// </summary>
    public string CAReward_APP_KEY
    {
        get;
        private set;
    }

    /// <summary>
    /// APIキー。
    /// </summary>
    public string CAReward_API_KEY
    {
        get;
        private set;
    }

    /// <summary>
    /// サービスを識別するキー。
    /// </summary>
    public string CAReward_M_ID
    {
        get;
        private set;
    }

    /// <summary>
    /// サービスを識別するキー。
    /// </summary>
    public string CAReward_M_OWNER_ID
    {
        get;
        private set;
    }

    /// <summary>
    /// 広告のローディング中表示するURL。
    /// </summary>
    public string CAReward_LOADING_URL
    {
        get;
        private set;
    }

    /// <summary>
    /// EULA(エンドユーザー使用許諾契約)ページURL。
    /// </summary>
    public string EULA_URL
    {
        get;
        private set;
    }

    /// <summary>
    /// Instagram連携用KEYを取得する。
    /// </summary>
    public string Instagram_KEY
    {
        get;
        private set;
    }

    /// <summary>
    /// Instagram連携用SECRETを取得する。
    /// </summary>
    public string Instagram_SECRET
    {
        get;
        private set;
    }

    /// <summary>
    /// Android用アプリケーションID。
    /// </summary>
    public string Metaps_Android_Application_ID
    {
        // The Android Metaps ID is also read and kept in this iOS class, since the file layout
        // carries both platform IDs in the same position.
        get;
        private set;
    }

    /// <summary>
    /// iOS用アプリケーションID。
    /// </summary>
    public string Metaps_iOS_Application_ID
    {
        get;
        private set;
    }

    /// <summary>
    /// Google Cloud Messaging 用プロジェクト番号。
    /// </summary>
    public string Metaps_GCM_SENDER_ID
    {
        get;
        private set;
    }

    /// <summary>
    /// 受け入れるSSL証明書。
    /// </summary>
    public string[] SSL_ACCEPT_CERTS
    {
        // This is the only array-valued property, filled by one ReadUTFArray call. Unload nulls it
        // on the instance being released, so an old reference keeps its other values but loses
        // this array.
        get;
        private set;
    }

    /// <summary>
    /// CDNのEdgeホスト名。
    /// </summary>
    public string CDNServer_EdgeHostName
    {
        get;
        private set;
    }

    /// <summary>
    /// プライバシーポリシーページURLを取得する。
    /// </summary>
    public string PRIVACTPOLICY_URL
    {
        get;
        private set;
    }

    /// <summary>
    /// アプリサポートページURL。
    /// </summary>
    public string SUPPORT_PAGE_APP
    {
        // This is the final value read from the file. New trailing values need their assignment
        // placed after this property's read.
        get;
        private set;
    }

    #endregion

    /// <summary>
    /// インスタンスを取得する。
    /// </summary>
    /// <value>The instance.</value>
    public static NetworkConstants_iOS Instance
    {
        // Does not load anything: it returns null until Load publishes an instance and again after
        // Unload.
        get
        {
            return mInstance;
        }
    }

    /// <summary>
    /// 外部リソースのファイルを読み込む。
    /// </summary>
    public static INetworkConstants Load( )
    {
        // The file is opened and the reader constructed even if an instance already exists,
        // because the singleton check happens inside Load(reader). Disposal happens whether that
        // call returns or throws.
        using( var reader = new JALTAROResourceBinaryReader( "Data/Network/ios.bin" ) )
        {
            return Load( reader );
        }
    }

    /// <summary>
    /// 読み込む。
    /// </summary>
    public static INetworkConstants Load( JALTAROBinaryReader reader )
    {
        // シングルトン構成。
        // 同期的に配置する。
        if( mInstance == null )
        {
            // Threads that pass the first null check wait here. After the first thread publishes,
            // the others find mInstance set at the inner check and skip reading.
            lock( mInstanceLock )
            {
                if( mInstance == null )
                {
                    // The new instance is filled in a local and published to mInstance only after
                    // every field is read. If a read throws, nothing is published, and a later
                    // Load call reads the file again.
                    var instance = new NetworkConstants_iOS( );

                    // The reads are positional: each one consumes the next value in ios.bin.
                    // Reordering, inserting or dropping an assignment shifts every later value
                    // into the wrong property and can make a ReadInt land on a string or the
                    // reverse.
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
                    // One of seven ReadInt calls. The file alternates value kinds here, and this
                    // position must hold an int.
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

                    // A single call returns the whole string array that fills SSL_ACCEPT_CERTS.
                    instance.SSL_ACCEPT_CERTS = reader.ReadUTFArray( );
                    instance.CDNServer_EdgeHostName = reader.ReadUTF( );
                    instance.PRIVACTPOLICY_URL = reader.ReadUTF( );
                    instance.SUPPORT_PAGE_APP = reader.ReadUTF( );

                    // The barrier stops the writes above from being moved past the assignment that
                    // publishes the instance. A thread reading a non-null mInstance without the
                    // lock therefore also sees filled properties.
                    System.Threading.Thread.MemoryBarrier( );
                    mInstance = instance;
                }
            }
        }

        // Returns the instance built by this call or by an earlier one. In the latter case the
        // reader passed in is left unread.
        return mInstance;
    }

    /// <summary>
    /// アンロードする。
    /// </summary>
    public static void Unload( )
    {
        // If nothing is loaded, Unload does nothing. The check is repeated under the lock so two
        // concurrent calls do not both release.
        if( mInstance != null )
        {
            lock( mInstanceLock )
            {
                if( mInstance != null )
                {
                    // The array is cleared on the old instance before the singleton reference is
                    // dropped. Any holder of that object sees SSL_ACCEPT_CERTS as null, and a
                    // following Load builds a new instance from the file.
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
        // An empty builder marks that no property has been written yet, which the comma check in
        // the loop relies on.
        var builder = new System.Text.StringBuilder( );

        // The class is sealed, so the runtime type is always NetworkConstants_iOS, and its name
        // opens the result.
        var type = GetType( );
        // Only public instance properties are listed; the static Instance property is left out.
        var props = type.GetProperties( System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public );
        foreach( var prop in props )
        {
            // Puts a comma before each entry after the first, so entries read
            // Name=Value,Name=Value with nothing trailing.
            if( builder.Length > 0 )
            {
                builder.Append( ',' );
            }
            builder.Append( prop.Name );
            builder.Append( '=' );
            // Each value goes through Append(object). Null values leave an empty spot after '=',
            // and the string array appears as its type name, not its contents.
            builder.Append( prop.GetValue( this, null ) );
        }

        // With COUNTRY_CODE = "ab" listed first and APPNAME = "x" listed second, the output would
        // begin "[NetworkConstants_iOS: COUNTRY_CODE=ab,APPNAME=x".
        return string.Format( "[{0}: {1}]", type.Name, builder );
    }
}
