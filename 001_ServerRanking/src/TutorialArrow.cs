/*
 * Draws a tutorial pointer sprite at a target's position and animates it every frame: the arrow
 * style bobs along a sine curve, while the finger style slides or hops on a one-second cycle. One
 * of the Init methods must run before Start, which picks the sprite, applies the flip and
 * rotation, and resets the timer. The target position is copied once, so the pointer does not
 * follow the target if it moves later.
 */
using System;
using UnityEngine;

public class TutorialArrow : MonoBehaviour
{
	public enum STYLE
	{
		ARROW,
		FINGER
	}

	private STYLE mStyle;

	private Vector3 mTargetPos;

	private UISprite mSprite;

	private Def.DIR mDir;

	private bool mVFlip;

	private bool mRotArrow;

	private Vector3 mRotate;

	/// <summary>
	/// Holds degrees in the range 0 to 180 for the arrow style and seconds in the range 0 to 1 for
	/// the finger style.
	/// </summary>
	private float mProgression;

	private int mDepth = 80;

	private void Start()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		mSprite = Util.CreateSprite("Arrow", base.gameObject, atlas);
		if (mStyle == STYLE.ARROW)
		{
			Util.SetSpriteInfo(mSprite, "167", mDepth, Vector3.zero, Vector3.one, false);
		}
		else
		{
			Util.SetSpriteInfo(mSprite, "166", mDepth, Vector3.zero, Vector3.one, false);
		}
		if (mVFlip)
		{
			Vector3 localScale = mSprite.transform.localScale;
			localScale.y *= -1f;
			mSprite.transform.localScale = localScale;
		}
		if (mRotArrow)
		{
			mSprite.transform.rotation = Quaternion.Euler(mRotate);
		}
		mProgression = 0f;
	}

	private void Update()
	{
		if (mStyle == STYLE.ARROW)
		{
			// At 180 degrees per second the phase wraps once a second. After 0.5 s the phase is
			// 90, which gives the full offset of -40.
			mProgression += Time.deltaTime * 180f;
			if (mProgression > 180f)
			{
				mProgression -= 180f;
			}
			float num = (0f - Mathf.Sin(mProgression * ((float)Math.PI / 180f))) * 40f;
			float num2 = 0f;
			float num3 = num;
			// A rotated arrow bobs along its direction's offset vector instead of straight along
			// the y axis.
			if (mRotArrow)
			{
				num2 = Def.DIR_OFS[(int)mDir].x * num;
				num3 = Def.DIR_OFS[(int)mDir].y * num;
			}
			if (mVFlip)
			{
				// Mirrors the bob so it matches the sprite's flipped y scale.
				num3 *= -1f;
			}
			mSprite.transform.localPosition = new Vector3(mTargetPos.x + num2, mTargetPos.y + num3, mTargetPos.z - 1f);
			return;
		}
		mProgression += Time.deltaTime;
		if (mProgression > 1f)
		{
			mProgression = 0f;
		}
		float num4;
		float num5;
		// With no direction, the finger stays put for the first half second and sits 10 up for the
		// second half. Otherwise it slides one tile pitch along the direction during each second,
		// then snaps back.
		if (mDir == Def.DIR.NONE)
		{
			num4 = 0f;
			num5 = ((!(mProgression < 0.5f)) ? 10f : 0f);
		}
		else
		{
			num4 = Def.DIR_OFS[(int)mDir].x * Def.TILE_PITCH_H * mProgression;
			num5 = Def.DIR_OFS[(int)mDir].y * Def.TILE_PITCH_V * mProgression;
		}
		mSprite.transform.localPosition = new Vector3(mTargetPos.x + num4, mTargetPos.y + num5, mTargetPos.z - 1f);
	}

	public void Init(STYLE style, GameObject target, bool vFlip, Def.DIR dir = Def.DIR.DOWN)
	{
		mStyle = style;
		mTargetPos = target.transform.localPosition;
		mVFlip = vFlip;
		mDir = dir;
	}

	public void Init2(STYLE style, GameObject target, Vector3 ofs, bool vFlip, Def.DIR dir = Def.DIR.DOWN)
	{
		mStyle = style;
		mTargetPos = target.transform.localPosition + ofs;
		mVFlip = vFlip;
		mDir = dir;
	}

	public void Init2Rot(STYLE style, GameObject target, Vector3 ofs, bool vFlip, Vector3 rotate, Def.DIR dir)
	{
		Init2(style, target, ofs, vFlip, dir);
		mRotArrow = true;
		mRotate = rotate;
	}

	public void Init3(STYLE style, GameObject target, int _depth, Vector3 ofs, bool vFlip, Def.DIR dir = Def.DIR.DOWN)
	{
		mStyle = style;
		mTargetPos = target.transform.localPosition + ofs;
		mVFlip = vFlip;
		mDir = dir;
		// Only Init3 overrides the default depth of 80.
		mDepth = _depth;
	}
}
