/*
 * Plays an end-credits scene. After loading, it scrolls a layered background, drops each credit
 * line in as one StaffRollChar per letter, and runs sprite animations on coroutines, then asks
 * GameStateMain for the title state. Update drives an outer load/main/unload machine, and in MAIN
 * each frame it steps two independent sub-machines: UpdateBG for scroll and music, and UpdateCHAR
 * for text and timing. UpdateBG writes mScrollY, which UpdatePosition turns into per-layer
 * parallax offsets. Every object the scene creates is parented under mAnchorBottom, so
 * LoadGameState has to finish before MAIN touches them, and destroying the anchor in
 * UnloadGameState removes them all.
 */
using UnityEngine;
using System.Collections;

public class GameStateStaffRoll : GameState
{
	/// <summary>
	/// One line of the roll. key is spelled out letter by letter, fontPitch is the x step between
	/// letters, and startPos and groundPos are the two y values handed to each letter's Init.
	/// nextCommand true makes UpdateCHAR emit the following entry in the same batch.
	/// </summary>
	private class RollMessageCommand
	{
		public string key;
		public int fontSize;
		public float fontPitch;
		public float startPos;
		public float groundPos;
		public bool nextCommand;

		public RollMessageCommand( string _key, int _fontSize, float _fontPitch, float _startPos, float _groundPos, bool _nextCommand )
		{
			key = _key;
			fontSize = _fontSize;
			fontPitch = _fontPitch;
			startPos = _startPos;
			groundPos = _groundPos;
			nextCommand = _nextCommand;
		}
	}

	public enum STATE
	{
		LOAD_WAIT = 0,
		UNLOAD_WAIT,
		MAIN,
		WAIT,
	}
	/// <summary>
	/// Outer flow: LOAD_WAIT goes to MAIN once loading reports finished, and UNLOAD_WAIT goes to
	/// WAIT once unloading reports finished.
	/// </summary>
	private StatusManager<STATE> mState = new StatusManager<STATE>( STATE.LOAD_WAIT );

	public enum BGSTATE
	{
		STEP00 = 0,
		STEP01,
		STEP02,
		STEP03,
		WAIT,
	}
	/// <summary>
	/// STEP00 waits for music start, STEP01 eases the scroll, and the later steps only keep the
	/// final scroll while UpdatePosition keeps running.
	/// </summary>
	private StatusManager<BGSTATE> mBgState = new StatusManager<BGSTATE>( BGSTATE.STEP00 );

	public enum CHARSTATE
	{
		STEP00=0,
		STEP01,
		STEP02,
		STEP03,
		STEP04,
		WAIT,
	}
	/// <summary>
	/// STEP00 is the initial delay, STEP01/STEP02 alternate between emitting a batch and waiting,
	/// STEP03 follows the last batch, and STEP04 waits before leaving.
	/// </summary>
	private StatusManager<CHARSTATE> mCharState = new StatusManager<CHARSTATE>( CHARSTATE.STEP00 );

	private GameStateMain mGameState;
	private SsSprite mBgCloud0;
	private SsSprite mBgCloud1;
	private SsSprite mBgGround0;
	private SsSprite mBgGround1;

	/// <summary>
	/// Holds elapsed seconds in BGSTATE.STEP00, and then an angle in degrees in STEP01.
	/// </summary>
	private float mBgCounter;
	private float mCharTimer;
	private float mScrollY;
	private UIAnchor mAnchorBottom;
	/// <summary>
	/// Index of the next MESSAGES entry; it advances a whole batch at a time.
	/// </summary>
	private int mCommandIndex;
	/// <summary>
	/// Counts every letter created, so the colour cycle continues across lines instead of
	/// restarting per word.
	/// </summary>
	private int mColorIndex;

	/// <summary>
	/// Base y of each background layer; UpdatePosition subtracts a scaled mScrollY from these.
	/// </summary>
	private static float CLOUD0_POS_Y = 480f;
	private static float CLOUD1_POS_Y = 100f;
	private static float GROUND0_POS_Y = -160f;
	private static float GROUND1_POS_Y = -80f;

	/// <summary>
	/// Headings spawn at 1300 with 800 as their ground; names start 100 lower and step down by
	/// Pitch, so the second name uses 1120 and 620.
	/// </summary>
	private static float Y1Top = 1300f;
	private static float Y1Bottom = Y1Top - 500f;
	private static float Y2Top = 1200f;
	private static float Y2Bottom = Y2Top - 500f;
	private static float Pitch = 80f;

