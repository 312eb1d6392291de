/*
 * Moves a star sprite in three timed phases driven by mState: out from the base position to a
 * point 150 units away at mTargetAngle, a short random pause, then a sideways-bowed flight to the
 * target position. Init must run before Start, because Start reads mBasePos, mTargetPos and
 * mTargetAngle to pick the pause point and the side of the bow. mDistanceCount is an angle in
 * degrees that is advanced each frame and fed to Mathf.Sin for easing. When the flight ends, the
 * sprite is hidden, the finished callback fires and the object destroys itself.
 */
using System;
using UnityEngine;

public class Event3MapCollectStar : MonoBehaviour
{
	private UISprite mSprite;
	private Vector3 mBasePos;
	private Vector3 mTargetPos;
	private Vector3 mRandomPos;

	private float mTargetAngle;
	private float mDistanceCount;

	public PuzzleManager mPuzzleManager;

	private OnCollectFinished mCollectFinishedCallback;

	private bool mbRight = false;

	private float stayCount;
	private float stayTime;
	
	private void Start()
	{
		Vector3 distance_vect = new Vector3(150f,0,0);	// ベース中心からのrandomランジ

		// Rotates (150,0,0) about Z, so an angle of 90 gives an offset of (0,150,0) above the
		// base.
		Vector3 coef = Quaternion.Euler(0,0,mTargetAngle) * distance_vect;

		mRandomPos = mBasePos + coef;

		// The bow in MOVE goes to the same side as the pause point: right when this point lies
		// right of the target.
		if(mRandomPos.x > mTargetPos.x){
			mbRight = true;
		}
	}
	
	private void Update()
	{
		switch (mState.GetStatus()) {
		case STATE.ENTER:
			Vector3 targetVec = mRandomPos - mBasePos;
			// At 120 degrees per second, 90 degrees takes 0.75 s; sin eases out, so the star slows
			// as it nears the pause point.
			mDistanceCount += Time.deltaTime * 120f;
			float sin = Mathf.Sin(mDistanceCount * Mathf.Deg2Rad);
			float x = targetVec.x * sin;
			float y = targetVec.y * sin;
			if (mDistanceCount >= 90) {
				mDistanceCount = 90.0f;
				// Rebasing to the pause point with a zero offset makes the star land exactly
				// there. Resetting the counter lets MOVE start its sine from 0.
				mBasePos = mRandomPos;

				x = 0;
				y = 0;

				mDistanceCount = 0f;
				stayCount = 0.0f;
				stayTime = UnityEngine.Random.Range(0.2f,0.4f);

				mState.Change(STATE.STAY);
			}
			gameObject.transform.localPosition = new Vector3(mBasePos.x + x, mBasePos.y + y, -2);
			break;

		case STATE.STAY:
			stayCount += Time.deltaTime;

			if (stayCount > stayTime) {	
				stayCount = 0.0f;
				mState.Change(STATE.MOVE);
			}
			break;

		case STATE.MOVE:
			Vector3 targetVec2 = mTargetPos - mBasePos;
			// At 180 degrees per second the flight takes 0.5 s.
			mDistanceCount += Time.deltaTime * 180f;
			float sin2 = Mathf.Sin(mDistanceCount * Mathf.Deg2Rad);
			float x2 = targetVec2.x * sin2;
			float y2 = targetVec2.y * sin2;

			if(mbRight){
				// sin(2d) is 0 at d=0, peaks at 150 units at d=45 and returns to 0 at d=90, so the
				// path bows out and still ends on the target.
				x2 += Mathf.Sin((mDistanceCount * 2f) * Mathf.Deg2Rad) * 150;	// 正弦半波
			}else{
				x2 -= Mathf.Sin((mDistanceCount * 2f) * Mathf.Deg2Rad) * 150;	
			}

			if (mDistanceCount >= 90) {
				mDistanceCount = 90.0f;
				mBasePos = mTargetPos;

				x2 = 0;
				y2 = 0;

				mSprite.enabled = false;

				if (mCollectFinishedCallback != null) {
					mCollectFinishedCallback();
				}
				
				// Returning here skips mState.Update on the destroyed object.
				UnityEngine.Object.Destroy(gameObject);
				return;
			}
			gameObject.transform.localPosition = new Vector3(mBasePos.x + x2, mBasePos.y + y2, -2);
			break;

		default:
			break;
		}

		mState.Update();
	}

	public void Init(Vector3 basePos, Vector3 targetPos,float targetAngle, JALTAROImage atlas)
	{
		mBasePos = basePos;
		mTargetPos = targetPos;
		mTargetAngle = targetAngle;
		mSprite = Util.CreateSprite("CCC", gameObject, atlas);
		Util.SetSpriteInfo(mSprite, "23", 98, Vector3.zero, new Vector3(Def.TILE_SCALE, Def.TILE_SCALE, 1), false, UIWidget.Pivot.Center);
		gameObject.transform.localPosition = new Vector3(mBasePos.x, mBasePos.y, -2);
	}

	public void SetFinishedCallback(OnCollectFinished callBack)
	{
		mCollectFinishedCallback = callBack;
	}


	public enum STATE
	{
		ENTER = 0,
		STAY,
		MOVE,
	}
	
	public delegate void OnCollectFinished();
	
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.ENTER);
}
