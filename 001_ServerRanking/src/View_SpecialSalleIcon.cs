/*
 * Shows a sale button that bounces in, fades out and wobbles, following the game's special-store
 * flag. Create adds the component and calls Init, which stores the game, depth and tap callback.
 * The Start coroutine waits until a game is set and then builds the button and its text sprite.
 * Each Update reads the flag, and only when UpdateEnable is true may it change visibility. A
 * change starts either an appear motion or a disappear motion, and clicks reach the callback
 * through OnSpecialSalePushed.
 */
using System;
using System.Collections;
using UnityEngine;

public class View_SpecialSalleIcon : MonoBehaviour
{
	private GameMain mGame;

	private int mBaseDepth;

	private bool mInitEnd;

	private UIImageButton mButton;

	private Vector3 mBasePos;

	private float mButtonSizeW;

	private float mButtonSizeH;

	private int mBoundCounter;

	private float mVelocity;

	private float mYOffset;

	private float mAlphaRate;

	private float mAlpha;

	private bool mRotateEnable;

	private float mRotateTime;

	private bool mIsDraw;

	private bool mIsDrawOld;

	private Action<GameObject> mDidTapIconEvent;

	public bool UpdateEnable { get; set; }

	public static View_SpecialSalleIcon Create(GameObject parent, GameMain game, int baseDepth, Vector3 pos, Action<GameObject> didTapIcon)
	{
		GameObject gameObject = Util.CreateGameObject("View_SpecialSalleIcon", parent);
		View_SpecialSalleIcon view_SpecialSalleIcon = gameObject.AddComponent<View_SpecialSalleIcon>();
		// GetComponent returns the same component that AddComponent just attached.
		View_SpecialSalleIcon component = view_SpecialSalleIcon.GetComponent<View_SpecialSalleIcon>();
		component.Init(game, baseDepth, didTapIcon);
		component.transform.localPosition = pos;
		return component;
	}

	private void OnDestroy()
	{
		mGame = null;
		mDidTapIconEvent = null;
	}

	public void Init(GameMain game, int baseDepth, Action<GameObject> didTapIcon)
	{
		mGame = game;
		mBaseDepth = baseDepth;
		mDidTapIconEvent = didTapIcon;
	}

	private IEnumerator Start()
	{
		mInitEnd = false;
		// Create calls Init before Start runs, so this loop normally passes at once; it only waits
		// if the game is supplied later.
		while (mGame == null)
		{
			yield return null;
		}
		InitDisp();
		mInitEnd = true;
	}

	private void InitDisp()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		mButton = Util.CreateJellyImageButton("SpecialSaleButton", base.gameObject, atlas);
		string str = string.Empty + mGame.GetSpecialSaleIconName();
		UISpriteData sprite = mButton.target.atlas.GetSprite(str);
		mButtonSizeW = sprite.width - (sprite.paddingLeft + sprite.paddingRight);
		mButtonSizeH = sprite.height - (sprite.paddingBottom + sprite.paddingTop);
		// Offsets the button by half its padded-off size plus 10 down and to the left of this
		// object's origin.
		float posX = (0f - mButtonSizeW) / 2f - 10f;
		float posY = (0f - mButtonSizeH) / 2f - 10f;
		Util.SetImageButtonInfo(mButton, str, str, str, mBaseDepth, new Vector3(posX, posY, 0f), Vector3.one);
		// The message name must match OnSpecialSalePushed for taps to reach the callback.
		Util.AddImageButtonMessage(mButton, base.gameObject, "OnSpecialSalePushed", UIButtonMessage.Trigger.OnClick);
		mBasePos = new Vector3(mButton.transform.localPosition.x, mButton.transform.localPosition.y, mButton.transform.localPosition.z);
		UISprite uISprite = Util.CreateSprite("SaleText", mButton.gameObject, atlas);
		Util.SetSpriteInfo(uISprite, "113", mButton.target.depth + 1, new Vector3(0f, (0f - mButtonSizeH) / 2f), Vector3.one, false);
	}

	private void Update()
	{
		if (!mInitEnd)
		{
			return;
		}
		if (mButton == null)
		{
			return;
		}
		UISprite target = mButton.target;
		bool flag = mGame.IsSpecialStoreEnable();
		mIsDrawOld = mIsDraw;
		// While UpdateEnable is false, mIsDraw keeps its value and no transition starts.
		if (UpdateEnable)
		{
			mIsDraw = flag;
		}
		if (mIsDrawOld != mIsDraw)
		{
			if (mIsDraw)
			{
				// Appear starts at alpha 0 rising 0.2 per frame, so it is opaque after 5 frames. A
				// counter of 1 lets the bounce hit the floor twice before it stops.
				mBoundCounter = 1;
				mVelocity = 55f;
				mAlphaRate = 0.2f;
				mAlpha = 0f;
				NGUITools.SetActive(mButton.gameObject, true);
				mButton.transform.localScale = Vector3.one;
				target.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
				mYOffset = 0f;
			}
			else
			{
				// Disappear lowers alpha 0.15 per frame from 1. When alpha reaches 0 the button is
				// deactivated below.
				mBoundCounter = 0;
				mVelocity = 55f;
				mAlphaRate = -0.15f;
				mAlpha = 1f;
				mYOffset = 0f;
			}
		}
		if (mBoundCounter < 0)
		{
			mYOffset = 0f;
		}
		else
		{
			// Gravity is 25 times 13, or 325 per second, and the offset is capped at 40. Each
			// floor hit reverses the velocity with a factor of 0.8 and lowers the counter. Once
			// the counter goes negative, the offset stays at 0.
			mVelocity += -25f * Time.deltaTime * 13f;
			mYOffset += mVelocity * Time.deltaTime * 13f;
			if (mYOffset < 0f)
			{
				mYOffset = 0f;
				mBoundCounter--;
				mVelocity = -0.8f * mVelocity;
			}
			else if (mYOffset > 40f)
			{
				mYOffset = 40f;
			}
		}
		mButton.transform.localPosition = mBasePos + new Vector3(0f, mYOffset, 0f);
		// The fade steps once per frame, not per second.
		mAlpha += mAlphaRate;
		if (mAlpha > 1f)
		{
			mAlpha = 1f;
		}
		else if (mAlpha <= 0f)
		{
			mAlpha = 0f;
			if (NGUITools.GetActive(mButton.gameObject))
			{
				NGUITools.SetActive(mButton.gameObject, false);
			}
		}
		Util.SetImageButtonColor(mButton, new Color(1f, 1f, 1f, mAlpha));
		// After 4 seconds at full alpha, a wobble starts. The formula gives 8 degrees at a
		// 0.4-second period for 0.8 seconds, which is two swings, and then the rotation resets.
		if (mAlpha >= 1f && !mRotateEnable)
		{
			mRotateTime += Time.deltaTime;
			if (mRotateTime > 4f)
			{
				mRotateEnable = true;
				mRotateTime = 0f;
			}
		}
		if (mRotateEnable)
		{
			float num = (0f - 8f) * Mathf.Sin((float)Math.PI * 2f * mRotateTime / 0.4f);
			target.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, num));
			mRotateTime += Time.deltaTime;
			if (mRotateTime >= 0.8f)
			{
				target.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
				mRotateEnable = false;
				mRotateTime = 0f;
			}
		}
	}

	private void OnSpecialSalePushed(GameObject go)
	{
		if (mDidTapIconEvent != null)
		{
			mDidTapIconEvent(go);
		}
	}
}
