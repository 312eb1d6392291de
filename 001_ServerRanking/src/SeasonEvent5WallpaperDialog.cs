/*
 * Shows an event wallpaper behind a 3-by-4 grid of cover sprites, and uncovers one cell for each
 * piece ID in the save data's WallpaperPieces list. Init must run before BuildDialog, because
 * BuildDialog reads the save, wallpaper, atlas and info flag that Init stores. PlayGainPieceEffect
 * records the new piece in mGetPieceID so that its cell stays covered. A coroutine then spirals
 * the piece sprite outward, flies it into its cell, uncovers the cell and updates the count. When
 * all 12 pieces are owned, it also plays a completion animation and a confirm dialog before
 * EndEffect re-enables the buttons it disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SelvanoLib.Unity;

public class SeasonEvent5WallpaperDialog : DialogBase
{
	public enum STATE
	{
		MAIN = 0,
		WAIT
	}
	
	/*==========================================================================================
	 * MENBER
	 ==========================================================================================*/
	private static readonly Vector2 PieceSize = new Vector2(170, 228);

	private Event5SaveData mSave = null;
	private System.Action mDidCloseEvent = null;
	/// <summary>
	/// Set in OnDestroy so the confirm dialog's callback can skip EndEffect, which would otherwise
	/// touch UI objects of a destroyed dialog.
	/// </summary>
	private bool isDestroyed = false;
	/// <summary>
	/// Close ignores requests while the state is WAIT.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);
	
	/// <summary>
	/// Checked by OnCancelPushed, so the back key is blocked as well; Init sets it to true.
	/// </summary>
	public bool CloseEnable { get; set; }
	
	private Wallpaper mWallpaper = null;
	private JALTAROImage mEventAtlas = null;
	private UITexture mTexture = null;
	
	/// <summary>
	/// Piece currently being animated, from 1 to 12, where 0 means none. While it is nonzero, that
	/// piece's cell stays covered and the wallpaper stays dimmed, even if the save already holds
	/// every piece.
	/// </summary>
	private int mGetPieceID = 0;
	
	/// <summary>
	/// When true, BuildDialog adds the info overlay from CreateInfoUI and halves that overlay's
	/// filter alpha.
	/// </summary>
	private bool mInfoMessage = false;
	
	//UI.
	private SelvanoLib.Unity.UIController mUICtrl = null;
	
	private NumberImageString mUIPieceNum = null;
	private GameObject mUIHelpBoard = null;
	private UIImageButton mUICancelButton = null;
	
	//Pieceアニメ用のオブジェクト.
	private readonly GameObject[] mPieceGOList = new GameObject[3 * 4];
	
	//Cellのスプライトオフセット.
	private const int CellWidth = 3;
	private const int CellHeight = 4;
	/// <summary>
	/// Cell sprite names are this value plus h*3+w, so cell w=2, h=1 uses sprite "86".
	/// </summary>
	private const int PieceCellSpriteID = 81;
	

	/*==========================================================================================
	 * METHOD
	 ==========================================================================================*/
	//初期化.
	public void Init(Event5SaveData e5sd, Wallpaper wInfo, JALTAROImage atlas, bool infoMessage, System.Action didCloseEvent)
	{
		// Only stores references; no UI is built here. BuildDialog builds everything later from
		// these fields.
		mSave = e5sd;
		mWallpaper = wInfo;
		mEventAtlas = atlas;
		mInfoMessage = infoMessage;
		mDidCloseEvent = didCloseEvent;
		
		mGetPieceID = 0;	//入手したピースID初期化.
		
		CloseEnable = true;
	}
	
	public override void OnDestroy()
	{
		mEventAtlas = null;
		// Destroys the wallpaper texture that CreateWallpaperUI loaded from local storage.
		if (mTexture != null && mTexture.mainTexture != null)
		{
			Object.Destroy(mTexture.mainTexture);
		}
		mTexture = null;
		mDidCloseEvent = null;
		this.isDestroyed = true;
		base.OnDestroy();
	}
	
	//UIの構築.
	public override void BuildDialog()
	{
		UIFont font = SDGraphics.LoadFont();
	
		//フィルター.
		UISprite filter = Util.CreateSprite("Filter", this.gameObject, mEventAtlas);
		// Depths stack upward from mBaseDepth: filter, then BG at +1, wallpaper +2, cells +3,
		// frame +4, help board +5, info filter +6, boards and button +7, info icon and text +8,
		// and the flying piece +10. Build order therefore does not decide what is drawn on top.
		Util.SetSpriteInfo(filter, "148", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		filter.type = UIBasicSprite.Type.Sliced;
		filter.SetDimensions(3000, 3000);
		NGUITools.AddWidgetCollider(filter.gameObject);
		
		//filterAlpha.
		float filterAlpha = 0.65f;
		// With the info overlay, 0.65 becomes 0.325. The value only sets the alpha of the black
		// filter built in CreateInfoUI.
		if (mInfoMessage)
		{
			filterAlpha /= 2.0f;
		}
		
		Vector2 screenSize = Util.LogScreenSize();

		//壁紙.
		CreateWallpaperUI();
		
		//入手情報表示.
		if (mInfoMessage)
		{
			CreateInfoUI(filterAlpha);
		}
		
		//BG.
		UISprite bg = Util.CreateSprite("BG", this.gameObject, mEventAtlas);
		Util.SetSpriteInfo(bg, "145", mBaseDepth + 1, new Vector3(0, -screenSize.y / 2, 0), Vector3.one, false, UIWidget.Pivot.Bottom);
		bg.type = UIBasicSprite.Type.Advanced;
		bg.centerType = UIBasicSprite.AdvancedType.Tiled;
		bg.topType = UIBasicSprite.AdvancedType.Tiled;
		// Spans the screen width plus 4 units and grows by the bottom safe-area inset, so the
		// strip still reaches below the safe area.
		bg.SetDimensions((int)screenSize.x + 4, (int)(180 + SDGraphics.SafeArea.EdgeBotomY));
		
		//ヘルプボード.
		UISprite hBoard = Util.CreateSprite("DescBord", this.gameObject, mEventAtlas);
		// Placed 43 units below the top edge of the bottom-pivoted BG, so it follows BG's height.
		Util.SetSpriteInfo(hBoard, "59", mBaseDepth + 5, new Vector3(0, -screenSize.y / 2 + bg.height - 43, 0), Vector3.one, false, UIWidget.Pivot.Center);
		hBoard.type = UIBasicSprite.Type.Sliced;
		hBoard.SetDimensions(560, 40);
		this.mUIHelpBoard = hBoard.gameObject;

		UILabel hLabel = Util.CreateLabel("Desc", hBoard.gameObject, font);
		// With all 12 pieces owned, the completion text replaces the normal description.
		Util.SetLabelInfo(hLabel, this.mSave.WallpaperPieces.Count == CellWidth * CellHeight ? 
			Localization.Get("SeasonEvent5_WallpaperComp_Desc") : Localization.Get("SeasonEvent5_Wallpaper_Desc"), 
			mBaseDepth + 5 + 1, Vector3.zero, 26, 0, 0, UIWidget.Pivot.Center);
		hLabel.color = Def.DEFAULT_MESSAGE_COLOR;
		hLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		hLabel.SetDimensions(540, 28);
		
		//Pieceボード.
		UISprite pBoard = Util.CreateSprite("PieceBoard", this.gameObject, mEventAtlas);
		Util.SetSpriteInfo(pBoard, "127", mBaseDepth + 7, new Vector3(0, -screenSize.y / 2 + SDGraphics.SafeArea.EdgeBotomY + 58, 0), Vector3.one, false, UIWidget.Pivot.Center);
		//ピース所持数.
		GameObject numObj = Util.CreateGameObject("PieceNum", pBoard.gameObject);
		this.mUIPieceNum = numObj.AddComponent<NumberImageString>();
		mUIPieceNum.Init(2, 0, mBaseDepth + 7 + 1, 0.9f, UIWidget.Pivot.Center, false, false, 0);
		mUIPieceNum.transform.localPosition = new Vector3(16, 0, 0);
		mUIPieceNum.SetColor(Def.DEFAULT_MESSAGE_COLOR);
		// Starts at the saved count. PlayGainPieceEffectEx lowers it by one during the effect and
		// restores it when the piece lands.
		mUIPieceNum.SetNum(this.mSave.WallpaperPieces.Count);
		
		//Cancelボタン.
		mUICancelButton = Util.CreateJellyImageButton("CancelButton", this.gameObject, mEventAtlas);
		Util.SetImageButtonInfo(mUICancelButton, "2", "2", "2", mBaseDepth + 7, new Vector3(220, -screenSize.y / 2 + SDGraphics.SafeArea.EdgeBotomY + 58, 0), Vector3.one);
		mUICancelButton.target.updateAnchors = UIRect.AnchorUpdate.OnUpdate;
		Util.AddImageButtonMessage(mUICancelButton, this.gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);

		// mUICtrl stays null until this point; PlayGainPieceEffectEx waits for it before disabling
		// the buttons.
		mUICtrl = this.gameObject.AddComponent<UIController>();
		mUICtrl.InitButtons();
	}

	private void CreateWallpaperUI()
	{
		GameObject root = new GameObject("wallpaper");
		root.transform.SetParent(this.gameObject.transform, false);
		root.transform.localPosition = new Vector3(0, 82, 0);

		//壁紙.
		var wallpaperUI = Util.CreateGameObject("wallpaper", root).AddComponent<UITexture>();
		wallpaperUI.depth = mBaseDepth + 2;
		wallpaperUI.material = new Material(Shader.Find("Unlit/Transparent Colored"));

		var tex = mWallpaper.GetTextureFromLocalStorage();
		wallpaperUI.mainTexture = tex;
		//アスペクト比をもとに幅を算出.
		float scale = 1.0f;
		// The texture is sized 1136 units high, with its width taken from the aspect ratio, then
		// scaled by 0.8. A 640x1136 texture is sized 640x1136 and shown as 512x908.8.
		scale = (16.0f / 20.0f);
		float aspect = (float)tex.width / (float)tex.height;
		wallpaperUI.width = (int)(aspect * 1136);
		wallpaperUI.height = 1136;
		wallpaperUI.transform.localScale = new Vector3(scale, scale, 1f);
		this.mTexture = wallpaperUI;
		
		//色の更新.
		this.UpdateWallpaperColor();
		
		//ピース.
		GameObject pieceRoot = Util.CreateGameObject("pieceRoot", root);
		{
			Vector3 p = pieceRoot.transform.localPosition;
			// Puts the grid's top-left corner at (-255, 456), so the 3x4 grid of 170x228 cells,
			// 510x912 in all, is centered on the wallpaper.
			p.x = -1.5f * PieceSize.x;
			p.y = 2.0f * PieceSize.y;
			pieceRoot.transform.localPosition = p;
		}
		
		for (int w = 0; w < CellWidth; w++)
		{
			for (int h = 0; h < CellHeight; h++)
			{
				GameObject cell = Util.CreateGameObject(string.Format("{0}-{1}", w, h), pieceRoot);
				{
					Vector3 p = cell.transform.localPosition;
					// Cell centers are offset by half a cell. Cell w=0, h=0 lands at (-170, 342)
					// and cell w=2, h=3 at (170, -342).
					p.x = PieceSize.x * w + PieceSize.x / 2;
					p.y = -1 * (PieceSize.y * h + PieceSize.y / 2);
					cell.transform.localPosition = p;
				}
				
				// Uses the row-major index h*3+w, which is always the piece ID minus one; w=1, h=2
				// gives index 7 for piece 8.
				this.mPieceGOList[h * CellWidth + w] = cell;
				
				var sprite = Util.CreateSprite("cell", cell, mEventAtlas);
				Util.SetSpriteInfo(sprite, (PieceCellSpriteID + h * 3 + w).ToString(), mBaseDepth + 3, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
			}
		}
		// Hides the covers of pieces already owned, except mGetPieceID.
		this.UpdateDispPieceCell(this.mSave.WallpaperPieces);
		
		//枠.
		GameObject fRoot = Util.CreateGameObject("frameRoot", root);
		//上.
		UISprite fT = Util.CreateSprite("FrameT", fRoot, mEventAtlas);
		Util.SetSpriteInfo(fT, "147", mBaseDepth + 4, new Vector3(0, 463, 0), Vector3.one, false, UIWidget.Pivot.Center);
		fT.type = UIBasicSprite.Type.Sliced;
		fT.SetDimensions(560, 40);
		//下.
		UISprite fB = Util.CreateSprite("FrameB", fRoot, mEventAtlas);
		Util.SetSpriteInfo(fB, "147", mBaseDepth + 4, new Vector3(0, -467, 0), Vector3.one, false, UIWidget.Pivot.Center);
		fB.type = UIBasicSprite.Type.Sliced;
		fB.SetDimensions(560, 40);
		//左.
		UISprite fL = Util.CreateSprite("FrameL", fRoot, mEventAtlas);
		Util.SetSpriteInfo(fL, "146", mBaseDepth + 4, new Vector3(-390, 0, 0), Vector3.one, false, UIWidget.Pivot.Center);
		fL.type = UIBasicSprite.Type.Sliced;
		fL.SetDimensions(280, 960);
		//右.
		UISprite fR = Util.CreateSprite("FrameR", fRoot, mEventAtlas);
		Util.SetSpriteInfo(fR, "146", mBaseDepth + 4, new Vector3(390, 0, 0), Vector3.one, false, UIWidget.Pivot.Center);
		fR.type = UIBasicSprite.Type.Sliced;
		fR.SetDimensions(280, 960);
		// The negative x scale mirrors the left frame sprite for the right side.
		fR.transform.localScale = new Vector3(-1, 1);
	}

	//壁紙の色を更新.
	private void UpdateWallpaperColor()
	{
		//ピース獲得中じゃないならば.
		if (this.mGetPieceID <= 0 && mSave.WallpaperPieces.Count == CellWidth * CellHeight)
		{
			this.mTexture.color = new Color(1, 1, 1, 1);
		}
		else
		{
			this.mTexture.color = new Color(0.6745098f, 0.6745098f, 0.6745098f, 1);
		}
	}
	
	private void UpdateDispPieceCell(List<int> idList)
	{
		for (int w = 0; w < CellWidth; w++)
		{
			for (int h = 0; h < CellHeight; h++)
			{
				int idx = CellWidth * h + w;
				// A cell stays active, and so keeps covering, unless its ID idx+1 is in the list
				// and is not the piece being animated. An empty list shows all 12 covers.
				// Duplicate IDs change nothing, because Any only tests whether an ID is present.
				this.mPieceGOList[idx].SetActive(!idList.Any(i => (i == 1 + idx) && (i != mGetPieceID)));
			}
		}
	}
	
	private void CreateInfoUI(float filterAlpha)
	{
		GameObject root = new GameObject ("info");
		root.transform.SetParent(this.gameObject.transform, false);
		root.transform.localPosition = Vector3.zero;
		
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlasF = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UIFont font = SDGraphics.LoadFont();
		
		UISprite filter = Util.CreateSprite("Filter", root, atlasF);
		Util.SetSpriteInfo(filter, "2", mBaseDepth + 6, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		filter.type = UIBasicSprite.Type.Sliced;
		filter.SetDimensions(3000, 3000);
		// Black with the alpha passed in from BuildDialog. The collider added below blocks touches
		// to the widgets beneath.
		filter.color = new Color(0, 0, 0, filterAlpha);
		NGUITools.AddWidgetCollider(filter.gameObject);
		
		UISprite pBord = Util.CreateSprite("Bord", root, atlas);
		Util.SetSpriteInfo(pBord, "61", mBaseDepth + 7, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		pBord.type = UIBasicSprite.Type.Advanced;
		pBord.centerType = UIBasicSprite.AdvancedType.Tiled;
		pBord.leftType = UIBasicSprite.AdvancedType.Tiled;
		pBord.topType = UIBasicSprite.AdvancedType.Tiled;
		pBord.rightType = UIBasicSprite.AdvancedType.Tiled;
		pBord.bottomType = UIBasicSprite.AdvancedType.Tiled;
		pBord.SetDimensions(500, 300);
		
		UISprite pSprite = Util.CreateSprite("Piece", pBord.gameObject, mEventAtlas);
		Util.SetSpriteInfo(pSprite, "67", mBaseDepth + 8, Vector3.zero, Vector3.one * 1.5f, false, UIWidget.Pivot.Center);
		
		UILabel msg = Util.CreateLabel("Desc", pBord.gameObject, font);
		Util.SetLabelInfo(msg, Localization.Get("SeasonEvent5_WallpaperInfo_Title"), mBaseDepth + 8, new Vector3(0, -100, 0), 28, 0, 0, UIWidget.Pivot.Center);
		msg.SetDimensions(450, 56);
		msg.overflowMethod = UILabel.Overflow.ShrinkContent;
		msg.color = Def.DEFAULT_MESSAGE_COLOR;
	}
	
	//ピースの演出.
	public void PlayGainPieceEffect(UISprite pieceSprite, int pieceID, SsAnimation ssAnim, System.Action didEnd = null)
	{
		// Set before the coroutine starts. pieceID must be 1 to 12, because mPieceGOList is
		// indexed with pieceID-1.
		this.mGetPieceID = pieceID;
		this.StartCoroutine(this.PlayGainPieceEffectEx(pieceSprite, pieceID, ssAnim, didEnd));
	}

	public IEnumerator PlayGainPieceEffectEx(UISprite pieceSpr, int pieceID, SsAnimation ssAnim, System.Action didEnd)
	{
		// Reparented while keeping its world position, so the flight starts where the sprite was.
		pieceSpr.transform.SetParent(transform, true);
		pieceSpr.depth = this.mBaseDepth + 10;
		pieceSpr.pivot = UIWidget.Pivot.Center;
		
		//ピースの移動アニメ(外に広がって集約、ピースの貼り付ける場所に移動).
		bool bMoveOutEnd = false;
		
		// IDs 3, 6, 9 and 12, which form the w=2 column, give -1; all other IDs give +1. The sign
		// mirrors the spiral and picks the screen side of the relay point.
		int dirX = pieceID % CellWidth == 0 ? -1 : 1;
		
		// The spiral runs alongside the wait below, so it can play while the dialog is still
		// moving in.
		StartCoroutine(PlayPieceMoveEffect1(pieceSpr, dirX, () => { bMoveOutEnd = true; }));

		//ちょっと余裕を持って待つ.
		while (mUICtrl == null || mJelly.IsMoveFinished() == false)
		{
			yield return null;
		}

		mUICtrl.IsEnableButtons = false;
		this.mUIHelpBoard.SetActive(false);
		this.mUICancelButton.gameObject.SetActive(false);

		// The save already counts the new piece, so the display shows one fewer until it lands.
		// The cell is forced active because UpdateDispPieceCell may have hidden it before
		// mGetPieceID was set.
		this.mUIPieceNum.SetNum(this.mSave.WallpaperPieces.Count - 1);
		this.mPieceGOList[pieceID - 1].SetActive(true);	//この時点ではまだ表示しない.
		
		yield return null;
		
		//移動アニメの待ち時間.
		while (!bMoveOutEnd)
		{
			yield return null;
		}

		yield return new WaitForSeconds(1.5f);
		
		// Runs to completion before the count check, so the completion effect always follows the
		// landing.
		yield return StartCoroutine(this.PlayPieceMoveEffect2(pieceSpr, pieceID, dirX));
			
		// The completion branch delays EndEffect until the confirm dialog is answered; otherwise
		// control returns at once.
		if (this.mSave.WallpaperPieces.Count == CellWidth * CellHeight)
		{
			if (mGame != null)
			{
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_BINGO_COMP, 2);
			}

			//完成アニメーション.
			yield return StartCoroutine(this.PlayCompleteEffect(ssAnim));
			
			var dialog = ConfirmDialog.Create(
				this.gameObject, 
				100, 
				(ConfirmDialog a) =>
				{
                    if (this.isDestroyed == true)
                    {
                        return;
                    }
					this.EndEffect(didEnd);
				});
			
			dialog.Init(Localization.Get("SeasonEvent5_WallpaperReward_Title"), Localization.Get("SeasonEvent5_WallpaperReward_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
		}
		else
		{
			this.EndEffect(didEnd);
		}
	}

	private void EndEffect(System.Action didEnd)
	{
		// didEnd runs before the help board, the cancel button and the buttons come back.
		if (didEnd != null)
		{
			didEnd();
		}

		this.mUIHelpBoard.SetActive(true);
		this.mUICancelButton.gameObject.SetActive(true);
		mUICtrl.IsEnableButtons = true;
	}

	//外にピースが移動.
	private static IEnumerator PlayPieceMoveEffect1(UISprite pieceSpr, int dirX, System.Action didEnd)
	{
		// Over one second the radius grows from 0 to 550 while the angle turns a full circle. At
		// t=0.5 the piece sits at (-275*dirX, 0), and it ends near (550*dirX, 0).
		float playTime = 1.0f;
		float nowTime = 0.0f;

		float length = 550;

		if (GameMain.Instance != null)
		{
			GameMain.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_COLLECTION_UNLOCK, 2);
		}
		
		while(nowTime < playTime)
		{
			float t = nowTime / playTime;
			float r = Mathf.Lerp(0, length, t);
			float theta = Mathf.Lerp(0, 2 * Mathf.PI, t);
			
			Vector3 pos = pieceSpr.transform.localPosition;
			pos.x = dirX * r * Mathf.Cos(theta);
			pos.y = r * Mathf.Sin(theta);
			pieceSpr.transform.localPosition = pos;
			
			yield return null;
			nowTime += Time.deltaTime;
		}

		didEnd();
	}

	//ピースがセルに接近.
	private IEnumerator PlayPieceMoveEffect2(UISprite pieceSpr, int pieceID, int dirX)
	{
		GameObject targetCell = this.mPieceGOList[pieceID - 1];

		// Logical screen width, taken from the long-side size and the current aspect ratio.
		float width = Def.LONG_SIDE_SCREEN_SIZE * Screen.width / Screen.height;
		
		// Jumps the piece to 50 units inside the screen edge on the dirX side, at a random height
		// between -250 and 250.
		Vector3 relayPoint = new Vector3((width / 2 - 50) * dirX, -250 + Random.Range(0f, 500f), 0);
		
		pieceSpr.transform.localPosition = relayPoint;
		
		float playTime = 0.6f;
		// Targets the cell's world position, since the sprite and the cell have different parents.
		// The piece shrinks to 0.4 over the same 0.6 seconds.
		iTween.MoveTo(pieceSpr.gameObject, iTween.Hash("position", targetCell.transform.position, "easeType", iTween.EaseType.easeOutQuart, "time", playTime));
		iTween.ScaleTo(pieceSpr.gameObject, iTween.Hash("scale", new Vector3(0.4f, 0.4f, 1), "islocal", true, "easeType", iTween.EaseType.easeInQuart, "time", playTime));
		
		yield return new WaitForSeconds(playTime);
		
		Destroy(pieceSpr.gameObject);
		
		var objRes = Resources.Load<GameObject>("UI/DungeonEvent/PieceEffect");
		var effect = Object.Instantiate<GameObject>(objRes);
		
		// Parented under pieceRoot at the cell's local position, so the effect lines up with the
		// cell.
		effect.transform.SetParent(targetCell.transform.parent, false);
		effect.transform.localPosition = targetCell.transform.localPosition;

		yield return new WaitForSeconds(0.1f);
		
		// The cover is hidden 0.1 seconds after the effect appears. mGetPieceID is cleared before
		// UpdateWallpaperColor so the final piece can restore full color.
		this.mPieceGOList[pieceID - 1].SetActive(false);
		this.mUIPieceNum.SetNum(this.mSave.WallpaperPieces.Count);
		this.mGetPieceID = 0;
		this.UpdateWallpaperColor();
		
		if (mGame != null)
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_MAP_CLEAR, 2);
		}
		
		yield return new WaitForSeconds(1.0f);
		
		Destroy(effect);	//エフェクトの終了.
		effect = null;
	}
	
	//完成演出.
	private IEnumerator PlayCompleteEffect(SsAnimation ssAnim)
	{
		var ssComp = new GameObject("CompEffect").AddComponent<UISsSprite>();
		ssComp.transform.SetParent(this.gameObject.transform, false);
		ssComp.Animation = ssAnim;
		ssComp.PlayCount = 1;
		ssComp.depth = mBaseDepth + 10;
		
		bool isFinish = false;
		
		// The callback destroys the sprite and ends the wait loop below. PlayCount 1 makes the
		// animation play once.
		ssComp.AnimationFinished = (UISsSprite a) =>
		{
			isFinish = true;
			Object.Destroy(ssComp.gameObject);
			
			ssComp.AnimationFinished = null;	//delegateの外す.
			ssComp = null;
		};
		
		while (!isFinish)
		{
			yield return null;
		}
	}

	/*==========================================================================================
	 * ILLUST EVENT
	 ==========================================================================================*/
	//フレーム毎の実行処理.
	public override void Update ()
	{
		base.Update();
		
		// While busy, only the state machine advances. Neither state has per-frame work.
		if (GetBusy()) 
		{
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
	
	public override void OnOpenFinished()
	{

	}
	
	//戻る処理.
	public override void Close()
	{
		if (mState.GetStatus() == STATE.WAIT)
		{
			return;
		}
		base.Close();
	}
	
	public override void OnCloseFinished()
	{
		// Calls the close callback before destroying the dialog.
		if (mDidCloseEvent != null) 
		{
			mDidCloseEvent();
		}
		
		Destroy(gameObject);
	}
	
	//BackKeyイベント.
	public override void OnBackKeyPress()
	{
		// Routes through OnCancelPushed, so the back key follows the same busy and CloseEnable
		// checks.
		this.OnCancelPushed(null);
	}
	
	//キャンセルボタン.
	public void OnCancelPushed(GameObject go)
	{
		// The cancel button is ignored while busy or while CloseEnable is false.
		if (GetBusy() || !CloseEnable)
		{
			return;
		}
		
		if (mGame != null)
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1);
		}
		
		Close();

	}
}
