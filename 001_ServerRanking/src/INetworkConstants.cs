// What the game reads of its network settings; NetworkConstants_Android, _iOS and _Debug load them.
public interface INetworkConstants
{
	/// <summary>
	/// Every member is get-only, so code that reads settings through this interface cannot change
	/// them.
	/// </summary>
	string NETWORK_SALT { get; }
	/// <summary>
	/// The array lets an implementation return any number of entries, including none.
	/// </summary>
	string[] SSL_ACCEPT_CERTS { get; }
	int Adways_SiteID { get; }
	string Adways_SiteKey { get; }
	int Adways_MediaID { get; }
	string CAReward_API_KEY { get; }
	string CAReward_APP_KEY { get; }
	string CAReward_M_ID { get; }
	string CAReward_M_OWNER_ID { get; }
	string CAReward_LOADING_URL { get; }
	string Instagram_KEY { get; }
	string Instagram_SECRET { get; }
	/// <summary>
	/// Both platform application IDs are declared, so every implementation must supply both,
	/// whatever platform it targets.
	/// </summary>
	string Metaps_Android_Application_ID { get; }
	string Metaps_iOS_Application_ID { get; }
	string Metaps_GCM_SENDER_ID { get; }
	string COUNTRY_CODE { get; }
	string APPNAME { get; }
	string SUPPORT_PAGE_APP { get; }
	string AppBase_URL { get; }
	string ClientData_URL { get; }
	string Social_URL { get; }
	string NICKNAME_URL { get; }
	string BIJIN_URL { get; }
	string RANKING_URL { get; }
	string CRAM_URL { get; }
	/// <summary>
	/// These are separate members, so an implementation may give them different values.
	/// </summary>
	string CRAM_URL_2 { get; }
	string CRAM_DAU_URL { get; }
	string Campaign_URL { get; }
	string HELP_URL { get; }
	string MoreGames_URL { get; }
	string STORE_URL { get; }
	string Reward_URL { get; }
	string TransferBase_URL { get; }
	string CDNServer_EdgeHostName { get; }
	string EULA_URL { get; }
	string HEADER_PREFIX { get; }
	string PRIVACTPOLICY_URL { get; }
}
