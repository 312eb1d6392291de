/*
 * Describes banner info pages: an id plus a list of entries that sort by ascending order and flag
 * emergency notices with a type code.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//-----------------------------------------------------------

/// <summary>
/// バナー展開情報
/// </summary>

public class InfoPageEntry : BaseEventData<InfoPageEntry>, IComparable
{
	public InfoPageEntry()
	{
		// The type defaults to "N"; IsEmergency is true only for "E".
		this.type = "N";
	}

	public int no { get; set; }
	public string cat { get; set; }
	public string url { get; set; }
	public int order { get; set; }
	public bool valid { get; set; }
	public string type { get; set; }

	int IComparable.CompareTo(object _obj)
	{
		return this.CompareTo(_obj as InfoPageEntry);
	}
	
	public int CompareTo(InfoPageEntry _obj)
	{
		// Sorts by ascending order, e.g. order 3 against 5 gives -2. A null or non-entry argument
		// gives int.MaxValue, which places this entry after it.
		try{
			if( _obj != null ){
				return this.order - _obj.order;
			}
		}catch(Exception){}
		
		return int.MaxValue;
	}

	/// <summary>
	/// 緊急お知らせに設定されているかのフラグ
	/// </summary>
	public bool IsEmergency{ get { return (this.type.CompareTo("E")==0) ? true : false; } }
}

/// <summary>
/// バナー展開情報
/// </summary>
public class InfoPages : BaseEventData<InfoPages>
{
	public InfoPages()
	{
	}
	
	public int id { get; set; }
	public List<InfoPageEntry> pages { get; set; }
}
