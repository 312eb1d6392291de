/*
 * Runs the map screen's tutorial flow. TutorialStartCheckOnMain tests up to four start conditions
 * in a fixed order and acts on the first that matches. TutorialStart then registers the chosen
 * index with mGame.mTutorial, shows a message dialog through one of three helpers, and for some
 * indices points an arrow at a scene or cockpit object or queues local gifts. When a message
 * dialog closes, it calls OnTutorialFinished, which records completion, remaps skips, and then
 * either starts the next index in the chain or saves and moves mState on. Two coroutines wait for
 * the mailbox or the cockpit before continuing, and StarEffectCheck plays the full-stars effect
 * for a map page once.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// マップ
/// </summary>
public partial class GameStateMap : GameState, IMapAvater
{
	/// <summary>
	/// メインメニュー開始時のチュートリアル判定とコマンド発行
	/// </summary>
	/// <returns>メッセージ移行が必要になる場合はtrue, それ以外はfalse</returns>
	private bool TutorialStartCheckOnMain()
	{
		// 即死1文字目
		if (!mGame.mPlayer.IsTutorialCompleted((int)Def.TUTORIAL_INDEX.PROLOGUE_AFTER))
		{
			// The checks run in order and each match returns at once, so at most one tutorial,
			// demo or dialog starts per call, and the prologue follow-up wins over every later
			// check.
			TutorialStart(Def.TUTORIAL_INDEX.PROLOGUE_AFTER);
			// WAIT holds the map state machine while the tutorial message dialog is shown.
			mState.Change(STATE.WAIT);
			return true;
		}

		// 即死2文字目
		if(!mGame.mPlayer.IsTutorialCompleted((int)Def.TUTORIAL_INDEX.MAP1CLEAR_0) &&
			mGame.mPlayer.PlayableMaxLevel == mGame.mMapPageData[1].startLevel)
		{
			// This fires only when the highest playable level equals exactly the start level of
			// map page 1. For example, if mMapPageData[1].startLevel were 21, PlayableMaxLevel
			// must be 21; at 22 this check no longer matches.
			TutorialStart(Def.TUTORIAL_INDEX.MAP1CLEAR_0);
			mState.Change(STATE.WAIT);
			return true;
		}

		// レベル180クリア
		if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.LEVEL180_AFTER) &&
			mGame.mPlayer.PlayableMaxLevel == 181)
		{
			// デモ開始
			StartStoryDemo("SYS_002");
			// 180クリア完了後で開始している扱いにしておく。
			mGame.mTutorial.TutorialStart(Def.TUTORIAL_INDEX.LEVEL180_AFTER);
			// Unlike the other branches, this one does not switch mState to WAIT.
			return true;
		}

		// ステージ1000クリア報酬
		if (!mGame.mPlayer.IsTutorialCompleted((int)Def.TUTORIAL_INDEX.TUTORIAL)
			&& mGame.mPlayer.PlayableMaxLevel == 1001)
		{
			// The TUTORIAL flag is marked complete before the dialog is built, so a later call
			// with PlayableMaxLevel still at 1001 skips this branch even while the dialog is open.
			mState.Change(STATE.WAIT);
			mGame.mPlayer.TutorialComplete((int)Def.TUTORIAL_INDEX.TUTORIAL);
			var dialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<SpecialStageRewardDialog>();
			dialog.InitStage1000();
			// For this branch, closing the reward dialog is what moves the state from WAIT back to
			// MAIN.
			dialog.SetClosedCallback(() => { mState.Change(STATE.MAIN); });
			// Depth 70 is above the 55 that this class gives tutorial message dialogs.
			dialog.SetBaseDepth(70);
			return true;
		}

		// No condition matched. Nothing was started and mState is left unchanged.
		return false;
	}

	/// <summary>
	/// チュートリアル
	/// </summary>
	/// <param name="index">チュートリアルインデックス</param>
	/// <param name="cockpitOff">コックピットOFFフラグ？</param>
	private void TutorialStart(Def.TUTORIAL_INDEX index, bool cockpitOff=false)
	{
		// The tutorial manager is told about the index before any dialog or arrow exists.
		// cockpitOff is passed straight through; in this code only the mailbox coroutine passes
		// true.
		mGame.mTutorial.TutorialStart(index, cockpitOff);
		if (index == Def.TUTORIAL_INDEX.PROLOGUE_AFTER)
		{
			TutorialStartSub_Message(index);
			// SetTutorialArrow takes the target's parent as the arrow's parent plus the target
			// itself. The trailing flag is true here and for the option, mailbox, cockpit mailbox
			// and login lottery buttons, and false for GemPlus.
			GameObject levelNumTag = GameObject.Find("level_1");
			mGame.mTutorial.SetTutorialArrow(levelNumTag.transform.parent.gameObject, levelNumTag, true);
		}
		else if (index == Def.TUTORIAL_INDEX.COLLECTION_0)
		{
			TutorialStartSub_Message(index);
		}
		else if (index == Def.TUTORIAL_INDEX.COLLECTION_1)
		{
			TutorialStartSub_Message(index);
			mGame.mTutorial.SetTutorialArrow(mCockpit.OptionButton.transform.parent.gameObject, mCockpit.OptionButton.gameObject, true);
		}
		else if (index == Def.TUTORIAL_INDEX.BOOSTER_0)
		{
			TutorialStartSub_Message(index);
			// Two gifts are queued locally with FIRST_PLAY, one for mFirstBooster1 and one for
			// mFirstBooster2. The one-slot array is refilled with a new GiftItem for the second.
			GiftItem[] gift = new GiftItem[1];
			gift[0] = new GiftItem();
			gift[0].FromName  = Localization.Get("TutBooster_GiftTitle");
			gift[0].GiftKind  = GiftKind.ITEM;
			gift[0].ItemKind  = 2;
			gift[0].ItemID    = (int)mFirstBooster1;
			mGame.AddGiftLocal(gift[0], Def.ITEM_GET_KIND.FIRST_PLAY);

			gift[0] = new GiftItem();
			gift[0].FromName  = Localization.Get("TutBooster_GiftTitle");
			gift[0].GiftKind  = GiftKind.ITEM;
			gift[0].ItemKind  = 2;
			gift[0].ItemID    = (int)mFirstBooster2;
			mGame.AddGiftLocal(gift[0], Def.ITEM_GET_KIND.FIRST_PLAY);
		}
		else if (index == Def.TUTORIAL_INDEX.BOOSTER_1)
		{
			TutorialStartSub_Message(index);
		}
		else if (index == Def.TUTORIAL_INDEX.BOOSTER_2)
		{
			TutorialStartSub_Message(index);
		}
		else if (index == Def.TUTORIAL_INDEX.BOOSTER_3)
		{
			// 手紙を開く
			TutorialStartSub_Message(index);
			// If no active object named Mail exists, the message still shows but no arrow is
			// placed.
			GameObject mailbox = GameObject.Find("Mail");
			if (mailbox != null)
			{
				mGame.mTutorial.SetTutorialArrow(mailbox.transform.parent.gameObject, mailbox, true);
			}
		}
		else if (index == Def.TUTORIAL_INDEX.MAP1CLEAR_0)
		{
			TutorialStartSub_Message(index);
		}
		else if (index == Def.TUTORIAL_INDEX.MAP1CLEAR_1)
		{
			TutorialStartSub_Message(index);
		}
		else if (index == Def.TUTORIAL_INDEX.COMPANION_0)
		{
			TutorialStartSub_Message(index);
			// Queues one accessory gift with get kind UNDEFINED. PartnerTutorialPresent builds the
			// same kind and ItemID but also sets Quantity to 1 and uses TUTORIAL.
			GiftItem[] gift = new GiftItem[1];
			gift[0] = new GiftItem();
			gift[0].FromName  = Localization.Get("TutCompanion_GiftTitle");
			gift[0].GiftKind  = GiftKind.ACCESSORIES;
			gift[0].ItemKind  = 2;
			gift[0].ItemID    = 1;
			mGame.AddGiftLocal(gift[0],Def.ITEM_GET_KIND.UNDEFINED);
		}
		else if (index == Def.TUTORIAL_INDEX.COMPANION_1)
		{
			TutorialStartSub_Message(index);
		}
		else if (index == Def.TUTORIAL_INDEX.COMPANION_2)
		{
			TutorialStartSub_Message(index);
		}
		else if (index == Def.TUTORIAL_INDEX.COMPANION_3)
		{
			TutorialStartSub_Message(index);
		}
		else if (index == Def.TUTORIAL_INDEX.EVENT_IN_SESSION)
		{
			TutorialStartSub_Message(index);

			// Both mCockpit and its event button may be null. If either is, only the message
			// dialog appears. SetTutorialArrow2 also takes an offset vector, which is (0,-50,0)
			// here and for the trial event, stamp bonus and planet tour buttons.
			GameObject eventButton = null;
			if (mCockpit != null)
			{
				eventButton = mCockpit.EventButton;
			}
			if (eventButton != null)
			{
				mGame.mTutorial.SetTutorialArrow2(eventButton.transform.parent.gameObject, eventButton,
					               new Vector3(0.0f,-50.0f,0.0f), 
					               false);
			}
		}
		else if (index == Def.TUTORIAL_INDEX.TRIAL_EVENT_IN_SESSION)
		{
			TutorialStartSub_Message(index);
			
			// Same guarded pattern as the event button: with no cockpit or no trial event button,
			// only the message is shown.
			GameObject trialEventButton = null;
			if (mCockpit != null)
			{
				trialEventButton = mCockpit.TrialEventButton;
			}
			if (trialEventButton != null)
			{
				mGame.mTutorial.SetTutorialArrow2(trialEventButton.transform.parent.gameObject, trialEventButton,
				                                  new Vector3(0.0f,-50.0f,0.0f), 
				                                  false);
			}
		}
		else if (index == Def.TUTORIAL_INDEX.STAMP_BONUS_IN_SESSION)
		{
			TutorialStartSub_Message(index);

			// Same guarded pattern, targeting the stamp bonus button.
			GameObject stampBonusButton = null;
			if (mCockpit != null)
			{
				stampBonusButton = mCockpit.StampBonusButton;
			}
			if (stampBonusButton != null)
			{
				mGame.mTutorial.SetTutorialArrow2(stampBonusButton.transform.parent.gameObject, stampBonusButton,
				                                  new Vector3(0.0f,-50.0f,0.0f), 
				                                  false);
			}
		}
		else if (index == Def.TUTORIAL_INDEX.FIRST_GEM_0)
		{
			// はじめてガチャに誘導
			TutorialStartSub_Message(index);
			// Gives a beginner present of MC with mFirstGemAmount as the quantity. A negative
			// amount is also raised to 1 by Mathf.Max, while 30 stays 30.
			GiftItem[] gift = new GiftItem[1];
			gift[0] = new GiftItem();
			gift[0].FromName  = Localization.Get("TutFirstGem_GiftTitle");
			gift[0].GiftKind  = GiftKind.MC;
			gift[0].Quantity = Mathf.Max(mFirstGemAmount, 1);	// 0の場合は1扱いにする
			mGame.AddGiftLocal(gift[0], Def.ITEM_GET_KIND.BEGINNER_PRESENT);

			// The arrow is placed only if a Mail object is found. The gift above is queued either
			// way.
			GameObject mailbox = GameObject.Find("Mail");
			if (mailbox != null)
			{
				mGame.mTutorial.SetTutorialArrow(mailbox.transform.parent.gameObject, mailbox, true);
			}
		}
		else if (index == Def.TUTORIAL_INDEX.FIRST_GEM_1)
		{
			// はじめてガチャに誘導
			TutorialStartSub_Message(index);
		}
		else if (index == Def.TUTORIAL_INDEX.FIRST_GEM_2)
		{
			// はじめてガチャに誘導
			TutorialStartSub_Message(index);
			// This branch finds GemPlus by scene name. The NOIAP, PCO, limited PCO remind and
			// level segment branches use GetGemPlus() instead.
			GameObject gemPlus = GameObject.Find("GemPlus");
			if (gemPlus != null)
			{
				mGame.mTutorial.SetTutorialArrow(gemPlus.transform.parent.gameObject, gemPlus, false);
			}
		}
		else if (index == Def.TUTORIAL_INDEX.NOIAP_FIRST_CP_0)
		{
			TutorialStartSub_Message(index);
		}
		else if (index == Def.TUTORIAL_INDEX.NOIAP_FIRST_CP_1)
		{
			TutorialStartSub_Message(index);
		}
		else if (index == Def.TUTORIAL_INDEX.NOIAP_FIRST_CP_2)
		{
			TutorialStartSub_Message(index);
			// When GetGemPlus() returns null, the message is shown without an arrow.
			GameObject gemPlus = GetGemPlus();
			if (gemPlus != null)
			{
				mGame.mTutorial.SetTutorialArrow(gemPlus.transform.parent.gameObject, gemPlus, false);
			}
		}
		else if (index == Def.TUTORIAL_INDEX.NOIAP_REPEAT_CP_0)
		{
			TutorialStartSub_Message(index);
			GameObject gemPlus = GetGemPlus();
			if (gemPlus != null)
			{
				mGame.mTutorial.SetTutorialArrow(gemPlus.transform.parent.gameObject, gemPlus, false);
			}
		}
		else if (index == Def.TUTORIAL_INDEX.MEDAL_EXISTING_PLAYER_0)
		{
			TutorialStartSub_Message(index);
			// Points at the cockpit's medal count object with a (-10,0,0) offset, only when both
			// the cockpit and that object exist.
			GameObject medalNum = null;
			if (mCockpit != null)
			{
				medalNum = mCockpit.mMedalNum;
			}
			if (medalNum != null)
			{
				mGame.mTutorial.SetTutorialArrow2(medalNum.transform.parent.gameObject, medalNum,
				                                  new Vector3(-10.0f,0.0f,0.0f),
				                                  false);
			}
		}
		else if (index == Def.TUTORIAL_INDEX.MEDAL_EXISTING_PLAYER_1)
		{
			TutorialStartSub_Message(index);
			// The medal store arrow uses a zero offset and passes true as the last flag, unlike
			// the other SetTutorialArrow2 calls except the planet tour option button.
			GameObject medalStoreButton = null;
			if (mCockpit != null)
			{
				medalStoreButton = mCockpit.MedalStoreButton;
			}
			if (medalStoreButton != null)
			{
				mGame.mTutorial.SetTutorialArrow2(medalStoreButton.transform.parent.gameObject, medalStoreButton,
				                                  new Vector3(0.0f,0.0f,0.0f),
				                                  true);
			}
		}
		else if(index == Def.TUTORIAL_INDEX.FIRSTOPENSALESHOP_0)
		{
			TutorialStartSub_Message(index);
			// The arrow goes on the target sprite of the sale button's UIImageButton, not on the
			// button object itself. Each link (cockpit, sale button, component, target) is
			// checked, and the arrow is skipped if any is missing.
			UIImageButton uibtn = null;
			UISprite sprite = null;
			if (mCockpit != null)
			{
				GameObject saleGO = mCockpit.SpecialSaleButton;
				if (saleGO != null)
				{
					uibtn = saleGO.GetComponent<UIImageButton>();
				}
			}
			if (uibtn != null)
			{
				sprite = uibtn.target;
			}
			if (sprite != null)
			{
				mGame.mTutorial.SetTutorialArrow2(sprite.gameObject.transform.parent.gameObject, sprite.gameObject,
				                                  new Vector3(0.0f,-35.0f,0.0f), false);
			}
		}
		else if (index == Def.TUTORIAL_INDEX.PCO_REPEAT_CP_0)
		{
			TutorialStartSub_Message(index);
			GameObject gemPlus = GetGemPlus();
			if (gemPlus != null)
			{
				mGame.mTutorial.SetTutorialArrow(gemPlus.transform.parent.gameObject, gemPlus, false);
			}
		}
		else if (index == Def.TUTORIAL_INDEX.TUTORIAL_LIMITED_PCO)
		{
			// This index shows its own dialog instead of a tutorial message. Its close callback
			// calls OnTutorialFinished directly with TAP, so its completion path matches a normal
			// tap.
			Dialog_LimitedPCOTutorial.Create(mRoot, 70, () => {
				OnTutorialFinished(index, TutorialMessageDialog.SELECT_ITEM.TAP);	// tap扱い
			});
		}
		else if (index == Def.TUTORIAL_INDEX.TUTORIAL_LIMITED_PCO_REMIND)
		{
			TutorialStartSub_Message(index);
			GameObject gemPlus = GetGemPlus();
			if (gemPlus != null)
			{
				mGame.mTutorial.SetTutorialArrow(gemPlus.transform.parent.gameObject, gemPlus, false);
			}
		}
		else if (index == Def.TUTORIAL_INDEX.FIRST_PAETER_0)
		{
			TutorialStartSub_Message(index);
		}
		else if (index == Def.TUTORIAL_INDEX.FIRST_PAETER_1 || index == Def.TUTORIAL_INDEX.PRESENT_PAETER_1)
		{
			TutorialStartSub_Message(index);
			// FIRST_PAETER_1 and PRESENT_PAETER_1 share this path: an arrow on the cockpit mailbox
			// button, a partner gift, the attention refresh and the mailbox wait coroutine.
			mGame.mTutorial.SetTutorialArrow(mCockpit.MailBoxButton.transform.parent.gameObject, mCockpit.MailBoxButton.gameObject, true);
            // The gift is queued before the attention flag below is computed, so HasModifiedGifts
            // is evaluated after the gift was added.
            PartnerTutorialPresent();   // プレゼントで相棒
            if(mCockpit != null)
                mCockpit.SetEnableMailAttention(mGame.mPlayer.HasModifiedGifts());  // 汎用性ある作りになってないので、とりあえずベタ書き
			// For these two indices the coroutine carries the flow forward. OnTutorialFinished has
			// an empty branch for them.
			StartCoroutine(TutorialWaitMailBoxOpned());
		}
		else if (index == Def.TUTORIAL_INDEX.EV_PAETER_0)
		{
			TutorialStartSub_Message(index);
			// PARTNER_SELECT_IN_MAP_0 reads this flag to decide whether to show its own message.
			mPlayEvPartnerTutorial = true;
		}
		else if (index == Def.TUTORIAL_INDEX.EV_PAETER_1)
		{
			TutorialStartSub_Message(index);
		}
		else if (index == Def.TUTORIAL_INDEX.PRESENT_PAETER_0)
		{
			TutorialStartSub_Message(index);
		}
		else if (index == Def.TUTORIAL_INDEX.PRESENT_PAETER2_0)
		{
			TutorialStartSub_Message(index);
            PartnerTutorialPresent();
            if(mCockpit != null)
                mCockpit.SetEnableMailAttention(mGame.mPlayer.HasModifiedGifts());  // 汎用性ある作りになってないので、とりあえずベタ書き
        }
		else if (index == Def.TUTORIAL_INDEX.PRESENT_PAETER2_1)
		{
			TutorialStartSub_Message(index);
		}
		else if (index == Def.TUTORIAL_INDEX.PARTNER_SELECT_IN_MAP_0)
		{
			// When the event partner path set the flag, no message dialog is created, so no dialog
			// registers OnTutorialFinished for this index and only the arrow is shown.
			if (!mPlayEvPartnerTutorial)
			{
				TutorialStartSub_Message(index);
			}
			mGame.mTutorial.SetTutorialArrow(mCockpit.OptionButton.transform.parent.gameObject, mCockpit.OptionButton.gameObject, true);
		}
		else if (index == Def.TUTORIAL_INDEX.SKIPTICKET_GET0)
		{
			TutorialStartSub_Message(index);
		}
		else if (index == Def.TUTORIAL_INDEX.SKIPTICKET_GET1)
		{
			TutorialStartSub_Message(index);
		}
		else if (index == Def.TUTORIAL_INDEX.TUTORIAL_LEVELSEGMENT_PCO)
		{
			// Uses the level segment dialog variant, which differs from the standard helper in
			// component type and a -100 rather than -90 argument.
			LevelSegmentTutorialStartSub_Message(index);
			GameObject gemPlus = GetGemPlus();
			if (gemPlus != null)
			{
				mGame.mTutorial.SetTutorialArrow(gemPlus.transform.parent.gameObject, gemPlus, false);
			}
		}
		else if (index == Def.TUTORIAL_INDEX.LOGINLOTTERY_MAPTUT_0)
		{
			TutorialStartSub_Message(index);
		}
		else if (index == Def.TUTORIAL_INDEX.LOGINLOTTERY_MAPTUT_1)
		{
			// Here the arrow is set before the message dialog is created, the reverse of the other
			// branches.
			mGame.mTutorial.SetTutorialArrow(mCockpit.LoginLotteryButton.transform.parent.gameObject, mCockpit.LoginLotteryButton.gameObject, true);
			TutorialStartSub_Message(index);
		}
		else if (index == Def.TUTORIAL_INDEX.LOGINLOTTERY_MAPTUT_2)
		{
			TutorialStartSub_Message(index);
		}
		else if (index == Def.TUTORIAL_INDEX.PLANETTOUR_OPEN_0)
		{
			TutorialStartSub_Message(index);

			GameObject trialEventButton = null;
			if (mCockpit != null)
			{
				trialEventButton = mCockpit.TrialEventButton;
			}
			if (trialEventButton != null)
			{
				mGame.mTutorial.SetTutorialArrow2(trialEventButton.transform.parent.gameObject, trialEventButton,
				                                  new Vector3(0.0f,-50.0f,0.0f), 
				                                  false);
			}
		}
		else if (index == Def.TUTORIAL_INDEX.PLANETTOUR_OPEN_1)
		{
			// Uses the freely positioned message variant; the arrow is then offset (0,15,0) on the
			// option button.
			TutorialStartSub_Message_Freely(index);
			
			GameObject optionButton = null;
			if (mCockpit != null)
			{
				optionButton = mCockpit.OptionButton;
			}
			if (optionButton != null)
			{
				mGame.mTutorial.SetTutorialArrow2(optionButton.transform.parent.gameObject, optionButton,
				                                  new Vector3(0.0f,15.0f,0.0f),
				                                  true);
			}
		}
	}

	/// <summary>
	/// パートナーのチュートリアル用のプレゼントの設定
	/// </summary>
	private void PartnerTutorialPresent()
	{
		// Shared by FIRST_PAETER_1, PRESENT_PAETER_1 and PRESENT_PAETER2_0, so each of those
		// starts queues one more copy of this gift.
		GiftItem[] gift = new GiftItem[1];
		gift[0] = new GiftItem();
		gift[0].FromName  = Localization.Get("TutPater_GiftTitle");
		gift[0].GiftKind  = GiftKind.ACCESSORIES;
		gift[0].ItemKind  = 2;
		gift[0].ItemID    = 1;
		gift[0].Quantity  = 1;
		mGame.AddGiftLocal(gift[0], Def.ITEM_GET_KIND.TUTORIAL);
	}

	/// <summary>
	/// メールボックスが開くの待ちメッセージ表示コルーチン
	/// </summary>
	/// <returns>zero</returns>
	private System.Collections.IEnumerator TutorialWaitMailBoxOpned()
	{
		// NONE means no follow-up. The next tutorial starts only after the loop ends, so it begins
		// once the current message is no longer playing.
		Def.TUTORIAL_INDEX nextTutorial = Def.TUTORIAL_INDEX.NONE;
		// Polls once per frame while the cockpit exists. If mCockpit becomes null first, the loop
		// ends with nextTutorial still NONE and nothing further starts.
		while(mCockpit != null)
		{
			// チュートリアルメッセージダイアログが表示されていない
			if (!mGame.mTutorial.IsTutorialPlaying())
			{
				// Once no message is playing, the loop breaks either way. It sets up
				// FIRST_PAETER_2 only if that step is not yet complete.
				if(!mGame.mPlayer.IsTutorialCompleted((int)Def.TUTORIAL_INDEX.FIRST_PAETER_2))
				{
					if (mGiftDialog == null)
					{
						// The gift dialog is opened only when none is held, which avoids a second
						// one.
						DoGiftOpen(true);
					}
					nextTutorial = Def.TUTORIAL_INDEX.FIRST_PAETER_2;
				}
				break;
			}
			yield return null;
		}
		if(nextTutorial != Def.TUTORIAL_INDEX.NONE)
		{
			// This is the only TutorialStart call in this code that passes cockpitOff as true.
			TutorialStart(nextTutorial, true);
		}
	}
	
	/// <summary>
	/// コックピットが開けられるまで待つ
	/// </summary>
	/// <returns>zero</returns>
	private System.Collections.IEnumerator TutorialWaitCockpitOpned()
	{
		// There is no timeout: the coroutine yields every frame until mCockpitOpen turns true or
		// the coroutine is stopped.
		while(!mCockpitOpen)
		{
			yield return null;
		}
		TutorialStart(Def.TUTORIAL_INDEX.PARTNER_SELECT_IN_MAP_0);
	}
	
	/// <summary>
	/// チュートリアルメッセージを表示
	/// </summary>
	/// <param name="index">チュートリアルインデックス</param>
	private void TutorialStartSub_Message(Def.TUTORIAL_INDEX index)
	{
		// Def.TUTORIAL_START_DATA is indexed by the enum's integer value, so every index passed
		// here needs an entry. The y position is 120 plus dialogOfsY; for example, dialogOfsY of
		// -40 gives 80. mTutorialMessage is overwritten, so only the latest dialog is held.
		mTutorialMessage = Util.CreateGameObject("TutMessageDialog", mRoot).AddComponent<TutorialMessageDialog>();
		mTutorialMessage.Init(index, 120.0f + Def.TUTORIAL_START_DATA[ (int)index ].dialogOfsY, -90.0f, Def.TUTORIAL_START_DATA[ (int)index ].showSkip, Def.TUTORIAL_START_DATA[(int)index].isNext(), false); 
		mTutorialMessage.SetBaseDepth(55);
		// The close callback receives the index and the chosen item, which is what drives the
		// chain in OnTutorialFinished.
		mTutorialMessage.SetClosedCallback(OnTutorialFinished);
	}

	/// <summary>
	/// チュートリアルメッセージを表示
	/// </summary>
	/// <param name="index">チュートリアルインデックス</param>
	private void LevelSegmentTutorialStartSub_Message(Def.TUTORIAL_INDEX index)
	{
		// Same as TutorialStartSub_Message except for the LevelSegmentTutorialMessageDialog
		// component and -100 in place of -90.
		mTutorialMessage = Util.CreateGameObject("TutMessageDialog", mRoot).AddComponent<LevelSegmentTutorialMessageDialog>();
		mTutorialMessage.Init(index, 120.0f + Def.TUTORIAL_START_DATA[ (int)index ].dialogOfsY, -100.0f, Def.TUTORIAL_START_DATA[ (int)index ].showSkip, Def.TUTORIAL_START_DATA[(int)index].isNext(), false); 
		mTutorialMessage.SetBaseDepth(55);
		mTutorialMessage.SetClosedCallback(OnTutorialFinished);
	}

	/// <summary>
	/// チュートリアルメッセージを表示(表示位置は特定のまでくるまで自由)
	/// </summary>
	/// <param name="index">チュートリアルインデックス</param>
	private void TutorialStartSub_Message_Freely(Def.TUTORIAL_INDEX index)
	{
		mTutorialMessage = Util.CreateGameObject("TutMessageDialog", mRoot).AddComponent<TutorialMessageDialog>();
		mTutorialMessage.Init(index, 120.0f + Def.TUTORIAL_START_DATA[ (int)index ].dialogOfsY, -90.0f, Def.TUTORIAL_START_DATA[ (int)index ].showSkip, Def.TUTORIAL_START_DATA[(int)index].isNext(), false); 
		// SetFreely is applied after Init and before depth and callback, as in the standard
		// helper.
		mTutorialMessage.SetFreely();	// 自由位置
		mTutorialMessage.SetBaseDepth(55);
		mTutorialMessage.SetClosedCallback(OnTutorialFinished);
	}

	/// <summary>
	/// チュートリアル終了コールバック
	/// </summary>
	/// <param name="index">チュートリアルインデックス</param>
	/// <param name="selectItem">選択された項目</param>
	public void OnTutorialFinished(Def.TUTORIAL_INDEX index, TutorialMessageDialog.SELECT_ITEM selectItem)
	{
		// Completion is recorded for the index the dialog reported, before any skip remapping, so
		// the step that was skipped from is always marked complete.
		mGame.mTutorial.TutorialComplete(index);	// チュートリアル個々の終了処理
		if (selectItem == TutorialMessageDialog.SELECT_ITEM.SKIP)
		{
			// TutorialSkip may return a different index, and the branches below then continue from
			// it. For example, if it returned BOOSTER_3 for a skip on BOOSTER_0, the code would
			// save and go to INIT instead of showing BOOSTER_1.
			index = mGame.mTutorial.TutorialSkip(index);	// チュートリアルスキップ処理
		}

		// Each branch either chains into the next step with TutorialStart, which opens a new
		// dialog and waits for its close, or ends the sequence by saving and changing or resetting
		// mState. PROLOGUE_AFTER does neither.
		if (index == Def.TUTORIAL_INDEX.PROLOGUE_AFTER)
		{
		}
		else if (index == Def.TUTORIAL_INDEX.COLLECTION_0)
		{
			TutorialStart(Def.TUTORIAL_INDEX.COLLECTION_1);
		}
		else if (index == Def.TUTORIAL_INDEX.COLLECTION_1)
		{
			// Saves, resets to MAIN, then opens the menu with COLLECTION_MAINMENU as the follow-up
			// index, whose completion is handled by the next branch.
			mGame.Save();
			mState.Reset(STATE.MAIN, true);
			DoMenuIconPushed(Def.TUTORIAL_INDEX.COLLECTION_MAINMENU);
		}
		else if (index == Def.TUTORIAL_INDEX.COLLECTION_MAINMENU)
		{
			mGame.Save();
			mState.Reset(STATE.INIT, true);

		}
		else if (index == Def.TUTORIAL_INDEX.BOOSTER_0)
		{
			TutorialStart(Def.TUTORIAL_INDEX.BOOSTER_1);
		}
		else if (index == Def.TUTORIAL_INDEX.BOOSTER_1)
		{
			TutorialStart(Def.TUTORIAL_INDEX.BOOSTER_2);
		}
		else if (index == Def.TUTORIAL_INDEX.BOOSTER_2)
		{
			TutorialStart(Def.TUTORIAL_INDEX.BOOSTER_3);
		}
		else if (index == Def.TUTORIAL_INDEX.BOOSTER_3)
		{
			mGame.Save();
			mState.Change(STATE.INIT);
		}
		else if (index == Def.TUTORIAL_INDEX.MAP1CLEAR_0)
		{
			TutorialStart(Def.TUTORIAL_INDEX.MAP1CLEAR_1);
		}
		else if (index == Def.TUTORIAL_INDEX.MAP1CLEAR_1)
		{
			mGame.Save();
			mState.Change(STATE.MAIN);

		}
		else if (index == Def.TUTORIAL_INDEX.COMPANION_0)
		{
			TutorialStart(Def.TUTORIAL_INDEX.COMPANION_1);
		}
		else if (index == Def.TUTORIAL_INDEX.COMPANION_1)
		{
			TutorialStart(Def.TUTORIAL_INDEX.COMPANION_2);
		}
		else if (index == Def.TUTORIAL_INDEX.COMPANION_2)
		{
			TutorialStart(Def.TUTORIAL_INDEX.COMPANION_3);
		}
		else if (index == Def.TUTORIAL_INDEX.COMPANION_3)
		{
			mGame.Save();
			mState.Change(STATE.MAIN);
		}
		else if (index == Def.TUTORIAL_INDEX.EVENT_IN_SESSION)
		{
			mGame.Save();
			mState.Change(STATE.MAIN);
		}
		else if (index == Def.TUTORIAL_INDEX.TRIAL_EVENT_IN_SESSION)
		{
			mGame.Save();
			mState.Change(STATE.MAIN);
		}
		else if (index == Def.TUTORIAL_INDEX.STAMP_BONUS_IN_SESSION)
		{
			// Resets to WAIT rather than MAIN and then opens the stamp bonus directly.
			mState.Reset(STATE.WAIT, true);
			DoStampBonusPushed(null, true);
		}
		else if (index == Def.TUTORIAL_INDEX.FIRST_GEM_0)
		{
			TutorialStart(Def.TUTORIAL_INDEX.FIRST_GEM_1);
		}
		else if (index == Def.TUTORIAL_INDEX.FIRST_GEM_1)
		{
			TutorialStart(Def.TUTORIAL_INDEX.FIRST_GEM_2);
		}
		else if (index == Def.TUTORIAL_INDEX.FIRST_GEM_2)
		{
			mGame.Save();
			mState.Change(STATE.INIT);
		}
		else if (index == Def.TUTORIAL_INDEX.NOIAP_FIRST_CP_0)
		{
			TutorialStart(Def.TUTORIAL_INDEX.NOIAP_FIRST_CP_1);
		}
		else if (index == Def.TUTORIAL_INDEX.NOIAP_FIRST_CP_1)
		{
			TutorialStart(Def.TUTORIAL_INDEX.NOIAP_FIRST_CP_2);
		}
		else if (index == Def.TUTORIAL_INDEX.NOIAP_FIRST_CP_2)
		{
			// Clearing mPlayNoIAPCampaignSaleTutorial, saving, resetting to MAIN and calling
			// DoSDPushed(true) is the same ending used for NOIAP_REPEAT_CP_0, PCO_REPEAT_CP_0,
			// both limited PCO indices and the level segment index.
			mPlayNoIAPCampaignSaleTutorial = false;
			mGame.Save();
			// NOIAP_FIRST_CP_2はジェム屋を開かせているのでメインメニューの初期化処理を挟んでから
			mState.Reset(STATE.MAIN, true);
            SingletonMonoBehaviour<GameMain>.Instance.PurchasePlace = 3;    // プチガチャセール
            DoSDPushed(true);
		}
		else if (index == Def.TUTORIAL_INDEX.NOIAP_REPEAT_CP_0)
		{
			mPlayNoIAPCampaignSaleTutorial = false;
			mGame.Save();
			// NOIAP_FIRST_CP_2はジェム屋を開かせているのでメインメニューの初期化処理を挟んでから
			mState.Reset(STATE.MAIN, true);
            SingletonMonoBehaviour<GameMain>.Instance.PurchasePlace = 3;    // プチガチャセール
            DoSDPushed(true);
		}
		else if (index == Def.TUTORIAL_INDEX.MEDAL_EXISTING_PLAYER_0)
		{
			TutorialStart(Def.TUTORIAL_INDEX.MEDAL_EXISTING_PLAYER_1);
		}
		else if (index == Def.TUTORIAL_INDEX.MEDAL_EXISTING_PLAYER_1)
		{
			mGame.Save();
			mState.Change(STATE.MAIN);
		}
		else if ( index == Def.TUTORIAL_INDEX.FIRSTOPENSALESHOP_0 )
		{
			mGame.Save();
			mState.Change(STATE.MAIN);
		}
		else if (index == Def.TUTORIAL_INDEX.PCO_REPEAT_CP_0)
		{
			mPlayNoIAPCampaignSaleTutorial = false;
			mGame.Save();
			mState.Reset(STATE.MAIN, true);
			SingletonMonoBehaviour<GameMain>.Instance.PurchasePlace = 3;    // プチガチャセール
			DoSDPushed(true);
		}
		else if (index == Def.TUTORIAL_INDEX.TUTORIAL_LIMITED_PCO || index == Def.TUTORIAL_INDEX.TUTORIAL_LIMITED_PCO_REMIND)
		{
			mPlayNoIAPCampaignSaleTutorial = false;
			mGame.Save();
			mState.Reset(STATE.MAIN, true);
			SingletonMonoBehaviour<GameMain>.Instance.PurchasePlace = 3;    // プチガチャセール
			DoSDPushed(true);
		}
		else if (index == Def.TUTORIAL_INDEX.FIRST_PAETER_0)
		{
			TutorialStart(Def.TUTORIAL_INDEX.FIRST_PAETER_1);
		}
		else if (index == Def.TUTORIAL_INDEX.FIRST_PAETER_1 || index == Def.TUTORIAL_INDEX.PRESENT_PAETER_1)
		{
			// TutorialWaitMailBoxOpnedで対応
		}
		else if (index == Def.TUTORIAL_INDEX.FIRST_PAETER_2)
		{
			// Only a skip ends this step here with a save and a reset to INIT. A tap leaves mState
			// unchanged.
			if (selectItem == TutorialMessageDialog.SELECT_ITEM.SKIP)
			{
				mGame.Save();
				mState.Reset(STATE.INIT, true);
			}
		}
		else if (index == Def.TUTORIAL_INDEX.EV_PAETER_0)
		{
			TutorialStart(Def.TUTORIAL_INDEX.EV_PAETER_1);
		}
		else if (index == Def.TUTORIAL_INDEX.EV_PAETER_1)
		{
			TutorialStart(Def.TUTORIAL_INDEX.PARTNER_SELECT_IN_MAP_0);
		}
		else if (index == Def.TUTORIAL_INDEX.PRESENT_PAETER_0)
		{
			// Chains into FIRST_PAETER_1, so the present route reuses the mailbox arrow, gift and
			// wait coroutine.
			TutorialStart(Def.TUTORIAL_INDEX.FIRST_PAETER_1);
		}
		else if (index == Def.TUTORIAL_INDEX.PRESENT_PAETER2_0)
		{
			TutorialStart(Def.TUTORIAL_INDEX.PRESENT_PAETER2_1);
		}
		else if (index == Def.TUTORIAL_INDEX.PRESENT_PAETER2_1)
		{
			mGame.Save();
			mState.Reset(STATE.INIT, true);
		}
		else if (index == Def.TUTORIAL_INDEX.PARTNER_SELECT_IN_MAP_0)
		{
			// コックピット表示情報をセットしてからタッチしているので、
			// 本来のタッチ処理OnOpenOptionDialogだと、ステートが移行しない。
			// DoMenuIconPushedが良い具合に上書きをしてくれるので、ここで代用
			mGame.Save();
			mState.Reset(STATE.MAIN, true);
			// PARTNER_SELECT_IN_MAP_1, passed on here, is completed by the next branch with a save
			// and a reset to INIT.
			DoMenuIconPushed(Def.TUTORIAL_INDEX.PARTNER_SELECT_IN_MAP_1);
		}
		else if (index == Def.TUTORIAL_INDEX.PARTNER_SELECT_IN_MAP_1)
		{
			mGame.Save();
			mState.Reset(STATE.INIT, true);
		}
		else if (index == Def.TUTORIAL_INDEX.SKIPTICKET_GET0)
		{
			TutorialStart(Def.TUTORIAL_INDEX.SKIPTICKET_GET1);
		}
		else if (index == Def.TUTORIAL_INDEX.SKIPTICKET_GET1)
		{
			mGame.Save();
			mState.Change(STATE.MAIN);
		}
		else if (index == Def.TUTORIAL_INDEX.TUTORIAL_LEVELSEGMENT_PCO)
		{
			mPlayNoIAPCampaignSaleTutorial = false;
			mGame.Save();
			mState.Reset(STATE.MAIN, true);
			SingletonMonoBehaviour<GameMain>.Instance.PurchasePlace = 3;    // プチガチャセール
			DoSDPushed(true);
		}
		else if (index == Def.TUTORIAL_INDEX.LOGINLOTTERY_MAPTUT_0)
		{
			TutorialStart(Def.TUTORIAL_INDEX.LOGINLOTTERY_MAPTUT_1);
		}
		else if (index == Def.TUTORIAL_INDEX.LOGINLOTTERY_MAPTUT_1)
		{
			TutorialStart(Def.TUTORIAL_INDEX.LOGINLOTTERY_MAPTUT_2);
		}
		else if (index == Def.TUTORIAL_INDEX.LOGINLOTTERY_MAPTUT_2)
		{
			mGame.Save();
			mState.Change(STATE.MAIN);
		}
		else if (index == Def.TUTORIAL_INDEX.PLANETTOUR_OPEN_0)
		{
			TutorialStart(Def.TUTORIAL_INDEX.PLANETTOUR_OPEN_1);
		}
		else if (index == Def.TUTORIAL_INDEX.PLANETTOUR_OPEN_1)
		{
			mGame.Save();
			mState.Change(STATE.MAIN);
		}
	}

	/// <summary>
	/// スターエフェクトの表示
	/// </summary>
	/// <returns>スターエフェクトを表示ならtrue, それ以外はfalse</returns>
	private bool StarEffectCheck()
	{
		// Checks only the page returned for ring slot 0.
		MapPage page = mPage[GetRingIndex(0)];
		MapPageData mapData = page.mData;

		// Once a page's effect is marked complete, this returns false, so the effect plays at most
		// once per page.
		if (mGame.mPlayer.IsStarEffectCompleted(mapData.pageIndex))
		{
			return false;
		}

		// The comparison is >=, so reaching or exceeding the maximum triggers it. For example, 45
		// stars on a 45-star page qualifies, but 44 does not.
		if (mGame.mPlayer.GotMapStars(mapData) >= mapData.GetMaxStarNum())
		{
			// The completion flag is set before the effect plays, so a repeated check on the same
			// page returns false straight away.
			mGame.mPlayer.StarEffectComplete(mapData.pageIndex);
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_MAP_CLEAR, 3, 1.0f);
			// The effect sits 100 below the page's local z; a page at z 0 gives -100.
			float offsetZ = page.gameObject.transform.localPosition.z - 100;
			mOneShotAnime = Util.CreateOneShotAnime("CrearEffect", Res.ANIMATION_INDEX.EFFECT_STAR_COMPLETE, mRoot, new Vector3(0.0f, 0.0f, offsetZ), Vector3.one, 0.0f, 0.2f, false);//full screen
			// STAREFFECT_WAIT is set before RainbowVisibleCheck runs, and true tells the caller
			// the effect has started.
			mState.Change(STATE.STAREFFECT_WAIT);
			RainbowVisibleCheck();
			return true;
		}
		return false;
	}

}