	/// <summary>
	/// Each group is a heading plus names chained by nextCommand true, and it closes with one
	/// false. The last entry must be false, or the batching loop would read past the end of the
	/// array.
	/// </summary>
	private static RollMessageCommand[] MESSAGES =
	{
		new RollMessageCommand( "Snooy Drops", 48, 39f, 1300f, 800f, true ),
		new RollMessageCommand( "Credit"		, 48, 39f, 1220f,					720f, false ),

		new RollMessageCommand( "Program"		, 30, 22f, Y1Top,					Y1Bottom, true ),
		new RollMessageCommand( "Jun Aoki"		, 40, 30f, Y2Top - Pitch * 0f,		Y2Bottom - Pitch * 0f, true ),
		new RollMessageCommand( "Daichi Ueno"	, 40, 30f, Y2Top - Pitch * 1f,		Y2Bottom - Pitch * 1f, false ),

		new RollMessageCommand( "Program"		, 30, 22f, Y1Top,					Y1Bottom, true ),
		new RollMessageCommand( "Ryo Kimura"	, 40, 30f, Y2Top - Pitch * 0f,		Y2Bottom - Pitch * 0f, true ),
		new RollMessageCommand( "Sota Hayashi"	, 40, 30f, Y2Top - Pitch * 1f,		Y2Bottom - Pitch * 1f, false ),

		new RollMessageCommand( "Program"		, 30, 22f, Y1Top,					Y1Bottom, true ),
		new RollMessageCommand( "Yuto Sasaki"		, 40, 30f, Y2Top - Pitch * 0f,		Y2Bottom - Pitch * 0f, true ),
		new RollMessageCommand( "Haruki Ogawa"	, 40, 30f, Y2Top - Pitch * 1f,		Y2Bottom - Pitch * 1f, false ),

		new RollMessageCommand( "Server Program"	, 30, 22f, Y1Top,					Y1Bottom, true ),
		new RollMessageCommand( "Ren Fujita"		, 40, 30f, Y2Top - Pitch * 0f,		Y2Bottom - Pitch * 0f, true ),
		new RollMessageCommand( "Kaito Ishii"	, 40, 30f, Y2Top - Pitch * 1f,		Y2Bottom - Pitch * 1f, true ),
		new RollMessageCommand( "Sam Cole"		, 40, 30f, Y2Top - Pitch * 2f,		Y2Bottom - Pitch * 2f, false ),

		new RollMessageCommand( "Art Design"		, 30, 22f, Y1Top,					Y1Bottom, true ),
		new RollMessageCommand( "Riku Endo"		, 40, 30f, Y2Top - Pitch * 0f,		Y2Bottom - Pitch * 0f, true ),
		new RollMessageCommand( "Taichi Nomura"	, 40, 30f, Y2Top - Pitch * 1f,		Y2Bottom - Pitch * 1f, false ),

		new RollMessageCommand( "Planning"		, 30, 22f, Y1Top,					Y1Bottom, true ),
		new RollMessageCommand( "Mei Kondo"		, 40, 30f, Y2Top - Pitch * 0f,		Y2Bottom - Pitch * 0f, true ),
		new RollMessageCommand( "Shun Okada"		, 40, 30f, Y2Top - Pitch * 1f,		Y2Bottom - Pitch * 1f, false ),

		new RollMessageCommand( "Quality Assurance"	, 30, 22f, Y1Top,					Y1Bottom, true ),
		new RollMessageCommand( "Aya Matsuda"	, 40, 30f, Y2Top - Pitch * 0f,		Y2Bottom - Pitch * 0f, true ),
		new RollMessageCommand( "Yui Kobayashi"	, 40, 30f, Y2Top - Pitch * 1f,		Y2Bottom - Pitch * 1f, true ),
		new RollMessageCommand( "Kenji Arai"		, 40, 30f, Y2Top - Pitch * 2f,		Y2Bottom - Pitch * 2f, false ),

		new RollMessageCommand( "Marketing"		, 30, 22f, Y1Top,					Y1Bottom, true ),
		new RollMessageCommand( "Yuki Takeda"	, 40, 30f, Y2Top - Pitch * 0f,		Y2Bottom - Pitch * 0f, true ),
		new RollMessageCommand( "Sho Nakano"	, 40, 30f, Y2Top - Pitch * 1f,		Y2Bottom - Pitch * 1f, true ),
		new RollMessageCommand( "Hana Ishida"		, 40, 30f, Y2Top - Pitch * 2f,		Y2Bottom - Pitch * 2f, false ),

		new RollMessageCommand( "Producer"		, 30, 22f, Y1Top,					Y1Bottom, true ),
		new RollMessageCommand( "Shun Okada"		, 40, 30f, Y2Top - Pitch * 0f,		Y2Bottom - Pitch * 0f, false ),


		new RollMessageCommand( "Special Thanks"	, 30, 22f, Y1Top,					Y1Bottom, true ),
		new RollMessageCommand( "Taro Imai"		, 40, 30f, Y2Top - Pitch * 0f,		Y2Bottom - Pitch * 0f, true ),
		new RollMessageCommand( "Nana Goto"		, 40, 30f, Y2Top - Pitch * 1f,		Y2Bottom - Pitch * 1f, false ),

		new RollMessageCommand( "Special Thanks"	, 30, 22f, Y1Top,					Y1Bottom, true ),
		new RollMessageCommand( "Koki Shimizu"		, 40, 30f, Y2Top - Pitch * 0f,		Y2Bottom - Pitch * 0f, true ),
		new RollMessageCommand( "Yuma Hirano"		, 40, 30f, Y2Top - Pitch * 1f,		Y2Bottom - Pitch * 1f, false ),


		new RollMessageCommand( "Special Thanks"	, 30, 22f, Y1Top,					Y1Bottom, true ),
		new RollMessageCommand( "Tomo Kubo"	, 40, 30f, Y2Top - Pitch * 0f,		Y2Bottom - Pitch * 0f, true ),
		new RollMessageCommand( "Saki Iwata"	, 40, 30f, Y2Top - Pitch * 1f,		Y2Bottom - Pitch * 1f, false ),
	};

