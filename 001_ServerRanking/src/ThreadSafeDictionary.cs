using System;
using System.Collections.Generic;

// Dictionary whose indexer and TryGetValue lock, for use from the main thread and workers.
public class ThreadSafeDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
	private readonly object mLock = new object();

	public new TValue this[TKey key]
	{
		get { lock (mLock) { return base[key]; } }
		set { lock (mLock) { base[key] = value; } }
	}

	public new bool TryGetValue(TKey key, out TValue value)
	{
		lock (mLock)
		{
			return base.TryGetValue(key, out value);
		}
	}
}
