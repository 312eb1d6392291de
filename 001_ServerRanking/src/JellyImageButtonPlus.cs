/*
 * Adds an idle attention animation to a button that also carries a JellyImageButton. After each
 * rest interval it wobbles, scales or fades the button for a short time, then puts it back. A
 * StatusManager cycles through READY, STAY and MOVE; mTimer is reset at each change and compared
 * against mIntervalTime or mMoveTime. The rest pose is captured in Start and restored whenever the
 * jelly effect is busy or the game is in event mode, so the two never drive the transform at the
 * same time. An optional callback can hold the motion.
 */
using UnityEngine;

//=============================================================
/**
*
* @brief
* ゼリーイメージボタンのプラスの機能のクラス
*/
[RequireComponent(typeof(JellyImageButton))]
public class JellyImageButtonPlus : MonoBehaviour {
	//定数／列挙
	public enum STATE {
		READY	= 0,
		STAY	,
		MOVE	,
	}
	public enum TYPE {
		TRANSPARENCY	= 0,	// 透明度
		VIBRATION		,	// 振動
		SCALE	,	
	}	
	
	// 動かしていいかチェック
	public delegate bool IsMove();
	
	//変数
	// ステート管理
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.READY);
	// 種類
	public TYPE mType = TYPE.SCALE;
	TYPE mOldType = TYPE.SCALE;
	/// <summary>
	/// Seconds spent in STAY before each motion; with the defaults the button rests 3 s, then moves
	/// for 0.5 s.
	/// </summary>
	public float mIntervalTime = 3.0f;
	public float mMoveTime = 0.5f;
	/// <summary>
	/// Number of full sine cycles per motion for every type, not only vibration; 2 cycles over 0.5
	/// s gives 4 per second.
	/// </summary>
	public int mVibrationNum = 2;
	public float mVibrationWidth = 4.0f;
	public float mVibrationDegree = 0.5f;
	public float mScaleRange = 0.04f;
	public float mAlphaRange = 0.2f;
	//---------------------------------------
	// 変数
	//---------------------------------------
	// 座標
	private Vector3 mLocalPos = Vector3.zero;
	// 回転
	private Quaternion mLocalRot = Quaternion.Euler(Vector3.zero);
	// スケール
	private Vector3 mLocalScl = Vector3.one;
	// 色
	private Color mLocalClr = Color.white;
	
	// ジェリーボタン情報
	private JellyImageButton	mJIButton = null;
	private UISprite			mSprite = null;
	private GameMain			mGame = SingletonMonoBehaviour<GameMain>.Instance;
	// 時間タイマー
	float mTimer = 0.0f;
	// 動くかチェック
	IsMove mMoveCheck = null;
	
	//---------------------------------------
	//!
	//!	初期化
	//!	@param
	//!	@retval	void
	//---------------------------------------
	void Start () {
		// コンポーネント取得
		mJIButton = gameObject.GetComponent<JellyImageButton>();
		
		// Rest pose of the button object, restored by ResetState whenever a motion ends or is
		// interrupted.
		mLocalPos = mJIButton.mButton.gameObject.transform.localPosition;
		mLocalRot = mJIButton.mButton.gameObject.transform.localRotation;
		mLocalScl = mJIButton.mButton.gameObject.transform.localScale;
		mSprite = mJIButton.mButton.GetComponentInChildren<UISprite>();
		if(mSprite != null) {
			mLocalClr = mSprite.color;
		}
		
		// ステート初期化
		mState.Reset(STATE.STAY, true);
	}
	
	//---------------------------------------
	//!
	//!	更新
	//!	@param
	//!	@retval
	//---------------------------------------
	void Update () {
		// ボタンが消してある場合は自オブジェクト消去
		if(mJIButton.mButton == null) {
			// Destroys this object once the jelly button no longer has a button.
			GameObject.Destroy(gameObject);
			return;
		}
		
		// ジェリーボタン状態を読む
		if(!mJIButton.IsNone() || mGame.mEventMode) {
			// A running jelly effect or event mode takes priority. The pose is restored once, and
			// the cycle waits in READY until mEffect is NONE and event mode is off.
			ResetState(STATE.READY);
			return;
		}
		
		// 種類が変わったら
		if(mType != mOldType) {
			mOldType = mType;
			// Changing mType at run time restarts the rest interval, so the new motion begins from
			// the rest pose.
			ResetState(STATE.STAY);
		}
		
		// 時間を積む
		AddTime();
		// 動かす
		UpdateMove();
		// ステート更新
		mState.Update();
	}
	
	//---------------------------------------
	//!
	//!	初期化
	//!	@param
	//!	@retval	void
	//---------------------------------------
	public void Init(TYPE type,float interval, float move)
	{
		mType = type;
		mIntervalTime = interval;
		mMoveTime = move;
	}
	
	//---------------------------------------
	//!
	//!	時間を積む
	//!	@param
	//!	@retval	void
	//---------------------------------------
	private void AddTime()
	{
		mTimer += Time.deltaTime;
	}
	
	//---------------------------------------
	//!
	//!	状態をリセット
	//!	@param
	//!	@retval	void
	//---------------------------------------
	private void ResetState(STATE state)
	{
		// Repeated calls with the same state do nothing, so sitting in READY every frame neither
		// keeps restoring the pose nor clears the timer.
		if(mState.GetStatus() == state) {
			return;
		}
		
		// READY has already restored the pose, so the pose is written back only when leaving STAY
		// or MOVE.
		if(mState.GetStatus() != STATE.READY) {
			mJIButton.mButton.gameObject.transform.localPosition = mLocalPos;
			mJIButton.mButton.gameObject.transform.localRotation = mLocalRot;
			mJIButton.mButton.gameObject.transform.localScale = mLocalScl;
			if(mSprite != null) {
				mSprite.color = mLocalClr;
			}
		}
		mState.Reset(state, true);
		
		mTimer = 0.0f;
	}
	//---------------------------------------
	//!
	//!	動かす
	//!	@param
	//!	@retval	void
	//---------------------------------------
	private void UpdateMove()
	{
		// 動かしていいかチェック
		if(mMoveCheck != null) {
			// While the callback returns false nothing moves, but mTimer keeps growing. Once
			// motion is allowed again, a long-waiting STAY switches to MOVE at once.
			if(!mMoveCheck()) {
				return;
			}
		}

		switch(mState.GetStatus()) {
		// 準備
		case STATE.READY:		ResetState(STATE.STAY);		break;
		
		// 動いていない
		case STATE.STAY:
			if(mTimer > mIntervalTime) {
				ResetState(STATE.MOVE);
			}
			break;
		
		// 動かしている
		case STATE.MOVE:
			if(mTimer > mMoveTime) {
				ResetState(STATE.STAY);
				break;
			}
			switch(mType) {
			case TYPE.TRANSPARENCY:		UpdateTransparency();		break;
			case TYPE.VIBRATION:		UpdateVibration();			break;
			case TYPE.SCALE:			UpdateScale();				break;
			}
			break;
		}
	}

	private void UpdateVibration()
	{
		// The motion fraction times the cycle count, in degrees: at t = 0.125 s with the defaults
		// the angle is 180. Position and z rotation use opposite signs of the same sine, up to 4
		// units and 0.5 degrees.
		float angle = mTimer / mMoveTime * mVibrationNum * 360.0f;
		float x = Mathf.Sin(angle * Mathf.Deg2Rad);
		Vector3 pos = mLocalPos;
		pos.x += x * mVibrationWidth;
		mJIButton.mButton.gameObject.transform.localPosition = pos;
		
		float rot = -Mathf.Sin(angle * Mathf.Deg2Rad);
		Vector3 euler = mLocalRot.eulerAngles;
		euler.z += rot * mVibrationDegree;
		mJIButton.mButton.gameObject.transform.localRotation = Quaternion.Euler(euler);
	}
	
	private void UpdateTransparency()
	{
		float angle = mTimer / mMoveTime * mVibrationNum * 360.0f;
		if(mSprite != null) {
			Color clr = mLocalClr;
			// Alpha only ever dips, because cos minus 1 spans 0 to -2. With mAlphaRange 0.2 it
			// falls by up to 0.4 at 180 degrees and returns to the rest alpha after each full
			// cycle.
			clr.a += (Mathf.Cos(angle * Mathf.Deg2Rad) - 1.0f)*mAlphaRange;
			mSprite.color = clr;
		}
	}
	//---------------------------------------
	//!
	//!	拡縮させる
	//!	@param
	//!	@retval	void
	//---------------------------------------
	private void UpdateScale()
	{
		float angle = mTimer / mMoveTime * mVibrationNum * 360.0f;
		// Scales uniformly between 0.96 and 1.04 of the rest scale with the default range.
		Vector3 scl = mLocalScl * (1.0f + Mathf.Sin(angle * Mathf.Deg2Rad)*mScaleRange);
		mJIButton.mButton.gameObject.transform.localScale = scl;
	}
	
	//---------------------------------------
	//!
	//!	動かしていいかチェックコールバックを設定する
	//!	@param
	//!	@retval	void
	//---------------------------------------
	public void SetMoveCheck(IsMove callback)
	{
		// Null means the motion is never held.
		mMoveCheck = callback;
	}
}
