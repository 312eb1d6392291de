// JellyNum with the multiplayer digit sprites (MPWPTNumberImageString's table).
public class MPJellyNum : JellyNum
{
	static readonly string[] MPNumNameTbl = { "83", "84", "85", "86", "87", "88", "89", "90", "91", "92" };

	public new void SetNum(int num)
	{
		base.SetNum(num);
		mSprite.spriteName = MPNumNameTbl[num];
	}

	public new void ChangeNum(int num)
	{
		base.ChangeNum(num);
		mSprite.spriteName = MPNumNameTbl[num];
	}
}