	public override void Start()
	{
		base.Start();

		// Looked up by object name; STEP04 needs it to request the next game state.
		mGameState = GameObject.Find( "GameStateMain" ).GetComponent<GameStateMain>();
	}

	public override void Unload()
	{
		base.Unload();

		mState.Change( STATE.UNLOAD_WAIT );
	}

	private void Update()
	{
		// Only MAIN advances the scene; the other states just wait for the base class's load or
		// unload to report completion.
		switch( mState.GetStatus() )
		{
			case STATE.LOAD_WAIT:
				if( isLoadFinished() )
				{
					mState.Change( STATE.MAIN );
				}
				break;

			case STATE.UNLOAD_WAIT:
				if( isUnloadFinished() )
				{
					mState.Change( STATE.WAIT );
				}
				break;

			case STATE.MAIN:
				UpdateBG();
				UpdateCHAR();
				break;

			case STATE.WAIT:
				break;
		}

		mState.Update();
	}

	private void UpdateBG()
	{
		switch( mBgState.GetStatus() )
		{
			case BGSTATE.STEP00:
				// Music starts just over one second after MAIN begins.
				mBgCounter += Time.deltaTime;
				if( mBgCounter > 1f )
				{
					mGame.Sound.PlayMusic( Res.SOUND_INDEX.BGM_MENU, 0, true, false );
					mGame.Sound.SetMusicVolume( 1f, 0 );

					mBgState.Change( BGSTATE.STEP01 );
				}
				break;

			case BGSTATE.STEP01:

				if( mBgState.IsChanged() )
				{
					// Clears the seconds left over from STEP00 so the angle starts at 0.
					mBgCounter = 0f;
				}

				// Advances 10 degrees per second, so 180 degrees takes 18 seconds.
				mBgCounter += Time.deltaTime * 10f;

				if( mBgCounter >= 180f )
				{
					// Clamped so the final mScrollY is exactly 200.
					mBgCounter = 180f;
					mBgState.Change( BGSTATE.STEP02 );
				}

				// Eases from 0 to 200: at 0 degrees sin(-90°) gives 0, at 90 degrees it gives 100,
				// and at 180 degrees it gives 200, with motion slowest at both ends.
				mScrollY = 200f*( Mathf.Sin(( -90f + mBgCounter ) * Mathf.Deg2Rad ) + 1f ) * 0.5f;

				break;

			case BGSTATE.STEP02:
				break;


			case BGSTATE.STEP03:
				break;

			case BGSTATE.WAIT:
				break;
		}

		// Called every frame in every background step, so the clouds keep drifting after the
		// scroll stops.
		UpdatePosition();

		mBgState.Update();
	}

