/*
 * Gives a UILabel the same press, release, open and close jelly scale effects as the image button.
 * Each frame, Update steps the mEffect state and writes the label's localScale around mBaseScale.
 * Awake registers press and release, so OnButtonPress and OnButtonRelease can pick the enabled or
 * disabled variant. Open and Close run a delayed bounce that shows or hides the label, and touches
 * are ignored until they finish. There is no effect multiplier, so the amplitudes are fixed.
 */
using UnityEngine;

//=============================================================
/**
*
* @brief
* ゼリー効果がかかるラベルボタンクラス
*/
public class JellyLabelButton : MonoBehaviour
{
	//定数／列挙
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
	
	//変数
	public UILabel		mLabel = null;
	STATE				mEffect = STATE.NONE;
	/// <summary>
	/// Degrees of progress in the current effect: ON and the disable effects stop at 90, OFF and
	/// OPEN at 540, and CLOSE counts down from 540 to 0.
	/// </summary>
	float				mEffectAngle = 0;
	float				mDelaySec = 0;
	float				mBaseScale = 0;
	bool				mEnable = true;
	
	//---------------------------------------
	//!
	//!	初期化
	//!	@param
	//!	@retval	void
	//---------------------------------------
	void Awake()
	{
		// ボタンのデータ取得
		mLabel = GetComponent<UILabel>();
		// The handler names are passed as strings and must match OnButtonPress and OnButtonRelease
		// below.
		Util.AddLabelButtonMessage(mLabel, this.gameObject, "OnButtonPress", UIButtonMessage.Trigger.OnPress);
		Util.AddLabelButtonMessage(mLabel, this.gameObject, "OnButtonRelease", UIButtonMessage.Trigger.OnRelease);
		mBaseScale = 1.0f;
	}
	
