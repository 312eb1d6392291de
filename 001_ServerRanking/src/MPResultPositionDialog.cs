/*
 * Shows the multiplayer match result: Init stores the ranking list and atlas, and BuildDialog
 * makes one sliding box per player and then a Next button that slides in after them. Update runs a
 * state machine through INIT, OPEN, MAIN, CLOSE, AFTER_CLOSE and WAIT. In MAIN, a countdown or the
 * back key calls OnBackKeyPress, and the back key only counts once the button has arrived. Close
 * slides the dialog away. When that tween finishes, the children are hidden and, after a short
 * wait, the registered callback gets the chosen item. A network state check can also force Close
 * on any frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class MPResultPositionDialog : DialogBase
{
	private const float TIMEOUT_COUNT = 15f;

	/// <summary>
	/// Seconds left before the dialog closes on its own. It starts at 15 and is counted down only
	/// in the MAIN state.
	/// </summary>
	public float mWaitTime = 15f;

	private MPPuzzleManager mMPPuzzleManager;

	private MPResultPositionDialog.SELECT_ITEM mSelectItem;

	private MPResultPositionDialog.OnDialogClosed mCallback;

	private float mAngle;

	/// <summary>
	/// True from Close until OnTweenComplete runs. The CLOSE state waits on it before hiding
	/// anything.
	/// </summary>
	private bool tweenMoving;

	private JALTAROImage eventAtlas;

	public bool finished;

	/// <summary>
	/// Set false when the Next button is built and true when its slide-in tween finishes. Until
	/// then the back key is ignored in MAIN, though the timeout can still close the dialog.
	/// </summary>
	public bool dispedNextButton;

	/// <summary>
	/// Player entries in display order. Each gets a box, and the count also sets when the Next
	/// button arrives.
	/// </summary>
	private List<MPGamePlayerInfo> mRankingList;

	/// <summary>
	/// Stores the ranking data and atlas that BuildDialog reads, so it has to run before the dialog
	/// is built. The game state argument is not kept.
	/// </summary>
	public void Init(MPPuzzleManager _pm, GameStateMultiPuzzle _GameStateMultiPuzzle, List<MPGamePlayerInfo> _list, JALTAROImage _eventAtlas)
	{
		this.mMPPuzzleManager = _pm;
		this.mRankingList = _list;
		this.eventAtlas = _eventAtlas;
	}

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		switch (this.mBaseState.GetStatus())
		{
		case DialogBase.BASE_STATE.INIT:
			this.OnOpening();
			this.mBaseState.Change(DialogBase.BASE_STATE.OPEN);
			break;
		case DialogBase.BASE_STATE.OPEN:
			this.OnOpenFinished();
			this.mBaseState.Change(DialogBase.BASE_STATE.MAIN);
			break;
		// The timeout and the back key both go through OnBackKeyPress. It acts only when the
		// dialog is not busy and is in MAIN, and it selects MAP.
		case DialogBase.BASE_STATE.MAIN:
			this.mWaitTime -= Time.deltaTime;
			if (this.mWaitTime <= 0f)
			{
				this.OnBackKeyPress();
			}
			if (this.mGame.mBackKeyTrg && this.dispedNextButton)
			{
				this.OnBackKeyPress();
			}
			break;
		// Waits for the slide-out tween, then hides all children and allows 0.2 seconds before the
		// closed callback fires.
		case DialogBase.BASE_STATE.CLOSE:
			if (!this.tweenMoving)
			{
				this.mAfterCloseWaitTimer = 0.2f;
				NGUITools.SetActiveChildren(base.gameObject, false);
				this.mBaseState.Change(DialogBase.BASE_STATE.AFTER_CLOSE);
			}
			break;
		case DialogBase.BASE_STATE.AFTER_CLOSE:
			this.mAfterCloseWaitTimer -= Time.deltaTime;
			if (this.mAfterCloseWaitTimer < 0f)
			{
				this.mBaseState.Change(DialogBase.BASE_STATE.WAIT);
				this.OnCloseFinished();
			}
			break;
		case DialogBase.BASE_STATE.WAIT:
			break;
		}
		this.mBaseState.Update();
		// Whatever the state, a network state of AFTERTIMER_START closes the dialog whenever it is
		// not busy.
		if (!this.GetBusy())
		{
			if (GameMain.mR_MultiBF.nwstate == R_MultiBF.NWSTATE.AFTERTIMER_START)
			{
				this.Close();
			}
		}
	}

	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlas2 = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		this.mDialogFrame = Util.CreateSprite("DlgBase", base.gameObject, atlas);
		Util.SetSpriteInfo(this.mDialogFrame, "0", this.mBaseDepth + 1, new Vector3(0f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		this.mDialogFrame.SetDimensions(560, 1000);
		this.mDialogFrame.color = Color.clear;
		// Boxes start at y -200 and step down 145 each. For example, four players sit at -200,
		// -345, -490 and -635.
		float num = -200f;
		float num2 = num;
		float num3 = -145f;
		foreach (MPGamePlayerInfo current in this.mRankingList)
		{
			this.CreatePlayerBox(new Vector3(0f, num, 0f), current.woodstockIndex, current.GetColorNickName(Def.DEFAULT_MESSAGE_COLOR), current.score, current.rank, current.rank == 0, current.ranking_rank);
			num += num3;
		}
		// The button sits four steps below the first box whatever the list length: -200 + 4 × -145
		// = -780.
		num = num2 + num3 * 4f;
		UIImageButton uIImageButton = Util.CreateJellyImageButton("ButtonNext", base.gameObject, atlas2);
		// Placed 1000 to the right, then tweened to x 0 after 0.7 + 0.5 seconds per player. With
		// four players that is 2.7 s, after the last box starts moving.
		Util.SetImageButtonInfo(uIImageButton, "6", "6", "6", this.mBaseDepth + 4, new Vector3(1000f, num, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIImageButton, base.gameObject, "OnNextPushed", UIButtonMessage.Trigger.OnClick);
		this.dispedNextButton = false;
		TweenCallbackOnFinish tweenCallbackOnFinish = uIImageButton.gameObject.AddComponent<TweenCallbackOnFinish>();
		tweenCallbackOnFinish.onTweenFinishCallback = delegate(GameObject sender)
		{
			this.dispedNextButton = true;
		};
		TweenUtil.MoveTo(uIImageButton.gameObject, new Vector3(0f, num, 0f), iTween.EaseType.easeOutBack, iTween.LoopType.none, 0.5f, 0.7f + (float)this.mRankingList.Count * 0.5f, "OnTweenFinish");
	}

	/// <summary>
	/// Builds one player row offscreen at x +1000 and slides it in after 0.7 + 0.5 × rank seconds,
	/// so lower positions arrive later.
	/// </summary>
	private void CreatePlayerBox(Vector3 _pos, int _wdidx, string _name, int _score, int rank, bool _win, int ranking)
	{
		UIFont atlasFont = SDGraphics.LoadFont();
		GameObject gameObject = Util.CreateGameObject("box", base.gameObject);
		gameObject.transform.localPosition = _pos + new Vector3(1000f, 0f, 0f);
		TweenUtil.MoveTo(gameObject, _pos, iTween.EaseType.easeOutBack, iTween.LoopType.none, 0.5f, 0.7f + (float)rank * 0.5f, string.Empty);
		UISprite uISprite = Util.CreateSprite("Board", gameObject, this.eventAtlas);
		string iName;
		if (rank == 0)
		{
			iName = "156";
		}
		else
		{
			iName = "156";
		}
		Util.SetSpriteInfo(uISprite, iName, this.mBaseDepth + 4, new Vector3(-5f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		uISprite.type = UIBasicSprite.Type.Sliced;
		uISprite.SetDimensions(590, 140);
		UISprite uISprite2 = Util.CreateSprite("RankNo", uISprite.gameObject, this.eventAtlas);
		Util.SetSpriteInfo(uISprite2, "152", this.mBaseDepth + 5, new Vector3((float)(-uISprite.width / 2 + 20), 0f, 0f), Vector3.one * 0.8f, false, UIWidget.Pivot.Left);
		// Ranks 0, 1 and 2 each get their own number sprite, and every higher rank shares one.
		switch (rank)
		{
		case 0:
			Util.SetSpriteImageName(uISprite2, "152", Vector3.one, false);
			break;
		case 1:
			Util.SetSpriteImageName(uISprite2, "153", Vector3.one, false);
			break;
		case 2:
			Util.SetSpriteImageName(uISprite2, "154", Vector3.one, false);
			break;
		default:
			Util.SetSpriteImageName(uISprite2, "155", Vector3.one, false);
			break;
		}
		Vector3 one = Vector3.one;
		MPUISSWoodStock.Make(gameObject, "plchar", _wdidx, new Vector3(-80f, 0f, 0f), this.mBaseDepth + 6, one);
		UISprite uISprite3 = Util.CreateSprite("badge", gameObject, this.eventAtlas);
		// ranking is cast to the multiplayer rank enum to pick the small badge. It is separate
		// from the finishing position in rank.
		Util.SetSpriteInfo(uISprite3, SeasonEvent4Dialog.GetRankBadgeSmallImageName((Def.MULTIPLAY_PLAYER_RANK)ranking), this.mBaseDepth + 6, new Vector3(252f, 20f, 0f), one, false, UIWidget.Pivot.Center);
		UILabel uILabel = Util.CreateLabel("Name", uISprite.gameObject, atlasFont);
		uILabel.color = Def.DEFAULT_MESSAGE_COLOR;
		Util.SetLabelInfo(uILabel, _name, this.mBaseDepth + 5, new Vector3(-12f, 15f, 0f), 30, 0, 0, UIWidget.Pivot.Left);
		uILabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		uILabel.SetDimensions(240, 35);
		UILabel uILabel2 = Util.CreateLabel("Level", uISprite.gameObject, atlasFont);
		string text;
		// The score text depends on the match win condition: SCORE uses the score format key, and
		// any other condition uses the percentage key.
		Def.STAGE_WIN_CONDITION mWinCondition = this.mMPPuzzleManager.mWinCondition;
		if (mWinCondition != Def.STAGE_WIN_CONDITION.SCORE)
		{
			text = string.Format(Localization.Get("Multi Win Result Per"), _score);
		}
		else
		{
			text = string.Format(Localization.Get("Multi Win Result Score"), _score);
		}
		Util.SetLabelInfo(uILabel2, text, this.mBaseDepth + 5, new Vector3(220f, -20f, 0f), 20, 0, 0, UIWidget.Pivot.Right);
		uILabel2.color = Def.DEFAULT_MESSAGE_COLOR;
		uILabel2.overflowMethod = UILabel.Overflow.ShrinkContent;
		uILabel2.SetDimensions(200, 25);
	}

	public override void OnOpenFinished()
	{
	}

	/// <summary>
	/// Runs once from AFTER_CLOSE. The callback receives mSelectItem as it was when the dialog
	/// closed, which is still its default MAP if the network check closed it.
	/// </summary>
	public override void OnCloseFinished()
	{
		this.CloseSubDialogs();
		if (this.mCallback != null)
		{
			this.mCallback(this.mSelectItem);
		}
	}

	/// <summary>
	/// Marks the dialog finished and starts a 0.5 s slide 1000 to the left. It then jumps the state
	/// machine to CLOSE, which holds until OnTweenComplete clears tweenMoving.
	/// </summary>
	public override void Close()
	{
		this.finished = true;
		this.CloseSubDialogs();
		this.tweenMoving = true;
		TweenUtil.MoveBy(base.gameObject, new Vector3(-1000f, 0f, 0f), iTween.EaseType.easeInBack, iTween.LoopType.none, 0.5f, 0f, "OnTweenComplete");
		this.mBaseState.Reset(DialogBase.BASE_STATE.CLOSE, true);
	}

	private void CloseSubDialogs()
	{
	}

	public override void OnBackKeyPress()
	{
		if (this.GetBusy())
		{
			return;
		}
		if (this.mBaseState.GetStatus() != DialogBase.BASE_STATE.MAIN)
		{
			return;
		}
		this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE, -1, 1f);
		this.mSelectItem = MPResultPositionDialog.SELECT_ITEM.MAP;
		this.Close();
	}

	public void OnNextPushed(GameObject go)
	{
		if (this.GetBusy())
		{
			return;
		}
		if (this.mBaseState.GetStatus() != DialogBase.BASE_STATE.MAIN)
		{
			return;
		}
		this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE, -1, 1f);
		this.mSelectItem = MPResultPositionDialog.SELECT_ITEM.MAP;
		this.Close();
	}

	public void SetClosedCallback(MPResultPositionDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}

	/// <summary>
	/// Named in the Close tween as its completion message. Clearing the flag lets the CLOSE state
	/// advance.
	/// </summary>
	private void OnTweenComplete()
	{
		this.tweenMoving = false;
	}

	public enum SELECT_ITEM
	{
		MAP,
		REPLAY,
		NEXT
	}

	public delegate void OnDialogClosed(MPResultPositionDialog.SELECT_ITEM i);
}
