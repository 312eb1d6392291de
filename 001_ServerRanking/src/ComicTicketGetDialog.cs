/*
 * Shows a titled medium dialog with a scaled ticket image, one jelly image button and a cancel
 * button, and reports the user's choice once closing has finished. The button handlers store a
 * SELECT_ITEM and call Close; OnCloseFinished then passes that value to the callback given to
 * SetClosedCallback and destroys the game object. The cancel and back-key path leaves the stored
 * choice alone, so it reports the default NEGATIVE. That path also only runs while the state is
 * MAIN.
 */
using UnityEngine;

public class ComicTicketGetDialog : DialogBase
{
	public enum SELECT_ITEM
	{
		POSITIVE,
		NEGATIVE,
		YES = POSITIVE, OPEN = POSITIVE,
	}

	public enum STATE
	{
		MAIN,
		WAIT
	}

	public override void Awake()
	{
		base.Awake();
		// The dialog's own opening sound is played in OnOpening, so the generic open sound is
		// turned off here to avoid playing two sounds.
		this.SetOpenSeEnable(false);
	}

	System.Action<SELECT_ITEM> mCallback = null;
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

	/// <summary>
	/// Starts as NEGATIVE, so a close through OnCancelPushed, which never sets it, reports NEGATIVE
	/// to the callback.
	/// </summary>
	SELECT_ITEM mSelectItem = SELECT_ITEM.NEGATIVE;

	public override void Update()
	{
		base.Update();
		// While the base reports busy, the state manager still advances but the state switch is
		// skipped.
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
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlas2 = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEMAPHUD);
	
		string title = Localization.Get("ComicTicket_GetDialogTitle");
		InitDialogFrame(DIALOG_SIZE.MEDIUM, DIALOG_STYLE.TITLED, title, 0, "61");

		// チケット画像
		UISprite ticket_image = Util.CreateSprite("Ticket", this.gameObject, atlas);
		Util.SetSpriteInfo(ticket_image, "473", this.mBaseDepth + 3, Vector3.zero, new Vector3(1.6f, 1.6f, 1.0f), false);
		ticket_image.gameObject.transform.localPosition = new Vector3(0f, -135.0f, 0f);		

		UIImageButton button;

		// コミック確認
		button = Util.CreateJellyImageButton("Open", this.gameObject, atlas2);
		Util.SetImageButtonInfo(button, "30", "30", "30", this.mBaseDepth + 4, new Vector3(0.0f, -250.0f, 0.0f), Vector3.one);
		Util.AddImageButtonMessage(button, this.gameObject, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);

		// 閉じるボタン
		CreateCancelButton("OnNegativePushed");
	}

	// Dialogが表示された時のコールバック
	public override void OnOpening()
	{
		base.OnOpening();

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_LEVEL_UNLOCK, 2, 1f);
	}

	public override void OnOpenFinished()
	{
	}

	// Dialogが閉じた時のコールバック
	public override void OnCloseFinished()
	{
		if (mCallback != null) {
			// The callback runs before the game object is destroyed, so it can still read the
			// dialog if it needs to.
			mCallback(mSelectItem);
		}
		Destroy(this.gameObject);
	}

	// 端末のBackキーが押された時のコールバック
	public override void OnBackKeyPress()
	{
		// The back key goes through the same busy and MAIN-state checks as the cancel path and
		// plays the negative sound.
		OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		if (this.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);

		Close();
	}

	public void OnPositivePushed(GameObject go)
	{
		if (this.GetBusy() == false)
		{
			if (this.mGame != null)
			{
				this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE, -1, 1f);
			}
			mSelectItem = SELECT_ITEM.POSITIVE;
			Close();
		}
	}

	public void OnNegativePushed(GameObject go)
	{
		if (this.GetBusy() == false)
		{
			if (this.mGame != null)
			{
				this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
			}
			mSelectItem = SELECT_ITEM.NEGATIVE;
			Close();
		}
	}

	public void SetClosedCallback(System.Action<SELECT_ITEM> callback)
	{
		this.mCallback = callback;
	}

}