	//---------------------------------------
	//!
	//!	初期化
	//!	@param
	//!	@retval	void
	//---------------------------------------
	void Start()
	{
		// 初期化
		mEffect = STATE.NONE;
		mEffectAngle = 0.0f;
		mDelaySec = 0.0f;
	}
	//---------------------------------------
	//!
	//!	更新
	//!	@param
	//!	@retval	void
	//---------------------------------------
	void Update()
	{
		switch (mEffect) {
		case STATE.NONE:
			break;
		
		case STATE.ON:
			{
				mEffectAngle += Time.deltaTime * 360.0f;
				if (mEffectAngle >= 90.0f)
				{
					mEffectAngle = 90.0f;
					mEffect = STATE.NONE;
				}
				
				// Width grows and height shrinks by the same amount, 0.2 at most; at 45 degrees,
				// after 0.125 s, the label is about 1.14 by 0.86.
				float scale = Mathf.Sin(mEffectAngle * Mathf.Deg2Rad)*0.2f;
				float scale2 = -Mathf.Sin(mEffectAngle * Mathf.Deg2Rad)*0.2f;
				mLabel.gameObject.transform.localScale = new Vector3(mBaseScale+scale,mBaseScale+scale2, 1.0f);
			}
			break;
			
		case STATE.OFF:
			{
				mEffectAngle += Time.deltaTime * 360.0f * 2.5f;
				if (mEffectAngle >= 90.0f*3.0f*2.0f)
				{
					mEffectAngle = 90.0f*3.0f*2.0f;
					mEffect = STATE.NONE;
				}
				// At 270 degrees, 0.3 s in, the damping is 0.1 and cos is 0, so the label passes
				// through its base scale midway through the wobble.
				float fade = 0.2f - (1.0f / 2700.0f)*mEffectAngle;
				float scale = Mathf.Cos(mEffectAngle * Mathf.Deg2Rad)*fade;
				float scale2 = -Mathf.Cos(mEffectAngle * Mathf.Deg2Rad)*fade;
				mLabel.gameObject.transform.localScale = new Vector3(mBaseScale+scale, mBaseScale+scale2, 1.0f);
				
			}
			break;
			
		case STATE.DISABLE_ON:
			mEffectAngle += Time.deltaTime * 360.0f * 2;
			if (mEffectAngle >= 90.0f)
			{
				mEffectAngle = 90.0f;
				mEffect = STATE.NONE;
			}
			{
				// Both axes shrink by up to 0.1, so a disabled press looks like a dent rather than
				// a stretch.
				float scale = Mathf.Sin(mEffectAngle * Mathf.Deg2Rad)*0.1f;
				float scale2 = Mathf.Sin(mEffectAngle * Mathf.Deg2Rad)*0.1f;
				mLabel.gameObject.transform.localScale = new Vector3(mBaseScale-scale, mBaseScale-scale2, 1.0f);
			}
			break;
			
		case STATE.DISABLE_OFF:
			mEffectAngle += Time.deltaTime * 360.0f * 2;
			if (mEffectAngle	>= 90.0f)
			{
				mEffectAngle = 90.0f;
				mEffect = STATE.NONE;
			}
			{
				
				// Reverses DISABLE_ON: the label starts 0.1 below base and returns to base by 90
				// degrees.
				float scale = (1 - Mathf.Sin(mEffectAngle * Mathf.Deg2Rad))*0.1f;
				float scale2 = (1.0f - Mathf.Sin(mEffectAngle * Mathf.Deg2Rad))*0.1f;
				mLabel.gameObject.transform.localScale = new Vector3(mBaseScale - scale, mBaseScale - scale2, 1.0f);
			}
			break;
			
		case STATE.OPEN:
			// A positive delay holds the label unchanged until it runs out; then it is shown and
			// the bounce starts in that frame.
			if(mDelaySec > 0.0f) {
				mDelaySec -= Time.deltaTime;
				if(mDelaySec <= 0.0f) {
					SetVisible(true);
				}
				else {
					break;
				}
			}
			mEffectAngle += Time.deltaTime * 360.0f * 5;
			if (mEffectAngle >= 90.0f*3*2)
			{
				mEffectAngle = 90.0f*3*2;
				mEffect = STATE.NONE;
			}
			{
				float fade = 0.2f - (1.0f/2700.0f)*mEffectAngle;
				// Peaks near 90 degrees, where the damping is about 0.167, so the label briefly
				// reaches about 1.17 of base before settling.
				float scale = Mathf.Sin(mEffectAngle * Mathf.Deg2Rad) * fade;
				float scale2 = Mathf.Sin(mEffectAngle * Mathf.Deg2Rad) * fade;
				mLabel.transform.localScale = new Vector3(mBaseScale+scale, mBaseScale + scale2, 1.0f);
			}
			break;
			
		case STATE.CLOSE:
			if(mDelaySec > 0.0f) {
				mDelaySec -= Time.deltaTime;
				break;
			}
			// Counts back down from the 540 set by Close; when the angle reaches 0 the label is
			// hidden and left at base scale.
			mEffectAngle -= Time.deltaTime * 360.0f * 5;
			if (mEffectAngle <= 0.0f) {
				mEffectAngle = 0.0f;
				SetVisible(false);
				mEffect = STATE.NONE;
			}
			{
				float fade = 0.2f - (1.0f/2700.0f)*mEffectAngle;
				float scale = Mathf.Sin(mEffectAngle * Mathf.Deg2Rad) * fade;
				float scale2 = Mathf.Sin(mEffectAngle * Mathf.Deg2Rad) * fade;
				mLabel.transform.localScale = new Vector3(mBaseScale + scale, mBaseScale + scale2, 1.0f);
			}
			break;
		}
	}
	
	//---------------------------------------
	//!
	//!	初期化
	//!	@param
	//!	@retval	void
	//---------------------------------------
	public void Init()
	{
	}
	
