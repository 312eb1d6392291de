/*
 * Builds the popup boards and runs the coroutines behind the bingo season event: line lamps, sheet
 * completion, star completion, reach, stamping the reward strip and showing received items. Each
 * event coroutine plays its effect, clears its own pending flag and switches mState back to
 * STATE.EVENT_ROOT. The exception is ItemGetEvent when gifts exist: it moves to STATE.REWARD and
 * leaves the return to the reward dialog's closed callback. Reward popups are awaited by polling a
 * local bool that their closed callbacks set. The flick board's button routes to
 * OnPopupBoardCancelPushed, which clears mEventWait, and all widget depths are stacked on
 * mBaseDepth.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 季節イベントメインダイアログ.
/// </summary>
public partial class SeasonEventDialog : DialogBase
{
	#region ###BOARD###

	/// <summary>
	/// 報酬の受け取りポップアップ作成.
	/// </summary>
	private UISprite CreateGetFirstLotteryBoard(string title_key, string desc_key, List<BoardParts> list)
	{
		// Widgets are layered on depth = mBaseDepth + 5: the filter sits at depth, the board,
		// title and parts at depth+1 (parts shifted by DepthOffset), and labels at depth+2. Only
		// the board is returned, and everything else is parented under it, so destroying the board
		// removes the whole popup.
		int depth = mBaseDepth + 5;

		UISprite board = Util.CreateSprite("Board", mFrontPanel.gameObject, atlas);
		Util.SetSpriteInfo(board, "45", depth + 1, new Vector3(0, 0, 0), Vector3.one, false);
		board.type = UIBasicSprite.Type.Sliced;
		board.SetDimensions(580, 200);

		// 前面暗幕を設置
		UISprite FilterPanel = Util.CreateSprite("Filter", board.gameObject, atlas_fade);
		Util.SetSpriteInfo(FilterPanel, "2", depth + 0, new Vector3(0f, 0f, 0f), Vector3.one, false);
		FilterPanel.type = UIBasicSprite.Type.Sliced;
		// The filter is a board child sized 3000x3000 in half-alpha black, and its widget collider
		// makes touches on the dimmed area hit it rather than widgets underneath.
		FilterPanel.SetDimensions(3000, 3000);
		FilterPanel.color = new Color(0f, 0f, 0f, 0.5f);
		NGUITools.AddWidgetCollider(FilterPanel.gameObject);

		// 称号部
		UISprite title = Util.CreateSprite("Title", board.gameObject, atlas);
		Util.SetSpriteInfo(title, "46", depth + 1, new Vector3(0, 90, 0), Vector3.one, false);
		UILabel sub_title = Util.CreateLabel("Subject", title.gameObject, font);
		Util.SetLabelInfo(sub_title, Localization.Get(title_key), depth + 2, Vector3.zero, 34, 0, 0, UIWidget.Pivot.Center);
		sub_title.color = Color.white;
		sub_title.overflowMethod = UILabel.Overflow.ShrinkContent;
		// ShrinkContent scales the localized title down to fit 270 wide by REWARD_HEIGHT instead
		// of wrapping or clipping.
		sub_title.SetDimensions(270, REWARD_HEIGHT);

		// A null list yields a board with only the title and the description.
		if (list != null) {
			GameObject map_child = Util.CreateGameObject("Map", board.gameObject);
			foreach (var part in list) {
				// Parts flagged DispAfter are left out of this board entirely.
				if (part.DispAfter) {
					continue;
				}
				// Parts with this sprite name become a looping TAP animation instead of a static
				// sprite. Both branches name the object "Parts" plus the part's first list
				// position.
				if (part.SpriteName == "109") {
					UISsSprite tap = Util.CreateGameObject("Parts" + list.IndexOf(part), map_child.gameObject).AddComponent<UISsSprite>();
					tap.Animation = LoadAnimation(EVENT1_ANIM_INDEX.TAP);
					tap.transform.localPosition = part.Pos;
					tap.transform.localScale = new Vector3(part.Scale, part.Scale, 1f);
					tap.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, part.Rot));
					// Example: mBaseDepth 10 gives depth 15, and a part with DepthOffset 2 lands
					// at 18, above the board at 16.
					tap.depth = depth + 1 + part.DepthOffset;
					tap.Play();
				}
				else {
					var sprite = Util.CreateSprite("Parts" + list.IndexOf(part), map_child.gameObject, atlas);
					Util.SetSpriteInfo(sprite, part.SpriteName, depth + 1 + part.DepthOffset, part.Pos, Vector3.one, false);
					sprite.transform.localScale = new Vector3(part.Scale, part.Scale, 1f);
					sprite.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, part.Rot));
					// Only parts of the BoardPartsDimention subtype carry w and h, so only they
					// are resized and sliced; other parts keep the sprite's own size.
					var dimension = part as BoardPartsDimention;
					if (dimension != null) {
						sprite.SetDimensions(dimension.w, dimension.h);
						sprite.type = UIBasicSprite.Type.Sliced;
					}
				}
			}
		}

		// 文言
		UILabel desc = Util.CreateLabel("Desc", board.gameObject, font);
		// The description is centred on the board origin, the same point the Map parts are
		// positioned from.
		Util.SetLabelInfo(desc, Localization.Get(desc_key), depth + 2, new Vector3(0f, 0f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(desc);
		desc.overflowMethod = UILabel.Overflow.ShrinkContent;
		desc.SetDimensions(500, 100);



		return board;
	}
	
	/// <summary>
	/// アイテム入手画面のパーツを作成.
	/// </summary>
	private UISprite CreateFlickBoard(out UIImageButton CancelButton)
	{
		// Uses the same depth stacking as the lottery board, but the board is 370 tall, with the
		// title raised to y 165 and the button placed near the bottom edge.
		int depth = mBaseDepth + 5;

		UISprite board = Util.CreateSprite("Board", mFrontPanel.gameObject, atlas);
		Util.SetSpriteInfo(board, "45", depth + 1, new Vector3(0, 0, 0), Vector3.one, false);
		board.type = UIBasicSprite.Type.Sliced;
		board.SetDimensions(580, 370);

		// 前面暗幕を設置
		UISprite FilterPanel = Util.CreateSprite("Filter", board.gameObject, atlas_fade);
		Util.SetSpriteInfo(FilterPanel, "2", depth + 0, new Vector3(0f, 0f, 0f), Vector3.one, false);
		FilterPanel.type = UIBasicSprite.Type.Sliced;
		FilterPanel.SetDimensions(3000, 3000);
		FilterPanel.color = new Color(0f, 0f, 0f, 0.5f);
		NGUITools.AddWidgetCollider(FilterPanel.gameObject);

		// 称号部
		UISprite title = Util.CreateSprite("Title", board.gameObject, atlas);
		Util.SetSpriteInfo(title, "46", depth + 1, new Vector3(0, 165, 0), Vector3.one, false);
		UILabel sub_title = Util.CreateLabel("Subject", title.gameObject, font);
		Util.SetLabelInfo(sub_title, Localization.Get("SeasonEvent_Tutorial_Flick_Title"), depth + 2, Vector3.zero, 34, 0, 0, UIWidget.Pivot.Center);
		sub_title.color = Color.white;
		sub_title.overflowMethod = UILabel.Overflow.ShrinkContent;
		sub_title.SetDimensions(270, REWARD_HEIGHT);

		// OKボタン
		CancelButton = Util.CreateJellyImageButton("Tap", board.gameObject, atlas);
		// The same sprite serves as the normal, hover and pressed image.
		string f = "113";
		Util.SetImageButtonInfo(CancelButton, f, f, f, depth + 2, new Vector3(0f, -220f, 0f), Vector3.one);
		Util.AddImageButtonMessage(CancelButton, gameObject, "OnPopupBoardCancelPushed", UIButtonMessage.Trigger.OnClick);
		// The button starts disabled, so OnPopupBoardCancelPushed ignores taps until something
		// enables it.
		CancelButton.GetComponent<JellyImageButton>().SetButtonEnable(false);

		// カーソル
		UISprite myCursor = Util.CreateSprite("TapCursor", board.gameObject, atlas_hud);
		Util.SetSpriteInfo(myCursor, "166", depth + 3, new Vector3(0f, 40f, 0f), Vector3.one, false);

		// アニメ用矢印
		UISprite myArrow1 = Util.CreateSprite("Arrow1", board.gameObject, atlas);
		Util.SetSpriteInfo(myArrow1, "60", depth + 2, new Vector3(-150f, 40f, 0f), Vector3.one, false);
		UISprite myArrow2 = Util.CreateSprite("Arrow2", board.gameObject, atlas);
		Util.SetSpriteInfo(myArrow2, "60", depth + 2, new Vector3(150f, 40f, 0f), Vector3.one, false);
		// The right arrow is turned 180 degrees so the pair mirrors each other around the cursor.
		myArrow2.gameObject.transform.localRotation = Quaternion.Euler(0, 0, 180);

		// The coroutine runs on this dialog, not the board. After the board is destroyed it keeps
		// going until it sees a destroyed cursor or arrow, which compares equal to null, and then
		// exits.
		StartCoroutine(MapChangeTutorialEvent(myCursor, myArrow1, myArrow2));

		// 文言
		UILabel desc = Util.CreateLabel("Desc", board.gameObject, font);
		// mBaseDepth + 7 equals depth + 2, the same layer as the title label.
		Util.SetLabelInfo(desc, Localization.Get("SeasonEvent_Tutorial_Flick_Desc"), mBaseDepth + 7, new Vector3(0f, -115f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(desc);
		desc.overflowMethod = UILabel.Overflow.ShrinkContent;
		desc.SetDimensions(500, 65);

		return board;
	}

	/// <summary>
	/// 画面下部のタップ説明アニメーション.
	/// </summary>
	private IEnumerator MapChangeTutorialEvent(UISprite Cursor, UISprite Arrow1, UISprite Arrow2)
	{
		// Holds the two swipe directions, 60 units to either side on x, used by the second phase.
		Vector3[] Offset = new Vector3[]{
				new Vector3(60, 0, 0),
				new Vector3(-60, 0, 0)
			};

		// Captured once; the swipe phase measures every position from this start point (y 40 on
		// the flick board).
		Vector3 BasePos = Cursor.gameObject.transform.localPosition;
		
		// Waits 1.4 seconds before the first demonstration.
		yield return new WaitForSeconds(0.1f * 14);

		// Nothing in this loop ends it normally; it stops only through the null checks or when the
		// dialog stops or disables its coroutines.
		while (true) {
			int index = 0;
			float time = 0;

			//カーソルをスクロールするアニメーション
			while (index < 2) {
				UISprite TargetSprite;
				if (index == 0)
					TargetSprite = Arrow1;
				else
					TargetSprite = Arrow2;

				if (Cursor != null) {
					Cursor.gameObject.transform.localPosition = TargetSprite.transform.localPosition;
					NGUITools.SetActive(Cursor.gameObject, true);
				}

				time = 0;
				while (time < 0.2f) {
					if (Cursor == null) yield break;
					// Press dip: the scale is 1 at time 0, about 0.9 at 0.1 s, and back to 1 at
					// 0.2 s.
					float rate = 1.0f - 0.1f * Mathf.Sin(Mathf.PI * time / 0.2f);
					Cursor.gameObject.transform.localScale = new Vector3(rate, rate, 1);

					yield return null;
					time += Time.deltaTime;
				}
				if (Cursor != null)
					Cursor.gameObject.transform.localScale = Vector3.one;

				time = 0;
				while (time < 0.7f) {
					if (TargetSprite == null) yield break;
					// rate is a half-sine envelope over 0.7 s, and rate2 swings through 1.5 cosine
					// cycles. At about 0.233 s, rate is 0.866 and rate2 is -1, so the arrow scales
					// to 1.17 wide by 0.83 tall.
					float rate = Mathf.Sin(Mathf.PI * time / 0.7f);
					float rate2 = Mathf.Cos(3 * Mathf.PI * time / 0.7f);
					TargetSprite.gameObject.transform.localScale = new Vector3(1f - 0.2f * rate * rate2, 1f + 0.2f * rate * rate2, 1f);

					yield return null;
					time += Time.deltaTime;
				}
				// Resets the scale because the last frame rarely lands exactly on the envelope's
				// zero.
				if (TargetSprite != null)
					TargetSprite.gameObject.transform.localScale = Vector3.one;

				yield return new WaitForSeconds(0.1f * 2);
				index++;
			}

			// Phase two: for each direction, the cursor starts at BasePos minus the offset,
			// presses, and slides across.
			index = 0;
			time = 0;
			while(index < Offset.Length) { 
				if (Cursor != null) {
					Cursor.gameObject.transform.localPosition = BasePos - Offset[index];
					NGUITools.SetActive(Cursor.gameObject, true);
				}

				yield return new WaitForSeconds(0.1f);
				time = 0;
				while (time < 0.1f) {
					if (Cursor == null) yield break;
					// Quarter-sine press: the scale eases from 1 to about 0.9 and stays there
					// while the cursor slides, until it is reset after the slide.
					float rate = 1 - 0.1f * Mathf.Sin(0.5f * (Mathf.PI * time / 0.1f));
					Cursor.gameObject.transform.localScale = new Vector3(rate, rate, 1);

					yield return null;
					time += Time.deltaTime;
				}

				yield return new WaitForSeconds(0.1f);

				time = 0;
				while (time < 0.7f) {
					if (Cursor == null) yield break;
					// rate runs from 0 at t=0 to 2 at t=0.7, so the position goes from BasePos -
					// Offset to BasePos + Offset. For the first offset, x moves from -60 to +60,
					// accelerating.
					float rate = 2 * (1 - Mathf.Cos(0.5f * (Mathf.PI * time / 0.7f)));
					Cursor.gameObject.transform.localPosition = BasePos + Offset[index] * (rate - 1);

					yield return null;
					time += Time.deltaTime;
				}
				if (Cursor != null) {
					Cursor.gameObject.transform.localScale = Vector3.one;
					// The cursor is hidden between swipes, and phase one shows it again on the
					// next pass.
					NGUITools.SetActive(Cursor.gameObject, false);
				}

				yield return new WaitForSeconds(cPageChangeTime);
				index++;
			}
		}
	}


	#endregion

	#region ###Button Callback###

	/// <summary>
	// フリックタップ板.
	/// </summary>
	public void OnPopupBoardCancelPushed(GameObject go)
	{
		// 無効なら無視
		if (!go.GetComponent<JellyImageButton>().IsEnable())
			return;

		// Clearing mEventWait is the only effect here; the board itself is not removed by this
		// handler.
		mEventWait = false;
	}

	#endregion

	#region ###BINGO EVENT###

	/// <summary>
	/// ビンゴイベント.
	/// </summary>
	/// <returns>The event.</returns>
	private IEnumerator BingoEvent()
	{
		// Holds the line indices completed on the last played page and level.
		List<int> line = mSave.GetBingoLine(mSave.LastPlayPage, mSave.LastPlayLevel);

		yield return new WaitForSeconds(0.2f);

		// ビンゴした列分全て行う
		int bingo_size = mDialogInfo.GetBingoSize(mSave.LastPlayPage);
		// Index mapping with bingo_size 3: 0 to 2 are horizontal, 3 to 5 vertical, 6 is LEFT_UP,
		// and anything higher is RIGHT_UP. Each lamp frame is awaited, so lines light one after
		// another.
		foreach (int index in line) {
			LAMP_FRAME type;
			if (index < bingo_size) {
				type = LAMP_FRAME.HORIZONTAL;
			}
			else if (index < bingo_size * 2) {
				type = LAMP_FRAME.VERTICAL;
			}
			else if (index == bingo_size * 2) {
				type = LAMP_FRAME.LEFT_UP;
			}
			else {
				type = LAMP_FRAME.RIGHT_UP;
			}
			yield return StartCoroutine(CreateBingoLampFrame(type, mSave.LastPlayLevel, bingo_size));
		}

		// The sound and BINGO message play after the lamps even when the line list is empty.
		PlaySE(Res.SOUND_INDEX.SE_BINGO_BINGO, Res.SE_CHANNEL.SPECIAL);
		// 「BINGO!」を表示
		yield return StartCoroutine(CreateEventMessageAnimation(EVENT_STATE.BINGO));

		yield return new WaitForSeconds(0.3f);

		// ビンゴイベント終了
		mBingoFlag = false;
		mState.Change(STATE.EVENT_ROOT);
	}

	/// <summary>
	/// ビンゴコンプリートイベント.
	/// </summary>
	/// <returns>The complete event.</returns>
	private IEnumerator BingoCompleteEvent()
	{
		yield return new WaitForSeconds(0.2f);
		// The cell count for the blink is the number of bingo levels on the last played page.
		int _stageNum = mDialogInfo.StageInfoList[mSave.LastPlayPage].BingoLevelInfoList.Count;
		// 全開放の為に、ステージのセルを全部消す
		yield return StartCoroutine(StartBingoCompleteCellBlink(_stageNum));
		// 全開放メッセージを出し始める
		Coroutine messcoru = StartCoroutine(CreateEventMessageAnimation(EVENT_STATE.BINGO_COMPLETE, 0));
		PlaySE(Res.SOUND_INDEX.SE_BINGO_COMP, Res.SE_CHANNEL.SPECIAL);
		// セルが出終わるまで待つ
		yield return StartCoroutine(WaitBingoCompleteCellBlink());

		// メッセージを最後まで見せる
		yield return messcoru;

		// ビンゴ完了イベント終了
		mAllOpenFlag = false;
		mState.Change(STATE.EVENT_ROOT);
	}

	/// <summary>
	/// Closed callback for the ItemGetEvent dialogs; it returns from STATE.REWARD to the event
	/// root.
	/// </summary>
	private void OnSeasonEventRewardDialogClosed() 
	{
		mState.Change(STATE.EVENT_ROOT);
	}

	/// <summary>
	/// プレゼントの同値判定.
	/// </summary>
	private bool IsEqualGift(GiftItem gift1, GiftItem gift2) {
        // Two gifts match when all five fields are equal, so separate objects with the same
        // content count as the same gift.
        return (gift1.Kind == gift2.Kind) &&
	        (gift1.ItemKind == gift2.ItemKind) && 
	        (gift1.ItemID == gift2.ItemID) &&
	        (gift1.Quantity == gift2.Quantity) &&
	        (gift1.FromName == gift2.FromName);
    }

	/// <summary>
	/// プレゼントリスト内に指定のプレゼントの同値判定.
	/// </summary>
	private bool IsContainGift(List<GiftItem> list, GiftItem gift) {
		// A linear scan; an empty list gives false.
		foreach (GiftItem item in list) {
            if (IsEqualGift(item, gift)) {
                return true;
            }
        }
        return false;
    }
	
	/// <summary>
	/// スタンプイベント.
	/// </summary>
	/// <returns>The event.</returns>
	private IEnumerator StampEvent()
	{
		// The swipe tutorial runs only for the first bingo. The reward list's sorting order is
		// lowered to 400 for the board and then restored to cRewardListSortingOrder.
		if (mFirstBingoFlag) {
			// 一瞬待つ
			yield return new WaitForSeconds(0.3f);

			// 最初のビンゴの為のチュートリアル(横スワイプ説明)
			// スタンプイベントが終わるまで、セルの上から、スタンプの周りの暗幕前面まで下げる
			mRewardList.SetSortingOrder(400);
			// ポップアップボード作成
			yield return StartCoroutine(PopUpBoardEvent(BOARD_TYPE.TUTO_STAMP, false, STATE.EVENT_ROOT, 0.5f));
			mRewardList.SetSortingOrder(cRewardListSortingOrder);
			yield return new WaitForSeconds(0.3f);
		}

		float time = 0f;
		float oldTime = 0f;
		// Stamps are replayed from LastBingoNum+1 up to bingoNum inclusive; for example,
		// LastBingoNum 2 and bingoNum 4 replay stamps 3 and 4. Stamp takes the zero-based index
		// and returns the scroll distance still to apply.
		int bingoNum = mSave.GetAllBingoNum();
		int bingoMax = mSave.GetAllBingoMax();
		// ビンゴした数×行う
		for (int i = mSave.LastBingoNum + 1; i < bingoNum + 1; i++) {
			// 次のスタンプマスが中央に来るようにスクロール
			float moveX = mRewardList.Stamp(i - 1);
			yield return new WaitForSeconds(0.5f);//今スタンプの上にスタンプが乗った、をフォーカスした直後にビンゴ演出を出している

			// NEWスタンプの場合
			if (giftTable.ContainsKey(i) && mGiftItemList != null) {
				// giftTable is keyed by stamp number; a stamp without an entry falls to the
				// sheet-unlock branch below.
				LineRewardInfo lrinfo = giftTable [i];
				if (mDialogInfo.RewardList.ContainsKey(lrinfo.RewardIndex)) {
					GiftItem gf = mDialogInfo.RewardList [lrinfo.RewardIndex].Gift;
					// パートナーの場合、メイン報酬はウェディングアイテムの場合は、本来のパートナー報酬を探して、あればそれの報酬、なければなにもなし.

					// パートナーの時のためのチェック処理追加.
					bool bPartner = (gf.GiftKind == GiftKind.ACCESSORIES && gf.ItemKind == 2);
					// Non-partner rewards are always shown. A partner reward is shown only if it
					// is in the received list; otherwise the AltRewardIndex gift is tried, and if
					// neither was received no popup appears.
					bool containreward = true;
					if (bPartner) {
						// キャンペーン等で既に同じパートナーをもっている場合がある事を想定して入っている判定.
						// 上記のケースの場合、後に続く代替報酬のコインを表示する為の判定.
						containreward = IsContainGift(mGiftItemList, gf);
						if (!containreward) {
							// 代替アセットがあるなら、こちらの判定.
							if (mDialogInfo.RewardList.ContainsKey (lrinfo.AltRewardIndex)) {
								gf = mDialogInfo.RewardList[lrinfo.AltRewardIndex].Gift;
								containreward = IsContainGift(mGiftItemList, gf);
							}
						}
					}

					// 報酬画面のスクロールが終わった後
					if (containreward) {
						// One of three dialogs is chosen: partner share, infinite heart for the
						// Kind 4 / ItemKind 7 pair, or the celebrate dialog. Each sets
						// bStampDialogClosed from its closed callback, which the loop below polls
						// each frame.
						yield return new WaitForSeconds(0.35f);
						bool bStampDialogClosed = false;
						if (mGame.Gift.IsPartner(gf)) {
							var panelPtn = Util.CreateGameObject("PartnerShareDialogDialog", mFrontPanel.gameObject)
								.AddComponent<PartnerShareDialogDialog>();
							panelPtn.Init(gf.ItemID, 400, 0);
							panelPtn.SetClosedCallback(() => bStampDialogClosed = true);
							panelPtn.SetBaseDepth(mBaseDepth + CELL_DIV_WIDTH);
						}
						// スタミナプレゼントである場合(ゴールデンビンゴタイプのプレゼント素材)
						else if (gf != null && (gf.Kind == 4 && gf.ItemKind == 7)) {
							var panelInfiniteHeart = Util.CreateGameObject("InfiniteHeartRewardDialog", mFrontPanel.gameObject)
								.AddComponent<InfiniteHeartRewardDialog>();
							panelInfiniteHeart.Init(gf.Quantity,
								Localization.Get("BingoInfinityHeartReward_Desc"), 
								() => bStampDialogClosed = true
							);
							panelInfiniteHeart.SetBaseDepth(mBaseDepth + 5);
						}
						else {
							// レアメダルプレゼントを表示(ゴールデンビンゴタイプのプレゼント素材)
							var giftlist = new List<GiftItem>();
							giftlist.Add(gf);
							SeasonEventCelebrateDialog dialog = Util.CreateGameObject("SeasonEventCelebrateDialog", mFrontPanel.gameObject).AddComponent<SeasonEventCelebrateDialog>();
							dialog.Init(giftlist, false);
							dialog.SetClosedCallback(() => bStampDialogClosed = true);
							dialog.SetBaseDepth(mBaseDepth + 5);
						}

						// プレゼント画面の終了待ち
						while (!bStampDialogClosed) { yield return null; }
						// メイン報酬が○○コインの場合、正規のパートナー表示に切り替える
						// ウエディング対策
						if (bPartner) {
							// After a partner popup, the main reward sprite is swapped, and the
							// next stamp after i (below bingoMax) whose reward IsPartner is
							// searched for. nextIndex stays -1 when none is found.
							Util.SetSpriteImageName(mMainRewardSprite, GetPartnerSpriteName (bingoMax));

							int nextIndex = -1;
							for (int j = i+1; j < bingoMax; j++) {
								if (giftTable.ContainsKey (j)) {
									LineRewardInfo nextInfo = giftTable [j];
									if (mDialogInfo.RewardList.ContainsKey(nextInfo.RewardIndex) && mDialogInfo.RewardList[nextInfo.RewardIndex].IsPartner) {
										nextIndex = j;
										break;
									}
								}
							}
							UpdatePatnerRewardText (nextIndex);
						}
					}
				}

				// メダル獲得がある場合はメダル獲得ポップアップを表示(ゴールデンビンゴタイプのプレゼント素材)
				if (lrinfo.GainMedal > 0) {
					yield return new WaitForSeconds(0.35f);
					bool gainMedalDialogClose = false;
					MedalGainDialog dialog = Util.CreateGameObject("SeasonEventMedalGAinDialog", mFrontPanel.gameObject).AddComponent<MedalGainDialog>();
					dialog.Init(
						(MedalGainDialog.SELECT_ITEM item) => { gainMedalDialogClose = true; },
						MedalGainDialog.GainType.BingoLine,
						mGame.mBeforeGainMedal,
						lrinfo.GainMedal,
						0, // 無料回復数 
						mGame.mPlayer.Medal,
						i
					);
					// Base depth is a fixed 65, not relative to mBaseDepth.
					dialog.SetBaseDepth(65);
					// Init runs before this addition, so the dialog receives the medal count from
					// before this line's gain.
					mGame.AddBeforeGainMedal (lrinfo.GainMedal);

					// ポップアップの終了待ち
					while (!gainMedalDialogClose) yield return null;
				}
			}
			// 次の設定に進めたスタンプ数の場合
			else {
				// When a stamp count matches a page's OpenNum, the unlock board is shown once; the
				// break stops further matches.
				for (int page = 0; page < mDialogInfo.StageInfoList.Count; page++) {
					if (mDialogInfo.StageInfoList[page].OpenNum == i) {
						yield return new WaitForSeconds(0.35f);
						yield return StartCoroutine(PopUpBoardEvent(BOARD_TYPE.UNLOCK_SHEET, false, STATE.EVENT_ROOT, 0.5f));
						break;
					}
				}
			}


			// マスの内容を更新
			UpdateBingoRewardText(i);

			// 残りフレーム分のスクロールを、ここまでのスクロール時間に従い行う、更新文言のため.
			float moveXCount = moveX;

			// Finishes the returned scroll over 0.2 s, proportional to elapsed time. moveXCount
			// tracks the remainder so the final call makes the total exactly moveX. For example,
			// with moveX 100, a first frame of 0.05 s scrolls 25. A non-positive moveX skips the
			// loop and is applied in one step.
			time = 0f;
			oldTime = 0f;
			while (time < 0.2f) {
				if (moveX > 0) {
					float h = (time - oldTime) / 0.2f * moveX;
					mRewardList.Scroll(-h);
					moveXCount -= h;
				}

				yield return null;

				oldTime = time;
				time += Time.deltaTime;
			}
			// 残りのスクロール値を適用.
			mRewardList.Scroll(-moveXCount);
		}
		// Touch on the reward list is re-enabled only after every stamp has been processed.
		mRewardList.EnableTouch(true);
		// スタンプイベント終了
		mStampFlag = false;
		mState.Change(STATE.EVENT_ROOT);
	}
	// アイテム入手(ポップアップ表示).
	private IEnumerator ItemGetEvent()
	{
		// A null or empty gift list goes straight back to the event root without a dialog.
		if (mGiftItemList == null) {
			mbItemGet = false;
			mState.Change(STATE.EVENT_ROOT);
			yield break;
		}
		if (mGiftItemList.Count == 0) {
			mbItemGet = false;
			mState.Change(STATE.EVENT_ROOT);
			yield break;
		}

		// Only the first partner gift is shown when one exists; the other gifts are not shown by
		// this path. Otherwise the celebrate dialog lists every gift.
		var partnerGift = mGiftItemList.FirstOrDefault (gift => mGame.Gift.IsPartner(gift));
		if (partnerGift != null)
		{
			var panelPtn = Util.CreateGameObject("PartnerShareDialogDialog", mFrontPanel.gameObject)
				.AddComponent<PartnerShareDialogDialog>();
			panelPtn.Init(partnerGift.ItemID, 400, 0);
			panelPtn.SetClosedCallback(OnSeasonEventRewardDialogClosed);
			panelPtn.SetBaseDepth(mBaseDepth + CELL_DIV_WIDTH);
		}
		else
		{
			// もらったアイテムを表示
			SeasonEventCelebrateDialog dialog = Util.CreateGameObject("SeasonEventCelebrateDialog", mFrontPanel.gameObject).AddComponent<SeasonEventCelebrateDialog>();
			dialog.Init(mGiftItemList, false);
			dialog.SetClosedCallback(OnSeasonEventRewardDialogClosed);
			dialog.SetBaseDepth(mBaseDepth + 5);
		}

		mbItemGet = false;
		// The state stays at REWARD until OnSeasonEventRewardDialogClosed moves it back.
		mState.Change(STATE.REWARD);

		yield break;
	}

	/// <summary>
	/// スターコンプリートイベント.
	/// </summary>
	/// <returns>The complete event.</returns>
	private IEnumerator StarCompleteEvent()
	{
		yield return new WaitForSeconds(0.2f);

		int bingo_size = mDialogInfo.GetBingoSize(mSave.LastPlayPage);
		// LAMP_FRAME.ALL lights the whole sheet at once instead of line by line.
		yield return StartCoroutine(CreateBingoLampFrame(LAMP_FRAME.ALL, mSave.LastPlayLevel, bingo_size));
		PlaySE(Res.SOUND_INDEX.SE_BINGO_COMP, Res.SE_CHANNEL.SPECIAL);
		// 全開放メッセージを出し続ける
		yield return StartCoroutine(CreateEventMessageAnimation(EVENT_STATE.STAR_COMPLETE));

		yield return new WaitForSeconds(0.1f);

		//スターを完了した報酬を表示
		if (mSelectPageNo < mDialogInfo.StarRewardList.Count) {
			if(mDialogInfo.RewardList.ContainsKey(mDialogInfo.StarRewardList[mSelectPageNo].RewardIndex)) {
				var giftList = new List<GiftItem>();
				GiftItem gift = mDialogInfo.RewardList[mDialogInfo.StarRewardList[mSelectPageNo].RewardIndex].Gift;
				giftList.Add(gift);
				bool bStampDialogClosed = false;
				SeasonEventCelebrateDialog dialog = Util.CreateGameObject("SeasonEventCelebrateDialog", mFrontPanel.gameObject).AddComponent<SeasonEventCelebrateDialog>();
				// ゴールデンパズルのスターコンプの報酬がスタミナである場合(ゴールデンビンゴタイプのプレゼント素材)
				if (gift != null && (gift.Kind == 4 && gift.ItemKind == 7)) {
					dialog.Init(giftList, Localization.Get("SeasonEvent_RewardStarCompTitle"), 
						Localization.Get("SeasonEvent_InfiniteHeartRewardDesc"));
				}
				else {
					dialog.Init(giftList, true);
				}
				dialog.SetClosedCallback(() => bStampDialogClosed = true);
				dialog.SetBaseDepth(mBaseDepth + 5);

				// プレゼント画面の終了待ち
				while (!bStampDialogClosed) { yield return null; }
			}

			// メダル獲得がある場合はメダル獲得ポップアップを表示(ゴールデンビンゴタイプのプレゼント素材)
			if (mDialogInfo.StarRewardList[mSelectPageNo].GainMedalNum > 0) {
				bool gainMedalDialogClose = false;
				MedalGainDialog dialog = Util.CreateGameObject("SeasonEventMedalGAinDialog", mFrontPanel.gameObject).AddComponent<MedalGainDialog>();
				dialog.Init(
					(MedalGainDialog.SELECT_ITEM i) => { gainMedalDialogClose = true; },
					MedalGainDialog.GainType.EventStarReward,
					mGame.mBeforeGainMedal,
					mDialogInfo.StarRewardList[mSelectPageNo].GainMedalNum,
					0, // 無料回復数 
					mGame.mPlayer.Medal,
					0
				);
				dialog.SetBaseDepth(65);
				mGame.AddBeforeGainMedal (mDialogInfo.StarRewardList[mSelectPageNo].GainMedalNum);

				// ポップアップの終了待ち
				while (!gainMedalDialogClose) yield return null;

			}

		}

		// スターコンプリートイベント終了
		mStarCompFlag = false;
		mState.Change(STATE.EVENT_ROOT);
	}

	/// <summary>
	/// リーチイベント.
	/// </summary>
	/// <returns>The event.</returns>
	private IEnumerator ReachEvent()
	{
		// Each inner list describes one reach line for the last played page and level; the blink
		// coroutine consumes them all before the sound.
		List<List<int>> reach_data = mSave.GetReachLine(mSave.LastPlayPage, mSave.LastPlayLevel);

		// 1マスずつ点滅
		yield return StartCoroutine(BingoReachCellBlink(reach_data));

		PlaySE(Res.SOUND_INDEX.SE_BINGO_REACH, Res.SE_CHANNEL.SPECIAL);
		// 「リーチ入りました」を表示
		yield return StartCoroutine(CreateEventMessage(mDialogInfo.skin[EvSkin.REACH_MSG]));

		yield return new WaitForSeconds(0.3f);

		// リーチイベント終了
		mReachFlag = false;
		mState.Change(STATE.EVENT_ROOT);
	}

	/// <summary>
	/// ビンゴ、フルビンゴ等のメッセージ表示.
	/// </summary>
	/// <returns>The event.</returns>
	private IEnumerator CreateEventMessageAnimation(EVENT_STATE eventState, float ofsY = 0f)
	{
		// A 3000x3000 collider on the message object swallows touches until the animation ends and
		// the object is destroyed.
		UISsSprite MessageAnim = Util.CreateGameObject("MessageAnim", mFrontPanel.gameObject).AddComponent<UISsSprite>();
		BoxCollider MessageAnimCollider = MessageAnim.gameObject.AddComponent<BoxCollider>();
		MessageAnimCollider.center = new Vector3(0, 0, 0);
		MessageAnimCollider.size = new Vector3(3000, 3000, 1f);

		// STAR_COMPLETE and any unlisted state both play the TEXT_COMP animation.
		switch(eventState)
		{
			case EVENT_STATE.BINGO:
				MessageAnim.Animation = LoadAnimation(EVENT1_ANIM_INDEX.TEXT_BINGO);
				break;
			case EVENT_STATE.BINGO_COMPLETE:
				MessageAnim.Animation = LoadAnimation(EVENT1_ANIM_INDEX.TEXT_SHEET);
				break;
			case EVENT_STATE.STAR_COMPLETE:
			default:
				MessageAnim.Animation = LoadAnimation(EVENT1_ANIM_INDEX.TEXT_COMP);
				break;
		}

		MessageAnim.transform.localPosition = new Vector3(0, 20f + ofsY, 0);
		MessageAnim.depth = mBaseDepth + 5;
		// Plays once, then the loop polls IsAnimationFinished every frame before destroying the
		// object.
		MessageAnim.PlayCount = 1;
		MessageAnim.Play();

		while (!MessageAnim.IsAnimationFinished())
		{
			yield return null;
		}

		Destroy(MessageAnim.gameObject);
		yield break;
	}

	/// <summary>
	/// ビンゴ、フルビンゴ等のメッセージ表示.
	/// </summary>
	/// <returns>The event.</returns>
	private IEnumerator CreateEventMessage(string spriteName, float ofsY = 0f)
	{
		// The sprite hangs from the dialog's own gameObject, not mFrontPanel, at y -250 plus ofsY,
		// above the cell layer.
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.EVENT);
		UISprite MsgSprite = Util.CreateSprite("Bingo_Message", gameObject, atlas);
		Util.SetSpriteInfo(MsgSprite, spriteName, mBaseDepth + CELL_DIV_WIDTH, new Vector3(0f, -250f + ofsY, 0f), new Vector3(1.25f, 1.25f, 1f), false);

		float time = 0f;
		while (time < 1.2f) {
			// The scale angle starts at 65 degrees and caps at 180 at about 0.64 s. The scale is
			// about 2.09 at the start, peaks at 2.2 near 0.14 s, and settles at 1. Alpha reaches
			// full at 0.5 s. The 1.25 scale set at creation is overwritten on the first frame.
			float scale_angle = 65f + 180f * time;
			if (scale_angle > 180f) {
				scale_angle = 180f;
			}
			MsgSprite.transform.localScale = Vector3.one * (1f + 1.2f * Mathf.Sin(scale_angle * Mathf.PI / 180f));

			float alpha_angle = 180f * time;
			if (alpha_angle > 90f) {
				alpha_angle = 90f;
			}
			MsgSprite.color = new Color(1f, 1f, 1f, Mathf.Sin(alpha_angle * Mathf.PI / 180f));

			yield return null;

			time += Time.deltaTime;
		}

		// Over 0.2 s the scale grows to about 1.03 while the alpha angle runs from 90 to 180,
		// which it reaches at 0.18 s, fading the sprite out before it is destroyed.
		time = 0f;
		while (time < 0.2f) {
			MsgSprite.transform.localScale = Vector3.one * (1f + 0.15f * time);

			float alpha_angle = 90f + 500f * time;
			if (alpha_angle > 180f) {
				alpha_angle = 180f;
			}
			MsgSprite.color = new Color(1f, 1f, 1f, Mathf.Sin(alpha_angle * Mathf.PI / 180f));

			yield return null;

			time += Time.deltaTime;
		}

		Destroy(MsgSprite.gameObject);
		yield break;
	}

	/// <summary>
	/// SEの再生.
	/// </summary>
	private void PlaySE(Res.SOUND_INDEX index, Res.SE_CHANNEL cannel = Res.SE_CHANNEL.AUTO, float vol = 1f)
	{
		// The channel enum is passed as an int; callers get AUTO and full volume unless they say
		// otherwise.
		mGame.Sound.PlaySe(index, (int)cannel, vol);
	}

	#endregion
}
