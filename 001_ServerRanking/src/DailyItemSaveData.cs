using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// デイリー報酬の情報
/// 永続化で更新データを保存する作り
///
/// 管理は日付:種類:内容ごとに種類数分の DailyItem を持つことにより可能、としている
/// </summary>
public class DailyItemSaveData
{
	// 多くても持てて数日前から分まで
	// ゲーム起動後の初回時に取得可能かサーバーに通信を行う想定なので
	// さすがに数日前からの分をずっと持ち続けることはないという前提
	private static readonly int ENTRY_MAX = 8;

	/// <summary>
	/// Entries are kept in insertion order, and that order is what decides which entry is dropped
	/// when the list goes over ENTRY_MAX.
	/// </summary>
	public List<DailyItem> mDatas;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public DailyItemSaveData()
	{
		mDatas = new List<DailyItem>(ENTRY_MAX);
	}

	/// <summary>
	/// データの保存
	/// </summary>
	public void Serialize(JALTAROBinaryWriter data)
	{
		// The count comes first so Deserialize knows how many records follow. Each record is a
		// DateTime and three shorts, and the read order must stay exactly the same.
		data.WriteInt(mDatas.Count);
		foreach(var d in mDatas)
		{
			data.WriteDateTime(d.mPeriod);
			// Kind, item and remaining count are narrowed to short, so values outside the short
			// range are not kept as they were.
			data.WriteShort((short)d.mKind);
			data.WriteShort((short)d.mItem);
			data.WriteShort((short)d.mRemainNum);
		}
	}

	/// <summary>
	/// データの復帰
	/// </summary>
	public static DailyItemSaveData Deserialize(JALTAROBinaryReader data, int reqVersion)
	{
		DailyItemSaveData ret = new DailyItemSaveData();
		// This replaces the list the constructor already built, so the loaded entries start from
		// empty.
		ret.mDatas = new List<DailyItem>(ENTRY_MAX);

		// When the stored count is zero or negative the loop does not run, and the result has no
		// entries.
		int num = data.ReadInt();
		for(int i = 0; i < num; ++i)
		{
			DateTime period = data.ReadDateTime();
			short kind = data.ReadShort();
			short item = data.ReadShort();
			short remainNum = data.ReadShort();

			ret.mDatas.Add(new DailyItem(period, (DailyItem.KIND)kind, item, remainNum));
		}

		return ret;
	}

	/// <summary>
	/// 期限付きブースター1つを追加
	/// </summary>
	/// <param name="kind"></param>
	/// <param name="num"></param>
	public void AddBooster(Def.BOOSTER_KIND kind, int num)
	{
		// The period key is DateTime.Now, taken at the moment of the call. Two adds with different
		// timestamps therefore go into separate entries instead of adding to the same one.
		AddItem(ExpirationDate, DailyItem.KIND.BOOSTER, (int)kind, num);
	}

	/// <summary>
	/// ブースター使用消費
	/// </summary>
	/// <param name="kind"></param>
	/// <param name="num"></param>
	public void SubBooster(DateTime targetDate, Def.BOOSTER_KIND kind, int num)
	{
		SubItem(targetDate, DailyItem.KIND.BOOSTER, (int)kind, num);
	}

	/// <summary>
	/// 期限付き強さテスト1つを追加
	/// </summary>
	/// <param name="num"></param>
	public void AddContinue(int num)
	{
		AddItem(ExpirationDate, DailyItem.KIND.CONTINUE, 0, num);
	}

	/// <summary>
	/// 強さテスト使用消費
	/// </summary>
	/// <param name="num"></param>
	public void SubContinue(DateTime targetDate, int num)
	{
		SubItem(targetDate, DailyItem.KIND.CONTINUE, 0, num);
	}

	/// <summary>
	/// 加算
	/// </summary>
	/// <param name="getTime"></param>
	/// <param name="kind"></param>
	/// <param name="item"></param>
	/// <param name="addNum"></param>
	private void AddItem(DateTime getTime, DailyItem.KIND kind, int item, int addNum)
	{
		DailyItem fetched = GetOrCreateData(getTime, kind, item);
		fetched.AddRemain(addNum);
	}	

	/// <summary>
	/// 減算
	/// </summary>
	/// <param name="date"></param>
	/// <param name="kind"></param>
	/// <param name="item"></param>
	/// <param name="subNum"></param>
	private void SubItem(DateTime date, DailyItem.KIND kind, int item, int subNum)
	{
		// The lookup needs an exact match on period, kind and item. If nothing matches, nothing is
		// subtracted and no error is raised.
		DailyItem fetched = GetData(date, kind, item);
		if (fetched == null)
		{
			return;
		}
		fetched.SubRemain(subNum);
	}

	/// <summary>
	/// 今日時点で使用可能なブースターの個数
	/// </summary>
	public Dictionary<Def.BOOSTER_KIND, int> GetBooster(out DateTime expirationDate)
	{
		expirationDate = ExpirationDate;
		return GetBoosterEx(expirationDate);
	}

	private Dictionary<Def.BOOSTER_KIND, int> GetBoosterEx(DateTime targetDate)
	{
		Dictionary<Def.BOOSTER_KIND, int> ret = new Dictionary<Def.BOOSTER_KIND, int>();
		List<DailyItem> availables = mDatas.Where(t => t.IsAvailableBooster(targetDate)).ToList();
		foreach(var a in availables)
		{
			// When several entries of the same booster kind are available, the last one in list
			// order replaces the earlier ones; their counts are not added together.
			ret[a.GetBoosterKind()] = a.GetRemain();
		}

		return ret;
	}

	/// <summary>
	/// 今日時点で使用可能な「つよさを知る」指標の個数
	/// </summary>
	public int GetContinueNum(out DateTime expirationDate)
	{
		expirationDate = ExpirationDate;
		return GetContinueNumEx(expirationDate);
	}

	private int GetContinueNumEx(DateTime targetDate)
	{
		int ret = 0;
		List<DailyItem> availables = mDatas.Where(t => t.IsAvailableContinue(targetDate)).ToList();
		foreach(var a in availables)
		{
			// Unlike the booster lookup, continues from all available entries are summed.
			ret += a.GetRemain();
		}

		return ret;
	}

	/// <summary>
	/// 期限の計算
	/// </summary>
	private DateTime ExpirationDate
	{
		get
		{
			return DateTime.Now;
		}
	}

	/// <summary>
	/// 検索
	/// </summary>
	/// <param name="period"></param>
	/// <param name="item"></param>
	/// <returns></returns>
	private DailyItem GetData(DateTime period, DailyItem.KIND kind, int item)
	{
		return mDatas.FirstOrDefault(d => d.Equals(period, kind, item));
	}

	/// <summary>
	/// 取得、見つからなければ新規に追加
	/// </summary>
	/// <param name="period"></param>
	/// <param name="item"></param>
	/// <returns></returns>
	private DailyItem GetOrCreateData(DateTime period, DailyItem.KIND kind, int item)
	{
		DailyItem d = GetData(period, kind, item);
		if (d != null)
		{
			return d;
		}
		
		// 無ければ新規に追加
		d = new DailyItem(period, kind, item, 0);

		mDatas.Add(d);

		// 上限を超えた場合にもっとも前のデータから消す
		if (mDatas.Count > ENTRY_MAX)
		{
			// Only one entry is removed, the oldest one. Since at most one entry is added per
			// call, the count goes back to ENTRY_MAX. For example, adding a ninth entry removes
			// index 0 and leaves 8.
			mDatas.RemoveAt(0);
		}

		return d;
	}
}
