/*
 * Keeps a per-ID state for message cards in one dictionary and writes it to or reads it from a
 * binary stream. ReadMessage moves an ID to Readed only from a missing or None entry, RecivedGift
 * forces GiftReceived, and the query methods read the same dictionary.
 */
using System.Collections.Generic;

public class MessageCardSaveData
{
    /// <summary>
    /// メッセージカードの状態
    /// 読んだらReaded
    /// 報酬を受け取ったらGiftReceived
    /// </summary>
    public enum State{
        None = 0,
        Readed, // メッセージを未回収
        GiftReceived,//メッセージを回収
    }
    public Dictionary<int,State> mData;

    public MessageCardSaveData()
    {
        mData = new Dictionary<int, State>();
    }
    /// <summary>
    /// An ID that is already Readed or GiftReceived is left as it is, so reading a message again
    /// never turns a collected gift back into Readed.
    /// </summary>
    public void ReadMessage(int id)
    {
        if (mData.ContainsKey(id))
        {
            if (mData[id] != State.None)
            {
                return;
            }
        }
        mData[id] = State.Readed;
    }

    public void RecivedGift(int id)
    {
        mData[id] = State.GiftReceived;
    }

    public State GetState(int id)
    {
        if (!mData.ContainsKey(id)) {
            return State.None;
        }
        return mData[id];
    }

    /// <summary>
    /// Any ID present in the map with a state other than GiftReceived counts as claimable,
    /// including a stored None; an absent ID does not.
    /// </summary>
    public bool CanGetReward(int id)
    {
        if (!mData.ContainsKey(id))
        {
            return false;
        }
        return (mData[id]!= State.GiftReceived);
    }
    /// <summary>
    /// 読んでいるメッセージのidを配列で返す
    /// 未回収報酬表示の場合、報酬IDにキャストして使用すること
    /// </summary>
    public List<int> GetReadedListSorted()
    {
        // Entries stored as None are skipped; for example {5:Readed, 2:GiftReceived, 9:None}
        // yields [2, 5].
        List<int> list = new List<int>();
        foreach (KeyValuePair<int, State> item in mData)
        {
            if(item.Value == State.None) { 
                continue;
            }
            list.Add(item.Key);
        }
        list.Sort();
        return list;
    }

    public bool IsEmpty()
    {
        return (mData == null || mData.Count == 0);
    }

    public void Serialize(JALTAROBinaryWriter data)
    {
        // The layout is a version short, an entry-count short, then an int ID and a byte state for
        // each entry, which is the order Deserialize reads.
        data.WriteShort(1560);

        short count = 0;
        if (mData != null) {
            count = (short)mData.Count;
        }
        data.WriteShort(count);
        if (mData != null) {
            foreach (var item in mData)
            {
                data.WriteInt(item.Key);
                data.WriteByte((byte)item.Value);
            }
        }
    }

    public static MessageCardSaveData Deserialize(JALTAROBinaryReader data, int reqVersion)
    {
        var obj = new MessageCardSaveData();
        // The version short is read only to keep the stream aligned; neither it nor reqVersion
        // changes how entries are read.
        data.ReadShort(); // Version
        obj.mData = new Dictionary<int, State>();

        int dataCount = data.ReadShort();
        for (int i = 0; i < dataCount; i++) {
            int id = data.ReadInt();
            byte state = data.ReadByte();
            // A later duplicate ID overwrites an earlier one, and the byte is cast to State
            // without a range check.
            obj.mData[id] = (State)state;
        }
        return obj;
    }

}
