/*
 * Fills a prefab reward table with the rewards of three stamp milestones. Create instantiates the
 * prefab under a parent and stores the dialog info and depth. Start raises all child depths, then
 * writes heart minutes, item names and sprites into the inspector-assigned slots. Each milestone's
 * row in RewardList is its required stamp count minus one. Column 0 of that row is the
 * infinite-heart reward, and the columns after it hold the items.
 */
using System;
using UnityEngine;

[Serializable]
public class StampBonusRewardDispData{
	public UILabel       StampNum;			// スタンプ数

	public UILabel       InfiniteHeartNum;  // 時間報酬数
	public UILabel[]     RewardNum;			// 報酬数(最大3つ)
	public UISprite[]    RewardImage;		// 報酬画像(最大3つ)
}

public class View_StampBonusRewardListPart : MonoBehaviour {
	/// <summary>
	/// Assigned in the prefab; it needs at least three entries, and each entry's RewardImage must
	/// be at least as long as RewardNum.
	/// </summary>
	public StampBonusRewardDispData[] mDispData;

	int mBaseDepth;
	StampBonusDialogInfo mDialogInfo;


	public static View_StampBonusRewardListPart Create(GameObject parent, int posX, int posY, int baseDepth, StampBonusDialogInfo dialogInfo)
	{

		GameObject prefab = Resources.Load("UI/StampBonus/Dialog_StampBonus_Reward", typeof(GameObject)) as GameObject;
		GameObject go     = GameObject.Instantiate(prefab);
		go.transform.localPosition = new Vector3(posX, posY, 0.0f);
		// Passing false keeps the local position set just above.
		go.transform.SetParent(parent.transform, false);

		View_StampBonusRewardListPart view = go.GetComponent<View_StampBonusRewardListPart>();
		view.Init(dialogInfo, baseDepth);

		return view;
	}


	/// <summary>
	/// 初期化
	/// </summary>
	void Init(StampBonusDialogInfo dialogInfo, int depth) {
		mDialogInfo = dialogInfo;
		mBaseDepth = depth;
	}

	void Start() {

		var sprites = GetComponentsInChildren<UISprite>(true);
		// Includes inactive children, so hidden widgets also get the depth offset.
		foreach (var sprite in sprites) {
			sprite.depth += mBaseDepth;
		}
		var labels = GetComponentsInChildren<UILabel>(true);
		foreach (var label in labels) {
			label.depth += mBaseDepth;
		}


	
		int[] stampNum = { 
			StampBonusDialogInfo.STAMP_REQUIRE_NUM1,
			StampBonusDialogInfo.STAMP_REQUIRE_NUM2, 
			StampBonusDialogInfo.STAMP_REQUIRE_NUM3
		};

		for(int i = 0; i < 3; i++)
		{
			//報酬時間の表示
			mDispData[i].InfiniteHeartNum.text = string.Format(Localization.Get("Gift_ItemNameInfiniteHeart"),StampBonusRewardData.Data[(int)mDialogInfo.RewardList[(stampNum[i]-1)][0]].ItemNum);
			
			//報酬の表示
			for(int j = 0; j < mDispData[i].RewardNum.Length; j++)
			{

				// j + 1 skips column 0, so each RewardList row needs RewardNum.Length + 1 entries.
				var rewardData = StampBonusRewardData.Data[(int)mDialogInfo.RewardList[(stampNum[i]-1)][j + 1]];
				string itemName, sprite;
				Res.IMAGE img;
				SingletonMonoBehaviour<GameMain>.Instance.Gift.GetItemName(rewardData.GiftKind, (int)rewardData.GiftItemKind, rewardData.ItemId, rewardData.ItemNum, out itemName, out sprite, out img);
				mDispData[i].RewardImage[j].spriteName = sprite;
				mDispData[i].RewardNum[j].text = itemName;			

			}
			
		}
		
		
		
	}
	
	void Update() {
	}
}
