/*
 * Plays the 3-2-1 countdown and then a start animation, driven by a per-frame state machine. Make
 * stores the depth and the autoDestroy flag, and Start installs UpdateFunc_Start321 for every
 * KIND. Each number is a fresh sprite that shrinks from triple size over one second with a
 * countdown sound. The previous number's holder is destroyed first, so only one shows at a time.
 * About three seconds in, the start animation plays once. When it ends, IsFinised turns true and
 * the object destroys itself if autoDestroy was set.
 */
using UnityEngine;

public class MPTextEffect : MonoBehaviour
{
	//シーンのアクセス
	private GameStateMultiPuzzle mGameStateMultiPuzzle;
	private MPPuzzleManager mMPPuzzleManager;
	
	
	
	
	
	
	public enum KIND{
		START321,
	};
	
	
	protected		delegate void UpdateFunc();

	KIND mKind;
	/// <summary>
	/// Steps are 0, 4096, 8192 and 12288 for the three numbers and the hand-off, then 16384 while
	/// waiting for the start animation.
	/// </summary>
	int state;
	int mBaseDepth;
	float mTime;

	GameObject		mTweenObject0;
	UISprite		mUISprite0;
	UISsSprite		mUISsSprite0;

	
	protected		UpdateFunc	mUpdateFunc;

	
	bool finished;
	/// <summary>
	/// When false, the owner must destroy the object after IsFinised turns true. Until then, state
	/// 16384 keeps polling the animation every frame.
	/// </summary>
	bool autoDestroy;
	//------------------------------------------------------------------------------
	public static MPTextEffect Make( GameObject _parent, string _objname, KIND _kind,
	                         Vector3 _basepos, int basedepth,bool _autoDestroy)
	{
		
		GameObject go = Util.CreateGameObject( _objname,_parent );
		MPTextEffect w_MPTextEffect = go.AddComponent<MPTextEffect>();
		w_MPTextEffect.mKind = _kind;
		w_MPTextEffect.mBaseDepth = basedepth;
		w_MPTextEffect.autoDestroy = _autoDestroy;
		return w_MPTextEffect;
	}
	public bool IsFinised
	{
		get
		{
			return finished;
		}
	}
	
	
	//------------------------------------------------------------------------------
	void Start()
	{
		switch(mKind)
		{
		case KIND.START321:
		default:
			break;
		}
		
		// Every KIND ends up here, since the switch above has no effect.
		mUpdateFunc = UpdateFunc_Start321;
	}
	
	
	//------------------------------------------------------------------------------
	void Update()
	{
		if(mUpdateFunc != null) mUpdateFunc();
	}
	//--------------------------------------------------
	void UpdateFunc_Start321()
	{
		switch(state)
		{
		case 0:
			mTweenObject0 = Util.CreateGameObject("to",gameObject);
			mUISprite0 = Util.CreateSprite("Text3",mTweenObject0,
				SDGraphics.LoadImage(Res.IMAGE.MULTIPLAY));
			Util.SetSpriteInfo(mUISprite0, "107", mBaseDepth+1, Vector3.zero, Vector3.one, false,UIWidget.Pivot.Center);
			mTweenObject0.transform.localScale = new Vector3(3,3,1);
			TweenUtil.ScaleTo(mTweenObject0,Vector3.one, iTween.EaseType.easeOutQuint,iTween.LoopType.none ,1.0f);
			SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_MP_COUNTDOWN,2,1.0f);
			mTime = 1.0f;
			state = 4096;
			break;
		case 4096:
			if(CheckTimeWait())
			{
				// The tween holder from the previous number is destroyed before a new one is
				// created, so the sprites never stack.
				if(mTweenObject0 != null)
				{
					SDGraphics.SafeDestroy(mTweenObject0.gameObject);
					mTweenObject0 = null;
				}
				mTweenObject0 = Util.CreateGameObject("to",gameObject);
				mUISprite0 = Util.CreateSprite("Text2",mTweenObject0,
				SDGraphics.LoadImage(Res.IMAGE.MULTIPLAY));
				Util.SetSpriteInfo(mUISprite0, "106", mBaseDepth+1, Vector3.zero, Vector3.one, false,UIWidget.Pivot.Center);
				mTweenObject0.transform.localScale = new Vector3(3,3,1);
				TweenUtil.ScaleTo(mTweenObject0,Vector3.one, iTween.EaseType.easeOutQuint,iTween.LoopType.none ,1.0f);
				SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_MP_COUNTDOWN,2,1.0f);
				mTime = 1.0f;
				state = 8192;
			}
			break;
		case 8192:
			if(CheckTimeWait())
			{
				if(mTweenObject0 != null)
				{
					SDGraphics.SafeDestroy(mTweenObject0.gameObject);
					mTweenObject0 = null;
				}
				mTweenObject0 = Util.CreateGameObject("to",gameObject);
				mUISprite0 = Util.CreateSprite("Text1",mTweenObject0,
				SDGraphics.LoadImage(Res.IMAGE.MULTIPLAY));
				Util.SetSpriteInfo(mUISprite0, "105", mBaseDepth+1, Vector3.zero, Vector3.one, false,UIWidget.Pivot.Center);
				mTweenObject0.transform.localScale = new Vector3(3,3,1);
				TweenUtil.ScaleTo(mTweenObject0,Vector3.one, iTween.EaseType.easeOutQuint,iTween.LoopType.none ,1.0f);
				SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_MP_COUNTDOWN,2,1.0f);
				mTime = 1.0f;
				state = 12288;
			}
			break;
		case 12288:
			if(CheckTimeWait())
			{
				// Only the sprite is removed here; its "to" holder remains under this object. The
				// start animation is then attached directly to this GameObject.
				if(mUISprite0 != null)
				{
					SDGraphics.SafeDestroy(mUISprite0.gameObject);
					mUISprite0 = null;
				}
				mUISsSprite0 = Util.CreateUISsSprite("Start",gameObject,
			                                           Res.ANIMATION_INDEX.MP_TEXT_START,
			                                           Vector3.zero,Vector3.one, mBaseDepth);
				// Plays the animation once, so IsAnimationFinished can become true in the next
				// state.
				mUISsSprite0.PlayCount = 1;
				SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_MP_START,2,1.0f);
				state = 16384;
			}
			break;
		case 16384:
			// The UISsSprite created in state 12288 is always set before this state is reached.
			if(mUISsSprite0.IsAnimationFinished())
			{
				finished = true;
				if(autoDestroy)
					SDGraphics.SafeDestroy(gameObject);
			}
			
			break;
		default:
			break;
		}
	}
	
	
	//------------------------------------------------------------------------------
	bool CheckTimeWait()
	{
		// Counts mTime down by one frame's time per call and returns true once it has run out. For
		// example, a 1.0 wait at 30 fps lasts about 30 frames.
		if( mTime > 0 )
		{
			mTime -= Time.deltaTime;
			return false;
		}
		mTime = 0;
		return true;
	}
}
