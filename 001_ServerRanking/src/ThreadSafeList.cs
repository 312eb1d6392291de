using System;
using System.Collections.Generic;

// List with locked Add/RemoveAt, for pools used from more than one thread.
public class ThreadSafeList<T> : List<T>
{
	private readonly object mLock = new object();

	public ThreadSafeList() { }

	public ThreadSafeList(int capacity) : base(capacity) { }

	public new void Add(T item)
	{
		lock (mLock)
		{
			base.Add(item);
		}
	}

	public new void RemoveAt(int index)
	{
		lock (mLock)
		{
			base.RemoveAt(index);
		}
	}
}
