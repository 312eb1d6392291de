/*
 * Shows a titled dialog of a chosen size with one sprite from a chosen atlas, a description label,
 * a light dimming filter and a cancel button. Init stores these settings and must run before
 * BuildDialog reads them. Cancel and the back key close the dialog only while it is not busy and
 * its state is MAIN. OnCloseFinished then invokes the parameterless callback and destroys the
 * object.
 */
using UnityEngine;

public class ImageTextDialog : DialogBase
{
	public enum STATE
	{
		MAIN,
		WAIT
	}
	
	System.Action mCallback = null;
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);
	private string title;
	private string desc;
	private string imageNo;
	private Res.IMAGE atlasName;
	private DIALOG_SIZE dsize;
	
	public ImageTextDialog()
	{
	}

	/// <summary>
	/// imageNo is the sprite name looked up in the atlasName atlas when BuildDialog runs.
	/// </summary>
	public void Init(DIALOG_SIZE dsize, string title, string desc, string image, Res.IMAGE atlasName)
	{
		this.dsize = dsize;
		this.title = title;
		this.desc = desc;
		this.imageNo = image;
		this.atlasName = atlasName;
	}
	
	public override void Update()
	{
		base.Update();
		// While busy, the state manager still advances but the state switch is skipped.
		if (this.GetBusy())
		{
			this.mState.Update();
			return;
		}
		switch (this.mState.GetStatus())
		{
			case STATE.MAIN:
				break;
			case STATE.WAIT:
				break;
		}
		this.mState.Update();
	}
	
	// UI構築
	public override void BuildDialog()
	{
		JALTAROImage atlasFilter = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UIFont atlasFont = SDGraphics.LoadFont();

		string title = this.title;
		InitDialogFrame(dsize, DIALOG_STYLE.TITLED, title, 0, "61");

		UISprite image = Util.CreateSprite("Image", this.gameObject, SDGraphics.LoadImage(atlasName));
		Util.SetSpriteInfo(image, imageNo, this.mBaseDepth + 2, new Vector3(0.0f, -120.0f, 0.0f), Vector3.one, false);

		//Filter
		UISprite sprite = Util.CreateSprite("Filter", this.gameObject, atlasFilter);
        Util.SetSpriteInfo(sprite, "2", mBaseDepth, Vector3.zero, Vector3.one);
		sprite.type = UIBasicSprite.Type.Sliced;
		sprite.SetDimensions(3000, 3000);
		// At 25% alpha, this filter is lighter than ConfirmDialog's 35%, and its collider likewise
		// blocks touches to UI behind the dialog.
		sprite.color = new Color(0.0f, 0.0f, 0.0f, 0.25f);
		NGUITools.AddWidgetCollider(sprite.gameObject);

		UILabel label;
		label = Util.CreateLabel("Desc", this.gameObject, atlasFont);
		// The top pivot anchors the first line at y -210, so longer descriptions extend downward.
		Util.SetLabelInfo(label, desc, this.mBaseDepth + 4, new Vector3(0.0f, -210.0f, 0.0f), 28, 0, 0, UIWidget.Pivot.Top);
		SetDialogLabelEffect(label);

		CreateCancelButton("OnCancelPushed");
	}
	// Dialogが表示された時のコールバック
	public override void OnOpenFinished()
	{
	}
	
	// Dialogが閉じた時のコールバック
	public override void OnCloseFinished()
	{
		if (mCallback != null) {
			mCallback();
		}
		Destroy(this.gameObject);
	}
	
	// 端末のBackキーが押された時のコールバック
	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}
	
	public void OnCancelPushed(GameObject go)
	{
		if (this.GetBusy())
		{
			return;
		}
		// Cancel is ignored in any state other than MAIN.
		if (this.mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
		Close();
	}
	
	public void SetClosedCallback(System.Action callback)
	{
		this.mCallback = callback;
	}
}
