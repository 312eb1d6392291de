/*
 * A popup dialog offers a positive or a negative choice. BuildDialog creates its widgets and
 * places the window off screen. The entry animation then starts: after a short delay, WaitInUpdate
 * shrinks the dialog to zero and starts a scale-up tween and a spin tween together. When the scale
 * tween ends, OnTweenFinish moves the dim filter under the dialog and switches to MAIN, the only
 * state in which the buttons and the back key act. A choice records the selected item and calls
 * Close, and OnCloseFinished hands that item to the stored callback and destroys the dialog.
 */
using UnityEngine;

public class OneMoreHeartDialog : DialogBase {

	public delegate void OnDialogClosed(SELECT_ITEM i);

	/// <summary>
	/// This value is passed to the closed callback; mSelectItem starts as NEGATIVE, the enum's
	/// default value.
	/// </summary>
	public enum SELECT_ITEM{
		NEGATIVE,
		POSITIVE,
	}

	/// <summary>
	/// Only WAITIN has per-frame work in Update; IN lasts until the scale tween reports completion
	/// through OnTweenFinish.
	/// </summary>
	public enum STATE
	{
		WAITIN,
		IN,
		MAIN,
		WAIT
	}
	
	SELECT_ITEM mSelectItem;
	private OnDialogClosed mCallback;
	
	/// <summary>
	/// Starting in WAITIN makes the first frame that is not busy begin the entry animation.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.WAITIN);

	public GameObject m_windowBase;
	/// <summary>
	/// The delay is in seconds, accumulated from Time.deltaTime.
	/// </summary>
	private const float cWaitTime = 0.075f;
	private float m_waitTimer;

	private UISprite mFilter;

	public OneMoreHeartDialog():base()
	{
	}

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();

		// While the base reports busy, per-state work is skipped but the state manager still
		// updates every frame.
		if(GetBusy())
		{
			mState.Update();
			return;
		}

		switch(mState.GetStatus())
		{
		case STATE.WAITIN:		WaitInUpdate();			break;
		case STATE.IN:													break;
		case STATE.MAIN:												break;
		case STATE.WAIT:												break;
		}
		
