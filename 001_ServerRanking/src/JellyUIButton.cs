/*
 * Gives a UI widget a squash-and-stretch press effect and scaled pop-in and pop-out animations,
 * computed one frame at a time. Awake registers press and release callbacks on the widget's
 * GameObject. Those callbacks, along with Shake, Open and Close, only choose a STATE and reset
 * mEffectAngle. Update then advances that angle by Time.deltaTime and writes the widget's
 * localScale from it until the state returns to NONE. Open shows the widget once its delay runs
 * out and Close hides it at the end, and while either runs, press and release are ignored.
 */
using UnityEngine;

public class JellyUIButton : MonoBehaviour
{
    public MonoBehaviour mWidget ;

	/// <summary>
	/// Active animation; Update does nothing while it is NONE.
	/// </summary>
	private STATE	mEffect;
	/// <summary>
	/// Animation phase in degrees; each state advances it at its own rate and clamps it to that
	/// state's end value.
	/// </summary>
	private float	mEffectAngle ;
	private float	mDelaySec ;
	/// <summary>
	/// Resting scale every animation starts from and settles back to; Awake sets 1, and
	/// SetBaseScale can change it.
	/// </summary>
	private float	mBaseScale ;
	private bool mEnable = true ;

	public enum STATE
	{
		NONE = 0,
		ON,
		OFF,
		DISABLE_ON,
		DISABLE_OFF,
		OPEN,
		CLOSE,
	}
	
	void Awake()
	{
        mWidget = GetComponent<MonoBehaviour>() ;

		// Route the widget's press and release events to OnButtonPress and OnButtonRelease on this
		// object.
		Util.AddGameObjectButtonMessage( mWidget.gameObject, gameObject, "OnButtonPress", UIButtonMessage.Trigger.OnPress );
		Util.AddGameObjectButtonMessage( mWidget.gameObject, gameObject, "OnButtonRelease", UIButtonMessage.Trigger.OnRelease );

		mBaseScale = 1.0f;
	}
	
	// Use this for initialization
	void Start ()
	{
        mWidget = GetComponent<MonoBehaviour>() ;

		mEffect = STATE.NONE ;
		mEffectAngle = 0.0f ;
		mDelaySec = 0.0f ;
	}
		
	// Update is called once per frame
	void Update ()
	{
		switch( mEffect )
		{
		case STATE.NONE :
			break ;

		case STATE.ON :
			// At 360 degrees per second the angle reaches 90 in 0.25 s; with base 1 the scale ends
			// at (1.2, 0.8) and stays there until release starts OFF.
			mEffectAngle += Time.deltaTime*360.0f ;
			if( mEffectAngle >= 90.0f )
			{
				mEffectAngle = 90.0f ;
				mEffect = STATE.NONE ;
			}

			{
				float n = Mathf.Sin( mEffectAngle*Mathf.Deg2Rad ) ;
				float n2 = -Mathf.Sin( mEffectAngle*Mathf.Deg2Rad ) ;
                mWidget.gameObject.transform.localScale = new Vector3( mBaseScale + n*0.2f, mBaseScale + n2*0.2f, 1.0f ) ;
			}
			break ;
		
		case STATE.OFF :
			// At 900 degrees per second the angle covers 540 in 0.6 s; cosine starts at 1, so the
			// first frame continues from the (1.2, 0.8) squash left by ON.
			mEffectAngle += Time.deltaTime*360.0f*2.5f ;
			if( mEffectAngle >= 360.0f+360.0f*0.5f )
			{
				mEffectAngle = 360.0f+360.0f*0.5f ;
				mEffect = STATE.NONE ;
			}

			{
				// Amplitude falls linearly from 0.2 at 0 degrees to 0 at 540 (0.1 at 270), so the
				// wobble dies out and ends exactly at base scale.
				float power = 0.2f - (0.2f)*mEffectAngle/(360.0f+360.0f*0.5f) ;
				float n = Mathf.Cos( mEffectAngle*Mathf.Deg2Rad ) ;
				float n2 = -Mathf.Cos( mEffectAngle*Mathf.Deg2Rad ) ;
                mWidget.gameObject.transform.localScale = new Vector3( mBaseScale + n*power, mBaseScale + n2*power, 1.0f ) ;
			}
			break ;
		
		case STATE.DISABLE_ON :
			// Disabled press: at 720 degrees per second it takes 0.125 s, shrinking both axes
			// evenly to base minus 0.1.
			mEffectAngle += Time.deltaTime*360.0f*2.0f ;
			if( mEffectAngle >= 90.0f )
			{
				mEffectAngle = 90.0f ;
				mEffect = STATE.NONE ;
			}

			{
				float n = Mathf.Sin( mEffectAngle*Mathf.Deg2Rad ) ;
				float n2 = Mathf.Sin( mEffectAngle*Mathf.Deg2Rad ) ;
                mWidget.gameObject.transform.localScale = new Vector3( mBaseScale - n*0.1f, mBaseScale - n2*0.1f, 1.0f ) ;
			}
			break ;
		
		case STATE.DISABLE_OFF :
			mEffectAngle += Time.deltaTime*360.0f*2.0f ;
			if( mEffectAngle >= 90.0f )
			{
				mEffectAngle = 90.0f ;
				mEffect = STATE.NONE ;
			}

			{
				// Plays the DISABLE_ON shrink backwards: n goes from 1 to 0, so the scale returns
				// from base minus 0.1 to base.
				float n = 1.0f-Mathf.Sin( mEffectAngle*Mathf.Deg2Rad ) ;
				float n2 = 1.0f-Mathf.Sin( mEffectAngle*Mathf.Deg2Rad ) ;
                mWidget.gameObject.transform.localScale = new Vector3( mBaseScale - n*0.1f, mBaseScale - n2*0.1f, 1.0f ) ;
			}
			break ;
		
		case STATE.OPEN :
			// The delay counts down first; on the frame it crosses zero the widget is shown and
			// the animation starts in that same frame. With no delay, the widget's enabled flag is
			// left as it is.
			if( mDelaySec > 0.0f )
			{
				mDelaySec -= Time.deltaTime ;
				if( mDelaySec <= 0.0f )
				{
					SetVisible( true ) ;
				}
				else
				{
					return ;
				}
			}

			// At 1800 degrees per second the swell takes 0.3 s; both axes grow together and, since
			// sin(540°) and power are both 0 there, they finish at base scale.
			mEffectAngle += Time.deltaTime*360.0f*5.0f ;
			if( mEffectAngle >= 360.0f+360.0f*0.5f )
			{
				mEffectAngle = 360.0f+360.0f*0.5f ;
				mEffect = STATE.NONE ;
			}
			
			{
				float power = 0.2f - (0.2f)*mEffectAngle/(360.0f+360.0f*0.5f) ;
				float n = Mathf.Sin( mEffectAngle*Mathf.Deg2Rad ) ;
				float n2 = Mathf.Sin( mEffectAngle*Mathf.Deg2Rad ) ;
                mWidget.gameObject.transform.localScale = new Vector3( mBaseScale + n*power, mBaseScale + n2*power, 1.0f ) ;
			}
			break ;
		
		case STATE.CLOSE :
			// Unlike OPEN, the frame the delay runs out still returns, so the shrink starts on the
			// next frame.
			if( mDelaySec > 0.0f )
			{
				mDelaySec -= Time.deltaTime ;
				return ;
			}

			// Counting down from 540, power grows toward 0.2 as the angle falls; at 0, sin is 0,
			// so the scale is back to base just as the widget is hidden.
			mEffectAngle -= Time.deltaTime*360.0f*5.0f ;
			if( mEffectAngle <= 0.0f )
			{
				mEffectAngle = 0.0f ;
				SetVisible( false ) ;
				mEffect = STATE.NONE ;
			}
			
			{
				float power = 0.2f - (0.2f)*mEffectAngle/(360.0f+360.0f*0.5f) ;
				float n = Mathf.Sin( mEffectAngle*Mathf.Deg2Rad ) ;
				float n2 = Mathf.Sin( mEffectAngle*Mathf.Deg2Rad ) ;
                mWidget.gameObject.transform.localScale = new Vector3( mBaseScale + n*power, mBaseScale + n2*power, 1.0f ) ;
			}
			break ;
		}
	}

	
	public void Init()
	{
	}
	
