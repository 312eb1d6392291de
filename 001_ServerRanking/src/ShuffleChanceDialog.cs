/*
 * Shows a modal offer dialog and reports the player's choice through a callback. BuildDialog lays
 * out a dimming filter, the frame, a title sprite, an upper description, an icon with a multiplier
 * mark and a number, a red warning line, and a watch button and a cancel button that send
 * OnWatchPushed and OnCancelPushed. Each handler records POSITIVE or NEGATIVE and calls Close.
 * OnCloseFinished then passes the recorded choice to the callback given to SetClosedCallback and
 * destroys the dialog. Input is ignored while the base class reports busy or the state is not
 * MAIN; no code here moves the state away from MAIN.
 */
using System;
using UnityEngine;

public class ShuffleChanceDialog : DialogBase
{
	public enum STATE
	{
		MAIN,                                           // メインコントロール
		WAIT                                            // 各種待ち
	}

	public enum SELECT_ITEM
	{
		NEGATIVE,                                       // ネガティブ（キャンセル）
		POSITIVE,                                       // ポジティブ（もらう）
	}

	public delegate void OnDialogClosed(SELECT_ITEM i);

	/// <summary>
	/// Starts as NEGATIVE, so a close that goes through neither button reports NEGATIVE.
	/// </summary>
	private SELECT_ITEM mSelectItem = SELECT_ITEM.NEGATIVE;
	private OnDialogClosed mCallback = null;
	// ステートマシン
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

