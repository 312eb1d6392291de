/*
 * Tracks which companions a player has and a short state per companion, and saves the two
 * dictionaries as separate streams. Unlock marks an ID as owned. If the ID was not owned before,
 * Unlock also sets its state to 1, which IsNew reports as new. SetStatus overwrites the state
 * freely. Only owned IDs and nonzero states are written, and the readers add to the existing
 * dictionaries rather than replacing them.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// コンパニオンユーザーデータ
/// </summary>
public class PlayerCompanion : System.ICloneable
{
	public Dictionary<int, bool> Companions { get; private set; }	// <伴侶ID,取得フラグ>
	public Dictionary<int, short> Status    { get; private set; }	// <伴侶ID,状態>
    
	/// <summary>
    /// デフォルトコンストラクタ
    /// </summary>
    public PlayerCompanion()
    {
		Companions = new Dictionary<int, bool>();
		// ID 0 is owned from the start. DeserializeCompanion only adds entries, so ID 0 stays
		// owned after loading.
		Companions[0] = true;

		Status = new Dictionary<int, short>();
	}
	
	/// <summary>
    /// クローン
    /// </summary>
    public object Clone()
    {
        // MemberwiseClone is shallow, so the clone shares both dictionaries with this instance.
        return this.MemberwiseClone();
    }

	public bool IsUnlock(int index)
	{
		bool unlock;
		if (Companions.TryGetValue(index, out unlock) == true) {
			return unlock;
		}
		return false;
	}
	
	public void Unlock(int index)
	{
		bool unlock = false;
		// The call only fills unlock: with the stored flag, or with false for an absent ID.
		if (Companions.TryGetValue(index, out unlock) == true) {
		}

		Companions[index] = true;
		
		short state = 0;
		if (unlock == false) {			// 未取得の場合.
			// Example: a new ID with no state, or with state 0, gets state 1. An ID already in
			// state 2 keeps it.
			if (Status.TryGetValue(index, out state) == false || state == 0) {		// 初見状態の場合.
				state = 1;
				Status[index] = state;		// 伴侶の状態を「初見」にする.
			}
		}
	}

	/// <summary>
	/// Counts every key, including the preset ID 0.
	/// </summary>
	public Int32 HasCount { get { return Companions.Count; } }

	public void SetStatus(int index, short status)
	{
		Status[index] = status;
	}

	public bool IsNew(int index)
	{
		short state;
		if (Status.TryGetValue(index, out state) == true) {
			return state == 1;		// 「伴侶の状態」が初見の場合.
		}
		return false;
	}

	public void SerializeCompanion(JALTAROBinaryWriter data)
	{
		short num = 0;
		foreach(var p in Companions)
		{
			if (p.Value == false)
				continue;
			num++;
		}

		// The owned count is written as a short before the IDs, and DeserializeCompanion reads it
		// back with ReadShort.
		data.WriteShort(num);

		foreach(var p in Companions)
		{
			if (p.Value == false)
				continue;

			data.WriteInt(p.Key);		// 伴侶ID.
		}
	}

	public void DeserializeCompanion(JALTAROBinaryReader data)
	{
		int count = data.ReadShort();

		for(int i=0;i<count;i++)
		{
			int cmpid = data.ReadInt();

			Companions[cmpid] = true;
		}
	}

	public void SerializeStatus(JALTAROBinaryWriter data)
	{
		int num = 0;
		foreach(var p in Status)
		{
			short status = p.Value;
			if (status == 0)
				continue;

			num++;
		}

		data.WriteInt(num);

		foreach(var p in Status)
		{
			short status = p.Value;
			if (status == 0)
				continue;

			data.WriteInt(p.Key);
			data.WriteShort(status);
		}
	}

	public void DeserializeStatus(JALTAROBinaryReader data, int version)
	{
		// Streams older than 1220 carry no state block, so nothing is read and Status stays as it
		// was.
		if (version >= 1220) {
			int count = data.ReadInt();

			for (int i = 0; i < count; i++) {
				int cmpid = data.ReadInt();
				short status = data.ReadShort();

				Status[cmpid] = status;
			}
		} else {
		}
	}
}