	private void UpdateCHAR()
	{
		switch( mCharState.GetStatus() )
		{
			case CHARSTATE.STEP00:

				mCharTimer += Time.deltaTime;
				// The first letters appear two seconds into MAIN.
				if( mCharTimer > 2f )
				{
					mCharState.Change( CHARSTATE.STEP01 );

					// Started by name string, so the string must match the coroutine's method name
					// exactly.
					StartCoroutine( "AnimeControl" );
				}
				break;

			case CHARSTATE.STEP01:
				// Once every entry has been emitted, the roll moves on to the ending sequence.
				if( mCommandIndex >= MESSAGES.Length )
				{
					mCharState.Change( CHARSTATE.STEP03 );
				}
				else
				{
					UIFont font = SDGraphics.LoadFont();

					do
					{
						RollMessageCommand command = MESSAGES[ mCommandIndex ];
						string key = command.key;

						// Centres the word on x = 0. For "Credit" (6 letters, pitch 39): -117 +
						// 19.5 = -97.5, and the last letter lands at -97.5 + 5*39 = 97.5.
						float posX = -( key.Length * command.fontPitch / 2f ) + command.fontPitch / 2f;
						// Starts at 6.0 and grows by 0.05 for each letter, so each letter in a
						// word gets a slightly larger value in Init.
						float time = 6.0f;

						for( int i = 0; i < key.Length; i ++ )
						{
							GameObject obj = Util.CreateGameObject( "char" + i, mAnchorBottom.gameObject );
							StaffRollChar c = obj.AddComponent<StaffRollChar>();
							// mColorIndex % 6 picks one of six colours in turn; only the first
							// letter of each line gets true for the last argument.
							c.Init( "" + key[ i ], command.fontSize, new Vector3( posX,command.startPos , -10f ), command.groundPos, font, mColorIndex % 6, time, i == 0 );

							posX += command.fontPitch;
							time += 0.05f;

							mColorIndex ++;
						}

						// Incremented before the loop test, so the condition checks the entry just
						// emitted. A heading (true) followed by names chains on until a false
						// entry ends the batch.
						mCommandIndex ++;

					}while( MESSAGES[ mCommandIndex - 1 ].nextCommand );

					mCharState.Change( CHARSTATE.STEP02 );
				}
				break;

			case CHARSTATE.STEP02:

				if( mCharState.IsChanged() )
				{
					// Starts the six-second gap between batches from zero.
					mCharTimer = 0f;
				}

				mCharTimer += Time.deltaTime;
				if( mCharTimer > 6f )
				{
					mCharState.Change( CHARSTATE.STEP01 );
				}

				break;

			case CHARSTATE.STEP03:

				if( mCharState.IsChanged() )
				{
					mCharTimer = 0f;
				}

				mCharTimer += Time.deltaTime;
				// The ending begins two seconds after the last batch, with music stopped before
				// WoodStockFinish starts.
				if( mCharTimer > 2f )
				{
					mGame.Sound.StopMusic( 0, 2f, false );

					mCharState.Change( CHARSTATE.STEP04 );

					// Also started by name string.
					StartCoroutine( "WoodStockFinish" );
				}
				break;

			case CHARSTATE.STEP04:

				if( mCharState.IsChanged() )
				{
					mCharTimer = 0f;
				}

				mCharTimer += Time.deltaTime;
				// Sixteen seconds after STEP04 begins, the scene requests the title state and
				// enters unload waiting directly.
				if( mCharTimer > 16f )
				{
					mGameState.SetNextGameState( GameStateMain.GAME_STATE.TITLE );
					mState.Change( STATE.UNLOAD_WAIT );
				}

				break;

			case CHARSTATE.WAIT:
				break;
		}

		mCharState.Update();
	}

