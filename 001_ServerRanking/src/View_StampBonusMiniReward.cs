/*
 * Shows a small panel with the stamps remaining until the next reward and that reward's icons.
 * Create adds the component and calls Init. Start waits for the dialog info, builds sprites and
 * labels in InitDisp, then waits for the jelly open animation if one was started. DecRemainCount
 * lowers the counter and rewrites the description label.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class View_StampBonusMiniReward : MonoBehaviour {
	StampBonusDialogInfo mDialogInfo;
	List<StampBonusRewardData.REWARD_INDEX> mRewardList;
	JellyDialog mJelly;
	UILabel mDesc;
	int mBaseDepth;

	/// <summary>
	/// Stamps left before the next reward, formatted into StampBonus_NextReward_Desc.
	/// </summary>
	int mRemainCount;

	public static View_StampBonusMiniReward Create(GameObject parent, Vector3 pos, int baseDepth, StampBonusDialogInfo di, int remainCount, List<StampBonusRewardData.REWARD_INDEX> rewardList, bool immediateOpen)
	{
		GameObject go = Util.CreateGameObject("View_StampBonusMiniReward", parent);
		go.transform.localPosition = pos;
		View_StampBonusMiniReward result = go.AddComponent<View_StampBonusMiniReward>();
		result.Init(baseDepth, di, remainCount, rewardList, immediateOpen);
		return result;
	}

	public void Init(int baseDepth, StampBonusDialogInfo di, int remainCount, List<StampBonusRewardData.REWARD_INDEX> rewardList, bool immediateOpen)
	{
		mBaseDepth = baseDepth;
		mDialogInfo = di;
		mRemainCount = remainCount;
		mRewardList = rewardList;

		// ジェリーでオープン
		if (!immediateOpen)
		{
			mJelly = gameObject.AddComponent<JellyDialog>();
			mJelly.Open(false);
			
			// ダイアログオープンSE
			SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_DIALOG_OPEN);
		}
	}

	/// <summary>
	/// Only drops references; it destroys neither the GameObject nor the JellyDialog component.
	/// </summary>
	public void Destroy()
	{
		mDialogInfo = null;
		mJelly = null;
	}

	public void DecRemainCount()
	{
		mRemainCount--;
		UpdateDesc();
	}

	/// <summary>
	/// mDesc is assigned in InitDisp, so this needs the display to have been built first.
	/// </summary>
	public void UpdateDesc()
	{
		mDesc.text = string.Format(Localization.Get("StampBonus_NextReward_Desc"), mRemainCount);
	}

	public IEnumerator Start()
	{
		while (mDialogInfo == null)
		{
			yield return null;
		}
		
		InitDisp();
		
		// 最初の演出が終わるまで待たないと画面操作できない
		while (mJelly != null && !mJelly.IsMoveFinished())
		{
			yield return null;
		}
	}

	private void InitDisp()
	{
		JALTAROImage atlasHud = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlasStampHud = SDGraphics.LoadImage(Res.IMAGE.STAMP);
		UIFont font = SDGraphics.LoadFont();

		UISprite spriteBg;
		UILabel label;

		// 下地
		spriteBg = Util.CreateSprite("DlgBase", gameObject, atlasStampHud);
		Util.SetSpriteInfo(spriteBg, "12", mBaseDepth + 1, new Vector3(0.0f, -10f, 0.0f), Vector3.one, false);
		spriteBg.type = UIBasicSprite.Type.Sliced;
		spriteBg.SetDimensions(510, 220);

		// 報酬顕示ボード
		spriteBg = Util.CreateSprite("RewardBord", gameObject, atlasStampHud);
		Util.SetSpriteInfo(spriteBg, "10", mBaseDepth + 2, new Vector3(0f, -25f, 0.0f), Vector3.one, false);
		spriteBg.type = UIBasicSprite.Type.Sliced;
		spriteBg.SetDimensions(400, 120);


		// 次回報酬
		spriteBg = Util.CreateSprite("Next", gameObject, atlasStampHud);
		Util.SetSpriteInfo(spriteBg, "14", mBaseDepth + 2, new Vector3(-120f, 54f, 0.0f), Vector3.one, false);

		label = Util.CreateLabel("Desc", gameObject, font);
		Util.SetLabelInfo(label, "", mBaseDepth + 2, new Vector3(-26, 52, 0), 22, 0, 0, UIWidget.Pivot.Left);
		label.overflowMethod = UILabel.Overflow.ShrinkContent;
		label.SetDimensions(256, 22);
		label.spacingX = 2;
		mDesc = label;
		UpdateDesc();


		// 報酬本体

		int size = 80;
		int space = 20;
		// Icons step by size + space = 100. Three rewards start at -100, giving x = -100, 0 and
		// 100. Any other count starts at -150, so four rewards give -150, -50, 50 and 150.
		int posX = (mRewardList.Count == 3) ? -100 : -150;
		int posY = -12;

		for (int i = 0; i < mRewardList.Count; i++) {
			// Rewards are looked up by the numeric value of REWARD_INDEX, relying on the table
			// order.
			var data = StampBonusRewardData.Data[(int)mRewardList[i]];
			
			string itemName, sprite;
			Res.IMAGE img;
			SingletonMonoBehaviour<GameMain>.Instance.Gift.GetItemName(
				data.GiftKind,
				(int)data.GiftItemKind,
				data.ItemId,
				data.ItemNum,
				out itemName, 
				out sprite,
				out img);

			int px = posX + ((size + space) * i);
			
			spriteBg = Util.CreateSprite("Icon" + i, gameObject, atlasHud);
			Util.SetSpriteInfo(spriteBg, sprite, mBaseDepth + 3, new Vector3(px, posY, 0f), Vector3.one, false);
			// Scales each icon to 80 units high whatever its sprite height; a 100-high sprite gets
			// a scale of 0.8.
			var scale = (float)size / (float)spriteBg.height;
			spriteBg.transform.localScale = new Vector3(scale, scale, 1.0f);

			// Entries with no amount, such as the NONE reward, get no count label. Heart rewards
			// show minutes, and other rewards show a multiplier mark with the count.
			if (data.ItemNum > 0) {
				string num;
				if (data.GiftKind == GiftKind.ITEM && data.GiftItemKind == GiftItemKind.INFINITE_HEART) {
					num = string.Format(Localization.Get("Generic_Minute"), data.ItemNum);
				} else {
					num = Localization.Get("Mark_Mul") + data.ItemNum;
				}

				label = Util.CreateLabel("Desc" + i, gameObject, font);
				// The count label sits 50 units below the icon centre.
				Util.SetLabelInfo(label, num, mBaseDepth + 3, new Vector3(px, (int)posY - 50, 0), 20);
				label.color = Def.DEFAULT_MESSAGE_COLOR;
				label.SetDimensions(64, 20);
				label.overflowMethod = UILabel.Overflow.ShrinkContent;
			}
		}
	}
}
