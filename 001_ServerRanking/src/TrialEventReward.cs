/*
 * Lays out a reward panel for one trial grade: an optional backing board, a localized description,
 * an icon with a count for each valid appended reward, and a medal icon when the grade awards
 * medals. Init must run before Unity calls Start, because Start reads every field that Init sets.
 * Each reward is resolved by looking up the grade's appended reward index in the dialog's reward
 * dictionary.
 */
using UnityEngine;

public class TrialEventReward : MonoBehaviour
{
	private GameMain mGame;

	private TrialEventDialogInfo mEvetDialog;

	private TrialMountainGradeInfo mGradeInfo;

	private JALTAROImage mEventAtlas;

	private int mBaseDepth;

	private bool mUseBord;

	private Color mTextColor;

	public void Init(TrialEventDialogInfo trdi, TrialMountainGradeInfo gradeInfo, JALTAROImage eventAtlas, int baseDepth, bool useBord, Color textColor)
	{
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
		mEvetDialog = trdi;
		mGradeInfo = gradeInfo;
		mBaseDepth = baseDepth;
		mEventAtlas = eventAtlas;
		mUseBord = useBord;
		mTextColor = textColor;
	}

	/// <summary>
	/// Clears the references that Init set when the component is destroyed.
	/// </summary>
	private void OnDestroy()
	{
		mGame = null;
		mEvetDialog = null;
		mGradeInfo = null;
	}

	/// <summary>
	/// Returns null when the appended reward index at this position is missing from the dialog's
	/// reward list, or when the entry found is not Valid. Start skips null entries.
	/// </summary>
	private E2RewardData GetGradeReward(int index)
	{
		E2RewardData value = null;
		if (!mEvetDialog.RewardList.TryGetValue(mGradeInfo.AppendRewardList[index].AppendRewardIndex, out value))
		{
			return null;
		}
		return (!value.Valid) ? null : value;
	}

	public int GetRewardNum()
	{
		return mGradeInfo.AppendRewardList.Count;
	}

