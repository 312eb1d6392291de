/*
 * Reads a per-pack count byte and then a list of sub-pack names from a binary resource, and maps a
 * name to its position in that list. The indexer throws for an unknown name, while IndexOf returns
 * -1.
 */
using System;
using System.Collections.Specialized;

public class JALTAROSubPackSheet
{
	private StringCollection mSubPackNames;
	public int CountPerPack;
	
	public JALTAROSubPackSheet(string name)
	{
		CountPerPack = 0;
		mSubPackNames = null;
		using (JALTAROResourceBinaryReader r = new JALTAROResourceBinaryReader(name))
		{
			CountPerPack = r.ReadByte();
			mSubPackNames = new StringCollection();
			string subPackName = null;
			// Reading stops at the first null name returned by ReadUTF.
			while ((subPackName = r.ReadUTF()) != null)
			{
				mSubPackNames.Add(subPackName);
			} 
		}
	}
	
	public int Count
	{
		get { return mSubPackNames == null ? 0 : mSubPackNames.Count; }
	}
	
	public int this[string name]
	{
		get
		{
			int index = -1;
			if (mSubPackNames != null)
			{
				index = mSubPackNames.IndexOf(name);
			}
			// With no list, index stays -1 and the first test short-circuits before the list is
			// touched.
			if (index < 0 || index >= mSubPackNames.Count)
				throw new System.IndexOutOfRangeException();
			return index;
		}
	}

	public int IndexOf(string name)
	{
		try
		{
			return this[name];
		}
		catch (System.IndexOutOfRangeException)
		{
		}
		return -1;
	}
}
