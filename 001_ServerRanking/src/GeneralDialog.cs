/*
 * Shows a generic dialog assembled from caller-supplied sprite and label descriptions. Callers set
 * the lists with SetSpriteData and SetLabelData and the size, title and callback with Init, all
 * before BuildDialog, since CreateFrame reads them there. CreateFrame draws a titled frame when
 * the title is non-empty and adds each sprite and label at mBaseDepth plus its own depth. It also
 * adds a translucent full-screen filter and a cancel button. The cancel button and the back key
 * close the dialog only when it is not busy and in MAIN, and OnCloseFinished runs the callback and
 * then destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;

/*
*	friend_profile_dialogを参考に作成
*/
public class GeneralDialog : DialogBase
{
	/// <summary>
	/// This class never moves out of MAIN, so the MAIN check in OnCancelPushed always passes here.
	/// </summary>
	public enum STATE
	{
		MAIN = 0,
		WAIT,
	};
	
	/// <summary>
	/// Init and SetClosedCallback both overwrite this, so the last call wins; it runs once in
	/// OnCloseFinished.
	/// </summary>
	private System.Action mCallback = null;
	
	// 作成ダイアログデータ
	private string							title;
	private string							desc;
	private DialogBase.DIALOG_SIZE			dsize;
	/// <summary>
	/// Held by reference, so any change made to the lists before BuildDialog shows up in the
	/// dialog.
	/// </summary>
	private	List<GenelalDialogUISpriteData> spriteList;
	private	List<GenelalDialogUILabelData>	labelList;
	
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);
	
	
	//==================================================
	// Constructor
	//--------------------------------------------------
	public GeneralDialog()
	{
	}
	
	
	//==================================================
	// for Original Methods
	//--------------------------------------------------
	
	// データをセットする
	public void SetSpriteData(List<GenelalDialogUISpriteData> spriteList)
	{
		this.spriteList = spriteList;
	}
	
	// データをセットする
	public void SetLabelData(List<GenelalDialogUILabelData> labelList)
	{
		this.labelList = labelList;
	}
	
	// 初期化
	public void Init(DIALOG_SIZE dsize, string title, System.Action callback)
	{
		this.dsize = dsize;
		this.title = title;
		mCallback = callback;
	}

	//==================================================
	// Original Methods
	//==================================================
	// 更新
	public override void Update()
	{
		base.Update();
		
		// While the base is busy only the state timer advances.
		if(GetBusy())
		{
			mState.Update();
			return;
		}
		
		switch(mState.GetStatus())
		{
		case STATE.MAIN:
			break;
		//-------------------------------------
		case STATE.WAIT:
			break;
		}
		
		mState.Update();
	}
	
	//==================================================
	/** ダイアログを構築する */
	public override void BuildDialog()
	{
		// ダイアログを作成
		CreateFrame(title, dsize);
		
	}
	
	/**
	 * 頭付きのフレームを作成する
	 *
	 *	@param title    : 頭に付けるタイトル
	 *	@param size     : フレームのサイズ
	 */
	protected void CreateFrame(string title, DIALOG_SIZE size)
	{
		// フレームを作成
		InitDialogFrame(size, string.IsNullOrEmpty(title) ? DIALOG_STYLE.STYPE1 : DIALOG_STYLE.STYPE1_TITLE, title, 0, "61");

		// 個別データ設定
		if(spriteList != null) {
			// Each entry loads its own atlas. Depth is relative: with mBaseDepth 10 and data.depth
			// 2 the sprite sits at 12.
			foreach(GenelalDialogUISpriteData data in spriteList) {
				UISprite sprite = Util.CreateSprite("Image", gameObject, SDGraphics.LoadImage(data.atlasName));
				Util.SetSpriteInfo(sprite, data.imageName, mBaseDepth+data.depth, data.pos, data.scale, data.flip, UIWidget.Pivot.Center);
				
				// 色の設定
				if(data.color != null) {
					// Only a colour that was explicitly set is applied; null keeps the sprite's
					// default.
					sprite.color = data.color.Value;
				}
			}
		}
		
		if(labelList != null) {
			foreach(GenelalDialogUILabelData data in labelList) {
				// Labels share the default font, and any given colour is set after the label
				// effect, so it is applied last.
				UILabel label = Util.CreateLabel("Text", gameObject, SDGraphics.LoadFont());
				Util.SetLabelInfo(label, data.str, mBaseDepth+data.depth, data.pos, data.fontsize, data.linewidth, data.linecount, data.pivot);
				GeneralDialog.SetDialogLabelEffect(label);
				if(data.color != null) {
					label.color = data.color.Value;
				}
			}
		}
		
		// 不可視のフィルターを作る
		CreateFilter();
		
		// キャンセルボタンを作る
		CreateCancelButton("OnCancelPushed");
			
		return;
	}
	
	// フィルター
	private void CreateFilter()
	{
		// Sits at mBaseDepth beneath the content with positive depths. It is 3000x3000 black at
		// 25% alpha, and its collider catches taps meant for whatever lies behind the dialog.
		UISprite filter = Util.CreateSprite("Filter", this.gameObject, SDGraphics.LoadImage(Res.IMAGE.FADE));
		Util.SetSpriteInfo(filter, "2", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		filter.type = UIBasicSprite.Type.Sliced;
		filter.SetDimensions(3000, 3000);
		filter.color = new Color(0f, 0f, 0f, 0.25f);
		NGUITools.AddWidgetCollider(filter.gameObject);
	}
	
	/** 開いた時のハンドラ */
	public override void OnOpenFinished()
	{
	}

	/** 閉じた時のハンドラ */
	public override void OnCloseFinished()
	{
		// コールバック呼び出し
		if(mCallback != null)
		{
			// The callback runs before the dialog's object is destroyed.
			mCallback();
		}
		
		Object.Destroy(this.gameObject);
	}

	/// <summary>
	/// Goes through the same busy and state checks as the on-screen cancel button.
	/// </summary>
	public override void OnBackKeyPress()
	{
		// キャンセルの挙動をさせる
		this.OnCancelPushed(null);
	}
	
	// キャンセルボタンが押された
	public void OnCancelPushed(GameObject go)
	{
		// Ignored while busy or outside MAIN; otherwise plays the negative sound and starts
		// closing.
		if(GetBusy())
		{
			return;
		}
		
		if(mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
		Close();
	}
	
	/** コールバック処理を設定 */
	public void SetClosedCallback(System.Action callback)
	{
		mCallback = callback;
	}
}
/// <summary>
/// Describes one sprite for GeneralDialog. The Create variants fill the required fields, and the
/// optional scale and colour keep their defaults unless the chosen variant sets them.
/// </summary>
public class GenelalDialogUISpriteData
{
	public Res.IMAGE atlasName;
	public string imageName = "";
	public bool flip = false;
	public Vector3 pos = Vector3.zero;
	public Vector3 scale = Vector3.one;
	public int depth = 0;
	
	/// <summary>
	/// Nullable, so leaving it unset means no colour is applied.
	/// </summary>
	public Color? color = null;
	
	public GenelalDialogUISpriteData() { }
	
	public static GenelalDialogUISpriteData Create(Res.IMAGE atlasName, string imageName, Vector3 pos, int depth)
	{
		GenelalDialogUISpriteData data = new GenelalDialogUISpriteData();
		data.SetMustParam(atlasName, imageName, pos, depth);
		return data;
	}
	
	public static GenelalDialogUISpriteData Create_Scale(Res.IMAGE atlasName, string imageName, Vector3 pos, int depth, Vector3 scale)
	{
		GenelalDialogUISpriteData data = new GenelalDialogUISpriteData();
		data.SetMustParam(atlasName, imageName, pos, depth);
		data.scale = scale;
		return data;
	}
	
	public static GenelalDialogUISpriteData Create_ScaleColor(Res.IMAGE atlasName, string imageName, Vector3 pos, int depth, Vector3 scale, Color color)
	{
		GenelalDialogUISpriteData data = new GenelalDialogUISpriteData();
		data.SetMustParam(atlasName, imageName, pos, depth);
		data.scale = scale;
		data.color = color;
		return data;
	}
	
	/// <summary>
	/// Fills the fields every Create variant needs: atlas, image, position and depth.
	/// </summary>
	private void SetMustParam(Res.IMAGE atlasName, string imageName, Vector3 pos, int depth)
	{
		this.atlasName = atlasName;
		this.imageName = imageName;
		this.pos = pos;
		this.depth = depth;
	}
};
/// <summary>
/// Describes one label for GeneralDialog. linewidth and linecount default to 0 and are passed to
/// SetLabelInfo unchanged.
/// </summary>
public class GenelalDialogUILabelData
{
	public string str = "";
	public int fontsize = 20;
	public Vector3 pos = Vector3.zero;
	public int depth = 0;
	public int linewidth = 0;
	public int linecount = 0;
	public UIWidget.Pivot pivot = UIWidget.Pivot.Center;
	
	/// <summary>
	/// Nullable, so leaving it unset keeps whatever colour the label effect gives.
	/// </summary>
	public Color? color = null;
	
	public GenelalDialogUILabelData() { }
	
	public static GenelalDialogUILabelData Create(string str, int fontsize, Vector3 pos, int depth, UIWidget.Pivot pivot)
	{
		GenelalDialogUILabelData data = new GenelalDialogUILabelData();
		data.SetMustParam(str, fontsize, pos, depth, pivot);
		return data;
	}
	
	private void SetMustParam(string str, int fontsize, Vector3 pos, int depth, UIWidget.Pivot pivot)
	{
		this.str = str;
		this.fontsize = fontsize;
		this.pos = pos;
		this.depth = depth;
		this.pivot = pivot;
	}
};
