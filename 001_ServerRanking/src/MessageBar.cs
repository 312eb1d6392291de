/*
 * Slides a message banner down into view, holds it for up to 3 s, then slides it further down out
 * of view, driven by a four-state machine in Update. Init builds the bar, the label and an
 * optional icon. Callers poll IsFinished and may call SetSkipStop to block tap skipping.
 */
using UnityEngine;

public class MessageBar : MonoBehaviour
{
	public enum STATE : int
	{
		IN = 0,
		WAIT,
		OUT,
		END
	};

	private GameMain mGame;
	private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.IN);
	private float mMoveAngle;
	private float mWaitTime;
	private float mBaseY;
	private int mBaseDepth = 60;
	private bool skipstop;
	private bool tapskip;

	void Start()
	{
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
	}

	void Update()
	{
		switch (mState.GetStatus())
		{
		case STATE.IN:
			if (mState.IsChanged()) {
				mMoveAngle = 0.0f;
			}
			// At 480 degrees per second the quarter turn takes 0.1875 s. t = 1 - sin(angle) falls
			// from 1 to 0, easing y from mBaseY+580 down to mBaseY and slowing as it arrives.
			mMoveAngle += Time.deltaTime * 480.0f;
			if (mMoveAngle >= 90.0f) {
				mMoveAngle = 90.0f;
				mState.Change(STATE.WAIT);
			}
			float t = 1.0f - Mathf.Sin(mMoveAngle * Mathf.Deg2Rad);
			transform.localPosition = new Vector3(0.0f, mBaseY + 580.0f * t, 0.0f);
			break;
		case STATE.WAIT:
			if (mState.IsChanged()) {
				mWaitTime = 3.0f;
			}
			mWaitTime -= Time.deltaTime;
			if( mGame.mTouchDownTrg )
			{
				tapskip = true;
			}
			// Leaves after 3 s. It leaves earlier once a tap has been seen and at least 1 s has
			// passed, unless SetSkipStop(true) was called. The tap flag stays set once seen.
			if( mWaitTime <= 0.0f || ( tapskip && !skipstop && mWaitTime <= 2.0f ) )
			{
				mState.Change(STATE.OUT);
			}
			break;
		case STATE.OUT:
			if (mState.IsChanged()) {
				mMoveAngle = 90.0f;
			}
			mMoveAngle -= Time.deltaTime * 480.0f;
			if (mMoveAngle <= 0.0f) {
				mMoveAngle = 0.0f;
				mState.Change(STATE.END);
			}
			// Here t rises from 0 to 1, moving the bar from mBaseY down to mBaseY-580.
			t = 1.0f - Mathf.Sin(mMoveAngle * Mathf.Deg2Rad);
			transform.localPosition = new Vector3(0.0f, mBaseY - 580.0f * t, 0.0f);
			break;
		case STATE.END:
			// Returns before mState.Update, so the machine stays in END.
			return;
		}
		mState.Update ();
	}

	public void Init(string message, string iconImageName)
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		string imgkey = "129";
		UnityEngine.Color messColor = Color.white;
		UnityEngine.Color eftColor = new Color(0f, 0f, 0f, 0.3f);
		Init(message, iconImageName, atlas, imgkey, messColor, eftColor);
	}

	public void Init(string message, string iconImageName, JALTAROImage _atlas, string _imgkey, UnityEngine.Color _messColor, UnityEngine.Color _eftColor)
	{
		JALTAROImage atlas = _atlas;
		UIFont font = SDGraphics.LoadFont();
		mBaseY = 80.0f;
		// Places the bar 580 above mBaseY, the height the IN slide starts from.
		transform.localPosition = new Vector3(0.0f, mBaseY + 580.0f, 0.0f);

		UISprite sprite = Util.CreateSprite("Bar", gameObject, atlas);
		Util.SetSpriteInfo(sprite, _imgkey, mBaseDepth, Vector3.zero, Vector3.one, false);

		UILabel label = Util.CreateLabel("Desc", gameObject, font);
		Util.SetLabelInfo(label, message, mBaseDepth + 1, Vector3.zero, 48, 0, 0, UIWidget.Pivot.Center);
		label.effectStyle = UILabel.Effect.Shadow;
		label.effectDistance = new Vector2(2, 2);
		label.color = _messColor;
		label.effectColor = _eftColor;
		label.overflowMethod = UILabel.Overflow.ShrinkContent;
		label.SetDimensions(500,48);

		if (iconImageName != string.Empty) {
			sprite = Util.CreateSprite("Icon", gameObject, atlas);
			Util.SetSpriteInfo(sprite, iconImageName, mBaseDepth + 1, Vector3.zero, Vector3.one, false);
			// The label shifts right by half the icon width, and the icon sits 10 units left of
			// the printed text. A 60-wide icon and 300-wide text put the label at 30 and the icon
			// at -160.
			label.transform.localPosition = new Vector3(sprite.width / 2f, 0.0f, 0.0f);
			sprite.transform.localPosition = new Vector3(-(label.printedSize.x / 2) - 10.0f, 0.0f, 0.0f);

		}
	}

	public void SetSkipStop(bool stop){
		skipstop = stop;
	}

	public bool IsFinished()
	{
		if (mState.GetStatus() == STATE.END) {
			return true;
		}
		return false;
	}
}
