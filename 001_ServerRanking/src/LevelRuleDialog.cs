/*
 * Shows a paged list of rules, one rule per page. Create adds the component and calls Init, which
 * stores the rule list, base depth and close callback. Start runs StartEx, which waits for the
 * base dialog to finish initialising and for the rule atlas to load before it builds the widgets
 * and calls Restart. Pages change through the prev/next buttons or a horizontal drag seen by
 * CheckScroll; both paths go through UpdateRulePage, which slides the old page out and the new one
 * in. The paging flag blocks further input until the slide ends, and closing runs the callback
 * given to Init.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelRuleDialog : DialogBase
{
	private enum STATE
	{
		MAIN = 0,
		WAIT
	};

	private float mScrollSpeed;

	/// <summary>
	/// Drag amount built up by CheckScroll; going past +10 or -10 turns the page and sets it back
	/// to zero.
	/// </summary>
	private float mScrollAngle;

	private float mScrollVolume;

	/// <summary>
	/// True while a page slide tween runs; UpdateRulePage sets it and OnPageAnimationFinished
	/// clears it, and every button handler returns early while it is set.
	/// </summary>
	private bool paging;

	private List<RuleData> mRuleData;

	/// <summary>
	/// Index into mRuleData of the page shown; prev/next wrap it around at both ends.
	/// </summary>
	private int mRuleIndex;

	/// <summary>
	/// Filled asynchronously by the load callback in StartEx and stays null until then; the rule
	/// picture sprite is built from it.
	/// </summary>
	private JALTAROImage mRuleAtlas;

	/// <summary>
	/// Holds every widget of the page; it is the object that is cloned and tweened when the page
	/// changes.
	/// </summary>
	private GameObject mRuleInner;

	private UILabel mRuleTitle;

	private UILabel mRuleDesc;

	private UILabel mPageDesc;

	private UISprite mRulePic;

	/// <summary>
	/// One dot per rule, built only when there is more than one rule; otherwise it stays null and
	/// UpdateRulePage skips the dots.
	/// </summary>
	private List<UISprite> mRuleDot;

	private UISprite mBg;

	private Action mDidCloseEvent;

	private StatusManager<LevelRuleDialog.STATE> mState = new StatusManager<LevelRuleDialog.STATE>(LevelRuleDialog.STATE.MAIN);

	/// <summary>
	/// AddComponent runs Awake at once, but Start runs later, so Init has stored the data before
	/// StartEx reads it.
	/// </summary>
	public static LevelRuleDialog Create(GameObject parent, List<RuleData> ruleData, int baseDepth, Action didClose)
	{
		GameObject theBase = Util.CreateGameObject("LevelRuleDialog", parent);
		LevelRuleDialog levelRuleDialog = theBase.AddComponent<LevelRuleDialog>();
		levelRuleDialog.Init(ruleData, baseDepth, didClose);
		return levelRuleDialog;
	}

	/// <summary>
	/// Setting mBg to null also ends the loop condition of ScrollBg.
	/// </summary>
	public override void OnDestroy()
	{
		this.mRuleData = null;
		this.mRuleAtlas = null;
		this.mRuleTitle = null;
		this.mRuleDesc = null;
		this.mPageDesc = null;
		this.mRulePic = null;
		this.mRuleDot = null;
		this.mBg = null;
		this.mDidCloseEvent = null;
		base.OnDestroy();
	}

	public void Init(List<RuleData> ruleData, int baseDepth, Action didClose)
	{
		this.mRuleData = ruleData;
		this.mRuleIndex = 0;
		this.mBaseDepth = baseDepth;
		this.mDidCloseEvent = didClose;
		this.IsAutoDestroy = true;
	}

	public override void Awake()
	{
		base.IsAutoPlayAnim = false;
	}

	public override void Start()
	{
		base.Start();
		this.InnerStart();
	}

	protected virtual void InnerStart()
	{
		base.StartCoroutine(this.StartEx());
	}

	/// <summary>
	/// Widgets are built only after both waits because CreateRulePaget makes the picture sprite
	/// from mRuleAtlas.
	/// </summary>
	private IEnumerator StartEx()
	{
		this.mRuleAtlas = null;
		SDGraphics.LoadImageFromAssetBundle(Res.IMAGE.HUDTUTORIAL, "HudTutorialAtlas", delegate(JALTAROImage img)
		{
			this.mRuleAtlas = img;
		}, false);
		while (!base.IsInitEnd)
		{
			base.WaitJellyAnim();
			yield return null;
		}
		while (this.mRuleAtlas == null)
		{
			yield return null;
		}
		this.InitDisp();
		this.Restart();
		yield break;
	}

	/// <summary>
	/// Runs the base dialog states: INIT either resets a reused jelly or starts opening, OPEN waits
	/// for the jelly move to finish, and MAIN polls drags and the back key each frame.
	/// </summary>
	public override void Update()
	{
		switch (this.mBaseState.GetStatus())
		{
		case DialogBase.BASE_STATE.INIT:
			if (base.mReuseDialog)
			{
				this.mJelly.Reset();
				base.mReuseDialog = false;
			}
			else
			{
				this.OnOpening();
				this.mJelly.Open(base.mOpenImmediate);
				this.mBaseState.Change(DialogBase.BASE_STATE.OPEN);
				if (base.mOpenSeEnable)
				{
					this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_DIALOG_OPEN, -1, 1f);
				}
			}
			break;
		case DialogBase.BASE_STATE.OPEN:
			if (this.mJelly.IsMoveFinished())
			{
				this.OnOpenFinished();
				this.mBaseState.Change(DialogBase.BASE_STATE.MAIN);
			}
			break;
		case DialogBase.BASE_STATE.MAIN:
			this.CheckScroll();
			if (this.mGame.mBackKeyTrg)
			{
				this.OnBackKeyPress();
			}
			break;
		case DialogBase.BASE_STATE.CLOSE:
			this.BaseProcClose();
			break;
		case DialogBase.BASE_STATE.AFTER_CLOSE:
			this.BaseProcAfterClose();
			break;
		}
		this.mBaseState.Update();
		if (this.GetBusy())
		{
			this.mState.Update();
			return;
		}
		this.mState.Update();
	}

	/// <summary>
	/// Builds the full-screen filter, scrolling background, header and bottom bar; the page arrows
	/// and dots are added only for two or more rules.
	/// </summary>
	public virtual void InitDisp()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlas2 = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage atlas3 = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
		Vector2 vector = Util.LogScreenSize();
		UISprite uISprite = Util.CreateSprite("Filter", base.gameObject, atlas3);
		Util.SetSpriteInfo(uISprite, "176", this.mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		uISprite.type = UIBasicSprite.Type.Sliced;
		uISprite.SetDimensions((int)vector.x + 2, (int)vector.y);
		// The collider on the full-screen filter catches touches meant for objects behind the
		// dialog.
		NGUITools.AddWidgetCollider(uISprite.gameObject);
		uISprite = Util.CreateSprite("BgPageScroll", base.gameObject, atlas3);
		Util.SetSpriteInfo(uISprite, "175", this.mBaseDepth + 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		// Being 150 larger than the screen leaves room for ScrollBg's ±75 shift without showing an
		// edge.
		uISprite.SetDimensions((int)vector.x + 150, (int)vector.y + 150);
		uISprite.type = UIBasicSprite.Type.Tiled;
		this.mBg = uISprite;
		base.StartCoroutine(this.ScrollBg(uISprite));
		base.CreateHeader("172", atlas, atlas2, true, 172, 1, null);
		uISprite = Util.CreateSprite("Bottom", base.gameObject, atlas3);
		Util.SetSpriteInfo(uISprite, "180", this.mBaseDepth + 2, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		int height = uISprite.atlas.GetSprite("180").height;
		// Puts the bar's bottom edge at the screen bottom: with a screen height of 1136 and a
		// sprite height of 100, y = -(1136 - 100) / 2 = -518, so the bar spans -568 to -468.
		float y = -(vector.y - (float)height) / 2f;
		uISprite.type = UIBasicSprite.Type.Advanced;
		uISprite.centerType = UIBasicSprite.AdvancedType.Tiled;
		uISprite.leftType = UIBasicSprite.AdvancedType.Tiled;
		uISprite.topType = UIBasicSprite.AdvancedType.Tiled;
		uISprite.rightType = UIBasicSprite.AdvancedType.Tiled;
		uISprite.bottomType = UIBasicSprite.AdvancedType.Tiled;
		uISprite.SetDimensions((int)vector.x + 2, height);
		uISprite.gameObject.transform.localPosition = new Vector3(0f, y, 0f);
		if (this.mRuleData.Count > 1)
		{
			UIImageButton uIImageButton = Util.CreateJellyImageButton("ButtonPrev", base.gameObject, atlas);
			Util.SetImageButtonInfo(uIImageButton, "459", "459", "459", this.mBaseDepth + 3, new Vector3(-270f, -390f, 0f), Vector3.one);
			Util.AddImageButtonMessage(uIImageButton, base.gameObject, "OnPrevPushed", UIButtonMessage.Trigger.OnClick);
			uIImageButton = Util.CreateJellyImageButton("ButtonNext", base.gameObject, atlas);
			Util.SetImageButtonInfo(uIImageButton, "459", "459", "459", this.mBaseDepth + 3, new Vector3(270f, -390f, 0f), Vector3.one);
			Util.AddImageButtonMessage(uIImageButton, base.gameObject, "OnNextPushed", UIButtonMessage.Trigger.OnClick);
			// The next button reuses the prev sprite, turned 180 degrees to point the other way.
			uIImageButton.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -180f));
			// Centers dots spaced 48 apart: 3 rules give -48, 0, 48; 4 rules give -96 + 24 = -72,
			// then -24, 24, 72.
			int num = -(this.mRuleData.Count / 2 * 48);
			if (this.mRuleData.Count % 2 == 0)
			{
				num += 24;
			}
			this.mRuleDot = new List<UISprite>(this.mRuleData.Count);
			for (int i = 0; i < this.mRuleData.Count; i++)
			{
				uISprite = Util.CreateSprite("Dot", base.gameObject, atlas3);
				Util.SetSpriteInfo(uISprite, "179", this.mBaseDepth + 3, new Vector3((float)(num + i * 48), -390f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
				this.mRuleDot.Add(uISprite);
			}
		}
		this.CreateRulePaget();
	}

	/// <summary>
	/// Builds the page inside mRuleInner: a title board, a panel, a text panel, the picture and a
	/// page hint label that starts hidden. It then fills the first page without animation.
	/// </summary>
	private void CreateRulePaget()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
		UIFont baseFont = SDGraphics.LoadFont();
		GameObject gameObject = Util.CreateGameObject("RuleInner", base.gameObject);
		gameObject.transform.localPosition = Vector3.zero;
		this.mRuleInner = gameObject;
		UISprite uISprite = Util.CreateSprite("RuleTitleBord", this.mRuleInner, atlas);
		Util.SetSpriteInfo(uISprite, "181", this.mBaseDepth + 4, new Vector3(0f, 400f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		UILabel uILabel = Util.CreateLabel("Desc", uISprite.gameObject, baseFont);
		Util.SetLabelInfo(uILabel, string.Empty, this.mBaseDepth + 5, new Vector3(0f, -4f, 0f), 30, 0, 0, UIWidget.Pivot.Center);
		LevelRuleDialog.SetDialogLabelEffect(uILabel);
		uILabel.SetDimensions(380, 80);
		uILabel.color = Color.white;
		uILabel.spacingY = 4;
		uILabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		this.mRuleTitle = uILabel;
		uISprite = Util.CreateSprite("RulePanel", this.mRuleInner, atlas);
		Util.SetSpriteInfo(uISprite, "182", this.mBaseDepth + 3, new Vector3(0f, 44f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		uISprite.type = UIBasicSprite.Type.Sliced;
		uISprite.centerType = UIBasicSprite.AdvancedType.Sliced;
		uISprite.leftType = UIBasicSprite.AdvancedType.Sliced;
		uISprite.topType = UIBasicSprite.AdvancedType.Sliced;
		uISprite.rightType = UIBasicSprite.AdvancedType.Sliced;
		uISprite.bottomType = UIBasicSprite.AdvancedType.Sliced;
		uISprite.SetDimensions(600, 760);
		uISprite = Util.CreateSprite("RuleTextPanel", this.mRuleInner, atlas);
		Util.SetSpriteInfo(uISprite, "183", this.mBaseDepth + 4, new Vector3(0f, -118f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		uISprite.type = UIBasicSprite.Type.Advanced;
		uISprite.centerType = UIBasicSprite.AdvancedType.Sliced;
		uISprite.leftType = UIBasicSprite.AdvancedType.Sliced;
		uISprite.topType = UIBasicSprite.AdvancedType.Sliced;
		uISprite.rightType = UIBasicSprite.AdvancedType.Sliced;
		uISprite.bottomType = UIBasicSprite.AdvancedType.Sliced;
		uISprite.SetDimensions(560, 320);
		uILabel = Util.CreateLabel("Desc", uISprite.gameObject, baseFont);
		Util.SetLabelInfo(uILabel, string.Empty, this.mBaseDepth + 5, new Vector3(0f, -10f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
		LevelRuleDialog.SetDialogLabelEffect(uILabel);
		uILabel.SetDimensions(500, 230);
		uILabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		uILabel.alignment = NGUIText.Alignment.Left;
		uILabel.spacingX = 1;
		uILabel.spacingY = 20;
		this.mRuleDesc = uILabel;
		uISprite = Util.CreateSprite("RulePic", this.mRuleInner, this.mRuleAtlas);
		// This sprite name is replaced straight away by UpdateRulePage with the rule's IconNo.
		Util.SetSpriteInfo(uISprite, "0", this.mBaseDepth + 4, new Vector3(0f, 196f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		this.mRulePic = uISprite;
		uILabel = Util.CreateLabel("PageDesc", this.mRuleInner, baseFont);
		Util.SetLabelInfo(uILabel, Localization.Get("Rule_Page_Desc"), this.mBaseDepth + 5, new Vector3(136f, -290f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
		LevelRuleDialog.SetDialogLabelEffect(uILabel);
		uILabel.SetDimensions(256, 26);
		uILabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		uILabel.alignment = NGUIText.Alignment.Right;
		uILabel.alpha = 0f;
		this.mPageDesc = uILabel;
		this.UpdateRulePage(this.mRuleIndex, LevelRuleDialog.PAGE_ANIME.NONE);
	}

	/// <summary>
	/// Callers change mRuleIndex before calling, and prevIndex names the dot to clear. With an
	/// animation, a clone of the page as it still looks slides off by 1000. Then the real container
	/// is refilled and tweened in from the opposite side.
	/// </summary>
	private void UpdateRulePage(int prevIndex, LevelRuleDialog.PAGE_ANIME _pageanime = LevelRuleDialog.PAGE_ANIME.NONE)
	{
		if (_pageanime != LevelRuleDialog.PAGE_ANIME.NONE)
		{
			float x = 0f;
			if (_pageanime == LevelRuleDialog.PAGE_ANIME.LEFT)
			{
				x = -1000f;
			}
			else if (_pageanime == LevelRuleDialog.PAGE_ANIME.RIGHT)
			{
				x = 1000f;
			}
			// The clone is taken before the texts change, so it still shows the old page.
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.mRuleInner);
			gameObject.transform.SetParent(this.mRuleInner.transform.parent, false);
			gameObject.transform.localPosition = this.mRuleInner.transform.localPosition;
			TweenResponce tweenResponce = gameObject.AddComponent<TweenResponce>();
			tweenResponce.parentObject = gameObject;
			TweenUtil.MoveBy(gameObject, new Vector3(x, 0f, 0f), iTween.EaseType.linear, iTween.LoopType.none, 0.25f, "OnEndAnimeEnd");
		}
		Util.SetSpriteImageName(this.mRulePic, string.Empty + this.mRuleData[this.mRuleIndex].IconNo, Vector3.one, false);
		this.mRuleTitle.text = this.mRuleData[this.mRuleIndex].Title;
		this.mRuleDesc.text = this.mRuleData[this.mRuleIndex].Description;
		bool alpha = false;
		// The hint shows only when the next rule in the list has the same SubKind, so the last
		// rule never shows it.
		if (this.mRuleIndex < this.mRuleData.Count - 1 && this.mRuleData[this.mRuleIndex].SubKind == this.mRuleData[this.mRuleIndex + 1].SubKind)
		{
			alpha = true;
		}
		this.mPageDesc.alpha = ((!alpha) ? 0f : 1f);
		if (this.mRuleDot != null)
		{
			// The old dot goes back to "179", the sprite InitDisp used, and the current dot
			// becomes "178"; on the first fill both indices are the same.
			Util.SetSpriteImageName(this.mRuleDot[prevIndex], "179", Vector3.one, false);
			Util.SetSpriteImageName(this.mRuleDot[this.mRuleIndex], "178", Vector3.one, false);
		}
		if (_pageanime != LevelRuleDialog.PAGE_ANIME.NONE)
		{
			this.paging = true;
			float x2 = 0f;
			if (_pageanime == LevelRuleDialog.PAGE_ANIME.LEFT)
			{
				x2 = -1000f;
			}
			else if (_pageanime == LevelRuleDialog.PAGE_ANIME.RIGHT)
			{
				x2 = 1000f;
			}
			// For LEFT, x2 is -1000: the container jumps to +1000 and moves by -1000 back to 0,
			// while the clone moves from 0 to -1000.
			this.mRuleInner.transform.localPosition = new Vector3(-x2, 0f, 0f);
			TweenUtil.MoveBy(this.mRuleInner, new Vector3(x2, 0f, 0f), iTween.EaseType.linear, iTween.LoopType.none, 0.25f, base.gameObject, "OnPageAnimationFinished");
		}
	}

	/// <summary>
	/// Moves the tiled background one unit per frame down-left, jumping from base-75 back to
	/// base+75 on each axis, until mBg is null.
	/// </summary>
	private IEnumerator ScrollBg(UISprite sprite)
	{
		Vector3 basePos = sprite.transform.localPosition;
		while (!(this.mBg == null))
		{
			Vector3 nextPos = sprite.transform.localPosition;
			nextPos.x -= 1f;
			if (nextPos.x <= basePos.x - 75f)
			{
				nextPos.x = basePos.x + 75f;
			}
			nextPos.y -= 1f;
			if (nextPos.y <= basePos.y - 75f)
			{
				nextPos.y = basePos.y + 75f;
			}
			sprite.transform.localPosition = nextPos;
			yield return null;
		}
		yield break;
	}

	public override void OnOpenFinished()
	{
	}

	public override void OnCloseFinished()
	{
		if (this.mDidCloseEvent != null)
		{
			this.mDidCloseEvent();
		}
	}

	/// <summary>
	/// The back key goes through the same guards as the cancel button.
	/// </summary>
	public override void OnBackKeyPress()
	{
		this.OnCancelPushed(null);
	}

	/// <summary>
	/// Ignored while busy, outside MAIN or during a page slide.
	/// </summary>
	public virtual void OnCancelPushed(GameObject go)
	{
		if (this.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != LevelRuleDialog.STATE.MAIN)
		{
			return;
		}
		if (this.paging)
		{
			return;
		}
		this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
		base.Close();
	}

	/// <summary>
	/// Steps back, wrapping from the first rule to the last (3 rules: 0 goes to 2), and slides the
	/// pages to the right.
	/// </summary>
	public void OnPrevPushed(GameObject go)
	{
		if (this.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != LevelRuleDialog.STATE.MAIN)
		{
			return;
		}
		if (this.paging)
		{
			return;
		}
		this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE, -1, 1f);
		int mRuleIndex = this.mRuleIndex;
		if (--this.mRuleIndex < 0)
		{
			this.mRuleIndex = this.mRuleData.Count - 1;
		}
		this.UpdateRulePage(mRuleIndex, LevelRuleDialog.PAGE_ANIME.RIGHT);
	}

	/// <summary>
	/// Steps forward, wrapping from the last rule to 0, and slides the pages to the left.
	/// </summary>
	public void OnNextPushed(GameObject go)
	{
		if (this.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != LevelRuleDialog.STATE.MAIN)
		{
			return;
		}
		if (this.paging)
		{
			return;
		}
		this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE, -1, 1f);
		int mRuleIndex = this.mRuleIndex;
		if (++this.mRuleIndex >= this.mRuleData.Count)
		{
			this.mRuleIndex = 0;
		}
		this.UpdateRulePage(mRuleIndex, LevelRuleDialog.PAGE_ANIME.LEFT);
	}

	/// <summary>
	/// Needs at least two rules. A multi-touch resets the drag, and each drag frame adds the move
	/// length, signed by its x direction and scaled by 0.08.
	/// </summary>
	private void CheckScroll()
	{
		if (this.mRuleData.Count < 2)
		{
			return;
		}
		if (SingletonMonoBehaviour<GameMain>.Instance.mTouchCount > 1)
		{
			this.mScrollAngle = 0f;
			return;
		}
		if (SingletonMonoBehaviour<GameMain>.Instance.mTouchWasDrag)
		{
			Vector2 vector = SingletonMonoBehaviour<GameMain>.Instance.mTouchPos - SingletonMonoBehaviour<GameMain>.Instance.mTouchPosOld;
			// The minus sign makes a leftward drag grow the value: a 50-unit move to the left adds
			// 50 × 0.08 = 4, so three such frames reach 12 and turn to the next page. Vertical
			// movement adds to the length, but only x sets the sign.
			this.mScrollAngle -= Mathf.Abs(vector.magnitude) * ((vector.x >= 0f) ? 1f : -1f) * 0.08f;
			if (this.mScrollAngle > 10f)
			{
				this.mScrollAngle = 0f;
				this.OnNextPushed(null);
			}
			else if (this.mScrollAngle < -10f)
			{
				this.mScrollAngle = 0f;
				this.OnPrevPushed(null);
			}
		}
		// A partial drag is dropped once mTouchCnd turns false.
		if (!SingletonMonoBehaviour<GameMain>.Instance.mTouchCnd)
		{
			this.mScrollAngle = 0f;
		}
	}

	/// <summary>
	/// Reached by name from the tween on mRuleInner once the slide ends, which lets input through
	/// again.
	/// </summary>
	private void OnPageAnimationFinished()
	{
		this.paging = false;
	}

	/// <summary>
	/// Slide direction: LEFT is used for next and RIGHT for prev.
	/// </summary>
	private enum PAGE_ANIME
	{
		NONE,
		LEFT,
		RIGHT
	}
}
