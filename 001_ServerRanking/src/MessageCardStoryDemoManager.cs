/*
 * Runs a story demo for a message card on top of the shared CollaboDemoManager command flow. Start
 * builds the screen anchors on the given parent, or on the GameStateMain UI root when no parent is
 * set, then loads the atlases and lays down an input-blocking filter that the story commands rely
 * on. CmdBgIn slides the board up, fades in a tiled second background and starts the BGM. CmdBgOut
 * plays the same motion backward and stops the music. CmdExternalLink pauses playback on a link
 * dialog built from the card set by SetMessageCardData, and it does nothing unless that card was
 * set first.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MessageCardStoryDemoManager : CollaboDemoManager
{
	private MessageCardData mMessageCardData;
	
	// 下のやーつ分だけ追加で出したいので用意
	private UISprite mBG2;
		
	// Constructor //
	public MessageCardStoryDemoManager()
	{
		// 特に何もしないからそのままStartイベントへ
	}

	// Functions // 

	public void SetMessageCardData (MessageCardData dat)
	{
		// The card is only stored here; CmdExternalLink reads its URL, its expiry and the dialog
		// contents from it.
		mMessageCardData = dat;
	}

	protected override void Start()
	{
		SPRITE_TITLE_NAME = "79";
		
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
		
		// コマンド用に今回画面のを持ってくる
		Camera mainCamera = GameObject.Find("Camera").GetComponent<Camera>();

		GameObject parentObj;
	
		// 親情報がある場合
		if( mParentObject ) 
		{
			parentObj = mParentObject;
		}
		else // 親情報がない = イベントがアウトゲーム
		{
			// With no parent object the anchors go under the StateUIRoot of the scene object named
			// GameStateMain, so that object has to exist when Start runs.
			GameStateMain gamestateMain = GameObject.Find("GameStateMain").GetComponent<GameStateMain>();
			parentObj = gamestateMain.StateUIRoot;
		}

		// 画面中央基準のアンカーを作る
		mAnchor = Util.CreateAnchor("StoryAnchor", parentObj, UIAnchor.Side.Center, mainCamera, false);
		mAnchorTop = Util.CreateAnchor("StoryAnchorTop", parentObj, UIAnchor.Side.Top, mainCamera, false);
		mAnchorBottom = Util.CreateAnchor("StoryAnchorBottom", parentObj, UIAnchor.Side.Bottom, mainCamera, false);
		mAnchorBottomRight = Util.CreateAnchor("StoryAnchorBottomRight", parentObj, UIAnchor.Side.BottomRight, mainCamera, false);
		mAnchorBottomLeft = Util.CreateAnchor("StoryAnchorBottomLeft", parentObj, UIAnchor.Side.BottomLeft, mainCamera, false);

		// 作ったカメラを持っておく
		mCamera = mainCamera;
		
		// The atlas name is built from the demo key's entry padded to two digits, so an entry of 3
		// gives MessageCardStory03Atlas after the on-demand prefix. When there is no entry, the
		// object's current name is passed to LoadImage unchanged.
		if (MessageCardStoryDemoAtlasInfo.Atlas.ContainsKey(mDemoKey))
		{
			name = Res.ONDEMAND_IMAGES[40] + string.Format("MessageCardStory{0}Atlas", MessageCardStoryDemoAtlasInfo.Atlas[mDemoKey].ToString("D2"));
		}
		mAtlasStory = SDGraphics.LoadImage(Res.IMAGE.MESSAGECARD_STORY, name, false);
		mAtlasCOMMON = SDGraphics.LoadImage(Res.IMAGE.STORY_COMMON);
		mAtlasLCUI = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		// 文字列用に標準フォントも作っておく
		mFont = SDGraphics.LoadFont();

		JALTAROImage atlasFade = SDGraphics.LoadImage(Res.IMAGE.FADE);
		// A nearly transparent black sheet at the base depth, 3000 by 3000 so it covers the
		// screen; the collider added below makes it catch touches aimed at widgets beneath the
		// demo.
		UISprite sprFilter = Util.CreateSprite("Filter", gameObject, atlasFade);
		Util.SetSpriteInfo(sprFilter, "2", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		sprFilter.type = UIBasicSprite.Type.Sliced;
		sprFilter.SetDimensions(3000, 3000);
		sprFilter.color = new Color(0.0f, 0.0f, 0.0f, 0.01f);

		NGUITools.AddWidgetCollider(sprFilter.gameObject);
	}
	
	/*
	* @brief  追加コマンド対応
	*/
	public override IEnumerator CmdExternalLink (StoryCommandData command)
	{
		// カードデータが入っていなければスキップ
		if (mMessageCardData == null)
		{
			yield break;
		}
		string linkURL = mMessageCardData.Url;
		if (string.IsNullOrEmpty(linkURL) || linkURL == "NONE")
		{
			yield break;
		}
		
		// 開始URL有効期限確認
		if (SingletonMonoBehaviour<GameMain>.Instance.GetFastUnixTime(false) > mMessageCardData.UrlExpireDate)
		{
			yield break;
		}
		
		// 早送り中ならここで元に戻してあげる
		if (mPlaySpeed != 1.0f)
		{
			// ReBuildScreen runs only when the play speed differs from 1. The speed is then forced
			// back to 1, and mTaskWait marks the command as busy until the dialog is gone.
			ReBuildScreen();
		}
		mTaskWait = true;
		mPlaySpeed = 1.0f;
		
		this.mLinkDialog = Util.CreateGameObject("LinkDialog",this.gameObject).AddComponent<StoryDemoLinkDialog>();
		this.mLinkDialog.SetClosedCallback(OnLinkDialogClosed);
		this.mLinkDialog.Init(mAtlasLCUI, new StoryDemoLinkDialogData(mMessageCardData), this);
		this.mLinkDialog.SetBaseDepth(mBaseDepth);
		
		// ダイアログ表示中は動かないでください
		SetSkipEnable(false);
		if (mSkipButton != null) 
		{
			GameObject.Destroy(mSkipButton.gameObject);
			mSkipButton = null;
		}
		
		// ダイアログが消えるの待ち
		while (mLinkDialog != null)
		{
			yield return 0;
		}
	
		mTaskWait = false;
	}
	
	/*
	 * @brief BG in
	*/
	public override IEnumerator CmdBgIn (StoryCommandData command)
	{
		Vector2 logScreen = Util.LogScreenSize();
		
		// 灰色に
		StartCoroutine("GrayOut");

		// BG を作成
		mBG = Util.CreateSprite("BG", mAnchorBottom.gameObject, mAtlasCOMMON);
		Util.SetSpriteInfo(mBG, "1", mBaseDepth + 10, Vector3.zero, CollaboDemoManager.ZOOM_RATIO_VEC3, false, UIWidget.Pivot.Center);
		mBG.pivot = UIWidget.Pivot.Bottom;
		
		// ２枚目のテクスチャはイベントにしときますか！
		mBG2 = Util.CreateSprite("BG2", mAnchorBottom.gameObject, mEventAtlas);
		Util.SetSpriteInfo(mBG2, "80", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		mBG2.pivot = UIWidget.Pivot.Bottom;
		mBG2.type = UIBasicSprite.Type.Tiled;
		mBG2.SetDimensions((int)logScreen.x, (int)logScreen.y);
		mBG2.transform.localPosition = new Vector3(0,0,0);

		// Cleared first so that, with skipping disabled, the slide loop does not move a stale
		// button reference.
		mSkipButton = null;
		// スキップボタン作成
		if (mSkipEnable)
		{
			mSkipButton = Util.CreateJellyImageButton("SkipButton", mAnchorBottomRight.gameObject, mAtlasLCUI);
			Util.SetImageButtonInfo(mSkipButton, "1", "1", "1", mBaseDepth + 11, Vector3.zero, Vector3.one);
			Util.AddImageButtonMessage(mSkipButton, gameObject, "OnSkipPushed", UIButtonMessage.Trigger.OnClick);
		}
		
		// BGをアニメーションさせるために
		float angle = 0.0f;
		// angle climbs from 0 to 90 at 180 degrees per second times mPlaySpeed, so the slide takes
		// half a second at normal speed. The clamp makes the last frame land exactly on 90.
		while (angle < 90.0f) 
		{
			angle += Time.deltaTime * 180.0f * mPlaySpeed;
			if (angle > 90.0f) 
			{
				angle = 90.0f;
			}
			
			// 画面下から移動
			float y = -180.0f + 180.0f * Mathf.Sin(angle * Mathf.Deg2Rad);
			mBG.transform.localPosition = new Vector3(0.0f, y, 0.0f);

			// mBG2をフェードさせる
			float alpha = angle / 90.0f;
			mBG2.color = new Color(1.0f, 1.0f, 1.0f, alpha);
			
			// ボタンもずらす
			y = -90.0f + 90.0f * Mathf.Sin(angle * Mathf.Deg2Rad);

			if (mSkipButton != null)
			{
				mSkipButton.transform.localPosition = new Vector3(mSkipButtonX, mSkipButtonY + y, 0.0f);
			}
			if (mScreenShotButton != null)
			{
				mScreenShotButton.transform.localPosition = new Vector3(124.0f, 60.0f + y, 0.0f);
			}
			
			yield return 0;
		}
		
		// BGM再生する
		mGame.Sound.PlayMusic(Res.SOUND_INDEX.BGM_MESSAGECARD, 1, true, false);
	}

	/*
	* @brief BG out
	*/
	public override IEnumerator CmdBgOut (StoryCommandData command)
	{
		// 黒に戻す
		StartCoroutine("GrayIn");

		// まだ黒板が出来てたら消す動きをさせる
		if (mBG != null)
		{
			// BGをアニメーションさせるために
			float angle = 90.0f;
			// Uses the same curve as CmdBgIn, run backward from 90 to 0, so the board ends at -180
			// and the second background ends fully transparent.
			while (angle > 0.0f) 
			{
				angle -= Time.deltaTime * 180.0f * mPlaySpeed;
				if (angle < 0.0f) 
				{
					angle = 0.0f;
				}
				
				// 画面下へ移動
				float y = -180.0f + 180.0f * Mathf.Sin(angle * Mathf.Deg2Rad);
				mBG.transform.localPosition = new Vector3(0.0f, y, 0.0f);
				
				// mBG2をフェードさせる
				float alpha = angle / 90.0f;
				mBG2.color = new Color(1.0f, 1.0f, 1.0f, alpha);
				
				// ボタンもずらす
				y = -90.0f + 90.0f * Mathf.Sin(angle * Mathf.Deg2Rad);
				if (mSkipButton != null) 
				{
					mSkipButton.transform.localPosition = new Vector3(mSkipButtonX, (mSkipButtonY + y), 0.0f);
				}
				if (mScreenShotButton != null)
				{
					mScreenShotButton.transform.localPosition = new Vector3(124.0f, 60.0f + y, 0.0f);
				}
				
				yield return 0;
			}
			
			// The board and both buttons are destroyed and their fields cleared; mBG2 stays in
			// place at zero alpha.
			Destroy(mBG.gameObject);
			if (mSkipButton != null) 
			{
				Destroy(mSkipButton.gameObject);
			}
			if (mScreenShotButton != null)
			{
				Destroy(mScreenShotButton.gameObject);
			}
			mBG = null;
			mSkipButton = null;
			mScreenShotButton = null;
		}
		
		// BGM停止する
		mGame.Sound.StopMusic(1, 0.5f, true);
	}
}
