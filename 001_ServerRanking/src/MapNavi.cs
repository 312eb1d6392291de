/*
 * Shows a sliding advice panel with a rotating list of messages. While enabled and untouched in
 * HIDE, a 3 second countdown slides the board in with the next message. In STAY, a touch slides it
 * out, and otherwise each timeout fades the label out and back in on the next message when more
 * than one is set. SetMessages, ClearMessages and SetEnable are the outside controls, and the
 * panel position and label alpha both follow the sine of mAlphaAngle, which runs from 0 to 90
 * degrees.
 */
using UnityEngine;
using System.Collections.Generic;


// マップ上部などに表示されるアドバイスの生成・更新・消去を行う
public class MapNavi : MonoBehaviour
{
	// ゲーム変数
	private GameMain mGame = null;
	// ラベル
	private UILabel mLabel = null;

	private bool mEnable = false;
	/// <summary>
	/// Resting x; the slide moves the board from here by up to mWidth, which also sets the board's
	/// width.
	/// </summary>
	private float mBaseX;
	private float mWidth;
	/// <summary>
	/// Index of the next message to show, wrapped to 0 when it reaches the count.
	/// </summary>
	private int mDispMessageIndex = 0;

	/// <summary>
	/// Countdown in seconds, reused by HIDE (3 s before opening) and STAY (3 s after sliding in, 5
	/// s after a message fade-in).
	/// </summary>
	private float mTimer = 0.0f;
	/// <summary>
	/// Angle in degrees, 0 to 90, whose sine drives both the slide position and the label alpha.
	/// </summary>
	float mAlphaAngle;
	/// <summary>
	/// SetMessages replaces this with the caller's own list object, so ClearMessages also empties
	/// that caller's list.
	/// </summary>
	private	List<string> mMessages = new List<string>();

	// 状態
	// 非表示→表示開始→（安定状態）→非表示開始→非表示
	// 	　　　　　　　↓（安定状態）→メッセージ非表示開始→メッセージ非表示→メッセージ表示開始→
	public	enum STATE
	{
		HIDE ,
		OPEN ,
		CLOSE ,
		MESSAGEOPEN ,
		MESSAGECLOSE ,
		STAY ,
	}
	private StatusManager<STATE> mState = new StatusManager<STATE>( STATE.HIDE );


	// 開始
	private void Start()
	{
		// イメージ取得
		JALTAROImage atlas = SDGraphics.LoadImage( Res.IMAGE.HUD );
		// フォント
		UIFont font = SDGraphics.LoadFont();

		// 情報取得
		int depth = 40;
		mBaseX = 250.0f;
		mWidth = 500.0f;
		transform.localPosition = new Vector3( mBaseX , -230.0f , 0.0f );

		// スプライテッドにして横の長さを任意に
		UISprite spr = Util.CreateSprite( "Board" , gameObject , atlas );
		Util.SetSpriteInfo( spr , "244" , depth , Vector3.zero , Vector3.one , false , UIWidget.Pivot.Center );
		spr.type = UIBasicSprite.Type.Sliced;
		spr.SetDimensions( (int)mWidth , 116 );

		// アイコン
		spr = Util.CreateSprite( "Icon" , gameObject , atlas );
		Util.SetSpriteInfo( spr , "260" , depth + 1 , new Vector3( -182.0f , -7.0f , 0.0f ) , Vector3.one , false , UIWidget.Pivot.Center );

		// ラベル
		mLabel = Util.CreateLabel( "Desc" , gameObject , font );
		Util.SetLabelInfo( mLabel , string.Empty , depth + 1 , new Vector3( 26.0f , -6.0f , 0.0f ) , 22 , 0 , 0 , UIWidget.Pivot.Center );
		DialogBase.SetDialogLabelEffect( mLabel );

		// ゲーム取得
		mGame = SingletonMonoBehaviour<GameMain>.Instance;

		// The first auto-open waits 3 seconds.
		mTimer = 3.0f;
	}

