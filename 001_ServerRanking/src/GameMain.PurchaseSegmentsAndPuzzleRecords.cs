/*
 * Tallies the player's in-app purchase log into spend totals and segment codes, picks which sale
 * offer to show, and lists the rule entries that apply to the current stage's win condition and
 * gimmicks. Both purchase scanners read PurchaseManager.LogData and price each entry with
 * PurchaseManager.GetPrice; the PCO helpers turn the summed value into tiers by walking the
 * segmentLimit and arppuSegmentLimit lists. UpdatePurchaseSegment and UpdateMonthlyPurchaseSegment
 * write the results onto mPlayer. The rule-data helpers read mCurrentStage, so they need a loaded
 * stage. The file also keeps puzzle record counters, rally offer checks, the download error slot
 * and SNS login checks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ICSharpCode;

public partial class GameMain : SingletonMonoBehaviour<GameMain>, NetworkInterface
{
	//課金額を獲得する
	public long CheckPurchaseLog(int lastDays, out long iapVol, out long iapCount, out long allIapVol, out long allIapCount, out long monthlyIapVol)
	{
		// Every out value starts at zero, so a missing log or an empty Logs collection yields all
		// zeros and a return of 0.
		iapVol = 0;
		iapCount = 0;
		allIapVol = 0;
		allIapCount = 0;
		monthlyIapVol = 0;

		// The window start is cut back to local midnight, so with lastDays 7 at 15:00 on the 10th
		// it begins at 00:00 on the 3rd and takes in part-days.
		DateTime dateBack = DateTime.Now.AddDays(-lastDays);
		DateTime days = new DateTime(dateBack.Year, dateBack.Month, dateBack.Day);

		//今月初と今月末を求める
		DateTime RightNow = DateTime.Now;
		DateTime FirstRightNow = new DateTime(RightNow.Year, RightNow.Month, 1);
		// The month ends at 23:59:59 of its last day, worked out with DaysInMonth, so February and
		// 31-day months both close correctly.
		DateTime LastRightNow = new DateTime(RightNow.Year, RightNow.Month, DateTime.DaysInMonth(RightNow.Year, RightNow.Month), 23, 59, 59);

		PurchaseLog log = PurchaseManager.LogData;
		if (log != null && log.Logs != null)
		{
			JALTAROLog.D(string.Format("purchaseLog Count[%d]", log.Logs.Count));
			PurchaseManager pm = PurchaseManager.instance;
			foreach (var p in log.Logs)
			{
				JALTAROLog.D("purchaseLog:" + p.ToString());
				// Entries in any other state add to none of the five totals.
				if (p.Value.purchaseState == (int)PurchaseLog.PLog.State.PURCHASED
					|| p.Value.purchaseState == (int)PurchaseLog.PLog.State.COMPLETED)
				{
					DateTime lticks = DateTimeUtil.JavaTimeStampToDateTime(p.Value.purchaseTime);
					if (lticks >= days)
					{
						iapVol += pm.GetPrice(p.Value.itemID);
						iapCount++;
					}

					//今月分の課金額を加算
					if (lticks >= FirstRightNow && lticks <= LastRightNow)
					{
						monthlyIapVol += pm.GetPrice(p.Value.itemID);
					}

					// The all-time totals count each accepted entry, whatever its date, so
					// allIapVol is never below iapVol or monthlyIapVol.
					allIapVol += pm.GetPrice(p.Value.itemID);
					allIapCount++;
					
				}
			}
		}
		// The returned value is the same number already placed in the iapVol out parameter.
		return iapVol;
	}

	//課金状況を取得する
	public static bool AcquireConsumerStatus(out int days, out int segment, out long iapVol, out long iapCount, out long allIapVol, out long allIapCount, out long monthlyIapVol)
	{
		bool isActive = true;
		PurchasePartitionInfo partition = null;
		if (GameMain.EventInfo != null && GameMain.EventInfo.PartitionInfo != null)
		{
			partition = GameMain.EventInfo.PartitionInfo;
		}
		// With no partition info from the event, a default PurchasePartitionInfo supplies the day
		// count and threshold, and the method reports false to mark the status as inactive.
		if(partition == null)
		{
			partition = new PurchasePartitionInfo();
			isActive = false;
		}

		days = partition.PartitionDays;
		iapVol = GameMain.Instance.CheckPurchaseLog(days,out iapVol, out iapCount, out allIapVol, out allIapCount, out monthlyIapVol);

		JALTAROLog.D(string.Format("lastParchasedPrice:{0}", iapVol));
		// Segment 0 means no spend inside the window, 2 means spend at or above the threshold, 1
		// means anything in between; with Partition 3000, a spend of 3000 gives 2 and 2999 gives
		// 1.
		if (iapVol > 0 && partition != null)
		{
			if(iapVol >= partition.Partition)
				segment = 2;
			else
				segment = 1;
		}
		else
			segment = 0;

		return isActive;
	}
	
	// 離脱防止の購買額を初期化
	public void InitCramPcoSegment()
	{
		// The four cram fields are reset together to their zero tiers, so a later recompute starts
		// from a clean state.
		mPcoIapPurchaseForCram = 0;
		mPcoIapSegmentForCram = (int)PCOSegment.TIER_0;
		mPcoArppuForCram = 0;
		mPcoArppuSegmentForCram = (int)PCOArppuSegment.ARPPU_0;
		
	}


	// 離脱防止セグメント情報取得
	static public int GetSegmentLimit(int seg) {
		// seg indexes segmentLimit directly; an index past the list end throws.
		return segmentLimit[seg];
	}
	static public GameMain.PCOSegment GetPCOSegment(DateTime startDay, int days, out long iapVol)
	{

		// Passing the highest limit as the cutoff lets the scan stop as soon as spend is past it,
		// since any larger total lands in the same top tier.
		iapVol = GameMain.Instance.PCOCheckPurchaseLog(startDay,days,segmentLimit[segmentLimit.Count-1],true);

		GameMain.PCOSegment result = CheckPCOSgement(iapVol);

		return result;
	}

	static public GameMain.PCOSegment CheckPCOSgement(long iapVol)
	{
		// The scan runs from the highest limit down and returns at the first limit strictly below
		// iapVol; with limits 1000, 5000 and 10000, a spend of 6000 returns tier 2, exactly 5000
		// returns tier 1, and 1000 or less returns TIER_0.
		for(int segCount = segmentLimit.Count-1; segCount >= 0 ; segCount--)
		{
			if(segmentLimit[segCount] < iapVol)
			{
				return (GameMain.PCOSegment)(segCount+1);
			}
		}
		return GameMain.PCOSegment.TIER_0;
	}

	// 離脱防止ARPPUセグメント情報取得
	static public int GetARPPUSegmentLimit(int seg) {
		return arppuSegmentLimit[seg];
	}
	static public GameMain.PCOArppuSegment GetPCOArppuSegment(DateTime startDay, int days,out long arppu)
	{
		int iapCount = 0;

		// A cutoff of 0 turns off the early stop, so both the sum and the count cover the whole
		// window and ARPPU is exact.
		long iapVol = GameMain.Instance.PCOCheckPurchaseLog(startDay, days, 0, true, out iapCount);
		arppu = 0;
		if (iapCount > 0) {
			// Integer division truncates, so 1000 over 3 purchases gives 333.
			arppu = iapVol / iapCount;
		}

		GameMain.PCOArppuSegment result = CheckPCOArppuSgement(iapVol,iapCount);
		return result;
	}

	static public GameMain.PCOArppuSegment CheckPCOArppuSgement(long iapVal, int iapCount)
	{
		// With zero purchases there is nothing to divide, so the lowest tier is returned before
		// any division.
		if (iapCount == 0) {
			return GameMain.PCOArppuSegment.ARPPU_0;
		}

		long arppu = iapVal / iapCount;
		// The tiers follow the same rule as CheckPCOSgement, but compare average spend per
		// purchase rather than the total.
		for (int segCount = arppuSegmentLimit.Count-1; segCount >= 0 ; segCount--)
		{
			if(arppuSegmentLimit[segCount] < arppu)
			{
				return (GameMain.PCOArppuSegment)(segCount+1);
			}
		}
		return GameMain.PCOArppuSegment.ARPPU_0;
	}
	
	
	//PCO用課金額を獲得する
	public long PCOCheckPurchaseLog(DateTime startDay, int lastDays,int HeavyweightLine, bool checkPurchasedState = true)
	{
		int tmpIapCount = 0;

		// This overload throws away the purchase count and keeps only the summed spend.
		return PCOCheckPurchaseLog(startDay,lastDays,HeavyweightLine,checkPurchasedState,out tmpIapCount);
	}
	
	//PCO用課金額を獲得する
	public long PCOCheckPurchaseLog(DateTime startDay, int lastDays, int HeavyweightLine, bool checkPurchasedState, out int iapCount)
	{
		iapCount = 0;

		long iapVol = 0;
		DateTime dateBack = startDay;
		// The window is measured back from startDay itself, without rounding to midnight, and
		// includes both ends.
		DateTime days = dateBack.AddDays(-lastDays);
		
		PurchaseLog log = PurchaseManager.LogData;
		if (log != null && log.Logs != null)
		{
			JALTAROLog.D(string.Format("purchaseLog Count[%d]", log.Logs.Count));
			PurchaseManager pm = PurchaseManager.instance;
			foreach (var p in log.Logs)
			{
				JALTAROLog.D("purchaseLog:" + p.ToString());
				// When checkPurchasedState is false, only COMPLETED entries count; PURCHASED
				// entries are skipped.
				if((checkPurchasedState && p.Value.purchaseState == (int)PurchaseLog.PLog.State.PURCHASED)
				   || p.Value.purchaseState == (int)PurchaseLog.PLog.State.COMPLETED)
				{
					// The timestamp is moved to local time before it is compared with startDay.
					DateTime lticks = DateTimeUtil.JavaTimeStampToDateTime(p.Value.purchaseTime).ToLocalTime();
					if (lticks >= days && lticks <= dateBack)
					{
						iapVol += pm.GetPrice(p.Value.itemID);
						iapCount++;
					}
					// Once the running sum goes past a positive HeavyweightLine, the loop stops,
					// so the total and count are then only partial. The check runs only for
					// entries whose state was accepted.
					if(HeavyweightLine >0 && HeavyweightLine < iapVol)
						break;
				}
			}
		}
		return iapVol;

	}
	
	/// <summary>
	/// Upper bounds are inclusive: 360 gives 1, 361 gives 2, 1080 gives 2, 1081 gives 3, and
	/// anything over 50000 gives 8.
	/// </summary>
	private static int CalcPurchaseSegment(int iapVol)
	{
		int seg = (int)PCOSegment.TIER_0;
		if (iapVol == 0)
		{
			seg = 0;
		}
		else if (iapVol <= 360)
		{
			seg = 1;
		}
		else if (iapVol <= 1080)
		{
			seg = 2;
		}
		else if (iapVol <= 3000)
		{
			seg = 3;
		}
		else if (iapVol <= 5000)
		{
			seg = 4;
		}
		else if (iapVol <= 10000)
		{
			seg = 5;
		}
		else if (iapVol <= 20000)
		{
			seg = 6;
		}
		else if (iapVol <= 50000)
		{
			seg = 7;
		}
		else
			seg = 8;

		return seg;
	}

	public static void UpdatePurchaseSegment(int iapVol, int iapCount, int allIapVol )
	{

		// The composite code puts the total-spend tier in the hundreds and the ARPPU tier in the
		// units; spend 2000 across 4 purchases gives tier 3, so the code is 90300 plus the ARPPU
		// tier for an average of 500.
		GameMain.Instance.mPlayer.mPurchaseSegment = 90000 // ver2
			+ CalcPurchaseSegment(iapVol) * 100
			+ (int)CheckPCOArppuSgement(iapVol, iapCount);
		GameMain.Instance.mPlayer.mPurchaseAmount = iapVol;
		GameMain.Instance.mPlayer.mPurchaseCount = iapCount;
		if (iapCount > 0)
		{
			// The stored ARPPU is also an integer quotient, and it is 0 when there were no
			// purchases.
			GameMain.Instance.mPlayer.mPurchaseArppu = iapVol / iapCount;
		}
		else
		{
			GameMain.Instance.mPlayer.mPurchaseArppu = 0;
		}
		GameMain.Instance.mPlayer.mTotalPurchaseAmount = allIapVol;
	}


	// 最近30日分の月間課金情報を更新する
	public static void UpdateMonthlyPurchaseSegment(int iapVol)
	{
		
		// The monthly segment uses the same bands as the total-spend part of the composite code,
		// without the 90000 base.
		GameMain.Instance.mPlayer.mMonthlyPurchaseSegment = CalcPurchaseSegment(iapVol);
		GameMain.Instance.mPlayer.mMonthlyPurchaseAmount = iapVol;
	}
	
	//表示するPCO商品チェック
	//離脱防止PCO
	//リミテッドPCO
	//離脱防止チェイスPCO
	//ホームで使用されるだけで、ストア内は直接GetLimitedPcoを呼び出しています
	public PCOSaleEntry GetPcoSaleItem(ref PItem pi, ref PCODSaleOption pcoInfo, bool usePcoChase=false)
	{
		// Offers are tried in a fixed order: the limited PCO first, then the regular PCO, then the
		// level-segment PCO. The first non-null one wins.
		PCOSaleEntry pcoentry = GetLimitedPco();

		if( pcoentry == null )
		{
			pcoentry = GetPco(usePcoChase);
		}

		if( pcoentry == null )
		{
			// Only this fallback path replaces pcoInfo; when an earlier source matches, the
			// caller's pcoInfo comes back unchanged.
			pcoentry = GetLevelSegmentPco();
			if(pcoentry != null)
			{
				//60分ハートが減らないようにする
				pcoInfo = new PCODSaleOption();
				pcoInfo.disableTime = true;
				pcoInfo.repraceTimeStr = "60分ハートが減らないよ";
				PurchaceItemInfo pii = PurchaceItemInfo.GetPurchaceItemInfo(pcoentry.Kind);
				if(pii != null)
				{
					pcoInfo.increasetype = pii.increaseType;
					pcoInfo.increase = pii.increaseGem;
				}
			}
		}

		if( pcoentry == null )
		{
			return null;
		}

		//PcoIdからPIｔｅｍ取得
		for (int i = 0; i < PurchaseManager.instance.mPItems.Count; i++)
		{
			// The offer is returned only when its Kind matches a purchasable item; with no match
			// the result is null and pi is left unchanged.
			if (PurchaseManager.instance.mPItems[i].ItemID == pcoentry.Kind)
			{
				pi = PurchaseManager.instance.mPItems[i];
				return pcoentry;
			}
		}
		return null;
	}
	
	//特殊ストアが利用可能かどうか判定し、表示データをpcoentryに格納
	public bool IsSpecialStorePCOSale(out PCOSaleEntry pcoentry, bool usePcoCache)
	{
		pcoentry = null;
		// The special store needs the event unlock and the sale-shop tutorial, and it is hidden
		// whenever a limited PCO is active.
		if (!IsUnlockEventAndSallShopTutorial())
		{
			return false;
		}
		
		PCOSaleEntry pLimitCachepco = GetLimitedPco();
		if (pLimitCachepco != null)
		{
			return false;
		}
		
		pcoentry = GetPco(usePcoCache);
		
		return pcoentry != null;
	}

	//配布予定　購入済はPlayer内でチェック
	public List<PItem> GetSDItem(bool hasGGCP)
	{
		List<PItem> sdList = new List<PItem>();
		for (int i = 0; i < PurchaseManager.instance.mPItems.Count; i++)
		{
			// The list is capped at the first six purchasable items, at indexes 0 to 5.
			if (i > 5)
			{
				break;
			}
			// With hasGGCP set, the first slot holds the SD25 item in place of item 0.
			if ( hasGGCP && i == 0)
			{
				sdList.Add(PurchaseManager.instance.GetPItem(PurchaceItemInfo.IAPKind.SD25));
				continue;
			}
			sdList.Add(PurchaseManager.instance.mPItems[i]);
		}
		
		return sdList;
	}

	public List<RuleData> GetPuzzleRuleData()
	{
		List<RuleData> ret = new List<RuleData>();
		List<RuleData> tmpData = null;

		//wincondition
		tmpData = null;
		// Win-condition entries are added first, then gimmick entries, so the result keeps that
		// order.
		if (mRuleDatas.TryGetValue(Def.RULE_TYPE.WIN_CONDITION, out tmpData))
		{
			if (tmpData != null && tmpData.Count > 0)
			{
				List<string> stageWinCondition = tmpData.Select(t => t.SubKind).ToList();
				string useCondition = GetStageWinConditionName(stageWinCondition);
				// For the special-eaten condition, icon numbers pick the entries: 4 is added for
				// single specials and 5 for combined specials, so a stage with both kinds gets
				// both entries.
				if (useCondition.CompareTo(System.Enum.GetName(typeof(Def.STAGE_WIN_CONDITION), Def.STAGE_WIN_CONDITION.SPECIAL_EATEN)) == 0)
				{
					if (IsStageWinConditionSpecialEaten())
					{
						RuleData single = tmpData.FirstOrDefault(t => t.SubKind == useCondition && t.IconNo == 4); //4番はSpecialキャンディー2個消し
						if (single != null)
						{
							ret.Add(single);
						}
					}
					if (IsStageWinConditionSpecialEatenMulti())
					{
						RuleData multi = tmpData.FirstOrDefault(t => t.SubKind == useCondition && t.IconNo == 5); //5番はSpecialキャンディーマルチ
						if (multi != null)
						{
							ret.Add(multi);
						}
					}
				}
				else
				{
					// Any other condition adds every entry whose SubKind equals the resolved
					// condition name.
					List<RuleData> result = tmpData.Where(t => useCondition.CompareTo(t.SubKind) == 0).ToList();
					if (result.Count > 0)
					{
						ret.AddRange(result);
					}
				}
			}
		}

		//gimmick
		tmpData = null;
		if (mRuleDatas.TryGetValue(Def.RULE_TYPE.GIMMICK, out tmpData))
		{
			if (tmpData != null && tmpData.Count > 0)
			{
				List<string> stageGimmick = tmpData.Select(t => t.SubKind).ToList();
				List<string> useGimmick = GetStageUseGimmickName(stageGimmick);
				// A gimmick entry is kept when its SubKind was found on the board or through a
				// stage limit.
				List<RuleData> result = tmpData.Where(t => (useGimmick.Contains(t.SubKind))).ToList();
				if (result.Count > 0)
				{
					ret.AddRange(result);
				}
			}
		}
		
		return ret;
	}

	public List<string> GetStageUseGimmickName(List<string> checkGimmickList)
	{
		List<string> retName = new List<string>();
		// With no stage loaded, an empty list is returned and no cell is scanned.
		if (mCurrentStage == null)
		{
			return retName;
		}

		// The set removes duplicates, so a gimmick that sits on many cells is reported once.
		HashSet<string> checkList = new HashSet<string>();
		for (int y = 0; y < mCurrentStage.Height; y++)
		{
			for (int x = 0; x < mCurrentStage.Width; x++)
			{
				//TILE
				ITile tile = mCurrentStage.GetTile(x, y);
				if (tile != null)
				{
					// The tile kind is tried first; the tile form is checked only when the kind's
					// name is not in the candidate list.
					string checkName = System.Enum.GetName(typeof(Def.TILE_KIND), tile.Kind);
					switch (tile.Kind)
					{
					case Def.TILE_KIND.PEARL_OYSTER2:	// 色違いの貝殻のみルール区分でチェック
						checkName = System.Enum.GetName(typeof(Def.TILE_KIND), Def.TILE_KIND.PEARL_OYSTER1);
						break;
					}
					if (checkGimmickList.Contains(checkName))
					{
						checkList.Add(checkName);
					}
					else
					{
						// Random variants of forms are folded into their base form names so they
						// match the base rule entry.
						checkName = System.Enum.GetName(typeof(Def.TILE_FORM), tile.Form);
						switch (tile.Form)
						{
						case Def.TILE_FORM.RANDOMADDMOVE:	checkName = System.Enum.GetName(typeof(Def.TILE_FORM), Def.TILE_FORM.ADDMOVE);		break;
						case Def.TILE_FORM.RANDOMTIMER:		checkName = System.Enum.GetName(typeof(Def.TILE_FORM), Def.TILE_FORM.TIMER);		break;
						case Def.TILE_FORM.RANDOMSECRET:	checkName = System.Enum.GetName(typeof(Def.TILE_FORM), Def.TILE_FORM.SECRET);		break;
						case Def.TILE_FORM.RANDOMCOTTONCANDY:checkName = System.Enum.GetName(typeof(Def.TILE_FORM), Def.TILE_FORM.COTTONCANDY);	break;
						}
						if (checkGimmickList.Contains(checkName))
						{
							checkList.Add(checkName);
						}
					}
				}

				//ISquare
				for (IAttributeTile attr = mCurrentStage.GetAttributeTile(x, y);
				     attr != null;
				     attr = attr.Next)
				{
					// Each cell's attribute tiles form a chain through Next, and every link is
					// checked.
					string checkName = System.Enum.GetName(typeof(Def.TILE_KIND), attr.Kind);
					switch (attr.Kind)
					{
					// Every warp entrance, all cookie variants and both ribbons map to a single
					// base name each.
					case Def.TILE_KIND.WARP_IN0:	case Def.TILE_KIND.WARP_IN1:
					case Def.TILE_KIND.WARP_IN2:	case Def.TILE_KIND.WARP_IN3:
					case Def.TILE_KIND.WARP_IN4:	case Def.TILE_KIND.WARP_IN5:
					case Def.TILE_KIND.WARP_IN6:	case Def.TILE_KIND.WARP_IN7:
					case Def.TILE_KIND.WARP_IN8:	case Def.TILE_KIND.WARP_IN9:
					case Def.TILE_KIND.WARP_IN10:	case Def.TILE_KIND.WARP_IN11:
					case Def.TILE_KIND.WARP_IN12:	case Def.TILE_KIND.WARP_IN13:
					case Def.TILE_KIND.WARP_IN14:	case Def.TILE_KIND.WARP_IN15:
					case Def.TILE_KIND.WARP_IN16:	case Def.TILE_KIND.WARP_IN17:
					case Def.TILE_KIND.WARP_IN18:	case Def.TILE_KIND.WARP_IN19:
						checkName = System.Enum.GetName(typeof(Def.TILE_KIND), Def.TILE_KIND.WARP_IN0);	// ルール区分のワープは白で固定
						break;

					case Def.TILE_KIND.COOKIE:
					case Def.TILE_KIND.COOKIE2:
					case Def.TILE_KIND.BROKEN_COOKIE:
						checkName = System.Enum.GetName(typeof(Def.TILE_KIND), Def.TILE_KIND.COOKIE);	// ルール区分のクッキーは白で固定
						break;

					case Def.TILE_KIND.RIBBON:
					case Def.TILE_KIND.RIBBON2:
						checkName = System.Enum.GetName(typeof(Def.TILE_KIND), Def.TILE_KIND.RIBBON);	// ルール区分のリボンは白で固定
						break;
					}
					if (checkGimmickList.Contains(checkName))
					{
						checkList.Add(checkName);
					}
				}

				//TILE_INFO
				TileInfo tileInfo = mCurrentStage.GetTileInfo(x, y) as TileInfo;
				if (tileInfo != null)
				{
					// The four conveyor directions collapse into one name; other tile info types
					// leave the name empty, so nothing is added for them.
					string checkName = string.Empty;
					switch (tileInfo.TileAttribute)
					{
					case Def.TILE_INFO_TYPE.BELT_CONVEYOR_UP:
					case Def.TILE_INFO_TYPE.BELT_CONVEYOR_DOWN:
					case Def.TILE_INFO_TYPE.BELT_CONVEYOR_LEFT:
					case Def.TILE_INFO_TYPE.BELT_CONVEYOR_RIGHT:
						checkName = "BELTCONVEYOR";
						break;
					}
					if (!string.IsNullOrEmpty(checkName) && checkGimmickList.Contains(checkName))
					{
						checkList.Add(checkName);
					}
				}
			}
		}
		// Gimmicks that appear only through stage limits, rather than placed tiles, are added
		// after the board scan.
		LandingGimmick(ref checkList, checkGimmickList);
		
		if (checkList.Count > 0)
		{
			// The list follows the set's enumeration order, which does not follow board order.
			retName = checkList.ToList();
		}

		return retName;
	}

	//Maxの設定を見るもの
	private void LandingGimmick(ref HashSet<string> hashSet, List<string> checkGimmickList)
	{
		//F_COOKIE1
		if (mCurrentStage.FCookie1Limit > 0)
		{
			// Each stage limit or maximum above zero adds its gimmick name when that name is a
			// candidate. This method reads mCurrentStage without a null check, so it relies on its
			// caller having checked the stage.
			string gimmickName = System.Enum.GetName(typeof(Def.TILE_KIND), Def.TILE_KIND.FCOOKIE_1);
			if (checkGimmickList.Contains(gimmickName))
			{
				hashSet.Add(gimmickName);
			}
		}

		//POPCORN
		if (mCurrentStage.PopCornLimit > 0)
		{
			string gimmickName = System.Enum.GetName(typeof(Def.TILE_KIND), Def.TILE_KIND.POP_CORN_NORMAL);
			if (checkGimmickList.Contains(gimmickName))
			{
				hashSet.Add(gimmickName);
			}
		}
		
		//SMALL_POPCORN
		if (mCurrentStage.SmallPopCornLimit > 0)
		{
			string gimmickName = System.Enum.GetName(typeof(Def.TILE_KIND), Def.TILE_KIND.SMALL_POP_CORN_NORMAL);
			if (checkGimmickList.Contains(gimmickName))
			{
				hashSet.Add(gimmickName);
			}
		}
		
		//JEWEL
		if (mCurrentStage.JewelLimit > 0)
		{
			string gimmickName = System.Enum.GetName(typeof(Def.TILE_FORM), Def.TILE_FORM.JEWEL);
			if (checkGimmickList.Contains(gimmickName))
			{
				hashSet.Add(gimmickName);
			}
		}
		
		//TIMER
		if (mCurrentStage.TimerRemainMax > 0)
		{
			string gimmickName = System.Enum.GetName(typeof(Def.TILE_FORM), Def.TILE_FORM.TIMER);
			if (checkGimmickList.Contains(gimmickName))
			{
				hashSet.Add(gimmickName);
			}
		}

		//ADDMOVE
		if (mCurrentStage.AddMoveMax > 0)
		{
			string gimmickName = System.Enum.GetName(typeof(Def.TILE_FORM), Def.TILE_FORM.ADDMOVE);
			if (checkGimmickList.Contains(gimmickName))
			{
				hashSet.Add(gimmickName);
			}
		}
		
		//BONUSLIMIT1は加算マップのADDTIME
		if (mCurrentStage.BonusLimit1 > 0)
		{
			string gimmickName = System.Enum.GetName(typeof(Def.TILE_FORM), Def.TILE_FORM.ADDTIME);
			if (checkGimmickList.Contains(gimmickName))
			{
				hashSet.Add(gimmickName);
			}
		}
		
		//SECRET
		if (mCurrentStage.SecretCandyLimit > 0)
		{
			string gimmickName = System.Enum.GetName(typeof(Def.TILE_FORM), Def.TILE_FORM.SECRET);
			if (checkGimmickList.Contains(gimmickName))
			{
				hashSet.Add(gimmickName);
			}
		}

		//COLORSUGAR
		if (mCurrentStage.ColorSugarLimit > 0)
		{
			string gimmickName = System.Enum.GetName(typeof(Def.TILE_FORM), Def.TILE_FORM.COLORSUGAR);
			if (checkGimmickList.Contains(gimmickName))
			{
				hashSet.Add(gimmickName);
			}
		}

		//MARSHMALLOW
		if (mCurrentStage.MarshmallowLimit > 0)
		{
			string gimmickName = System.Enum.GetName(typeof(Def.TILE_KIND), Def.TILE_KIND.MARSHMALLOW);
			if (checkGimmickList.Contains(gimmickName))
			{
				hashSet.Add(gimmickName);
			}
		}

		//SILK_HAT 
		if (mCurrentStage.SilkHatLimit > 0)
		{
			string gimmickName = System.Enum.GetName(typeof(Def.TILE_KIND), Def.TILE_KIND.SILK_HAT);
			if (checkGimmickList.Contains(gimmickName))
			{
				hashSet.Add(gimmickName);
			}
		}

		//MARSHMALLOW2
		if (mCurrentStage.Marshmallow2Limit > 0)
		{
			string gimmickName = System.Enum.GetName(typeof(Def.TILE_KIND), Def.TILE_KIND.MARSHMALLOW2);
			if (checkGimmickList.Contains(gimmickName))
			{
				hashSet.Add(gimmickName);
			}
		}
		
		//ソーダ
		if (mCurrentStage.SodaLimit > 0)
		{
			string gimmickName = System.Enum.GetName(typeof(Def.TILE_KIND), Def.TILE_KIND.SODA_0);
			if (checkGimmickList.Contains(gimmickName))
			{
				hashSet.Add(gimmickName);
			}
		}
	}

	public string GetStageWinConditionName(List<string> checkWinconditionList)
	{
		if (mCurrentStage == null)
		{
			return string.Empty;
		}

		// The win condition name is returned only when some rule entry uses it.
		string cnd = System.Enum.GetName(typeof(Def.STAGE_WIN_CONDITION), Def.ToWin(mCurrentStage.StageType));
		if (checkWinconditionList.Contains(cnd))
		{
			return cnd;
		}
		else
		{
			 // Only stages with no win condition fall back to the lose condition name; otherwise
			 // an empty string is returned.
			 if (Def.ToWin(mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.NONE)
			{
				cnd = System.Enum.GetName(typeof(Def.STAGE_LOSE_CONDITION), Def.ToLose(mCurrentStage.StageType));
				if (checkWinconditionList.Contains(cnd))
				{
					return cnd;
				}
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Specialマッチで1-3-1以外があるか
	/// </summary>
	/// <returns></returns>
	private bool IsStageWinConditionSpecialEaten()
	{
		if (mCurrentStage == null)
		{
			return false;
		}

		if (Def.ToWin(mCurrentStage.StageType) != Def.STAGE_WIN_CONDITION.SPECIAL_EATEN)
		{
			return false;
		}

		// Any positive count of a single special type is enough.
		if (mCurrentStage.Wave > 0 || mCurrentStage.Bomb > 0 || mCurrentStage.Rainbow > 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Specialマッチで1-3-2
	/// </summary>
	/// <returns></returns>
	private bool IsStageWinConditionSpecialEatenMulti()
	{
		if (mCurrentStage == null)
		{
			return false;
		}
		
		if (Def.ToWin(mCurrentStage.StageType) != Def.STAGE_WIN_CONDITION.SPECIAL_EATEN)
		{
			return false;
		}
		
		// Any positive count of a paired special combination, whether same type or mixed, is
		// enough.
		if (mCurrentStage.WaveWave > 0 || mCurrentStage.BombBomb > 0 || mCurrentStage.RainbowRainbow > 0 ||
		    mCurrentStage.WaveBomb > 0 || mCurrentStage.BombRainbow > 0 || mCurrentStage.WaveRainbow > 0)
		{
			return true;
		}
		return false;
	}
#region PUZZLE_RECORD

	/// <summary>
	/// 状況
	/// </summary>
	/// <param name="_adder"></param>
	public void PuzzleRecord_Score_Add(int _adder)
	{
		// Each record update also raises mPuzzleRecordChanged, so the counters are marked as
		// changed.
		mPuzzleRecord_Score += _adder;
		mPuzzleRecordChanged = true;
	}
	
	/// <summary>
	/// ピースのタイプごと消したキャンディのサマリーカウント
	/// </summary>
	/// <param name="_tilekind"></param>
	public void PuzzleRecord_Pieces_Inc(int _tilekind) {
		int tmp = 0;
		// A missing key starts at 0 and is stored as 1 after the increment.
		if (mPuzzleRecord_Pieces.TryGetValue(_tilekind, out tmp) == false) {
			mPuzzleRecord_Pieces[_tilekind] = tmp;
		}
		tmp++;
		mPuzzleRecord_Pieces[_tilekind] = tmp;
		mPuzzleRecordChanged = true;
	}
	
	public int GetPuzzleRecord_PieceCount(Def.TILE_KIND _tilekind) {
		int ret = 0;
		// A kind that was never counted reads as 0.
		if (mPuzzleRecord_Pieces.TryGetValue((int)_tilekind, out ret) == false) {
			ret = 0;
		}
		return ret;
	}
	
	/// <summary>
	/// 消したキャンディの種類カウント
	/// </summary>
	/// <param name="_tileform"></param>
	public void PuzzleRecord_SpecialPieces_Inc(int _tileform) {
		int tmp = 0;
		if (mPuzzleRecord_SpecialPieces.TryGetValue(_tileform, out tmp) == false) {
			mPuzzleRecord_SpecialPieces[_tileform] = tmp;
		}
		tmp++;
		mPuzzleRecord_SpecialPieces[_tileform] = tmp;
		mPuzzleRecordChanged = true;
	}
	
	/// <summary>
	/// タスクで取得したアセットのプレイパズル数カウント
	/// </summary>
	/// <param name="_tilekind"></param>
	public void PuzzleRecord_CollectPieces_Inc(int _tilekind) {
		int tmp = 0;
		if (mPuzzleRecord_CollectPieces.TryGetValue(_tilekind, out tmp) == false) {
			mPuzzleRecord_CollectPieces[_tilekind] = tmp;
		}
		tmp++;
		mPuzzleRecord_CollectPieces[_tilekind] = tmp;
		mPuzzleRecordChanged = true;
	}
#endregion

#region Rally
	// ラリーチュートリアル中か判定
	public bool IsRallyTutorialInPuzzle(int stageNo)
	{
		// The in-puzzle key tutorial applies only in rally mode, only while its flag is unset, and
		// only on the notice stage of the first level of the first map.
		if(!mRallyEventMode)
		{
			return false;
		}
		if(mPlayer.Event2SaveData == null)
		{
			return false;
		}
		if(mPlayer.Event2SaveData.flagTable.IsEnable(Event2SaveData.FLAG_INDEX.Tut_InPuzzleGetKey))
		{
			return false;
		}

		// This reads the first map and its first level directly, so both must exist.
		return (stageNo == mEventInfo.mapInfo[0].LevelInfoList[0].NoticeStageNo);
	}

	// ミッションマンションチュートリアル中か判定
	public bool IsMansionTutorialInPuzzle(int stageNo)
	{
		if(!mMissionMansionEventMode)
		{
			return false;
		}
		if(mPlayer.Event6SaveData == null)
		{
			return false;
		}
		// The second argument is passed as true with this completion check; until the tutorial
		// counts as completed, the method returns true for any stage number.
		if(mPlayer.Event6SaveData.IsTutorialCompleted(Event6SaveData.TUTORIAL.TUTO_MISSION_IN_PUZZLE, true))	// プレイ画面内のチュートリアルは未完了なら実施
		{
			return false;
		}

		return true;
	} 
	
	// ラリー継続オファーが発生する場合はtrue
	public bool CheckSpecialContinueOffer()
	{
		if( ! mRallyEventMode )
		{
			return false;
		}
		if( ! SpecialContinueInfo.IsValid(mPlayer.Level) )
		{
			return false;
		}
		if( mPlayer.Event2SaveData == null )
		{
			return false;
		}
		SpecialContinueSaveData ro = mPlayer.Event2SaveData.SpecialContinueSaveData;
		if (ro == null)
		{
			return false;
		}

		// 初めて出現条件を満たした時の値があり、現在値がそれより小さい場合は、出現しない
		int tLimitCount = SpecialContinueInfo.GetLoseCount(mPlayer.Level);
		// A FirstContinueLoseCount of 0 means it was never recorded; with a limit of 5, a recorded
		// 3 blocks the offer, while an unrecorded value with LoseCount 5 or more allows it.
		if( ro.FirstContinueLoseCount != 0 && ro.FirstContinueLoseCount < tLimitCount)
		{
			return false;
		}
		// 出現条件に達してるか
		return ro.LoseCount >= tLimitCount;
	}

#endregion

#region SuperRainbow1to10
	// スーパーレインボーオファーが発生する場合はtrue
	public bool CheckSuperRainbowOffer()
	{
		if( ! mRallyEventMode )
		{
			return false;
		}
		if( IsUsePreBooster() )
		{
			return false;
		}
		if( ! SuperRainbowInfo.IsValid(mPlayer.Level) )
		{
			return false;
		}
		if( mPlayer.Event2SaveData == null )
		{
			return false;
		}
		SuperRainbowSaveData ro = mPlayer.Event2SaveData.SuperRainbowSaveData;
		if (ro == null)
		{
			return false;
		}

		// 出現条件に達してるか
		int tLimitCount = SuperRainbowInfo.GetLoseCount(mPlayer.Level);
		// Equality, not at-least, is used here: with a limit of 3 the offer appears at exactly 3
		// losses and not at 4.
		return ro.LoseCount == tLimitCount;
	}
#endregion
#region DL_ERROR

	public ResourceDLErrorInfo DLErrorInfo{ get; private set; }

	public void CreateDLError( ResourceDLErrorInfo.ERROR_CODE a_code, string a_message )
	{
		// This overload stores no data and an empty title, and replaces any error already held.
		DLErrorInfo = new ResourceDLErrorInfo( null, a_code, string.Empty, a_message );
	}

	public void CreateDLError( BIJDLData a_data, ResourceDLErrorInfo.ERROR_CODE a_code, string a_title, string a_message )
	{
		DLErrorInfo = new ResourceDLErrorInfo( a_data, a_code, a_title, a_message );
	}

	public void CreateDLError( BIJDLData a_data, ResourceDLErrorInfo.ERROR_CODE a_code, string a_title, System.Exception a_e )
	{
		DLErrorInfo = new ResourceDLErrorInfo( a_data, a_code, a_title, a_e );
	}

	public void ResetDLErrorInfo()
	{
		DLErrorInfo = null;
	}

	public void SetDLErrorName( string a_name )
	{
		// DLErrorInfo must have been created first; after ResetDLErrorInfo this call has no object
		// to set.
		DLErrorInfo.Name = a_name;
	}
#endregion


#region DLC


	public IEnumerator LoadImagesFromDLC( string a_bundleName, int a_version, Res.IMAGE[] a_indeces, string[] a_names, bool[] a_replace )
	{
		yield return 0;
	}

	public IEnumerator LoadAnimationsFromDLC( string a_bundleName, int a_version, Res.ANIMATION_INDEX[] a_indeces, string[] a_names, bool[] a_replace )
	{
		yield return 0;
	}

	public IEnumerator LoadCompanionAnimationsFromDLC( string a_bundleName, int a_version, string[] a_names, bool[] a_replace )
	{
		yield return 0;
	}

	public IEnumerator LoadCompanionDatasFromDLC( string a_bundleName, int a_version, string[] a_names )
	{
		yield return 0;
	}


	
	#endregion
#region SNS

	void InitSocialPlugin ()
	{

		// twitter
#pragma warning disable 0162 //警告非表示
		if( USE_TWITTER )
		{
		}
#pragma warning restore 0162 //警告表示
		
		// instagram
#pragma warning disable 0162 //警告非表示
		if (USE_INSTAGRAM) {
			
			InstagramPlugin.PluginIF.enableLogging (true, true);
			
			string key = Network.NetworkConstants.Instagram_KEY;
			string secret = Network.NetworkConstants.Instagram_SECRET;
			bool enableRecursion = false;
			JALTAROLog.I ("InstagramPlugin.setup = " + key);
			InstagramPlugin.PluginIF.setup (key, secret, enableRecursion);
		}
#pragma warning restore 0162 //警告表示
	}
	
	/// <summary>
	/// SNSに登録済みか。
	/// </summary>
	/// <returns><c>true</c> if sns logined; else <c>false</c>.</returns>
	public static bool IsSNSLogined(BIJSNS _sns)
	{
		if (_sns == null) {
			return false;
		}
		
		//いずれかのSNSのIDが登録されていない場合はSNSログインしていない 
		switch(_sns.Kind)
		{
		case SNS.Facebook:
			// A service counts only if it is switched on and its stored ID is non-empty; the
			// services marked unsupported, and any unknown kind, always report false.
			if (!USE_FACEBOOK || string.IsNullOrEmpty(GameMain.Instance.mOptions.Fbid))
			{
				return false;
			}
			break;
		case SNS.GooglePlus:
			//NOTE: GooglePlusは、非サポート
			return false;
		case SNS.GameCenter:
			if (string.IsNullOrEmpty(GameMain.Instance.mOptions.Gcid))
			{
				return false;
			}
			break;
		case SNS.Twitter:
			if (!USE_TWITTER || string.IsNullOrEmpty(GameMain.Instance.mOptions.Twid))
			{
				return false;
			}
			break;
		case SNS.GooglePlayGameServices:
			//NOTE: Play Games Serviceは、非サポート
			return false;
		default:
			return false;
		}
		
		//マスターでSNSがOFFにされている場合はログインしていないことにする
		if (!_sns.IsOpEnabled(2))
		{
			return false;
		}
		
		//各SDKのログイン状態を判定する
		bool ret = _sns.IsLogined();
		// This line is reached only after the ID check and after operation flag 2 is enabled; the
		// answer then comes from the service's own login state.
		return ret;   
	}
	
	
	/// <summary>
	/// SNSに登録済みで、かつログイン可能な状態かどうか
	/// </summary>
	/// <returns><c>true</c> if is sns need login; else <c>false</c>.</returns>
	public static bool IsSNSNeedLogin(BIJSNS _sns)
	{
		if (_sns == null) {
			return false;
		}
		// Operation flag 2 must be enabled here as well, so a service turned off never asks for
		// login.
		if (!_sns.IsOpEnabled (2)) {
			return false;
		}
		if (IsSNSLogined(_sns)) {
			return false;
		}
		// A missing stored ID also makes IsSNSLogined false, so an enabled service with no ID asks
		// for login.
		return true;
	}
	
#endregion

}