	private void Start()
	{
		UIFont atlas = SDGraphics.LoadFont();
		// num and num2 are the x and y of the current reward slot. Icons are drawn 10 below num2
		// and count labels 15 below it, with labels 27 to the right of the icon.
		float num = -82f;
		float num2 = 0f;
		// When the dialog lays rewards out in two columns, the board is 300x180 and offset to
		// (20,-25). Otherwise it is 280x100 and centred.
		if (mUseBord)
		{
			if (mEvetDialog.IsRewardTwoColomn())
			{
				UISprite uISprite = Util.CreateSprite("Bord", base.gameObject, mEventAtlas);
				Util.SetSpriteInfo(uISprite, "59", mBaseDepth, new Vector3(20f, -25f, 0f), Vector3.one, false);
				uISprite.type = UIBasicSprite.Type.Advanced;
				uISprite.SetDimensions(300, 180);
			}
			else
			{
				UISprite uISprite2 = Util.CreateSprite("Bord", base.gameObject, mEventAtlas);
				Util.SetSpriteInfo(uISprite2, "59", mBaseDepth, new Vector3(0f, 0f, 0f), Vector3.one, false);
				uISprite2.type = UIBasicSprite.Type.Advanced;
				uISprite2.SetDimensions(280, 100);
			}
		}
		UILabel uILabel = Util.CreateLabel("Desc", base.gameObject, atlas);
		Util.SetLabelInfo(uILabel, Localization.Get("TrialEvent_CompReward_Desc"), mBaseDepth + 1, new Vector3(-105f, 25f, 0f), 20, 0, 0, UIWidget.Pivot.Left);
		uILabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		uILabel.color = mTextColor;
		uILabel.alignment = NGUIText.Alignment.Left;
		uILabel.SetDimensions(256, 24);
		for (int i = 0; i < GetRewardNum(); i++)
		{
			E2RewardData gradeReward = GetGradeReward(i);
			if (gradeReward == null)
			{
				// A skipped reward does not advance the slot position, so the next valid reward
				// takes its place. The row break below still follows i rather than the number of
				// rewards placed.
				continue;
			}
			string itemName;
			string imageName;
			mGame.Gift.GetItemName(gradeReward.GiftSendType, gradeReward.ItemType, gradeReward.ItemId, gradeReward.ItemNum, out itemName, out imageName);
			JALTAROImage atlas2;
			// Send type 5 with item type 2 loads the atlas chosen by Res.GetCompanionAtrasType
			// from ItemId. Every other reward uses the HUD atlas.
			if (gradeReward.GiftSendType == 5 && gradeReward.ItemType == 2)
			{
				atlas2 = SDGraphics.LoadImage(Res.GetCompanionAtrasType(gradeReward.ItemId));
			}
			else
			{
				atlas2 = SDGraphics.LoadImage(Res.IMAGE.HUD);
			}
			UISprite uISprite3 = Util.CreateSprite("reward", base.gameObject, atlas2);
			Util.SetSpriteInfo(uISprite3, imageName, mBaseDepth + 1, new Vector3(num, num2 - 10f, 0f), Vector3.one, false);
			// Scales the icon so its source sprite is 50 units tall; for example, a sprite 100
			// high gets a scale of 0.5.
			float num3 = 50f / (float)uISprite3.atlas.GetSprite(uISprite3.spriteName).height;
			uISprite3.gameObject.transform.localScale = Vector3.one * num3;
			// A count below 1 shows the icon without a number label.
			if (gradeReward.ItemNum >= 1)
			{
				UILabel uILabel2 = Util.CreateLabel("RewardNum", base.gameObject, atlas);
				itemName = string.Format(Localization.Get("SeasonEvent_Reward_Desc_Num"), gradeReward.ItemNum);
				Util.SetLabelInfo(uILabel2, itemName, mBaseDepth + 1, new Vector3(num + 27f, num2 - 15f, 0f), 22, 0, 0, UIWidget.Pivot.Left);
				uILabel2.overflowMethod = UILabel.Overflow.ShrinkContent;
				uILabel2.color = mTextColor;
				uILabel2.alignment = NGUIText.Alignment.Left;
				uILabel2.SetDimensions(70, 24);
			}
			// Each reward advances x by 110, and after each odd index a new row starts 55 lower at
			// x -40. Index 0 sits at x -82 and index 1 at 28; index 2 then sits at -40 and index 3
			// at 70 on the next row.
			num += 110f;
			if (i % 2 == 1)
			{
				num2 -= 55f;
				num = -40f;
			}
		}
		// The medal takes the next free slot after the last reward and uses the same 50-unit
		// scaling and count-label layout.
		if (mGradeInfo.GainMedalNum > 0)
		{
			JALTAROImage atlas3 = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
			UISprite uISprite4 = Util.CreateSprite("Medal", base.gameObject, atlas3);
			Util.SetSpriteInfo(uISprite4, "75", mBaseDepth + 1, new Vector3(num, num2 - 10f, 0f), Vector3.one, false);
			float num4 = 50f / (float)uISprite4.atlas.GetSprite(uISprite4.spriteName).height;
			uISprite4.gameObject.transform.localScale = Vector3.one * num4;
			UILabel uILabel3 = Util.CreateLabel("MedalNum", base.gameObject, atlas);
			string text = string.Format(Localization.Get("SeasonEvent_Reward_Desc_Num"), mGradeInfo.GainMedalNum);
			Util.SetLabelInfo(uILabel3, text, mBaseDepth + 1, new Vector3(num + 27f, num2 - 15f, 0f), 22, 0, 0, UIWidget.Pivot.Left);
			DialogBase.SetDialogLabelEffect(uILabel3);
			uILabel3.overflowMethod = UILabel.Overflow.ShrinkContent;
			uILabel3.color = mTextColor;
			uILabel3.alignment = NGUIText.Alignment.Left;
			uILabel3.SetDimensions(70, 24);
		}
	}
}
