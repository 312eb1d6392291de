/*
 * Builds a full-screen dialog that shows the planet completion badge as an animation with a
 * two-digit count, followed by up to two upcoming completion rewards. Init must supply GetReward
 * and EventAtlas before BuildDialog runs, because the background, the base panel, the stardust
 * sprites and the stamp all draw from EventAtlas. When GetReward is true, the reward list is
 * looked up from the count before the newest completion. In that case the first row also gets a
 * stamp that GetStamp scales and fades in over time. Closing follows the same path as the
 * badge-get dialog: OnCancelPushed is guarded by the busy check and the MAIN state, and
 * OnCloseFinished runs the stored callback and then destroys the object.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlanetTourBadgeRewardDialog : DialogBase
{
	public enum STATE
	{
		MAIN,
		WAIT,
	}
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

	/// <summary>
	/// When this is true, the reward list is shifted back by one completion and the stamp effect is
	/// shown on the first row.
	/// </summary>
	private bool GetReward;
	/// <summary>
	/// This atlas is supplied by the caller rather than loaded here.
	/// </summary>
	private JALTAROImage EventAtlas;
	private Action mCallback;
	
	public void Init(bool getreward, JALTAROImage eventAtlas)
	{
		GetReward = getreward;
		EventAtlas = eventAtlas;
	}

	public override void Awake()
	{
		base.Awake();
	}

	
	// Update is called once per frame
	public override void Update()
	{
		base.Update();
		
		if (GetBusy()) {
			mState.Update();
			return;
		}
		
		switch (mState.GetStatus())
		{
		case STATE.MAIN:
			break;
		case STATE.WAIT:
			break;
		}
		mState.Update();
	}
	
	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlasL = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage atlasA = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);

		UISprite bg = null;
		UIFont font = SDGraphics.LoadFont();

		CreateHeader("204", atlas, atlasL, true);

		Vector2 bounds = Util.LogScreenSize();
							
		//バックグラウンド.
		bg = Util.CreateSprite("Background", gameObject, EventAtlas);
		Util.SetSpriteInfo(bg, "19", mBaseDepth + 1, Vector3.zero,
							Vector3.one, false, UIWidget.Pivot.Center);
		bg.type = UIBasicSprite.Type.Advanced;
		bg.fillDirection = UIBasicSprite.FillDirection.Radial360;
		// The background is sized 2 units larger than the logical screen on each axis, centred at
		// the origin.
		bg.SetDimensions((int)bounds.x + 2, (int)bounds.y + 2);
		
		// The collider is centred on the dialog and sized to the logical screen bounds.
		BoxCollider bx = gameObject.AddComponent<BoxCollider>();
		bx.center = new Vector3(0, 0, 0);
		bx.size = new Vector3(bounds.x, bounds.y, 1);

		//背景.
		JALTAROImage black_tex = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UISprite filter = Util.CreateSprite("Filter", gameObject, black_tex);
		Util.SetSpriteInfo(filter, "2", mBaseDepth + 0, Vector3.zero,
							Vector3.one, false, UIWidget.Pivot.Center);
		filter.type = UIBasicSprite.Type.Sliced;
		// This is a 3000 by 3000 sprite at 35% black, placed at the lowest depth beneath every
		// other element.
		filter.SetDimensions(3000, 3000);
		filter.color = new Color(0, 0, 0, 0.35f);

		BadgeAnimation anime = Util.CreateGameObject("Bagde", gameObject).AddComponent<BadgeAnimation>();
		anime.transform.localPosition = new Vector3(-1, 310, 0);
		anime._sprite.depth = mBaseDepth + 5;
		Dictionary<string, string> cellNames 
		= new Dictionary<string, string>()
		{
			{"num001", "0"},
			{"num010", "0"},
		};

		// The tens cell stays "0" below 10 completions. For example, 23 completions set num010
		// from 2 and num001 from 3, while 7 completions leave num010 at "0" and set num001 from 7.
		if (mGame.mPlayer.PlanetCompleteNum >= 10)
		{
			cellNames["num010"] = TrialEventBadgeData.GetBadgeNumName(mGame.mPlayer.PlanetCompleteNum / 10);
		}
		cellNames["num001"] = TrialEventBadgeData.GetBadgeNumName(mGame.mPlayer.PlanetCompleteNum % 10);
        
        SsAnimation animation = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.PL_BADGE);
		anime.ChangeAnime(animation, atlasA, cellNames, 0);
		
		UISprite baseSprite =  Util.CreateSprite("Base", gameObject, EventAtlas);
		Util.SetSpriteInfo(baseSprite, "26", mBaseDepth + 4, new Vector3(0, 254, 0), Vector3.one, false, UIWidget.Pivot.Center);
		baseSprite.type = UIBasicSprite.Type.Sliced;
		baseSprite.SetDimensions(500, 340);
		
		UILabel desc = Util.CreateLabel("Desc", gameObject, font);
		Util.SetLabelInfo(desc, Localization.Get("Planet_Tresure_CompleatBadge_Desc"), mBaseDepth + 5, new Vector3(0, 226, 0), 24, 0, 0, UIWidget.Pivot.Top);
		SetDialogLabelEffect(desc);
		desc.overflowMethod = UILabel.Overflow.ResizeFreely;
		desc.color = Color.white;

		// Two stardust sprites are placed at x = -215 and x = 215 on the bottom edge of the screen
		// (-bounds.y / 2). Only the second one gets true for the boolean argument, and both are
		// rotated 180 degrees about Y and Z.
		for (int i = 0; i < 2; i ++)
		{
			float x = i % 2 == 0 ? -215 : 215;
			float y = -bounds.y / 2;

			UISprite star1 = Util.CreateSprite("StarDusts", gameObject, EventAtlas);
			Util.SetSpriteInfo(star1, "18", mBaseDepth + 2, Vector3.zero, Vector3.one, i % 2 == 1, UIWidget.Pivot.Top);
			star1.gameObject.transform.localPosition = new Vector3(x, y, 0);
			star1.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 180));
		}
		// With GetReward true and 5 completions, the list is requested for 4; with GetReward false
		// it is requested for 5.
		int dispCompliteNum = GetReward ? mGame.mPlayer.PlanetCompleteNum - 1 : mGame.mPlayer.PlanetCompleteNum;
		List<PlanetCompleteRewardData> rewards = mGame.GetPlanetCompleteRewardDataNextGetList(dispCompliteNum);
		// At most two rewards are shown, however many the list returns; an empty list produces no
		// rows.
		int dispCount = Math.Min(rewards.Count, 2);
		for (int i = 0; i < dispCount; i ++)
		{
			PlanetCompleteRewardData data = rewards[i];
			string itemName = string.Empty;
			string filename = string.Empty;
			Res.IMAGE index = Res.IMAGE.HUD;

			// Kind values outside the three cases leave itemName and filename empty and index as
			// HUD.
			switch ((PlanetCompleteRewardData.RewardType)rewards[i].Kind)
			{
				case PlanetCompleteRewardData.RewardType.Partner:
					mGame.Gift.GetItemName (GiftKind.ACCESSORIES, 2, rewards[i].ItemID, rewards[i].Amount, out itemName, out filename, out index);
					break;
				case PlanetCompleteRewardData.RewardType.Gem:
					mGame.Gift.GetItemName (GiftKind.MC, 0, rewards[i].ItemID, rewards[i].Amount, out itemName, out filename, out index);
					break;
				case PlanetCompleteRewardData.RewardType.BoosterPack:
					mGame.Gift.GetItemName (GiftKind.ITEM, 2, 0, rewards[i].Amount, out itemName, out filename, out index);
					break;
				default:
					break;
			}
			// A non-empty name on the reward data replaces whatever GetItemName produced.
			if (!string.IsNullOrEmpty(rewards[i].ItemName))
			{
				itemName = rewards[i].ItemName;
			}
			
			GameObject contents = Util.CreateGameObject("Contents", this.gameObject);
			// Rows are spaced 230 units apart: row 0 sits at y = -35 and row 1 at y = -265, and
			// row 1 is also scaled to 0.9.
			contents.transform.localPosition = new Vector3(0, -35 + i * (-230), 0);
			if (i != 0)
				contents.transform.localScale = new Vector3(0.9f, 0.9f, 1);
			
			//バッジ画像
			UISprite badge = Util.CreateSprite("Badge", contents.gameObject, atlasA);
			Util.SetSpriteInfo(badge, "286", mBaseDepth + 5, new Vector3(-37, 40, 0), Vector3.one, false, UIWidget.Pivot.Center);
			badge.SetDimensions(80, 80);
			
			//ベースメーター.
			UISprite baseBad = Util.CreateSprite("Base", contents.gameObject, atlas);
			Util.SetSpriteInfo(baseBad, "435",mBaseDepth + 3, new Vector3(0, 0, 0), Vector3.one, false);
			baseBad.type = UIBasicSprite.Type.Sliced;
			baseBad.SetDimensions(500, 160);
			baseBad.color = new Color(206/255.0f, 243/255.0f, 1);
			
			UISprite innerBase = Util.CreateSprite("InnerBase", contents.gameObject, atlas);
			Util.SetSpriteInfo(innerBase, "435",mBaseDepth + 4, new Vector3(75, 25, 0), Vector3.one, false);
			innerBase.type = UIBasicSprite.Type.Sliced;
			innerBase.SetDimensions(315, 55);
			innerBase.color = new Color(19/255.0f, 32/255.0f, 98/255.0f);
			
			UILabel font_label = Util.CreateLabel("BadgeNum", contents, font);
			Util.SetLabelInfo(font_label, string.Format(Localization.Get("Planet_Tresure_CompleatBadge_Num"), data.CompNum), mBaseDepth + 5, new Vector3(10, 25, 0), 32, 0, 0, UIWidget.Pivot.Left);
			SetDialogLabelEffect(font_label);
			font_label.color = Color.white;
			
			font_label = Util.CreateLabel("itemName", contents, font);
			Util.SetLabelInfo(font_label, itemName, mBaseDepth + 4, new Vector3(65, -35, 0), 26, 0, 0, UIWidget.Pivot.Center);
			SetDialogLabelEffect(font_label);
			font_label.SetDimensions(300, 100);
			font_label.overflowMethod = UILabel.Overflow.ResizeHeight;
			
			UISprite rewardIcon = Util.CreateSprite("reward", contents, SDGraphics.LoadImage(index));
			Util.SetSpriteInfo(rewardIcon, filename, mBaseDepth + 4, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
			rewardIcon.gameObject.transform.localPosition = new Vector3(-160, 0, 0);

			// The stamp appears only on the first row, and only when the reward was just earned.
			if (i == 0 && GetReward)
			{
				UISprite effectSprite = Util.CreateSprite("getmark", contents, EventAtlas);
				Util.SetSpriteInfo(effectSprite, "87", mBaseDepth + 6, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
				effectSprite.gameObject.transform.localPosition = new Vector3(-160, 0, 0);
				// The stamp starts fully transparent, and GetStamp brings it in after its delay.
				effectSprite.alpha = 0.0f;

				StartCoroutine(GetStamp(effectSprite));
				// The sound plays immediately, while the stamp itself only starts moving 0.4
				// seconds later.
				SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_GET_STAR);
			}
		}
	}

	/// <summary>
	/// Animates the stamp over 0.70 seconds after a 0.4-second wait. Scale shrinks from 4 to 1 over
	/// the first 0.30 s, grows from 1 to 2 until 0.55 s, then shrinks back to 1 by 0.70 s. Alpha
	/// rises as t / 0.70 * 2 and is capped at 1, so it is fully opaque at 0.35 s. For example, at t
	/// = 0.15 the scale is 4 - 0.5 * 3 = 2.5 and alpha is about 0.43.
	/// </summary>
	IEnumerator GetStamp(UISprite effect)
	{
		yield return new WaitForSeconds(0.4f);

		float mAnimCount = (0.0f);
		bool isPlay = true;
		while (isPlay)
		{
			// Once elapsed time passes the total, scale and alpha are set exactly to 1, so
			// frame-time overshoot leaves no leftover value.
			if (mAnimCount > (0.30f + 0.25f + 0.15f))
			{
				isPlay = false;
				effect.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				effect.alpha = 1.0f;
			}
			else
			{
				if (mAnimCount < (0.30f))
					effect.gameObject.transform.localScale = new Vector3(4.0f - (mAnimCount / 0.30f) * 3.0f, 4.0f - (mAnimCount / 0.30f) * 3.0f, 1.0f);
				else if (mAnimCount < (0.30f + 0.25f))
					effect.gameObject.transform.localScale = new Vector3((1.0f + (mAnimCount - 0.30f) / 0.25f), (1.0f + (mAnimCount - 0.30f) / 0.25f), 1.0f);
				else
					effect.gameObject.transform.localScale = new Vector3((2.0f - (mAnimCount - 0.30f - 0.25f) / 0.15f), (2.0f - (mAnimCount - 0.30f - 0.25f) / 0.15f), 1.0f);

				effect.alpha = Math.Min(1.0f, (mAnimCount / (0.30f + 0.25f + 0.15f)) * (2.0f));
				// Elapsed time advances by the real frame time, so the animation's length does not
				// depend on frame rate.
				mAnimCount += Time.deltaTime;
			}
			// Waits one frame between steps.
			yield return null;
		}
	}


	/// <summary>
	/// ダイアログが開いた時間を通知.
	/// </summary>
	public override void OnOpening()
	{
		base.OnOpening();
	}
	
	public override void OnOpenFinished()
	{
	}
	
	/// <summary>
	///   ダイアログが閉じた時間を通知.
	/// </summary>
	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			mCallback();
		}
		// The callback runs before Destroy, so it can still reach this dialog's object.
		Destroy(gameObject);
	}
	
	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}
	public void OnCancelPushed(GameObject go)
	{
		if (GetBusy()) {
			return;
		}
		
		// Presses are ignored in every state other than MAIN, which keeps a second tap from
		// closing the dialog twice.
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
		Close();
	}

	public void SetClosedCallback(Action callback)
	{
		// Only one callback is kept, and a later call replaces the earlier one.
		mCallback = callback;
	}


}