	private void UpdatePosition()
	{
		Vector3 pos;

		pos = mBgCloud0.transform.localPosition;
		// Clouds drift left at 20 units per second; past -640 they jump 1280 to the right, and the
		// two clouds placed 640 apart keep the strip filled.
		pos.x -= Time.deltaTime * 20f;
		if( pos.x < -640 )
		{
			pos.x += 1280f;
		}
		// Parallax factors are 0.5 and 0.3 for the clouds and 1.5 and 1.0 for the grounds. At
		// mScrollY 200, cloud 0 sits at y 380 and ground 0 at y -460.
		pos.y = CLOUD0_POS_Y - mScrollY * 0.5f;
		mBgCloud0.transform.localPosition = pos;

		pos = mBgCloud1.transform.localPosition;
		pos.x -= Time.deltaTime * 20f;
		if( pos.x < -640 )
		{
			pos.x += 1280f;
		}
		pos.y = CLOUD1_POS_Y - mScrollY * 0.3f;
		mBgCloud1.transform.localPosition = pos;

		pos = mBgGround0.transform.localPosition;
		pos.y = GROUND0_POS_Y - mScrollY * 1.5f;
		mBgGround0.transform.localPosition = pos;

		pos = mBgGround1.transform.localPosition;
		pos.y = GROUND1_POS_Y - mScrollY * 1.0f;
		mBgGround1.transform.localPosition = pos;
	}

	public override IEnumerator LoadGameState()
	{
		float _start = Time.realtimeSinceStartup;

		// Waits for unused assets to be released before building the scene.
		yield return Resources.UnloadUnusedAssets();

		Camera camera = GameObject.Find( "Camera" ).GetComponent<Camera>();

		mAnchorBottom = Util.CreateAnchor( "MapAnchorBottom", camera.gameObject, UIAnchor.Side.Bottom, camera );
		mAnchorBottom.runOnlyOnce = true;
		// Each yield spreads the object creation over separate frames.
		yield return 0;

		mBgCloud0 = Util.CreateGameObject( "BgCloud0" , mAnchorBottom.gameObject ).AddComponent<SsSprite>();
		mBgCloud0.Animation = SDGraphics.LoadAnimation( Res.ANIMATION_INDEX.MAP_CLOUD );
		mBgCloud0.PlayCount = 0;
		mBgCloud0.Play();
		mBgCloud0.Pause();
		mBgCloud0.transform.localPosition = new Vector3( 0f, CLOUD0_POS_Y, 99f );
		mBgCloud0.enabled = false;

		mBgCloud1 = Util.CreateGameObject( "BgCloud1" , mAnchorBottom.gameObject ).AddComponent<SsSprite>();
		mBgCloud1.Animation = SDGraphics.LoadAnimation( Res.ANIMATION_INDEX.MAP_CLOUD );
		mBgCloud1.PlayCount = 0;
		mBgCloud1.Play();
		mBgCloud1.Pause();
		// Offset 640 from cloud 0, matching the 1280 wrap span in UpdatePosition.
		mBgCloud1.transform.localPosition = new Vector3( 640f, CLOUD1_POS_Y, 99f );
		mBgCloud1.enabled = false;
		yield return 0;

		mBgGround0 = Util.CreateGameObject( "BgGround0" , mAnchorBottom.gameObject ).AddComponent<SsSprite>();
		mBgGround0.Animation = GameMain.LoadMapAnimation( AnimeInfosMapPage.ANIMATION_INDEX.MAP_01_GROUND_A );
		mBgGround0.PlayCount = 0;
		mBgGround0.Play();
		mBgGround0.Pause();
		mBgGround0.transform.localPosition = new Vector3( -100f, GROUND0_POS_Y, 90f );
		mBgGround0.enabled = false;
		yield return 0;

		mBgGround1 = Util.CreateGameObject( "BgGround1" , mAnchorBottom.gameObject ).AddComponent<SsSprite>();
		mBgGround1.Animation = GameMain.LoadMapAnimation( AnimeInfosMapPage.ANIMATION_INDEX.MAP_02_GROUND_A );
		mBgGround1.PlayCount = 0;
		mBgGround1.Play();
		mBgGround1.Pause();
		mBgGround1.transform.localPosition = new Vector3( 100f, GROUND1_POS_Y, 95f );
		mBgGround1.transform.localScale = new Vector3( 0.7f, 0.7f, 1f );
		mBgGround1.enabled = false;
		yield return 0;

		mGame.Sound.LoadSoundResources();
		yield return 0;

		// Counters are zeroed before signalling completion, so MAIN starts from a clean timeline.
		mBgCounter = 0f;
		mCharTimer = 0f;
		mScrollY = 0f;
		mCommandIndex = 0;
		mColorIndex = 0;

		LoadGameStateFinished();
		yield return 0;
	}