	public override void Start()
	{
		base.Start();

		this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_LEVEL_UNLOCK, -1, 1.0f); // 成功音

	}


	public override void Update()
	{
		base.Update();

		// While busy, only the state machine ticks; the switch does no work in either state.
		if (GetBusy())
		{
			mState.Update();
			return;
		}

		switch (mState.GetStatus())
		{
			case STATE.MAIN:
				{

				}
				break;
			case STATE.WAIT:
				{

				}
				break;
		}

		mState.Update();
	}

	// 情報の初期化
	public void Init()
	{

	}

	public override void BuildDialog()
	{
		JALTAROImage atlasCommonHud = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlasLocalHud = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage atlasLocalUI = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEUI);
		JALTAROImage atlasPuzzleHud = SDGraphics.LoadImage(Res.IMAGE.PUZZLEHUD);
		JALTAROImage atlasLocalPuzzleHud = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEPUZZLEHUD);
		UIFont font = SDGraphics.LoadFont();
		UILabel _label;
		string _text;
		UISprite _sprite;
		UIImageButton btn;
		NumberImageString numberString;

		JALTAROImage fadeImage = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UISprite Filter = Util.CreateSprite("Filter", gameObject, fadeImage);
		Util.SetSpriteInfo(Filter, "2", mBaseDepth, Vector3.zero, Vector3.one, false);
		Filter.type = UIBasicSprite.Type.Sliced;
		// A 3000 by 3000 sprite at 35 percent black with a collider covers the screen behind the
		// dialog and takes its touches.
		Filter.SetDimensions(3000, 3000);
		Filter.color = new Color(0f, 0f, 0f, 0.35f);
		NGUITools.AddWidgetCollider(Filter.gameObject);

		mDialogFrame = Util.CreateSprite("DlgBase", gameObject, atlasPuzzleHud);
		Util.SetSpriteInfo(mDialogFrame, "61", mBaseDepth + 1, new Vector3(0, -92f, 0), Vector3.one, false);
		mDialogFrame.type = UIBasicSprite.Type.Advanced;
		mDialogFrame.centerType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.leftType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.topType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.rightType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.bottomType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.SetDimensions(560, 580);
		// The frame sits at y -280 inside a root moved to y 260, so its centre lands at -20 in the
		// parent.
		mDialogFrame.gameObject.transform.localPosition = new Vector3(0, -280f, 0);
		this.gameObject.transform.localPosition = new Vector3(0, 260f, 0);

		_sprite = Util.CreateSprite("BoosterChance", this.gameObject, atlasLocalPuzzleHud);
		Util.SetSpriteInfo(_sprite, "5", mBaseDepth + 4, new Vector3(0f, 35.5f, 0f), Vector3.one, false);

		_sprite = Util.CreateSprite("SpecialPrice", this.gameObject, atlasCommonHud);
		Util.SetSpriteInfo(_sprite, "451", mBaseDepth + 3, new Vector3(0, -86f, 0), Vector3.one, false);
		_sprite.type = UIBasicSprite.Type.Advanced;
		_sprite.centerType = UIBasicSprite.AdvancedType.Sliced;
		_sprite.leftType = UIBasicSprite.AdvancedType.Sliced;
		_sprite.topType = UIBasicSprite.AdvancedType.Sliced;
		_sprite.rightType = UIBasicSprite.AdvancedType.Sliced;
		_sprite.bottomType = UIBasicSprite.AdvancedType.Sliced;
		_sprite.SetDimensions(480, 146);

		_text = Localization.Get("ShuffleChance_Desc_Upper");
		_label = Util.CreateLabel("Desc", _sprite.gameObject, font);
		Util.SetLabelInfo(_label, _text, mBaseDepth + 4, new Vector3(0, -3.5f, 0), 26, 0, 0,
				UIWidget.Pivot.Center);
		// Long text shrinks to fit 540 by 80 instead of overflowing the plate.
		_label.overflowMethod = UILabel.Overflow.ShrinkContent;
		_label.color = Color.white;
		_label.spacingY = 10;
		_label.SetDimensions(540, 80);

		_sprite = Util.CreateSprite("BoosterBoard", this.gameObject, atlasCommonHud);
		Util.SetSpriteInfo(_sprite, "350", mBaseDepth + 2, new Vector3(0, -250f, 0), Vector3.one, false);
		_sprite.type = UIBasicSprite.Type.Advanced;
		_sprite.centerType = UIBasicSprite.AdvancedType.Sliced;
		_sprite.leftType = UIBasicSprite.AdvancedType.Tiled;
		_sprite.topType = UIBasicSprite.AdvancedType.Tiled;
		_sprite.rightType = UIBasicSprite.AdvancedType.Tiled;
		_sprite.bottomType = UIBasicSprite.AdvancedType.Tiled;
		_sprite.SetDimensions(500, 325);

		_sprite = Util.CreateSprite("BoosterIcon", this.gameObject, atlasLocalUI);
		Util.SetSpriteInfo(_sprite, "150", mBaseDepth + 3, new Vector3(-70f, -230f, 0f), Vector3.one, false);
		_sprite.SetDimensions(110, 110);

		_label = Util.CreateLabel("Desc", _sprite.gameObject, font);
		Util.SetLabelInfo(_label, Localization.Get("Mark_Mul"), mBaseDepth + 4, new Vector3(100, -3.5f, 0), 52, 0, 0,
				UIWidget.Pivot.Center);
		SetDialogLabelEffect(_label);
		// The multiplier mark sits 100 right of the icon centre and the number starts at 85, both
		// at the same height.
		_label.overflowMethod = UILabel.Overflow.ResizeFreely;
		_label.color = Color.black;

		numberString = Util.CreateGameObject("GainHeartNum", _sprite.gameObject).AddComponent<NumberImageString>();
		numberString.Init(1, 1, mBaseDepth + 4, 1.25f, UIWidget.Pivot.Left, false, false, 0);
		numberString.transform.localPosition = new Vector3(85f, -3.5f, 0f);
		numberString.SetColor(Color.black);

		_text = Localization.Get("ShuffleChance_Desc_Bottom");
		_label = Util.CreateLabel("WarningDesc", this.gameObject, font);
		Util.SetLabelInfo(_label, _text, mBaseDepth + 3, new Vector3(0, -360f, 0), 20, 0, 0,
				UIWidget.Pivot.Center);
		_label.spacingY = 10;
		SetDialogLabelEffect(_label);
		_label.color = Color.red;

		btn = Util.CreateJellyImageButton("WatchButton", this.gameObject, atlasLocalHud);
		Util.SetImageButtonInfo(btn, "126", "126", "126", mBaseDepth + 3, new Vector3(0f, -480f, 0f), Vector3.one);
		Util.AddImageButtonMessage(btn, this.gameObject, "OnWatchPushed", UIButtonMessage.Trigger.OnClick);

		btn = Util.CreateJellyImageButton("ButtonCansel", this.gameObject, atlasLocalHud);
		// Placed 60 below the frame's height: -640 with the 580-high frame.
		Util.SetImageButtonInfo(btn, "7", "7", "7", mBaseDepth + 3, new Vector3(0f, -mDialogFrame.height - 60f, 0f), Vector3.one);
		Util.AddImageButtonMessage(btn, this.gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
	}

	public override void OnOpenFinished()
	{

	}

	public override void OnCloseFinished()
	{
		// The callback runs before the object is destroyed; with no callback set, the dialog is
		// simply destroyed.
		if (mCallback != null)
		{
			mCallback(mSelectItem);
		}

		Destroy(this.gameObject);
	}

	public override void OnBackKeyPress()
	{
		// The back key passes through the same guards and plays the same negative sound as the
		// cancel button.
		OnCancelPushed(null);
	}

	public void OnWatchPushed(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		if (GetBusy())
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		// Records POSITIVE without playing a sound, unlike the cancel path.
		mSelectItem = SELECT_ITEM.POSITIVE;
		Close();
	}

	public void OnCancelPushed(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1.0f);
		mSelectItem = SELECT_ITEM.NEGATIVE;
		Close();
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
}
