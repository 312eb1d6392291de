/*
 * Drives a full-screen mask sprite that fades the screen in or out over time. FadeIn, FadeIn2 and
 * FadeOut build or reset the sprite, set a starting angle and switch the state. Update then steps
 * that angle each frame and sets the sprite's alpha from its sine. Callers poll IsFadeFinished to
 * learn when the fade is done.
 */
using UnityEngine;

// フェード中の黒い幕を制御
public class FadeManager : MonoBehaviour
{
	public int	mBaseDepth = 30;		// 描画
	//----------------------------------------------------------------
	// 動作
	//----------------------------------------------------------------
	public enum STATE
	{
		INIT = 0,
		IN,
		OUT,
		END,
		WAIT,
	}
	/// <summary>
	/// Awake sets this to WAIT, so Update does nothing until a fade method runs. Those methods also
	/// create mSprite, which the IN and OUT branches use without a null check.
	/// </summary>
	STATE			mState;
	UISprite		mSprite;


	// Use this for initialization
	void Awake()
	{
		mState = STATE.WAIT;
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		switch ( mState )
		{
			case STATE.INIT:
				break;

			// 画面内が表示されていくIN走査
			case STATE.IN:
				// The angle moves 120 degrees per second, so a 90-degree fade takes 0.75 s. For
				// example, at 0.25 s the angle is 30, its sine is 0.5, and the sprite alpha is
				// 0.5.
				mAngle += Time.deltaTime * 120.0f;

				// The angle is clamped before alpha is computed, so the last frame writes alpha
				// exactly 0.
				if ( mAngle >= 90.0f )
				{
					mAngle = 90.0f;
					mFadeFinished = true;
					mState = STATE.END;
				}

				float	alpha = Mathf.Sin( mAngle * Mathf.Deg2Rad );
				mSprite.color = new Color( 1.0f , 1.0f , 1.0f , 1.0f-alpha );
				break;
				
			// 画面内が非表示になるOUT走査
			case STATE.OUT:
				mAngle -= Time.deltaTime * 120.0f;

				if ( mAngle <= 0.0f )
				{
					mAngle = 0.0f;
					mFadeFinished = true;
					// A fade-out ends in WAIT while a fade-in ends in END, and Update does nothing
					// in either state.
					mState = STATE.WAIT;
				}

				alpha = Mathf.Sin( mAngle * Mathf.Deg2Rad );
				mSprite.color = new Color( 1.0f , 1.0f , 1.0f , 1.0f-alpha );
				break;

			case STATE.END:
				break;

			// IN/OUT動作していない間
			case STATE.WAIT:
				break;
		}
	}

	//================================================================
	/*
		内容	終了したか
	*/
	//================================================================
	public bool IsFadeFinished()
	{
		// This stays false until a running fade reaches its end angle, and each fade method resets
		// it to false.
		return mFadeFinished;
	}

	/// <summary>
	/// The angle stays between 0 and 90 degrees, and the sine maps it to an alpha between 0 and 1.
	/// </summary>
	float				mAngle;
	bool				mFadeFinished;

	// 自分(mSprite)のみを表示
	public void FadeIn()
	{
		if ( mSprite != null )
		{
			// Any existing mask is destroyed and rebuilt, so each call starts with a new sprite.
			Destroy( mSprite.gameObject );
			mSprite = null;
		}

		JALTAROImage image = SDGraphics.LoadImage( Res.IMAGE.FADE );
		mSprite = Util.CreateSprite( "Mask", gameObject, image );
		Util.SetSpriteInfo( mSprite, "2", mBaseDepth,
					Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center );
		mSprite.type = UIBasicSprite.Type.Advanced;
		mSprite.leftType = UIBasicSprite.AdvancedType.Sliced;
		mSprite.rightType = UIBasicSprite.AdvancedType.Sliced;
		mSprite.topType = UIBasicSprite.AdvancedType.Sliced;
		mSprite.bottomType = UIBasicSprite.AdvancedType.Sliced;
		mSprite.centerType = UIBasicSprite.AdvancedType.Sliced;

		mSprite.SetDimensions( Def.FADE_SCREEN_X , Def.FADE_SCREEN_Y );
		mSprite.color = new Color( 1.0f , 1.0f , 1.0f , 1.0f );

		mAngle = 0.0f;
		mFadeFinished = false;
		mState = STATE.IN;
	}
	// 自分(mSprite)のみを表示
	// すでにあるもの
	public void FadeIn2()
	{
		// Unlike FadeIn, this reuses an existing sprite and only reapplies its settings.
		if ( mSprite == null )
		{
			JALTAROImage image = SDGraphics.LoadImage( Res.IMAGE.FADE );
			mSprite = Util.CreateSprite( "Mask", gameObject, image );
		}

		Util.SetSpriteInfo( mSprite, "2", mBaseDepth,
					Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center );
		mSprite.type = UIBasicSprite.Type.Advanced;
		mSprite.leftType = UIBasicSprite.AdvancedType.Sliced;
		mSprite.rightType = UIBasicSprite.AdvancedType.Sliced;
		mSprite.topType = UIBasicSprite.AdvancedType.Sliced;
		mSprite.bottomType = UIBasicSprite.AdvancedType.Sliced;
		mSprite.centerType = UIBasicSprite.AdvancedType.Sliced;

		mSprite.SetDimensions( Def.FADE_SCREEN_X , Def.FADE_SCREEN_Y );
		mSprite.color = new Color( 1.0f , 1.0f , 1.0f , 1.0f );

		mAngle = 0.0f;
		mFadeFinished = false;
		mState = STATE.IN;
	}

	// 自分(mSprite)のみを表示
	public void FadeOut()
	{
		if ( mSprite != null )
		{
			Destroy( mSprite.gameObject );
			mSprite = null;
		}

		JALTAROImage image = SDGraphics.LoadImage( Res.IMAGE.FADE );
		mSprite = Util.CreateSprite( "Mask", gameObject, image );
		Util.SetSpriteInfo( mSprite, "2", mBaseDepth,
					Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center );
		mSprite.type = UIBasicSprite.Type.Advanced;
		mSprite.leftType = UIBasicSprite.AdvancedType.Sliced;
		mSprite.rightType = UIBasicSprite.AdvancedType.Sliced;
		mSprite.topType = UIBasicSprite.AdvancedType.Sliced;
		mSprite.bottomType = UIBasicSprite.AdvancedType.Sliced;
		mSprite.centerType = UIBasicSprite.AdvancedType.Sliced;

		mSprite.SetDimensions( Def.FADE_SCREEN_X , Def.FADE_SCREEN_Y );
		// The mask starts fully transparent at 90 degrees, and Update counts the angle down until
		// the mask is opaque.
		mSprite.color = new Color( 1.0f , 1.0f , 1.0f , 0.0f );

		mAngle = 90.0f;
		mFadeFinished = false;
		mState = STATE.OUT;
	}
}
