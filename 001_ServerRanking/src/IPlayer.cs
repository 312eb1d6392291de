// What network code reads from the player and the options (Player and Options implement these).
public interface IPlayer
{
	string RegisteredGUID { get; }
	string SupportID { get; }
	string HiveId { get; }
	string InitialHiveId { get; }
	string UUID { get; }
	string NickName { get; }
	int Level { get; }
	int MasterCurrency { get; }
	int SecondaryCurrency { get; }
	int Experience { get; }
}

public interface IOptions
{
	string Fbid { get; set; }
	string Gcid { get; set; }
	string Gpid { get; set; }
	string Twid { get; set; }
	string Gpgsid { get; set; }
	string Gender { get; set; }
}
