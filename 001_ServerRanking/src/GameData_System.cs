/*
 * Provides dictionary-backed tables for save data: a bool flag per enum value, an int counter per
 * enum value, and an int counter per int key. Each table writes a count followed by key/value
 * pairs, with enum keys stored as their int value. Each static Deserialize reads that layout back
 * into a new dictionary. Looking up an absent key returns false or 0 instead of throwing, and the
 * counters create their entry on the first add.
 */
using System;

using System.Collections.Generic;

/// <summary>
/// フラグテーブル.
/// </summary>
public class EnumFlagTable<T> where T : struct, IComparable, IFormattable, IConvertible
{
	public Dictionary<T, bool> FlagTables{ get; private set; }		// フラグテーブル

	public EnumFlagTable()
	{
		FlagTables = new Dictionary<T, bool>();
	}

	public void Serialize(JALTAROBinaryWriter data)
	{
		data.WriteInt(FlagTables.Count);

		foreach(var p in FlagTables)
		{
			// ToInt32 on the enum's IConvertible stores the numeric value, so renumbering enum
			// members changes what old saves mean.
			data.WriteInt(p.Key.ToInt32(null));
			data.WriteBool(p.Value);
		}
	}

	public static EnumFlagTable<T> Deserialize(JALTAROBinaryReader data)
	{
		EnumFlagTable<T> flagTable = new EnumFlagTable<T>();
		
		int num = data.ReadInt();

		flagTable.FlagTables = new Dictionary<T, bool>();

		for(int i=0; i<num; ++i)
		{
			int kind = data.ReadInt();
			bool flag = data.ReadBool();
			// Enum.ToObject accepts numbers with no matching member. If a key repeats, the later
			// pair overwrites the earlier one, so the last one wins.
			T index = (T)Enum.ToObject(typeof(T), kind );
			flagTable.FlagTables[index] = flag;
		}
		
		return flagTable;
	}

	/// <summary>
	/// 指定したフラグが立っているかどうかのチェック
	/// </summary>
	public bool IsEnable(T index)
	{
		// An absent key reads as not set, so callers need no ContainsKey check.
		if( FlagTables.ContainsKey(index) == false )
		{
			return false;
		}

		return FlagTables[index];
	}

	/// <summary>
	/// 指定したフラグを立てる
	/// </summary>
	public void Set(T index)
	{
		// There is no method to clear a flag. A flag can only go back to false by writing
		// FlagTables directly or by loading a save.
		FlagTables[index] = true;
	}
}


/// <summary>
/// カウンターテーブル.
/// </summary>
public class EnumCounterTable<T> where T : struct, IComparable, IFormattable, IConvertible
{
	public Dictionary<T, int> CounterTables{ get; private set; }

	public EnumCounterTable()
	{
		CounterTables = new Dictionary<T, int>();
	}

	public void Serialize(JALTAROBinaryWriter data)
	{
		data.WriteInt(CounterTables.Count);
		
		foreach(var p in CounterTables)
		{
			data.WriteInt(p.Key.ToInt32(null));
			data.WriteInt(p.Value);
		}
	}
	
	public static EnumCounterTable<T> Deserialize(JALTAROBinaryReader data, int reqVersion)
	{
		EnumCounterTable<T> counterTable = new EnumCounterTable<T>();
		
		int num = data.ReadInt();

		counterTable.CounterTables = new Dictionary<T, int>();

		for(int i=0; i<num; ++i)
		{
			int kind = data.ReadInt();
			int count = data.ReadInt();

			// Same conversion as the flag table: unknown numbers are kept, and a repeated key
			// keeps the last count read.
			T index = (T)Enum.ToObject( typeof(T), kind );
			counterTable.CounterTables[index] = count;
		}
		
		return counterTable;
	}

	public int GetNum(T index)
	{
		if( CounterTables.ContainsKey(index) == false )
		{
			return 0;
		}
		
		return CounterTables[index];
	}

	/// <summary>
	/// カウンタを1足す
	/// </summary>
	public void AddNum(T index)
	{
		AddNum(index, 1);
	}

	public void AddNum(T index, int addNum)
	{
		// A missing key counts from 0. On an empty table, AddNum(k, 3) stores 3, and a following
		// AddNum(k) makes it 4.
		int num = 0;

		if( CounterTables.ContainsKey(index) )
		{
			num = CounterTables[index];
		}
		
		CounterTables[index] = num + addNum;
	}
}


/// <summary>
/// カウンターテーブル(Keyがint版).
/// </summary>
public class IntCounterTable
{
	public Dictionary<int, int> CounterTables{ get; private set; }

	public IntCounterTable()
	{
		CounterTables = new Dictionary<int, int>();
	}

	public void Serialize(JALTAROBinaryWriter data)
	{
		data.WriteInt(CounterTables.Count);
		
		foreach(var p in CounterTables)
		{
			data.WriteInt(p.Key);
			data.WriteInt(p.Value);
		}
	}
	
	public static IntCounterTable Deserialize(JALTAROBinaryReader data, int reqVersion)
	{
		IntCounterTable counterTable = new IntCounterTable();
		
		int num = data.ReadInt();
		
		counterTable.CounterTables = new Dictionary<int, int>();
		
		for(int i=0; i<num; ++i)
		{
			int index = data.ReadInt();
			int count = data.ReadInt();
			// Keys are stored as raw ints with no enum conversion, and a repeated key keeps the
			// last count read.
			counterTable.CounterTables[index] = count;
		}
		
		return counterTable;
	}

	public int GetNum(int index)
	{
		if (CounterTables.ContainsKey(index) == false)
		{
			return 0;
		}

		return CounterTables[index];
	}

	/// <summary>
	/// カウンタを1足す
	/// </summary>
	public void AddNum(int index)
	{
		AddNum(index, 1);
	}

	public void AddNum(int index, int addNum)
	{
		int num = 0;

		if (CounterTables.ContainsKey(index))
		{
			num = CounterTables[index];
		}

		CounterTables[index] = num + addNum;
	}
}
