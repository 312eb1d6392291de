/*
 * Builds a reward balloon: a badge animation child whose named parts get an item icon and an
 * optional "×N" count label, with a second icon and count when both a reward and medals are shown.
 * Init must run before Unity calls Start, because Start reads every stored field to choose the
 * animation, atlases and labels. Start picks one of two layouts, a single "numlabel" slot or
 * paired "numlabel_L"/"numlabel_R" slots, then fills parts "change001" and, for medals beside a
 * reward, "change002". CreateItem and CreateNumLabel both attach new sprites under the badge's
 * parts, stacked at depth offsets above mDepth.
 */
using UnityEngine;
using System.Collections.Generic;

public class RallyEventBaloon : MonoBehaviour
{
	private JALTAROImage mAtlas;
	private int mDepth;
	private SeasonEvent2Animation mAnimManager;
	private UISprite mItem;
	/// <summary>
	/// Badge animation created in Start; CreateItem and CreateNumLabel look up its UISsSprite
	/// parts, so both need Start to have created it first.
	/// </summary>
	private BadgeAnimation mRw = null;
	/// <summary>
	/// Null means a medal-only balloon; otherwise the reward item is shown, with medals alongside
	/// when mMedalNum is above zero.
	/// </summary>
	private E2RewardData mData1 = null;
	private int mMedalNum = 0;
	private RallyBaloonType mBaloonType;

	public void Init(JALTAROImage atlas, int depth, SeasonEvent2Animation animManager, RallyBaloonType baloonType, E2RewardData data1, int medalNum = 0)
	{
		mAtlas = atlas;
		mDepth = depth;
		mAnimManager = animManager;
		mData1 = data1;
		mMedalNum = medalNum;
		mBaloonType = baloonType;
	}

	void Awake()
	{
		
	}
	
