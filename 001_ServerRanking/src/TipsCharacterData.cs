/*
 * Reads a list of tip characters from a binary stream: a leading byte, a short count, then an ID,
 * name and icon number per entry.
 */
using UnityEngine;
using System.Collections.Generic;



/**
 * Tipsキャラクター
 */
public class TipsCharacterData
{

	private TipsCharacterData()
	{
	}

	public int ID{get; private set;}					//ID
	public string Name{get; private set;}				//名前
	public int IconNo{get; private set;}				//アイコン番号


	public static List<TipsCharacterData> ReadFrom(JALTAROBinaryReader r)
	{
		byte ver = r.ReadByte();

		int count = r.ReadShort();
		var l = new List<TipsCharacterData>(count);
		for(int i=0; i<count; i++)
		{
			// Each entry is filled on a fresh instance, so the private setters are only reached
			// through this reader.
			l.Add(new TipsCharacterData().ReadFromEx(r));
		}

		return l;
	}

	private TipsCharacterData ReadFromEx(JALTAROBinaryReader r)
	{
		ID			 = r.ReadInt();
		Name		 = r.ReadUTF();
		IconNo		 = r.ReadInt();
		return this;
	}

}
