// Rare achievement (trophy) reward: the item type the server sends for a rare trophy grade.
public class RareAchievement
{
	public enum TROPHY_TYPE
	{
		NONE = 0,
		RARE_ACH_NUM = 1,
	}
}
