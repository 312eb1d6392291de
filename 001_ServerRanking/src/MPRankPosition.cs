/*
 * Shows one player's placing on the ranking screen and then removes it when asked. Make attaches
 * the component and stores the nickname, rank, player count and wood-stock index. Update then
 * drives a per-frame state machine. The first frame builds a frame sprite, a nickname label and an
 * animated wood stock, and plays an entrance tween and sound chosen by rank and player count.
 * After about 1.5 seconds the card moves up and IsFinised turns true. It then waits for
 * eraseRequest, slides off to the left and destroys its own GameObject.
 */
using UnityEngine;

public class MPRankPosition : MonoBehaviour
{
	//シーンのアクセス
	private GameStateMultiPuzzle mGameStateMultiPuzzle;
	private MPPuzzleManager mMPPuzzleManager;
	
	
	
	
	
	
	
	/// <summary>
	/// Atlas that supplies the frame sprites; it is passed in through Make.
	/// </summary>
	private JALTAROImage eventAtlas;
	
	/// <summary>
	/// Frame sprite keys indexed by rank, so rank must be 0 to 3 or the lookup in state 0 throws.
	/// </summary>
	private static readonly string[] frameKeyTbl = {"78","79","80","81"};
	
	protected delegate void UpdateFunc();

	/// <summary>
	/// Current step of UpdateFunc_Normal: 0 builds the card, 4096 and 8192 are timed waits, 12288
	/// waits for eraseRequest, and 16384 waits and then destroys.
	/// </summary>
	int state;
	int mBaseDepth;
	/// <summary>
	/// Seconds left in the current wait, counted down by CheckTimeWait.
	/// </summary>
	float mTime;
	
	
	GameObject		mTweenObject0;
	UISprite		mFrame;
	MPUISSWoodStock mWoodStock;
	string          mNickName = string.Empty;
	int             rank = 0;
	int             wsindex = 0;
	int             plnumber = 0;
	
	protected		UpdateFunc	mUpdateFunc;
	
	
	bool			finished;
	
