/// <summary>
/// シーズンイベント　報酬リストワントラック
/// </summary>
public class SeasonEvent3RewatdData : ListItem
{
	/// <summary>
	/// Stamped means already earned; an unstamped item gets the Next marker.
	/// </summary>
	public bool bStamped;
	/// <summary>ギフトの種類</summary>
	public GiftKind giftkind;
	/// <summary>Battleアイテムはアイテム/チケットのどっちか</summary>
	public int itemKind;
	public int itemId;
	public int itemNum;
	/// <summary>パートナーはインデックス</summary>
	public int partnerIndex;
	/// <summary>
	/// Greater than zero on a gift kind of 0 makes the item use the sheet width in the list.
	/// </summary>
	public int unlockIndex;
	/// <summary>
	/// Stored as given; Set does not check it against anything.
	/// </summary>
	public int starNum;

	/// <summary>
	/// データセット
	/// </summary>
	/// <param name="giftkind">ギフト内容</param>
	/// <param name="itemKind">Battleアイテムは アイテム/チケット、パートナーは リワード/パートナー/ユニーク</param>
	/// <param name="itemId">アイテムのID　ギフトアイテムのKind</param>
	/// <param name="itemNum">アイテム個数</param>
	/// <param name="partnerIndex">パートナー　インデックス番号</param>
	/// <param name="unlockIndex">獲るとアンロックされるインデックス　シーズンなら方位磁針など</param>
	public void Set(bool bStamped, GiftKind giftkind, int itemKind, int itemId, int itemNum, int partnerIndex, int unlockIndex, int starNum)
	{
		this.bStamped = bStamped;
		this.giftkind = giftkind;
		this.itemKind = itemKind;
		this.itemId = itemId;
		this.itemNum = itemNum;
		this.partnerIndex = partnerIndex;
		this.unlockIndex = unlockIndex;
		this.starNum = starNum;
	}
}
