/*
 * Shows one rank row of a multiplayer reward list built from a prefab. Create instantiates the
 * prefab under a parent at the given y position and calls Init. The Start coroutine waits until
 * Init has supplied the rank info, then sets up sprites, labels and display. InitDisp offsets
 * every child widget's depth by the base depth, fills the rank icon and name for most ranks, and
 * lists reward names one per line.
 */
using System.Collections;
using System.Collections.Generic;
using SelvanoLib.Unity;
using UnityEngine;

public class View_MPReward : UIController
{
	private WoodStockRaceRankDispInfo	mRankDispInfo;
	private int               			mRank;
	private string						mRankIconName;
	int									mDaseDepth;
	
	public static View_MPReward Create(
		GameObject parent, 
		GameObject itemPrefab, 
		WoodStockRaceRankDispInfo rankInfo,
		int rank,
		string rankIconName,
		int posY,
		int baseDepth)
	{
		var wsr = GameObject.Instantiate(itemPrefab) as GameObject;
		// Passing false keeps the prefab's local transform instead of keeping its world position,
		// so the localPosition set next is relative to the parent.
		wsr.transform.SetParent(parent.transform, false);
		wsr.transform.localPosition = new Vector3(0,posY,0);
		
		var item = wsr.GetComponent<View_MPReward>();
		item.Init(rankInfo, rank, rankIconName, baseDepth);

		return item;
	}

	protected override void OnDestroy()
	{
		mRankDispInfo = null;
		
		base.OnDestroy();
	}

	public void Init(WoodStockRaceRankDispInfo rankInfo, int rank, string rankIconName, int baseDepth)
	{
		mRankDispInfo = rankInfo;
		mRank = rank;
		mRankIconName = rankIconName;
		mDaseDepth = baseDepth;
	}

	public IEnumerator Start()
	{
		// 表示用情報データ生成されたか
		while(mRankDispInfo == null)
		{
			// Waiting one frame at a time lets Start run safely even if Init has not been called
			// yet.
			yield return null;
		}

		//Sprite, Labelデータ登録
		InitSprites();
		InitLabels();

		InitDisp();	//表示設定
	}
	
	
	//表示関係初期化
	private void InitDisp()
	{
        //親オブジェクトからまとめてDepth設定
        var widegets = GetComponentsInChildren<UIWidget>();
        foreach (var widget in widegets) {
            // Depth is added, not set, so each widget keeps its prefab order. For example, prefab
            // depths 1 and 2 with base 10 become 11 and 12.
            widget.depth += mDaseDepth;
        }

        //スプライト
        if( mRank != 5 && mRank != 4) {
			// Ranks 4 and 5 keep the prefab's icon and rank-name text unchanged.
			Sprites["RankIcon"].spriteName = mRankIconName;
			Labels["RankName"].text = string.Format(Localization.Get("MultiEvent_Rank"), 
			                                        Def.MULTIPLAY_PLAYER_RANK_NAME[mRank]);
		}
		//報酬アイテム一覧
		if (mRankDispInfo.Rewards.Count > 0) {
			
			var itemName = string.Empty;
			foreach(var data in mRankDispInfo.Rewards)
			{
				var name = string.Empty;
				var numText = string.Empty;
				GameMain.Instance.Gift.GetItemName((int)data.GiftKind, data.ItemKind, data.ItemID, data.Quantity, out name, out numText);
				if (string.IsNullOrEmpty(itemName) == false) {
					// The separator goes in only between names, so rewards A and B give "A", then
					// the LFCode text, then "B", with nothing trailing.
					itemName += Localization.Get("LFCode");
				}
				itemName += name;
			}
			Labels["RewardDesc"].text = itemName;
			
		}
		else {
			Labels["RewardDesc"].text = Localization.Get("MultiEvent_RankReward_Nothing");
		}
		// Rank 0 hides its border sprite.
		if( mRank == 0 ) {
			NGUITools.SetActive(Sprites["Border"].gameObject, false);
		}

	}
}
