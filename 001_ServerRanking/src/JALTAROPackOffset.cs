/*
 * Loads a table of image rectangles for a packed texture from a binary resource and serves them by
 * index. The constructor reads a format byte and a short entry count. Each entry is read in turn,
 * and format 2 adds a name and four padding shorts. The indexer throws on a bad index, while
 * OffsetOf returns null instead.
 */
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// image packing infomation on texture file.
/// </summary>
public class JALTAROPackOffset
{
	private List<JALTAROImageOffset> mOffsets;
	public byte Format;

	public JALTAROPackOffset(string name)
	{
		Format = 0;

		mOffsets = null;
		short count = 0;
		using (JALTAROResourceBinaryReader r = new JALTAROResourceBinaryReader(name))
		{
			Format = r.ReadByte();
			count = r.ReadShort();
			
			mOffsets = new List<JALTAROImageOffset>();
			for (int i = 0; i < count; i++)
			{
				JALTAROImageOffset offset = new JALTAROImageOffset();
				// Only format 2 stores a per-image name. Every other format value reads just the
				// four rectangle shorts.
				if (Format == 2)
				{
					offset.name = r.ReadUTF();
				}

				// the position of picture on texture. left > top
				// Picture original area is not include any expansion pixel.
				offset.x = r.ReadShort();
				offset.y = r.ReadShort(); 
				offset.width = r.ReadShort();
				offset.height = r.ReadShort();

				if (Format == 2)
				{
					offset.paddingLeft = r.ReadShort ();
					offset.paddingTop = r.ReadShort ();
					offset.paddingRight = r.ReadShort ();
					offset.paddingBottom = r.ReadShort ();
				}
				mOffsets.Add(offset);
			}
		}

		// For a non-negative count the loop adds exactly count entries, so this throw is reached
		// when count is negative. The table is then left empty.
		if (Count != count)
		{
			if (mOffsets != null)
				mOffsets.Clear();
			mOffsets = null;
			throw new System.IO.IOException();
		}
	}
	
	public int Count
	{
		get	{ return mOffsets == null ? 0 : mOffsets.Count;	}
	}
	
	public JALTAROImageOffset this[int index]
	{
		get 
		{
			if (mOffsets == null || index < 0 || index >= mOffsets.Count)
				throw new IndexOutOfRangeException();
			
			return mOffsets[index];
		}
	}

	public JALTAROImageOffset OffsetOf(int index)
	{
		try
		{
			return this[index];
		}
		catch (System.IndexOutOfRangeException)
		{
		}
		return null;
	}
}
