/*
 * Draws one stamp slot as a child of a root sprite and animates it being stamped or its reward
 * being claimed. Create places the slot at an x offset, and Init builds the resting icon, picking
 * one of four sprites from the reward and got flags. Stamp and Get each overlay a new sprite and
 * run the shared Effect coroutine. When the effect ends, it removes the resting icon and then
 * calls the caller's callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class View_StampIcon : MonoBehaviour
{
	private UISprite mRoot;
	private bool mIsReward;
	private bool mIsGot;
	private UISprite mIcon;

	public static View_StampIcon Create(UISprite root, float xpos, bool isReward, bool isGot)
	{
		View_StampIcon view_StampIcon = Util.CreateGameObject("View_StampIcon", root.gameObject).AddComponent<View_StampIcon>();
		View_StampIcon component = view_StampIcon.GetComponent<View_StampIcon>();
		component.transform.localPosition = new Vector3(xpos, 0f, 0f);
		component.Init(root, isReward, isGot);
		return component;
	}

	private void OnDestroy()
	{
		this.mRoot = null;
	}

	public void Init(UISprite root, bool isReward, bool isGot)
	{
		this.mRoot = root;
		this.mIsReward = isReward;
		this.mIsGot = isGot;
		this.InitDisp();
	}

	/// <summary>
	/// Sprites layer above the root: the resting icon at root depth plus 1, the got mark one above
	/// the icon, the stamp effect at plus 2 and the get effect at plus 3.
	/// </summary>
	private void InitDisp()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.STAMP);
		UISprite uisprite = Util.CreateSprite("stamp", base.gameObject, atlas);
		Util.SetSpriteInfo(uisprite, string.Empty + this.GetStampSpriteName(this.mIsReward, this.mIsGot), this.mRoot.depth + 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		this.mIcon = uisprite;
		if (this.mIsReward && this.mIsGot)
		{
			UISprite uisprite2 = Util.CreateSprite("got", uisprite.gameObject, atlas);
			Util.SetSpriteInfo(uisprite2, "7", uisprite.depth + 1, new Vector3(0f, -20f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		}
	}

	/// <summary>
	/// Changes only the resting icon; once an effect has removed it, this does nothing.
	/// </summary>
	public void SetNextIcon()
	{
		if (this.mIcon != null)
		{
			Util.SetSpriteImageName(this.mIcon, "15", Vector3.one, false);
		}
	}

	public void Stamp(Action didEnd)
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.STAMP);
		UISprite uisprite = Util.CreateSprite("Effect", base.gameObject, atlas);
		Util.SetSpriteInfo(uisprite, this.GetStampSpriteName(this.mIsReward, true), this.mRoot.depth + 2, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		uisprite.gameObject.transform.localScale = new Vector3(2f, 2f, 1f);
		uisprite.alpha = 0f;
		base.StartCoroutine(this.Effect(uisprite, didEnd, false));
	}

	/// <summary>
	/// A non-reward slot has nothing to claim, so the callback runs at once, before this method
	/// returns.
	/// </summary>
	public void Get(Action didEnd)
	{
		if (!this.mIsReward)
		{
			didEnd();
			return;
		}
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.STAMP);
		UISprite uisprite = Util.CreateSprite("get", base.gameObject, atlas);
		Util.SetSpriteInfo(uisprite, "7", this.mRoot.depth + 3, new Vector3(0f, -20f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		uisprite.gameObject.transform.localScale = new Vector3(2f, 2f, 1f);
		uisprite.alpha = 0f;
		base.StartCoroutine(this.Effect(uisprite, didEnd, true));
	}

	/// <summary>
	/// Scale follows elapsed time: it falls from 4 to 1 by 0.3 s (2.5 at 0.15 s), rises to 2 by
	/// 0.55 s and falls back to 1 by 0.7 s. Alpha reaches full at 0.35 s. Past 0.7 s the sprite
	/// settles at scale 1, fully opaque, and the resting icon is destroyed so the effect takes its
	/// place.
	/// </summary>
	private IEnumerator Effect(UISprite effect, Action didEnd, bool isHighSpeed = false)
	{
		float mAnimCount = 0f;
		bool isPlay = true;
		while (isPlay)
		{
			if (mAnimCount > 0.70000005f)
			{
				isPlay = false;
				effect.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
				effect.alpha = 1f;
				if (this.mIcon != null)
				{
					GameObject gameObject = this.mIcon.gameObject;
					SDGraphics.SafeDestroy(gameObject);
					this.mIcon = null;
				}
			}
			else
			{
				if (mAnimCount < 0.3f)
				{
					effect.gameObject.transform.localScale = new Vector3((4f - mAnimCount / 0.3f * 3f), (4f - mAnimCount / 0.3f * 3f), 1f);
				}
				else if (mAnimCount < 0.55f)
				{
					effect.gameObject.transform.localScale = new Vector3((1f + (mAnimCount - 0.3f) / 0.25f), (1f + (mAnimCount - 0.3f) / 0.25f), 1f);
				}
				else
				{
					effect.gameObject.transform.localScale = new Vector3((2f - (mAnimCount - 0.3f - 0.25f) / 0.15f), (2f - (mAnimCount - 0.3f - 0.25f) / 0.15f), 1f);
				}
				effect.alpha = Math.Min(1f, mAnimCount / 0.70000005f * 2f);
				mAnimCount += Time.deltaTime;
				// High speed advances the clock by 1.5 times the frame delta, so the effect ends
				// after about 0.47 s instead of 0.7 s.
				if (isHighSpeed)
				{
					mAnimCount += Time.deltaTime / 2f;
				}
			}
			yield return null;
		}
		if (didEnd != null)
		{
			didEnd();
		}
		yield break;
	}

	/// <summary>
	/// Picks one of four sprite names from the reward flag and whether the stamp is taken.
	/// </summary>
	private string GetStampSpriteName(bool isReward, bool isGet)
	{
		if (isReward)
		{
			if (isGet)
			{
				return "6";
			}
			return "5";
		}
		else
		{
			if (isGet)
			{
				return "4";
			}
			return "3";
		}
	}
}
