/*
 * Wraps the list of download entries together with a version number and lookup by file name.
 * Lookups return the first entry whose name matches exactly. UpdateDLData overwrites a matching
 * entry in place or else appends the given object, and CopyFrom appends clones.
 */
using System;
using System.Collections.Generic;

/**
 * DL データ一覧
 * @remarks
 * 		サーバから取ってきた DL データ一覧を保持しクラス
 * 		MiniJSON の取得する各クラスをラップする
 */
public class MusicDLInfoList
{
	/**
	 * コンストラクタ
	 */
	public MusicDLInfoList() : this( 0 )
	{
	}
	
	/**
 	 * コンストラクタ
	 */
	public MusicDLInfoList( int a_version )
	{
		DataList = new List<MusicDLInfo>();
		Version = a_version;
	}
	
	/***********************************************************************************************
	 * プロパティ
	 ***********************************************************************************************/
	/** ダウンロードデータリスト */
	public List<MusicDLInfo> DataList{ get; set; }
	/** この ダウンロードデータリスト 情報のバージョン */
	public int Version{ get; set; }
	
	public int Count
	{
		get {
            return DataList.Count;
        }
	}

	/***********************************************************************************************
	 * アクセサ
	 ***********************************************************************************************/
	/**
	 * リストに指定された要素の複製を追加する.
	 */
	public void CopyFrom( List<MusicDLInfo> a_list )
	{
	    // Appends copies without clearing the list first, so calling it twice with the same list
	    // doubles the entries.
	    for (int i = 0; i < a_list.Count; i++)
	    {
	        DataList.Add(new MusicDLInfo(a_list[i]));
	    }
	}
	
	/**
	 * リストをクリアする.
	 */
	public void Clear()
	{
		DataList.Clear();
	}
	
	/**
 	 * 指定された名前のデータを探して返す.
	 */
	public MusicDLInfo GetDLData( string a_name )
	{
		// Returns null when no name matches; when names repeat, only the first match is found.
		MusicDLInfo info = null;
		
		for( int index = 0; index < DataList.Count; index++ )
		{
	        MusicDLInfo data = DataList[index];
			if (data.HasFilename(a_name) == true)
			{
				info = data;
				break;
			}
		}
		
		return info;
	}
	
	/**
	 * 指定されたデータと同じデータを探して返す.
	 */
	public MusicDLInfo GetDLData( MusicDLInfo a_data )
	{
		return GetDLData( a_data.Name );
	}
	
	/**
	 * 自分自身の問い合わせ情報リストを返す.
	 */	
	public List<MusicDLInfo> GetDLDataList()
	{
		// A new list holding the same entry objects: adding to it or removing from it leaves
		// DataList unchanged, but editing an entry changes the stored one.
		List<MusicDLInfo> list = new List<MusicDLInfo>();
		for( int index = 0; index < DataList.Count; index++ )
		{
	        MusicDLInfo data = DataList[index];
			list.Add( data );
		}
		
		return list;
	}
	
	/**
	 * 情報の更新
	 */
	public void UpdateDLData( MusicDLInfo a_data )
	{
		// A match is updated by copying values into the stored object, which stays in the list.
		// With no match, a_data itself is stored, so later changes to it show up in the list.
		MusicDLInfo info = GetDLData( a_data.Name );
		if( info != null )
		{
			info.SetData( a_data );
		}
		else
		{
			DataList.Add( a_data );
		}
	}
	
	/**
	 * 指定された問い合わせ情報の削除.
	 */
	public void RemoveDLData( MusicDLInfo a_data )
	{
		// Removal uses list equality, which for MusicDLInfo as shown is object identity, so a copy
		// with the same name is not removed.
		if( DataList.Contains( a_data ) )
			DataList.Remove( a_data );
	}
}
