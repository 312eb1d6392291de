/*
 * Shows one wallpaper full-screen inside a dialog. Create loads the image from local storage first
 * and returns null without building any UI if that fails, so callers must check the result.
 * Otherwise it instantiates the prefab, hands over the texture, which this component then destroys
 * in OnDestroy, and wires close and back-key handling. Start waits for that setup, sizes the image
 * to the screen height while keeping its aspect ratio, and leaves the buttons disabled until the
 * open animation has finished. Saving is delegated to whoever subscribes to DidTapSaveEvent.
 */
using UnityEngine;
using System;
using System.Collections;

public class Dialog_WallpaperDetail : SelvanoLib.Unity.UIController
{
	private Texture2D uiTexture = null;// IMG の受け渡しは Texutre2D 以外方法がなさそう。 ui 側で解放する
	private DialogBase dialog = null;
	private Wallpaper data = null;

	/// <summary>
	/// Invoked on Save with the shown wallpaper and a completion callback; that callback re-enables
	/// the buttons whatever value it is passed.
	/// </summary>
	public Action<Wallpaper, Action<bool>> DidTapSaveEvent = null;

	public static Dialog_WallpaperDetail Create(Transform parent, Wallpaper _data, Action<Wallpaper> didClose)
	{
		Texture2D texture = null;
		try
		{
			texture = _data.GetTextureFromLocalStorage();
		}
		catch (Exception e)
		{
			// Exceptions from the path check or file read end here as a null result, just like a
			// failed decode below.
			JALTAROLog.E("[Dialog_WallpaperDetail] ERROR : texture load : " + e.Message);
			return null;
		}
		if (texture == null)
		{
			JALTAROLog.E("[Dialog_WallpaperDetail] ERROR : texture load");
			return null;
		}
		GameObject ui = Instantiate(Resources.Load("UI/Wallpaper/Dialog_WallpaperDetail")) as GameObject;
		ui.transform.SetParent(parent.transform, false);
		ui.transform.localPosition = new Vector3(0f, 0f, -40f);

		Dialog_WallpaperDetail detail = ui.GetComponent<Dialog_WallpaperDetail>();
		detail.data = _data;
		detail.uiTexture = texture;
		detail.dialog = ui.AddComponent<DialogBase>();
		detail.dialog.IsAutoDestroy = true;
		detail.dialog.IsAutoPlayAnim = false;
		detail.dialog.DidCloseFinishedEvent += a => didClose.Invoke(_data);
		detail.dialog.DidTapBackKeyEvent += a => { detail.DidTapClose(); };

		return detail;
	}

	protected void OnDestroy()
	{
		if (uiTexture != null)
		{
			Destroy(uiTexture);
			uiTexture = null;
		}
		DidTapSaveEvent = null;
		base.OnDestroy();
	}

	// Use this for initialization
	IEnumerator Start()
	{
		while (data == null) { yield return null; }

		InitDisp();
		IsEnableButtons = false;

		while (!dialog.IsInitEnd)
		{
			dialog.WaitJellyAnim();
			yield return null;
		}
		dialog.Restart();

		while (dialog.IsPlayAnim)
		{
			yield return null;
		}
		// An extra 0.4 s pause after the open animation before taps are accepted.
		yield return new WaitForSeconds(0.4f);

		IsEnableButtons = true;
	}

	private void InitDisp()
	{
		InitSprites();
		InitButtons();
		InitAnchor();

		Texture2D texture2D = uiTexture;
		UITexture uiTex = GetComponentInChildren<UITexture>();
		uiTex.mainTexture = texture2D;
		// Width follows the image ratio: a 1080x1920 image gives 0.5625, so a height of 1136
		// yields a width of 639.
		float ratio = (float)texture2D.width / (float)texture2D.height;
		if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
		{
			uiTex.height = (int)SDGraphics.SafeArea.Rect.height;
		}
		else
		{
			UIRoot uiRoot = NGUITools.FindInParents<UIRoot>(gameObject);
			uiTex.height = uiRoot.activeHeight;
		}
		uiTex.width = (int)(ratio * uiTex.height);
		RegistAtlasToSDGraphics();
	}

	private void DidTapClose()
	{
		if (dialog == null) { return; }
		if (Buttons != null && !Buttons["Cancel"].GetComponent<Collider>().enabled) { return; }

		IsEnableButtons = false;
		dialog.Close();
	}

	private void DidTapSave()
	{
		if (dialog == null) { return; }
		IsEnableButtons = false;

		DidTapSaveEvent(data, succes =>
		{
			IsEnableButtons = true;
		});
	}
}
