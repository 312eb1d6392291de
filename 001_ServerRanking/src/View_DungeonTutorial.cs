/*
 * Shows one tutorial popup board for a dungeon event, waits for a tap, then removes itself. Create
 * adds the component and Init stores the dialog info, atlas, depth, target and callbacks. Start
 * sets mInitEnd once the dialog info is non-null, and PopUpBoardEvent waits on that flag before
 * CreateGetBoard builds the board. The coroutine then animates the board in frame by frame, calls
 * the open callback, optionally points a TutorialArrow at the target and waits until
 * OnCancelPushed clears mEventWait. After that it animates out, calls the close callback and
 * destroys the object. Nothing in the class starts PopUpBoardEvent, so the caller must run it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class View_DungeonTutorial : MonoBehaviour
{
	/// <summary>
	/// Makes a child object named View_DungeonTutorial under parent, adds this component and
	/// initializes it. Nothing is drawn until PopUpBoardEvent runs.
	/// </summary>
	public static View_DungeonTutorial Create(GameObject parent, SeasonEvent5DialogInfo se5di, JALTAROImage atlas, int baseDepth, GameObject target, System.Action<int> playSe, System.Action didOpen, System.Action didClose)
	{
		View_DungeonTutorial instance = Util.CreateGameObject ("View_DungeonTutorial", parent).AddComponent< View_DungeonTutorial >();
		View_DungeonTutorial view = instance.GetComponent<View_DungeonTutorial>();
		view.Init (se5di, atlas, baseDepth, target, playSe, didOpen, didClose);
		return view;
	}

	/// <summary>
	/// Only stores references. A null se5di keeps Start polling forever, so PopUpBoardEvent never
	/// gets past its first wait and no board appears.
	/// </summary>
	public void Init(SeasonEvent5DialogInfo se5di, JALTAROImage atlas, int baseDepth, GameObject target, System.Action<int> playSe, System.Action didOpen, System.Action didClose)
	{
		mDialogInfo = se5di;
		mEventAtlas = atlas;
		mBaseDepth = baseDepth;
		mPlaySeEvent = playSe;
		mDidOpenEvent = didOpen;
		mDidCloseEvent = didClose;
		mTarget = target;
	}

	/// <summary>
	/// Clears the stored references and callbacks when the object goes away, including after
	/// PopUpBoardEvent's final Destroy.
	/// </summary>
	void OnDestroy()
	{
		mDialogInfo = null;
		mEventAtlas = null;
		mTarget = null;
		mCancelButton = null;
		mPlaySeEvent = null;
		mDidOpenEvent = null;
		mDidCloseEvent = null;
	}

	// Use this for initialization
	IEnumerator Start ()
	{
		// Polls once per frame, so Init may run after Start has begun. mInitEnd is the only signal
		// PopUpBoardEvent waits on.
		mInitEnd = false;
		while (mDialogInfo == null) {
			yield return null;
		}
		mInitEnd = true;
	}

	// 獲得ポップアップの作成
	UISprite CreateGetBoard(DungeonTutorial.TYPE type)
	{
		// Builds the popup under this object: a sliced board, a full-screen dimming filter, a
		// title plate with label, a tap button and a description label. The returned board is what
		// PopUpBoardEvent scales and fades.
		JALTAROImage atlas = mEventAtlas;
		JALTAROImage image_filter = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UIFont font = SDGraphics.LoadFont ();

		// Depth layout with mBaseDepth 0: the board is at 6; the title plate, button, description
		// and parts start at 7; the title label is at 8; and the top reward sprites are at 9.
		int baseDepth = mBaseDepth + 5;

		UISprite board = Util.CreateSprite("Board", gameObject, atlas);
		Util.SetSpriteInfo (board, "94", baseDepth + 1, Vector3.zero, Vector3.one, false);
		board.type = UIBasicSprite.Type.Sliced;

		int ypos = 0;
		int addv = 0;
		// ypos is the extra board height reserved for parts. It is 224 for OLDMAP and 164 for the
		// other part types, giving heights of 388 and 328. Without parts it is 20, giving a height
		// of 184.
		if(IsBoardParts(type))
		{// ボードの部品がある場合
			if(type == DungeonTutorial.TYPE.TUTO_OLDMAP)
			{
				ypos = 224;
				addv = 10;
			}
			else
			{
				ypos = 164;
				addv = 10;
			}
			
			board.SetDimensions(580, 164+ypos);

			// Parts get half of the extra height: 112 for OLDMAP, 82 otherwise.
			CreateGetBoardParts(board, baseDepth+2, type, (int)(ypos/2f));
		}
		else
		{// ボードの部品がない場合
			ypos = 20;
			board.SetDimensions(580, 164+ypos);
		}

		// The 3000x3000 half-black sprite dims everything around the popup. It gets a widget
		// collider so touches over its area hit it. For non-wallpaper types its depth is a fixed
		// 70 that does not follow mBaseDepth.
		UISprite filter = Util.CreateSprite("Filter", board.gameObject, image_filter);
		if(type == DungeonTutorial.TYPE.TUTO_WALLPAPER0 ||
		   type == DungeonTutorial.TYPE.TUTO_WALLPAPER1)
		{// 壁紙ゲット時の表示のみエフェクトを光らせるようにフィルタを前面に
			Util.SetSpriteInfo (filter, "2", baseDepth, Vector3.zero, Vector3.one, false);
		}
		else
		{
			Util.SetSpriteInfo (filter, "2", 70, Vector3.zero, Vector3.one, false);
		}
		filter.type = UIBasicSprite.Type.Sliced;
		filter.SetDimensions (3000, 3000);
		filter.color = new Color (0, 0, 0, 0.5f);
		NGUITools.AddWidgetCollider (filter.gameObject);

		// title and subtile hold localization keys, not display text. LASTPLAY0 and LASTPLAY1 set
		// neither key. space_Item only switches the tap button's sprite to "144" from "2".
		string title = string.Empty;
		string subtile = string.Empty;
		bool space_Item = false;
		switch(type)
		{
		case DungeonTutorial.TYPE.TUTO_FIRSTPLAY0:
			title = "SeasonEvent5_Tut_DungeonEnterTitle0";
			subtile = "SeasonEvent5_Tut_DungeonEnter0";
			space_Item = true;
			break;
		case DungeonTutorial.TYPE.TUTO_FIRSTPLAY1:
			title = "SeasonEvent5_Tut_DungeonEnterTitle1";
			subtile = "SeasonEvent5_Tut_DungeonEnter1";
			break;

		case DungeonTutorial.TYPE.TUTO_COOKIE0:
			title = "SeasonEvent5_Tut_InMapGainCookieTitle0";
			subtile = "SeasonEvent5_Tut_InMapGainCookie0";
			space_Item = true;
			break;
		case DungeonTutorial.TYPE.TUTO_COOKIE1:
			title = "SeasonEvent5_Tut_InMapGainCookieTitle1";
			subtile = "SeasonEvent5_Tut_InMapGainCookie1";
			break;


		case DungeonTutorial.TYPE.TUTO_FIRSTGOAL0:
			title = "SeasonEvent5_Tut_FirstGoalTitle0";
			subtile = "SeasonEvent5_Tut_FirstGoal0";
			space_Item = true;
			break;
		case DungeonTutorial.TYPE.TUTO_FIRSTGOAL1:
			title = "SeasonEvent5_Tut_FirstGoalTitle1";
			subtile = "SeasonEvent5_Tut_FirstGoal1";
			break;
			
		case DungeonTutorial.TYPE.TUTO_WALLPAPER0:
			title = "SeasonEvent5_Tut_FirstPieceGetTitle";
			subtile = "SeasonEvent5_Tut_FirstPieceGet0";
			break;
		case DungeonTutorial.TYPE.TUTO_WALLPAPER1:
			title = "SeasonEvent5_Tut_FirstPieceGetTitle";
			subtile = "SeasonEvent5_Tut_FirstPieceGet1";
			break;

		case DungeonTutorial.TYPE.TUTO_NEWMAP:
			title = "SeasonEvent5_Tut_NewMapTitle";
			subtile = "SeasonEvent5_Tut_NewMap0";
			space_Item = true;
			break;

		case DungeonTutorial.TYPE.TUTO_MAPBONUS0:
			title = "SeasonEvent5_Tut_MapBonusTitle0";
			subtile = "SeasonEvent5_Tut_MapBonus0";
			space_Item = true;
			break;
		case DungeonTutorial.TYPE.TUTO_MAPBONUS1:
			title = "SeasonEvent5_Tut_MapBonusTitle1";
			subtile = "SeasonEvent5_Tut_MapBonus1";
			break;

		case DungeonTutorial.TYPE.TUTO_OLDMAP:
			title = "SeasonEvent5_Tut_OldMapTitle";
			subtile = "SeasonEvent5_Tut_OldMap0";
			break;

		case DungeonTutorial.TYPE.TUTO_FIRSTLOSE0:
			title = "SeasonEvent5_Tut_FirstLoseTitle0";
			subtile = "SeasonEvent5_Tut_FirstLose0";
			space_Item = true;
			break;
		case DungeonTutorial.TYPE.TUTO_FIRSTLOSE1:
			title = "SeasonEvent5_Tut_FirstLoseTitle1";
			subtile = "SeasonEvent5_Tut_FirstLose1";
			break;

		case DungeonTutorial.TYPE.TUTO_ROOTCOMP0:
			title = "SeasonEvent5_Tut_RootCpmpTitle0";
			subtile = "SeasonEvent5_Tut_RootCpmp0";
			space_Item = true;
			break;
		case DungeonTutorial.TYPE.TUTO_ROOTCOMP1:
			title = "SeasonEvent5_Tut_RootCpmpTitle1";
			subtile = "SeasonEvent5_Tut_RootCpmp1";
			break;


		case DungeonTutorial.TYPE.TUTO_LASTPLAY0:
			break;
		case DungeonTutorial.TYPE.TUTO_LASTPLAY1:
			break;
		}

		UISprite title_sprite = Util.CreateSprite("Title", board.gameObject, atlas);
		// Positions use integer ypos/2. With ypos 164, the title sits at y 152, the button at -212
		// and the description at 10-82 = -72. Without parts they sit at 80, -140 and -10.
		Util.SetSpriteInfo (title_sprite, "93", baseDepth+2, new Vector3(0, 70+(ypos/2), 0), Vector3.one, false);
		UILabel title_label = Util.CreateLabel("Subject", title_sprite.gameObject, font);
		Util.SetLabelInfo (title_label, Localization.Get (title), baseDepth+3, Vector3.zero, 28, 0, 0, UIWidget.Pivot.Center);
		title_label.color = Color.white;
		title_label.overflowMethod = UILabel.Overflow.ShrinkContent;
		title_label.SetDimensions (320, 28);

		// Kept in a field because PopUpBoardEvent enables it later and OnCancelPushed checks its
		// enabled state.
		mCancelButton = Util.CreateJellyImageButton ("Tap", board.gameObject, atlas);
		if(space_Item)
		{
			Util.SetImageButtonInfo (mCancelButton, "144", "144", "144", baseDepth+2, new Vector3(0, -130-(ypos/2), 0), Vector3.one);
		}
		else
		{
			Util.SetImageButtonInfo (mCancelButton, "2", "2", "2", baseDepth+2, new Vector3(0, -130-(ypos/2), 0), Vector3.one);
		}
		// A click sends the OnCancelPushed message to this object, passing the button's
		// GameObject.
		Util.AddImageButtonMessage (mCancelButton, this.gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
		JellyImageButton cancel_jelly = mCancelButton.GetComponent<JellyImageButton> ();
		// The button starts disabled, so taps are ignored while the board opens and during
		// StayTime.
		cancel_jelly.SetButtonEnable (false);

		UILabel desc_label = Util.CreateLabel("Desc", board.gameObject, font);
		Util.SetLabelInfo (desc_label, Localization.Get (subtile), baseDepth+2, new Vector3(0, addv-(ypos/2), 0), 24, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect (desc_label);
		desc_label.color = Def.DEFAULT_MESSAGE_COLOR;
		desc_label.overflowMethod = UILabel.Overflow.ShrinkContent;
		desc_label.SetDimensions (528, 100);
		desc_label.spacingX = 1;
		desc_label.spacingY = 4;

		return board;
	}

	// ボードの部品を作る必要があるかどうか
	bool IsBoardParts(DungeonTutorial.TYPE type)
	{
		// Lists exactly the four types that CreateGetBoardParts draws. Adding a case in one place
		// without the other leaves either an empty band or parts drawn on a short board.
		switch(type)
		{
		case DungeonTutorial.TYPE.TUTO_FIRSTGOAL0:
		case DungeonTutorial.TYPE.TUTO_WALLPAPER0:
		case DungeonTutorial.TYPE.TUTO_FIRSTPLAY0:
		case DungeonTutorial.TYPE.TUTO_OLDMAP:
			return true;
		default:
			return false;
		}
	}

	// ボードの部品を作る
	void CreateGetBoardParts(UISprite Board, int depth, DungeonTutorial.TYPE type, int ypos)
	{
		// ypos is half the extra height, so parts sit in the upper band. For example, the
		// FIRSTPLAY0 cookie is top-pivoted at y 20+82 = 102 and scaled 1.5.
		switch (type)
		{
		case DungeonTutorial.TYPE.TUTO_FIRSTPLAY0:
			UISprite sp = Util.CreateSprite(
				          "Cookie",
				          Board.gameObject,
				          mEventAtlas);
			Util.SetSpriteInfo(
				sp,
				"66",
				depth,
				new Vector3(0, 20+ypos, 0),
				Vector3.one * 1.5f,
				false,
				UIWidget.Pivot.Top);
			break;
		case DungeonTutorial.TYPE.TUTO_FIRSTGOAL0:
			// Draws a four-column preview at block columns 0, 2, 4 and 6. Each column has a
			// baseline at row 0, a goal at row 1 lowered by 18, and a reward at row 1. The
			// container is scaled to 0.85 and sits at y 43+82 = 125.
			JALTAROImage image_HUD = SDGraphics.LoadImage (Res.IMAGE.HUD);
			JALTAROImage image_ANI = SDGraphics.LoadImage (Res.IMAGE.ANIMATIONHUD);

			GameObject MapContainer;
			MapContainer = new GameObject("MapContainer");
			MapContainer.transform.parent = Board.transform;
			MapContainer.layer = this.gameObject.layer;
			MapContainer.transform.localScale = Vector3.one * 0.85f;
			MapContainer.transform.localPosition = new Vector3(0, 43+ypos, 0);

			sp = Util.CreateSprite("baseline_0", MapContainer, mEventAtlas);
			Util.SetSpriteInfo (sp, "142", depth, View_DungeonMap.GetBlockPos(0, 0), Vector3.one, false, UIWidget.Pivot.Top);
			sp = Util.CreateSprite("baseline_1", MapContainer, mEventAtlas);
			Util.SetSpriteInfo (sp, "142", depth, View_DungeonMap.GetBlockPos(2, 0), Vector3.one, false, UIWidget.Pivot.Top);
			sp = Util.CreateSprite("baseline_2", MapContainer, mEventAtlas);
			Util.SetSpriteInfo (sp, "143", depth, View_DungeonMap.GetBlockPos(4, 0), Vector3.one, false, UIWidget.Pivot.Top);
			sp = Util.CreateSprite("baseline_3", MapContainer, mEventAtlas);
			Util.SetSpriteInfo (sp, "142", depth, View_DungeonMap.GetBlockPos(6, 0), Vector3.one, false, UIWidget.Pivot.Top);

			sp = Util.CreateSprite("goal_0", MapContainer, mEventAtlas);
			Util.SetSpriteInfo (sp, "33", depth+1, View_DungeonMap.GetBlockPos(0, 1)+new Vector3(0,-18,0), Vector3.one, false);
			sp = Util.CreateSprite("goal_1", MapContainer, mEventAtlas);
			Util.SetSpriteInfo (sp, "33", depth+1, View_DungeonMap.GetBlockPos(2, 1)+new Vector3(0,-18,0), Vector3.one, false);
			sp = Util.CreateSprite("goal_2", MapContainer, mEventAtlas);
			Util.SetSpriteInfo (sp, "34", depth+1, View_DungeonMap.GetBlockPos(4, 1)+new Vector3(0,-18,0), Vector3.one, false);
			sp = Util.CreateSprite("goal_3", MapContainer, mEventAtlas);
			Util.SetSpriteInfo (sp, "33", depth+1, View_DungeonMap.GetBlockPos(6, 1)+new Vector3(0,-18,0), Vector3.one, false);

			sp = Util.CreateSprite("reward_0", MapContainer, mEventAtlas);
			Util.SetSpriteInfo (sp, "67", depth+2, View_DungeonMap.GetBlockPos(0, 1), Vector3.one, false, UIWidget.Pivot.Center);

			sp = Util.CreateSprite("reward_1", MapContainer, image_HUD);
			Util.SetSpriteInfo (sp, "222", depth+2, View_DungeonMap.GetBlockPos(2, 1), Vector3.one, false, UIWidget.Pivot.Center);
			// Rewards from the HUD atlases are rescaled to 70 units wide. For example, a sprite
			// 140 wide gets scale 0.5.
			float scale = 70.0f / sp.atlas.GetSprite(sp.spriteName).width;
			sp.gameObject.transform.localScale = Vector3.one * scale;

			sp = Util.CreateSprite("reward_2", MapContainer, image_ANI);
			Util.SetSpriteInfo (sp, "75", depth+2, View_DungeonMap.GetBlockPos(4, 1), Vector3.one, false, UIWidget.Pivot.Center);
			scale = 70.0f / sp.atlas.GetSprite(sp.spriteName).width;
			sp.gameObject.transform.localScale = Vector3.one * scale;

			sp = Util.CreateSprite("reward_3", MapContainer, mEventAtlas);
			Util.SetSpriteInfo (sp, "67", depth+2, View_DungeonMap.GetBlockPos(6, 1), Vector3.one, false, UIWidget.Pivot.Center);
			break;
		case DungeonTutorial.TYPE.TUTO_WALLPAPER0:
			sp = Util.CreateSprite(
				"Piece",
				Board.gameObject,
				mEventAtlas);
			Util.SetSpriteInfo(
				sp,
				"67",
				depth,
				new Vector3(0, 20+ypos, 0),
				Vector3.one * 1.5f,
				false,
				UIWidget.Pivot.Top);
			break;
		// Unlike the other parts, the cursor and arrows use a fixed y of 70 and ignore ypos. The
		// left arrow is the same sprite rotated 180 degrees.
		case DungeonTutorial.TYPE.TUTO_OLDMAP:
			// HUDアトラス
			JALTAROImage image_hud = SDGraphics.LoadImage (Res.IMAGE.HUD);
			UISprite Cursor = Util.CreateSprite("TapCursor", Board.gameObject, image_hud);
			Util.SetSpriteInfo(
				Cursor, "166", depth+1,
				new Vector3(0, 70, 0),
				Vector3.one, false);

			UISprite Arrow_L = Util.CreateSprite("Arrow_L", Board.gameObject, mEventAtlas);
			Util.SetSpriteInfo(
				Arrow_L, "48", depth,
				new Vector3(-150, 70, 0),
				Vector3.one, false);
			Arrow_L.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -180));

			UISprite Arrow_R = Util.CreateSprite("Arrow_R", Board.gameObject, mEventAtlas);
			Util.SetSpriteInfo(
				Arrow_R, "48", depth,
				new Vector3(150, 70, 0),
				Vector3.one, false);

			// Runs on this component, so Unity stops it when this object is destroyed.
			StartCoroutine(MapChangeTutorialEvent(Cursor, Arrow_L, Arrow_R));
			break;
		}
	}

	/// <summary>
	/// Loops with no exit of its own. After 1.4 s it plays a tap on each arrow in turn, then swipes
	/// the cursor both ways, and repeats. It leaves only through yield break when a sprite compares
	/// null, which Unity's == does once an object is destroyed.
	/// </summary>
	IEnumerator MapChangeTutorialEvent(UISprite Cursor, UISprite Arrow1, UISprite Arrow2)
	{
		Vector3[] Offset = new Vector3[]
			{ new Vector3(60, 0, 0), new Vector3(-60, 0, 0), };

		// Read before the wait, while the cursor is still at its creation point (0, 70). Every
		// swipe is centred on this point.
		Vector3 BasePos = Cursor.gameObject.transform.localPosition;

		yield return new WaitForSeconds(1.4f);

		while(true)
		{
			// アニメーションを2セット行う
			for(int i = 0; i < 2; ++i)
			{
				UISprite TargetSprite;
				if(i == 0)
				{
					TargetSprite = Arrow1;
				}
				else
				{
					TargetSprite = Arrow2;
				}

				if(Cursor != null)
				{
					Cursor.gameObject.transform.localPosition
						= TargetSprite.transform.localPosition;
					NGUITools.SetActive(Cursor.gameObject, true);
				}

				// カーソルの手前に引く処理
				float time = 0;
				while(time < 0.2f)
				{
					if(Cursor == null)
					{
						yield break;
					}

					// Press curve: scale 1 at t 0, 0.9 at t 0.1 and back to 1 at t 0.2.
					float r = 1 - 0.1f * (Mathf.Sin(Mathf.PI*(time/0.2f)));
					Cursor.gameObject.transform.localScale
						= new Vector3(r, r, 1);
					yield return null;
					time += Time.deltaTime;
				}
				if(Cursor != null)
				{
					Cursor.gameObject.transform.localScale = Vector3.one;
				}

				// ボタンのたわませ処理
				time = 0;
				while(time < 0.7f)
				{
					if(TargetSprite == null)
					{
						yield break;
					}

					// vs rises and falls over 0.7 s, while a flips sign three times. The arrow
					// therefore alternates between squashing wide and stretching tall by up to
					// 20%, and is unchanged at t 0.
					float vs = (Mathf.Sin(Mathf.PI*(time/0.7f)));
					float a = (Mathf.Cos(Mathf.PI*3.0f*(time/0.7f)));

					TargetSprite.gameObject.transform.localScale
						= new Vector3(1-(0.2f*vs*a), 1+(0.2f*vs*a), 1);
					yield return null;
					time += Time.deltaTime;
				}
				if(TargetSprite != null)
				{
					TargetSprite.gameObject.transform.localScale = Vector3.one;
				}

				yield return new WaitForSeconds(0.2f);
			}

			// Offset[0] starts the cursor 60 left of BasePos and swipes it right. Offset[1] does
			// the reverse.
			for(int j = 0; j < Offset.Length; ++j)
			{
				if(Cursor != null)
				{
					Cursor.gameObject.transform.localPosition
						= BasePos - Offset[j];
					NGUITools.SetActive(Cursor.gameObject, true);
				}

				yield return new WaitForSeconds(0.1f);

				// カーソルの手前に引く処理
				float time = 0;
				while(time < 0.1f)
				{
					if(Cursor == null)
					{
						yield break;
					}

					// A quarter sine that stops at about 0.9 without springing back, so the cursor
					// stays pressed for the whole swipe.
					float r = 1 - 0.1f * (Mathf.Sin((Mathf.PI/2)*(time/0.1f)));
					Cursor.gameObject.transform.localScale
						= new Vector3(r, r, 1);
					yield return null;
					time += Time.deltaTime;
				}

				yield return new WaitForSeconds(0.1f);

				time = 0;
				while(time < 0.7f)
				{
					if(Cursor == null)
					{
						yield break;
					}

					// r goes from 0 toward 2, so the position moves from BasePos-Offset toward
					// BasePos+Offset, easing in. For example, at t 0.35, r ≈ 0.59 and the cursor
					// is 41% of the way across.
					float r = 2 * (1- (Mathf.Cos((Mathf.PI/2)*(time/0.7f))));
					Cursor.gameObject.transform.localPosition
						= BasePos + Offset[j] * (r-1);
					yield return null;
					time += Time.deltaTime;
				}

				if(Cursor != null)
				{
					Cursor.gameObject.transform.localScale = Vector3.one;
					// The cursor is hidden between swipes; the next arrow tap or swipe reactivates
					// it.
					NGUITools.SetActive(Cursor.gameObject, false);
				}

				yield return new WaitForSeconds(0.4f);
			}
		}
	}

	/// <summary>
	/// Drives the popup's whole lifetime and ends by destroying this object. StayTime is the delay
	/// after the open effect and before the tap button is enabled.
	/// </summary>
	public IEnumerator PopUpBoardEvent(DungeonTutorial.TYPE Type, float StayTime = 0.3f)
	{
		while (!mInitEnd) {
			yield return null;
		}

		yield return new WaitForSeconds (0.29f);

		// 獲得ポップアップの表示
		mEventWait = true;
		UISprite Board = CreateGetBoard(Type);

		// 表示と同時にSE再生
		if (mPlaySeEvent != null)
		{
			mPlaySeEvent.Invoke (131);
		}

		float time = 0;
		// InBoardEffect applies one frame of the effect for the elapsed time and reports
		// completion once 1.2 s have passed.
		while(!InBoardEffect(Board, time))
		{
			yield return null;
			time += Time.deltaTime;
		}

		if(mDidOpenEvent != null)
		{
			mDidOpenEvent();
		}

		TutorialArrow arrow = null;
		if(mTarget != null)
		{
			// If the target sits under a UIPanel, the arrow goes into a new panel with a
			// sortingOrder 200 higher than that panel's, so it draws above it.
			UIPanel panel = mTarget.GetComponentInParent<UIPanel>();
			if(panel != null)
			{
				GameObject buf = Util.CreateGameObject("Panel", this.gameObject);
				UIPanel pan = buf.AddComponent<UIPanel>();
				pan.sortingOrder = panel.sortingOrder + 200;
				pan.transform.localPosition = Vector3.zero;
				pan.depth = 0;

				arrow = Util.CreateGameObject("TutorialArrow", pan.gameObject).AddComponent<TutorialArrow>();
			}
			else
			{
				arrow = Util.CreateGameObject("TutorialArrow", this.gameObject).AddComponent<TutorialArrow>();
			}
			arrow.Init3(
				TutorialArrow.STYLE.ARROW,
				mTarget.gameObject,
				mBaseDepth + 10,
				Vector3.zero,
				true,
				Def.DIR.NONE);
			// The target's world position is converted into this object's local space, then the
			// target's own localPosition is subtracted from it.
			arrow.transform.localPosition =transform.InverseTransformPoint(mTarget.transform.position) - mTarget.transform.localPosition;
		}

		yield return new WaitForSeconds (StayTime);

		// OKボタンを有効化
		if(mCancelButton != null)
		{
			JellyImageButton cancel_jelly = mCancelButton.GetComponent<JellyImageButton> ();
			cancel_jelly.SetButtonEnable (true);
			cancel_jelly.Shake ();

			while(mEventWait)
			{
				yield return null;
			}
		}

		if(arrow != null)
		{
			SDGraphics.SafeDestroy(arrow.gameObject);
		}

		time = 0;
		while(!OutBoardEffect(Board, time))
		{
			yield return null;
			time += Time.deltaTime;
		}
		
		if(mDidCloseEvent != null)
		{
			mDidCloseEvent();
		}

		// 自分自身を削除して終了
		Destroy(gameObject);
	}

	/// <summary>
	/// Taps are acted on only while the button reports enabled, so early taps leave mEventWait
	/// true.
	/// </summary>
	public void OnCancelPushed(GameObject go)
	{
		JellyImageButton jb = go.GetComponent<JellyImageButton>();
		
		if (!jb.IsEnable())
		{
			return;
		}

		mEventWait = false;
	}

	// 開くときのエフェクト
	bool InBoardEffect(UISprite Board, float time)
	{
		// The while body runs at most once per call, so each call applies a single frame. Scale is
		// 1+1.2·sin(min(65+180t, 180)°): about 2.09 at t 0, 1.51 at t 0.5 and 1 from t ≈ 0.64 on.
		// Alpha is sin(min(180t, 90)°), reaching full at t 0.5.
		while(time < 1.2f)
		{
			float rot = 65 + 180*time;
			if(rot > 180)
			{
				rot = 180;
			}
			Board.gameObject.transform.localScale = 
				Vector3.one * (1+1.2f*Mathf.Sin(rot*Mathf.Deg2Rad));

			float c = 180*time;
			if(c > 90)
			{
				c = 90;
			}
			Board.color = 
				new Color(1, 1, 1, Mathf.Sin(c*Mathf.Deg2Rad));

			return false;
		}

		return true;
	}

	// 閉じる時のエフェクト
	bool OutBoardEffect(UISprite Board, float time)
	{
		// Over 0.2 s the scale grows from 1 to at most 1.03. Alpha is sin(min(90+500t, 180)°), so
		// it drops from 1 to 0 by t 0.18.
		while(time < 0.2f)
		{
			Board.gameObject.transform.localScale = 
				Vector3.one * (1+0.15f*time);

			float c = 90 + 500 * time;
			if(c > 180)
			{
				c = 180;
			}
			Board.color = 
				new Color(1, 1, 1, Mathf.Sin(c*Mathf.Deg2Rad));

			return false;
		}

		return true;
	}

	// データ持ち
	SeasonEvent5DialogInfo			mDialogInfo;

	// 描画物系
	JALTAROImage						mEventAtlas;
	/// <summary>
	/// Optional. When set, a TutorialArrow points at it while the board waits for a tap.
	/// </summary>
	GameObject						mTarget;
	/// <summary>
	/// The base for the popup's depths: the board's own widgets use mBaseDepth+6 to +9 and the
	/// arrow uses +10.
	/// </summary>
	int								mBaseDepth;

	UIImageButton					mCancelButton;

	// アクションイベント系
	System.Action<int>				mPlaySeEvent;

	System.Action					mDidOpenEvent;
	System.Action					mDidCloseEvent;

	/// <summary>
	/// Set by Start once dialog info is present and polled by PopUpBoardEvent.
	/// </summary>
	bool							mInitEnd;

	/// <summary>
	/// True from board creation until an accepted tap; PopUpBoardEvent does not close the board
	/// while it is true.
	/// </summary>
	bool							mEventWait;
}
