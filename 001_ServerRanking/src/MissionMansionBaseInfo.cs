/// <summary>
/// Holds one settable integer, comicID, with no other state or logic.
/// </summary>
public class MissionMansionBaseInfo
{
	public int comicID
	{
		get;
		set;
	}
}