	/// <summary>
	/// Set by the owner once IsFinised is true; it is only checked in state 12288, so an earlier
	/// set takes effect after the card has settled.
	/// </summary>
	public bool eraseRequest = false;
	//------------------------------------------------------------------------------
	public static MPRankPosition Make( GameObject _parent, string _objname, string _nickname, 
	                                 int _rank, int _plnum, int _wsindex,
	                                  Vector3 _basepos, int basedepth, JALTAROImage _eventAtlas )
	{
		
		GameObject go = Util.CreateGameObject( _objname,_parent );
		MPRankPosition w_MPRankPosition = go.AddComponent<MPRankPosition>();
		w_MPRankPosition.mBaseDepth = basedepth;
		w_MPRankPosition.mNickName = _nickname;
		w_MPRankPosition.rank = _rank;
		w_MPRankPosition.wsindex = _wsindex;
		w_MPRankPosition.plnumber = _plnum;
		
		w_MPRankPosition.eventAtlas = _eventAtlas;
		
		return w_MPRankPosition;
	}
	/// <summary>
	/// Becomes true when the card starts its final move up, about 1.5 seconds after it is built,
	/// and stays true until the object is destroyed.
	/// </summary>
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
		// The state machine is installed here, so nothing runs until Unity has called Start after
		// Make.
		mUpdateFunc = UpdateFunc_Normal;
	}
	
	
	//------------------------------------------------------------------------------
	void Update()
	{
		if(mUpdateFunc != null) mUpdateFunc();
	}
	//--------------------------------------------------
	void UpdateFunc_Normal()
	{
		switch(state)
		{
		case 0:
			UIFont w_uiFont = SDGraphics.LoadFont();
			mTweenObject0 = Util.CreateGameObject("to",gameObject);
			mFrame = Util.CreateSprite("Frame",mTweenObject0,this.eventAtlas);
			// The frame sits one depth above mBaseDepth, the label two above and the wood stock
			// three above, so they draw in that order.
			Util.SetSpriteInfo(mFrame,frameKeyTbl[rank],mBaseDepth+1,Vector3.zero,Vector3.one,false,UIWidget.Pivot.Center);
			
			UILabel uiLabel = Util.CreateLabel("Desc",mFrame.gameObject, w_uiFont);
			// The nickname goes 56 units above the frame's bottom edge. For example, a frame 200
			// high puts it at y = -100 + 56 = -44.
			Util.SetLabelInfo( uiLabel, mNickName,mBaseDepth+2,new Vector3(0,-mFrame.height/2+56,0),
			                  28, 0,0, UIWidget.Pivot.Center);
			mWoodStock = MPUISSWoodStock.Make(mFrame.gameObject,"ws",wsindex,new Vector3(-170,0,0),mBaseDepth + 3, new Vector3(1.5f,1.5f,1) );
			// A player count of 2, and any count not listed, gives only a win for rank 0 and a
			// lose for every other rank. A count of 3 adds a pop-in for rank 1, and a count of 4
			// also adds a vertical stretch for rank 2.
			switch(plnumber)
			{
			case 2:
			default:
				switch(rank)
				{
				case 0:
					mWoodStock.SetAnime_Win();
					SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_HAPPINESS,3,1.0f);
					// The winner starts at triple size and shrinks to normal over one second.
					mTweenObject0.transform.localScale = new Vector3(3,3,1);
					TweenUtil.ScaleTo(mTweenObject0,Vector3.one, iTween.EaseType.easeOutQuint,iTween.LoopType.none ,1.0f);
					break;
				default:
					mWoodStock.SetAnime_Lose();
					SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_LOSE_MESSAGE,3,1.0f);
					// Losing ranks start 700 units above and bounce down into place.
					mTweenObject0.transform.localPosition = new Vector3(0,700,1);
					TweenUtil.MoveTo(mTweenObject0,Vector3.zero, iTween.EaseType.easeOutBounce,iTween.LoopType.none ,1.0f);
					break;
				}
				break;
			case 3:
				switch(rank)
				{
				case 0:
					mWoodStock.SetAnime_Win();
					SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_HAPPINESS,3,1.0f);
					mTweenObject0.transform.localScale = new Vector3(3,3,1);
					TweenUtil.ScaleTo(mTweenObject0,Vector3.one, iTween.EaseType.easeOutQuint,iTween.LoopType.none ,1.0f);
					break;
				case 1:
					mTweenObject0.transform.localScale = new Vector3(0.001f,0.001f,1);
					SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_GOODJOB,3,1.0f);
					TweenUtil.ScaleTo(mTweenObject0,Vector3.one, iTween.EaseType.easeOutBack,iTween.LoopType.none ,0.7f);
					break;
				default:
					mWoodStock.SetAnime_Lose();
					SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_LOSE_MESSAGE,3,1.0f);
					mTweenObject0.transform.localPosition = new Vector3(0,700,1);
					TweenUtil.MoveTo(mTweenObject0,Vector3.zero, iTween.EaseType.easeOutBounce,iTween.LoopType.none ,1.0f);
					break;
				}
				break;
			case 4:
				switch(rank)
				{
				case 0:
					mWoodStock.SetAnime_Win();
					SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_HAPPINESS,3,1.0f);
					mTweenObject0.transform.localScale = new Vector3(3,3,1);
					TweenUtil.ScaleTo(mTweenObject0,Vector3.one, iTween.EaseType.easeOutQuint,iTween.LoopType.none ,1.0f);
					break;
				case 1:
					mTweenObject0.transform.localScale = new Vector3(0.001f,0.001f,1);
					SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_GOODJOB,3,1.0f);
					TweenUtil.ScaleTo(mTweenObject0,Vector3.one, iTween.EaseType.easeOutBack,iTween.LoopType.none ,0.7f);
					break;
				case 2:
					mTweenObject0.transform.localScale = new Vector3(1,0.001f,1);
					SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_COOL,3,1.0f);
					TweenUtil.ScaleTo(mTweenObject0,Vector3.one, iTween.EaseType.easeOutBack,iTween.LoopType.none ,0.5f);
					break;
				default:
					mWoodStock.SetAnime_Lose();
					SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_LOSE_MESSAGE,3,1.0f);
					mTweenObject0.transform.localPosition = new Vector3(0,700,1);
					TweenUtil.MoveTo(mTweenObject0,Vector3.zero, iTween.EaseType.easeOutBounce,iTween.LoopType.none ,1.0f);
					break;
				}
				break;
			}
			
			// Waits one second so the entrance tween can play out before the next step.
			mTime = 1.0f;
			state = 4096;
			break;
		case 4096:
			if(CheckTimeWait())
			{
				mTime = 0.5f;
				state = 8192;
			}
			break;
		case 8192:
			if(CheckTimeWait())
			{
				// Moves the card up to y = 400 over 0.5 seconds, and at the same moment reports
				// the card as finished.
				TweenUtil.MoveTo(mTweenObject0, new Vector3(0,400,0), iTween.EaseType.easeOutQuint,iTween.LoopType.none ,0.5f);
				finished = true;
				state = 12288;
			}
			break;
		case 12288:
			if(this.eraseRequest)
			{
				// The card slides 1000 units to the left, and the 0.5 second wait matches this
				// tween so it is destroyed only once it is off screen.
				TweenUtil.MoveBy(mTweenObject0,new Vector3(-1000,0,0),
					iTween.EaseType.easeInBack,iTween.LoopType.none ,0.5f);
				mTime = 0.5f;
				state = 16384;
			}
			break;
		case 16384:
			if(CheckTimeWait())
			{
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
		// Each call subtracts one frame's time and returns true only once mTime is at or below
		// zero; it then resets mTime to 0. For example, a 1.0 wait at 60 fps returns true after
		// about 60 frames.
		if( mTime > 0 )
		{
			mTime -= Time.deltaTime;
			return false;
		}
		mTime = 0;
		return true;
	}
}
