/*
 * Shows a simpler celebration popup with one image, a title and a description. Init sets either a
 * HUD sprite name or an image-generating callback, and BuildDialog draws the frame, dimming
 * filter, description board, image and shine, using the callback whenever one is set. Update moves
 * from INIT to MAIN once the dialog is not busy, the close button works only in MAIN, and closing
 * runs the closed callback and then destroys the object.
 */
using UnityEngine;


public class SeasonEventCelebrateDialog2 : DialogBase
{
	public enum STATE
	{
		INIT = 0,
		MAIN,
		WAIT
	}
	
	public delegate void OnDialogClosed();
	
	private OnDialogClosed mCallback;
	
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);
	
	private string mTitle		= string.Empty;
	private string spriteName	= string.Empty;
	private string mDesc		= string.Empty;
	private System.Action<GameObject , int> GetImage;

	/// <summary>
	/// Used when no generator is given; spriteName names a HUD sprite that BuildDialog looks up.
	/// </summary>
	public void Init(string imgNo , string title , string desc)
	{
		spriteName	= imgNo;
		mTitle		= title;
		mDesc		= desc;
	}
	
	/// <summary>
	/// The callback receives an empty child object already placed at the icon position, plus the
	/// depth to draw at, and must build the image itself.
	/// </summary>
	public void Init(System.Action<GameObject , int> imgGenerate , string title , string desc)
	{
		GetImage	= imgGenerate;
		mTitle		= title;
		mDesc		= desc;
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
	}
	
	
	public override void Awake()
	{
		base.Awake();
		this.SetOpenSeEnable(false);
	}
	
	
	public override void Start()
	{
		base.Start();
	}
	
	
	public override void Update()
	{
		base.Update();
		if (GetBusy())
		{
			return;
		}
		
		switch (mState.GetStatus())
		{
		case STATE.INIT:
			mState.Reset(STATE.MAIN, true);
			break;
		case STATE.MAIN:
			break;
		case STATE.WAIT:
			break;
		}
		mState.Update();
	}
	
	public override void BuildDialog()
	{
		JALTAROImage atlasFrame = SDGraphics.LoadImage(Res.IMAGE.FADE);
		JALTAROImage tex		= SDGraphics.LoadImage(Res.IMAGE.HUD);
		InitDialogFrame(DIALOG_SIZE.MEDIUM, DIALOG_STYLE.TITLED,mTitle, 0.0f, "61");
		
		UISprite filter = Util.CreateSprite("Filter", this.gameObject, atlasFrame);
		Util.SetSpriteInfo(filter, "2", mBaseDepth, Vector3.zero, Vector3.one, false);
		filter.type = UIBasicSprite.Type.Sliced;
		filter.SetDimensions(3000, 3000);
		filter.color = new Color(0, 0, 0, 0.25f);
		NGUITools.AddWidgetCollider(filter.gameObject);

		// Depth order from back to front: filter at the base depth, shine at base + 2, image at
		// base + 3, description board at base + 4.
		View_RewardDescBord.Create(gameObject, new Vector3(0, -235), mBaseDepth + 4, mDesc, 28, 1);

		Vector3 iconPos = new Vector3(0, -120 ,0);

		// The sprite-name Init never clears GetImage, so once a generator has been set it is used.
		if(GetImage!=null)
		{
			GameObject target = Util.CreateGameObject("Icon", this.gameObject);
			target.transform.localPosition	= iconPos;
			GetImage(target , mBaseDepth + 3 );

		}
		else
		{
			// The sprite name is looked up in the HUD atlas.
			UISprite mIcon = Util.CreateSprite("Icon1", this.gameObject, tex);
			Util.SetSpriteInfo(mIcon, spriteName, mBaseDepth + 3 , iconPos, Vector3.one, false);
		}
		Util.CreateUISsSprite("Shine", this.gameObject, Res.ANIMATION_INDEX.EFFECT_REWARDSHINE_1, iconPos, Vector3.one , mBaseDepth + 2);

		CreateCancelButton("OnCancelPushed");
	}
	
	
	public override void OnOpening()
	{
		base.OnOpening();
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_LEVEL_UNLOCK, 2);
	}
	
	
	public override void OnOpenFinished()
	{
		
	}
	
	
	public override void OnCloseFinished()
	{
		// The callback runs first, and the object is destroyed after it.
		if (mCallback != null)
			mCallback();
		Destroy(gameObject);
	}
	
	
	public override void Close()
	{
		base.Close();
	}
	
	
	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}
	
	
	public void OnCancelPushed(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}
		
		// Presses made before the first non-busy Update moves the state to MAIN are ignored.
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
		Close();
	}
	
	
	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
}