	public override IEnumerator UnloadGameState()
	{
		// All sprites, letters, effects and the label were created under this anchor, so one
		// Destroy removes them.
		GameObject.Destroy( mAnchorBottom.gameObject );
		mAnchorBottom = null;

		yield return 0;

		GameObject.Destroy( mRoot ); //必要
		yield return 0;

		SDGraphics.UnloadAnimationAll();
		yield return 0;

		SDGraphics.UnloadImageAll();
		mGame.Sound.UnloadSoundResources( false );
		yield return 0;

		// event invoke
		UnloadGameStateFinished();
		yield return 0;
	}

	public IEnumerator AnimeControl()
	{
		// Timeline of overlapping sprite runs; the waits between launches add up to 72 seconds
		// before the last flight.
		StartCoroutine( WoodStockFly( new Vector2( -600f, 700f ), new Vector2( 600f, 900f ), 30f ));

		float wait = 0f;
		while( wait < 10f )
		{
			wait += Time.deltaTime;
			yield return 0;
		}

		StartCoroutine( WoodStockFly( new Vector2( 600f, 700f ), new Vector2( -600f, 900f ), 30f ));

		wait = 0f;
		while( wait < 8f )
		{
			wait += Time.deltaTime;
			yield return 0;
		}

		StartCoroutine( SnoopyWalk( false ));

		wait = 0f;
		while( wait < 1f )
		{
			wait += Time.deltaTime;
			yield return 0;
		}

		StartCoroutine( WoodStockFly( new Vector2( -600f, 300f ), new Vector2( 600f, 500f ), 30f ));

		wait = 0f;
		while( wait < 23f )
		{
			wait += Time.deltaTime;
			yield return 0;
		}

		StartCoroutine( SnoopyWalk( true ));
		StartCoroutine( WoodStockFly( new Vector2( 600f, 150f ), new Vector2( -600f, 150f ), 15f ));

		wait = 0f;
		while( wait < 18f )
		{
			wait += Time.deltaTime;
			yield return 0;
		}

		StartCoroutine( SnoopyWalk( false ));

		wait = 0f;
		while( wait < 2f )
		{
			wait += Time.deltaTime;
			yield return 0;
		}

		StartCoroutine( WoodStockFly( new Vector2( -600f, 150f ), new Vector2( 600f, 150f ), 30f ));

		wait = 0f;
		while( wait < 10f )
		{
			wait += Time.deltaTime;
			yield return 0;
		}

		StartCoroutine( WoodStockFly( new Vector2( 600f, 300f ), new Vector2( -600f, 600f ), 30f ));
	}

	public IEnumerator WoodStockFly( Vector2 orign, Vector2 target, float speed )
	{
		SsSprite sprite = Util.CreateGameObject( "ws" , mAnchorBottom.gameObject ).AddComponent<SsSprite>();
		sprite.Animation = SDGraphics.LoadAnimation( Res.ANIMATION_INDEX.WOODSTOCK_FLY );

		float angle = 0f;
		// The angle runs from 0 to 180 at speed degrees per second, so speed 30 takes 6 seconds
		// and speed 15 takes 12.
		for( ; angle < 180f ;  )
		{
			angle += Time.deltaTime * speed;

			// Same eased 0-to-1 ratio as the background scroll: it is 0.5 at 90 degrees.
			float ratio = ( Mathf.Sin(( - 90 + angle ) * Mathf.Deg2Rad ) + 1f ) / 2f;

			Vector2 pos = orign + ( target - orign ) * ratio;

			sprite.transform.localPosition = new Vector3( pos.x, pos.y, 80f );

			// Mirrored horizontally when flying leftwards.
			if( target.x < orign.x )
			{
				sprite.transform.localScale = new Vector3( -1f, 1f, 1f );
			}

			yield return 0;
		}

		// Each flight removes its own sprite, so repeated launches do not pile up.
		GameObject.Destroy( sprite.gameObject );
	}

