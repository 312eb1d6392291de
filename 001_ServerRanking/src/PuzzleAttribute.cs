/*
 * Drives board tiles whose kinds have layered or special behaviour: paper and jelly layers,
 * cookies, ribbons, water, cannons and their switch, warps, grown-up pieces, lemonade glasses,
 * candy factories and butterfly flowers. Init picks an image and draws the tile either through an
 * animated PuzzleObject or through a static sprite renderer, and UpdateP then runs a small state
 * machine each frame. A hit arrives through AttributeCrush, which starts a crush toward the next
 * kind with a fixed score. stateCrushWaitSub_NormalExplosion plays that hit's visuals and sound,
 * and stateChangeForm commits the new kind when the animation ends. mReserveCrush holds hits that
 * land mid-animation, so stateCrush can cut the animation short and stateChangeForm can replay the
 * hits one at a time.
 */
using UnityEngine;

public class PuzzleAttribute : PuzzleTile
{
	public IntVector2 temppos;

	/// <summary>
	/// NORMAL and EDGE get a fixed tint on the sprite renderer, EDGE darker than NORMAL, before the
	/// base Start runs; other kinds keep their colour. For those two kinds mSpriteRenderer must
	/// already exist here, which the static path of Init provides.
	/// </summary>
	public override void Start()
	{
		if (getKind() == Def.TILE_KIND.NORMAL)
		{
			mSpriteRenderer.color = new Color(0.4392157f, 0.16470589f, 0.16470589f);
		}
		else if (getKind() == Def.TILE_KIND.EDGE)
		{
			mSpriteRenderer.color = new Color(0.1764706f, 0f, 0f);
		}
		base.Start();
	}

