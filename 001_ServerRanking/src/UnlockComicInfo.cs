/*
 * Tracks which koma of each master-data comic are unlocked and which comics the player has viewed,
 * and saves or restores that state as bit masks. Create builds all-locked state from the master
 * list. CreateFromData restores saved state and then adds entries for comics missing from it.
 * Queries and Unlock work on the nested unlockInfoList map, and Unlock takes tickets from the
 * Player when asked. Serialize writes the layout that DeserializeEx reads back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections;
using System.Linq;


// アンロック情報クラス
public class UnlockComicInfo
{
	// プレイヤーが見たフラグ
	Dictionary<int, bool> lookedflags = new Dictionary<int, bool>();

	/// <summary>
	/// Master comic entries; InitInfo, AddNewInfo and GetKomaData derive comic IDs and per-koma
	/// data from them.
	/// </summary>
	ReadOnlyCollection<ComicData> comicDatas;

	//--------------------------------------------

	// コンストラクタ
	UnlockComicInfo(ReadOnlyCollection<ComicData> _dataList)
	{
		comicDatas = _dataList;
	}

	private UnlockComicInfo()
	{
	}

	// 情報を初期化（復元バイト配列から）
	public static UnlockComicInfo CreateFromData(ReadOnlyCollection<ComicData> _dataList, JALTAROBinaryReader data, int _readDataVersion)
	{
		// 生成して初期化
		UnlockComicInfo newInfo = new UnlockComicInfo(_dataList);
		// 情報を復元
		newInfo.Deserialize(data, _readDataVersion);
		// 生成した値を返す
		return newInfo;
	}

	// 情報を初期化
	public static UnlockComicInfo Create(ReadOnlyCollection<ComicData> _dataList)
	{
		// 生成して初期化
		UnlockComicInfo newInfo = new UnlockComicInfo(_dataList);
		// 情報を初期化
		newInfo.InitInfo();
		// 生成した値を返す
		return newInfo;
	}


	//--------------------------------------------

	//--------------------------------
	// 情報処理
	//--------------------------------

	// 情報を初期化
	void InitInfo()
	{
		// The master list can hold several entries with the same comic ID, so IDs are
		// de-duplicated before each gets its own koma map.
		IEnumerable<short> comicIDs = comicDatas.Select(i => i.ID).Distinct();
		unlockInfoList = new Dictionary<int, Dictionary<int, KomaInfo>>(comicIDs.Count());
		foreach(int cid in comicIDs)
		{
			unlockInfoList.Add(cid, CreateUnlockInfo(cid) );
		}

		JALTAROLog.I(string.Format("[UnlockComicInfo] InitInfo : comic ID Num = {0}", unlockInfoList.Count) );
	}
	
	// コミックに対するアンロック情報生成
	Dictionary<int, KomaInfo> CreateUnlockInfo(int comicID)
	{
		List<ComicData> comic = ComicDataHelper.ToListForComicID(comicDatas, comicID, true);

		Dictionary<int, KomaInfo> komaInfo = new Dictionary<int, KomaInfo>(comic.Count);

		// Starts at list index 1, so the entry at index 0 never gets unlock state; only entries
		// flagged IsNeedUnlock are tracked, keyed by their KomaID.
		for(int kid = 1; kid < comic.Count; kid++)
		{
			if (comic[kid].IsNeedUnlock)
			{
				komaInfo.Add(comic[kid].KomaID, new KomaInfo { KomaID = comic[kid].KomaID, IsUnlocked = false } );
			}
		}

		return komaInfo;
	}

	// アンロック情報数の取得
	public int ComicIDNum
	{
		get
		{
			return unlockInfoList.Keys.Count;
		}
	}

	// コミックIDのリストを取得
	public int[] ComicIDList
	{
		get
		{
			return unlockInfoList.Keys.ToArray();
		}
	}


	// 指定したコミックのIDが存在するかを返す
	public bool IsExist(int comicID)
	{
		return unlockInfoList.ContainsKey(comicID);
	}

	// 指定したコミック、コマＩＤが存在するかを返す
	public bool IsExist(int comicID, int komaID)
	{
		if ( ! unlockInfoList.ContainsKey(comicID) )
		{
			return false;
		}
		
		return unlockInfoList[comicID].ContainsKey(komaID);
	}

	// アンロック済みのコマ数を取得
	public int UnlockedKomaNum(int comicID)
	{
		if ( ! unlockInfoList.ContainsKey(comicID) )
		{
			return 0; 
		}
		
		// Komas that never needed unlocking are absent from the map, so they are not counted.
		return unlockInfoList[comicID].Sum(i => (i.Value.IsUnlocked)? 1 : 0);
	}

	// 指定したコマがアンロック可能かを返す
	public bool IsCanUnlock(int comicID, int komaID, int ticketNum)
	{
		// An already unlocked koma reports true regardless of tickets; otherwise a cost of 3 gives
		// true with 3 tickets and false with 2.
		if( IsUnlocked(comicID, komaID) )
		{
			return true; // アンロック済み
		}

		ComicData komaData = GetKomaData(comicID, komaID);
		if(komaData == null)
		{
			return false;
		}
		else if (! komaData.IsNeedUnlock)
		{
			return false; // 無料コマはアンロックする必要がない
		}

		return komaData.UnlockTicketNum <= ticketNum;		
	}

	// コマデータの取得
	ComicData GetKomaData(int comicID, int komaID)
	{
		// Uses komaID directly as a list index, and logs an error and returns null when the list
		// is null or too short.
		List<ComicData> comic = ComicDataHelper.ToListForComicID(comicDatas, comicID, true);

		if(comic == null || comic.Count <= komaID)
		{
			JALTAROLog.E( string.Format("[UnlockComicInfo] GetKomaData() : No Data!! Invalid ID : ComicID = {0}, KomaID = {1}", comicID, komaID));
			return null;  // 渡されたＩＤから見つからない
		}
		
		return comic[komaID];
	}

	// 指定したコマがアンロック済みかを返す
	public bool IsUnlocked(int comicID, int komaID)
	{   
		if(! unlockInfoList.ContainsKey(comicID) || ! unlockInfoList[comicID].ContainsKey(komaID) )
		{
			return false;
		}
		
		return unlockInfoList[comicID][komaID].IsUnlocked;
	}
	
	// 指定したコミックのコマがオールアンロックされているかを返す
	public bool IsAllUnlocked(int comicID)
	{
		if(! unlockInfoList.ContainsKey(comicID) )
		{
			return false;
		}
		
		// All over an empty map is true, so a comic with no koma needing unlock counts as fully
		// unlocked.
		return unlockInfoList[comicID].All( i => i.Value.IsUnlocked );
	}

	// アンロックされていないコミックの最小値を返す
	// 全部アンロックされていたら最後のＩＤが返る
	public int GetMinUncompletedID()
	{
		// Returns the first non-event comic in enumeration order that is not fully unlocked. If
		// every one is unlocked, it returns the last non-event key met, or 0 when there are none.
		int lastKey = 0;
		foreach(var kvp in unlockInfoList)
		{
			if( ComicDataHelper.IsEvent(comicDatas, kvp.Key) )
			{
				continue;  // 時限クエストは飛ばす
			}
			
			if(! IsAllUnlocked(kvp.Key) )
			{
				return kvp.Key;
			}

			lastKey = kvp.Key; 	
		}

		return lastKey; // ここに来た際は最終クエストが返る
	}

	// 指定したコミックを見たことにする
	public void SetLooked(int _comicID)
	{
		lookedflags[_comicID] = true;
	}

	// 指定したコミックは見た？
	public bool IsLooked(int _comicID)
	{
		bool ret = false;
		lookedflags.TryGetValue(_comicID, out ret);
        return ret;
	}

	// 存在するすべてのコミックが見た？
	public bool IsLookedAll()
	{
		// Every non-event comic must have been viewed; an event comic blocks the result only when
		// it is fully unlocked but still unviewed.
		foreach(var aninfo in unlockInfoList)
		{
			if( ComicDataHelper.IsEvent(comicDatas, aninfo.Key) )
			{
				// 期間限定コミックは解放されていて、見ていないことが条件
				if(IsAllUnlocked(aninfo.Key) && ! IsLooked(aninfo.Key))
				{
					return false;
				}
			}
			else if(! IsLooked(aninfo.Key))
			{
				return false;  // 見てないコミックがあった
			}
		}

		return true;
	}


	//--------------------------------------------

	// アンロックする
	// _spendticket チケットを消費してアンロックする場合はtrue
	public bool Unlock(Player player, int comicID, int komaID, bool _spendticket=true) 
	{
		// Only komas tracked in the map can be unlocked, so free or unknown komas return false.
		if( ! unlockInfoList.ContainsKey(comicID) || ! unlockInfoList[comicID].ContainsKey(komaID) )
		{
			return false;
		}
		
		// KomaInfo is a class, so this local refers to the stored entry, and setting IsUnlocked
		// below updates the map itself.
		KomaInfo komaInfo = unlockInfoList[comicID][komaID]; 
		if(komaInfo.IsUnlocked)
		{
			return true; // アンロック済み
		}

		ComicData komaData = GetKomaData(comicID, komaID);
		if(komaData == null)
		{
			return false;
		}

		// With _spendticket false the koma unlocks without any ticket check; otherwise tickets are
		// deducted only after the cost check passes.
		if(_spendticket)
		{
			// チケット消費をしなければならない

			if(komaData.UnlockTicketNum > player.ComicTicket)
			{
				return false;  // チケットが足りないのでアウト
			}

			// 残数を減らす
			player.ComicTicket -= komaData.UnlockTicketNum;
		}
		
		// アンロック
		komaInfo.IsUnlocked = true;
		
		return true;		
	}


	//--------------------------------------------
	// アンロック情報
	Dictionary<int, Dictionary<int, KomaInfo>> unlockInfoList;
	
	// アンロック情報のシリアライズ
	public void Serialize(JALTAROBinaryWriter data)
	{
		JALTAROLog.I("[UnlockComicInfo] Serialize()");
		
		// Writes a short comic count, then for each comic a short ID, a long mask with bit (KomaID
		// - 1) set per tracked koma, and a long mask of the unlocked ones. Komas 2 and 5 tracked
		// with 5 unlocked give masks 18 and 16. Then come a short looked-flag count and, for each
		// flag, a short comic ID and a byte 1 or 0.
		data.WriteShort((short)unlockInfoList.Count );
		long flag;
		foreach(var comicInfo in unlockInfoList)
		{
			data.WriteShort((short)comicInfo.Key);

			flag = 0; // 全部のフラグ
			foreach(var komaInfo in comicInfo.Value)
			{
				// The mask holds bits for KomaIDs 1 through 64, the width of a long.
				flag |= (1L << (komaInfo.Key-1)); // 要素を持ってる数で計算
			}
			data.WriteLong(flag);

			// ビットフラグ計算
			flag = 0;
			foreach(var komaInfo in comicInfo.Value.Where(j => j.Value.IsUnlocked))
			{
				flag |= (1L << (komaInfo.Key-1));
			}

			// ビットフラグをデータに書き込み
			data.WriteLong(flag);
		}

		data.WriteShort((short)lookedflags.Count);
		foreach(var tf in lookedflags)
		{
			data.WriteShort((short)tf.Key);
			data.WriteByte((byte)( (lookedflags[tf.Key]) ? 1 : 0));
		}
	}
	
	// アンロック情報の復元
	void Deserialize(JALTAROBinaryReader data, int _readDataVersion)
	{
		DeserializeEx(data, _readDataVersion);

		AddNewInfo();
	}

	// アンロック情報の復元
	void DeserializeEx(JALTAROBinaryReader data, int _readDataVersion)
	{
		// Reverses Serialize: the first mask gives which komas exist and the second which are
		// unlocked, with bit j meaning KomaID j + 1.
		int comicnum = data.ReadShort();
		JALTAROLog.I("[UnlockComicInfo] Deserialize() : comicID count = " + comicnum);	
		unlockInfoList = new Dictionary<int, Dictionary<int, KomaInfo>>(comicnum);
		{
			int comicID;
			long key;
			long bits;
			for( int i = 0; i < comicnum; i++)
			{
				comicID = data.ReadShort();
				key = data.ReadLong();
				bits = data.ReadLong();

				int count = 0;
				
				for(int j = 0; j < sizeof(long)*8; j++)
				{
					if( (key & (1L << j)) != 0)
					{
						count++;
					}
				}

				Dictionary<int, KomaInfo> tmpK = new Dictionary<int, KomaInfo>(count);

				for(int j = 0; j < sizeof(long)*8; j++)
				{
					if( (key & (1L << j)) != 0)
					{
						int kid = 1 + j;
						tmpK.Add(kid, new KomaInfo { KomaID = (byte)kid, IsUnlocked = ( (bits & (1L << j)) != 0 ) } );
					}
				}

				unlockInfoList.Add(comicID, tmpK );
			}
		}

		// Data whose version is below this value ends before the looked-flag section, so nothing
		// more is read and the flags start empty.
		if(_readDataVersion >= 1530)
		{
			int comiclooknum = data.ReadShort();
			lookedflags = new Dictionary<int, bool>();
			for(int i = 0; i < comiclooknum; i++)
			{
				int comicID = data.ReadShort();
				bool looked = data.ReadByte() != 0;
				lookedflags[comicID] = looked;
			}
		}
		else
		{
			// フラグ読み込みないって
			lookedflags = new Dictionary<int,bool>();
		}
	}

	void AddNewInfo()
	{
		JALTAROLog.I("[UnlockComicInfo] AddNewInfo()");	
		
		// マスターデータと比較して新しいデータがあれば追加
		IEnumerable<short> comicIDs = comicDatas.Select(i => i.ID).Distinct();

		// Only comics missing entirely are added; a restored comic keeps exactly the koma set read
		// from the data.
		foreach(int cid in comicIDs)
		{
			if(! unlockInfoList.ContainsKey(cid) )
			{
				JALTAROLog.I("[UnlockComicInfo] add new info : comicID = " + cid);
				// 新しく追加されてたやつだった
				unlockInfoList.Add(cid, CreateUnlockInfo(cid) );
			}
		}
	}
	
	// コマ単位のアンロック情報
	class KomaInfo
	{
		public byte KomaID;
		public bool IsUnlocked;
	}
}
