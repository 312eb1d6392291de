/*
 * Shows a full-screen tinted overlay that blocks touches to everything beneath it, with a centred
 * caption. Init stores the caption and tint kind that BuildDialog later reads, so Init has to be
 * called before the dialog is built. On close the optional callback runs, then the object destroys
 * itself.
 */
using System;
using UnityEngine;

public class NoInputFilter : DialogBase
{
	public enum KIND
	{
		GRAY,
		GRAY2,
		WHITE
	}

	public delegate void OnDialogClosed();

	private NoInputFilter.KIND mKind;

	private string mDescription;

	private NoInputFilter.OnDialogClosed mCallback;

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
		if (this.GetBusy())
		{
			return;
		}
	}

	public override void BuildDialog()
	{
		UIFont font = SDGraphics.LoadFont();
		float num = 0f;
		// The 3000x3000 sliced sprite is large enough to cover the whole screen, and its collider
		// is what swallows input.
		JALTAROImage image = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UISprite sprite = Util.CreateSprite("Filter", base.gameObject, image);
		Util.SetSpriteInfo(sprite, "2", this.mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		sprite.type = UIBasicSprite.Type.Sliced;
		sprite.SetDimensions(3000, 3000);
		Color color;
		Color color2;
		switch (this.mKind)
		{
		case NoInputFilter.KIND.GRAY:
		// Any value other than GRAY2 or WHITE falls back to the light grey tint.
		default:
			color = new Color(0f, 0f, 0f, 0.35f);
			color2 = Color.white;
			break;
		case NoInputFilter.KIND.GRAY2:
			color = new Color(0f, 0f, 0f, 0.7f);
			color2 = Color.white;
			break;
		case NoInputFilter.KIND.WHITE:
			color = new Color(1f, 1f, 1f, 0.35f);
			color2 = Color.black;
			break;
		}
		sprite.color = color;
		// Without this collider, touches would pass through the tint to the UI below.
		NGUITools.AddWidgetCollider(sprite.gameObject);
		UILabel label = Util.CreateLabel("Desc", base.gameObject, font);
		Util.SetLabelInfo(label, this.mDescription, this.mBaseDepth + 4, new Vector3(0f, num, 0f), 30, 0, 0, UIWidget.Pivot.Center);
		label.color = color2;
	}

	public void Init(string desc, NoInputFilter.KIND _kind)
	{
		this.mDescription = desc;
		this.mKind = _kind;
		// Turns off the opening sound, so the filter appears silently.
		base.SetOpenSeEnable(false);
	}

	public override void OnOpenFinished()
	{
	}

	public override void OnCloseFinished()
	{
		if (this.mCallback != null)
		{
			this.mCallback();
		}
		// The callback runs before Destroy, so it can still reach this object.
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public override void OnBackKeyPress()
	{
	}

	public void SetClosedCallback(NoInputFilter.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}
}
