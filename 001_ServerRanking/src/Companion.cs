/*
 * Drives an animated companion sprite beside the puzzle. Init must run before Start, because Start
 * reads the companion data and puzzle state to spawn up to three particle effects and then starts
 * the idle animation. The public action methods swap the sprite's animation and record the current
 * action. Update sends STAY, COMBO and STAND back to idle once their animation ends. A callback
 * stored by an action fires once on the sprite's next finished event and is then cleared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(SsSprite))]
public class Companion : MonoBehaviour
{
	/// <summary>
	/// Becomes true at the end of Start, after the first idle animation has begun.
	/// </summary>
	public bool IsInitialized {get; private set;}
	public bool IsPreloadError {get; private set;}
	public delegate void OnFinish (Companion sender);
	
	public SsSprite _sprite;
	private GameMain mGame;
	private CompanionData mData;
	
	private ParticleSystem mParticle1;
	private ParticleSystem mParticle2;
	private ParticleSystem mParticle3;
	
	public enum COMPANION_ACTION
	{
		STAY,
		WIN,
		LOSE,
		COMBO,
		HURRY,

		DUCK,
		STAND,

		DONTHURRY,
	}
	
	private GameStatePuzzle mGameState;
	
	/// <summary>
	/// Defaults to STAY, the first enum value, which is why Start must call Stay with force to get
	/// any animation going.
	/// </summary>
	COMPANION_ACTION mCurrentAction;
	/// <summary>
	/// When set, Stay loops the hurry animation instead of rolling an idle variant.
	/// </summary>
	bool mHurry;
	int mCompanionIndex;
	/// <summary>
	/// Handle of the pending async load, used by SetAnimationAsync to drop repeats and cancel
	/// superseded loads.
	/// </summary>
	Coroutine mChangeAnime;
	
	delegate void ChangeAnimeFinish(SsAnimation anime);
	OnFinish mOnAnimeFinish;
	
	void Awake()
	{
		_sprite = GetComponent<SsSprite>();
		// Nothing plays until Start calls Stay, and every finished pass is routed to
		// OnAnimationFinished.
		_sprite.PlayAtStart=false;
		_sprite.AnimationFinished=OnAnimationFinished;
		
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
		
		mCompanionIndex=0;
		
		IsInitialized = false;
	}
	
	IEnumerator Start()
	{
		// Particle offsets are thousandths of half the logical screen, so particleX 500 on a width
		// of 1280 gives 500/1000*640 = 320.
		Vector2 screen = Util.LogScreenSize();
		screen.x /= 2.0f;
		screen.y /= 2.0f;
		
		{
			if(mData!=null && mData.particleName != "NONE" && mGameState!=null){
				mParticle1=SDGraphics.GetParticle(mData.particleName).GetComponent<ParticleSystem>();
				mParticle1.gameObject.layer = gameObject.layer;
				// The particle is placed in the puzzle root's space first; reparenting to the
				// companion keeps that world position, so it then follows the companion.
				mParticle1.transform.parent = mGameState.mRoot.transform;
				mParticle1.transform.localScale = Vector3.one;
				Vector3 pos = new Vector3(mData.particleX/1000.0f*screen.x,mData.particleY/1000.0f*screen.y,mData.particleZ);
				mParticle1.transform.localPosition = pos;
				mParticle1.transform.parent = gameObject.transform;
				
				if(mCompanionIndex==106 || mCompanionIndex==107){
					Renderer r = mParticle1.GetComponent<Renderer>();
					if(r!=null){
						// Reading Renderer.material gives this renderer its own material instance,
						// so the queue change stays local to this particle.
						Material m=r.material;
						if(m!=null)
						{
							m.renderQueue=2001;
						}
					}
				}

				mParticle1.Play();
			}
			
			// "NONE" marks an empty particle slot; the second and third slots repeat the first
			// slot's setup.
			if(mData!=null && mData.particleName2 != "NONE" && mGameState!=null){
				mParticle2=SDGraphics.GetParticle(mData.particleName2).GetComponent<ParticleSystem>();
				mParticle2.gameObject.layer = gameObject.layer;
				mParticle2.transform.parent = mGameState.mRoot.transform;
				mParticle2.transform.localScale = Vector3.one;
				Vector3 pos = new Vector3(mData.particleX2/1000.0f*screen.x,mData.particleY2/1000.0f*screen.y,mData.particleZ2);
				mParticle2.transform.localPosition = pos;
				mParticle2.transform.parent = gameObject.transform;
				
				if(mCompanionIndex==106 || mCompanionIndex==107){
					Renderer r = mParticle2.GetComponent<Renderer>();
					if(r!=null){
						Material m=r.material;
						if(m!=null)
						{
							m.renderQueue=2001;
						}
					}
				}
				
				mParticle2.Play();
			}

			if(mData!=null && mData.particleName3 != "NONE" && mGameState!=null){
				mParticle3=SDGraphics.GetParticle(mData.particleName3).GetComponent<ParticleSystem>();
				mParticle3.gameObject.layer = gameObject.layer;
				mParticle3.transform.parent = mGameState.mRoot.transform;
				mParticle3.transform.localScale = Vector3.one;
				Vector3 pos = new Vector3(mData.particleX3/1000.0f*screen.x,mData.particleY3/1000.0f*screen.y,mData.particleZ3);
				mParticle3.transform.localPosition = pos;
				mParticle3.transform.parent = gameObject.transform;
				if(mCompanionIndex==106 || mCompanionIndex==107){
					Renderer r = mParticle3.GetComponent<Renderer>();
					if(r!=null){
						Material m=r.material;
						if(m!=null)
						{
							m.renderQueue=2001;
						}
					}
				}
				
				mParticle3.Play();
			}
		}

		Stay(true);
		IsInitialized = true;
		yield break;
	}

	/// <summary>
	/// Loads synchronously, from the embedded loader or the game's preload cache depending on the
	/// companion index.
	/// </summary>
	SsAnimation GetAnimation(string ssaName)
	{
		SsAnimation anime=null;
		if(GameMain.IsEmbeddedCompanion(mCompanionIndex))
		{
			anime = GameMain.LoadCompanionAnimation(ssaName);
		}else{
			anime = mGame.GetPreloadCompanionAnimation(ssaName);
		}
		return anime;
	}
	
	/// <summary>
	/// A repeat request for the action already loading is dropped, while a different action cancels
	/// that load. mCurrentAction changes at once, before the new animation is on the sprite.
	/// </summary>
	void SetAnimationAsync(COMPANION_ACTION action,string ssaName,int loop,bool start,ChangeAnimeFinish onFinish)
	{
		if(mChangeAnime!=null && action==mCurrentAction){
			return;
		}
		
		mCurrentAction = action;
		
		if(mChangeAnime!=null){
			StopCoroutine(mChangeAnime);
			mChangeAnime=null;
		}
		
		mChangeAnime = StartCoroutine(DoSetAnimationAsync(ssaName,loop,start,onFinish));
	}
	
	/// <summary>
	/// If the loader yields no SsAnimation, the sprite keeps its old animation but onFinish is
	/// still called, with null.
	/// </summary>
	IEnumerator DoSetAnimationAsync(string ssaName,int loop,bool start,ChangeAnimeFinish onFinish)
	{
		System.Collections.IEnumerator iter;
		if(GameMain.IsEmbeddedCompanion(mCompanionIndex))
		{
			iter = GameMain.LoadCompanionAnimationAsync(ssaName);
		}else{
			iter = mGame.GetPreloadCompanionAnimationAsync(ssaName);
		}
		
		CoroutineWithData _cwd=new CoroutineWithData(this,iter);
		yield return _cwd.coroutine;
		
		SsAnimation anime=_cwd.result as SsAnimation;
		if(anime==null)
		{
			if(onFinish!=null){
				onFinish(anime);
			}
			yield break;
		}
		
		_sprite.Animation = anime;
		_sprite.PlayCount = loop;
		if(start)
		{
			_sprite.Play();
		}else{
			_sprite.Pause();
		}
		
		if(onFinish!=null){
			onFinish(anime);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// WIN, LOSE and DUCK hold their animation until another action is called.
		switch(mCurrentAction)
		{
		case COMPANION_ACTION.STAY:
			if(_sprite.IsAnimationFinished()){
				Stay(true);
			}
			break;
		case COMPANION_ACTION.COMBO:
			if(_sprite.IsAnimationFinished()){
				Stay(true);
			}
			break;
		case COMPANION_ACTION.STAND:
			if(_sprite.IsAnimationFinished()){
				Stay(true);
			}
			break;
		}
	}
	
	public void Init(short companionIndex,GameStatePuzzle state)
	{
		mCompanionIndex=companionIndex;
		// The index selects this companion's entry in the game's companion data table.
		mData = mGame.mCompanionData[(int)companionIndex];
		mGameState=state;
	}
	
	void OnAnimationFinished(SsSprite sprite)
	{
		if(mOnAnimeFinish!=null)
		{
			// Cleared after one call so an action's callback fires only for its own animation.
			mOnAnimeFinish(this);
			mOnAnimeFinish=null;
		}
	}
	
	public bool IsShow()
	{
		return _sprite.renderer.enabled;
	}
	
	public void Show()
	{
		_sprite.renderer.enabled = true;
	}

	public void Hide()
	{
		_sprite.renderer.enabled = false;
	}
	
	/// <summary>
	/// A request is ignored while WIN is active. Without force, nothing happens if the companion
	/// already stays, and Update passes force to roll a fresh idle variant after each pass.
	/// </summary>
	public void Stay(bool force=false)
	{
		if(mCurrentAction==COMPANION_ACTION.WIN){
			return;
		}
		
		if(mCurrentAction!=COMPANION_ACTION.STAY || force){
			// Drops the callback of whatever action is being replaced.
			mOnAnimeFinish = null;
			_sprite.ResetAnimationStatus();
			if(mHurry)
			{
				_sprite.Animation = GetAnimation(mData.hurry);
				_sprite.PlayCount = 0;
			}else{
				_sprite.Animation = GetAnimation(mData.idle0);
				// With idle0ratio 50 and idle1ratio 30, r of 0–49 picks idle0, 50–79 picks idle1
				// and 80–99 picks idle2.
				int r = UnityEngine.Random.Range(0, 100);
				if(r<mData.idle0ratio){
					_sprite.Animation = GetAnimation(mData.idle0);
				}else if(r<mData.idle0ratio+mData.idle1ratio){
					_sprite.Animation = GetAnimation(mData.idle1);
				}else{
					_sprite.Animation = GetAnimation(mData.idle2);
				}
				
				// A single pass lets Update roll a new variant when it ends.
				_sprite.PlayCount = 1;
			}
			
			_sprite.Play();
			mCurrentAction = COMPANION_ACTION.STAY;
		}
	}
	
	public void Win(OnFinish fin=null)
	{
		mOnAnimeFinish = fin;
		
		// The caller's callback is stored in mOnAnimeFinish and fires through the sprite's
		// finished event, not through this load callback.
		SetAnimationAsync(COMPANION_ACTION.WIN,mData.win,0,true,(anime)=>{});
	}
	
	/// <summary>
	/// Unlike Combo and Stay, Lose is not blocked by WIN, and it loads its animation synchronously.
	/// </summary>
	public void Lose(OnFinish fin=null)
	{
		mOnAnimeFinish = fin;
		_sprite.Animation = GetAnimation(mData.lose);
		_sprite.PlayCount = 0;
		_sprite.Play();
		mCurrentAction = COMPANION_ACTION.LOSE;
	}
	
	public void Combo(OnFinish fin=null)
	{
		if(mCurrentAction==COMPANION_ACTION.WIN){
			return;
		}
		
		// A Combo call made while a combo is already playing is ignored, and so is its callback.
		if(mCurrentAction!=COMPANION_ACTION.COMBO)
		{
			mOnAnimeFinish = fin;
			_sprite.Animation = GetAnimation(mData.hit);
			_sprite.PlayCount = 1;
			_sprite.Play();
			mCurrentAction = COMPANION_ACTION.COMBO;
		}
	}
	
	/// <summary>
	/// Only sets the flag, which takes effect the next time Stay picks an animation.
	/// </summary>
	public void Hurry(OnFinish fin=null)
	{
		mHurry=true;
	}
	
	public void DontHurry(OnFinish fin=null)
	{
		if(mCurrentAction==COMPANION_ACTION.STAY && mHurry){
			if(_sprite!=null)
			{
				// Lets a looping hurry animation end after its current pass, so Update then
				// switches back to idle.
				_sprite.PlayCount = 1;
			}
		}
		
		mHurry=false;
	}
	
	public void Duck(OnFinish fin=null)
	{
		// A companion without a duck animation ignores the call, and the callback is never stored.
		if(mData.duck=="NONE"){
			return;
		}
		
		mOnAnimeFinish = fin;
		_sprite.Animation = GetAnimation(mData.duck);
		_sprite.PlayCount = 1;
		_sprite.Play();
		mCurrentAction = COMPANION_ACTION.DUCK;

		if(mParticle1!=null){
			mParticle1.Stop();
		}
		if(mParticle2!=null){
			mParticle2.Stop();
		}
		if(mParticle3!=null){
			mParticle3.Stop();
		}
	}
	
	public void Stand(OnFinish fin=null)
	{
		if(mData.stand=="NONE"){
			return;
		}
		
		mOnAnimeFinish = fin;
		_sprite.Animation = GetAnimation(mData.stand);
		_sprite.PlayCount = 1;
		_sprite.Play();
		mCurrentAction = COMPANION_ACTION.STAND;

		// Restarts the particles that Duck stopped.
		if(mParticle1!=null){
			mParticle1.Play();
		}
		if(mParticle2!=null){
			mParticle2.Play();
		}
		if(mParticle3!=null){
			mParticle3.Play();
		}
	}
}
