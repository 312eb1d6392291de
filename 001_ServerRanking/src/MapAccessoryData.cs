/*
 * Holds one map accessory's page, position, scale, icon, animation names, description and rarity,
 * filled in from a binary resource stream. The Is-methods then report whether it animates. Clone
 * returns a shallow memberwise copy.
 */
using System;

public class MapAccessoryData : ICloneable
{
	public enum ACCESSORY_TYPE
	{
		MAP,
		CLUE
	}

	public short index;

	public string name;

	public short page;

	public float x;

	public float y;

	public float scale;

	public ACCESSORY_TYPE type;

	public string iconName;

	public byte variation;

	public bool flip;

	public string normalAnimeName;

	public string lockAnimeName;

	public string tappedAnimeName;

	public string demoName;

	public string description;

	public byte rareValue;

	/// <summary>
	/// The "NONE" defaults mean no animation, which the Is-methods test for.
	/// </summary>
	public MapAccessoryData()
	{
		index = 0;
		name = string.Empty;
		page = 0;
		x = 0f;
		y = 0f;
		scale = 1f;
		type = ACCESSORY_TYPE.MAP;
		iconName = "0";
		variation = 0;
		flip = false;
		normalAnimeName = "NONE";
		lockAnimeName = "NONE";
		tappedAnimeName = "NONE";
		demoName = "NONE";
		description = "none";
		rareValue = 0;
	}

	/// <summary>
	/// Reads must follow the stream's field order exactly, because a skipped or reordered read
	/// shifts every later field.
	/// </summary>
	public void deserialize(JALTAROResourceBinaryReader stream)
	{
		index = stream.ReadShort();
		name = stream.ReadUTF();
		page = stream.ReadShort();
		x = stream.ReadFloat();
		y = stream.ReadFloat();
		scale = stream.ReadFloat();
		// The raw byte is cast without checking, so a value other than 0 or 1 yields an unnamed
		// enum value rather than an error.
		type = (ACCESSORY_TYPE)stream.ReadByte();
		iconName = stream.ReadUTF();
		variation = stream.ReadByte();
		flip = stream.ReadBool();
		normalAnimeName = stream.ReadUTF();
		if (GameMain.USE_SEASON_THEME)
		{
			lockAnimeName = stream.ReadUTF();
		}
		else
		{
			// The string is still read to keep the stream aligned, then discarded, so the lock
			// animation is off when season themes are disabled.
			stream.ReadUTF();
			lockAnimeName = "NONE";
		}
		tappedAnimeName = stream.ReadUTF();
		demoName = stream.ReadUTF();
		description = stream.ReadUTF();
		rareValue = stream.ReadByte();
	}

	object ICloneable.Clone()
	{
		return Clone();
	}

	public MapAccessoryData Clone()
	{
		return MemberwiseClone() as MapAccessoryData;
	}

	public bool IsAnimationAccessory()
	{
		if (IsNormalAnimationAccessory() || IsLockAnimationAccessory())
		{
			return true;
		}
		return false;
	}

	public bool IsNormalAnimationAccessory()
	{
		if (normalAnimeName != "NONE")
		{
			return true;
		}
		return false;
	}

	public bool IsLockAnimationAccessory()
	{
		if (lockAnimeName != "NONE")
		{
			return true;
		}
		return false;
	}

	public bool IsWoodStock()
	{
		// Any nonzero variation, such as 2, returns true.
		if (variation == 0)
		{
			return false;
		}
		return true;
	}
}
