/*
 * Animates a UISsSprite as a jelly-style button: a squash on press, a decaying wobble on release
 * or Shake, a smaller even shrink when disabled, and delayed pop-in and pop-out through Open and
 * Close. Awake takes the sprite from this GameObject and, through Util, routes its press and
 * release to OnButtonPress and OnButtonRelease. Those calls only set a STATE and zero the angle;
 * Update then steps the angle each frame and writes the sprite's localScale. SetButtonEnable also
 * greys the sprite, while SetEnable changes only the flag.
 */
using UnityEngine;

public class JellyUISsSpriteButton : MonoBehaviour
{
	/// <summary>
	/// Sprite that is scaled, tinted and shown or hidden; Awake overwrites any assigned value.
	/// </summary>
	public UISsSprite	mLabel ;
	private STATE	mEffect;
	private float	mEffectAngle ;
	private float	mDelaySec ;
	private float	mBaseScale ;
	/// <summary>
	/// Chooses between the squash and the smaller disabled shrink on press and release.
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
		mLabel = GetComponent<UISsSprite> () ;
		// Registers this object to receive the sprite's press and release messages.
		Util.AddUISsSpriteButtonMessage( mLabel, gameObject, "OnButtonPress", UIButtonMessage.Trigger.OnPress );
		Util.AddUISsSpriteButtonMessage( mLabel, gameObject, "OnButtonRelease", UIButtonMessage.Trigger.OnRelease );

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
			// Squashes over 0.25 s to base plus 0.2 wide and base minus 0.2 tall.
			mEffectAngle += Time.deltaTime*360.0f ;
			if( mEffectAngle >= 90.0f )
			{
				mEffectAngle = 90.0f ;
				mEffect = STATE.NONE ;
			}

			{
				float n = Mathf.Sin( mEffectAngle*Mathf.Deg2Rad ) ;
				float n2 = -Mathf.Sin( mEffectAngle*Mathf.Deg2Rad ) ;
				mLabel.gameObject.transform.localScale = new Vector3( mBaseScale + n*0.2f, mBaseScale + n2*0.2f, 1.0f ) ;
			}
			break ;
		
		case STATE.OFF :
			// The wobble lasts 0.6 s; cosine starts at 1, so it picks up from the squash left by
			// ON.
			mEffectAngle += Time.deltaTime*360.0f*2.5f ;
			if( mEffectAngle >= 360.0f+360.0f*0.5f )
			{
				mEffectAngle = 360.0f+360.0f*0.5f ;
				mEffect = STATE.NONE ;
			}

			{
				// Amplitude falls from 0.2 at 0 degrees to 0 at 540 (0.1 at 270), so the wobble
				// ends at base scale.
				float power = 0.2f - (0.2f)*mEffectAngle/(360.0f+360.0f*0.5f) ;
				float n = Mathf.Cos( mEffectAngle*Mathf.Deg2Rad ) ;
				float n2 = -Mathf.Cos( mEffectAngle*Mathf.Deg2Rad ) ;
				mLabel.gameObject.transform.localScale = new Vector3( mBaseScale + n*power, mBaseScale + n2*power, 1.0f ) ;
			}
			break ;

		case STATE.DISABLE_ON :
			// At twice the base rate, the disabled shrink of 0.1 on both axes takes 0.125 s.
			mEffectAngle += Time.deltaTime*360.0f*2.0f ;
			if( mEffectAngle >= 90.0f )
			{
				mEffectAngle = 90.0f ;
				mEffect = STATE.NONE ;
			}

			{
				float n = Mathf.Sin( mEffectAngle*Mathf.Deg2Rad ) ;
				float n2 = Mathf.Sin( mEffectAngle*Mathf.Deg2Rad ) ;
				mLabel.gameObject.transform.localScale = new Vector3( mBaseScale - n*0.1f, mBaseScale - n2*0.1f, 1.0f ) ;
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
				// Reverses the disabled shrink, with n going from 1 to 0.
				float n = 1.0f-Mathf.Sin( mEffectAngle*Mathf.Deg2Rad ) ;
				float n2 = 1.0f-Mathf.Sin( mEffectAngle*Mathf.Deg2Rad ) ;
				mLabel.gameObject.transform.localScale = new Vector3( mBaseScale - n*0.1f, mBaseScale - n2*0.1f, 1.0f ) ;
			}
			break ;
		
		case STATE.OPEN :
			// The countdown gates the pop-in; crossing zero shows the sprite and animates in the
			// same frame.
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
				// Component.transform is the GameObject's transform, so this scales the same
				// object as the other states.
				mLabel.transform.localScale = new Vector3( mBaseScale + n*power, mBaseScale + n2*power, 1.0f ) ;
			}
			break ;
		
		case STATE.CLOSE :
			if( mDelaySec > 0.0f )
			{
				// Returns even on the frame the delay ends, so the shrink begins on the next
				// frame.
				mDelaySec -= Time.deltaTime ;
				return ;
			}

			// Runs from 540 down to 0 in 0.3 s; at 0 the scale is base and the sprite is hidden.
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
				mLabel.transform.localScale = new Vector3( mBaseScale + n*power, mBaseScale + n2*power, 1.0f ) ;
			}
			break ;
		}
	}

	
	public void Init()
	{
	}

	
	public void Shake()
	{
		mEffect = STATE.OFF ;
		mEffectAngle = 0.0f ;
	}

	
	public void OnButtonPress()
	{
		// Touches are ignored while opening or closing.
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
		
		if( enable == true )
		{
			// Full white when enabled and half grey with full alpha when disabled; SetEnable skips
			// this tint.
			Util.SetUISsSpriteButtonColor( mLabel, new Color( 1.0f, 1.0f, 1.0f, 1.0f ) ) ;
		}
		else
		{
			Util.SetUISsSpriteButtonColor( mLabel, new Color( 0.5f, 0.5f, 0.5f, 1.0f ) ) ;
		}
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
		// Matches OPEN's final angle, so CLOSE plays it backwards.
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
		mLabel.enabled = visible ;
	}

	public void SetBaseScale( float scale )
	{
		mBaseScale = scale ;
	}
}