	// 更新
	private void Update()
	{
		switch( mState.GetStatus() )
		{
		case STATE.HIDE:
			// Touching or being disabled resets the countdown, so the panel only opens after 3
			// uninterrupted seconds.
			if( mGame.mTouchCnd == false && mEnable == true )
			{
				mTimer -= Time.deltaTime;
				if( mTimer <= 0.0f && mMessages.Count > 0 )
				{
					// 非表示状態でタップ停止中（全非表示）の時だけ自動オープン
					if( mMessages.Count <= mDispMessageIndex )
					{
						mDispMessageIndex = 0;
					}
					// The count check above keeps mMessages non-empty here; the wrap back to 0
					// only guards against running past the end.
					mLabel.text = mMessages[mDispMessageIndex];
					mDispMessageIndex ++;
					
					mState.Change( STATE.OPEN );
				}
			}
			else
			{
				mTimer = 3.0f;
			}
			break;
		case STATE.OPEN:
			if( mState.IsChanged() )
			{
				mAlphaAngle = 0.0f;
			}
			// At 360 degrees per second the slide-in takes a quarter second.
			mAlphaAngle += Time.deltaTime * 360.0f;
			if( mAlphaAngle >= 90.0f )
			{
				mAlphaAngle = 90.0f;

				mTimer = 3.0f;
				mState.Change( STATE.STAY );
			}
			// posX is 250 at angle 0 and 250 - 500 = -250 at 90 degrees, so the board slides left
			// by its own width.
			float posX = mBaseX - Mathf.Sin( mAlphaAngle * Mathf.Deg2Rad ) * mWidth;
			transform.localPosition = new Vector3( posX , -230.0f , 0.0f );

			break;
		case STATE.CLOSE:
			if( mState.IsChanged() )
			{
				mAlphaAngle = 90.0f;
			}

			mAlphaAngle -= Time.deltaTime * 360.0f;
			if( mAlphaAngle <= 0.0f )
			{
				mAlphaAngle = 0.0f;
				
				mState.Change( STATE.HIDE );
			}

			// ローカル座標の設定
			posX = mBaseX - Mathf.Sin( mAlphaAngle * Mathf.Deg2Rad ) * mWidth;
			transform.localPosition = new Vector3( posX , -230.0f , 0.0f );

			break;

			//メッセージ用
		case STATE.MESSAGEOPEN:
			if( mState.IsChanged() )
			{
				mAlphaAngle = 0.0f;
			}
			// At half the slide speed, a message fade takes half a second.
			mAlphaAngle += Time.deltaTime * 180.0f;
			if( mAlphaAngle >= 90.0f )
			{
				mAlphaAngle = 90.0f;
				
				mTimer = 5.0f;
				mState.Change( STATE.STAY );
			}
			float alpha = Mathf.Sin( mAlphaAngle * Mathf.Deg2Rad );
			Color labelColor = mLabel.color;
			labelColor.a = alpha;
			mLabel.color = labelColor;
			break;
		case STATE.MESSAGECLOSE:
			if( mState.IsChanged() )
			{
				mAlphaAngle = 90.0f;
			}
			
			mAlphaAngle -= Time.deltaTime * 180.0f;
			if( mAlphaAngle <= 0.0f )
			{
				mAlphaAngle = 0.0f;

				if( mMessages.Count <= mDispMessageIndex )
				{
					mDispMessageIndex = 0;
				}
				mLabel.text = mMessages[mDispMessageIndex];
				mDispMessageIndex ++;

				mState.Change( STATE.MESSAGEOPEN );
			}
			
			alpha = Mathf.Sin( mAlphaAngle * Mathf.Deg2Rad );
			labelColor = mLabel.color;
			labelColor.a = alpha;
			mLabel.color = labelColor;
			break;
			
		case STATE.STAY:
			// Any touch in STAY starts the slide-out, whatever the timer shows.
			if( mGame.mTouchCnd == true )
			{
				// Close
				mTimer = 3.0f;
				mState.Change( STATE.CLOSE );
			}
			else
			{
				mTimer -= Time.deltaTime;

				if( mTimer <= 0.0f )
				{
					//　メッセージめくりの条件に、メッセージ件数1件以下を追加
					if( mMessages.Count > 1)
					{
						mState.Change( STATE.MESSAGECLOSE );
					}
				}
			}
			break;
		}
		mState.Update();
	}

	public void SetMessages( List<string> messages )
	{
		mMessages = messages;
		mDispMessageIndex = 0;
	}

	public void ClearMessages()
	{
		mMessages.Clear();
		mDispMessageIndex = 0;

	}
	public void SetEnable( bool enable )
	{
		mEnable = enable;
		if( mEnable == false )
		{
			// Only STAY and OPEN are closed here; a message fade keeps running, and HIDE stops
			// counting down because mEnable is false.
			if( mState.GetStatus() == STATE.STAY
			   || mState.GetStatus() == STATE.OPEN )
			{
				// Close
				mTimer = 3.0f;
				mState.Change( STATE.CLOSE );
			}
		}
	}

}
