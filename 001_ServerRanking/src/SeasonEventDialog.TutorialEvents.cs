/*
 * Tutorial pop-up boards for the season event dialog: small coroutines show one board each, then
 * return the dialog to STATE.EVENT_ROOT and clear the flag that triggered them. PopUpBoardEvent
 * and PopUpBoardEventFirstLose build a board with CreateGetBoard, scale and fade it in, add the
 * parts marked DispAfter, wait for a tap while mEventWait stays true, then fade the board out and
 * destroy it. mEventWait is shared state: the board sets it true on entry, and a tap loop runs
 * until something else clears it. LoadAnimation resolves the event theme's animation folder and
 * caches loaded animations by index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class SeasonEventDialog : DialogBase
{
	/// <summary>
	/// Waits, shows the first-win board, waits again, then changes state itself; the board is
	/// called with IsChangeState false, so it never changes state on its own.
	/// </summary>
	private IEnumerator FirstWinTutorialEvent()
	{
		yield return new WaitForSeconds(0.3f);
		yield return StartCoroutine(PopUpBoardEvent(BOARD_TYPE.TUTO_FIRSTWIN, false, STATE.EVENT_ROOT, 0.5f));
		yield return new WaitForSeconds(0.3f);
		mState.Change(STATE.EVENT_ROOT);
		mFirstWinFlag = false;
	}

	/// <summary>
	/// Unlike the first-win flow, this one records the FIRSTLOSE tutorial as complete and saves
	/// before returning to EVENT_ROOT.
	/// </summary>
	private IEnumerator FirstLoseTutorialEvent()
	{
		yield return new WaitForSeconds(0.3f);
		yield return StartCoroutine(PopUpBoardEventFirstLose(false, STATE.EVENT_ROOT, 0.5f));
		yield return new WaitForSeconds(0.3f);

		mSave.TutorialComplete(EventSaveData.TUTORIAL_INDEX.FIRSTLOSE);
		mGame.Save();

		mState.Change(STATE.EVENT_ROOT);
		mFirstLoseFlag = false;
	}

	private IEnumerator FirstBingoTutorial()
	{
		yield return new WaitForSeconds(0.3f);
		yield return StartCoroutine(PopUpBoardEvent(BOARD_TYPE.TUTO_BINGO, false, STATE.EVENT_ROOT, 0.5f));
		yield return new WaitForSeconds(0.3f);
		mFirstBingoFlag = false;
		mState.Change(STATE.EVENT_ROOT);
	}

	private IEnumerator FirstSheetOpenEvent()
	{
		// The page number is advanced before the flick board appears, so the MapChangeEvent(NEXT)
		// that follows runs with the new page already selected.
		mSelectPageNo++;
		yield return new WaitForSeconds(0.3f);
		yield return StartCoroutine(PopUpBoardEvent(BOARD_TYPE.FLICK, false, STATE.EVENT_ROOT, 0.5f));
		yield return new WaitForSeconds(0.3f);
		yield return StartCoroutine(MapChangeEvent(CHANGE_TYPE.NEXT));
		mState.Change(STATE.EVENT_ROOT);
		mFirstSheetOpenFlag = false;
	}

	private IEnumerator SheetSelectEvent()
	{
		yield return new WaitForSeconds(0.3f);
		yield return StartCoroutine(PopUpBoardEvent(BOARD_TYPE.TUTO_SHEET, false, STATE.EVENT_ROOT, 0.5f));
		yield return new WaitForSeconds(0.3f);

		mState.Change(STATE.EVENT_ROOT);
		mSheetSelectFlag = false;

		// Completion is saved only after the board is dismissed, so leaving early means the
		// sheet-select tutorial shows again.
		mSave.TutorialComplete(EventSaveData.TUTORIAL_INDEX.SHEETSELECT);
		GameMain gm = GameMain.Instance;
		gm.Save();
	}

	private IEnumerator FirstBingoCompleteEvent()
	{
		yield return new WaitForSeconds(0.3f);
		yield return StartCoroutine(PopUpBoardEvent(BOARD_TYPE.TUTO_FIRSTALLBINGO, false, STATE.EVENT_ROOT, 0.5f));
		yield return new WaitForSeconds(0.3f);
		mState.Change(STATE.EVENT_ROOT);
		mFirstAllOpenFlag = false;
	}

	/// <summary>
	/// Uses the current event's theme data to pick the animation folder.
	/// </summary>
	private SsAnimation LoadAnimation(EVENT1_ANIM_INDEX index)
	{
		return LoadAnimation(index, mGame.GetEventThemeData(mEventInfo.eventBaseInfo));
	}

	private SsAnimation LoadAnimation(EVENT1_ANIM_INDEX index, EventThemeData data)
	{
		// Whenever data is non-null the prefix is at least "Animation/", so the generic folder is
		// used only when no theme data is found.
		string prefix = null;
		if (data != null)
		{
			prefix = "Animation/" + data.Name;
		}
		if (string.IsNullOrEmpty(prefix))
		{
			prefix = "Animation/EventGenericBingo";
		}
		return LoadAnimation(index, prefix);
	}

	/// <summary>
	/// The cache is keyed only by index, not by prefix, so the first animation loaded for an index
	/// is returned for every later prefix.
	/// </summary>
	private SsAnimation LoadAnimation(EVENT1_ANIM_INDEX index, string prefix)
	{
		SsAnimation anim = null;
		// A missing entry or a cached null both trigger a reload. Example: prefix
		// "Animation/EventGenericBingo" and index TAP load "Animation/EventGenericBingo/" followed
		// by EVENT1_ANIM_PATH at TAP's position.
		if (!AnimCache.TryGetValue(index, out anim) || anim == null)
		{
			string path = string.Format("{0}{1}",
				string.IsNullOrEmpty(prefix) ? string.Empty : prefix + "/",
				EVENT1_ANIM_PATH[(int)index]);
			anim = Resources.Load(path, typeof(SsAnimation)) as SsAnimation;
			// Failed loads are not cached, so they are retried on the next call and null is
			// returned meanwhile.
			if (anim != null)
			{
				AnimCache[index] = anim;
			}
		}
		return anim;
	}

	/// <summary>
	/// Places the dialog, plays the JellyDialog open motion if the component exists, polls each
	/// frame until the motion reports finished, then moves to MAP_ENTER_DUMMY_SHEET. Without the
	/// component the loop is skipped and the state changes at once.
	/// </summary>
	private IEnumerator MapEnterEvent()
	{
		this.gameObject.transform.localPosition = new Vector3(0f, 230f, 0f);
		JellyDialog jelly_dialog = this.gameObject.GetComponent<JellyDialog>();
		if (jelly_dialog)
		{
			jelly_dialog.Open(false);
		}
		while (jelly_dialog != null)
		{
			if (jelly_dialog.IsMoveFinished())
			{
				break;
			}
			yield return null;
		}

		mState.Change(STATE.MAP_ENTER_DUMMY_SHEET);
	}
	private IEnumerator PopUpBoardEvent(BOARD_TYPE Type, bool IsChangeState, STATE _nextState, float StayTime = 0.5f)
	{
		Coroutine buttonOut = null;
		Coroutine buttonIn = null;

		// These three types leave the bingo button in place; all others slide it out first, and
		// the 0.29 s pause lets the slide get under way before the board appears.
		if (Type != BOARD_TYPE.TUTO_FIRSTLOTTERY &&
			Type != BOARD_TYPE.TUTO_FIRSTALLBINGO &&
			Type != BOARD_TYPE.UNLOCK_SHEET)
		{
			buttonOut = StartCoroutine(BingoButtonInOut(true));
			yield return new WaitForSeconds(0.29f);
		}

		// Set before the board exists so the tap loop below blocks until the flag is cleared
		// elsewhere; the tap button sends OnPopupBoardCancelPushed to this object.
		mEventWait = true;
		UISprite Board = null;
		UIImageButton CancelButton = null;
		switch (Type)
		{
			case BOARD_TYPE.TUTO_START:
				{
					Board = CreateGetBoard("SeasonEvent_Tutorial_Start_Title", "SeasonEvent_Tutorial_Start_Desc", BoardParts.GetDummyList(), out CancelButton, Type);
				}
				break;
			case BOARD_TYPE.TUTO_FIRSTWIN:
				{
					Board = CreateGetBoard("SeasonEvent_Tutorial_FirstWin_Title", "SeasonEvent_Tutorial_FirstWin_Desc", BoardParts.GetDummyList(), out CancelButton, Type);
				}
				break;
			case BOARD_TYPE.TUTO_FIRSTLOTTERY:
				{
					// This builder returns no cancel button, so for this type the button is
					// created further down instead.
					Board = CreateGetFirstLotteryBoard("SeasonEvent_Tutorial_FirstLottery_Title", "SeasonEvent_Tutorial_FirstLottery_Desc", BoardParts.GetFirstLotteryList());
				}
				break;
			case BOARD_TYPE.TUTO_STAMP:
				{
					Board = CreateGetBoard("SeasonEvent_Tutorial_Stamp_Title", "SeasonEvent_Tutorial_Stamp_Desc", BoardPartsDimention.GetStampList(), out CancelButton, Type);
				}
				break;
			case BOARD_TYPE.TUTO_BINGO:
				{
					Board = CreateGetBoard("SeasonEvent_Tutorial_Bingo_Title", "SeasonEvent_Tutorial_Bingo_Desc", BoardParts.GetBingoList(), out CancelButton, Type);
				}
				break;
			case BOARD_TYPE.TUTO_FIRSTALLBINGO:
				{
					Board = CreateGetBoard("SeasonEvent_Tutorial_FirstAllBingo_Title", "SeasonEvent_Tutorial_FirstAllBingo_Desc", BoardParts.GetDummyList(), out CancelButton, Type);
				}
				break;
			case BOARD_TYPE.LOTTERY:
				{
					Board = CreateGetBoard("SeasonEvent_Tutorial_AutoLottery_Title", "SeasonEvent_Tutorial_AutoLottery_Desc", BoardParts.GetDummyList(), out CancelButton, Type);
				}
				break;
			case BOARD_TYPE.FLICK:
				{
					Board = CreateFlickBoard(out CancelButton);
				}
				break;
			case BOARD_TYPE.TUTO_SHEET:
				{
					Board = CreateGetBoard("SeasonEvent_Tutorial_SheetSelect_Title", "SeasonEvent_Tutorial_SheetSelect_Desc", BoardParts.GetDummyList(), out CancelButton, Type);
				}
				break;
			case BOARD_TYPE.UNLOCK_SHEET:
				{
					Board = CreateGetBoard("", "SeasonEvent_Tutorial_UnlockSheet_Desc", BoardParts.GetUnlockSheetList(), out CancelButton, Type);
				}
				break;
		}

		PlaySE(Res.SOUND_INDEX.SE_BINGO_LAMP, Res.SE_CHANNEL.AUTO, 1.0f);
		float time = 0.0f;
		// Pop-in over 1.2 s. Scale angle runs 65 + 180t and is clamped at 180 (t ≈ 0.64), giving 1
		// + 1.2·sin: about 2.09 at t=0, a peak of 2.2 at t≈0.14, then settling to 1.0. Alpha angle
		// 180t is clamped at 90, so opacity reaches 1 after 0.5 s.
		while (time < 1.2f)
		{
			float scale_angle = 65.0f + (180.0f) * time;
			if (scale_angle > 180.0f)
			{
				scale_angle = 180.0f;
			}
			Board.transform.localScale = Vector3.one * (1f + Mathf.Sin(scale_angle * Mathf.Deg2Rad) * 1.2f);

			float alpha_angle = 180.0f * time;
			if (alpha_angle > 90.0f)
			{
				alpha_angle = 90.0f;
			}
			Board.color = new Color(1f, 1f, 1f, Mathf.Sin(alpha_angle * Mathf.Deg2Rad));
			yield return null;
			time += Time.deltaTime;
		}

		List<BoardParts> list = null;
		List<GameObject> anim_obj_list = null;
		// The same parts list handed to CreateGetBoard is fetched again. Parts it skipped
		// (DispAfter) are drawn now, after the pop-in. FLICK has no case here, so it adds no extra
		// parts.
		switch (Type)
		{
			case BOARD_TYPE.TUTO_START:
				{
					list = BoardParts.GetDummyList();
				}
				break;

			case BOARD_TYPE.TUTO_FIRSTWIN:
				{
					list = BoardParts.GetDummyList();
				}
				break;
			case BOARD_TYPE.TUTO_FIRSTLOTTERY:
				{
					list = BoardParts.GetFirstLotteryList();
				}
				break;
			case BOARD_TYPE.TUTO_STAMP:
				{
					list = BoardPartsDimention.GetStampList();
				}
				break;
			case BOARD_TYPE.TUTO_BINGO:
				{
					list = BoardParts.GetBingoList();
				}
				break;

			case BOARD_TYPE.TUTO_FIRSTALLBINGO:
				{
					list = BoardParts.GetDummyList();
				}
				break;

			case BOARD_TYPE.LOTTERY:
				{
					list = BoardParts.GetDummyList();
				}
				break;
			case BOARD_TYPE.TUTO_SHEET:
				{
					list = BoardParts.GetDummyList();
				}
				break;
			case BOARD_TYPE.UNLOCK_SHEET:
				{
					list = BoardParts.GetUnlockSheetList();
				}
				break;
		}

		if (list != null)
		{
			int base_depth = mBaseDepth + 5;
			anim_obj_list = new List<GameObject>();
			foreach (BoardParts data in list)
			{
				if (!data.DispAfter)
				{
					continue;
				}
				// Parts named "109" become a looping TAP animation instead of a static atlas
				// sprite.
				if (data.SpriteName == "109")
				{
					UISsSprite obj = Util.CreateGameObject("Parts" + list.IndexOf(data), Board.gameObject).AddComponent<UISsSprite>();
					obj.Animation = LoadAnimation(EVENT1_ANIM_INDEX.TAP);
					obj.transform.localPosition = data.Pos;
					obj.transform.localScale = new Vector3(data.Scale, data.Scale, 1.0f);
					obj.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, data.Rot));
					// Parts draw at the board's depth plus one plus their own offset, above the
					// dimming filter.
					obj.depth = base_depth + 1 + data.DepthOffset;
					obj.Play();
					anim_obj_list.Add(obj.gameObject);

				}
				else
				{
					UISprite obj = Util.CreateSprite("Parts" + list.IndexOf(data), Board.gameObject, atlas);
					Util.SetSpriteInfo(obj, data.SpriteName, base_depth + 1 + data.DepthOffset, data.Pos, Vector3.one);
					obj.transform.localScale = new Vector3(data.Scale, data.Scale, 1.0f);
					obj.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, data.Rot));
					// Parts that carry width and height become sliced sprites at that size; plain
					// parts keep the atlas size.
					BoardPartsDimention dim = data as BoardPartsDimention;
					if (dim != null)
					{
						obj.SetDimensions(dim.w, dim.h);
						obj.type = UIBasicSprite.Type.Sliced;
					}
					// Every part added here is tracked so it can be destroyed before the fade-out.
					anim_obj_list.Add(obj.gameObject);
				}
			}
		}

		// The button slide-out must finish before the stay time starts counting.
		if (buttonOut != null)
		{
			yield return buttonOut;
		}
		// Auto-lottery boards skip the stay pause.
		if (Type != BOARD_TYPE.LOTTERY)
		{
			yield return new WaitForSeconds(StayTime);
		}

		//初回抽選対応
		if (Type == BOARD_TYPE.TUTO_FIRSTLOTTERY)
		{
			// The real bingo button is hidden and shrunk to zero, and a tap button using the
			// skin's free-bingo image is placed at its world position in its place.
			NGUITools.SetActive(mBingoButton.gameObject, false);
			if (Type == BOARD_TYPE.TUTO_FIRSTLOTTERY)
			{
				mBingoButton.transform.localScale = Vector3.zero;
			}
			int base_depth2 = mBaseDepth + 5;
			CancelButton = Util.CreateJellyImageButton("Tap", Board.gameObject, atlas);
			string imageName = mDialogInfo.skin[EvSkin.BINGO_BUTTON_FREE];
			Util.SetImageButtonInfo(CancelButton, imageName, imageName, imageName, base_depth2 + 2,
							new Vector3(0, -130, 0), Vector3.one);
			Util.AddImageButtonMessage(CancelButton, gameObject, "OnPopupBoardCancelPushed", UIButtonMessage.Trigger.OnClick);
			// Created disabled like the builder's button; the shared block below enables it.
			CancelButton.GetComponent<JellyImageButton>().SetButtonEnable(false);
			CancelButton.transform.position = mBingoButton.transform.position;
		}

		if (CancelButton != null)
		{
			JellyImageButton cancel_jelly = CancelButton.GetComponent<JellyImageButton>();
			cancel_jelly.SetButtonEnable(true);
			cancel_jelly.Shake();
			// Blocks every frame until mEventWait is cleared elsewhere, normally after a tap.
			while (mEventWait)
			{
				yield return null;
			}
		}

		if (anim_obj_list != null)
		{
			foreach (GameObject obj in anim_obj_list)
			{
				Destroy(obj);
			}
		}
		// Same exclusion list as the slide-out, so the button returns only for types that removed
		// it.
		if (Type != BOARD_TYPE.TUTO_FIRSTLOTTERY &&
			Type != BOARD_TYPE.TUTO_FIRSTALLBINGO &&
			Type != BOARD_TYPE.UNLOCK_SHEET)
		{
			buttonIn = StartCoroutine(BingoButtonInOut(false));
		}

		time = 0.0f;
		// Fade-out over 0.2 s: scale grows slightly to about 1.03, while alpha angle 90 + 500t
		// reaches 180 at t=0.18, taking opacity from 1 to 0.
		while (time < 0.2f)
		{
			Board.transform.localScale = Vector3.one * (1f + time * 0.15f);

			float alpha_angle = 90.0f + (500f) * time;
			if (alpha_angle > 180.0f)
			{
				alpha_angle = 180.0f;
			}
			Board.color = new Color(1f, 1f, 1f, Mathf.Sin(alpha_angle * Mathf.Deg2Rad));
			yield return null;
			time += Time.deltaTime;
		}
		Destroy(Board.gameObject);

		if (buttonIn != null)
		{
			yield return buttonIn;
		}
		if (IsChangeState)
		{
			mState.Change(_nextState);
		}
		// With no tap button there was no wait loop, so the flag is cleared here to release
		// anything waiting on it.
		if (CancelButton == null)//自動メッセージ時はここで終了
		{
			mEventWait = false;
		}
	}

	/// <summary>
	/// Variant for the first loss: it shows the bingo button and background above the dimming
	/// filter, shows the tap cue for 2 s, puts everything back, then reveals the tap button.
	/// </summary>
	private IEnumerator PopUpBoardEventFirstLose(bool IsChangeState, STATE _nextState, float StayTime = 0.5f)
	{
		BOARD_TYPE Type = BOARD_TYPE.TUTO_FIRSTLOSE;
		Coroutine buttonIn = null;

		mEventWait = true;
		UISprite Board = null;
		UIImageButton CancelButton = null;
		Board = CreateGetBoard("SeasonEvent_Tutorial_FirstLose_Title", "SeasonEvent_Tutorial_FirstLose_Desc", BoardParts.GetDummyList(), out CancelButton, Type);
		// Raised 128 units, presumably to leave room below for the bingo button shown during the
		// explanation.
		Board.transform.localPosition = new Vector3(Board.transform.localPosition.x, Board.transform.localPosition.y + 128.0f, Board.transform.localPosition.z);

		//チュートリアルのタップ後に押すためオブジェクト自体を非表示に
		if (CancelButton != null)
		{
			NGUITools.SetActive(CancelButton.gameObject, false);
		}

		// Same 1.2 s pop-in curve as PopUpBoardEvent.
		PlaySE(Res.SOUND_INDEX.SE_BINGO_LAMP, Res.SE_CHANNEL.AUTO, 1.0f);
		float time = 0.0f;
		while (time < 1.2f)
		{
			float scale_angle = 65.0f + (180.0f) * time;
			if (scale_angle > 180.0f)
			{
				scale_angle = 180.0f;
			}
			Board.transform.localScale = Vector3.one * (1f + Mathf.Sin(scale_angle * Mathf.Deg2Rad) * 1.2f);

			float alpha_angle = 180.0f * time;
			if (alpha_angle > 90.0f)
			{
				alpha_angle = 90.0f;
			}
			Board.color = new Color(1f, 1f, 1f, Mathf.Sin(alpha_angle * Mathf.Deg2Rad));
			yield return null;
			time += Time.deltaTime;
		}


		//説明の為、ビンゴボタンアニメーションなどを表示
		mBingoButton.transform.parent = mFrontPanel.transform;
		// The raised depth must be undone by the same amount later; the bingo button gets
		// CELL_DIV_WIDTH and the background objects CELL_DIV_WIDTH + 5.
		mBingoButton.target.depth += CELL_DIV_WIDTH;
		NGUITools.SetActive(mBingoButton.gameObject, false);
		// Turning the object off and on makes it refresh after the parent change.
		NGUITools.SetActive(mBingoButton.gameObject, true);
		mBGAnim.transform.parent = mFrontPanel.transform;
		mBGMachine.transform.parent = mFrontPanel.transform;
		mBGAnim.depth += CELL_DIV_WIDTH + 5;
		mBGMachine.depth += CELL_DIV_WIDTH + 5;

		//親を変えると止まることがあるので対応
		float animflame = mBGAnim.AnimFrame;
		NGUITools.SetActive(mBGAnim.gameObject, false);
		NGUITools.SetActive(mBGMachine.gameObject, false);
		NGUITools.SetActive(mBGAnim.gameObject, true);
		NGUITools.SetActive(mBGMachine.gameObject, true);
		// The saved frame is restored after reactivation so the background animation resumes where
		// it was.
		mBGAnim.AnimFrame = animflame;
		mBGAnim.Play();


		//ボタンを押すと明示的にビンゴが動くように見せる
		buttonIn = StartCoroutine(BingoButtonInFirtLoseEvent());

		if (buttonIn != null)
		{
			yield return buttonIn;
		}

		List<BoardParts> list = null;
		List<GameObject> anim_obj_list = null;
		UISsSprite TapAnime = null;

		list = BoardParts.GetFirstLoseList();
		if (list != null)
		{
			int base_depth = mBaseDepth + 5;
			anim_obj_list = new List<GameObject>();
			foreach (BoardParts data in list)
			{
				if (!data.DispAfter)
				{
					continue;
				}
				if (data.SpriteName == "109")
				{
					UISsSprite obj = Util.CreateGameObject("Parts" + list.IndexOf(data), Board.gameObject).AddComponent<UISsSprite>();
					obj.Animation = LoadAnimation(EVENT1_ANIM_INDEX.TAP);
					obj.transform.localPosition = data.Pos;
					obj.transform.localScale = new Vector3(data.Scale, data.Scale, 1.0f);
					obj.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, data.Rot));
					obj.depth = base_depth + 1 + data.DepthOffset;
					obj.Play();
					anim_obj_list.Add(obj.gameObject);
					// The animated tap cue is kept so it can be hidden alone when the 2 s display
					// ends.
					TapAnime = obj;
				}
				else
				{
					UISprite obj = Util.CreateSprite("Parts" + list.IndexOf(data), Board.gameObject, atlas);
					Util.SetSpriteInfo(obj, data.SpriteName, base_depth + 1 + data.DepthOffset, data.Pos, Vector3.one);
					obj.transform.localScale = new Vector3(data.Scale, data.Scale, 1.0f);
					obj.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, data.Rot));
					BoardPartsDimention dim = data as BoardPartsDimention;
					if (dim != null)
					{
						obj.SetDimensions(dim.w, dim.h);
						obj.type = UIBasicSprite.Type.Sliced;
					}
					anim_obj_list.Add(obj.gameObject);
				}
			}
		}


		//数秒後は自動でビンゴをもとに戻す
		yield return new WaitForSeconds(2f);
		if (TapAnime != null)
		{
			NGUITools.SetActive(TapAnime.gameObject, false);
		}
		// Undoes the front-panel move: parent goes back to this dialog and depths drop by exactly
		// the amounts added earlier.
		mBingoButton.transform.parent = this.gameObject.transform;
		mBingoButton.target.depth -= CELL_DIV_WIDTH;
		NGUITools.SetActive(mBingoButton.gameObject, false);
		NGUITools.SetActive(mBingoButton.gameObject, true);
		mBGAnim.transform.parent = this.gameObject.transform;
		mBGMachine.transform.parent = this.gameObject.transform;
		mBGAnim.depth -= (CELL_DIV_WIDTH + 5);
		mBGMachine.depth -= (CELL_DIV_WIDTH + 5);

		//親を変えると止まることがあるので対応
		animflame = mBGAnim.AnimFrame;
		NGUITools.SetActive(mBGAnim.gameObject, false);
		NGUITools.SetActive(mBGMachine.gameObject, false);
		NGUITools.SetActive(mBGAnim.gameObject, true);
		NGUITools.SetActive(mBGMachine.gameObject, true);
		mBGAnim.AnimFrame = animflame;
		mBGAnim.Play();

		//文字読む余裕を
		yield return new WaitForSeconds(1f);
		// The button was inactive, so one frame passes after reactivating it before it is enabled
		// and shaken.
		if (CancelButton != null)
		{
			NGUITools.SetActive(CancelButton.gameObject, true);
			yield return null;
			JellyImageButton cancel_jelly = CancelButton.GetComponent<JellyImageButton>();
			cancel_jelly.SetButtonEnable(true);
			cancel_jelly.Shake();
			while (mEventWait)
			{
				yield return null;
			}
		}

		if (anim_obj_list != null)
		{
			foreach (GameObject obj in anim_obj_list)
			{
				Destroy(obj);
			}
		}

		// Same 0.2 s fade-out as the general board.
		time = 0.0f;
		while (time < 0.2f)
		{
			Board.transform.localScale = Vector3.one * (1f + time * 0.15f);

			float alpha_angle = 90.0f + (500f) * time;
			if (alpha_angle > 180.0f)
			{
				alpha_angle = 180.0f;
			}
			Board.color = new Color(1f, 1f, 1f, Mathf.Sin(alpha_angle * Mathf.Deg2Rad));
			yield return null;
			time += Time.deltaTime;
		}
		Destroy(Board.gameObject);

		if (IsChangeState)
		{
			mState.Change(_nextState);
		}
		if (CancelButton == null)//自動メッセージ時はここで終了
		{
			mEventWait = false;
		}

	}

	/// <summary>
	/// Builds the board, a dark full-screen filter, an optional title, a disabled tap button, the
	/// parts not marked DispAfter, and the description. The caller must enable the button and
	/// handle the fade.
	/// </summary>
	private UISprite CreateGetBoard(string title_key, string desc_key, List<BoardParts> list, out UIImageButton CancelButton, BOARD_TYPE type)
	{
		// Filter sits at base depth, board and title at +1, and labels and the button at +2.
		int base_depth = mBaseDepth + 5;
		UISprite Board = Util.CreateSprite("Board", mFrontPanel.gameObject, atlas);
		Util.SetSpriteInfo(Board, "45", base_depth + 1, Vector3.zero, Vector3.one);
		Board.type = UIBasicSprite.Type.Sliced;
		Board.SetDimensions(580, 200);

		// A 3000×3000 black sprite at half alpha with a collider dims the screen and catches taps
		// aimed at what lies behind the board.
		UISprite Filter = Util.CreateSprite("Filter", Board.gameObject, atlas_fade);
		Util.SetSpriteInfo(Filter, "2", base_depth, Vector3.zero, Vector3.one);
		Filter.type = UIBasicSprite.Type.Sliced;
		Filter.SetDimensions(3000, 3000);
		Filter.color = new Color(0f, 0f, 0f, 0.5f);
		NGUITools.AddWidgetCollider(Filter.gameObject);

		// An empty title key skips the title block, as the unlock-sheet board does.
		if (!string.IsNullOrEmpty(title_key))
		{
			UISprite TitleBG = Util.CreateSprite("Title", Board.gameObject, atlas);
			Util.SetSpriteInfo(TitleBG, "46", base_depth + 1, new Vector3(0f, 90f, 0f), Vector3.one);
			TitleBG.type = UIBasicSprite.Type.Advanced;
			TitleBG.centerType = UIBasicSprite.AdvancedType.Sliced;
			TitleBG.leftType = UIBasicSprite.AdvancedType.Sliced;
			TitleBG.topType = UIBasicSprite.AdvancedType.Sliced;
			TitleBG.rightType = UIBasicSprite.AdvancedType.Sliced;
			TitleBG.bottomType = UIBasicSprite.AdvancedType.Sliced;
			TitleBG.SetDimensions(350, 80);

			UILabel Title = Util.CreateLabel("Subject", TitleBG.gameObject, font);
			Util.SetLabelInfo(Title, Localization.Get(title_key), base_depth + 2, Vector3.zero, 32, 0, 0, UIWidget.Pivot.Center);
			Title.color = Color.white;
			Title.overflowMethod = UILabel.Overflow.ShrinkContent;
			Title.SetDimensions(320, 32);
		}

		CancelButton = Util.CreateJellyImageButton("Tap", Board.gameObject, atlas);
		string imageName = "113";
		Util.SetImageButtonInfo(CancelButton, imageName, imageName, imageName, base_depth + 2,
						new Vector3(0, -130, 0), Vector3.one);
		Util.AddImageButtonMessage(CancelButton, gameObject, "OnPopupBoardCancelPushed", UIButtonMessage.Trigger.OnClick);
		// Created disabled so the board cannot be dismissed during the pop-in animation.
		CancelButton.GetComponent<JellyImageButton>().SetButtonEnable(false);

		if (list != null)
		{
			// Parts drawn now are grouped under "Map" and are destroyed together with the board;
			// DispAfter parts are left to the caller.
			GameObject MapObj = Util.CreateGameObject("Map", Board.gameObject);

			foreach (BoardParts data in list)
			{
				if (data.DispAfter)//後から描くものはスキップ
				{
					continue;
				}
				if (data.SpriteName == "109")
				{
					UISsSprite obj = Util.CreateGameObject("Parts" + list.IndexOf(data), MapObj.gameObject).AddComponent<UISsSprite>();
					obj.Animation = LoadAnimation(EVENT1_ANIM_INDEX.TAP);
					obj.transform.localPosition = data.Pos;
					obj.transform.localScale = new Vector3(data.Scale, data.Scale, 1.0f);
					obj.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, data.Rot));
					obj.depth = base_depth + 1 + data.DepthOffset;
					obj.Play();
				}
				else
				{
					UISprite obj = Util.CreateSprite("Parts" + list.IndexOf(data), MapObj.gameObject, atlas);
					Util.SetSpriteInfo(obj, data.SpriteName, base_depth + 1 + data.DepthOffset, data.Pos, Vector3.one);
					obj.transform.localScale = new Vector3(data.Scale, data.Scale, 1.0f);
					obj.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, data.Rot));
					BoardPartsDimention dim = data as BoardPartsDimention;
					if (dim != null)
					{
						obj.SetDimensions(dim.w, dim.h);
						obj.type = UIBasicSprite.Type.Sliced;
					}
				}
			}
		}

		UILabel Desc = Util.CreateLabel("Desc", Board.gameObject, font);
		Util.SetLabelInfo(Desc, Localization.Get(desc_key), base_depth + 2, new Vector3(0f, 0f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
		// The description shrinks to fit a 500×100 area rather than overflowing the board.
		SetDialogLabelEffect(Desc);
		Desc.overflowMethod = UILabel.Overflow.ShrinkContent;
		Desc.SetDimensions(500, 100);

		return Board;
	}
}
