/*
 * Shows one animated companion sprite that loads two idle animations asynchronously and then keeps
 * swapping between them. CreateCompanion builds the sprite and calls PartnerActivate, which starts
 * the DoActivateCompanion coroutine. Once both idles have loaded, Update drives IdelCompanion.
 * Each time an animation finishes, IdelCompanion asks SetCompanionAnimation for the other idle,
 * and that runs DoCompanionTap. The mTapAvailable flag is shared by both coroutines and blocks new
 * requests and idle switching while either is loading. Init must run first, because it supplies
 * the GameMain instance and the sprite depth used here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class PlanetTourCompanion  : MonoBehaviour
{
	public MODE mode;
	public enum MODE
	{
		NOMAL,
		LOOP
	}
	
	GameMain mGame;
	public enum COMPANION_ACTION
	{
		NONE = 0,
		IDLE_A,
		IDLE_B,
		REWARD,
		WIN,
		LOSE
	}
	
	COMPANION_ACTION mCurrentAction;
	UISsSprite mCompanion;
	
	SsAnimation mCompanionIdleA;
	SsAnimation mCompanionIdleB;
	
	/// <summary>
	/// Gate for animation changes; each load coroutine sets it false at its start and true again on
	/// every exit path, whether it succeeds or fails.
	/// </summary>
	bool mTapAvailable;
	JALTAROSsDefaultResolver mSsResolver;
	int mCompanionIndex;
	private Coroutine mActivateCoroutine;
	int mCompanionDepth;
	
	private Coroutine mCompanionTapCoroutine;
	
	
	public void Init(int depth)
	{
		mGame = GameMain.Instance;
		mCompanionDepth = depth;
	}
	
	public void Update()
	{
		IdelCompanion();
	}

	/// <summary>
	/// Stops both coroutines and drops the animation and resolver references, so no pending load
	/// resumes into this sprite.
	/// </summary>
	public void DestroyCompanion()
	{
		if (mActivateCoroutine != null)
		{
			StopCoroutine(mActivateCoroutine);
			mActivateCoroutine = null;
		}
		
		if (mCompanionTapCoroutine != null)
		{
			StopCoroutine(mCompanionTapCoroutine);
			mCompanionTapCoroutine = null;
		}
		
		if (mCompanion != null)
		{
			mCompanion.Animation = null;
		}
		
		if (mCompanionIdleA != null)
		{
			mCompanionIdleA = null;
		}
		
		if (mCompanionIdleB != null)
		{
			mCompanionIdleB = null;
		}
		
		if(mSsResolver != null)
		{
			CoroutineWithData cd = new CoroutineWithData(null, mSsResolver.Clear());
			mSsResolver.Dispose();
			mSsResolver = null;
		}		
	}
	
	public void CreateCompanion()
	{
		// The sprite must exist before activation, because DoActivateCompanion assigns animations
		// to it.
		mCompanion = Util.CreateGameObject("Companion", gameObject).AddComponent<UISsSprite>();
		mCompanion.transform.localPosition = new Vector3(-150f, 60f, 0f);

		string partnerCounId = "319";
		PartnerActivate(int.Parse(partnerCounId));
	}
	
	public void IdelCompanion()
	{
		if (!mTapAvailable)
			return;
		
		// Alternates the idles: after idle B, idle A plays 2 to 5 times (integer Random.Range
		// excludes the upper bound), then idle B plays again with the default single play. Only
		// NOMAL mode alternates.
		if (mCompanion.IsAnimationFinished())
		{
			if(mode == MODE.NOMAL)
			{
				if(mCurrentAction != COMPANION_ACTION.IDLE_B)
				{
					SetCompanionAnimation(COMPANION_ACTION.IDLE_B);
				}
				else
				{
					SetCompanionAnimation(COMPANION_ACTION.IDLE_A, UnityEngine.Random.Range(2,6));	
				}			
			}
		}
	}
	
	/// <summary>
	/// Indexes GameMain's companion table directly; the 'as' cast yields null for an entry of
	/// another type, and callers check for that.
	/// </summary>
	public CompanionData GetCompanionData(int companionIndex)
	{
		return (mGame.mCompanionData[companionIndex] as CompanionData);
	}
	
	private void StartActivateCompanion(CompanionData data, bool changeBGM)
	{
		// Stopping first means only one activation runs, and no tap coroutine keeps using the
		// resolver that is about to be replaced.
		StopActivateCompanion();
		
		mActivateCoroutine = StartCoroutine(DoActivateCompanion(data, changeBGM));	
	}
	
	private void StopActivateCompanion()
	{
		if (mActivateCoroutine != null)
		{
			StopCoroutine(mActivateCoroutine);
			mActivateCoroutine = null;
		}
		
		StopCompanionTap();
	}
	
	private IEnumerator DoActivateCompanion(CompanionData data, bool changeBGM)
	{
		CoroutineWithData _cwd = null;
		
		mTapAvailable = false;
		
		// Any earlier resolver is cleared and awaited before disposal. It is then replaced by one
		// rooted at the download path plus "Companion/" and the root folder of the idle0 name.
		if (mSsResolver != null)
		{
			_cwd = new CoroutineWithData(null, mSsResolver.Clear());
			yield return _cwd.coroutine;
			mSsResolver.Dispose();
			mSsResolver = null;
		}
		
		string ssaName = data.idle0;
		string prefix = PathUtil.GetRootFolder(ssaName);
		mSsResolver = new JALTAROSsDefaultResolver(this, 
		                                       Path.Combine(JALTAROUnity.getResourceDLPath(), 
		                                                    "Companion/" + prefix));
		
		IEnumerator iter;
		// Embedded companions load without the resolver; the others go through GameMain's preload
		// path using it.
		if (GameMain.IsEmbeddedCompanion(data.index))
		{
			iter = GameMain.LoadCompanionAnimationAsync(ssaName);
		}
		else
		{
			iter = mGame.GetPreloadCompanionAnimationAsync(ssaName, mSsResolver);
		}
		
		_cwd = new CoroutineWithData(this, iter);
		yield return _cwd.coroutine;
		
		SsAnimation animRes = _cwd.result as SsAnimation;
		
		// On failure the gate is reopened and the map wait flag is cleared, so callers are not
		// left waiting. This run leaves idle B unassigned, so DoCompanionTap drops requests while
		// it is null.
		if (animRes == null)
		{
			JALTAROLog.E("*** FAILED TO LOAD PARTNER ANIMATION: " + ssaName);
			
			mTapAvailable = true;
			mGame.mNeedLoadWaitCompanionMap = false;
			yield break;
		}
		
		mCompanionIdleA = animRes;
		
		mCompanion.Animation = null;
		mCompanion.Animation = mCompanionIdleA;
		// Idle A starts playing 3 to 5 times while idle B is still loading.
		mCompanion.PlayCount = UnityEngine.Random.Range(3, 6);
		mCompanion.depth = mCompanionDepth;
		
		ssaName = data.idle1;
		if (GameMain.IsEmbeddedCompanion(data.index))
		{
			iter = GameMain.LoadCompanionAnimationAsync(ssaName);
		}
		else
		{
			iter = mGame.GetPreloadCompanionAnimationAsync(ssaName, mSsResolver);
		}
		
		_cwd = new CoroutineWithData(this, iter);
		yield return _cwd.coroutine;
		
		animRes = _cwd.result as SsAnimation;
		
		if (animRes == null)
		{
			JALTAROLog.E("*** FAILED TO LOAD PARTNER ANIMATION: " + ssaName);
			mTapAvailable = true;
			mGame.mNeedLoadWaitCompanionMap = false;
			yield break;
		}
		
		mCompanionIdleB = animRes;
		mTapAvailable = true;
		
		mGame.mNeedLoadWaitCompanionMap = false;
		
		yield break;
	}
	
	public void SetCompanionAnimation(COMPANION_ACTION anime, int playCount = 1)
	{
		CompanionData data = GetCompanionData(mCompanionIndex);
		if (data == null)
			return;
		
		// Requests for the action that is already current are ignored, which is why IdelCompanion
		// must toggle between the two idles.
		if (mCurrentAction == anime)
			return;
		
		StartCompanionTap(data, anime, playCount);
	}
	
	private void StartCompanionTap(CompanionData data, COMPANION_ACTION anime, int playCount)
	{
		if (!mTapAvailable)
			return;
		
		StopCompanionTap();
		
		mCompanionTapCoroutine = StartCoroutine(DoCompanionTap(data, anime, playCount));
	}
	
	private void StopCompanionTap()
	{
		if (mCompanionTapCoroutine != null)
		{
			StopCoroutine(mCompanionTapCoroutine);
			mCompanionTapCoroutine = null;
			
			if (mCompanion != null)
			{
				// Only an interrupted tap falls back to idle A; when nothing is running, the
				// sprite is left as it is.
				mCompanion.Animation = mCompanionIdleA;
				mCompanion.PlayCount = 0;
			}
		}
	}
	
	private IEnumerator DoCompanionTap(CompanionData data, COMPANION_ACTION anime, int playCount)
	{
		mTapAvailable = false;
		
		// Both idles must be loaded; otherwise every action request is dropped.
		if (mCompanionIdleA == null || mCompanionIdleB == null)
		{
			mTapAvailable = true;
			yield break;
		}
		
		if (anime == COMPANION_ACTION.IDLE_A)
		{
			mCompanion.Animation = mCompanionIdleA;
			mCompanion.PlayCount = playCount;
			mCurrentAction = anime;
			mTapAvailable = true;
			yield break;
		}
		
		if (anime == COMPANION_ACTION.IDLE_B)
		{
			mCompanion.Animation = mCompanionIdleB;
			mCompanion.PlayCount = playCount;
			mCurrentAction = anime;
			mTapAvailable = true;
			yield break;
		}
		
		// Indexed by the enum value: REWARD (3) picks idle2, WIN (4) picks win and LOSE (5) picks
		// lose. IDLE_A and IDLE_B return above, so only these three reach this point. An empty or
		// "NONE" name skips the change.
		string[] targetNames = {"NONE", data.idle0, data.idle1, data.idle2, data.win, data.lose};
		
		if (string.IsNullOrEmpty(targetNames[(int)anime]) || "NONE" == targetNames[(int)anime])
		{
			mTapAvailable = true;
			yield break;
		}
		
		string ssaName = targetNames[(int)anime];
		
		IEnumerator iter;
		if (GameMain.IsEmbeddedCompanion(data.index))
		{
			iter = GameMain.LoadCompanionAnimationAsync(ssaName);
		}
		else
		{
			iter = mGame.GetPreloadCompanionAnimationAsync(ssaName, mSsResolver);
		}
		
		CoroutineWithData _cwd = new CoroutineWithData(this, iter);
		yield return _cwd.coroutine;
		
		SsAnimation animRes = _cwd.result as SsAnimation;
		
		// mCurrentAction is left unchanged on failure, so the same action can be requested again.
		if (animRes == null)
		{
			JALTAROLog.E("*** FAILED TO LOAD PARTNER ANIMATION: " + ssaName);
			mTapAvailable = true;
			yield break;
		}
		
		mCompanion.Animation = animRes;
		mCompanion.PlayCount = playCount;
		mCurrentAction = anime;
		mTapAvailable = true;
		
		yield break;
	}
	
	private bool PartnerActivate(int companionIndex)
	{
		mCompanionIndex = companionIndex;
		
		CompanionData data = GetCompanionData(mCompanionIndex);
		if (data == null)
		{
			// Without data no load starts, so the wait flag is cleared here instead of by the
			// coroutine.
			mGame.mNeedLoadWaitCompanionMap = false;
			return false;
		}
		
		StartActivateCompanion(data, true);
		return true;
	}
}
