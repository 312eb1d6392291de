/*
 * Drives a multiplayer item box that drops in, bobs, and, once a pickup is confirmed, either
 * leaves for another player or, for the local player, rolls a reward by the local rank, spawns
 * item objects and hands each a puzzle tile. Make builds the object and stores the callback.
 * Update runs a state machine whose states chain with goto case, so several steps can finish in
 * one frame. Other code sets getPlayerIndex, getPlayerName and then openReq to start the ending.
 * BirthItems fills mWorkers and SetTargetWait drains it; both endings call the callback and
 * destroy the object.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

//MP用箱
public class MPFItemBox : MPScFSpriteState
{
	///-----------------------------------------------------------------------------------
	/// <summary>
	/// 箱の種類
	/// </summary>
	public enum KIND
	{
		/// <summary>
		/// 箱
		/// </summary>
		BOX,
		SPEEDUP,
	};

	/// <summary>
	/// Called with the finished box just before it destroys its GameObject, on both the
	/// other-player and the local-player path.
	/// </summary>
	public delegate void OnStateFinished( MPFItemBox _box );

	/// <summary>
	/// Both animation tables are indexed by (int)mKind, so their entry order must follow the KIND
	/// enum.
	/// </summary>
	private static readonly Res.ANIMATION_INDEX[] animeTable_idle = new Res.ANIMATION_INDEX[] { 		
		Res.ANIMATION_INDEX.MP_BOX_IDLE,
	};
	private static readonly Res.ANIMATION_INDEX[] animeTable_open = new Res.ANIMATION_INDEX[] { 		
		Res.ANIMATION_INDEX.MP_BOX_OPEN,
	};
	//アイテム箱の種類
	public enum GETITEMKIND
	{
		/// <summary>
		/// The digit suffix is how many item objects BirthItems spawns; MISS spawns none.
		/// </summary>
		MISS	=	0,
		STRIPE1,
		STRIPE2,
		STRIPE3,
		BOMB1,
		BOMB2,
		BOMB3,
		RAINBOW1,
		RAINBOW2,
		RAINBOW3
	}

	/// <summary>
	/// Roll tables for GetRandomItemKind: each entry is equally likely, so duplicates weight the
	/// draw. Rank 1 gets MISS, STRIPE1 or BOMB1 at 1/3 each.
	/// </summary>
	public static GETITEMKIND[] itemtbl0	=	new GETITEMKIND[]{			// 1位用テーブル
		GETITEMKIND.MISS,
		GETITEMKIND.STRIPE1,
		GETITEMKIND.BOMB1
	};
	/// <summary>
	/// 7 entries: MISS and RAINBOW1 at 1/7 each, STRIPE1 and BOMB1 at 2/7 each.
	/// </summary>
	public static GETITEMKIND[] itemtbl1	=	new GETITEMKIND[]{			// 2位用テーブル
		GETITEMKIND.MISS,

		GETITEMKIND.STRIPE1,
		GETITEMKIND.STRIPE1,

		GETITEMKIND.BOMB1,
		GETITEMKIND.BOMB1,
		
		GETITEMKIND.RAINBOW1,
	};
	/// <summary>
	/// 9 entries: STRIPE1 and BOMB1 at 2/9 each, every other entry at 1/9.
	/// </summary>
	public static GETITEMKIND[] itemtbl2	=	new GETITEMKIND[]{			// 3位用テーブル
		GETITEMKIND.MISS,

		GETITEMKIND.STRIPE1,
		GETITEMKIND.STRIPE1,
		GETITEMKIND.STRIPE2,

		GETITEMKIND.BOMB1,
		GETITEMKIND.BOMB1,
		GETITEMKIND.BOMB2,
		
		GETITEMKIND.RAINBOW1,
	};
	/// <summary>
	/// 12 entries: half of them give two or three items (STRIPE2 twice, STRIPE3, BOMB2 twice,
	/// RAINBOW2), and MISS comes up 1 time in 12.
	/// </summary>
	public static GETITEMKIND[] itemtbl3	=	new GETITEMKIND[]{			// 4位用テーブル
		GETITEMKIND.MISS,

		GETITEMKIND.STRIPE1,
		GETITEMKIND.STRIPE2,
		GETITEMKIND.STRIPE2,
		GETITEMKIND.STRIPE3,

		GETITEMKIND.BOMB1,
		GETITEMKIND.BOMB1,
		GETITEMKIND.BOMB2,
		GETITEMKIND.BOMB2,
		
		GETITEMKIND.RAINBOW1,
		GETITEMKIND.RAINBOW2,
	};

	public KIND mKind;								//箱の種類
	public int mTgIndex					=	-1;		//対象の箱インデックス
	/// <summary>
	/// Rest position in field coordinates; the drop-in tween ends here and AngleWait bobs around
	/// its y.
	/// </summary>
	public Vector3 mBasePos				=	new Vector3( 0f,0f,0f );			//基本座標
	/// <summary>
	/// Current bob amplitude; AngleWait moves it an eighth of the way toward tgRadius on each call.
	/// </summary>
	private float radius					=	SHORT_RADIUS;		//原点からの端からの離れ
	private float tgRadius				=	SHORT_RADIUS;		//目標の離れ値
	/// <summary>
	/// Set by other code before openReq; compared with the local player index to choose the ending,
	/// and used for the label color.
	/// </summary>
	public int getPlayerIndex			=	-1;		//ゲットしたプレイヤー索引
	public string getPlayerName			=	string.Empty;		//ゲットしたプレイヤー名

	private int mRushCount;						//ラッシュ回数

	private int mFlyCount;						//飛ばした回数
	private float mRunshWaitTimer;   	       	//ラッシュ時の待ち
	/// <summary>
	/// Overwritten by GetRandomItemKind when the local-player path starts.
	/// </summary>
	private GETITEMKIND getItemKind       	=  GETITEMKIND.RAINBOW3;          //取れたアイテムの種類

    private const float CHARS_ANGLE_SPEED				= 0.05f;				//角度スピード

	private MPTopScreen mMPTopScreen;
	private GameStateMultiPuzzle mGameStateMultiPuzzle;
    // 状態
    private int state;

	public const float SHORT_RADIUS = 10f;	//原点からの端からの離れ
	public const float LONG_RADIUS = 40f;	//原点からの端からの離れ

	private bool angleEffectFlag			= false;//角度の特殊処理を行うか
	private float angle						= 0f;				//角度
	private float mTime;

	private BoxCollider mCollider; 

	/// <summary>
	/// Pairs a spawned item with its spawn order while it waits in mWorkers for a tile.
	/// </summary>
	private class WorkerObject
	{
		public MPGetItemObject item;	// アイテムのインスタンス
		public PuzzleTile tile;		// アイテムが置かれるタイルのインスタンス
		public int seqNo;
	};

	/// <summary>
	/// Items from BirthItems that have no tile yet; SetTargetWait removes each one as it assigns a
	/// tile, and the state machine waits until the list is empty.
	/// </summary>
	private List<WorkerObject> mWorkers = new List<WorkerObject>();

	/// <summary>
	/// Set by other code and polled only in state 4096, so it does nothing until the drop-in has
	/// landed.
	/// </summary>
	public bool openReq;    	    	// 飛び出しが確定したとき
	public bool mPuzzleManagerWaitReq;  // ディレイ終了待ち

	// コールバック
	private OnStateFinished mCallback;	

	//-----------------------------------------------------------------------------------
	/// <summary>
	/// アイテム箱を作成
	/// </summary>
	/// <returns>アイテム箱</returns>
	public static MPFItemBox Make(
		GameObject _parent, 
		string _objname, 
		GameStateMultiPuzzle _gs, 
		MPTopScreen _MPTopScreen, 
		int _tgidx,
		KIND _kind, 
		Vector3 _fbirthpos,
		float z_bottom, 
		OnStateFinished _callback)
	{
		// The new object is parented to _parent and put on its layer before any field is set. The
		// birth position becomes both the current field position and mBasePos.
		GameObject obj = new GameObject(_objname);
		MPFItemBox prog = obj.AddComponent<MPFItemBox>();
		obj.transform.parent = _parent.transform;
		obj.layer = _parent.layer;

		//親にするものの設定
		prog.mKind = _kind;
		prog.mMPTopScreen = _MPTopScreen;
		prog.mGameStateMultiPuzzle = _gs;
		prog._fpos = _fbirthpos;
		prog.mBasePos = _fbirthpos;
		prog.f_bottom_z = z_bottom;
		prog._scl = Vector3.one;
		prog.mTgIndex = _tgidx;

		prog.mCallback = _callback;
		// Converts the birth position into the drawn position now, so the box is placed before its
		// first Update.
		prog.SUD_v();

		return prog;
	}

    protected override void Awake()
    {
        base.Awake();

		SetCollider();
    }

    //
    protected override void Start()
    {
        base.Start();

		SetCollider();
    }

	//コライダーの設定
	public virtual void SetCollider()
	{
		// SetCollider runs from both Awake and Start, and removing the earlier collider keeps a
		// single trigger box.
		if( mCollider != null )
		{
			Destroy( mCollider );
		}
		BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.isTrigger = true;
		// A center of 85 and a height of 170 put the box's bottom at y = 0 (85 − 170/2) and its
		// top at 170.
		boxCollider.center = new Vector3( 0f, 85f, 0f );
		boxCollider.size = new Vector3( 120f, 170f, 200f );
		mCollider = boxCollider;
	}

    protected override void Update()
    {
        base.Update();

        // Each goto case runs the next state in the same frame instead of waiting for the next
        // Update.
        switch( state ) 
		{		
	    case 0:			
			//==================================================================================
			// 
			//==================================================================================
			SetAnim_Idle();
			// Starts 400 units above mBasePos and eases down over 1 s, overshooting slightly
			// (easeOutBack).
			_fpos = mBasePos + new Vector3( 0f, 400f, 0f );
            FMoveTo(mBasePos, iTween.EaseType.easeOutBack,1f,0f );
            state = 2048;
			goto case 2048;
		//----------------------------------------------------------------------------------
		case 2048:
            if( tweenMoving == false )
            {
                // Bobbing starts only after landing, and from angle 0, so sin starts at 0 and the
                // box doesn't jump.
                angleEffectFlag = true;
                angle = 0f;
                state = 4096;
                goto case 4096;
			}
			break;

        //----------------------------------------------------------------------------------
		case 4096:
            if( openReq )
            {
                // The local player takes the reward path (131072); any other index takes the
                // departure path (65536).
                if( getPlayerIndex == MPGamePlayerManager.instance.MyPlayerIndex )
                {
                    state = 131072;
                    goto case 131072;
                }
                else
                {
                    state = 65536;
                    goto case 65536;
                }
            }
			break;
        //----------------------------------------------------------------------------------
		case 65536:
            // Shows the winner's name in their player color. The label is parented to the box's
            // parent rather than the box, so destroying the box doesn't remove it.
            UILabelEffect.Make(
                    gameObject.transform.parent.gameObject,
                    "LabelEffect",
					string.Format( Localization.Get("Multi Player Item Get"), getPlayerName ),
                    UILabelEffect.KIND.UP_A_ERASE,
                    new Vector3( _xpos, _ypos, 0f ),
                    mMPTopScreen.mBaseDepth + 5,
                    18,
                    1f,
                    2f,
                    1f, 
					Util.GetMPPlayerColor( getPlayerIndex )
                    );
            SetAnim_Open();
            // Stops bobbing so AngleWait no longer overwrites the field position during the exit
            // move.
            angleEffectFlag = false;
            state = 69632;
		    goto case 69632;
	    //----------------------------------------------------------------------------------
		case 69632:
            if( _sprite.IsAnimationFinished())
            {
                FMoveBy(new Vector3( 0f, -400f, 0f ), iTween.EaseType.easeInQuad,1f,0f );
                state = 73728;
                goto case 73728;
            }
	        break;
	    //----------------------------------------------------------------------------------
		case 73728:
            if( tweenMoving == false )
            {
				//送りの通知を呼び出し
				if( mCallback != null )
				{
					mCallback( this );
				}
				//消しとく
				SDGraphics.SafeDestroy(gameObject);
				return;
            }
	        break;
	    //----------------------------------------------------------------------------------
	    case 131072:
            {
                // The reward is rolled only here, from the local rank. Then the field-to-world
                // projection is switched off so the transform tweens below aren't overwritten
                // every frame.
                getItemKind              = GetRandomItemKind( mGameStateMultiPuzzle.mNowMyRank );
                fposEnable               = false;

                transform.parent           = mMPTopScreen.mAnchorTop.gameObject.transform;
                _zpos 						= -2f;

                angleEffectFlag             = false;

                //----------------------------------------------------------------------------------------
		        SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_RALLY_COURSE_CLEAR,2,1f);

                // The oncomplete target OnTweenCompleteFPos clears tweenMoving, which lets state
                // 133120 move on after 0.5 s.
                TweenUtil.MoveTo( gameObject, new Vector3( 0f, -700f, _zpos ), iTween.EaseType.easeInQuad, iTween.LoopType.none, 0.5f, 0f, "OnTweenCompleteFPos" );

                iTween.ScaleTo(gameObject, iTween.Hash( "islocal",true,"scale",new Vector3(1.5f,1.5f,1f),"easeType",iTween.EaseType.easeOutBack,"loopType",iTween.LoopType.none,"time", 0.5f));
                tweenMoving = true;
                state       = 133120;
                goto case 133120;
		    }
	    //----------------------------------------------------------------------------------
		case 133120:
            if( tweenMoving == false )
            {
                SetAnim_Open();
                // One-second pause after the open animation starts, before items appear.
                mTime = 1.0f;

                state = 135168;
                goto case 135168;
			}
	        break;
	    //----------------------------------------------------------------------------------
		case 135168:
            mTime -= Time.deltaTime;
			if( mTime <= 0f )
			{
            	// MISS makes BirthItems return false: the box shows the miss label, shrinks away
            	// and goes straight to the final wait, skipping the tile steps.
            	if( BirthItems( getItemKind ) == false )
            	{
            	    UILabelEffect.Make(
            	            gameObject.transform.parent.gameObject,
            	            "LabelEffect",
							Localization.Get( "Multi Player Item Miss" ),
            	            UILabelEffect.KIND.UP_A_ERASE,
            	            new Vector3( _xpos, _ypos, 0f ),
            	            mMPTopScreen.mBaseDepth + 5,
            	            24,
            	            1f,
            	            2f,
            	            0.01f, 
							Color.white
                                	   );

					// 袋から放り出されるエフェクトに向かう
					TweenUtil.ScaleTo( gameObject, new Vector3( 0f, 0f, 1f ), iTween.EaseType.easeInQuad, iTween.LoopType.none, 1f, "OnTweenCompleteFPos" );
                	tweenMoving = true;

                	state = 147456;
            		goto case 147456;
            	}
				// Items were spawned, so the box shrinks to zero over 1 s; the next state waits
				// out that same second.
				TweenUtil.ScaleTo( gameObject, new Vector3( 0f, 0f, 1f ), iTween.EaseType.easeInQuad, iTween.LoopType.none, 1f, "OnTweenCompleteFPos" );
                tweenMoving = true;
                mTime       = 1.0f;
                state       = 137216;
                goto case 137216;
			}
	        break;
	    //----------------------------------------------------------------------------------
		case 137216:
			mTime -= Time.deltaTime;
			if( mTime <= 0f )
			{
                // A 1.5 s budget is counted down during the tile wait; whatever is left is waited
                // out in 143360.
                mTime = 1.5f;
                state = 139264;
                goto case 139264;
			}
		    break;
	    //----------------------------------------------------------------------------------
		case 139264:
			mTime -= Time.deltaTime;
			// Retried every frame until all spawned items are ready and have a tile.
			if( SetTargetWait() == true )
			{
                state = 143360;
                goto case 143360;
			}
		    break;
	    //----------------------------------------------------------------------------------
		case 143360:
			mTime -= Time.deltaTime;
			if( mTime <= 0f )
			{
                // Forcing tweenMoving false makes 147456 call back and destroy in this same frame.
                tweenMoving			= false;
                state				= 147456;
                goto case 147456;
			}
	        break;
		//----------------------------------------------------------------------------------
	    case 147456:
            if( tweenMoving == false )
            {
				//送りの通知を呼び出し
				if( mCallback != null )
				{
					mCallback( this );
				}
				//消しとく
                SDGraphics.SafeDestroy(gameObject);
                return;
            }
	        break;
        }
        // Runs after the switch on every frame except the two destroy frames, which return first.
        AngleWait();
    }

	//角度考慮
    public void AngleWait()
	{
        if( angleEffectFlag == true )
        {
            float a = 0;                //基準角度（デグリー）
            float b = a + angle;        //ラジアン角度
            float c = Mathf.Sin( b );   //sin値
            // Closes 1/8 of the gap per call: going from 10 toward 40 gives 13.75, then about
            // 17.0.
            radius += ( (tgRadius - radius)/8);
            float d = c*radius;         //値格納

            //Y座標情報
            //origin + c[i]
            _fpos = new Vector3( fposx, mBasePos.y + d, fposz );
            //==================================================================================
            // 角度に、角度スピードを加算
            //==================================================================================
            angle = angle + CHARS_ANGLE_SPEED;
            //==================================================================================
            // 角度が最大値（360°）を超えたら、最大値を引く
            //==================================================================================
            if( angle > 360.0f*KbMath.Deg2Rad )
            {
                angle = angle - (360.0f*KbMath.Deg2Rad);
            }
        }
	}

	//目標の半径を入れる
	public void SetTgRadius( float _r )
	{
		// Only sets the target; AngleWait eases radius toward it, so the amplitude changes
		// smoothly over later frames.
		tgRadius = _r;
	}

	//アイドルアニメ
	public void SetAnim_Idle()
	{
		Res.ANIMATION_INDEX ind = animeTable_idle[(int)mKind];
		ChangeAnime( ind );
        _sprite.PlayCount = 0;
	}
	//オープンアニメ
	public void SetAnim_Open()
	{
		Res.ANIMATION_INDEX ind = animeTable_open[(int)mKind];
		ChangeAnime( ind );
        // PlayCount 1 here versus 0 for idle; state 69632 waits on IsAnimationFinished after this.
        _sprite.PlayCount = 1;
	}

	public bool BirthItems( GETITEMKIND _kind )
	{
		MPGetItemObject.KIND kind;
		int cnt;
		// Maps the roll to an item kind and a count. MISS and any unlisted value spawn nothing and
		// return false.
		switch( _kind )
		{
			case	GETITEMKIND.MISS:
				return false;
				
			case	GETITEMKIND.STRIPE1:
				kind	=	MPGetItemObject.KIND.STRIPE;
				cnt	=	1;
				break;
			case	GETITEMKIND.STRIPE2:
				kind	=	MPGetItemObject.KIND.STRIPE;
				cnt	=	2;
				break;
			case	GETITEMKIND.STRIPE3:
				kind	=	MPGetItemObject.KIND.STRIPE;
				cnt	=	3;
				break;
				
			case	GETITEMKIND.BOMB1:
				kind	=	MPGetItemObject.KIND.BOMB;
				cnt	=	1;
				break;
			case	GETITEMKIND.BOMB2:
				kind	=	MPGetItemObject.KIND.BOMB;
				cnt	=	2;
				break;
			case	GETITEMKIND.BOMB3:
				kind	=	MPGetItemObject.KIND.BOMB;
				cnt	=	3;
				break;
			
			case	GETITEMKIND.RAINBOW1:
				kind	=	MPGetItemObject.KIND.RAINBOW;
				cnt	=	1;
				break;
			case	GETITEMKIND.RAINBOW2:
				kind	=	MPGetItemObject.KIND.RAINBOW;
				cnt	=	2;
				break;
			case	GETITEMKIND.RAINBOW3:
				kind	=	MPGetItemObject.KIND.RAINBOW;
				cnt	=	3;
				break;
			default:
				return false;
		}

		float		px	=	80f;
		// Spaces cnt items 80 apart, centered on the box. cnt 3 gives x offsets -80, 0, 80; cnt 2
		// gives -40, 40; cnt 1 gives 0.
		float		_x	=	-( ( cnt - 1 ) * px / 2 );
		// Each item starts at the box, one unit nearer on z, and is given a point 100 units above
		// it at its x offset.
		for( int i = 0; i < cnt; i ++ )
		{
			//親にするものの設定
			MPGetItemObject obj = MPGetItemObject.Make( "getitem", gameObject.transform.parent.gameObject, kind, UIWidget.Pivot.Center, mMPTopScreen, _pos + new Vector3( 0f , 0f, -1f), _pos + new Vector3( _x , 100f, -1f) );
			
			WorkerObject workObj 		= new WorkerObject();
			workObj.item				= obj;
			workObj.tile 				= null;
			workObj.seqNo				= i;
			
			mWorkers.Add( workObj );

			_x								+= px;
		}

		return true;
	}

	//
	public bool SetTargetWait()
	{
		// An empty list counts as done, which also covers a call after every worker has been
		// served.
		if( mWorkers.Count <= 0 )
			return true;

		for( int i = 0, max = mWorkers.Count; i < max; i ++ )
		{
			WorkerObject workObj		=	mWorkers[i];
			// No tile is requested until every pending item reports targetReadyFlag.
			if( workObj.item.targetReadyFlag != true )
				return false;
		}
		
		// Requests exactly as many tiles as items still pending.
		PuzzleTile[]		 	tileA	=	mGameStateMultiPuzzle.mMPPuzzleManager.GetRushTiles( mWorkers.Count );
		for( int i = 0, max = tileA.Length; i < max; i ++ )
		{
			// Always takes the head of the list, because the previous head was removed at the end
			// of the last pass.
			WorkerObject			workObj		=	mWorkers[0];
			PuzzleTile				tile		=	tileA[i];
			switch( workObj.item.mKind )
			{
				case	MPGetItemObject.KIND.STRIPE:
					// Random.Range(0, 2) returns 0 or 1, giving a 50/50 choice between a vertical
					// and a horizontal stripe.
					int	stripeN	=	UnityEngine.Random.Range( 0, 2 );
					if( stripeN == 1 )
					{
						tile.changeForm( Def.TILE_KIND.NONE, Def.TILE_FORM.WAVE_V, 0.0f, 0.5f, 0, false, false );
					}
					else
					{
						tile.changeForm( Def.TILE_KIND.NONE, Def.TILE_FORM.WAVE_H, 0.0f, 0.5f, 0, false, false );
					}
					break;
				case	MPGetItemObject.KIND.BOMB:
					tile.changeForm( Def.TILE_KIND.NONE, Def.TILE_FORM.BOMB, 0.0f, 0.5f, 0, false, false );
					break;
				case	MPGetItemObject.KIND.RAINBOW:
					tile.changeForm( Def.TILE_KIND.SPECIAL, Def.TILE_FORM.RAINBOW, 0.0f, 0.5f, 0, false, false );
					break;
			}
			workObj.item.SetTarget( tile );
			
			mWorkers.Remove( workObj );				//returnがあるから先に消しておく
			if( mWorkers.Count <= 0 )
				return true;
		}

		// Fewer tiles than items: the rest stay in mWorkers, and the next frame requests tiles for
		// just those.
		return false;
	}
	
	public static GETITEMKIND GetRandomItemKind( int _rank )
	{
		// Any rank other than 2, 3 or 4, including 0 or a negative, falls through default to the
		// rank-1 table. Random.Range(int, int) excludes its upper bound, so every index is valid.
		switch( _rank )
		{
		default:
		case	1:
			return	itemtbl0[UnityEngine.Random.Range( 0, itemtbl0.Length )];
		case	2:
			return	itemtbl1[UnityEngine.Random.Range( 0, itemtbl1.Length )];
		case	3:
			return	itemtbl2[UnityEngine.Random.Range( 0, itemtbl2.Length )];
		case	4:
			return	itemtbl3[UnityEngine.Random.Range( 0, itemtbl3.Length )];
		}
	}

};
