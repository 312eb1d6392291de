/*
 * Keeps a first-in, first-out list of reusable MonoBehaviour instances of type T. Init must run
 * before GetObject or PutObject because it creates the list, and Count reports zero until then.
 */
using System ;
using System.Collections ;
using System.Collections.Generic ;
using UnityEngine;

/**
 * @brief オブジェクトのプールクラス。
 */
public class ObjectPool<T> where T : MonoBehaviour
{
	private static readonly DateTime _BASE_TIME = new System.DateTime( 2014, 1, 1 );

	private static long time() {
		// Milliseconds since the fixed base time. Adding 0.5 before the cast rounds to the nearest
		// millisecond instead of truncating.
		return (long)((DateTime.Now.ToUniversalTime() - _BASE_TIME).TotalMilliseconds + 0.5);
	}

	private static void log( string format, params object[] args )
	{
		// Any exception, such as from a format string that does not match its arguments, is caught
		// and dropped, so logging does not throw.
		try {
			long now = time();
			string msg = string.Format( format, args );
			JALTAROLog.I( string.Format( "@@@ OBJECT_POOL({0})[{1}]: {2}", now, typeof( T ), msg ) );
		}
		catch ( Exception ) {
		}
	}

	private static void dbg( string format, params object[] args )
	{
		try {
			long now = time();
			string msg = string.Format( format, args );
			JALTAROLog.I( string.Format( "@@@ OBJECT_POOL({0})[{1}]: {2}", now, typeof( T ), msg ) );
		}
		catch ( Exception ) {
		}
	}

	private static void assert( bool exp, string format, params object[] args )
	{
		try {
			long now = time();
			string msg = string.Format( format, args );
		}
		catch ( Exception ) {
		}
	}

	private IList<T>	mObjects;

	public ObjectPool() {
		// 初期化を追加する場合に使用せよ
	}

	public int Count {
		get {
			return ( mObjects != null ) ? mObjects.Count : 0;
		}
	}

	public void Init( int initialCapacity )
	{
		Init( initialCapacity, false );
	}

	public void Init( int initialCapacity, bool uselock )
	{
		// uselock chooses ThreadSafeList in place of List, and both receive initialCapacity.
		if ( uselock ) {
			mObjects = new ThreadSafeList<T>( initialCapacity );
		}
		else {
			mObjects = new List<T>( initialCapacity );
		}
	}

	public T GetObject()
	{
		T item = null;
		// Takes the oldest entry from index 0, and returns null when the pool is empty.
		if ( mObjects.Count > 0 ) {
			item = mObjects[0];
			mObjects.RemoveAt( 0 );
		}
		return item;
	}

	public void PutObject( T item )
	{

		// There is no duplicate check, so putting the same item in twice lets GetObject hand it
		// out twice.
		mObjects.Add(item);
	}
}
