/*
 * Shows one digit on an NGUI-style UISprite by swapping its sprite name, and animates the sprite's
 * scale when the digit changes. Update runs a small state machine: ON and OFF are
 * squash-and-stretch wobbles around mBaseScale, SCALE_UP grows toward mMaxScale and hands off to
 * SCALE_DOWN, which shrinks back and hands off to OFF. The ChangeNum overloads start these
 * animations, and SetEnable(false) stops them and restores the base scale.
 */
using UnityEngine;

public class JellyNum : MonoBehaviour {
	// ////////////////////////////////////////////////////////////

	private static readonly string[] NumNameTbl = {
		"35", "26", "27", "28", "29", "30", "31", "32", "33", "34"
	};
	
	public enum STEP {
		NONE,
		ON,
		OFF,
		SCALE_UP,
		SCALE_DOWN
	};
	
	private UISprite msprite ;
	private STEP    mStep ;
	private float   mEffectAngle ;
	private int     mNum ;
	private float   mBaseScale ;	// 基本スケール値( 1.0f がデフォルト  ) 
	/// <summary>
	/// Peak scale for SCALE_UP and SCALE_DOWN, set by the four-argument ChangeNum.
	/// </summary>
	private float mMaxScale = 1.0f;

	public UISprite mSprite {
		get {
			if(msprite == null) {
				msprite = gameObject.GetComponent<UISprite>();
			}
			return msprite ;
		}
		set {
			msprite = value ;
		}
	}

	// ////////////////////////////////////////////////////////////
	
	void Awake() {
		mSprite = GetComponent<UISprite>();
		mBaseScale = 1.0f;
	}
	// Use this for initialization
	void Start () {
		mStep = STEP.NONE ;
		mEffectAngle = 0;
	}
	
	// Update is called once per frame
	void Update () {
		float effect ;
		float effect2 ;
		float effect3 ;
		float angle = 0;

		switch(mStep) {
		case STEP.NONE:
			// なにもしない
			break;
			
		case STEP.ON:
			// At 360 degrees per second this takes 0.25 s and ends with x at base+0.4 and y at
			// base-0.4, which stays because NONE does not reset the scale.
			mEffectAngle += Time.deltaTime * 360.0f ;
			if(mEffectAngle >= 90) {
				mEffectAngle = 90 ;
				mStep = STEP.NONE ;
			}
			effect  = Mathf.Sin(mEffectAngle*Mathf.Deg2Rad) ;
			effect2 = -Mathf.Sin(mEffectAngle*Mathf.Deg2Rad) ;
			Util.SetSpriteScale(mSprite,new Vector3(mBaseScale + effect*0.4f,mBaseScale + effect2*0.4f,1.0f)) ;	
			break ;
			
		case STEP.OFF:
			mEffectAngle += Time.deltaTime * 900.0f ;
			if(mEffectAngle >= 540) {
				mEffectAngle = 540 ;
				mStep = STEP.NONE ;
			}
			// The wobble amplitude falls linearly from 0.4 to 0 at 540 degrees (3.6*540/4860 =
			// 0.4), so after 0.6 s the sprite settles at the base scale.
			effect3 = 0.400f - 3.6f/4860.0f*mEffectAngle ;
			effect  = Mathf.Cos(mEffectAngle*Mathf.Deg2Rad) ;
			effect2 = -Mathf.Cos(mEffectAngle*Mathf.Deg2Rad) ;
			Util.SetSpriteScale(mSprite,new Vector3(mBaseScale + effect*effect3,mBaseScale + effect2*effect3,1.0f)) ;	
			break ;
		case STEP.SCALE_UP:
			mEffectAngle += Time.deltaTime * 180.0f ;
			// Takes 0.5 s, and the angle is clamped to 90 on the last frame so the sprite reaches
			// exactly mMaxScale.
			angle = mEffectAngle;
			if(mEffectAngle >= 90) {
				//効果が終わったら小さくなる
				mEffectAngle = 0 ;
				angle = 90;
				mStep = STEP.SCALE_DOWN ;
			}
			effect  = mMaxScale - mBaseScale;
			effect2 = mMaxScale - mBaseScale;
			effect  = Mathf.Sin(angle*Mathf.Deg2Rad) ;
			effect2 = Mathf.Sin(angle*Mathf.Deg2Rad) ;
			effect  = mBaseScale + effect*(mMaxScale - mBaseScale);
			effect2  = mBaseScale + effect2*(mMaxScale - mBaseScale);
			Util.SetSpriteScale(mSprite,new Vector3(effect,effect2,1.0f)) ;	
			break ;
		case STEP.SCALE_DOWN:
			mEffectAngle += Time.deltaTime  *180.0f;
			angle = mEffectAngle;
			if(mEffectAngle >= 90) {
				mEffectAngle = 0 ;
				angle = 90;
				mStep = STEP.OFF ;
			}
			effect  = mMaxScale - mBaseScale;
			effect2 = mMaxScale - mBaseScale;
			// Cosine runs from 1 to 0, taking the scale back from max to base, for example base 1
			// and max 1.5 give about 1.35 at 45 degrees.
			effect  = Mathf.Cos(angle*Mathf.Deg2Rad) ;
			effect2 = Mathf.Cos (angle*Mathf.Deg2Rad) ;
			effect  = mBaseScale + effect*(mMaxScale - mBaseScale);
			effect2  = mBaseScale + effect2*(mMaxScale - mBaseScale);
			Util.SetSpriteScale(mSprite,new Vector3(effect,effect2,1.0f)) ;	
			break;

		}

	}


