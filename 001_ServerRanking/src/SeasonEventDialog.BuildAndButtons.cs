/*
 * Builds the season-event bingo dialog's widgets and moves between its sheet pages. BuildDialog
 * lays out the buttons, the title, the bingo count, the reward strip, the backgrounds, the main
 * partner reward and the machine animation. CreatePageBall adds the page dots, the arrows and the
 * side dummy sheets. MapChangeEvent slides a newly built sheet in over the old one and then calls
 * UpdatePageBall to restore them. The button handlers act only when GetBusy is false and mState is
 * MAIN, then move mState on; the close callbacks act only from the state they expect.
 */
using System.Collections;
using System.Collections.Generic;
using AnimationOrTween;
using System.Linq;
using UnityEngine;

public partial class SeasonEventDialog : DialogBase
{
	/// <summary>
	/// Coroutine that animates a page turn; mSelectPageNo must already hold the target page,
	/// because the new sheet is built from it. Arrows and the dummy sheet on the arriving side are
	/// hidden during the slide and come back through UpdatePageBall at the end.
	/// </summary>
	private IEnumerator MapChangeEvent(SeasonEventDialog.CHANGE_TYPE type)
	{
		if (this.mMapBase == null)
		{
			yield break;
		}
		this.EndCellBlinkAlWays();
		this.PlaySE(Res.SOUND_INDEX.SE_MAP_PAGE, Res.SE_CHANNEL.AUTO, 1f);
		float time = 0f;
		Vector2 logScreen = Util.LogScreenSize();
		NGUITools.SetActive(this.mArrowL.gameObject, false);
		NGUITools.SetActive(this.mArrowR.gameObject, false);
		// Any type other than NEXT slides toward the previous page.
		bool toPrev = type != SeasonEventDialog.CHANGE_TYPE.NEXT;
		Vector3 mapOffset;
		if (toPrev)
		{
			// Starts the new sheet where the dummy page on that side sits, e.g. logScreen.x 720
			// gives (720+520)/2 = 620 plus the dummy offset; the real sheet replaces that dummy,
			// so the dummy is hidden.
			mapOffset = new Vector3(-(logScreen.x + 520f) / 2f + DUMMY_PAGE_L_X, 0f, 0f);
			NGUITools.SetActive(this.mDummySheetL, false);
		}
		else
		{
			mapOffset = new Vector3((logScreen.x + 520f) / 2f + DUMMY_PAGE_R_X, 0f, 0f);
			NGUITools.SetActive(this.mDummySheetR, false);
		}
		GameObject OldMapBase = mMapBase;
		mMapBase = CreateBingoSheet(this.mSelectPageNo);
		mMapBase.transform.localScale = new Vector3(DUMMY_SHEET_SCALE, DUMMY_SHEET_SCALE, 1f);
		Vector3 dummyPos = new Vector3(0f, DUMMY_PAGE_DIFF_Y, 0f);
		// Both sheets are scaled between DUMMY_SHEET_SCALE and 0.9 in opposite directions, so one
		// grows while the other shrinks.
		float scaleGrowth = 0.9f - DUMMY_SHEET_SCALE;
		while (time < cPageChangeTime)
		{
			// rate falls from 1 toward 0; at half of cPageChangeTime it is 0.5 and the new sheet
			// is halfway from its offset to BASE_POS.
			float rate = 1f - time / cPageChangeTime;
			mMapBase.transform.localPosition = this.BASE_POS + (mapOffset + dummyPos) * rate;
			// The old sheet travels the opposite way, toward -mapOffset at dummy height.
			OldMapBase.transform.localPosition = this.BASE_POS + (-mapOffset + dummyPos) * (1f - rate);
			// The dummy on the far side starts one offset beyond base and is pushed to two offsets
			// out, clearing the way for the old sheet.
			Vector3 sheetPos = this.BASE_POS + dummyPos - mapOffset * (1f - rate) - mapOffset;
			if (toPrev)
			{
				this.mDummySheetR.transform.localPosition = sheetPos;
			}
			else
			{
				this.mDummySheetL.transform.localPosition = sheetPos;
			}
			float newMapScale = DUMMY_SHEET_SCALE + scaleGrowth * (1f - rate);
			float oldMapScale = DUMMY_SHEET_SCALE + scaleGrowth * rate;
			mMapBase.transform.localScale = new Vector3(newMapScale, newMapScale, 1f);
			OldMapBase.transform.localScale = new Vector3(oldMapScale, oldMapScale, 1f);
			// The frame is yielded before time advances, so the first rendered frame uses rate 1.
			yield return null;
			time += Time.deltaTime;
		}
		// The loop ends once rate reaches 0 or below without drawing that frame, so the position
		// is snapped exactly; the scale keeps its last interpolated value.
		mMapBase.transform.localPosition = this.BASE_POS;
		GameObjectDestroy(ref OldMapBase);
		// Re-enables and repositions the arrows and dummy sheets that were hidden above.
		this.UpdatePageBall();
		yield break;
	}
	public override void BuildDialog()
	{
		UIImageButton item = Util.CreateJellyImageButton("HowToButton", base.gameObject, this.atlas);
		Util.SetImageButtonInfo(item, this.mDialogInfo.skin[EvSkin.HOW_TO_BUTTON], this.mDialogInfo.skin[EvSkin.HOW_TO_BUTTON], this.mDialogInfo.skin[EvSkin.HOW_TO_BUTTON], this.mBaseDepth, new Vector3(-120f, -745f, 0f), Vector3.one);
		Util.AddImageButtonMessage(item, base.gameObject, "OnHowToButtonPushed", UIButtonMessage.Trigger.OnClick);
		UIImageButton item2 = Util.CreateJellyImageButton("CancelButton", base.gameObject, this.atlas);
		Util.SetImageButtonInfo(item2, this.mDialogInfo.skin[EvSkin.CLOSE_BUTTON], this.mDialogInfo.skin[EvSkin.CLOSE_BUTTON], this.mDialogInfo.skin[EvSkin.CLOSE_BUTTON], this.mBaseDepth, new Vector3(120f, -745f, 0f), Vector3.one);
		Util.AddImageButtonMessage(item2, base.gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
		this.CreateSpecialSaleButton();
		mFrontPanel = Util.CreateGameObject("FrontPanel", base.gameObject).AddComponent<UIPanel>();
		mFrontPanel.sortingOrder = 300;
		mFrontPanel.transform.localPosition = new Vector3(0f, -230f, 0f);
		mFrontPanel.depth = 0;
		this.mTitleBoard = Util.CreateSprite("Title", base.gameObject, this.atlas);
		Util.SetSpriteInfo(this.mTitleBoard, this.mDialogInfo.skin[EvSkin.TITLE], this.mBaseDepth + 1, new Vector3(0f, 258f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		UISprite uisprite = Util.CreateSprite("BingoBoard", base.gameObject, this.atlas);
		Util.SetSpriteInfo(uisprite, this.mDialogInfo.skin[EvSkin.BINGO_BORD], this.mBaseDepth, new Vector3(0f, -505f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		this.CreateBingoCountText(uisprite.gameObject, this.mBaseDepth + 2);
		this.UpdateBingoCountText();
		// The reward strip's viewport width comes from GetRewardScrollViewWidth(false); the board
		// behind it is 80 wider and the list inside is 24 narrower.
		Rect bounds = new Rect(0f, 0f, (float)GetRewardScrollViewWidth(false), 210f);
		// num ends as the first partner-reward line not yet reached, or -1 when every partner line
		// is already reached.
		int num = -1;
		int allBingoNum = this.mSave.GetAllBingoNum();
		// In stamp mode the saved LastBingoNum replaces the current total for everything built
		// from allBingoNum below.
		if (this.mStampFlag)
		{
			allBingoNum = this.mSave.LastBingoNum;
		}
		UISprite uisprite2 = Util.CreateSprite("rewardBoard", base.gameObject, this.atlas);
		Util.SetSpriteInfo(uisprite2, this.mDialogInfo.skin[EvSkin.REWARD_BG], this.mBaseDepth + 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		uisprite2.SetDimensions((int)(bounds.width + 80f), 160);
		uisprite2.gameObject.transform.localPosition = new Vector3(0f, -620f, 0f);
		uisprite2.type = UIBasicSprite.Type.Sliced;
		List<SeasonEventRewatdData> list = new List<SeasonEventRewatdData>();
		int num2 = 0;
		// The last LineRewardList entry sets how many lines are listed, so the list must be
		// non-empty and ordered by lineNum.
		int num3 = this.mDialogInfo.LineRewardList[this.mDialogInfo.LineRewardList.Count - 1].lineNum;
		this.giftTable = new Dictionary<int, LineRewardInfo>();
		// num4 counts partner rewards and is stored as each reward entry's index. num5 walks
		// StageInfoList from index 1, and num2 walks LineRewardList.
		int num4 = 0;
		int num5 = 1;
		// Each pass adds exactly one entry for line i. For example, with reward lines {2,5} and
		// StageInfoList[1].OpenNum = 3, the list is blank, reward, stage 1, blank, reward.
		for (int i = 1; i <= num3; i++)
		{
			SeasonEventRewatdData seasonEventRewatdData = new SeasonEventRewatdData();
			int count = list.Count;
			if (this.mDialogInfo.LineRewardList.Count <= num2)
			{
				break;
			}
			// A stage unlock wins its line. A reward on the same line is stepped over without an
			// entry and without a giftTable record.
			if (num5 < this.mDialogInfo.StageInfoList.Count && this.mDialogInfo.StageInfoList[num5].OpenNum == i)
			{
				seasonEventRewatdData.Set(allBingoNum >= i, GiftKind.NONE, 0, 0, 0, -1, num5);
				num5++;
				list.Add(seasonEventRewatdData);
				if (this.mDialogInfo.LineRewardList[num2].lineNum == i)
				{
					num2++;
				}
			}
			else if (this.mDialogInfo.LineRewardList[num2].lineNum == i)
			{
				LineRewardInfo lineRewardInfo = this.mDialogInfo.LineRewardList[num2];
				// Each i is used once, so giftTable.Add never meets a duplicate key.
				giftTable.Add(i, lineRewardInfo);
				// RewardList data is used when the index exists; otherwise a medal amount is shown
				// if positive. With neither, the entry is added with no Set call.
				if (this.mDialogInfo.RewardList.ContainsKey(lineRewardInfo.RewardIndex))
				{
					E2RewardData e2RewardData = this.mDialogInfo.RewardList[lineRewardInfo.RewardIndex];
					seasonEventRewatdData.Set(allBingoNum >= i, (GiftKind)e2RewardData.GiftSendType, e2RewardData.ItemType, e2RewardData.ItemId, e2RewardData.ItemNum, num4, 0);
					if (e2RewardData.IsPartner)
					{
						// Records only the first partner line still above allBingoNum.
						if (num == -1 && allBingoNum < i)
						{
							num = i;
						}
						num4++;
					}
				}
				else if (lineRewardInfo.GainMedal > 0)
				{
					seasonEventRewatdData.Set(allBingoNum >= i, GiftKind.MEDAL, 0, 0, lineRewardInfo.GainMedal, num4, 0);
				}
				list.Add(seasonEventRewatdData);
				num2++;
			}
			// A line with no stage unlock and no reward still gets a blank entry, so list
			// positions match line numbers.
			if (count == list.Count)
			{
				seasonEventRewatdData.Set(allBingoNum >= i, GiftKind.NONE, 0, 0, 0, -1, 0);
				list.Add(seasonEventRewatdData);
			}
		}
		GameObject gameObject = Util.CreateGameObject("Contents", base.gameObject);
		this.mRewardList = gameObject.AddComponent<SeasonEventRewardList>();
		this.mRewardList.Init(this.atlas, list, allBingoNum, new Rect(bounds.x, bounds.y, bounds.width - 24f, bounds.height), this.mBaseDepth + 2, 205, 14f);
		this.mRewardList.mSortingOrder = 205;
		this.mRewardList.mListDepth = 0;
		gameObject.transform.localPosition = new Vector3(0f, -620f, 0f);
		if (this.mStampFlag)
		{
			// In stamp mode the reward list is display-only.
			this.mRewardList.EnableTouch(false);
		}
		int pointsSize = 150;
		// The reward text is fitted to the board width minus 150.
		this.CreateBingoRewardText(uisprite2.gameObject, (float)uisprite2.width - (float)pointsSize);
		this.UpdateBingoRewardText(allBingoNum);
		// Each background pair uses one skin: one half pivots TopRight and the other pivots
		// TopLeft and is flipped, both at x = 0, so the halves mirror around the centre.
		UISprite uisprite3 = Util.CreateSprite("BgTopL", base.gameObject, this.atlas);
		Util.SetSpriteInfo(uisprite3, this.mDialogInfo.skin[EvSkin.BACKGROUNDA], this.mBaseDepth - 1, new Vector3(0f, 340f, 0f), Vector3.one, false, UIWidget.Pivot.TopRight);
		uisprite3.SetDimensions(uisprite3.width, 180);
		uisprite3.type = UIBasicSprite.Type.Advanced;
		uisprite3.centerType = UIBasicSprite.AdvancedType.Sliced;
		uisprite3.leftType = UIBasicSprite.AdvancedType.Sliced;
		uisprite3.topType = UIBasicSprite.AdvancedType.Sliced;
		uisprite3.rightType = UIBasicSprite.AdvancedType.Sliced;
		uisprite3.bottomType = UIBasicSprite.AdvancedType.Sliced;
		UISprite uisprite4 = Util.CreateSprite("BackGroundATopR", base.gameObject, this.atlas);
		Util.SetSpriteInfo(uisprite4, this.mDialogInfo.skin[EvSkin.BACKGROUNDA], this.mBaseDepth - 1, new Vector3(0f, 340f, 0f), Vector3.one, false, UIWidget.Pivot.TopLeft);
		uisprite4.flip = UIBasicSprite.Flip.Horizontally;
		uisprite4.SetDimensions(uisprite4.width, 180);
		uisprite4.type = UIBasicSprite.Type.Advanced;
		uisprite4.centerType = UIBasicSprite.AdvancedType.Sliced;
		uisprite4.leftType = UIBasicSprite.AdvancedType.Sliced;
		uisprite4.topType = UIBasicSprite.AdvancedType.Sliced;
		uisprite4.rightType = UIBasicSprite.AdvancedType.Sliced;
		uisprite4.bottomType = UIBasicSprite.AdvancedType.Sliced;
		UISprite uisprite5 = Util.CreateSprite("BgL", base.gameObject, this.atlas);
		Util.SetSpriteInfo(uisprite5, this.mDialogInfo.skin[EvSkin.BACKGROUNDB], this.mBaseDepth - 1, new Vector3(0f, -330f, 0f), Vector3.one, false, UIWidget.Pivot.TopRight);
		uisprite5.SetDimensions(uisprite5.width, 235);
		uisprite5.type = UIBasicSprite.Type.Advanced;
		uisprite5.centerType = UIBasicSprite.AdvancedType.Sliced;
		uisprite5.leftType = UIBasicSprite.AdvancedType.Sliced;
		uisprite5.topType = UIBasicSprite.AdvancedType.Sliced;
		uisprite5.rightType = UIBasicSprite.AdvancedType.Sliced;
		uisprite5.bottomType = UIBasicSprite.AdvancedType.Sliced;
		UISprite uisprite6 = Util.CreateSprite("BackGroundR", base.gameObject, this.atlas);
		Util.SetSpriteInfo(uisprite6, this.mDialogInfo.skin[EvSkin.BACKGROUNDB], this.mBaseDepth - 1, new Vector3(0f, -330f, 0f), Vector3.one, false, UIWidget.Pivot.TopLeft);
		uisprite6.flip = UIBasicSprite.Flip.Horizontally;
		uisprite6.SetDimensions(uisprite6.width, 235);
		uisprite6.type = UIBasicSprite.Type.Advanced;
		uisprite6.centerType = UIBasicSprite.AdvancedType.Sliced;
		uisprite6.leftType = UIBasicSprite.AdvancedType.Sliced;
		uisprite6.topType = UIBasicSprite.AdvancedType.Sliced;
		uisprite6.rightType = UIBasicSprite.AdvancedType.Sliced;
		uisprite6.bottomType = UIBasicSprite.AdvancedType.Sliced;
		this.mMainRewardSprite = Util.CreateSprite("MainReward", base.gameObject, this.atlas);
		// The partner image depends on allBingoNum, so stamp mode shows the image for
		// LastBingoNum.
		Util.SetSpriteInfo(this.mMainRewardSprite, this.GetPartnerSpriteName(allBingoNum), this.mBaseDepth, this.mMainRewardPos, Vector3.one, false, UIWidget.Pivot.Center);
		this.mMainRewardBord = Util.CreateSprite("MainRewardBord", this.mMainRewardSprite.gameObject, this.atlas);
		Util.SetSpriteInfo(this.mMainRewardBord, "123", this.mBaseDepth + 6, new Vector3(-5f, 120f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		base.StartCoroutine(this.AppealMainRewardBord(this.mMainRewardBord));
		this.CreatePatnerRewardText(this.mMainRewardBord.gameObject, this.mBaseDepth + 7);
		// When num is -1, UpdatePatnerRewardText swaps the board image and hides the number.
		this.UpdatePatnerRewardText(num);
		this.mBGMachine = Util.CreateSprite("Machine", base.gameObject, this.atlas);
		Util.SetSpriteInfo(this.mBGMachine, this.mDialogInfo.skin[EvSkin.BINGOMACHINE], this.mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Right);
		this.mBGMachine.gameObject.transform.localPosition = this.mBGMachinePos;
		this.mBGAnim = Util.CreateGameObject("BackGroundAnim", base.gameObject).AddComponent<UISsSprite>();
		this.mBGAnim.Animation = this.LoadAnimation(SeasonEventDialog.EVENT1_ANIM_INDEX.WS_IDLE);
		this.mBGAnim.transform.localPosition = this.mBGAnimPos;
		this.mBGAnim.depth = this.mBaseDepth + 2;
		this.mBGAnim.Play();
		// On this flag the machine and its animation start one logical screen width to the right,
		// and the main reward one width to the left, of their normal positions.
		if (this.mFirstLoseFlag)
		{
			Vector2 vector = Util.LogScreenSize();
			Vector3 b = new Vector3(-vector.x, 0f, 0f);
			Vector3 vector2 = new Vector3(vector.x, 0f, 0f);
			this.mBGAnim.transform.localPosition = this.mBGAnimPos + vector2;
			this.mBGMachine.transform.localPosition = this.mBGMachinePos + vector2;
			this.mMainRewardSprite.transform.localPosition = this.mMainRewardPos + b;
		}
	}
	/// <summary>
	/// Builds a "current / total" readout: the current count at scale 1 left of the slash and the
	/// total at 0.6 to its right, both in two-digit NumberImageStrings.
	/// </summary>
	private void CreateBingoCountText(GameObject parent, int depth)
	{
		UILabel uilabel = Util.CreateLabel("BingoNumSlash", parent, this.font);
		Util.SetLabelInfo(uilabel, "/", depth, new Vector3(14f, -18f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
		uilabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		uilabel.SetDimensions(24, 24);
		uilabel.color = Def.DEFAULT_MESSAGE_COLOR;
		GameObject gameObject = Util.CreateGameObject("BingoNum", parent.gameObject);
		NumberImageString numberImageString = gameObject.AddComponent<NumberImageString>();
		numberImageString.Init(2, 0, depth, 1f, UIWidget.Pivot.Center, false, false, 0);
		numberImageString.transform.localPosition = new Vector3(-32f, -10f, 0f);
		numberImageString.SetColor(Def.DEFAULT_MESSAGE_COLOR);
		this.mBingoNum = numberImageString;
		GameObject gameObject2 = Util.CreateGameObject("BingoTotalNum", parent.gameObject);
		numberImageString = gameObject2.AddComponent<NumberImageString>();
		numberImageString.Init(2, 0, depth, 0.6f, UIWidget.Pivot.Center, false, false, 0);
		numberImageString.transform.localPosition = new Vector3(48f, -17f, 0f);
		numberImageString.SetColor(Def.DEFAULT_MESSAGE_COLOR);
		this.mBingoTotalNum = numberImageString;
	}
	/// <summary>
	/// Always reads the live totals from mSave, even in stamp mode.
	/// </summary>
	private void UpdateBingoCountText()
	{
		this.mBingoNum.SetNum(this.mSave.GetAllBingoNum());
		this.mBingoTotalNum.SetNum(this.mSave.GetAllBingoMax());
	}
	private void CreateBingoRewardText(GameObject parent, float width)
	{
		this.mRewardLabel = Util.CreateLabel("BingoRewardText", parent, this.font);
		Util.SetLabelInfo(this.mRewardLabel, string.Empty, this.mBaseDepth + 2, new Vector3(0f, 0f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
		this.mRewardLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		this.mRewardLabel.SetDimensions((int)width, 24);
		this.mRewardLabel.color = this.mDialogInfo.str_col[EvStrCol.DESCRIPTION];
		this.mRewardLabel.gameObject.transform.localPosition = new Vector3(0f, 44f, 0f);
	}
	/// <summary>
	/// Shows the two parts returned by GetRewardText joined together.
	/// </summary>
	private void UpdateBingoRewardText(int bingoNum)
	{
		string descStr = string.Empty;
		string second = string.Empty;
		GetRewardText(bingoNum, out descStr, out second);
		this.mRewardLabel.text = descStr + second;
	}
	private void CreatePatnerRewardText(GameObject parent, int depth)
	{
		GameObject gameObject = Util.CreateGameObject("Number", parent.gameObject);
		NumberImageString numberImageString = gameObject.AddComponent<NumberImageString>();
		numberImageString.Init(2, 0, depth, 0.6f, UIWidget.Pivot.Center, false, false, 0);
		numberImageString.transform.localPosition = new Vector3(-30f, 10f, 0f);
		numberImageString.SetColor(Def.DEFAULT_MESSAGE_COLOR);
		this.mPartberBingoNum = numberImageString;
	}
	/// <summary>
	/// Any value above 0 is shown as the next partner line; BuildDialog passes either such a line
	/// (from i, which starts at 1) or -1.
	/// </summary>
	private void UpdatePatnerRewardText(int nextPartnerLine)
	{
		if (nextPartnerLine > 0)
		{
			this.mPartberBingoNum.SetNum(nextPartnerLine);
		}
		else
		{
			Util.SetSpriteImageName(this.mMainRewardBord, "138", this.mMainRewardBord.transform.localScale, false);
			NGUITools.SetActive(this.mPartberBingoNum.gameObject, false);
		}
	}
	private GameObject CreatePageBall()
	{
		// The infinite-life state is read once here to choose the bingo button skin.
		this.mTmpInfiniteLife = base.mGame.mPlayer.InfiniteLife;
		this.mBingoButton = Util.CreateJellyImageButton("BingoButton", base.gameObject, this.atlas);
		if (!this.mTmpInfiniteLife)
		{
			Util.SetImageButtonInfo(this.mBingoButton, this.mDialogInfo.skin[EvSkin.BINGO_BUTTON], this.mDialogInfo.skin[EvSkin.BINGO_BUTTON], this.mDialogInfo.skin[EvSkin.BINGO_BUTTON], this.mBaseDepth + 1, this.mBingoButtonPos, Vector3.one);
		}
		else
		{
			Util.SetImageButtonInfo(this.mBingoButton, this.mDialogInfo.skin[EvSkin.BINGO_BUTTON_INFINITE], this.mDialogInfo.skin[EvSkin.BINGO_BUTTON_INFINITE], this.mDialogInfo.skin[EvSkin.BINGO_BUTTON_INFINITE], this.mBaseDepth + 1, this.mBingoButtonPos, Vector3.one);
		}
		// The bingo button is white only for a sheet that is open and not complete; otherwise it
		// is gray.
		if (this.mSave.IsOpenSheet(this.mSelectPageNo) && !this.mSave.IsCompleteSheet(this.mSelectPageNo))
		{
			Util.SetImageButtonColor(this.mBingoButton, Color.white);
		}
		else
		{
			Util.SetImageButtonColor(this.mBingoButton, Color.gray);
		}
		Util.AddImageButtonMessage(this.mBingoButton, base.gameObject, "OnBingoButtonPushed", UIButtonMessage.Trigger.OnClick);
		if (this.mFirstLoseFlag)
		{
			NGUITools.SetActive(this.mBingoButton.gameObject, false);
		}
		GameObject gameObject = base.gameObject;
		int count = this.mSave.StageData.Count;
		float num;
		Vector3 localScale = Vector3.one;
		// Dot spacing fits the logical width minus 100. For 8 pages at width 720, 620/7 ≈ 88.6 is
		// capped to 35 and dots shrink to 0.8. For 3 pages it is capped to 60. A single page uses
		// 60 directly, avoiding a divide by zero.
		if (count > 5)
		{
			num = Mathf.Min(35f, (this.mLogScreen.x - 100f) / (float)(count - 1));
			localScale = new Vector3(0.8f, 0.8f, 1f);
		}
		else if (count > 1)
		{
			num = Mathf.Min(60f, (this.mLogScreen.x - 100f) / (float)(count - 1));
		}
		else
		{
			num = 60f;
		}
		GameObject gameObject2 = Util.CreateGameObject("PageBallBase", gameObject);
		// Shifts the row left by half its span so it is centred, e.g. 3 dots at 60 sit at -60, 0
		// and 60.
		gameObject2.transform.localPosition = new Vector3(-(float)(count - 1) * num / 2f, -365f, 0f);
		this.PageBallList = new List<UISprite>();
		for (int i = 0; i < count; i++)
		{
			UISprite uisprite = Util.CreateSprite("PageBall_" + i, gameObject2, this.atlas);
			string imageName;
			if (i == this.mSelectPageNo)
			{
				imageName = "40";
			}
			else
			{
				imageName = "39";
			}
			Util.SetSpriteInfo(uisprite, imageName, this.mBaseDepth + 1, new Vector3((float)i * num, 0f, 0f), localScale, false, UIWidget.Pivot.Center);
			this.PageBallList.Add(uisprite);
			// Pages up to PlayablePage are white and later pages are gray; UpdatePageBall applies
			// the same rule.
			if (i <= this.mSave.PlayablePage)
			{
				this.PageBallList[i].color = Color.white;
			}
			else
			{
				this.PageBallList[i].color = Color.gray;
			}
		}
		this.mArrowL = Util.CreateJellyImageButton("Arrow_L", base.gameObject, this.atlas);
		Util.SetImageButtonInfo(this.mArrowL, "60", "60", "60", this.mBaseDepth, new Vector3(-277f, -100f, 0f), Vector3.one);
		Util.AddImageButtonMessage(this.mArrowL, base.gameObject, "OnArrowPushed", UIButtonMessage.Trigger.OnClick);
		this.mArrowR = Util.CreateJellyImageButton("Arrow_R", base.gameObject, this.atlas);
		Util.SetImageButtonInfo(this.mArrowR, "60", "60", "60", this.mBaseDepth, new Vector3(277f, -100f, 0f), Vector3.one);
		Util.AddImageButtonMessage(this.mArrowR, base.gameObject, "OnArrowPushed", UIButtonMessage.Trigger.OnClick);
		// The right arrow reuses the left arrow's image, turned 180 degrees.
		this.mArrowR.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -180f));
		// Without mImmediateOpen both arrows start hidden. Otherwise only the arrow pointing past
		// the first or last page is hidden.
		if (this.mImmediateOpen)
		{
			if (this.mSelectPageNo == 0)
			{
				NGUITools.SetActive(this.mArrowL.gameObject, false);
			}
			if (this.mSelectPageNo + 1 >= this.mDialogInfo.GetPageMax())
			{
				NGUITools.SetActive(this.mArrowR.gameObject, false);
			}
		}
		else
		{
			NGUITools.SetActive(this.mArrowL.gameObject, false);
			NGUITools.SetActive(this.mArrowR.gameObject, false);
		}
		// Each dummy sheet is built for the current page together with the open state of the
		// neighbouring page.
		this.mDummySheetL = this.CreateDummySheetL(this.mSelectPageNo, this.mSave.IsOpenSheet(this.mSelectPageNo - 1));
		this.mDummySheetR = this.CreateDummySheetR(this.mSelectPageNo, this.mSave.IsOpenSheet(this.mSelectPageNo + 1));
		if (this.mImmediateOpen)
		{
			if (this.mSelectPageNo == 0)
			{
				NGUITools.SetActive(this.mDummySheetL, false);
			}
			if (this.mSelectPageNo + 1 == this.mDialogInfo.GetPageMax())
			{
				NGUITools.SetActive(this.mDummySheetR, false);
			}
		}
		else
		{
			NGUITools.SetActive(this.mDummySheetL, false);
			NGUITools.SetActive(this.mDummySheetR, false);
		}
		return gameObject2;
	}
	/// <summary>
	/// Refreshes the dots, the arrows, the dummy sheets and the bingo button after mSelectPageNo
	/// changes. It does nothing until CreatePageBall has filled PageBallList.
	/// </summary>
	private void UpdatePageBall()
	{
		if (this.PageBallList == null)
		{
			return;
		}
		for (int i = 0; i < this.PageBallList.Count; i++)
		{
			string imageName;
			if (i == this.mSelectPageNo)
			{
				imageName = "40";
			}
			else
			{
				imageName = "39";
			}
			if (i <= this.mSave.PlayablePage)
			{
				this.PageBallList[i].color = Color.white;
			}
			else
			{
				this.PageBallList[i].color = Color.gray;
			}
			Util.SetSpriteImageName(this.PageBallList[i], imageName, Vector3.one, false);
			// The arrow and dummy-sheet updates depend only on mSelectPageNo, so every pass of the
			// loop gives them the same result.
			if (this.mSelectPageNo == 0)
			{
				NGUITools.SetActive(this.mArrowL.gameObject, false);
				NGUITools.SetActive(this.mDummySheetL, false);
			}
			else
			{
				NGUITools.SetActive(this.mArrowL.gameObject, true);
				NGUITools.SetActive(this.mDummySheetL, true);
				int num = 0;
				// Difficulty is 1-based, while BackGroundDifficultyTbl is indexed from 0.
				num = this.mDialogInfo.StageInfoList[this.mSelectPageNo - 1].Difficulty - 1;
				// The neighbour's image is found by the child name "DummyPageL" and takes that
				// page's difficulty background.
				UISprite component = this.mDummySheetL.transform.FindChild("DummyPageL").gameObject.GetComponent<UISprite>();
				component.spriteName = BackGroundDifficultyTbl[num];
				if (this.mSave.IsOpenSheet(this.mSelectPageNo - 1))
				{
					component.color = Color.white;
				}
				else
				{
					component.color = Color.gray;
				}
			}
			if (this.mSelectPageNo + 1 == this.mDialogInfo.GetPageMax())
			{
				NGUITools.SetActive(this.mArrowR.gameObject, false);
				NGUITools.SetActive(this.mDummySheetR, false);
			}
			else
			{
				NGUITools.SetActive(this.mArrowR.gameObject, true);
				NGUITools.SetActive(this.mDummySheetR, true);
				int num2 = 0;
				num2 = this.mDialogInfo.StageInfoList[this.mSelectPageNo + 1].Difficulty - 1;
				UISprite component2 = this.mDummySheetR.transform.FindChild("DummyPageR").gameObject.GetComponent<UISprite>();
				component2.spriteName = BackGroundDifficultyTbl[num2];
				if (this.mSave.IsOpenSheet(this.mSelectPageNo + 1))
				{
					component2.color = Color.white;
				}
				else
				{
					component2.color = Color.gray;
				}
			}
			Vector2 vector = Util.LogScreenSize();
			// Places the dummies symmetrically at ±((width+520)/2 − 95), e.g. ±525 at width 720,
			// and 55 below BASE_POS.
			this.mDummySheetL.transform.localPosition = new Vector3(-(vector.x + 520f) / 2f + 95f, this.BASE_POS.y + -55f, 0f);
			this.mDummySheetR.transform.localPosition = new Vector3((vector.x + 520f) / 2f + -95f, this.BASE_POS.y + -55f, 0f);
		}
		// Resets the jelly buttons' state after they are re-enabled.
		this.mArrowL.GetComponent<JellyImageButton>().Reset();
		this.mArrowR.GetComponent<JellyImageButton>().Reset();
		if (this.mSave.IsOpenSheet(this.mSelectPageNo) && !this.mSave.IsCompleteSheet(this.mSelectPageNo))
		{
			Util.SetImageButtonColor(this.mBingoButton, Color.white);
		}
		else
		{
			Util.SetImageButtonColor(this.mBingoButton, Color.gray);
		}
	}
	public void SetCloseDialogCallback(SeasonEventDialog.OnDialogClosed callback)
	{
		this.mCloseDialogCallback = callback;
	}
	/// <summary>
	/// Moves to TERM once the close animation ends; OnCancelPushed leaves the dialog in TERM_WAIT
	/// until then.
	/// </summary>
	public override void OnCloseFinished()
	{
		this.mState.Reset(SeasonEventDialog.STATE.TERM, true);
	}
	public override void OnBackKeyPress()
	{
		// The back key takes the same guarded path as the close button; go is not read, so null is
		// accepted.
		this.OnCancelPushed(null);
	}
	public void OnCancelPushed(GameObject go)
	{
		if (this.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != SeasonEventDialog.STATE.MAIN)
		{
			return;
		}
		this.PlaySE(Res.SOUND_INDEX.SE_NEGATIVE, Res.SE_CHANNEL.AUTO, 1f);
		this.Close();
		this.mState.Reset(SeasonEventDialog.STATE.TERM_WAIT, true);
	}
	public void SetCreateStageDialogCallback(SeasonEventDialog.CreateStageDialog callback)
	{
		this.mCreateStageDialogCallback = callback;
	}
	public void OnCellButtonPushed(GameObject go)
	{
		if (this.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != SeasonEventDialog.STATE.MAIN)
		{
			return;
		}
		if (this.mCreateStageDialogCallback != null)
		{
			// The cell index is the text after the first underscore in the button name, e.g.
			// "Cell_4" gives 4. int.Parse throws if that part is not a number.
			string[] array = go.name.Split(new char[]
			{
				'_'
			});
			int num = int.Parse(array[1]);
			// An open stage, or one IsRotteryStage accepts, starts the stage-ready animation. Any
			// other stage shows a close-only notice and holds WAIT until OnConfirmClosed_MainClose
			// restores MAIN.
			if (this.mSave.StageData[this.mSelectPageNo][num].Open || this.mSave.IsRotteryStage(this.mSelectPageNo, num))
			{
				this.mState.Reset(SeasonEventDialog.STATE.STAGE_READY_WS_OUT, true);
				base.StartCoroutine(this.StageReadyAnimation(num));
			}
			else
			{
				// The notice is parented to mFrontPanel (sortingOrder 300) and drawn 5 above the
				// base depth.
				ConfirmDialog confirmDialog = Util.CreateGameObject("ConfirmDialog", this.mFrontPanel.gameObject).AddComponent<ConfirmDialog>();
				confirmDialog.Init(Localization.Get("SeasonEvent_CantPlay_Title"), Localization.Get("SeasonEvent_CantPlay_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
				confirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnConfirmClosed_MainClose));
				confirmDialog.SetBaseDepth(this.mBaseDepth + 5);
				this.mState.Reset(SeasonEventDialog.STATE.WAIT, true);
			}
		}
	}
	/// <summary>
	/// Keeps the caller's callback and routes the dialog's close through OnStageDialogClosed, which
	/// checks state and then forwards. A null dialog stores nothing.
	/// </summary>
	public void SetStageDialogClosedCallback(LevelInfoDialog dialog, LevelInfoDialog.OnDialogClosed callback)
	{
		if (dialog != null)
		{
			this.mStageDialogClosedCallback = callback;
			dialog.SetClosedCallback(new LevelInfoDialog.OnDialogClosed(this.OnStageDialogClosed));
		}
	}
	public void OnConfirmClosed_MainClose(ConfirmDialog.SELECT_ITEM item)
	{
		if (this.mState.GetStatus() != SeasonEventDialog.STATE.WAIT)
		{
			return;
		}
		this.mState.Reset(SeasonEventDialog.STATE.MAIN, true);
	}
	/// <summary>
	/// Acts only in STAGE_READY, after forwarding the choice to the stored callback. PLAY holds
	/// WAIT; any other choice restores play-selection info and runs the back animation.
	/// </summary>
	public void OnStageDialogClosed(LevelInfoDialog.SELECT_ITEM selectItem)
	{
		if (this.mState.GetStatus() != SeasonEventDialog.STATE.STAGE_READY)
		{
			return;
		}
		JALTAROLog.I("OnStageDialogClosed");
		if (this.mStageDialogClosedCallback != null)
		{
			this.mStageDialogClosedCallback(selectItem);
		}
		if (selectItem == LevelInfoDialog.SELECT_ITEM.PLAY)
		{
			this.mState.Reset(SeasonEventDialog.STATE.WAIT, true);
		}
		else
		{
			this.mSave.SetPlayCanSelInfo();
			this.mState.Reset(SeasonEventDialog.STATE.STAGE_READY_WS_IN, true);
			base.StartCoroutine(this.StageReadyBackAnimation());
		}
	}
	/// <summary>
	/// Returns true when some stage on the current page is neither Open nor accepted by
	/// IsRotteryStage; an empty page gives false.
	/// </summary>
	private bool IsLottery()
	{
		for (int i = 0; i < this.mSave.StageData[this.mSelectPageNo].Count; i++)
		{
			if (!this.mSave.StageData[this.mSelectPageNo][i].Open && !this.mSave.IsRotteryStage(this.mSelectPageNo, i))
			{
				return true;
			}
		}
		return false;
	}
}