	public IEnumerator SnoopyWalk( bool flip )
	{
		SsSprite sprite = Util.CreateGameObject( "snoopy" , mAnchorBottom.gameObject ).AddComponent<SsSprite>();
		sprite.Animation = SDGraphics.LoadAnimation( Res.ANIMATION_INDEX.MAP_SNOOPY_WALK );

		Vector2 orign;
		Vector2 target;

		if( flip )
		{
			orign = new Vector2( 600f, -40f );
			target = new Vector2( -600f, -20f );
		}
		else
		{
			orign = new Vector2( -600f, -40f );
			target = new Vector2( 600f, -20f );
		}

		float angle = 0f;
		for( ; angle < 180f ;  )
		{
			// Fixed 15 degrees per second, so every walk lasts 12 seconds.
			angle += Time.deltaTime * 15f;

			float ratio = ( Mathf.Sin(( - 90f + angle ) * Mathf.Deg2Rad ) + 1f ) / 2f;

			Vector2 pos = orign + ( target - orign ) * ratio;

			sprite.transform.localPosition = new Vector3( pos.x, pos.y, 80f );

			if( flip )
			{
				sprite.transform.localScale = new Vector3( -1f, 1f, 1f );
			}

			yield return 0;
		}

		GameObject.Destroy( sprite.gameObject );
	}

	public IEnumerator WoodStockFinish()
	{
		float wait = 0f;
		while( wait < 1f )
		{
			wait += Time.deltaTime;
			yield return 0;
		}

		SsSprite sprite = Util.CreateGameObject( "ws" , mAnchorBottom.gameObject ).AddComponent<SsSprite>();
		sprite.Animation = SDGraphics.LoadAnimation( Res.ANIMATION_INDEX.WOODSTOCK_FLY );

		mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_WOODSTOCK01, 2, 1f );

		Vector2 orign = new Vector2( -600f, 600f );
		Vector2 target = new Vector2( 0f, 700f );

		float angle = 0f;
		for( ; angle < 180f ;  )
		{
			// 60 degrees per second gives a 3-second flight from (-600, 600) to (0, 700).
			angle += Time.deltaTime * 60f;

			float ratio = ( Mathf.Sin(( - 90 + angle ) * Mathf.Deg2Rad ) + 1f ) / 2f;

			Vector2 pos = orign + ( target - orign ) * ratio;

			sprite.transform.localPosition = new Vector3( pos.x, pos.y, 80f );

			yield return 0;
		}

		for( wait = 0; wait < 0.5f; )
		{
			wait += Time.deltaTime;
			yield return 0;
		}

		// Both effects are placed relative to where the flight ended: (40, 710) and (-30, 670).
		Vector3 effectPos = sprite.transform.localPosition;
		effectPos.x += 40f;
		effectPos.y += 10f;

		Util.CreateOneShotAnime( "effect", Res.ANIMATION_INDEX.EFFECT_WOODSTOCK_BONUS, mAnchorBottom.gameObject, effectPos, Vector3.one, 0, 0, true );

		effectPos = sprite.transform.localPosition;
		effectPos.x -= 30f;
		effectPos.y -= 30f;

		Util.CreateOneShotAnime( "effect", Res.ANIMATION_INDEX.EFFECT_WOODSTOCK_BONUS, mAnchorBottom.gameObject, effectPos, Vector3.one, 0, 0, true );

		mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_WOODSTOCK02, 2, 1f );

		GameObject.Destroy( sprite.gameObject );

		UIFont font = SDGraphics.LoadFont();

		UILabel label = Util.CreateLabel( "label", mAnchorBottom.gameObject, font );
		// Places the closing label at the same height where the flight ended.
		Util.SetLabelInfo( label, "2014 Sample Games, Inc. ", 30, new Vector3( 0f, 700f, 0f ), 32, 0, 0, UIWidget.Pivot.Center );
		label.color = new Color( 228f / 255f, 100f / 255f, 0f, 255f / 255f );
		label.effectStyle = UILabel.Effect.Shadow;
		label.effectColor = new Color( 0f, 0f, 0f, 0.4f );
		label.effectDistance = new Vector2( 2f,2f );

		angle = 0f;
		for( ; angle < 180f ;  )
		{
			// 600 degrees per second makes a 0.3-second squash: y scale goes 1, up to 1.5 at 90
			// degrees, and back to 1.
			angle += Time.deltaTime * 600f;

			float scale = 1f + Mathf.Sin( angle * Mathf.Deg2Rad ) * 0.5f;
			label.transform.localScale = new Vector3( 1f, scale, 1f );

			yield return 0;
		}

		wait = 0f;
		while( wait < 2f )
		{
			wait += Time.deltaTime;
			yield return 0;
		}

		// The last sound plays two seconds after the label bounce ends.
		mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_WIN_MESSAGE, 2, 1f );

		yield return 0;
	}
}
