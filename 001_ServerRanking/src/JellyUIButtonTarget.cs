/*
 * Plays the jelly press squash, release wobble, shake and delayed open/close pop, but writes the
 * scale to a separately assigned mTarget object. Input still comes from the component found in
 * Awake: press and release are registered on its GameObject, and SetVisible flips that component's
 * enabled flag rather than anything on mTarget. The public calls only pick a STATE and reset the
 * angle. Update advances the angle each frame and recomputes mTarget's localScale until the state
 * returns to NONE.
 */
using UnityEngine;

public class JellyUIButtonTarget : MonoBehaviour
{
    /// <summary>
    /// Object whose localScale every animation writes; it must be assigned in the Inspector, since
    /// nothing here sets it and Reset and Update use it without a null check.
    /// </summary>
    [SerializeField]
    private GameObject mTarget;

    public MonoBehaviour mWidget ;

	private STATE	mEffect;
	private float	mEffectAngle ;
	private float	mDelaySec ;
	private float	mBaseScale ;
	/// <summary>
	/// When false, press and release play the small even shrink instead of the squash; only the
	/// flag changes here.
	/// </summary>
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

		// Press and release on the widget's GameObject call OnButtonPress and OnButtonRelease
		// here.
		Util.AddGameObjectButtonMessage( mWidget.gameObject, gameObject, "OnButtonPress", UIButtonMessage.Trigger.OnPress );
		Util.AddGameObjectButtonMessage( mWidget.gameObject, gameObject, "OnButtonRelease", UIButtonMessage.Trigger.OnRelease );

		mBaseScale = 1.0f;
	}
	
	// Use this for initialization
	void Start ()
	{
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
			// At 360 degrees per second the squash completes in 0.25 s, leaving mTarget at (1.2,
			// 0.8) for base 1 until release.
			mEffectAngle += Time.deltaTime*360.0f ;
			if( mEffectAngle >= 90.0f )
			{
				mEffectAngle = 90.0f ;
				mEffect = STATE.NONE ;
			}

			{
				float n = Mathf.Sin( mEffectAngle*Mathf.Deg2Rad ) ;
				float n2 = -Mathf.Sin( mEffectAngle*Mathf.Deg2Rad ) ;
                mTarget .transform.localScale = new Vector3( mBaseScale + n*0.2f, mBaseScale + n2*0.2f, 1.0f ) ;
			}
			break ;
		
		case STATE.OFF :
			mEffectAngle += Time.deltaTime*360.0f*2.5f ;
			if( mEffectAngle >= 360.0f+360.0f*0.5f )
			{
				mEffectAngle = 360.0f+360.0f*0.5f ;
				mEffect = STATE.NONE ;
			}

			{
				// Example: at 270 degrees power is 0.2 - 0.2·270/540 = 0.1 and cos is 0, so the
				// scale passes through base; at 540 power reaches 0.
				float power = 0.2f - (0.2f)*mEffectAngle/(360.0f+360.0f*0.5f) ;
				float n = Mathf.Cos( mEffectAngle*Mathf.Deg2Rad ) ;
				float n2 = -Mathf.Cos( mEffectAngle*Mathf.Deg2Rad ) ;
                mTarget .transform.localScale = new Vector3( mBaseScale + n*power, mBaseScale + n2*power, 1.0f ) ;
			}
			break ;
		
		case STATE.DISABLE_ON :
			// Disabled press: both axes shrink by up to 0.1 over 0.125 s.
			mEffectAngle += Time.deltaTime*360.0f*2.0f ;
			if( mEffectAngle >= 90.0f )
			{
				mEffectAngle = 90.0f ;
				mEffect = STATE.NONE ;
			}

			{
				float n = Mathf.Sin( mEffectAngle*Mathf.Deg2Rad ) ;
				float n2 = Mathf.Sin( mEffectAngle*Mathf.Deg2Rad ) ;
                mTarget .transform.localScale = new Vector3( mBaseScale - n*0.1f, mBaseScale - n2*0.1f, 1.0f ) ;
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
				// 1 - sin runs from 1 to 0, undoing the disabled shrink.
				float n = 1.0f-Mathf.Sin( mEffectAngle*Mathf.Deg2Rad ) ;
				float n2 = 1.0f-Mathf.Sin( mEffectAngle*Mathf.Deg2Rad ) ;
                mTarget .transform.localScale = new Vector3( mBaseScale - n*0.1f, mBaseScale - n2*0.1f, 1.0f ) ;
			}
			break ;
		
		case STATE.OPEN :
			// While delay remains, only the countdown runs; the crossing frame shows the widget
			// and animates in the same frame.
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

			// Five times the base rate covers 540 degrees in 0.3 s, with both axes growing and
			// settling together.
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
                mTarget .transform.localScale = new Vector3( mBaseScale + n*power, mBaseScale + n2*power, 1.0f ) ;
			}
			break ;
		
		case STATE.CLOSE :
			// The frame the delay ends still returns, so the shrink starts one frame later than
			// OPEN's swell would.
			if( mDelaySec > 0.0f )
			{
				mDelaySec -= Time.deltaTime ;
				return ;
			}

			// Counts down from 540; at 0, sin is 0, so mTarget is back at base scale when the
			// widget is hidden.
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
                mTarget .transform.localScale = new Vector3( mBaseScale + n*power, mBaseScale + n2*power, 1.0f ) ;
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
        mTarget .transform.localScale = new Vector3( mBaseScale, mBaseScale, 1.0f ) ;
    }
	
	public void Shake()
	{
		mEffect = STATE.OFF ;
		mEffectAngle = 0.0f ;
	}
	
	public void OnButtonPress()
	{
		// Touches are ignored during open or close.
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
		// Resetting the angle restarts the effect from its first frame even if another one was
		// midway.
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
		// Starts where OPEN ends, so the pop plays in reverse.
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
		// Visibility goes through the widget, not mTarget.
		mWidget.enabled = visible ;
	}

	public void SetBaseScale( float scale )
	{
		mBaseScale = scale ;
	}
}
