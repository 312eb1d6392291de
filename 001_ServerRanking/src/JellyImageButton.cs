/*
 * Drives a squash-and-stretch "jelly" scale animation on a UIImageButton's object, using a
 * per-frame state machine in Update keyed on mEffect. Press and release messages registered in
 * Awake start the ON/OFF effects, or DISABLE_ON/DISABLE_OFF when the button is disabled. Open and
 * Close play a delayed bounce that also shows or hides the button's target. Every effect writes
 * localScale as offsets from mBaseScale, multiplied by mEffectScale, and sets mEffect back to NONE
 * when its angle reaches its end value. Press and release are ignored while Open or Close is
 * running.
 */
using UnityEngine;

//=============================================================
/**
*
* @brief
* ゼリー効果がかかるイメージボタンクラス
*/
public class JellyImageButton : MonoBehaviour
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
	public UIImageButton mButton = null;
	/// <summary>
	/// Current effect; Update animates only while this is not NONE, and IsNone lets other
	/// components wait for it.
	/// </summary>
	STATE				mEffect = STATE.NONE;
	/// <summary>
	/// Phase in degrees that each effect advances per frame; its end value (90 or 540) decides when
	/// the effect stops.
	/// </summary>
	float				mEffectAngle = 0;
	float				mDelaySec = 0;
	/// <summary>
	/// Rest scale on both axes; set to 1 in Awake and changeable through SetBaseScale.
	/// </summary>
	float				mBaseScale = 0;
	bool				mEnable = true;
	/// <summary>
	/// Multiplier on every effect's amplitude; at 0.5 the press stretch peaks at 1.1 by 0.9 instead
	/// of 1.2 by 0.8.
	/// </summary>
	float				mEffectScale = 1.0f;
	
	
	//---------------------------------------
	//!
	//!	初期化
	//!	@param
	//!	@retval	void
	//---------------------------------------
	void Awake()
	{
		// ボタンのデータ取得
		mButton = GetComponent<UIImageButton>();
		// The handler names are passed as strings, so they must stay in step with OnButtonPress
		// and OnButtonRelease below.
		Util.AddImageButtonMessage(mButton, this.gameObject, "OnButtonPress", UIButtonMessage.Trigger.OnPress);
		Util.AddImageButtonMessage(mButton, this.gameObject, "OnButtonRelease", UIButtonMessage.Trigger.OnRelease);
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
				// Advances 360 degrees per second and reaches the 90-degree cap in 0.25 s; at the
				// cap a base-1 scale is 1.2 wide by 0.8 tall.
				mEffectAngle += Time.deltaTime * 360.0f;
				if (mEffectAngle >= 90.0f)
				{
					mEffectAngle = 90.0f;
					mEffect = STATE.NONE;
				}

				float scale = Mathf.Sin(mEffectAngle * Mathf.Deg2Rad)*0.2f*mEffectScale;
				float scale2 = -Mathf.Sin(mEffectAngle * Mathf.Deg2Rad)*0.2f*mEffectScale;
				mButton.gameObject.transform.localScale = new Vector3(mBaseScale+scale,mBaseScale+scale2, 1.0f);
			}
			break;

		case STATE.OFF:
			{
				// At 900 degrees per second, 540 degrees takes 0.6 s, which is one and a half
				// cosine cycles.
				mEffectAngle += Time.deltaTime * 360.0f * 2.5f;
				if (mEffectAngle >= 90.0f*3.0f*2.0f)
				{
					mEffectAngle = 90.0f*3.0f*2.0f;
					mEffect = STATE.NONE;
				}
				// Damping falls linearly from 0.2 at angle 0 to 0 at 540. The wobble therefore
				// starts at the 1.2 by 0.8 pose left by ON and settles exactly on the base scale.
				float fade = 0.2f - (1.0f / 2700.0f)*mEffectAngle;
				float scale = Mathf.Cos(mEffectAngle * Mathf.Deg2Rad)*fade*mEffectScale;
				float scale2 = -Mathf.Cos(mEffectAngle * Mathf.Deg2Rad)*fade*mEffectScale;
				mButton.gameObject.transform.localScale = new Vector3(mBaseScale+scale, mBaseScale+scale2, 1.0f);

			}
			break;

		case STATE.DISABLE_ON:
			// A disabled press shrinks both axes evenly at 720 degrees per second instead of
			// stretching, reaching 0.9 of base after 0.125 s.
			mEffectAngle += Time.deltaTime * 360.0f * 2;
			if (mEffectAngle >= 90.0f)
			{
				mEffectAngle = 90.0f;
				mEffect = STATE.NONE;
			}
			{

				float scale = Mathf.Sin(mEffectAngle * Mathf.Deg2Rad)*0.1f*mEffectScale;
				float scale2 = Mathf.Sin(mEffectAngle * Mathf.Deg2Rad)*0.1f*mEffectScale;
				mButton.gameObject.transform.localScale = new Vector3(mBaseScale-scale, mBaseScale-scale2, 1.0f);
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

				// Starts 0.1 below base, matching where DISABLE_ON ends, and grows back to base as
				// the sine reaches 1.
				float scale = (1 - Mathf.Sin(mEffectAngle * Mathf.Deg2Rad))*0.1f*mEffectScale;
				float scale2 = (1.0f - Mathf.Sin(mEffectAngle * Mathf.Deg2Rad))*0.1f*mEffectScale;
				mButton.gameObject.transform.localScale = new Vector3(mBaseScale - scale, mBaseScale - scale2, 1.0f);
			}
			break;

		case STATE.OPEN:
			// The delay counts down first; on the frame it runs out, the target is shown and the
			// bounce starts in that same frame. With a delay of zero or less this block is
			// skipped, so visibility is not changed here.
			if(mDelaySec > 0.0f) {
				mDelaySec -= Time.deltaTime;
				if(mDelaySec <= 0.0f) {
					SetVisible(true);
				}
				else {
					break;
				}
			}
			// At 1800 degrees per second, 540 degrees takes 0.3 s. Both axes swell together by
			// sine times the damping and end at base because sin 540 is 0.
			mEffectAngle += Time.deltaTime * 360.0f * 5;
			if (mEffectAngle >= 90.0f*3*2)
			{
				mEffectAngle = 90.0f*3*2;
				mEffect = STATE.NONE;
			}
			{
				float fade = 0.2f - (1.0f/2700.0f)*mEffectAngle;
				float scale = Mathf.Sin(mEffectAngle * Mathf.Deg2Rad) * fade * mEffectScale;
				float scale2 = Mathf.Sin(mEffectAngle * Mathf.Deg2Rad) * fade* mEffectScale;
				mButton.transform.localScale = new Vector3(mBaseScale+scale, mBaseScale + scale2, 1.0f);
			}
			break;
		
		case STATE.CLOSE:
			// Unlike OPEN, the frame in which the delay runs out also breaks, so the shrink starts
			// one frame later.
			if(mDelaySec > 0.0f) {
				mDelaySec -= Time.deltaTime;
				break;
			}
			// Runs OPEN's curve backwards from the 540 set by Close down to 0, where the target is
			// hidden and the scale is back at base.
			mEffectAngle -= Time.deltaTime * 360.0f * 5;
			if (mEffectAngle <= 0.0f) {
				mEffectAngle = 0.0f;
				SetVisible(false);
				mEffect = STATE.NONE;
			}
			{
				float fade = 0.2f - (1.0f/2700.0f)*mEffectAngle;
				float scale = Mathf.Sin(mEffectAngle * Mathf.Deg2Rad) * fade * mEffectScale;
				float scale2 = Mathf.Sin(mEffectAngle * Mathf.Deg2Rad) * fade * mEffectScale;
				mButton.transform.localScale = new Vector3(mBaseScale + scale, mBaseScale + scale2, 1.0f);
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
	//!	リセット
	//!	@param
	//!	@retval	void
	//---------------------------------------
	public void Reset()
	{
		// 初期化
		mEffect = STATE.NONE;
		mEffectAngle = 0.0f;
		// Snaps back to the rest scale; mDelaySec is left as it is.
		mButton.gameObject.transform.localScale = new Vector3(mBaseScale, mBaseScale, 1.0f);
}
	
	//---------------------------------------
	//!
	//!	シェイク
	//!	@param
	//!	@retval	void
	//---------------------------------------
	public void Shake()
	{
		// Replays the release wobble from angle 0 without a press, jumping to about the 1.2 by 0.8
		// pose on the next frame.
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
		// Ignored during Open or Close, so a touch cannot replace those effects before their show
		// or hide step runs.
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
		// When disabled, also tints the image grey at half brightness; SetEnable changes only the
		// flag, not the color.
		mEnable = enable;
		if(enable) {
			Util.SetImageButtonColor(mButton, new Color(1.0f, 1.0f, 1.0f, 1.0f));
		}
		else {
			Util.SetImageButtonColor(mButton, new Color(0.5f, 0.5f, 0.5f, 255.0f/255.0f));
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
		// Toggles the enabled flag of the button's target; OPEN shows it and CLOSE hides it.
		mButton.target.enabled = visible;
	}
	//---------------------------------------
	//!
	//!	基準サイズを設定する
	//!	@param	float
	//!	@retval	void
	//---------------------------------------
	public void SetBaseScale(float scale)
	{
		// Takes effect on the next scale written by an effect or by Reset; the current scale is
		// not updated here.
		mBaseScale = scale;
	}
	//---------------------------------------
	//!
	//!	エフェクトのスケールを変更
	//!	@param	float
	//!	@retval	void
	//---------------------------------------
	public void SetEffectScale(float scale)
	{
		mEffectScale = scale;
	}
}
