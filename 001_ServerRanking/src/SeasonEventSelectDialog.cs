 /*
  * Shows a titled list of season events with a cancel button. Init must hand over the event list
  * before the first Update. That Update moves the status from INIT to MAIN and creates a child
  * holding a SeasonEventList built from the list, a fixed rect and a depth one above the dialog.
  * Cancel and the back key close the dialog only in MAIN. After closing, the close callback runs
  * and the object is destroyed.
  */
 using System.Collections.Generic;
using UnityEngine;

public class SeasonEventSelectDialog : DialogBase
{
	// =====================================================================
	// inner class, enums, delegates
	// =====================================================================
    public enum STATE
    {
		INIT,
		MAIN,
		WAIT,
    }

    public delegate void OnDialogClosed();
    public delegate void CreateStageDialog(int stage, int display_number);
    
    private JALTAROImage atlas = SDGraphics.LoadImage( Res.IMAGE.HUD );
	private UIFont font = SDGraphics.LoadFont();

	// =====================================================================
	// Fields
	// =====================================================================
	private OnDialogClosed							mCloseDialogCallback = null;
	private CreateStageDialog						mOnBunnerPushed = null;
	protected StatusManager<STATE>					mState 		 = new StatusManager<STATE>( STATE.INIT );
	private List<SeasonEventInfo>					mInfo = 		new List<SeasonEventInfo>();

	// =====================================================================
	// Methods
	// =====================================================================
	
	public void Init(List<SeasonEventInfo> info)
	{
		mInfo = info;
	}
	
	public override void Start()
	{
		base.Start();
	}

	public override void Update ()
	{
		base.Update();

		switch( mState.GetStatus() ){
			case STATE.INIT:
			{
				// The reset to MAIN comes first, so the contents are created on one frame only.
				mState.Reset( STATE.MAIN, true );
				GameObject seasonEventList = Util.CreateGameObject("Contents", gameObject );
				seasonEventList.AddComponent<SeasonEventList>().Init(mInfo,new Rect(260.0f, -60.0f, 520.0f, 490.0f), mBaseDepth + 1);
			}
			break;
			
			case STATE.MAIN:
			break;
			
			case STATE.WAIT:
			break;
		}
	}
	
	public override void BuildDialog()
	{
		// ダイアログ作成
		InitDialogFrame (DIALOG_SIZE.XLARGE, DIALOG_STYLE.TITLED, Localization.Get( "SeasonEvent_List_Title" ), 0.0f );
		CreateCancelButton( "OnCancelPushed" );
	}
	
	// 閉じるコールバック登録
	public void SetCloseDialogCallback( OnDialogClosed callback ){
		mCloseDialogCallback = callback;
	}
	
	// 閉じ終り
    public override void OnCloseFinished()
    {
		// Runs the callback, then destroys the whole dialog object, so nothing here may be used
		// afterwards.
		if (mCloseDialogCallback != null) 	mCloseDialogCallback(); 
        GameObject.Destroy(this.gameObject);
	}
	
	public override void OnBackKeyPress()
	{
		OnCancelPushed (null);
	}
	
	public void OnCancelPushed(GameObject go)
	{
		if( GetBusy() ) return;
		if( mState.GetStatus() != STATE.MAIN ) return;
		
		PlaySE( Res.SOUND_INDEX.SE_NEGATIVE );
		Close();
	}
	
	public void SetCreateStageDialogCallback( CreateStageDialog callback ){
		mOnBunnerPushed = callback;
	}

	/// <summary>
	/// バナー押下
	/// </summary>
	/// <param name='go'>
	/// 本ボタンのオブジェクト
	/// </param>
	public void OnBunnerPushed(GameObject go)
	{
		// Resolves the pressed banner through its SeasonEventList ancestor; returns early when
		// either the list or its event info is missing.
		SeasonEventList seasonEventList = NGUITools.FindInParents<SeasonEventList>(go);
		if(seasonEventList == null ) return;
		SeasonEventInfo siasonEventInfo = seasonEventList.GetSeasonEventInfo(go);
		if (siasonEventInfo == null ) return;
	}
	
	/// <summary>
	/// Wraps the sound call and casts the channel enum to int; by default it uses the automatic
	/// channel at full volume.
	/// </summary>
	private void PlaySE( Res.SOUND_INDEX index, Res.SE_CHANNEL cannel = Res.SE_CHANNEL.AUTO, float vol = 1.0f){
		mGame.Sound.PlaySe( index, (int)cannel, vol );
	}
}
