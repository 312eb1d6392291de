/// <summary>
/// Holds one character's display record: icon, cursor and part-table indices plus seven animation
/// names. deserialize fills every field from a binary reader in a fixed order. The
/// GetPicIDtoPtidxTbl_ accessors return the five part indices widened to int. GetAnimeList collects
/// the animation names, and Clone makes a shallow copy.
/// </summary>
public class MPWoodStockData
{
	public short index;
	public string name;
	public short iconIdx;
	public short mmIconIdx;
	public short cursorIdx;
	public short ptidxHead0;
	public short ptidxHead1;
	public short ptidxScarf0;
	public short ptidxScarf1;
	public short ptidxScarf2;
	/// <summary>
	/// Each animation name keeps "NONE" until deserialize overwrites it.
	/// </summary>
	public string animeIdle			= "NONE";
	public string animeDashLoop		= "NONE";
	public string animeDashStart	= "NONE";
	public string animeCrisis		= "NONE";
	public string animeWin			= "NONE";
	public string animeLose			= "NONE";
	public string animeSleep		= "NONE";

	public MPWoodStockData()
	{
	}

	public int GetPicIDtoPtidxTbl_head0()
	{
		return (int)this.ptidxHead0;
	}

	public int GetPicIDtoPtidxTbl_head1()
	{
		return (int)this.ptidxHead1;
	}

	/// <summary>
	/// The neck slot maps to ptidxScarf0, so scarfA and scarfB read ptidxScarf1 and ptidxScarf2.
	/// </summary>
	public int GetPicIDtoPtidxTbl_neck()
	{
		return (int)this.ptidxScarf0;
	}

	public int GetPicIDtoPtidxTbl_scarfA()
	{
		return (int)this.ptidxScarf1;
	}

	public int GetPicIDtoPtidxTbl_scarfB()
	{
		return (int)this.ptidxScarf2;
	}

	/// <summary>
	/// The reads must match the stream layout exactly: a short, a UTF string, eight shorts, then
	/// seven UTF strings. Moving any read shifts every later field.
	/// </summary>
	public void deserialize(JALTAROBinaryReader stream)
	{
		this.index = stream.ReadShort();
		this.name = stream.ReadUTF();
		this.iconIdx = stream.ReadShort();
		this.mmIconIdx = stream.ReadShort();
		this.cursorIdx = stream.ReadShort();
		this.ptidxHead0 = stream.ReadShort();
		this.ptidxHead1 = stream.ReadShort();
		this.ptidxScarf0 = stream.ReadShort();
		this.ptidxScarf1 = stream.ReadShort();
		this.ptidxScarf2 = stream.ReadShort();

		this.animeIdle		= stream.ReadUTF();
		this.animeDashLoop	= stream.ReadUTF();
		this.animeDashStart	= stream.ReadUTF();
		this.animeCrisis	= stream.ReadUTF();
		this.animeWin		= stream.ReadUTF();
		this.animeLose		= stream.ReadUTF();
		this.animeSleep		= stream.ReadUTF();
	}

	/// <summary>
	/// Every field is a short or a string, so the shallow copy shares nothing that can change.
	/// </summary>
	public MPWoodStockData Clone()
	{
		return (MPWoodStockData)MemberwiseClone();
	}

	/// <summary>
	/// Returns a new seven-entry list in the order idle, dash loop, dash start, crisis, win, lose,
	/// sleep.
	/// </summary>
	public System.Collections.Generic.List<string> GetAnimeList()
	{
		return new System.Collections.Generic.List<string>()
		{
			this.animeIdle,
			this.animeDashLoop,
			this.animeDashStart,
			this.animeCrisis,
			this.animeWin,
			this.animeLose,
			this.animeSleep
		};
	}

	public void Dump()
	{
		JALTAROLog.I(string.Format("index:{0}\nname:{1}",index,name));
	}
}
