/// <summary>
/// Pairs a key number with a GiftItem, plus a list ID and a validity flag; SetRewardDataFromServer
/// overwrites all four together.
/// </summary>
public class RewardData
{
    public RewardData()
    {
        this.ID = -1;
        this.KeyNum = 0;
        this.Gift = new GiftItem();
        this.Valid = true;
    }
    /// <summary>
    /// Leaves ID and Valid at their type defaults, 0 and false, unlike the parameterless
    /// constructor's -1 and true.
    /// </summary>
    public RewardData(int key, GiftItem gift)
    {
        this.KeyNum = key;
        this.Gift = gift;
    }

    public int ID { get; set; }     //報酬リストでのID
    public int KeyNum { get; set; } // キー
    public GiftItem Gift { get; set; }  // ギフトの中身（アイテム）
    public bool Valid { get; set; }

    public void SetRewardDataFromServer(int id, int key_num, GiftItem gift, bool valid)
    {
        this.ID = id;
        this.KeyNum = key_num;
        this.Gift = gift;
        this.Valid = valid;
    }
}