	/// <summary>
	/// Swaps the sprite without animation and ignores the replacement table.
	/// </summary>
	public void SetNum(int num)
	{
		mSprite.spriteName = NumNameTbl[num] ;
		mNum = num ;	
	}
	
	
	public void ChangeNum(int num)
	{
		if(mNum != num) {
			mSprite.spriteName = NumNameTbl[num] ;
			mNum = num ;		
			mStep = STEP.OFF;
			mEffectAngle = 0;
		}
	}
	


	/**
	 * スケール値を 変更
	 */
	public void SetBaseScale(float scale) {
		mBaseScale = scale ;
		Util.SetSpriteScale(mSprite,new Vector3(mBaseScale,mBaseScale,1.0f)) ;	
	}
	private string[] mNumNameTblReplace = null;
	/// <summary>
	/// Used only by the four-argument ChangeNum, and only when it has at least 10 entries.
	/// </summary>
	public void SetNumNameTable(string[] a_table){
		mNumNameTblReplace = a_table;
	}
	//継承先で調整していたので引数追加した
	public void ChangeNum(int num, float a_max, bool a_isSkipUp, bool a_isShake)
	{
		if (num < 0)
		{
			// Storing -1 makes the next non-negative digit count as a change.
			mNum = -1;
			return;
		}
		if(mNum != num) {
			if(mNumNameTblReplace == null ||  mNumNameTblReplace.Length < 10){
				mSprite.spriteName = NumNameTbl[num] ;
			}else{
				mSprite.spriteName = mNumNameTblReplace[num];
			}
			mNum = num ;		
		}

		// The animation restarts even when the digit is unchanged.
		if (a_isSkipUp)
		{
			mStep = STEP.SCALE_DOWN;
		}
		else
		{
			mStep = STEP.SCALE_UP;
		}
		mEffectAngle = 0;
		mMaxScale = a_max;
	}

	public bool IsInNoneState()
	{
		return (mStep == STEP.NONE);
	}

	public void SetEnable(bool a_flg)
	{
		if (a_flg == false)
		{
			// Disabling stops Update, so the scale must be reset here or it would stay at its last
			// animated value.
			mStep = STEP.NONE;
			//数字になるとき、描画がスケール値最大のままだったので追加
			Util.SetSpriteScale(mSprite, new Vector3(mBaseScale, mBaseScale, 1.0f));
			mEffectAngle = 0;
		}
		enabled = a_flg;
	}


}
