/*
 * Shows a multiplayer pre-level dialog that builds a localized title and goal text from the
 * current stage's win condition. It then lays out one large box for the local player and a row of
 * smaller boxes for remote players, padding the row to three slots with empty frames. Update
 * closes the dialog by itself once the network state reaches PUZZLE_START and the dialog is not
 * busy. Init(JALTAROImage) supplies the atlas the rank badges are drawn from, and Init(float) the
 * frame offset that BuildDialog reads. Close runs only once: it reports the chosen item to the
 * start-close callback, and OnCloseFinished later passes the same item to the closed callback
 * before destroying the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MPLevelStartDialog : DialogBase
{
	/// <summary>
	/// Starts as NONE and changes only through cancel or a YES in a confirm dialog, so an automatic
	/// close from Update reports NONE to both callbacks.
	/// </summary>
	private MPLevelStartDialog.SELECT_ITEM mSelectItem;

	private MPLevelStartDialog.OnDialogClosed mCallback;

	private MPLevelStartDialog.OnDialogStartClose mStartCloseCallback;

	/// <summary>
	/// While this is non-null, OnCancelPushed ignores presses and Close also closes it; both
	/// confirm handlers clear it before acting.
	/// </summary>
	private ConfirmDialog mConfirmDialog;

	private float mOfsY;

	/// <summary>
	/// Becomes true once the open animation finishes; nothing in this class clears it.
	/// </summary>
	public bool opend;

	private JALTAROImage mEventAtlas;

	/// <summary>
	/// Guard that makes Close run once, even though Update may call it on every frame while the
	/// state stays PUZZLE_START.
	/// </summary>
	public bool calledClose;

	public void Init(JALTAROImage _eventAtras)
	{
		this.mEventAtlas = _eventAtras;
	}

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
		// The GetBusy check keeps the dialog from closing while it is still animating; the close
		// happens on the first idle frame after the network reaches PUZZLE_START.
		if (!this.GetBusy() && GameMain.mR_MultiBF.nwstate == R_MultiBF.NWSTATE.PUZZLE_START)
		{
			this.Close();
		}
	}

	public override void BuildDialog()
	{
		UIFont atlasFont = SDGraphics.LoadFont();
		string titleLocalized = string.Empty;
		string limitTimeDesc = string.Empty;
		string text = string.Empty;
		string descLocalized = string.Empty;
		// Built first because every goal description embeds this time-limit sentence as its first
		// argument.
		limitTimeDesc = Util.MakeLText("LevelInfo_DescMPA", new object[] { this.mGame.mCurrentStage.LimitTimeSec });
		// If the win condition matches none of these branches, text and descLocalized stay empty,
		// so the title starts with a bare space and the description label shows nothing.
		if (Def.ToWin(this.mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.SCORE)
		{
			text = Localization.Get("MultiLevelInfo Title Score");
			descLocalized = Util.MakeLText("LevelInfo_DescMPB0", new object[] { limitTimeDesc, this.mGame.mCurrentStage.BronzeScore });
		}
		else if (Def.ToWin(this.mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.COLLECT)
		{
			text = Localization.Get("MultiLevelInfo Title Collect");
			descLocalized = Util.MakeLText("LevelInfo_DescMPB1", new object[] { limitTimeDesc, this.mGame.mCurrentStage.BronzeScore });
		}
		else if (Def.ToWin(this.mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.EATEN)
		{
			text = Localization.Get("MultiLevelInfo Title Eaten");
			descLocalized = Util.MakeLText("LevelInfo_DescMPB3", new object[] { limitTimeDesc, this.mGame.mCurrentStage.BronzeScore });
		}
		else if (Def.ToWin(this.mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.CLEAN)
		{
			text = Localization.Get("MultiLevelInfo Title Jelly");
			descLocalized = Util.MakeLText("LevelInfo_DescMPB4", new object[] { limitTimeDesc, this.mGame.mCurrentStage.BronzeScore });
		}
		else if (Def.ToWin(this.mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.SPECIAL_EATEN)
		{
			text = Localization.Get("MultiLevelInfo Title SpecialDrops");
			descLocalized = Util.MakeLText("LevelInfo_DescMPB5", new object[] { limitTimeDesc, this.mGame.mCurrentStage.BronzeScore });
		}
		else if (Def.ToWin(this.mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.PAIR)
		{
			text = Localization.Get("MultiLevelInfo Title Heart");
			descLocalized = Util.MakeLText("LevelInfo_DescMPB7", new object[] { limitTimeDesc, this.mGame.mCurrentStage.BronzeScore });
		}
		else if (Def.ToWin(this.mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.GROWNUP)
		{
			text = Localization.Get("MultiLevelInfo Title Cake");
			descLocalized = Util.MakeLText("LevelInfo_DescMPB8", new object[] { limitTimeDesc, this.mGame.mCurrentStage.BronzeScore });
		}
		else if (Def.ToWin(this.mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.FINDBUS)
		{
			text = Localization.Get("MultiLevelInfo Title Gummy");
			descLocalized = Util.MakeLText("LevelInfo_DescMPB9", new object[] { limitTimeDesc, this.mGame.mCurrentStage.BronzeScore });
		}
		titleLocalized = text + " " + string.Format(Localization.Get("MultiLevelInfo Title Cource"), this.mGame.mCurrentStage.DisplayStageNumber);
		base.InitDialogFrame(DialogBase.DIALOG_SIZE.XLARGE, DialogBase.DIALOG_STYLE.TITLED, titleLocalized, this.mOfsY, "61");
		UILabel uILabel = Util.CreateLabel("Desc", base.gameObject, atlasFont);
		Util.SetLabelInfo(uILabel, descLocalized, this.mBaseDepth + 3, new Vector3(0f, -100f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(uILabel);
		// Width is the frame width less 30, and ShrinkContent scales long descriptions down to fit
		// in 100 pixels of height.
		uILabel.SetDimensions(this.mDialogFrame.width - 30, 100);
		uILabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		// The local player must be registered under its HiveId, because the result is used below
		// without a null check.
		MPGamePlayerInfo mPGamePlayerInfo = MPGamePlayerManager.instance.GetMPGamePlayerInfo(this.mGame.mPlayer.HiveId);
		int playerIndex = mPGamePlayerInfo.playerIndex;
		this.SetYourPlayerBox(base.gameObject, true, playerIndex, mPGamePlayerInfo.woodstockIndex, mPGamePlayerInfo.GetColorNickName(Def.DEFAULT_MESSAGE_COLOR), new Vector3(0f, -300f, 0f), this.mBaseDepth + 3, mPGamePlayerInfo.ranking_rank);
		int num = 0;
		float num2 = 160f;
		// Enumerates a new List built from the manager's array, so the loop walks that snapshot
		// rather than the array itself.
		List<MPGamePlayerInfo>.Enumerator enumerator = new List<MPGamePlayerInfo>(MPGamePlayerManager.instance.mpGMPMArray).GetEnumerator();
		while (enumerator.MoveNext())
		{
			MPGamePlayerInfo current = enumerator.Current;
			if (current != null)
			{
				if (!current.isLocal)
				{
					Vector3 _pos = Vector3.zero;
					// Slots are 160 apart and centred, so slot 0 sits at x = -160, slot 1 at 0 and
					// slot 2 at 160; num counts only the remote players placed.
					_pos.x = -num2 + num2 * (float)num;
					_pos.y = -560f;
					this.SetPlayerBox(base.gameObject, true, current.woodstockIndex, current.GetColorNickName(Def.DEFAULT_MESSAGE_COLOR), _pos, this.mBaseDepth + 3, current.ranking_rank);
					num++;
				}
			}
		}
		// Pads the row to three boxes with empty frames. With two remote players, one empty frame
		// goes at x = 160. With more than three, no padding is added and the extra boxes continue
		// at x = 320 and beyond.
		while (num < 3)
		{
			Vector3 _pos2 = Vector3.zero;
			_pos2.x = -num2 + num2 * (float)num;
			_pos2.y = -560f;
			this.SetPlayerBox(base.gameObject, false, 0, null, _pos2, this.mBaseDepth + 3, 0);
			num++;
		}
	}

	/// <summary>
	/// Builds the local player's 300x300 box. _pidx only makes the sprite name unique. mEventAtlas
	/// must be set through Init(JALTAROImage) before this runs, because the badge is drawn from
	/// it.
	/// </summary>
	public void SetYourPlayerBox(GameObject _parent, bool _playerexist, int _pidx, int _wdidx, string _name, Vector3 _pos, int _depth, int _ranking)
	{
		JALTAROImage image = SDGraphics.LoadImage(Res.IMAGE.HUD);
		UIFont atlasFont = SDGraphics.LoadFont();
		// Only the sprite name uses _pidx; the 300-pixel height puts the YOU label at y = 120 and
		// the name label at y = -120.
		UISprite uISprite = Util.CreateSprite("box" + _pidx, _parent, image);
		Util.SetSpriteInfo(uISprite, "350", _depth, _pos, Vector3.one, false, UIWidget.Pivot.Center);
		uISprite.type = UIBasicSprite.Type.Sliced;
		uISprite.SetDimensions(300, 300);
		if (_playerexist)
		{
			UILabel uILabel = Util.CreateLabel("pl", uISprite.gameObject, atlasFont);
			Util.SetLabelInfo(uILabel, Localization.Get("Multi YOU"), _depth + 5, new Vector3(0f, (float)(uISprite.height / 2 - 30), 0f), 22, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(uILabel);
			uILabel.SetDimensions(uISprite.width - 20, 22);
			uILabel.overflowMethod = UILabel.Overflow.ShrinkContent;
			Vector3 scale = new Vector3(1.5f, 1.5f, 1f);
			MPUISSWoodStock.Make(uISprite.gameObject, "plchar", _wdidx, new Vector3(0f, 0f, 0f), _depth + 3, scale);
			UISprite uISprite2 = Util.CreateSprite("badge", uISprite.gameObject, this.mEventAtlas);
			// The stored ranking int is cast straight to the rank enum to pick the small badge
			// sprite.
			Util.SetSpriteInfo(uISprite2, SeasonEvent4Dialog.GetRankBadgeSmallImageName((Def.MULTIPLAY_PLAYER_RANK)_ranking), _depth + 3, new Vector3(100f, 100f, 0f), scale, false, UIWidget.Pivot.Center);
			uILabel = Util.CreateLabel("plname", uISprite.gameObject, atlasFont);
			DialogBase.SetDialogLabelEffect(uILabel);
			Util.SetLabelInfo(uILabel, _name, _depth + 5, new Vector3(0f, (float)(-uISprite.height / 2 + 30), 0f), 22, 0, 0, UIWidget.Pivot.Center);
			uILabel.SetDimensions(uISprite.width - 20, 22);
			uILabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		}
	}

	/// <summary>
	/// The same 150x150 HUD frame serves every remote slot; with _playerexist false, only the empty
	/// frame is drawn and the other arguments are ignored. With a player, the badge sits at (50,
	/// 50) and the name at y = -45, because 150 / 2 = 75 and -75 + 30 = -45.
	/// </summary>
	public void SetPlayerBox(GameObject _parent, bool _playerexist, int _wdidx, string _name, Vector3 _pos, int _depth, int _ranking)
	{
		JALTAROImage image = SDGraphics.LoadImage(Res.IMAGE.HUD);
		UIFont atlasFont = SDGraphics.LoadFont();
		UISprite uISprite = Util.CreateSprite("box", _parent, image);
		Util.SetSpriteInfo(uISprite, "350", _depth, _pos, Vector3.one, false, UIWidget.Pivot.Center);
		uISprite.type = UIBasicSprite.Type.Sliced;
		uISprite.SetDimensions(150, 150);
		if (_playerexist)
		{
			Vector3 big = Vector3.one;
			MPUISSWoodStock.Make(uISprite.gameObject, "plchar", _wdidx, new Vector3(0f, 0f, 0f), _depth + 3, big);
			UISprite uISprite2 = Util.CreateSprite("badge", uISprite.gameObject, this.mEventAtlas);
			Util.SetSpriteInfo(uISprite2, SeasonEvent4Dialog.GetRankBadgeSmallImageName((Def.MULTIPLAY_PLAYER_RANK)_ranking), _depth + 3, new Vector3(50f, 50f, 0f), new Vector3(0.95f, 0.95f), false, UIWidget.Pivot.Center);
			UILabel uILabel = Util.CreateLabel("plname", uISprite.gameObject, atlasFont);
			DialogBase.SetDialogLabelEffect(uILabel);
			Util.SetLabelInfo(uILabel, _name, _depth + 5, new Vector3(0f, (float)(-uISprite.height / 2 + 30), 0f), 20, 0, 0, UIWidget.Pivot.Center);
			uILabel.SetDimensions(uISprite.width - 20, 22);
			uILabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		}
	}

	public override void OnOpenFinished()
	{
		this.opend = true;
	}

	/// <summary>
	/// Runs after the close animation; the closed callback gets the same item that Close already
	/// sent to the start-close callback.
	/// </summary>
	public override void OnCloseFinished()
	{
		if (this.mCallback != null)
		{
			this.mCallback(this.mSelectItem);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Must run before BuildDialog to take effect, since InitDialogFrame reads mOfsY; without it
	/// the offset stays 0.
	/// </summary>
	public void Init(float ofs = 0f)
	{
		this.mOfsY = ofs;
	}

	/// <summary>
	/// Left empty so the back key cannot dismiss the dialog.
	/// </summary>
	public override void OnBackKeyPress()
	{
	}

	/// <summary>
	/// Ignored while the dialog is busy or a confirm dialog is open; otherwise it records RETURN,
	/// plays the negative sound and starts the close.
	/// </summary>
	public void OnCancelPushed(GameObject go)
	{
		if (this.GetBusy())
		{
			return;
		}
		if (this.mConfirmDialog != null)
		{
			return;
		}
		this.mSelectItem = MPLevelStartDialog.SELECT_ITEM.RETURN;
		this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
		this.Close();
	}

	/// <summary>
	/// Any answer other than YES only clears the reference and leaves the dialog open.
	/// </summary>
	public void OnGiveupConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		this.mConfirmDialog = null;
		if (item == ConfirmDialog.SELECT_ITEM.YES)
		{
			this.mSelectItem = MPLevelStartDialog.SELECT_ITEM.GIVEUP;
			this.Close();
		}
	}

	/// <summary>
	/// Same flow as the give-up handler, but a YES records RETRY.
	/// </summary>
	public void OnRetryConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		this.mConfirmDialog = null;
		if (item == ConfirmDialog.SELECT_ITEM.YES)
		{
			this.mSelectItem = MPLevelStartDialog.SELECT_ITEM.RETRY;
			this.Close();
		}
	}

	public void SetClosedCallback(MPLevelStartDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}

	public void SetStartCloseCallback(MPLevelStartDialog.OnDialogStartClose callback)
	{
		this.mStartCloseCallback = callback;
	}

	/// <summary>
	/// The guard flag is set before base.Close so that a call made during the close returns at
	/// once. Any confirm dialog that is still open is closed next, and only then does the
	/// start-close callback fire with the current selection.
	/// </summary>
	public override void Close()
	{
		if (this.calledClose)
		{
			return;
		}
		this.calledClose = true;
		base.Close();
		if (this.mConfirmDialog != null && this.mConfirmDialog.GetCloseState() == false)
		{
			this.mConfirmDialog.Close();
		}
		if (this.mStartCloseCallback != null)
		{
			this.mStartCloseCallback(this.mSelectItem);
		}
	}

	/// <summary>
	/// NONE is the default and stays the result when the dialog closes on its own.
	/// </summary>
	public enum SELECT_ITEM
	{
		NONE,
		GIVEUP,
		RETRY,
		RETURN
	}

	/// <summary>
	/// Called from OnCloseFinished after the close animation, whereas OnDialogStartClose is called
	/// from Close when closing begins.
	/// </summary>
	public delegate void OnDialogClosed(MPLevelStartDialog.SELECT_ITEM item);

	public delegate void OnDialogStartClose(MPLevelStartDialog.SELECT_ITEM item);
}
