/*
 * Shows a full-screen reward list dialog. Init stores the stamp dialog info and a close callback.
 * BuildDialog stacks a dimming layer, background, frame and a screen-sized collider, then adds the
 * list view built from that info. OnCloseFinished runs the callback before destroying the object.
 * Cancelling is accepted only in the MAIN state and only when the dialog is not busy.
 */
using UnityEngine;

public class Dialog_StampBonusRewardList : DialogBase
{
	public enum STATE
	{
		MAIN = 0,
		WAIT,
	}

	private const string II_TITLE = "202";		
	// ===========================================================================

	private StampBonusDialogInfo mDialogInfo;
	private System.Action mCallback;

	// ダイアログの状態( ダイアログ制御用の変数なのでDirectorにはあえて入れない）
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

	public void Init(StampBonusDialogInfo dialogInfo, System.Action didClose)
	{
		mDialogInfo = dialogInfo;
		mCallback = didClose;
	}

	/// <summary>
	/// Both states do nothing here; mState.Update runs on busy and idle frames alike.
	/// </summary>
	public override void Update()
	{
		base.Update();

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

	// ダイアログを構築
	public override void BuildDialog()
	{
		JALTAROImage atlasHud         = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlasLocalizeHud = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage atlasAnimationHud = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
		JALTAROImage atlasMapHud = SDGraphics.LoadImage(Res.IMAGE.MAPHUD);

		UISprite background = null;
		
		// ヘッダーを作成
		CreateHeader("204", atlasHud, atlasLocalizeHud, true, 172, 0, null);

		// The background and the collider are sized from Util.LogScreenSize, while the frame has
		// fixed 570 by 900 dimensions.
		Vector2 screenSize = Util.LogScreenSize();

		// 背景
		background = Util.CreateSprite("Background", gameObject, atlasAnimationHud);
		Util.SetSpriteInfo(background, "176", mBaseDepth + 1, Vector3.zero, Vector3.one, false);
		background.type = UIBasicSprite.Type.Advanced;
		background.fillDirection = UIBasicSprite.FillDirection.Radial360;
		background.SetDimensions((int)screenSize.x + 2, (int)screenSize.y + 2);

		// 枠
		UISprite frame = Util.CreateSprite("Rank_Waku", gameObject, atlasMapHud);
		Util.SetSpriteInfo(frame, "60", mBaseDepth + 2, Vector3.zero, Vector3.one, false);
		frame.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		frame.type = UIBasicSprite.Type.Sliced;
		frame.SetDimensions(570, 900);

		BoxCollider collider = gameObject.AddComponent<BoxCollider>();
		collider.center = new Vector3(0.0f, 0.0f, 0.0f);
		collider.size = new Vector3(screenSize.x, screenSize.y, 1.0f);
		
		UISprite filter = Util.CreateSprite("Filter", gameObject, SDGraphics.LoadImage(Res.IMAGE.FADE));
		Util.SetSpriteInfo(filter, "2", mBaseDepth , Vector3.zero, Vector3.one, false);
		filter.type = UIBasicSprite.Type.Sliced;
		filter.SetDimensions(3000, 3000);
		// Depths run filter at base, background +1, frame +2 and list view +4.
		filter.color = new Color(0.0f, 0.0f, 0.0f, 0.35f);

		View_StampBonusRewardListPart.Create(gameObject, 
		                                     0,
		                                     0,
		                                     mBaseDepth + 4,
		                                     mDialogInfo
		                                     );

	}

	public override void OnOpenFinished()
	{
	}
	
	// ダイアログクローズ完了時に呼ばれるコールバック
	public override void OnCloseFinished()
	{
		// この画面もクローズイベントに飛ばす
		if(mCallback != null)
		{
			// Dialog_StampBonus uses this callback to re-enable its buttons.
			mCallback();
		}

		Destroy(gameObject);
	}
	
	// 強制終了
	public override void Close()
	{
		base.Close();
	}
	
	// 戻るボタンが押された
	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}

	// キャンセルボタンが押された
	public void OnCancelPushed(GameObject go)
	{
		if (GetBusy())
		{				
			return;
		}
		
		if(mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
		Close();
	}
}
