/*
 * Defines display options for a sale pack, and a small modal dialog that shows a wallpaper sprite
 * and its name over a dimming filter. Init stores the sprite name, the display name and a close
 * callback, which BuildDialog and OnCloseFinished later use. The back key and the cancel button
 * both close it; once closing finishes, the callback runs and the object destroys itself.
 */
using System;
using UnityEngine;

/// <summary>
/// Filled through ref by GetPcoSaleItem in the purchase dialog and passed to the sale-pack view; by
/// default it has no replacement time text, IncreaseType.NONE, false and 0.
/// </summary>
public class PCODSaleOption
{
	public bool disableTime;
	public string repraceTimeStr;
	public PurchaceItemInfo.IncreaseType increasetype;
	public int increase;
	public PCODSaleOption()
	{
		repraceTimeStr=null;
		increasetype = PurchaceItemInfo.IncreaseType.NONE;
	}
}

public class Dialog_WallpaperPreview : DialogBase
{
	private string        mSpriteName;
	private string        mWallpaperName;

	System.Action         mDidCloseEvent;				// 閉じ切った時に呼ばれる

	// 初期化 
	public void Init(
		string spriteName,
		string wallpaperName,
		System.Action didClose
		)
	{
		// Must run before BuildDialog, which reads these fields for the icon sprite and the name
		// label.
		mSpriteName = spriteName;
		mWallpaperName = wallpaperName;
		mDidCloseEvent = didClose;
	}

	public override void OnDestroy()
	{
		mDidCloseEvent = null;

		base.OnDestroy();
	}

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
	}

	//-------------------------------------------------------------------------------
	// ダイアログ構築
	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage filterAtlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
		JALTAROImage purchaceAtlas = SDGraphics.LoadImage(Res.IMAGE.PURCHACEHUD);
		UIFont font = SDGraphics.LoadFont();

		// 背景フレーム
		mDialogFrame = Util.CreateSprite("DlgBase", gameObject, atlas);
		Util.SetSpriteInfo(mDialogFrame, "61", mBaseDepth + 1, new Vector3(0.0f, -92, 0.0f), Vector3.one, false);
		mDialogFrame.type = UIBasicSprite.Type.Advanced;
		mDialogFrame.centerType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.leftType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.topType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.rightType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.bottomType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.SetDimensions(560, 730);
		// The frame sits at y -358 inside a root moved to y 320; child positions such as the icon
		// at -350 and the name at -665 are relative to that root.
		mDialogFrame.gameObject.transform.localPosition = new Vector3(0.0f, -358f, 0.0f);
		gameObject.transform.localPosition = new Vector3(0.0f, 320f, 0.0f);

		// 見出し部分の背景
		mTitleBoard = Util.CreateSprite("TitleBoard", gameObject, atlas);
		Util.SetSpriteInfo(mTitleBoard, "65", mBaseDepth + 2, Vector3.zero, Vector3.one, false);

		// 見出し文字
		UILabel title = Util.CreateLabel("Title", gameObject, font);
		Util.SetLabelInfo(title, Localization.Get("Purchace_WallpaperPreview_Title"), mBaseDepth + 3, Vector3.zero, 38, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(title);
		title.color = Color.white;
		title.overflowMethod = UILabel.Overflow.ShrinkContent;
		title.SetDimensions((int)370, 38);
		mTitleLabel = title;

		// フィルター
		UISprite filter = Util.CreateSprite("Filter", this.gameObject, filterAtlas);
		Util.SetSpriteInfo(filter, "2", mBaseDepth, Vector3.zero, Vector3.one, false);
		filter.type = UIBasicSprite.Type.Sliced;
		// A 3000 by 3000 sprite at 25% black, plus a collider, dims the screen behind the preview
		// and catches touches across it.
		filter.SetDimensions(3000, 3000);
		filter.color = new Color(0,0,0,0.25f);
		NGUITools.AddWidgetCollider(filter.gameObject);

		UISprite sprite = Util.CreateSprite("Icon", this.gameObject, purchaceAtlas);
		Util.SetSpriteInfo(sprite, mSpriteName, mBaseDepth + 3, new Vector3(0.0f, -350f, 0.0f), Vector3.one, false);

		title = Util.CreateLabel("Desc", this.gameObject, font);
		Util.SetLabelInfo(title, mWallpaperName, mBaseDepth + 3, new Vector3(0f, -665f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
		// The name label is 100 narrower than the 560 frame, so 460 wide, and shrinks long names
		// to fit.
		title.SetDimensions(mDialogFrame.width - 100, 56);
		title.overflowMethod = UILabel.Overflow.ShrinkContent;
		title.color = Def.DEFAULT_MESSAGE_COLOR;

		// ダイアログの選択肢
		CreateCancelButton("OnCancelPushed");//戻る
	}

	//-------------------------------------------------------------------------------
	// 入出力、有効時間完了イベント
	public override void OnOpenFinished()
	{
		
	}

	public override void OnCloseFinished()
	{
		// コールバック呼び出し
		if (mDidCloseEvent != null)
		{
			// In the purchase dialog this callback clears its preview reference, which ends that
			// dialog's busy state before this object is destroyed.
			mDidCloseEvent();
		}

		Destroy(this.gameObject);
	}


	//-------------------------------------------------------------------------------
	// ユーザーイベント通知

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
		// A press while busy is dropped without sound or close.
		if (GetBusy() == true)
		{
			return;
		}

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
		Close();
	}
}
