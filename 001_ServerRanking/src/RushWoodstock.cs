/*
 * Moves a Woodstock sprite with iTween and switches its animation to match: standing, walking,
 * flying or a closing bonus effect. GoTo and FlyTo pick a horizontal flip from the side the target
 * is on. They show a standing pose while any delay runs, then switch to the moving animation when
 * iTween starts the tween. On completion they call the matching callback, or stand if none is set.
 * Disappear notifies its callback and then plays the bonus effect once before the object goes
 * away.
 */
using UnityEngine;

public class RushWoodstock : ScSpriteObject
{
    //------------------------------------------------------------------------------------------
    /** @name		コールバック関数 */
    //------------------------------------------------------------------------------------------
    //@{
    //! 歩行アニメ終了コールバック
    public delegate void OnFinish(RushWoodstock sender);
    public OnFinish	onGoToFinish	= null;  
    public OnFinish onFlyToFinish  = null;  
    public OnFinish	onDisapperFinish	= null;		// 消失終了コールバック
    //@}

    private Vector3 mTo;


    //------------------------------------------------------------------------------
    /*!
	@brief	の初期化。
	*/
    //------------------------------------------------------------------------------
    protected override void Awake()
    {
        base.Awake();
        // Nothing plays until ChangeAnime assigns an animation; the finish handler is an empty
        // method.
        _sprite.PlayAtStart = false;
        _sprite.AnimationFinished = OnAnimationFinished;
    }

    private void OnAnimationFinished(SsSprite sprite)
    {
    }

    //------------------------------------------------------------------------------
    /*!
    @brief  アニメ切り替え
    */
    //------------------------------------------------------------------------------
    public bool ChangeAnime(Res.ANIMATION_INDEX index, bool flip, int playCount = 0)
    {
        CleanupAnimation();

        SsAnimation animation = SDGraphics.LoadUIAnimation(index);
        _sprite.Animation = animation;
        _sprite.hFlip = flip;
        _sprite.PlayCount = playCount;
        _sprite.Play();
        return true;
    }

    private Vector3 CalcDirection(Vector3 pos)
    {
        // Measured in local space, to match the tween's islocal setting. A negative x means the
        // target lies to the left, so the sprite is flipped.
        Vector3 direciton = pos - gameObject.transform.localPosition;
        return direciton;
    }

    public void Stand()
    {
        this.ChangeAnime(Res.ANIMATION_INDEX.WOODSTOCK_STAND);
    }

    public void  GoTo(Vector3 pos, float time=1.0f, float delay=0f)
    {
        bool bFlip = CalcDirection(pos).x < 0;

        if (delay > 0f)
        {
            // With a delay, the sprite stands already facing the target until iTween fires
            // _OnGoToStart.
            this.ChangeAnime(Res.ANIMATION_INDEX.WOODSTOCK_STAND, bFlip);
        }
        else
        {
            this.ChangeAnime(Res.ANIMATION_INDEX.WOODSTOCK_WALK, bFlip);
        }

        // Stops any running tween first, so an earlier move cannot complete and fire its callback
        // during this one.
        iTween.Stop(gameObject);
        // iTween calls the onstart and oncomplete handlers by method name on this object, so
        // renaming _OnGoToStart or _OnGoToFinish breaks them.
        iTween.MoveTo(gameObject, iTween.Hash(
            "islocal", true,
            "position", pos,
            "easeType", iTween.EaseType.easeInOutSine,
            "loopType", iTween.LoopType.none,
            "time", time,
            "delay", delay,
            "onstart", "_OnGoToStart",
            "oncomplete", "_OnGoToFinish"));
    }

    private void _OnGoToStart()
    {
        // Keeps the flip chosen in GoTo when the walk animation replaces the standing one.
        bool bFlip = _sprite.hFlip;
        this.ChangeAnime(Res.ANIMATION_INDEX.WOODSTOCK_WALK, bFlip);
    }

    private void _OnGoToFinish()
    {
        if (onGoToFinish != null)
        {
            onGoToFinish(this);
        }
        else
        {
            Stand();
        }
    }

    public void  FlyTo(Vector3 pos, float time=1.0f, float delay=0f)
    {
        bool bFlip = CalcDirection(pos).x < 0;

        if (delay > 0f)
        {
            this.ChangeAnime(Res.ANIMATION_INDEX.WOODSTOCK_STAND, bFlip);
        }
        else
        {
            this.ChangeAnime(Res.ANIMATION_INDEX.WOODSTOCK_FLY, bFlip);
        }

        iTween.Stop(gameObject);
        // easeOutBack overshoots the target slightly and then settles, unlike the smooth sine ease
        // used for walking.
        iTween.MoveTo(gameObject, iTween.Hash(
            "islocal", true,
            "position", pos,
            "easeType", iTween.EaseType.easeOutBack,
            "loopType", iTween.LoopType.none,
            "time", time,
            "delay", delay,
            "onstart", "_OnFlyToStart", 
            "oncomplete", "_OnFlyToFinish"));
    }

    private void _OnFlyToStart()
    {
        this.ChangeAnime(Res.ANIMATION_INDEX.WOODSTOCK_FLY);
    }

    private void _OnFlyToFinish()
    {
        if (onFlyToFinish != null)
        {
            onFlyToFinish(this);
        }
        else
        {
            Stand();
        }
    }

    public void Disappear()
    {
        // The callback runs before the effect starts, while the object is still intact.
        if (onDisapperFinish != null)
        {
            onDisapperFinish(this);
        }

        if (ChangeAnime(Res.ANIMATION_INDEX.EFFECT_WOODSTOCK_BONUS))
        {
            // Plays the bonus effect once and lets the sprite destroy its object at the end,
            // instead of destroying it at once.
            _sprite.PlayCount = 1;
            _sprite.DestroyAtEnd = true;
        }
        else
        {
            GameObject.Destroy(gameObject);
        }
    }
}