	public void Reset()
	{
		mEffect = STATE.NONE ;
		mEffectAngle = 0.0f ;
        // Restores base scale only when a widget was found.
        if( mWidget != null )
        {
            mWidget.gameObject.transform.localScale = new Vector3( mBaseScale, mBaseScale, 1.0f ) ;
        }
    }
	
	public void Shake()
	{
		mEffect = STATE.OFF ;
		mEffectAngle = 0.0f ;
	}

	
	public void OnButtonPress()
	{
		// Open and close animations cannot be interrupted by touches.
		if( IsOpenClose() )
		{
			return ;
		}

		if( mEnable == true )
		{
			mEffect = STATE.ON ;
		}
		else
		{
			mEffect = STATE.DISABLE_ON ;
		}
		// Restarting from 0 lets a new press cut off any running effect.
		mEffectAngle = 0.0f ;
	}
	
	public void OnButtonRelease()
	{
		if( IsOpenClose() )
		{
			return ;
		}
		
		if( mEnable == true )
		{
			mEffect = STATE.OFF ;
		}
		else
		{
			mEffect = STATE.DISABLE_OFF ;
		}
		mEffectAngle = 0.0f ;
	}
	
	public void SetButtonEnable( bool enable )
	{
		mEnable = enable ;
	}
	
	public bool IsEnable()
	{
		return mEnable ;
	}
	
	public void SetEnable( bool enable )
	{
		mEnable = enable;
	}
	
	public void Open( float delaySec )
	{
		mEffect = STATE.OPEN ;
		mEffectAngle = 0.0f ;
		mDelaySec = delaySec ;
	}
	
	public void Close( float delaySec )
	{
		mEffect = STATE.CLOSE ;
		// 540 degrees is where OPEN ends, so CLOSE plays that range in reverse.
		mEffectAngle = 360.0f + 360.0f*0.5f ;
		mDelaySec = delaySec ;
	}
	
	public bool IsOpenClose()
	{
		if( mEffect == STATE.OPEN || mEffect == STATE.CLOSE )
		{
			return true ;
		}
		return false ;
	}
	
	public bool IsNone()
	{
		if( mEffect == STATE.NONE )
		{
			return true ;
		}
		return false ;
	}

	public void SetVisible( bool visible )
	{
		// Shows or hides by setting the widget component's enabled flag; the OPEN and CLOSE states
		// call this.
		mWidget.enabled = visible ;
	}

	public void SetBaseScale( float scale )
	{
		mBaseScale = scale ;
	}
}