	// Use this for initialization
	void	Start ()
	{
		Dictionary<string, string>    imageNames = new Dictionary<string, string>();
		GameObject obj = Util.CreateGameObject("Badge", gameObject);
		mRw = obj.AddComponent<BadgeAnimation>();
		mRw._sprite.depth = mDepth;

		SeasonEvent2Animation.EVENT2_ANIM_INDEX   animId = SeasonEvent2Animation.EVENT2_ANIM_INDEX.EVENT2_REWARD_T;
		// Two-slot layout only when there is both a reward and a positive medal count, e.g. reward
		// ItemNum 3 with 5 medals shows ×3 on the left and ×5 on the right.
		if (mData1 != null && mMedalNum > 0)
		{
			imageNames["numlabel_L"] = "0";
			imageNames["numlabel_R"] = "0";
			switch (mBaloonType)
			{
				case RallyBaloonType.NONE:				animId = SeasonEvent2Animation.EVENT2_ANIM_INDEX.EVENT2_REWARD_GOAL_T;			break;
				case RallyBaloonType.TOP:				animId = SeasonEvent2Animation.EVENT2_ANIM_INDEX.EVENT2_REWARD_GOAL_T;			break;
				case RallyBaloonType.TOP_LEFT:			animId = SeasonEvent2Animation.EVENT2_ANIM_INDEX.EVENT2_REWARD_GOAL_T;			break;
				case RallyBaloonType.TOP_RIGHT:			animId = SeasonEvent2Animation.EVENT2_ANIM_INDEX.EVENT2_REWARD_GOAL_RT;			break;
				case RallyBaloonType.BOTTOM_LEFT:		animId = SeasonEvent2Animation.EVENT2_ANIM_INDEX.EVENT2_REWARD_GOAL_T;			break;
				case RallyBaloonType.BOTTOM_RIGHT:		animId = SeasonEvent2Animation.EVENT2_ANIM_INDEX.EVENT2_REWARD_GOAL_RB;			break;
			}
		}
		else
		{
			if (mData1 == null)
			{
				imageNames["numlabel"] = "0";
			}
			else
			{
				imageNames["numlabel"] = "0";
			}
			switch (mBaloonType)
			{
				case RallyBaloonType.NONE:				animId = SeasonEvent2Animation.EVENT2_ANIM_INDEX.EVENT2_REWARD_T;		break;
				case RallyBaloonType.TOP:				animId = SeasonEvent2Animation.EVENT2_ANIM_INDEX.EVENT2_REWARD_T;		break;
				case RallyBaloonType.TOP_LEFT:			animId = SeasonEvent2Animation.EVENT2_ANIM_INDEX.EVENT2_REWARD_LT;		break;
				case RallyBaloonType.TOP_RIGHT:			animId = SeasonEvent2Animation.EVENT2_ANIM_INDEX.EVENT2_REWARD_RT;		break;
				case RallyBaloonType.BOTTOM_LEFT:		animId = SeasonEvent2Animation.EVENT2_ANIM_INDEX.EVENT2_REWARD_LB;		break;
				case RallyBaloonType.BOTTOM_RIGHT:		animId = SeasonEvent2Animation.EVENT2_ANIM_INDEX.EVENT2_REWARD_RB;		break;
			}
			
		}
		// The image-name map must hold the keys the chosen layout uses ("numlabel_L"/"numlabel_R"
		// or "numlabel") before ChangeAnime, since CreateNumLabel later looks up parts by those
		// same names.
		mRw.ChangeAnime(mAnimManager.LoadAnimation(animId), mAtlas, imageNames);
		mRw.transform.localPosition = new Vector3(0,0,0);
		
		if (mData1 == null)
		{
			CreateItem(SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD), "75", "change001");
			CreateNumLabel(mAtlas, mMedalNum, "numlabel");
		}
		else
		{
			// A GiftSendType of 5 takes its atlas from Res.GetCompanionAtrasType using the item
			// id; every other type draws from the HUD atlas.
			JALTAROImage atlas = SDGraphics.LoadImage(mData1.GiftSendType == 5 ? Res.GetCompanionAtrasType(mData1.ItemId) : Res.IMAGE.HUD);
			CreateItem(atlas, mData1.GetSpriteKey(), "change001");
			// The count goes to the left slot only in the two-slot layout chosen above, matching
			// the keys placed in imageNames.
			CreateNumLabel(mAtlas, mData1.ItemNum, mMedalNum > 0 ? "numlabel_L" : "numlabel");
			if (mMedalNum != 0)
			{
				CreateItem(SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD), "75", "change002");
				CreateNumLabel(mAtlas, mMedalNum, "numlabel_R");
			}
		}
    }

	/// <summary>
	/// mItem is overwritten on each call, so after a reward-plus-medal balloon it refers to the
	/// medal icon.
	/// </summary>
	private void CreateItem(JALTAROImage atlasImage , string key , string parentName)
	{
		string parts = parentName;
		UISsPart partsInfo = mRw.GetComponent<UISsSprite>().GetPart(parts);
		mItem = Util.CreateSprite("item", partsInfo.CreateTransform(mRw.gameObject.layer).gameObject, atlasImage);
		// Depth mDepth + 1 puts the icon just above the badge sprite and below the count sheet and
		// label.
		Util.SetSpriteInfo(mItem, key, mDepth + 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		mItem.SetDimensions(50, 50);
		mItem.transform.localPosition = new Vector3(0,0,0);
	}

	
	private void CreateNumLabel(JALTAROImage atlasImage , int num , string parentName)
	{
		// A count of exactly 1 gets no label, so a single item shows only its icon; zero and other
		// values still get "×N".
		if (num == 1)
		{
			return;
		}
		
		string parts = parentName;
		UISsPart partsInfo = mRw.GetComponent<UISsSprite>().GetPart(parts);
		UISprite sprite = Util.CreateSprite("sheet", partsInfo.CreateTransform(mRw.gameObject.layer).gameObject, atlasImage);
		// Layering is badge at mDepth, sheet at +2 and text at +3, so the number is drawn over its
		// backing sprite.
		Util.SetSpriteInfo(sprite, "108", mDepth + 2, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		UILabel label = Util.CreateLabel("numlabel", sprite.gameObject, SDGraphics.LoadFont());
		Util.SetLabelInfo(label, string.Empty, mDepth + 3, new Vector3(0, 0, 0), 16, 0, 0, UIWidget.Pivot.Center);
		Util.SetLabelText(label, "×" + num);
		DialogBase.SetDialogLabelEffect(label);
		label.color = Color.white;
	}
}