		mState.Update();
	}

	public void Init()
	{
	}

	public void WaitInUpdate()
	{
		if(m_waitTimer < cWaitTime)
		{
			// A timer of exactly zero marks the first frame of the delay. That frame replaces the
			// off-screen offset from BuildDialog with the root's y (260), then zeroes the root's
			// position and scale so nothing shows until the tween.
			if(m_waitTimer == 0.0f)
			{
				m_windowBase.transform.localPosition = new Vector3(0.0f, gameObject.transform.localPosition.y, 0.0f);
				gameObject.transform.localPosition = Vector3.zero;
				gameObject.transform.localScale = Vector3.zero;
			}
			m_waitTimer += Time.deltaTime;
		}else{
			// Both tweens last 0.40 seconds: scale goes from 0 to 1 and the rotation value goes
			// from 0 to -720 degrees, two full turns. The state moves to IN at once, so this
			// branch runs only once.
			TweenUtil.ScaleTo(gameObject, Vector3.one, iTween.EaseType.easeInOutSine, iTween.LoopType.none, 0.40f, "OnTweenFinish");
			iTween.ValueTo(gameObject, iTween.Hash(
				"from", 0.0f,
				"to", -720.0f,
				"time", 0.40f,
				"easetype", iTween.EaseType.easeInOutQuad,
				"onupdate", "OnWaitInTweenUpdate",
				"oncomplete", "OnWaintInTweenComplete"
				));
			
			mState.Change(STATE.IN);
		}
	}
	
	void OnWaitInTweenUpdate(float value)
	{
		gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, value));
	}
	
	void OnWaintInTweenComplete()
	{
		// The rotation is set exactly to identity when the spin ends.
		gameObject.transform.localRotation = Quaternion.identity;
	}
	
	void OnTweenFinish()
	{
		// ScaleTo names this method as its completion message. The filter is moved under the
		// dialog here, so Destroy in OnCloseFinished removes it too. The timer is reset so the
		// first-frame setup in WaitInUpdate would run again.
		gameObject.transform.localScale = Vector3.one;
		mFilter.gameObject.transform.parent = gameObject.transform;
		mState.Change(STATE.MAIN);

		m_waitTimer = 0.0f;
	}

	public override void BuildDialog ()
	{
		JALTAROImage atlas = SDGraphics.LoadImage( Res.IMAGE.HUD);
		JALTAROImage atlas2 = SDGraphics.LoadImage( Res.IMAGE.LOCALIZEHUD);
		JALTAROImage puzzleHUDAtlas = SDGraphics.LoadImage( Res.IMAGE.PUZZLEHUD);
		JALTAROImage puzzleHUDAtlas2 = SDGraphics.LoadImage( Res.IMAGE.LOCALIZEPUZZLEHUD);
		UIFont font = SDGraphics.LoadFont();
		
		//フィルター
		JALTAROImage fadeAtlas = SDGraphics.LoadImage(Res.IMAGE.FADE);

		// The filter is parented to the dialog's parent, so the zero scale of the entry animation
		// does not hide it. Its collider blocks clicks on whatever lies behind it.
		UISprite filter = Util.CreateSprite ("Filter", gameObject.transform.parent.gameObject, fadeAtlas);
		mFilter = filter;
		Util.SetSpriteInfo(filter, "2", mBaseDepth, Vector3.zero, Vector3.one, false);
		filter.type = UISprite.Type.Sliced;
		filter.SetDimensions(3000, 3000);
		filter.color = new Color(0, 0, 0, 0.35f);

		NGUITools.AddWidgetCollider(filter.gameObject);

		m_windowBase = Util.CreateGameObject("WindowBase", gameObject);
		{//フレーム
			mDialogFrame = Util.CreateSprite("DlgBase", m_windowBase, puzzleHUDAtlas);
			Util.SetSpriteInfo(mDialogFrame, "62", mBaseDepth + 1, new Vector3(0,-92,0), Vector3.one, false);
			mDialogFrame.type = UIBasicSprite.Type.Advanced;
			mDialogFrame.centerType = UISprite.AdvancedType.Tiled;
			mDialogFrame.leftType = UISprite.AdvancedType.Tiled;
			mDialogFrame.topType = UISprite.AdvancedType.Tiled;
			mDialogFrame.rightType = UISprite.AdvancedType.Tiled;
			mDialogFrame.bottomType = UISprite.AdvancedType.Tiled;
			mDialogFrame.SetDimensions(560, 580);
			// The frame is 580 tall, and its height later sets the cancel button's position.
			mDialogFrame.gameObject.transform.localPosition = new Vector3(0.0f,-280.0f, 0.0f);
		}

		gameObject.transform.localPosition = new Vector3(0.0f, 260.0f, 0.0f);

		Vector2 screenSize = Util.LogScreenSize();
		float screenTweenOffset = 750;
		// With a logical screen height of 1136, the y here is 568 - 260 + 750 = 1058, above the
		// top edge; WaitInUpdate overwrites it before the dialog appears.
		m_windowBase.transform.localPosition = new Vector3(0.0f,screenSize.y / 2.0f - gameObject.transform.localPosition.y + screenTweenOffset,0.0f);

		UISprite sprite;
		{//ブースター購入のチャンス
			sprite = Util.CreateSprite("BoosterChance", m_windowBase, puzzleHUDAtlas2);
			Util.SetSpriteInfo(sprite, "4", mBaseDepth + 4, new Vector3(0, 35.5f, 0), Vector3.one, false);
		}
		{//バナー
			sprite = Util.CreateSprite("SpecialPrice", m_windowBase, atlas);
			Util.SetSpriteInfo(sprite, "451", mBaseDepth+3, new Vector3(0,-86,0), Vector3.one, false);
			sprite.type = UISprite.Type.Advanced;
			sprite.centerType = UISprite.AdvancedType.Sliced;
			sprite.leftType = UISprite.AdvancedType.Sliced;
			sprite.topType = UISprite.AdvancedType.Sliced;
			sprite.rightType = UISprite.AdvancedType.Sliced;
			sprite.bottomType = UISprite.AdvancedType.Sliced;
			sprite.SetDimensions(480, 146);

			string descString = Localization.Get("OneMoreHeart_Desc_Upper");
			UILabel label = Util.CreateLabel("Desc", sprite.gameObject, font);
			Util.SetLabelInfo(label, descString, mBaseDepth + 4, new Vector3(0, -3.5f, 0), 26, 0, 0, UIWidget.Pivot.Center);
			label.overflowMethod = UILabel.Overflow.ShrinkContent;
			label.color = Color.white;
			label.spacingY = 10;
			label.SetDimensions (540, 80);
		}

		{//ウィンドウ
			sprite = Util.CreateSprite("BoosterBoard", m_windowBase, atlas);
			Util.SetSpriteInfo(sprite, "350", mBaseDepth+2, new Vector3(0,-250), Vector3.one, false);
			sprite.type = UIBasicSprite.Type.Advanced;
			sprite.centerType = UIBasicSprite.AdvancedType.Sliced;
			sprite.leftType = UIBasicSprite.AdvancedType.Tiled;
			sprite.topType = UIBasicSprite.AdvancedType.Tiled;
			sprite.rightType = UIBasicSprite.AdvancedType.Tiled;
			sprite.bottomType = UIBasicSprite.AdvancedType.Tiled;
			sprite.SetDimensions(500, 325);

			sprite = Util.CreateSprite("BoosterIcon", m_windowBase, atlas);
			Util.SetSpriteInfo(sprite, "147", mBaseDepth + 3, new Vector3(-70,-230,0), Vector3.one, false);
			sprite.SetDimensions(110, 110);
			
			UILabel label = Util.CreateLabel("Desc", sprite.gameObject, font);
			Util.SetLabelInfo(label, Localization.Get("Mark_Mul"), mBaseDepth+4, new Vector3(100, -3.5f, 0), 52, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(label);
			label.overflowMethod = UILabel.Overflow.ResizeFreely;
			label.color = Color.black;

			NumberImageString numberString = Util.CreateGameObject("GainHeartNum", sprite.gameObject).AddComponent<NumberImageString>();
			// The number image is initialized to show 1 and sits to the right of the label.
			numberString.Init(1, 1, mBaseDepth + 4, 1.25f, UIWidget.Pivot.Left, false, false, 0);
			numberString.transform.localPosition = new Vector3(85, -3.5f, 0);
			numberString.SetColor(Color.black);
		}
		
		//注意書き
		{
			string descString = Localization.Get("OneMoreHeart_Desc_Bottom");
			UILabel label = Util.CreateLabel("WarningDesc", m_windowBase, font);
			Util.SetLabelInfo(label, descString, mBaseDepth + 3, new Vector3(0, -360, 0), 20, 0, 0, UIWidget.Pivot.Center);
			label.spacingY = 10;
			DialogBase.SetDialogLabelEffect(label);
			label.color = Color.red;
		}

		UIImageButton button = Util.CreateJellyImageButton("WatchButton", m_windowBase, atlas2);
		Util.SetImageButtonInfo(button, "126", "126", "126", mBaseDepth + 3, new Vector3(0, -480, 0), Vector3.one);
		Util.AddImageButtonMessage(button, gameObject, "OnWatchPushed", UIButtonMessage.Trigger.OnClick);

		// This works out to -580 - 60 = -640, below the watch button at -480.
		float buttonY = -mDialogFrame.height - 60;
		button = Util.CreateJellyImageButton("ButtonCansel", m_windowBase, atlas2);
		Util.SetImageButtonInfo(button, "7", "7", "7", mBaseDepth + 3, new Vector3(0, buttonY, 0), Vector3.one);
		Util.AddImageButtonMessage(button, gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
	}
	
	public override void OnOpenFinished()
	{
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_LEVEL_UNLOCK);
	}

	public override void OnCloseFinished()
	{
		// The callback is optional; a null callback is skipped, but the dialog is still destroyed.
		if (mCallback != null) {
			mCallback(mSelectItem);
		}

		GameObject.Destroy (gameObject);
	}
	
	public override void OnBackKeyPress()
	{
		// The back key takes the cancel path, including its sound and state guard.
		OnCancelPushed(null);
	}

	public void OnWatchPushed(GameObject go)
	{	
		// Presses are ignored while busy or until the entry animation has reached MAIN.
		if(GetBusy()){ return; }
		if(mState.GetStatus() != STATE.MAIN){ return; }

		if(GetBusy()){ return; }
		if(mState.GetStatus() != STATE.MAIN){ return; }
		
		// Unlike cancel, this path plays no sound.
		mSelectItem = SELECT_ITEM.POSITIVE;
		Close();
	}

	public void OnCancelPushed(GameObject go)
	{
		if(GetBusy()){ return; }
		if(mState.GetStatus() != STATE.MAIN){ return; }
		
		mGame.Sound.PlaySe (Res.SOUND_INDEX.SE_NEGATIVE);
		mSelectItem = SELECT_ITEM.NEGATIVE;
		Close();
	}

	/// <summary>
	/// Only one callback is kept, so a later call replaces the earlier one.
	/// </summary>
	public void SetClosedCallback(OnDialogClosed callback){
		mCallback = callback;
	}
}
