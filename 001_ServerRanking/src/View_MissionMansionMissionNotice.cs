/*
 * Shows a sliding notice for a cleared mission. UpdateDisplay fills the order-number sprite, icon
 * and text from the mission info. PlayAnimation then slides the panel in from 600 units left,
 * holds it for 2 s, slides it another 600 right and destroys it. playing is true from the start
 * until the exit slide begins.
 */
using UnityEngine;
using System.Collections;

/**
 * オメデットウ!! 通知
 */
public class View_MissionMansionMissionNotice : SelvanoLib.Unity.UIController {
	/// <summary>
	/// Goes false when the exit slide starts, 0.35 s before the object is destroyed.
	/// </summary>
	public bool playing = false;
	[SerializeField]
	public UILabel mText;
	[SerializeField]
	public UISprite mMissionNum;
	[SerializeField]
	public UISprite mIcon;
	
	static string[] numtbl 	= new string[]{"61", "62", "63", "64", "65", "66", "67", "68", "69", "70", "71"};		//部屋数1～
	
	public void PlayAnimation()
	{
		StartCoroutine(this.PlayAnimationRoutine());
	}
	
	private IEnumerator PlayAnimationRoutine()
	{
		this.playing = true;
		GameMain.Instance.Sound.PlaySe( Res.SOUND_INDEX.SE_MANSION_RQ_CLEAR, 3, 1.0f );
		// Moves left first so the tween's +600 lands on the original position; the exit slide then
		// moves another +600 past it.
		transform.localPosition += new Vector3(-600.0f, 0.0f, 0.0f );
		TweenUtil.MoveBy( gameObject , new Vector3(600.0f, 0.0f, 0.0f ), iTween.EaseType.easeOutBack, iTween.LoopType.none, 0.35f );
		yield return new WaitForSeconds( 0.35f + 2.0f );
		TweenUtil.MoveBy( gameObject , new Vector3(600.0f, 0.0f, 0.0f ), iTween.EaseType.easeInBack, iTween.LoopType.none, 0.35f );
		this.playing = false;
		yield return new WaitForSeconds( 0.35f );
		Destroy( gameObject );
	}
	
	public void UpdateDisplay( SeasonEvent6DialogInfo _di, Event6SaveData _sd, int _roomid, int _midx )
	{
		MissionMansionMissionInfo _mmmi = _di.GetMissionInfo( _roomid, _midx );
		
		this.SetClear( _mmmi.orderID, _mmmi.GetIconAtlas(), _mmmi.GetIconSpriteNumber(), _mmmi.GetDecription() );
	}
	
	public void SetClear( int _missionnum, Res.IMAGE _resimage, int _iconimgNumber, string _text ) {
		this.SetMissioNum( _missionnum );
		this.SetIcon( _resimage, _iconimgNumber );
		this.mText.text = _text;
	}
	
	/// <summary>
	/// orderID indexes numtbl directly, so only 0 to 10 are in range; skipped when no sprite is
	/// assigned.
	/// </summary>
	void SetMissioNum( int _mnum )
	{
		if( this.mMissionNum != null ) {
			Util.SetSpriteImageName( this.mMissionNum, numtbl[_mnum], Vector3.one, false  );
		}
		
	}
	
	/// <summary>
	/// Fits the icon so its longer side is at most 50, e.g. 100x40 becomes 50x20; returns false
	/// only for image number 0.
	/// </summary>
	private bool SetIcon( Res.IMAGE _resimage, int _imgNumber ) {
		Util.SetSpriteAtlas( this.mIcon, _resimage );
		Util.SetSpriteImageName( this.mIcon, ""+_imgNumber, Vector3.one, false );
		
		float maxLength = 50.0f;
		if( this.mIcon.width >= this.mIcon.height && this.mIcon.width > maxLength )
		{
			float setx = maxLength / this.mIcon.width;
			int dimx = (int)maxLength;
			int dimy = (int)(this.mIcon.height * setx);
			this.mIcon.SetDimensions( dimx, dimy );
		}else if( this.mIcon.height >= this.mIcon.width && this.mIcon.height > maxLength )
		{
			float setx = maxLength / this.mIcon.height;
			int dimy = (int)maxLength;
			int dimx = (int)(this.mIcon.width * setx);
			this.mIcon.SetDimensions( dimx, dimy );
		}
		
		return ( _imgNumber != 0 );
	}
}
