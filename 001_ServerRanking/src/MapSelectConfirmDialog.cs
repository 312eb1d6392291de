/*
 * Asks the player to confirm a map picked from the map list. It shows a title, a description, a
 * preview of the chosen MapSelectListItem and two buttons over a dimming filter. Init must run
 * before BuildDialog, because BuildDialog reads the stored prefab and item. Either button, or the
 * back key, records the answer and closes the dialog. OnCloseFinished then passes that answer to
 * the callback set with SetClosedCallback and destroys the dialog object.
 */
using System;
using UnityEngine;

public class MapSelectConfirmDialog : DialogBase
{
	public enum STATE
	{
		MAIN = 0,
		WAIT = 1
	}

	public enum SELECT_ITEM
	{
		POSITIVE = 0,
		NEGATIVE = 1
	}

	private Action<SELECT_ITEM> mCallback;

	/// <summary>
	/// Holds POSITIVE (value 0) until a button handler overwrites it.
	/// </summary>
	private SELECT_ITEM mSelectItem;

	private GameObject ItemPrefab;

	private MapSelectListItem Item;

	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

	public void Init(GameObject prefab, MapSelectListItem item)
	{
		ItemPrefab = prefab;
		Item = item;
	}

	public override void Update()
	{
		base.Update();
		// The state machine advances on every frame, whether or not the dialog is busy.
		if (GetBusy())
		{
			mState.Update();
			return;
		}
		mState.Update();
	}

	public override void BuildDialog()
	{
		string text = Localization.Get("MapSelectConfirm_Title");
		InitDialogFrame(DIALOG_SIZE.MEDIUM_L, DIALOG_STYLE.TITLED, text);
		UILabel uILabel = Util.CreateLabel("Desc", base.gameObject, SDGraphics.LoadFont());
		Util.SetLabelInfo(uILabel, Localization.Get("MapSelectConfirm_Desc"), mBaseDepth + 4, new Vector3(0f, -85f, 0f), 28, 0, 0, UIWidget.Pivot.Top);
		SetDialogLabelEffect(uILabel);
		// The preview is built from the prefab and item given to Init and placed below the
		// description.
		View_MapSelectItem view_MapSelectItem = View_MapSelectItem.Create(base.gameObject, Item, mBaseDepth, 130, null, null, ItemPrefab, null);
		view_MapSelectItem.transform.localPosition = new Vector3(0f, -230f, 0f);
		UIImageButton uIImageButton = Util.CreateJellyImageButton("ButtonPositive", base.gameObject, SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD));
		Util.SetImageButtonInfo(uIImageButton, "8", "8", "8", mBaseDepth + 4, new Vector3(-130f, -380f, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIImageButton, base.gameObject, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
		uIImageButton = Util.CreateJellyImageButton("ButtonNegative", base.gameObject, SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD));
		Util.SetImageButtonInfo(uIImageButton, "9", "9", "9", mBaseDepth + 4, new Vector3(130f, -380f, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIImageButton, base.gameObject, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
		// A 3000x3000 sliced sprite at 25% black, drawn at mBaseDepth beneath the labels and
		// buttons (mBaseDepth + 4). The widget collider makes touches on the dimmed area hit this
		// filter.
		UISprite uISprite = Util.CreateSprite("Filter", base.gameObject, SDGraphics.LoadImage(Res.IMAGE.FADE));
		Util.SetSpriteInfo(uISprite, "2", mBaseDepth, Vector3.zero, Vector3.one, false);
		uISprite.type = UIBasicSprite.Type.Sliced;
		uISprite.SetDimensions(3000, 3000);
		uISprite.color = new Color(0f, 0f, 0f, 0.25f);
		NGUITools.AddWidgetCollider(uISprite.gameObject);
	}

	public override void OnOpenFinished()
	{
	}

	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			mCallback(mSelectItem);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public override void OnBackKeyPress()
	{
		// The back key counts as a press of the negative button, so the same busy and state checks
		// apply to it.
		OnNegativePushed(null);
	}

	public void SetClosedCallback(Action<SELECT_ITEM> callback)
	{
		mCallback = callback;
	}

	public void OnPositivePushed(GameObject go)
	{
		// Presses are ignored while GetBusy reports true or the state is not MAIN. The answer is
		// stored before Close so that OnCloseFinished can pass it on.
		if (!GetBusy())
		{
			STATE status = mState.GetStatus();
			if (status == STATE.MAIN)
			{
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);
				mSelectItem = SELECT_ITEM.POSITIVE;
				Close();
			}
		}
	}

	public void OnNegativePushed(GameObject go)
	{
		if (!GetBusy())
		{
			STATE status = mState.GetStatus();
			if (status == STATE.MAIN)
			{
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
				mSelectItem = SELECT_ITEM.NEGATIVE;
				Close();
			}
		}
	}
}
