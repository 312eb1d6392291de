/*
 * Animates a GameObject's scale with a fading sine wobble on open and plays it backwards on close,
 * one step per frame in Update. Callers set the target and an optional delay, then call Open or
 * Close. Those set the angle and state, and Update moves the angle at 1800 degrees per second
 * until it reaches 540 or 0, then raises the flag that IsMoveFinished reports.
 */
using UnityEngine;

public class JellyDialog : MonoBehaviour
{
    //
    // 署名
    //
    private enum STATE {
        INIT,		// 初期化
        OPEN,       // 開く
        CLOSE,      // 閉じる
        WAIT		// 待ち
    };
    //
    // フィールド
    //
    private STATE mState;
    private GameObject mTarget; // ターゲットとなるGameObject
    private float mDelay;

    private float mAngle;
    private bool mMoveFinished;
    private bool mOpenImmediate;

    void Awake() {
        mTarget = this.gameObject;
        mDelay = 0f;
        Reset();
    }

    void Update() {
        // The delay is checked before any state, so a state set during the delay starts only once
        // the delay runs out.
        if (mDelay > 0f) {
            mDelay -= Time.deltaTime;
            return;
        }
        switch (mState) {
            case STATE.INIT:
                mAngle = 0f;
                mTarget.transform.localScale = Vector3.one;
                mMoveFinished = false;
                mState = STATE.WAIT;
                break;
            case STATE.OPEN:
                if (mOpenImmediate) {
                    // Starting at 540 means the next step overshoots and is clamped, so the dialog
                    // lands at full size on the first frame.
                    mAngle = 540f;
                }
                // 30 * 60 = 1800 degrees per second, so a full 0 to 540 sweep takes 0.3 seconds.
                mAngle += Time.deltaTime * 30f * 60f;
                if (mAngle >= 540f) {
                    mAngle = 540f;
                    mState = STATE.WAIT;
                    mMoveFinished = true;
                }
                // The amplitude falls from 0.2 at 0 degrees to about 0 at 540. For example, at 90
                // degrees a is about 0.167 and sin is 1, giving a scale of about 1.167.
                float a = 0.2f - 0.37037037E-03f * mAngle;
                float b = Mathf.Sin(mAngle * Mathf.Deg2Rad); // this = Mathf.Sin(radian)
				float c = Mathf.Sin(mAngle * Mathf.Deg2Rad);
				mTarget.transform.localScale = new Vector3(1.0f + b * a, 1.0f + c * a, 1f);
                break;
            case STATE.CLOSE:
				mAngle -= Time.deltaTime * 30f * 60f;
				if (mAngle <= 0f) {
					mAngle = 0f;
					mState = STATE.WAIT;
					mMoveFinished = true;
				}
				a = 0.2f - 0.37037037E-03f * mAngle;
				b = Mathf.Sin(mAngle * Mathf.Deg2Rad);	// this = Mathf.Sin(radian)
				c = Mathf.Sin(mAngle * Mathf.Deg2Rad);
				mTarget.transform.localScale = new Vector3(1.0f + b * a, 1.0f + c * a, 1f);
                break;
            case STATE.WAIT:
                break;
        }
    }
	
	//
	// 関数
	//
	public void Reset() {
		mState = STATE.INIT;
	}
	
	/// <summary>
	/// Stops the animation and keeps whatever scale was last written.
	/// </summary>
	public void WaitAnim() {
		mState = STATE.WAIT;
	}
	
	public void Open(bool immediate = false) {
        mOpenImmediate = immediate;

        mAngle = 0f;
		mMoveFinished = false;
        mState = STATE.OPEN;
	}
    public void Close() {
        // At 540 degrees sin is 0, so closing starts from scale 1 and replays the wobble down to
        // 0.
        mAngle = 3f * 180f;
        mMoveFinished = false;
        mState = STATE.CLOSE;
    }

	public bool IsMoveFinished() {
		return mMoveFinished;
	}
	
	public void SetMoveFinished(bool flag) {
        mMoveFinished = flag;
	}

	public void SetTarget(GameObject target) {
        mTarget = target;
	}

    public void SetDelay(float delayTime) {
        mDelay = delayTime;
    }
}