	//---------------------------------------
	//!
	//!	シェイク
	//!	@param
	//!	@retval	void
	//---------------------------------------
	public void Shake()
	{
		// Plays the release wobble without a press.
		mEffect = STATE.OFF;
		mEffectAngle = 0.0f;
	}	
	
	//---------------------------------------
	//!
	//!	ボタンが押された
	//!	@param
	//!	@retval	void
	//---------------------------------------
	public void OnButtonPress()
	{
		// Touches during Open or Close are dropped, so they cannot replace those effects before
		// the label is shown or hidden.
		if(IsOpenClose())
		{
			return;
		}
		if(mEnable) {
			mEffect = STATE.ON;
		}
		else {
			mEffect = STATE.DISABLE_ON;
		}
		
		mEffectAngle = 0.0f;
	}
	//---------------------------------------
	//!
	//!	ボタンが押されなくなった
	//!	@param
	//!	@retval	void
	//---------------------------------------
	public void OnButtonRelease()
	{
		if(IsOpenClose())
		{
			return;
		}
		if(mEnable) {
			mEffect = STATE.OFF;
		}
		else {
			mEffect = STATE.DISABLE_OFF;
		}
		
		mEffectAngle = 0.0f;
	}
	
	//---------------------------------------
	//!
	//!	ボタンが有効か無効か
	//!	@param
	//!	@retval
	//---------------------------------------
	public void SetButtonEnable(bool enable)
	{
		mEnable = enable;
		if(enable) {
			// The disabled color is half grey; SetEnable below changes only the flag.
			Util.SetLabelButtonColor(mLabel, new Color(1.0f, 1.0f, 1.0f, 255.0f/255.0f));
		}
		else {
			Util.SetLabelButtonColor(mLabel, new Color(0.5f, 0.5f, 0.5f, 255.0f/255.0f));
		}
	}
	//---------------------------------------
	//!
	//!	ボタンが有効か
	//!	@param
	//!	@retval
	//---------------------------------------
	public bool IsEnable()
	{
		return mEnable;
	}
	//---------------------------------------
	//!
	//!	ボタンを有効または無効にする
	//!	@param
	//!	@retval
	//---------------------------------------
	public void SetEnable(bool enable)
	{
		mEnable = enable;
	}
	//---------------------------------------
	//!
	//!	オープンする
	//!	@param
	//!	@retval	void
	//---------------------------------------
	public void Open(float delaySec)
	{
		mEffect = STATE.OPEN;
		mEffectAngle = 0.0f;
		mDelaySec = delaySec;
	}
	//---------------------------------------
	//!
	//!	クローズする
	//!	@param
	//!	@retval	void
	//---------------------------------------
	public void Close(float delaySec)
	{
		mEffect = STATE.CLOSE;
		mEffectAngle = 90.0f*3.0f*2.0f;
		mDelaySec = delaySec;
	}
	//---------------------------------------
	//!
	//!	オープンかクローズ中か
	//!	@param
	//!	@retval	bool
	//---------------------------------------
	public bool IsOpenClose()
	{
		if(mEffect == STATE.OPEN || mEffect == STATE.CLOSE) {
			return true;
		}
		return false;
	}

	//---------------------------------------
	//!
	//!	何もしない状態か
	//!	@param
	//!	@retval	bool
	//---------------------------------------
	public bool IsNone()
	{
		// Lets callers wait until no effect is running.
		if(mEffect == STATE.NONE) {
			return true;
		}
		return false;
	}
	//---------------------------------------
	//!
	//!	表示するかどうか
	//!	@param
	//!	@retval	void
	//---------------------------------------
	public void SetVisible(bool visible)
	{
		// Turns the label component itself on or off.
		mLabel.enabled = visible;
	}
	//---------------------------------------
	//!
	//!	基準サイズを設定する
	//!	@param	float
	//!	@retval	void
	//---------------------------------------
	public void SetBaseScale(float scale)
	{
		// Not applied until the next effect writes the scale; this class has no Reset to apply it
		// immediately.
		mBaseScale = scale;
	}
}