	public override void Init(Def.TILE_KIND kind, Def.TILE_FORM form, int spriteName = -1)
	{
		// Tile data is indexed by the kind's numeric value, so kind must lie inside
		// mGame.mTileData. The flags below are reset so that a tile initialised again does not
		// keep warp-target, target-used or reserved-crush state from its previous kind.
		this.mData = this.mGame.mTileData[(int)kind];
		this.mFallTargetWarpIn = false;
		this.mTargetUsed = false;
		this.mReserveCrush = 0;
		this.setKind(kind);
		this.setForm(form);
		this.UpdateJudgementConditionFromKindForm();
		string text;
		// Image name priority: an explicit spriteName wins and is turned into its decimal text (5
		// becomes "5"). Otherwise a PRESENTBOX2 in event mode uses the event's box image, and any
		// other case uses the tile data's image for the current form index.
		if (spriteName != -1)
		{
			text = string.Empty + spriteName;
		}
		else if (this.mGame.mEventMode && kind == Def.TILE_KIND.PRESENTBOX2)
		{
			text = this.mGame.mEventBoxImageName;
		}
		else
		{
			text = this.mData.imageNames[(int)form];
		}
		// Animated kinds draw through a PuzzleObject on the INGAME atlas. The component is added
		// only when missing and is reused on later Init calls, so initialising the same tile again
		// does not stack components.
		if (this.mData.animationType == TileData.ANIMATION_TYPE.ANIMATION)
		{
			JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.INGAME);
			if (this.mAnimeSprite == null)
			{
				this.mAnimeSprite = base.gameObject.AddComponent<PuzzleObject>();
			}
			this.mAnimeSprite.Atlas = atlas;
			// Each kind chooses its first animation. Cannons take the idle for their direction and
			// LEMONADE1 its first idle. Warps take their loop and start it at once, and any other
			// kind gets DROP_NORMAL without being started here.
			switch (this.mKind)
			{
			default:
				Util.SetPuzzleObjectInfo(this.mAnimeSprite, text, Res.ANIMATION_INDEX.DROP_NORMAL, 1, this._transform.localPosition, new Vector3(Def.TILE_SCALE, Def.TILE_SCALE, 1f), false);
				break;
			case Def.TILE_KIND.GUN_U:
				Util.SetPuzzleObjectInfo(this.mAnimeSprite, text, Res.ANIMATION_INDEX.CANNON_IDLE_N, 1, this._transform.localPosition, new Vector3(Def.TILE_SCALE, Def.TILE_SCALE, 1f), false);
				break;
			case Def.TILE_KIND.GUN_R:
				Util.SetPuzzleObjectInfo(this.mAnimeSprite, text, Res.ANIMATION_INDEX.CANNON_IDLE_E, 1, this._transform.localPosition, new Vector3(Def.TILE_SCALE, Def.TILE_SCALE, 1f), false);
				break;
			case Def.TILE_KIND.GUN_D:
				Util.SetPuzzleObjectInfo(this.mAnimeSprite, text, Res.ANIMATION_INDEX.CANNON_IDLE_S, 1, this._transform.localPosition, new Vector3(Def.TILE_SCALE, Def.TILE_SCALE, 1f), false);
				break;
			case Def.TILE_KIND.GUN_L:
				Util.SetPuzzleObjectInfo(this.mAnimeSprite, text, Res.ANIMATION_INDEX.CANNON_IDLE_W, 1, this._transform.localPosition, new Vector3(Def.TILE_SCALE, Def.TILE_SCALE, 1f), false);
				break;
			case Def.TILE_KIND.LEMONADE1:
				Util.SetPuzzleObjectInfo(this.mAnimeSprite, text, Res.ANIMATION_INDEX.LEMONADE_IDEL_00, 1, this._transform.localPosition, new Vector3(Def.TILE_SCALE, Def.TILE_SCALE, 1f), false);
				break;
			case Def.TILE_KIND.WARP_IN0:
			case Def.TILE_KIND.WARP_IN1:
			case Def.TILE_KIND.WARP_IN2:
			case Def.TILE_KIND.WARP_IN3:
			case Def.TILE_KIND.WARP_IN4:
			case Def.TILE_KIND.WARP_IN5:
			case Def.TILE_KIND.WARP_IN6:
			case Def.TILE_KIND.WARP_IN7:
			case Def.TILE_KIND.WARP_IN8:
			case Def.TILE_KIND.WARP_IN9:
			case Def.TILE_KIND.WARP_IN10:
			case Def.TILE_KIND.WARP_IN11:
			case Def.TILE_KIND.WARP_IN12:
			case Def.TILE_KIND.WARP_IN13:
			case Def.TILE_KIND.WARP_IN14:
			case Def.TILE_KIND.WARP_IN15:
			case Def.TILE_KIND.WARP_IN16:
			case Def.TILE_KIND.WARP_IN17:
			case Def.TILE_KIND.WARP_IN18:
			case Def.TILE_KIND.WARP_IN19:
				Util.SetPuzzleObjectInfo(this.mAnimeSprite, text, Res.ANIMATION_INDEX.WARP_IN, 1, this._transform.localPosition, new Vector3(Def.TILE_SCALE, Def.TILE_SCALE, 1f), false);
				this.mAnimeSprite._sprite.Play();
				break;
			case Def.TILE_KIND.WARP_OUT0:
			case Def.TILE_KIND.WARP_OUT1:
			case Def.TILE_KIND.WARP_OUT2:
			case Def.TILE_KIND.WARP_OUT3:
			case Def.TILE_KIND.WARP_OUT4:
			case Def.TILE_KIND.WARP_OUT5:
			case Def.TILE_KIND.WARP_OUT6:
			case Def.TILE_KIND.WARP_OUT7:
			case Def.TILE_KIND.WARP_OUT8:
			case Def.TILE_KIND.WARP_OUT9:
			case Def.TILE_KIND.WARP_OUT10:
			case Def.TILE_KIND.WARP_OUT11:
			case Def.TILE_KIND.WARP_OUT12:
			case Def.TILE_KIND.WARP_OUT13:
			case Def.TILE_KIND.WARP_OUT14:
			case Def.TILE_KIND.WARP_OUT15:
			case Def.TILE_KIND.WARP_OUT16:
			case Def.TILE_KIND.WARP_OUT17:
			case Def.TILE_KIND.WARP_OUT18:
			case Def.TILE_KIND.WARP_OUT19:
				Util.SetPuzzleObjectInfo(this.mAnimeSprite, text, Res.ANIMATION_INDEX.WARP_OUT, 1, this._transform.localPosition, new Vector3(Def.TILE_SCALE, Def.TILE_SCALE, 1f), false);
				this.mAnimeSprite._sprite.Play();
				break;
			}
			// A stayAnimation other than DROP_NORMAL replaces whatever the switch chose and is
			// started immediately, so it overrides the warp and cannon choices as well.
			if (this.stayAnimation != Res.ANIMATION_INDEX.DROP_NORMAL)
			{
				Util.SetPuzzleObjectInfo(this.mAnimeSprite, text, this.stayAnimation, 1, this._transform.localPosition, new Vector3(Def.TILE_SCALE, Def.TILE_SCALE, 1f), false);
				this.mAnimeSprite._sprite.Play();
			}
			// The mesh renderer is cached and the sprite renderer hidden so that only the animated
			// object draws the tile.
			this._meshRenderer = base.GetComponent<MeshRenderer>();
			if (this.mSpriteRenderer != null)
			{
				this.mSpriteRenderer.enabled = false;
			}
		}
		else
		{
			// Static kinds draw from the BACKGROUND image through a SpriteRenderer, created on
			// first use and updated in place afterwards. This path sets the renderer from the
			// numeric spriteName argument.
			JALTAROImage image = SDGraphics.LoadImage(Res.IMAGE.BACKGROUND);
			if (this.mSpriteRenderer == null)
			{
				BIJNGUIImage bIJNGUIImage = image as BIJNGUIImage;
				this.mSpriteRenderer = Util.AddSpriteRenderer(base.gameObject, bIJNGUIImage, spriteName, UIWidget.Pivot.Center);
			}
			else
			{
				BIJNGUIImage bIJNGUIImage2 = image as BIJNGUIImage;
				Util.SetSpriteRendererInfo(this.mSpriteRenderer, bIJNGUIImage2, spriteName, UIWidget.Pivot.Center);
			}
			// NORMAL and EDGE keep their renderer but hidden, so on this path those two kinds draw
			// nothing.
			switch (this.mKind)
			{
			case Def.TILE_KIND.NORMAL:
			case Def.TILE_KIND.EDGE:
				this.mSpriteRenderer.enabled = false;
				break;
			}
			// Clearing _meshRenderer and disabling any earlier PuzzleObject keeps a tile that
			// moved from an animated kind to a static one from still drawing its old animation.
			this._meshRenderer = null;
			if (this.mAnimeSprite != null)
			{
				this.mAnimeSprite.enabled = false;
			}
		}
	}

	/// <summary>
	/// Per-frame entry point. A pending Start request runs Start once before this frame's state
	/// step and is then cleared. CRUSHEND and any state not listed in the switch take no action
	/// here.
	/// </summary>
	public override void UpdateP()
	{
		if (this.mStartCallRequest)
		{
			this.Start();
			this.mStartCallRequest = false;
		}
		switch (this.mState)
		{
		case PuzzleTile.TILE_STATE.STAY:
			this.stateStay();
			break;
		case PuzzleTile.TILE_STATE.CRUSHWAIT:
			this.stateCrushWait();
			break;
		case PuzzleTile.TILE_STATE.CRUSH:
			this.stateCrush();
			break;
		case PuzzleTile.TILE_STATE.CRUSHEND:
			break;
		case PuzzleTile.TILE_STATE.CHANGEFORM:
			this.stateChangeForm();
			break;
		}
	}

	/// <summary>
	/// Two countdowns run while idle, and the form-change timer has priority: the crush timer only
	/// ticks once no form change is pending. When the form timer expires, changeForm receives the
	/// still-pending mCrushWaitTimer, so a queued crush survives the transformation. Example:
	/// mCrushWaitTimer 0.1 at 0.016 s per frame is 0.004 after six frames and -0.012 on the
	/// seventh, which fires BeginCrush.
	/// </summary>
	protected override void stateStay()
	{
		if (this.mFormChangeWaitTimer > 0f)
		{
			this.mFormChangeWaitTimer -= Time.deltaTime;
			if (this.mFormChangeWaitTimer <= 0f)
			{
				this.changeForm(this.mTargetKind, this.mTargetForm, this.mCrushWaitTimer, 0f, 0, false, false);
			}
		}
		else if (this.mCrushWaitTimer > 0f)
		{
			this.mCrushWaitTimer -= Time.deltaTime;
			if (this.mCrushWaitTimer <= 0f)
			{
				// The delayed crush keeps the stored mScore and mBombSize and asks for no
				// follow-up kind (NONE).
				this.mManager.BeginCrush(this, 0f, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, this.mScore, this.mBombSize);
			}
		}
	}

	/// <summary>
	/// Returns the tile to STAY and picks its resting animation in priority order. A pending bomb
	/// wait glows first. Cannons and lemonade glasses come next and show the idle animation for
	/// their kind, paused so it holds still. Anything else uses SetStayAnimation. mFallResistTime
	/// is cleared on every return to rest.
	/// </summary>
	public override void stay()
	{
		this.mFallResistTime = 0f;
		this.changeState(PuzzleTile.TILE_STATE.STAY);
		if (this.mBombWaitTimer > 0f)
		{
			this.changeAnime(Res.ANIMATION_INDEX.DROP_GLOW_BOM_WAIT, 0, false);
		}
		else if (this.isGun)
		{
			this.changeAnime(PuzzleAttribute.GetIdleGunAnimeIndex(this.mKind), 1, false);
			this.mAnimeSprite._sprite.Pause();
		}
		else if (this.isLemonadeGlass)
		{
			// LEMONADE_FINISH is skipped so it keeps whatever animation is already showing, such
			// as the finish animation started by the last crush.
			if (this.mKind != Def.TILE_KIND.LEMONADE_FINISH)
			{
				this.changeAnime(PuzzleAttribute.GetIdleLemonadeAnimeIndex(this.mKind), 1, false);
				this.mAnimeSprite._sprite.Pause();
			}
		}
		else
		{
			this.SetStayAnimation();
		}
	}

	/// <summary>
	/// Plays the visible result of one hit, chosen by the kind the tile has before it changes. The
	/// piece is counted in the GameMain puzzle record by its kind value on every call, including
	/// kinds with no case below, such as LEMONADE_FINISH. Kinds that are not listed play nothing
	/// further.
	/// </summary>
	protected override void stateCrushWaitSub_NormalExplosion()
	{
		SingletonMonoBehaviour<GameMain>.Instance.PuzzleRecord_Pieces_Inc((int)this.mKind);
		switch (this.mKind)
		{
		case Def.TILE_KIND.BLUE_PAPER:
			this.changeAnime(Res.ANIMATION_INDEX.DROP_EXPLOSION, 1, false);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_JELLY, -1, 1f);
			// Effects go under the manager root at the tile's x and y with z -2, not under the
			// tile itself, so they do not move with the tile.
			Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.EFFECT_JELLY_EXPLOSION, this.mManager.mRoot, new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, -2f), Vector3.one, 0f, 0f, true);
			this.CreateScoreEffect(0.5f, this.mScore);
			break;
		case Def.TILE_KIND.YELLOW_PAPER:
			// Layered kinds swap their sprite to the image at a fixed tile-data slot, picked by
			// the current form, and replay DROP_NORMAL so the next layer shows straight away.
			// Final layers such as BLUE_PAPER play DROP_EXPLOSION instead.
			Util.SetPuzzleObjectImageName(this.mAnimeSprite, (int)this.mGame.mTileData[14].imageIndecies[(int)this.mForm], Vector3.one, false);
			this.changeAnime(Res.ANIMATION_INDEX.DROP_NORMAL, 1, true);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_JELLY, -1, 1f);
			Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.EFFECT_JELLY_EXPLOSION, this.mManager.mRoot, new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, -2f), Vector3.one, 0f, 0f, true);
			this.CreateScoreEffect(0.5f, this.mScore);
			break;
		case Def.TILE_KIND.JELLY3:
			Util.SetPuzzleObjectImageName(this.mAnimeSprite, (int)this.mGame.mTileData[15].imageIndecies[(int)this.mForm], Vector3.one, false);
			this.changeAnime(Res.ANIMATION_INDEX.DROP_NORMAL, 1, true);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_JELLY, -1, 1f);
			Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.EFFECT_JELLY_EXPLOSION, this.mManager.mRoot, new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, -2f), Vector3.one, 0f, 0f, true);
			this.CreateScoreEffect(0.5f, this.mScore);
			break;
		// Last cookie layer: explosion animation and cookie effect, with no image swap.
		case Def.TILE_KIND.BROKEN_COOKIE:
			this.changeAnime(Res.ANIMATION_INDEX.DROP_EXPLOSION, 1, false);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_COOKIE1, -1, 1f);
			Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.EFFECT_COOKIE_EXPLOSION, this.mManager.mRoot, new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, -2f), Vector3.one, 0f, 0f, true);
			this.CreateScoreEffect(0f, this.mScore);
			break;
		case Def.TILE_KIND.COOKIE:
			Util.SetPuzzleObjectImageName(this.mAnimeSprite, (int)this.mGame.mTileData[16].imageIndecies[(int)this.mForm], Vector3.one, false);
			this.changeAnime(Res.ANIMATION_INDEX.DROP_NORMAL, 1, true);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_COOKIE2, -1, 1f);
			Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.EFFECT_COOKIE2_EXPLOSION, this.mManager.mRoot, new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, -2f), Vector3.one, 0f, 0f, true);
			this.CreateScoreEffect(0f, this.mScore);
			break;
		case Def.TILE_KIND.COOKIE2:
			Util.SetPuzzleObjectImageName(this.mAnimeSprite, (int)this.mGame.mTileData[17].imageIndecies[(int)this.mForm], Vector3.one, false);
			this.changeAnime(Res.ANIMATION_INDEX.DROP_NORMAL, 1, true);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_COOKIE2, -1, 1f);
			Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.EFFECT_BROKEN_WHITECHOCOLATE, this.mManager.mRoot, new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, -2f), Vector3.one, 0f, 0f, true);
			this.CreateScoreEffect(0f, this.mScore);
			break;
		// RIBBON marks its animation finished straight away, so stateCrush ends the crush on its
		// next step without waiting for a sprite animation.
		case Def.TILE_KIND.RIBBON:
			this.mAnimeFinished = true;
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_CHOCOLATE, -1, 1f);
			Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.EFFECT_RIBBON_EXPLOSION, this.mManager.mRoot, new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, -2f), Vector3.one, 0f, 0f, true);
			this.CreateScoreEffect(0.5f, this.mScore);
			break;
		case Def.TILE_KIND.RIBBON2:
			Util.SetPuzzleObjectImageName(this.mAnimeSprite, (int)this.mGame.mTileData[22].imageIndecies[(int)this.mForm], Vector3.one, false);
			this.changeAnime(Res.ANIMATION_INDEX.DROP_NORMAL, 1, true);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_CHOCOLATE, -1, 1f);
			Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.EFFECT_RIBBON2_EXPLOSION, this.mManager.mRoot, new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, -2f), Vector3.one, 0f, 0f, true);
			this.CreateScoreEffect(0.5f, this.mScore);
			break;
		// Water has no one-shot effect; only its own explosion animation, sound and score popup
		// play.
		case Def.TILE_KIND.WATER:
			this.changeAnime(Res.ANIMATION_INDEX.DROP_EXPLOSION, 1, false);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_WATER, -1, 1f);
			this.CreateScoreEffect(0f, this.mScore);
			break;
		// Grown-up stages one and two swap to a per-colour image and play a colour-specific growth
		// animation with the shared stage one-and-two sound.
		case Def.TILE_KIND.GROWN_UP_RED1:
			Util.SetPuzzleObjectImageName(this.mAnimeSprite, (int)this.mGame.mTileData[86].imageIndecies[(int)this.mForm], Vector3.one, false);
			this.changeAnime(Res.ANIMATION_INDEX.DROP_GROWNUP_A_12, 1, true);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_GROWNUP_1_2, -1, 1f);
			this.CreateScoreEffect(0f, this.mScore);
			break;
		case Def.TILE_KIND.GROWN_UP_RED2:
			Util.SetPuzzleObjectImageName(this.mAnimeSprite, (int)this.mGame.mTileData[87].imageIndecies[(int)this.mForm], Vector3.one, false);
			this.changeAnime(Res.ANIMATION_INDEX.DROP_GROWNUP_A_23, 1, true);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_GROWNUP_1_2, -1, 1f);
			this.CreateScoreEffect(0f, this.mScore);
			break;
		case Def.TILE_KIND.GROWN_UP_RED3:
			// The third grown-up stage shows one of two images. When the next kind is
			// GROWN_UP_FINISH it takes slot 97, which all four colours and GrownUpFinish share;
			// otherwise it takes another slot per colour. This matches the finish-or-loop choice
			// made in AttributeCrush.
			if (this.mNextKind == Def.TILE_KIND.GROWN_UP_FINISH)
			{
				Util.SetPuzzleObjectImageName(this.mAnimeSprite, (int)this.mGame.mTileData[97].imageIndecies[(int)this.mForm], Vector3.one, false);
			}
			else
			{
				Util.SetPuzzleObjectImageName(this.mAnimeSprite, (int)this.mGame.mTileData[85].imageIndecies[(int)this.mForm], Vector3.one, false);
			}
			this.changeAnime(Res.ANIMATION_INDEX.DROP_GROWNUP_A_34, 1, true);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_GROWNUP_3, -1, 1f);
			this.CreateScoreEffect(0f, this.mScore);
			break;
		case Def.TILE_KIND.GROWN_UP_BLUE1:
			Util.SetPuzzleObjectImageName(this.mAnimeSprite, (int)this.mGame.mTileData[89].imageIndecies[(int)this.mForm], Vector3.one, false);
			this.changeAnime(Res.ANIMATION_INDEX.DROP_GROWNUP_B_12, 1, true);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_GROWNUP_1_2, -1, 1f);
			this.CreateScoreEffect(0f, this.mScore);
			break;
		case Def.TILE_KIND.GROWN_UP_BLUE2:
			Util.SetPuzzleObjectImageName(this.mAnimeSprite, (int)this.mGame.mTileData[90].imageIndecies[(int)this.mForm], Vector3.one, false);
			this.changeAnime(Res.ANIMATION_INDEX.DROP_GROWNUP_B_23, 1, true);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_GROWNUP_1_2, -1, 1f);
			this.CreateScoreEffect(0f, this.mScore);
			break;
		case Def.TILE_KIND.GROWN_UP_BLUE3:
			if (this.mNextKind == Def.TILE_KIND.GROWN_UP_FINISH)
			{
				Util.SetPuzzleObjectImageName(this.mAnimeSprite, (int)this.mGame.mTileData[97].imageIndecies[(int)this.mForm], Vector3.one, false);
			}
			else
			{
				Util.SetPuzzleObjectImageName(this.mAnimeSprite, (int)this.mGame.mTileData[88].imageIndecies[(int)this.mForm], Vector3.one, false);
			}
			this.changeAnime(Res.ANIMATION_INDEX.DROP_GROWNUP_B_34, 1, true);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_GROWNUP_3, -1, 1f);
			this.CreateScoreEffect(0f, this.mScore);
			break;
		case Def.TILE_KIND.GROWN_UP_YELLOW1:
			Util.SetPuzzleObjectImageName(this.mAnimeSprite, (int)this.mGame.mTileData[92].imageIndecies[(int)this.mForm], Vector3.one, false);
			this.changeAnime(Res.ANIMATION_INDEX.DROP_GROWNUP_C_12, 1, true);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_GROWNUP_1_2, -1, 1f);
			this.CreateScoreEffect(0f, this.mScore);
			break;
		case Def.TILE_KIND.GROWN_UP_YELLOW2:
			Util.SetPuzzleObjectImageName(this.mAnimeSprite, (int)this.mGame.mTileData[93].imageIndecies[(int)this.mForm], Vector3.one, false);
			this.changeAnime(Res.ANIMATION_INDEX.DROP_GROWNUP_C_23, 1, true);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_GROWNUP_1_2, -1, 1f);
			this.CreateScoreEffect(0f, this.mScore);
			break;
		case Def.TILE_KIND.GROWN_UP_YELLOW3:
			if (this.mNextKind == Def.TILE_KIND.GROWN_UP_FINISH)
			{
				Util.SetPuzzleObjectImageName(this.mAnimeSprite, (int)this.mGame.mTileData[97].imageIndecies[(int)this.mForm], Vector3.one, false);
			}
			else
			{
				Util.SetPuzzleObjectImageName(this.mAnimeSprite, (int)this.mGame.mTileData[91].imageIndecies[(int)this.mForm], Vector3.one, false);
			}
			this.changeAnime(Res.ANIMATION_INDEX.DROP_GROWNUP_C_34, 1, true);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_GROWNUP_3, -1, 1f);
			this.CreateScoreEffect(0f, this.mScore);
			break;
		case Def.TILE_KIND.GROWN_UP_ORANGE1:
			Util.SetPuzzleObjectImageName(this.mAnimeSprite, (int)this.mGame.mTileData[95].imageIndecies[(int)this.mForm], Vector3.one, false);
			this.changeAnime(Res.ANIMATION_INDEX.DROP_GROWNUP_D_12, 1, true);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_GROWNUP_1_2, -1, 1f);
			this.CreateScoreEffect(0f, this.mScore);
			break;
		case Def.TILE_KIND.GROWN_UP_ORANGE2:
			Util.SetPuzzleObjectImageName(this.mAnimeSprite, (int)this.mGame.mTileData[96].imageIndecies[(int)this.mForm], Vector3.one, false);
			this.changeAnime(Res.ANIMATION_INDEX.DROP_GROWNUP_D_23, 1, true);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_GROWNUP_1_2, -1, 1f);
			this.CreateScoreEffect(0f, this.mScore);
			break;
		case Def.TILE_KIND.GROWN_UP_ORANGE3:
			if (this.mNextKind == Def.TILE_KIND.GROWN_UP_FINISH)
			{
				Util.SetPuzzleObjectImageName(this.mAnimeSprite, (int)this.mGame.mTileData[97].imageIndecies[(int)this.mForm], Vector3.one, false);
			}
			else
			{
				Util.SetPuzzleObjectImageName(this.mAnimeSprite, (int)this.mGame.mTileData[94].imageIndecies[(int)this.mForm], Vector3.one, false);
			}
			this.changeAnime(Res.ANIMATION_INDEX.DROP_GROWNUP_D_34, 1, true);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_GROWNUP_3, -1, 1f);
			this.CreateScoreEffect(0f, this.mScore);
			break;
		// The first two lemonade hits only animate and play sound, with no score popup, matching
		// their zero score in AttributeCrush.
		case Def.TILE_KIND.LEMONADE1:
			this.changeAnime(Res.ANIMATION_INDEX.LEMONADE_ADD_01, 1, true);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_LEMONADE_1_2, -1, 1f);
			break;
		case Def.TILE_KIND.LEMONADE2:
			this.changeAnime(Res.ANIMATION_INDEX.LEMONADE_ADD_12, 1, true);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_LEMONADE_1_2, -1, 1f);
			break;
		case Def.TILE_KIND.LEMONADE3:
			this.changeAnime(Res.ANIMATION_INDEX.LEMONADE_ADD_23, 1, true);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_LEMONADE_3, -1, 1f);
			this.CreateScoreEffect(0f, this.mScore);
			// LEMONADE3 also adds one reserved crush for itself. stateCrush leaves the animation
			// alone while that count is exactly 1 on LEMONADE3, and stateChangeForm later spends
			// it, so this hit chains straight into the LEMONADE4 crush without another match.
			this.mReserveCrush++;
			break;
		case Def.TILE_KIND.LEMONADE4:
			// When IsLemonadeCollected(0) holds, the finish animation plays and the crush is
			// marked finished at once; otherwise the glass plays its return animation.
			if (this.mManager.IsLemonadeCollected(0))
			{
				this.changeAnime(Res.ANIMATION_INDEX.LEMONADE_ADD_FINISH, 0, true);
				this.mAnimeFinished = true;
			}
			else
			{
				this.changeAnime(Res.ANIMATION_INDEX.LEMONADE_RETURN_23, 1, true);
			}
			break;
		case Def.TILE_KIND.LEMONADE_FINISH:
			break;
		// Candy factory stages reuse the grown-up sounds, with stage three using the stage-three
		// sound.
		case Def.TILE_KIND.CANDY_FACTORY1:
			Util.SetPuzzleObjectImageName(this.mAnimeSprite, (int)this.mGame.mTileData[127].imageIndecies[(int)this.mForm], Vector3.one, false);
			this.changeAnime(Res.ANIMATION_INDEX.CANDY_FACTORY1_2, 1, true);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_GROWNUP_1_2, -1, 1f);
			this.CreateScoreEffect(0f, this.mScore);
			break;
		case Def.TILE_KIND.CANDY_FACTORY2:
			Util.SetPuzzleObjectImageName(this.mAnimeSprite, (int)this.mGame.mTileData[128].imageIndecies[(int)this.mForm], Vector3.one, false);
			this.changeAnime(Res.ANIMATION_INDEX.CANDY_FACTORY2_3, 1, true);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_GROWNUP_1_2, -1, 1f);
			this.CreateScoreEffect(0f, this.mScore);
			break;
		case Def.TILE_KIND.CANDY_FACTORY3:
			Util.SetPuzzleObjectImageName(this.mAnimeSprite, (int)this.mGame.mTileData[129].imageIndecies[(int)this.mForm], Vector3.one, false);
			this.changeAnime(Res.ANIMATION_INDEX.CANDY_FACTORY3_4, 1, true);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_GROWNUP_3, -1, 1f);
			this.CreateScoreEffect(0f, this.mScore);
			break;
		case Def.TILE_KIND.COLLECTCOOCKIE1:
			this.changeAnime(Res.ANIMATION_INDEX.DROP_EXPLOSION, 1, false);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_COOKIE1, -1, 1f);
			Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.EFFECT_COOKIE_EXPLOSION, this.mManager.mRoot, new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, -2f), Vector3.one, 0f, 0f, true);
			this.CreateScoreEffect(0f, this.mScore);
			break;
		case Def.TILE_KIND.COLLECTCOOCKIE2:
			Util.SetPuzzleObjectImageName(this.mAnimeSprite, (int)this.mGame.mTileData[132].imageIndecies[(int)this.mForm], Vector3.one, false);
			this.changeAnime(Res.ANIMATION_INDEX.DROP_NORMAL, 1, true);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_COOKIE2, -1, 1f);
			Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.EFFECT_COOKIE2_EXPLOSION, this.mManager.mRoot, new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, -2f), Vector3.one, 0f, 0f, true);
			this.CreateScoreEffect(0f, this.mScore);
			break;
		case Def.TILE_KIND.COLLECTCOOCKIE3:
			Util.SetPuzzleObjectImageName(this.mAnimeSprite, (int)this.mGame.mTileData[133].imageIndecies[(int)this.mForm], Vector3.one, false);
			this.changeAnime(Res.ANIMATION_INDEX.DROP_NORMAL, 1, true);
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_COOKIE2, -1, 1f);
			Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.EFFECT_BROKEN_WHITECHOCOLATE, this.mManager.mRoot, new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, -2f), Vector3.one, 0f, 0f, true);
			this.CreateScoreEffect(0f, this.mScore);
			break;
		// The flower only sets the finished flag and shows a score; no animation or sound plays
		// here.
		case Def.TILE_KIND.BUTTERFLYFLOWER:
			this.mAnimeFinished = true;
			this.CreateScoreEffect(0.5f, this.mScore);
			break;
		}
	}

	/// <summary>
	/// Applies one hit and reports whether a crush was started. Outside STAY nothing starts;
	/// grown-up, lemonade and unfinished candy-factory tiles instead add the hit to mReserveCrush
	/// for later replay, and false is returned. In STAY each kind crushes toward its next kind with
	/// a fixed score: paper layers 250; cookies, ribbons, water and the first two grown-up stages
	/// 30; grown-up stage three and the flower 100; LEMONADE3 2500; other lemonade and candy stages
	/// 0.
	/// </summary>
	public bool AttributeCrush(float timer, bool side = false)
	{
		if (this.mState != PuzzleTile.TILE_STATE.STAY)
		{
			if (this.isGrownUp)
			{
				this.mReserveCrush++;
			}
			if (this.isLemonadeGlass)
			{
				this.mReserveCrush++;
			}
			if (this.isCandyFactory_Unfinished)
			{
				this.mReserveCrush++;
			}
			return false;
		}
		switch (this.mKind)
		{
		case Def.TILE_KIND.BLUE_PAPER:
			// When side is true, paper layers and ribbons ignore the hit and fall through to
			// return false. Cookies, water and the other kinds crush whatever side says.
			if (!side)
			{
				this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 250, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, 0);
				return true;
			}
			break;
		case Def.TILE_KIND.YELLOW_PAPER:
			if (!side)
			{
				this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 250, Def.TILE_KIND.BLUE_PAPER, Def.TILE_FORM.NORMAL, 0);
				return true;
			}
			break;
		case Def.TILE_KIND.JELLY3:
			if (!side)
			{
				this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 250, Def.TILE_KIND.YELLOW_PAPER, Def.TILE_FORM.NORMAL, 0);
				return true;
			}
			break;
		case Def.TILE_KIND.BROKEN_COOKIE:
			this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, 0);
			return true;
		case Def.TILE_KIND.COOKIE:
			this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.BROKEN_COOKIE, Def.TILE_FORM.NORMAL, 0);
			return true;
		case Def.TILE_KIND.COOKIE2:
			this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.COOKIE, Def.TILE_FORM.NORMAL, 0);
			return true;
		case Def.TILE_KIND.RIBBON:
			if (!side)
			{
				this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, 0);
				return true;
			}
			break;
		case Def.TILE_KIND.RIBBON2:
			if (!side)
			{
				this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.RIBBON, Def.TILE_FORM.NORMAL, 0);
				return true;
			}
			break;
		case Def.TILE_KIND.WATER:
			this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, 0);
			return true;
		// The switch fires the guns through the manager only when they are neither fired nor
		// locked, and it returns false because the switch itself is not crushed. A press while the
		// guns are fired or locked does nothing.
		case Def.TILE_KIND.GUN_SWICTH:
			if (!this.mManager.mGunFired && !this.mManager.mGunLocked)
			{
				this.mManager.GunFire();
				this.changeAnimeGunSwitch(Res.ANIMATION_INDEX.CANNON_SWITCH_TRG, 1, true);
				this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_ROCKET_SWITCH, -1, 1f);
				return false;
			}
			break;
		case Def.TILE_KIND.GROWN_UP_RED1:
			this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.GROWN_UP_RED2, Def.TILE_FORM.NORMAL, 0);
			return true;
		case Def.TILE_KIND.GROWN_UP_RED2:
			this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.GROWN_UP_RED3, Def.TILE_FORM.NORMAL, 0);
			return true;
		case Def.TILE_KIND.GROWN_UP_RED3:
			// When IsGrownUpCollected is true for this stage-three kind, the piece moves to
			// GROWN_UP_FINISH and SameGrownUpCrush is called with it. Otherwise it scores 100 and
			// goes back to stage one, so a grown-up piece cycles through stages one, two and three
			// until that check passes.
			if (this.mManager.IsGrownUpCollected(Def.TILE_KIND.GROWN_UP_RED3))
			{
				this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 100, Def.TILE_KIND.GROWN_UP_FINISH, Def.TILE_FORM.NORMAL, 0);
				this.mManager.SameGrownUpCrush(this);
			}
			else
			{
				this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 100, Def.TILE_KIND.GROWN_UP_RED1, Def.TILE_FORM.NORMAL, 0);
			}
			return true;
		case Def.TILE_KIND.GROWN_UP_BLUE1:
			this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.GROWN_UP_BLUE2, Def.TILE_FORM.NORMAL, 0);
			return true;
		case Def.TILE_KIND.GROWN_UP_BLUE2:
			this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.GROWN_UP_BLUE3, Def.TILE_FORM.NORMAL, 0);
			return true;
		case Def.TILE_KIND.GROWN_UP_BLUE3:
			if (this.mManager.IsGrownUpCollected(Def.TILE_KIND.GROWN_UP_BLUE3))
			{
				this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 100, Def.TILE_KIND.GROWN_UP_FINISH, Def.TILE_FORM.NORMAL, 0);
				this.mManager.SameGrownUpCrush(this);
			}
			else
			{
				this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 100, Def.TILE_KIND.GROWN_UP_BLUE1, Def.TILE_FORM.NORMAL, 0);
			}
			return true;
		case Def.TILE_KIND.GROWN_UP_YELLOW1:
			this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.GROWN_UP_YELLOW2, Def.TILE_FORM.NORMAL, 0);
			return true;
		case Def.TILE_KIND.GROWN_UP_YELLOW2:
			this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.GROWN_UP_YELLOW3, Def.TILE_FORM.NORMAL, 0);
			return true;
		case Def.TILE_KIND.GROWN_UP_YELLOW3:
			if (this.mManager.IsGrownUpCollected(Def.TILE_KIND.GROWN_UP_YELLOW3))
			{
				this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 100, Def.TILE_KIND.GROWN_UP_FINISH, Def.TILE_FORM.NORMAL, 0);
				this.mManager.SameGrownUpCrush(this);
			}
			else
			{
				this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 100, Def.TILE_KIND.GROWN_UP_YELLOW1, Def.TILE_FORM.NORMAL, 0);
			}
			return true;
		case Def.TILE_KIND.GROWN_UP_ORANGE1:
			this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.GROWN_UP_ORANGE2, Def.TILE_FORM.NORMAL, 0);
			return true;
		case Def.TILE_KIND.GROWN_UP_ORANGE2:
			this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.GROWN_UP_ORANGE3, Def.TILE_FORM.NORMAL, 0);
			return true;
		case Def.TILE_KIND.GROWN_UP_ORANGE3:
			if (this.mManager.IsGrownUpCollected(Def.TILE_KIND.GROWN_UP_ORANGE3))
			{
				this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 100, Def.TILE_KIND.GROWN_UP_FINISH, Def.TILE_FORM.NORMAL, 0);
				this.mManager.SameGrownUpCrush(this);
			}
			else
			{
				this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 100, Def.TILE_KIND.GROWN_UP_ORANGE1, Def.TILE_FORM.NORMAL, 0);
			}
			return true;
		case Def.TILE_KIND.LEMONADE1:
			this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 0, Def.TILE_KIND.LEMONADE2, Def.TILE_FORM.NORMAL, 0);
			return true;
		case Def.TILE_KIND.LEMONADE2:
			this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 0, Def.TILE_KIND.LEMONADE3, Def.TILE_FORM.NORMAL, 0);
			return true;
		case Def.TILE_KIND.LEMONADE3:
			this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 2500, Def.TILE_KIND.LEMONADE4, Def.TILE_FORM.NORMAL, 0);
			return true;
		case Def.TILE_KIND.LEMONADE4:
			// Same collected check as the explosion step: finish when IsLemonadeCollected(0)
			// holds, otherwise restart at LEMONADE1.
			if (this.mManager.IsLemonadeCollected(0))
			{
				this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 0, Def.TILE_KIND.LEMONADE_FINISH, Def.TILE_FORM.NORMAL, 0);
			}
			else
			{
				this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 0, Def.TILE_KIND.LEMONADE1, Def.TILE_FORM.NORMAL, 0);
			}
			return true;
		// LEMONADE_FINISH takes no further hits and reports false.
		case Def.TILE_KIND.LEMONADE_FINISH:
			break;
		case Def.TILE_KIND.CANDY_FACTORY1:
			// Candy factory stages advance only while IsGameFinished is false. CANDY_FACTORY4 has
			// no case and is never crushed here.
			if (!this.mManager.IsGameFinished())
			{
				this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 0, Def.TILE_KIND.CANDY_FACTORY2, Def.TILE_FORM.NORMAL, 0);
				return true;
			}
			break;
		case Def.TILE_KIND.CANDY_FACTORY2:
			if (!this.mManager.IsGameFinished())
			{
				this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 0, Def.TILE_KIND.CANDY_FACTORY3, Def.TILE_FORM.NORMAL, 0);
				return true;
			}
			break;
		case Def.TILE_KIND.CANDY_FACTORY3:
			if (!this.mManager.IsGameFinished())
			{
				this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 0, Def.TILE_KIND.CANDY_FACTORY4, Def.TILE_FORM.NORMAL, 0);
				return true;
			}
			break;
		case Def.TILE_KIND.COLLECTCOOCKIE1:
			this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, 0);
			return true;
		case Def.TILE_KIND.COLLECTCOOCKIE2:
			this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.COLLECTCOOCKIE1, Def.TILE_FORM.NORMAL, 0);
			return true;
		case Def.TILE_KIND.COLLECTCOOCKIE3:
			this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.COLLECTCOOCKIE2, Def.TILE_FORM.NORMAL, 0);
			return true;
		// The flower becomes NONBUTTERFLYFLOWER and scores 100.
		case Def.TILE_KIND.BUTTERFLYFLOWER:
			this.crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 100, Def.TILE_KIND.NONBUTTERFLYFLOWER, Def.TILE_FORM.NORMAL, 0);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Ends the crush once mAnimeFinished is set. For grown-up and unfinished candy-factory tiles
	/// with hits waiting, the current animation is ended early through OnAnimationFinished, so
	/// queued hits play without waiting. Lemonade glasses do the same, except when the only waiting
	/// hit is the one LEMONADE3 added for itself, which lets that animation play in full.
	/// </summary>
	protected override void stateCrush()
	{
		if (this.isGrownUp || this.isCandyFactory_Unfinished)
		{
			if (this.mReserveCrush > 0)
			{
				this.OnAnimationFinished(this.mAnimeSprite._sprite);
			}
		}
		else if (this.isLemonadeGlass)
		{
			if (this.mReserveCrush != 1 || this.mKind != Def.TILE_KIND.LEMONADE3)
			{
				if (this.mReserveCrush > 0)
				{
					this.OnAnimationFinished(this.mAnimeSprite._sprite);
				}
			}
		}
		if (this.mAnimeFinished)
		{
			this.changeState(PuzzleTile.TILE_STATE.CRUSHEND);
		}
	}

	/// <summary>
	/// Waits for mAnimeFinished, then commits the target form and kind; a NONE target keeps the
	/// current kind. It refreshes the judgement conditions and resets z to the new kind's depth.
	/// After stay() picks the resting animation, one reserved hit is spent by beginning the next
	/// crush at once, with the same targets and scores AttributeCrush uses.
	/// </summary>
	protected override void stateChangeForm()
	{
		if (this.mAnimeFinished)
		{
			if (this.mForm != this.mTargetForm)
			{
				this.setForm(this.mTargetForm);
			}
			if (this.mTargetKind != Def.TILE_KIND.NONE)
			{
				this.setKind(this.mTargetKind);
			}
			this.UpdateJudgementConditionFromKindForm();
			// Depth is recomputed from the new kind; otherwise a RIBBON2 that became RIBBON would
			// keep z -1.1 instead of -1.
			base.transform.localPosition = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, PuzzleAttribute.GetDefaultKindZ(this.mKind));
			this.stay();
			// Example: a GROWN_UP_RED1 is hit twice, the second hit landing while it is still
			// crushing, so mReserveCrush holds 1. When the tile reaches this point as
			// GROWN_UP_RED2, the count falls to 0 and BeginCrush moves it on to GROWN_UP_RED3 for
			// 30 points.
			if ((this.isGrownUp || this.isButterflyFlower || this.isCandyFactory_Unfinished) && this.mReserveCrush > 0)
			{
				// Zero delay, so the reserved hit begins on this same frame.
				float num = 0f;
				this.mReserveCrush--;
				switch (this.mKind)
				{
				case Def.TILE_KIND.GROWN_UP_RED1:
					this.mManager.BeginCrush(this, num, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.GROWN_UP_RED2, Def.TILE_FORM.NORMAL, 30, 0);
					break;
				case Def.TILE_KIND.GROWN_UP_RED2:
					this.mManager.BeginCrush(this, num, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.GROWN_UP_RED3, Def.TILE_FORM.NORMAL, 30, 0);
					break;
				case Def.TILE_KIND.GROWN_UP_RED3:
					if (this.mManager.IsGrownUpCollected(Def.TILE_KIND.GROWN_UP_RED3))
					{
						this.mManager.BeginCrush(this, num, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.GROWN_UP_FINISH, Def.TILE_FORM.NORMAL, 100, 0);
						this.mManager.SameGrownUpCrush(this);
					}
					else
					{
						this.mManager.BeginCrush(this, num, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.GROWN_UP_RED1, Def.TILE_FORM.NORMAL, 100, 0);
					}
					break;
				case Def.TILE_KIND.GROWN_UP_BLUE1:
					this.mManager.BeginCrush(this, num, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.GROWN_UP_BLUE2, Def.TILE_FORM.NORMAL, 30, 0);
					break;
				case Def.TILE_KIND.GROWN_UP_BLUE2:
					this.mManager.BeginCrush(this, num, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.GROWN_UP_BLUE3, Def.TILE_FORM.NORMAL, 30, 0);
					break;
				case Def.TILE_KIND.GROWN_UP_BLUE3:
					if (this.mManager.IsGrownUpCollected(Def.TILE_KIND.GROWN_UP_BLUE3))
					{
						this.mManager.BeginCrush(this, num, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.GROWN_UP_FINISH, Def.TILE_FORM.NORMAL, 100, 0);
						this.mManager.SameGrownUpCrush(this);
					}
					else
					{
						this.mManager.BeginCrush(this, num, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.GROWN_UP_BLUE1, Def.TILE_FORM.NORMAL, 100, 0);
					}
					break;
				case Def.TILE_KIND.GROWN_UP_YELLOW1:
					this.mManager.BeginCrush(this, num, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.GROWN_UP_YELLOW2, Def.TILE_FORM.NORMAL, 30, 0);
					break;
				case Def.TILE_KIND.GROWN_UP_YELLOW2:
					this.mManager.BeginCrush(this, num, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.GROWN_UP_YELLOW3, Def.TILE_FORM.NORMAL, 30, 0);
					break;
				case Def.TILE_KIND.GROWN_UP_YELLOW3:
					if (this.mManager.IsGrownUpCollected(Def.TILE_KIND.GROWN_UP_YELLOW3))
					{
						this.mManager.BeginCrush(this, num, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.GROWN_UP_FINISH, Def.TILE_FORM.NORMAL, 100, 0);
						this.mManager.SameGrownUpCrush(this);
					}
					else
					{
						this.mManager.BeginCrush(this, num, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.GROWN_UP_YELLOW1, Def.TILE_FORM.NORMAL, 100, 0);
					}
					break;
				case Def.TILE_KIND.GROWN_UP_ORANGE1:
					this.mManager.BeginCrush(this, num, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.GROWN_UP_ORANGE2, Def.TILE_FORM.NORMAL, 30, 0);
					break;
				case Def.TILE_KIND.GROWN_UP_ORANGE2:
					this.mManager.BeginCrush(this, num, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.GROWN_UP_ORANGE3, Def.TILE_FORM.NORMAL, 30, 0);
					break;
				case Def.TILE_KIND.GROWN_UP_ORANGE3:
					if (this.mManager.IsGrownUpCollected(Def.TILE_KIND.GROWN_UP_ORANGE3))
					{
						this.mManager.BeginCrush(this, num, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.GROWN_UP_FINISH, Def.TILE_FORM.NORMAL, 100, 0);
						this.mManager.SameGrownUpCrush(this);
					}
					else
					{
						this.mManager.BeginCrush(this, num, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.GROWN_UP_ORANGE1, Def.TILE_FORM.NORMAL, 100, 0);
					}
					break;
				case Def.TILE_KIND.CANDY_FACTORY1:
					this.mManager.BeginCrush(this, num, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.CANDY_FACTORY2, Def.TILE_FORM.NORMAL, 0, 0);
					break;
				case Def.TILE_KIND.CANDY_FACTORY2:
					this.mManager.BeginCrush(this, num, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.CANDY_FACTORY3, Def.TILE_FORM.NORMAL, 0, 0);
					break;
				case Def.TILE_KIND.CANDY_FACTORY3:
					this.mManager.BeginCrush(this, num, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.CANDY_FACTORY4, Def.TILE_FORM.NORMAL, 0, 0);
					break;
				}
			}
			else if (this.isLemonadeGlass && this.mReserveCrush > 0)
			{
				float num2 = 0f;
				this.mReserveCrush--;
				switch (this.mKind)
				{
				case Def.TILE_KIND.LEMONADE1:
					this.mManager.BeginCrush(this, num2, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.LEMONADE2, Def.TILE_FORM.NORMAL, 0, 0);
					break;
				case Def.TILE_KIND.LEMONADE2:
					this.mManager.BeginCrush(this, num2, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.LEMONADE3, Def.TILE_FORM.NORMAL, 0, 0);
					break;
				case Def.TILE_KIND.LEMONADE3:
					this.mManager.BeginCrush(this, num2, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.LEMONADE4, Def.TILE_FORM.NORMAL, 2500, 0);
					break;
				case Def.TILE_KIND.LEMONADE4:
					if (this.mManager.IsLemonadeCollected(0))
					{
						this.mManager.BeginCrush(this, num2, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.LEMONADE_FINISH, Def.TILE_FORM.NORMAL, 0, 0);
					}
					else
					{
						this.mManager.BeginCrush(this, num2, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.LEMONADE1, Def.TILE_FORM.NORMAL, 0, 0);
					}
					break;
				case Def.TILE_KIND.LEMONADE_FINISH:
					break;
				}
			}
		}
	}

	/// <summary>
	/// Gives the resting z depth for each kind. Unlisted kinds and the three paper layers keep 10,
	/// and NORMAL and EDGE sit at 12. Water is at 0. Cookies, RIBBON, grown-up, candy factory,
	/// flower and SPOWNCOTTONCANDY are at -1. RIBBON2 is at -1.1, guns -1.2, warps -2 and lemonade
	/// -2.1.
	/// </summary>
	public static float GetDefaultKindZ(Def.TILE_KIND _kind)
	{
		float result = 10f;
		switch (_kind)
		{
		case Def.TILE_KIND.NORMAL:
		case Def.TILE_KIND.EDGE:
			result = 12f;
			break;
		case Def.TILE_KIND.BLUE_PAPER:
		case Def.TILE_KIND.YELLOW_PAPER:
		case Def.TILE_KIND.JELLY3:
			break;
		case Def.TILE_KIND.COOKIE:
		case Def.TILE_KIND.COOKIE2:
		case Def.TILE_KIND.BROKEN_COOKIE:
		case Def.TILE_KIND.COLLECTCOOCKIE1:
		case Def.TILE_KIND.COLLECTCOOCKIE2:
		case Def.TILE_KIND.COLLECTCOOCKIE3:
			result = -1f;
			break;
		case Def.TILE_KIND.RIBBON:
			result = -1f;
			break;
		case Def.TILE_KIND.RIBBON2:
			result = -1.1f;
			break;
		case Def.TILE_KIND.WARP_IN0:
		case Def.TILE_KIND.WARP_IN1:
		case Def.TILE_KIND.WARP_IN2:
		case Def.TILE_KIND.WARP_IN3:
		case Def.TILE_KIND.WARP_IN4:
		case Def.TILE_KIND.WARP_IN5:
		case Def.TILE_KIND.WARP_IN6:
		case Def.TILE_KIND.WARP_IN7:
		case Def.TILE_KIND.WARP_IN8:
		case Def.TILE_KIND.WARP_IN9:
		case Def.TILE_KIND.WARP_IN10:
		case Def.TILE_KIND.WARP_IN11:
		case Def.TILE_KIND.WARP_IN12:
		case Def.TILE_KIND.WARP_IN13:
		case Def.TILE_KIND.WARP_IN14:
		case Def.TILE_KIND.WARP_IN15:
		case Def.TILE_KIND.WARP_IN16:
		case Def.TILE_KIND.WARP_IN17:
		case Def.TILE_KIND.WARP_IN18:
		case Def.TILE_KIND.WARP_IN19:
		case Def.TILE_KIND.WARP_OUT0:
		case Def.TILE_KIND.WARP_OUT1:
		case Def.TILE_KIND.WARP_OUT2:
		case Def.TILE_KIND.WARP_OUT3:
		case Def.TILE_KIND.WARP_OUT4:
		case Def.TILE_KIND.WARP_OUT5:
		case Def.TILE_KIND.WARP_OUT6:
		case Def.TILE_KIND.WARP_OUT7:
		case Def.TILE_KIND.WARP_OUT8:
		case Def.TILE_KIND.WARP_OUT9:
		case Def.TILE_KIND.WARP_OUT10:
		case Def.TILE_KIND.WARP_OUT11:
		case Def.TILE_KIND.WARP_OUT12:
		case Def.TILE_KIND.WARP_OUT13:
		case Def.TILE_KIND.WARP_OUT14:
		case Def.TILE_KIND.WARP_OUT15:
		case Def.TILE_KIND.WARP_OUT16:
		case Def.TILE_KIND.WARP_OUT17:
		case Def.TILE_KIND.WARP_OUT18:
		case Def.TILE_KIND.WARP_OUT19:
			result = -2f;
			break;
		case Def.TILE_KIND.WATER:
			result = 0f;
			break;
		case Def.TILE_KIND.GUN_SWICTH:
		case Def.TILE_KIND.GUN_U:
		case Def.TILE_KIND.GUN_R:
		case Def.TILE_KIND.GUN_D:
		case Def.TILE_KIND.GUN_L:
			result = -1.2f;
			break;
		case Def.TILE_KIND.LEMONADE1:
		case Def.TILE_KIND.LEMONADE2:
		case Def.TILE_KIND.LEMONADE3:
		case Def.TILE_KIND.LEMONADE4:
		case Def.TILE_KIND.LEMONADE_FINISH:
			result = -2.1f;
			break;
		case Def.TILE_KIND.GROWN_UP_RED1:
		case Def.TILE_KIND.GROWN_UP_RED2:
		case Def.TILE_KIND.GROWN_UP_RED3:
		case Def.TILE_KIND.GROWN_UP_BLUE1:
		case Def.TILE_KIND.GROWN_UP_BLUE2:
		case Def.TILE_KIND.GROWN_UP_BLUE3:
		case Def.TILE_KIND.GROWN_UP_YELLOW1:
		case Def.TILE_KIND.GROWN_UP_YELLOW2:
		case Def.TILE_KIND.GROWN_UP_YELLOW3:
		case Def.TILE_KIND.GROWN_UP_ORANGE1:
		case Def.TILE_KIND.GROWN_UP_ORANGE2:
		case Def.TILE_KIND.GROWN_UP_ORANGE3:
		case Def.TILE_KIND.CANDY_FACTORY1:
		case Def.TILE_KIND.CANDY_FACTORY2:
		case Def.TILE_KIND.CANDY_FACTORY3:
		case Def.TILE_KIND.CANDY_FACTORY4:
		case Def.TILE_KIND.BUTTERFLYFLOWER:
			result = -1f;
			break;
		case Def.TILE_KIND.SPOWNCOTTONCANDY:
			result = -1f;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reports whether the state actually changed; setting the current state again returns false
	/// and has no other effect.
	/// </summary>
	protected override bool changeState(PuzzleTile.TILE_STATE newState)
	{
		if (this.mState == newState)
		{
			return false;
		}
		this.mState = newState;
		return true;
	}

	/// <summary>
	/// Only water reacts, switching to its entry animation.
	/// </summary>
	protected override void OnEnter()
	{
		if (this.mKind == Def.TILE_KIND.WATER)
		{
			this.changeAnime(Res.ANIMATION_INDEX.EFFECT_WATER_ENTRY, 1, false);
		}
	}

	/// <summary>
	/// Maps a cannon kind to a z angle in degrees: GUN_U 0, GUN_R 270, GUN_D 180, GUN_L 90. FireGun
	/// uses the same angles for its launch effect, and any other kind gets 0.
	/// </summary>
	public static float GetRotateGun(Def.TILE_KIND _kind)
	{
		switch (_kind)
		{
		case Def.TILE_KIND.GUN_U:
		default:
			return 0f;
		case Def.TILE_KIND.GUN_R:
			return 270f;
		case Def.TILE_KIND.GUN_D:
			return 180f;
		case Def.TILE_KIND.GUN_L:
			return 90f;
		}
	}

	/// <summary>
	/// Cycles a cannon through GUN_U, GUN_R, GUN_D, GUN_L and back to GUN_U, using changeForm with
	/// no crush wait. Any running iTween on the object is stopped first so that an earlier tween
	/// does not keep moving it. Non-gun tiles return at once, and a gun kind outside the four
	/// directions is treated like GUN_U.
	/// </summary>
	public void RotateGun()
	{
		if (!this.isGun)
		{
			return;
		}
		float angle_z = 0f;
		switch (this.mKind)
		{
		case Def.TILE_KIND.GUN_U:
		default:
			iTween.Stop(base.gameObject);
			this.changeForm(Def.TILE_KIND.GUN_R, Def.TILE_FORM.NORMAL, 0f, angle_z, 0, false, false);
			break;
		case Def.TILE_KIND.GUN_R:
			iTween.Stop(base.gameObject);
			this.changeForm(Def.TILE_KIND.GUN_D, Def.TILE_FORM.NORMAL, 0f, angle_z, 0, false, false);
			break;
		case Def.TILE_KIND.GUN_D:
			iTween.Stop(base.gameObject);
			this.changeForm(Def.TILE_KIND.GUN_L, Def.TILE_FORM.NORMAL, 0f, angle_z, 0, false, false);
			break;
		case Def.TILE_KIND.GUN_L:
			iTween.Stop(base.gameObject);
			this.changeForm(Def.TILE_KIND.GUN_U, Def.TILE_FORM.NORMAL, 0f, angle_z, 0, false, false);
			break;
		}
	}

	/// <summary>
	/// Plays the launch animation for the cannon's direction and creates a launch effect at z -3,
	/// rotated by the same angle as GetRotateGun. A RocketHitMarshmallow child is created and given
	/// the effect, the length and the manager root only when an effect was made and
	/// marshMallowLength is positive. Zero or negative lengths, and non-gun kinds, spawn nothing.
	/// </summary>
	public void FireGun(int marshMallowLength)
	{
		OneShotAnime oneShotAnime = null;
		switch (this.mKind)
		{
		case Def.TILE_KIND.GUN_U:
			this.changeAnime(Res.ANIMATION_INDEX.CANNON_LAUNCH_N, 1, true);
			oneShotAnime = Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.EFFECT_CANNON_LAUNCH, this.mManager.mRoot, new Vector3(this._transform.localPosition.x, this._transform.localPosition.y, -3f), Vector3.one, 0f, 0f, true);
			break;
		case Def.TILE_KIND.GUN_R:
			this.changeAnime(Res.ANIMATION_INDEX.CANNON_LAUNCH_E, 1, true);
			oneShotAnime = Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.EFFECT_CANNON_LAUNCH, this.mManager.mRoot, new Vector3(this._transform.localPosition.x, this._transform.localPosition.y, -3f), Vector3.one, 270f, 0f, true);
			break;
		case Def.TILE_KIND.GUN_D:
			this.changeAnime(Res.ANIMATION_INDEX.CANNON_LAUNCH_S, 1, true);
			oneShotAnime = Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.EFFECT_CANNON_LAUNCH, this.mManager.mRoot, new Vector3(this._transform.localPosition.x, this._transform.localPosition.y, -3f), Vector3.one, 180f, 0f, true);
			break;
		case Def.TILE_KIND.GUN_L:
			this.changeAnime(Res.ANIMATION_INDEX.CANNON_LAUNCH_W, 1, true);
			oneShotAnime = Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.EFFECT_CANNON_LAUNCH, this.mManager.mRoot, new Vector3(this._transform.localPosition.x, this._transform.localPosition.y, -3f), Vector3.one, 90f, 0f, true);
			break;
		}
		if (oneShotAnime != null && marshMallowLength > 0)
		{
			RocketHitMarshmallow rocketHitMarshmallow = Util.CreateGameObject("RocketHitMarshMallow", base.gameObject).AddComponent<RocketHitMarshmallow>();
			rocketHitMarshmallow.Init(oneShotAnime, marshMallowLength, this.mManager.mRoot);
		}
	}

	/// <summary>
	/// Restarts the idle animation for the current direction; unlike stay(), it does not pause it
	/// afterwards.
	/// </summary>
	public void ReChargeGun()
	{
		this.changeAnime(PuzzleAttribute.GetIdleGunAnimeIndex(this.mKind), 1, true);
	}

	/// <summary>
	/// Kinds other than the four directions fall back to the GUN_U idle.
	/// </summary>
	public static Res.ANIMATION_INDEX GetIdleGunAnimeIndex(Def.TILE_KIND _kind)
	{
		switch (_kind)
		{
		case Def.TILE_KIND.GUN_U:
		default:
			return Res.ANIMATION_INDEX.CANNON_IDLE_N;
		case Def.TILE_KIND.GUN_R:
			return Res.ANIMATION_INDEX.CANNON_IDLE_E;
		case Def.TILE_KIND.GUN_D:
			return Res.ANIMATION_INDEX.CANNON_IDLE_S;
		case Def.TILE_KIND.GUN_L:
			return Res.ANIMATION_INDEX.CANNON_IDLE_W;
		}
	}

	public void AnimGenerateBaloon()
	{
		this.changeAnime(Res.ANIMATION_INDEX.BALOONSTAND_GENE, 1, true);
	}

	/// <summary>
	/// Each lemonade stage maps to its idle animation; LEMONADE_FINISH maps to the finish
	/// animation, and unknown kinds get the first idle.
	/// </summary>
	public static Res.ANIMATION_INDEX GetIdleLemonadeAnimeIndex(Def.TILE_KIND _kind)
	{
		switch (_kind)
		{
		case Def.TILE_KIND.LEMONADE1:
		default:
			return Res.ANIMATION_INDEX.LEMONADE_IDEL_00;
		case Def.TILE_KIND.LEMONADE2:
			return Res.ANIMATION_INDEX.LEMONADE_IDEL_01;
		case Def.TILE_KIND.LEMONADE3:
			return Res.ANIMATION_INDEX.LEMONADE_IDEL_02;
		case Def.TILE_KIND.LEMONADE4:
			return Res.ANIMATION_INDEX.LEMONADE_IDEL_03;
		case Def.TILE_KIND.LEMONADE_FINISH:
			return Res.ANIMATION_INDEX.LEMONADE_ADD_FINISH;
		}
	}

	/// <summary>
	/// Forces the finished grown-up kind without a crush. It calls changeForm to GROWN_UP_FINISH,
	/// sets the shared image from the slot the third-stage explosion uses when finishing, and then
	/// plays the finish animation.
	/// </summary>
	public void GrownUpFinish()
	{
		this.changeForm(Def.TILE_KIND.GROWN_UP_FINISH, Def.TILE_FORM.NORMAL, 0f, 0f, 0, false, false);
		Util.SetPuzzleObjectImageName(this.mAnimeSprite, (int)this.mGame.mTileData[97].imageIndecies[(int)this.mForm], Vector3.one, false);
		this.changeAnime(Res.ANIMATION_INDEX.DROP_GROWNUP_FINISH, 1, true);
	}

	/// <summary>
	/// Restarts the warp animation for WARP_IN and WARP_OUT kinds; other kinds are left unchanged.
	/// </summary>
	public void SetWarpAnime()
	{
		switch (this.mKind)
		{
		case Def.TILE_KIND.WARP_IN0:
		case Def.TILE_KIND.WARP_IN1:
		case Def.TILE_KIND.WARP_IN2:
		case Def.TILE_KIND.WARP_IN3:
		case Def.TILE_KIND.WARP_IN4:
		case Def.TILE_KIND.WARP_IN5:
		case Def.TILE_KIND.WARP_IN6:
		case Def.TILE_KIND.WARP_IN7:
		case Def.TILE_KIND.WARP_IN8:
		case Def.TILE_KIND.WARP_IN9:
		case Def.TILE_KIND.WARP_IN10:
		case Def.TILE_KIND.WARP_IN11:
		case Def.TILE_KIND.WARP_IN12:
		case Def.TILE_KIND.WARP_IN13:
		case Def.TILE_KIND.WARP_IN14:
		case Def.TILE_KIND.WARP_IN15:
		case Def.TILE_KIND.WARP_IN16:
		case Def.TILE_KIND.WARP_IN17:
		case Def.TILE_KIND.WARP_IN18:
		case Def.TILE_KIND.WARP_IN19:
			this.changeAnime(Res.ANIMATION_INDEX.WARP_IN, 0, true);
			break;
		case Def.TILE_KIND.WARP_OUT0:
		case Def.TILE_KIND.WARP_OUT1:
		case Def.TILE_KIND.WARP_OUT2:
		case Def.TILE_KIND.WARP_OUT3:
		case Def.TILE_KIND.WARP_OUT4:
		case Def.TILE_KIND.WARP_OUT5:
		case Def.TILE_KIND.WARP_OUT6:
		case Def.TILE_KIND.WARP_OUT7:
		case Def.TILE_KIND.WARP_OUT8:
		case Def.TILE_KIND.WARP_OUT9:
		case Def.TILE_KIND.WARP_OUT10:
		case Def.TILE_KIND.WARP_OUT11:
		case Def.TILE_KIND.WARP_OUT12:
		case Def.TILE_KIND.WARP_OUT13:
		case Def.TILE_KIND.WARP_OUT14:
		case Def.TILE_KIND.WARP_OUT15:
		case Def.TILE_KIND.WARP_OUT16:
		case Def.TILE_KIND.WARP_OUT17:
		case Def.TILE_KIND.WARP_OUT18:
		case Def.TILE_KIND.WARP_OUT19:
			this.changeAnime(Res.ANIMATION_INDEX.WARP_OUT, 0, true);
			break;
		}
	}
}
