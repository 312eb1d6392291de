/*
 * Shows the reward confirmation opened after a correct quiz answer. It dims the screen, shows a
 * gem icon over a shine animation, a reward board and a description, and a single close button.
 * Init stores a callback that OnCloseFinished runs before destroying the object; the quiz dialog
 * passes one that closes itself. Awake turns off the default open sound, and OnOpening plays a
 * level-unlock sound in its place.
 */
using System;
using UnityEngine;

public class TransferPasswordQuizRewardDialog : DialogBase
{
	// 階層用の定数.
	private enum LAYER
	{
		/// <summary>
		/// Offsets added to mBaseDepth. Higher values draw on top, so FILTER at 0 is lowest and
		/// BORD at 4 is highest among these.
		/// </summary>
		FILTER = 0,
		BG,
		EFFECT,
		ICON,
		BORD
	}
	//.........................................................................

	// ダイアログを閉じたときに実行するフラグ.
	System.Action mDidCloseEvent = null;
	//.........................................................................

	public void Init(System.Action didClose)
	{
		mDidCloseEvent = didClose;
	}

	public override void OnDestroy()
	{
		mDidCloseEvent = null;
		base.OnDestroy();
	}

	public override void Awake()
	{
		// Disabled in Awake, before the dialog opens, so only the sound from OnOpening plays.
		base.Awake();

		// 開くときのSEを止める.
		SetOpenSeEnable(false);
	}

	//ダイアログの初期化、生成
	public override void BuildDialog()
	{
		// 画像をロードしておく.
		JALTAROImage commonHudAtlas           = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage localizeHudAtlas         = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage fadeAtlas                = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UIFont atlasFont                  = SDGraphics.LoadFont();

		InitDialogFrame(560,
						500,
						260.0f,
						DIALOG_STYLE.TITLED,
						Localization.Get("Transfer_Quiz_Reward_Title"),
						Def.DEFAULT_MESSAGE_COLOR_H);

		// ダイアログタイトル部.
		UISprite titleBoard = GetTitleBoard();
		if (titleBoard != null)
		{
			// BG*2+1 puts the title board at mBaseDepth+3 and the title label at +4; with a base
			// of 100, that is 103 and 104.
			titleBoard.depth = mBaseDepth + ((int)LAYER.BG * 2) + 1;
		}

		UILabel titleLabel = GetTitleLabel();
		if (titleLabel != null)
		{
			titleLabel.depth = mBaseDepth + ((int)LAYER.BG * 2) + 2;
		}

		// フィルタ.
		UISprite fillArt = Util.CreateSprite("Filter",      base.gameObject, fadeAtlas);
		// Same full-screen dimmer as the quiz dialog: black at 0.65 alpha with a collider to catch
		// touches.
		Util.SetSpriteInfo  (fillArt, "2", mBaseDepth + (int)LAYER.FILTER,
			new Vector3(0.0f, 0.0f , 0.0f), Vector3.one, false);
		fillArt.type = UIBasicSprite.Type.Sliced;
		fillArt.SetDimensions(3000, 3000);
		fillArt.color = new Color(0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f, (255.0f * 0.65f)/255.0f);
		NGUITools.AddWidgetCollider(fillArt.gameObject);

		View_RewardDescBord.Create(
			base.gameObject,
			new Vector3(0.0f, -235, 0.0f),
			mBaseDepth + (int)LAYER.BORD,
			Localization.Get("SeasonEvent_RewardDesc"),
			28,
			1
		);

		// ジェムアイコン.
		UISprite uisprite = Util.CreateSprite("Gem", gameObject, commonHudAtlas); 
		// Gem icon at double scale. The shine below uses the same position at EFFECT depth (2),
		// under ICON (3), so it draws behind the gem.
		Util.SetSpriteInfo(uisprite, "222",
							mBaseDepth + (int)LAYER.ICON,
							new Vector3(0.0f, -140.0f, 0.0f),
							Vector3.one * 2.0f,
							false);

		// エフェクト
		Util.CreateUISsSprite("Shine", gameObject, Res.ANIMATION_INDEX.EFFECT_REWARDSHINE_1,
			new Vector3(0.0f, -140.0f, 0.0f), Vector3.one, mBaseDepth + (int)LAYER.EFFECT);

		// 説明ボード.
		uisprite = Util.CreateSprite("DescBord", gameObject, commonHudAtlas);
		Util.SetSpriteInfo(uisprite, "429",
							mBaseDepth + (int)LAYER.BORD,
							new Vector3(0.0f, -400.0f, 0.0f),
							Vector3.one,
							false);
		uisprite.type = UIBasicSprite.Type.Sliced;
		uisprite.SetDimensions(500, 120);

		// 説明文.
		UILabel descLabel = Util.CreateLabel("Desc", gameObject, atlasFont);
		Util.SetLabelInfo  (descLabel, Localization.Get("Transfer_Quiz_Reward_Desc"), mBaseDepth + (int)LAYER.BORD + 1,
			new Vector3 (0, -405, 0), 24, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(descLabel);
		descLabel.SetDimensions(480, 100);
		descLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		descLabel.spacingX = (int)1;
		descLabel.spacingY = (int)6;

		// Cancelボタン.
		UIImageButton button = Util.CreateJellyImageButton("ButtonCancel", base.gameObject, localizeHudAtlas);
		// The close button sits at BG depth and is wired by method name to OnCancelPushed.
		Util.SetImageButtonInfo(button, "158", "158", "158", mBaseDepth + (int)LAYER.BG,
			new Vector3(0, -560, 0), Vector3.one);
		Util.AddImageButtonMessage(button, gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
	}

	// 開く時のエフェクト関係等.
	public override void OnOpening()
	{
		base.OnOpening();

		// 決めSE.
		Sound sound = mGame.Sound;
		// Played at SYSTEM priority as the opening sound.
		sound.PlaySe(Res.SOUND_INDEX.SE_LEVEL_UNLOCK, (int)Def.SOUND_PRIORITY.SYSTEM);
	}

	//ダイアログが閉じたときのコールバック関数
	public override void OnCloseFinished()
	{
		// ダイアログを閉じ切ったときに実行.
		if (mDidCloseEvent != null)
		{
			// Runs the callback before Destroy, so the quiz dialog can start closing while this
			// one is torn down.
			mDidCloseEvent();
		}

		// ダイアログを破棄します.
		Destroy(this.gameObject);
	}

	public override void Close()
	{
		base.Close();
	}

	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}

	//キャンセルボタンを押したとき.
	public void OnCancelPushed(GameObject go)
	{
		// Only the busy check guards this; this dialog has no state machine.
		if (GetBusy())
		{
			return;
		}

		Sound sound = mGame.Sound;
		sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);

		Close();
	}
}
