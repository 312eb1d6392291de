/*
 * Runs the loading screen between game states as a per-frame state machine. Update runs one step
 * for the current STATE, then moves on with mState.Change, while coroutines for unzip, validation,
 * resource clearing and asset loading set completion flags that later states poll. The main path
 * goes from LOAD_WAIT through INIT and DLLIST_CHECK, then either through download, unzip and
 * validation or straight to ASSET_LOAD_PREPARE, and ends with clearing, loading, fading out and
 * unloading. mNextState holds the return target of fades, dialogs and waits, and mPrevState
 * records where a pause happened so RESUME can continue there. Errors arrive through
 * mGame.musicDLErrorInfo and lead to ERROR, which shows a retry, close or quit dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

// ロード中
public class GameStateLoading : GameState
{
	//------------------------------------------------------------------------
	// enum
	//------------------------------------------------------------------------
	// リソース読み込み
	private enum STATE
	{
		/// <summary>
		/// Initial state of mState; Update leaves it only once isLoadFinished reports true.
		/// </summary>
		LOAD_WAIT = 0,						// ロード待機
		UNLOAD_WAIT,						// アンロード待機
		FADEIN,								// フェードイン
		FADEOUT,							// フェードアウト
		
		INIT,								// 初期化

		/// <summary>
		/// Also the restart point after a retry dialog closes, because OnRetryDialogClosed sets
		/// mNextState to it.
		/// </summary>
		DLLIST_CHECK,						// ダウンロードリストチェック
		
		/// <summary>
		/// Entered from the download dialog's first callback. It waits 0.5 s after the music stop
		/// before it starts the download BGM and fades in.
		/// </summary>
		INIT_SOUND,

		DL,									// DL
		DL_WAIT,							// DL待機

		ASSET_UNZIP,						// 解凍
		ASSET_UNZIP_WAIT,					// 解凍待機

		ASSET_VALID,						// バリデーション
		ASSET_VALID_WAIT,					// バリデーション待機

		/// <summary>
		/// Set in one place only, when validation finishes while the download dialog exists. The
		/// dialog's second callback then moves on to ASSET_LOAD_PREPARE.
		/// </summary>
		TAP_START_WAIT,						// TAPスタート

		ASSET_LOAD_PREPARE,					// アセットロード準備
		ASSET_LOAD,							// アセットロード
		ASSET_LOAD_WAIT,					// アセットロード待機

		/// <summary>
		/// Lasts one frame after FinishGameStateLoading, then the machine parks in WAIT.
		/// </summary>
		MOVE_NEXT,							// 遷移

		ERROR,								// エラー発生
		ERROR_WAIT,							// エラー発生→ダイアログ閉じたら待機解除（リトライ）
		ERROR_CONFIRM_WAIT,					// エラー発生→ダイアログ閉じたら待機解除（終了）

		CHECK_DEFAULT,						// デフォルトイラスト確認
		CHECK_DEFAULT_WAIT,					// デフォルトイラスト確認

		RESUME,								// 中断ダイアログ
		RESUME_WAIT,						// 中断ダイアログ

		QUIT,								// 終了確認

		/// <summary>
		/// Does nothing. The machine stays here until a dialog callback or OnApplicationPause
		/// changes mState.
		/// </summary>
		WAIT,								// 待機
	};

	/// <summary>
	/// Result of ProcessDLListCheck. NEEDDL means CreateDownloadList returned true, and ERROR means
	/// the local or merged download info was missing.
	/// </summary>
	public enum ProcessDLListRESULT
	{
		NONEEDDL = 0,
		NEEDDL,
		ERROR
	};

	//------------------------------------------------------------------------
	// member
	//------------------------------------------------------------------------
	// state

	/// <summary>
	/// ステートManager
	/// </summary>
	StatusManager< STATE > mState = new StatusManager< STATE >( STATE.LOAD_WAIT );
	
	/// <summary>
	/// 読み込みアセットリスト
	/// </summary>
	List< AssetInfo >	mLoadAssetList = new List< AssetInfo >();

	/// <summary>
	/// Found by name in Start. Its mNextGameState chooses the asset list, and its mCurrentGameState
	/// chooses fade sounds and the title-to-map validation path.
	/// </summary>
	private GameStateMain			mGameStateManager	= null;		// ゲームステート
	private UnityEngine.Camera		mCamera				= null;		// カメラ
	/// <summary>
	/// Passed to FinishGameStateLoading. It also lets ASSET_LOAD_WAIT finish without waiting for
	/// the gauge to reach 100.
	/// </summary>
	private bool					mIsError			= false;	// アセットロードでエラー発生した？
	private bool					mIsDLFinished		= false;
	private bool					mIsUnzipFinished	= false;
	private	bool					mIsValidateFinished	= false;
	/// <summary>
	/// Set at the end of ClearResources. ASSET_LOAD polls it before it starts ProcessAssetLoad, so
	/// clearing and loading never overlap.
	/// </summary>
	private bool					mIsCleanResourcesFinished = false;
	/// <summary>
	/// Set by ProcessAssetLoad when it ends, and also set directly by the error dialog callbacks so
	/// that ASSET_LOAD_WAIT can complete without a load.
	/// </summary>
	private bool					mIsAssetLoadFinished		= false;
	/// <summary>
	/// Set true only by ListupMapAssets, and cleared by the puzzle lists and by a NONEEDDL result.
	/// It decides whether the download dialog appears and whether validation errors retry silently
	/// or go to ERROR.
	/// </summary>
	private bool					mIsShowLoadingScreen		= false;
	private GameObject				mDLManagerObject			= null;
	private MusicDLManager			mDLManager					= null;
	/// <summary>
	/// Created once in DLLIST_CHECK and reused on later retries; OnDestroy destroys its GameObject.
	/// </summary>
	private Dialog_MusicDL			mMusicDLDialog				= null;
	private ConfirmDialog			mRetryConfirmDialog			= null;
	private bool					mIsRetryDialogPushed		= false;
	private ConfirmDialog			mConfirmDialog				= null;
	private bool					mIsConfirmDialogPushed		= false;
	private ConfirmDialog			mDefaultConfirmDialog		= null;
	private bool					mIsDefaultConfirmDialogPushed = false;
	private ConfirmDialog			mDLErrorConfirmDialog		= null;
	private ConfirmDialog			mResumeConfirmDialog		= null;
	private bool					mIsResumeConfirmDialogPushed = false;

	/// <summary>
	/// Target state for FADEIN, ERROR_WAIT, ERROR_CONFIRM_WAIT and CHECK_DEFAULT_WAIT. After use it
	/// is reset to WAIT, so a stale target cannot fire twice.
	/// </summary>
	private STATE					mNextState					= STATE.WAIT;
	/// <summary>
	/// Updated on pause and at several steps. SetNextState_Resume maps it to the state that RESUME
	/// returns to.
	/// </summary>
	private STATE					mPrevState					= STATE.WAIT;

	/// <summary>
	/// Number of retry dialogs allowed before a RETRY error turns into a close-only dialog. Start
	/// does not reset mRetryCount, so the limit spans the whole life of this component.
	/// </summary>
	private	const int				RETRY_CNT					= 5;
	private	int						mRetryCount					= 0;
	/// <summary>
	/// Downloaded file count shown on the gauge. DL_WAIT caps it at mDisplayDLCountTotal.
	/// </summary>
	private int						mDisplayDLCount				= 0;
	/// <summary>
	/// Lets DL take the totals only on the first pass, so a retry that comes back to DL keeps the
	/// counts it already shows.
	/// </summary>
	private bool					mAlreadySetDisplayCount		= false;
	/// <summary>
	/// DLCount seen on the previous frame. The difference from the current value is added to
	/// mDisplayDLCount.
	/// </summary>
	private int						mOldDLCount					= 0;
	/// <summary>
	/// Progress of the file now downloading, taken from DLProgress and reset to 0 whenever a file
	/// completes.
	/// </summary>
	private float					mDisplayNowFilePer			= 0f;
	/// <summary>
	/// Smoothed gauge percentage. With the loading screen shown and no error, ASSET_LOAD_WAIT holds
	/// until this reaches 100.
	/// </summary>
	private float					mPerPer						= 0f;
	/// <summary>
	/// Coroutines started by the load steps are added here so that ERROR can stop them all at once.
	/// </summary>
	private List< IEnumerator >		mCoroutineList				= new List<IEnumerator>();

	/// <summary>
	/// Localized label of the current phase, inserted into the download-error message built in
	/// CHECK_DEFAULT.
	/// </summary>
	private string					mDefaultInScene				= string.Empty;
	private	List< GameObject >		mDisplayObject				= new List<GameObject>();
	/// <summary>
	/// Both totals start at 1, so the gauge division in Update never divides by zero before DL sets
	/// the real count.
	/// </summary>
	private int						mDisplayDLCountTotal		= 1;
	private int						mDisplayUnZipCountTotal		= 1;
	/// <summary>
	/// Sum of the two totals, for example 1 + 1 = 2 before a download. The gauge block in Update
	/// runs only while this is positive.
	/// </summary>
	private int						mDisplayGaugeCountTotal
	{
		get
		{
			return mDisplayDLCountTotal + mDisplayUnZipCountTotal;
		}
	}

	private int						mOldNum						= -1;
	/// <summary>
	/// Counts silent validation restarts when no loading screen is shown. It is reset in LOAD_WAIT,
	/// and after 5 restarts ASSET_VALID_WAIT stops retrying.
	/// </summary>
	private int						mValidateRetryCount			= 0;
	/// <summary>
	/// Time at which the music stop began. INIT_SOUND and FADEOUT wait 0.5 s from it.
	/// </summary>
	private float					mBgmWaitTime				= 0f;

	/// <summary>
	/// True once this pass finished a download. It switches the gauge formula and triggers the
	/// download-list calls at the end of ASSET_LOAD_WAIT.
	/// </summary>
	private bool mDLSuccess = false;
	// ------------------------------------------------------------------------
	// method
	// ------------------------------------------------------------------------
	// public method

	// debug
	public void ListupDebugAssets()
	{
	}

    /// 次のロードイベント上書き用
    public void ListupEventAssets()
    {
        // Only empties the list, so the next load reads nothing from it.
        mLoadAssetList.Clear();
    }

	// mapループ
	public void ListupMapAssets()
	{
		// The map target is the only list that turns on the loading screen, so map loads are the
		// only ones that show the download dialog.
		mGameStateManager.IsForceNext = false;
		mIsShowLoadingScreen = true;
		
		// アセットリストのアップ
		mLoadAssetList.Clear();
		mLoadAssetList.Add( AssetInfo.CreateBGM( "Sound/story.mp3" ,false));
	}

	// スタッフロール
	public void ListupStaffRollAssets()
	{
		// Leaves the list empty, so ProcessAssetLoad finishes at once for this target.
		mLoadAssetList.Clear();
		mGameStateManager.IsForceNext = false;
	}

	// タイトル
	public void ListupTitleAssets()
	{
		// アセットリスト作成
		mLoadAssetList.Clear();
		mGameStateManager.IsForceNext = false;
	}
	
	// シーン遷移
	public void ListupTransferAssets()
	{
		mGameStateManager.IsForceNext = false;
		mLoadAssetList.Clear();
	}
	
	
// ------------------------------------------------
// system method
// ------------------------------------------------
	
	// 開始処理
	public override void Start()
	{
		// ロード中フラグ立てる
		GameState.isLoading = true;
		// Clears the record of successful files before any download in this load can add to it.
		MusicDLManager.ClearSuccessDLFiles();

		base.Start();
		
		// GameObject.Find returns null when no object has this name, so the GetComponent call
		// throws if the scene lacks it.
		mGameStateManager = GameObject.Find( "GameStateMain" ).GetComponent< GameStateMain >();
		mGame			  = SingletonMonoBehaviour< GameMain >.Instance;
		mIsError		  = false;

		// Clears the completion and dialog flags so a new load does not pass a wait on results
		// from an earlier one; mRetryCount is left as it is.
		mIsDLFinished = false;
		mIsUnzipFinished = false;
		mIsCleanResourcesFinished = false;
		mIsAssetLoadFinished = false;
		mIsRetryDialogPushed = false;
		mIsConfirmDialogPushed = false;
		mIsDefaultConfirmDialogPushed = false;
		mIsResumeConfirmDialogPushed = false;

		mState.SetLogInChange(true,"LOADING");
	}

	// ロード終了時処理
	public override void Unload()
	{
		// UNLOAD_WAIT polls isUnloadFinished after this call.
		base.Unload();
	}


	/// <summary>
	/// オブジェクト削除
	/// </summary>
	public void OnDestroy()
	{
		// The download dialog is destroyed separately here, and the loading flag set in Start is
		// cleared as the component goes away.
		if( mMusicDLDialog != null )
		{
			Destroy( mMusicDLDialog.gameObject );
		}

		GameState.isLoading = false;
	}

	/// <summary>
	/// ポーズ
	/// </summary>
	/// <param name="a_pauseStatus"></param>
	public void OnApplicationPause( bool a_pauseStatus )
	{
		// On pause, the current state is saved unless it is RESUME, so a pause during resume keeps
		// the real interrupted step. On return the machine goes to RESUME. Example: paused in
		// DL_WAIT, so mPrevState is DL_WAIT and RESUME sends the machine back to DL_WAIT.
		if( a_pauseStatus )
		{
			// アプリがバックにいったとき
			if( mState.GetStatus() != STATE.RESUME )
			{
				mPrevState = mState.GetStatus();
			}
		}
		else
		{
			// アプリがフォアグラウンドにきたとき
			mState.Change( STATE.RESUME );
		}
	}

	/// <summary>
	/// DLリストのチェック（これがDL開始記録に使われていたので呼ばない時は呼ばない）
	/// </summary>
	public ProcessDLListRESULT ProcessDLListCheck()
	{
		// Creates the download manager on first use. When it asks to respawn, it is destroyed and
		// a fresh one is made. The static counter gives each new object a distinct name.
		if( mDLManagerObject == null )
		{
			mDLManagerObject	= Util.CreateGameObject( "MusicDLManager_" + MusicDLManager.MusicDLmanagerCount, gameObject );
			mDLManager			= mDLManagerObject.AddComponent< MusicDLManager >();

			MusicDLManager.MusicDLmanagerCount ++;
		}
		else if ( mDLManager.respawnReq )
		{
			if ( mDLManagerObject != null )
			{
				Destroy( mDLManagerObject );
				mDLManagerObject = null;
				mDLManager = null;
			}
			mDLManagerObject	= Util.CreateGameObject( "MusicDLManager_" + MusicDLManager.MusicDLmanagerCount, gameObject );
			mDLManager			= mDLManagerObject.AddComponent< MusicDLManager >();

			MusicDLManager.MusicDLmanagerCount ++;
		}

		if( MusicDLUtils.IsDebugDLFileListToNull() )
		{
		}

		// ローカルデータが無い場合はエラー
		if( GameMain.localMusicDownloadInfo == null )
		{
			mGame.CreateMusicDLError( null, MusicDLErrorInfo.ERROR_CODE.NO_DLLIST, MusicDLErrorInfo.PLACE.GAMESTATELOADING, string.Empty );
			return ProcessDLListRESULT.ERROR;
		}

		// ローカル⇔ネットで、リソースのDL要素をチェックして、一つでも足りない要素があれば全部のリソースの展開が要求される
		MusicDownloadInfo needDLInfo = MusicDownloadInfo.MarkNeedUpdate( GameMain.localMusicDownloadInfo, GameMain.serverMusicDownloadInfo );
		if( needDLInfo == null )
		{
			JALTAROLog.E( "local DLList is NULL!!!!!!!!!!!!!!!!!!!!!!!!!!" );

			needDLInfo = null;	// debug
			return ProcessDLListRESULT.ERROR;
		}

		// 楽曲ダウンロード
		mDLManager.Init();

		// サーバから飛んできた必要リソース量が、装着中のコンパニオンと同じだったら
		HashSet<string> ret = GameMain.CreateNeedDLFileByCompanion( 
			mGame.mCompanionData, 
			mGame.mPlayer.Companion, 
			mGame.mPlayer.CheckPartnerInGift(),
			needDLInfo.NeedDLInfoCommonPatner()
		);

		mDLManager.SetMusicDLList( needDLInfo, needDLInfo.NeedDLInfo( ret ) );
		// Passes mLoadAssetList by ref so the manager can adjust it; this is why ProcessListup
		// must run first, in INIT.
		mDLManager.SettingAssetInfoInDLFile( ref mLoadAssetList );

		// Only a move to the map registers the server download list.
		switch( mGameStateManager.mNextGameState )
		{
		case GameStateMain.GAME_STATE.MAP:
			mDLManager.RegisterServerDLList();
			break;
		default:
			break;
		}

		bool ret2 = mDLManager.CreateDownloadList();
		return ret2 ? ProcessDLListRESULT.NEEDDL : ProcessDLListRESULT.NONEEDDL;
	}

	/// <summary>
	/// アセットロード
	/// </summary>
	public IEnumerator ProcessAssetLoad()
	{
		// An empty list finishes at once, so ASSET_LOAD_WAIT can move on the next frame.
		if( mLoadAssetList.Count == 0 )
		{
			mIsAssetLoadFinished = true;
			yield break;
		}

		SoundManager soundManager = GameObject.Find( "SoundManager" ).GetComponent<SoundManager>();

		List< AssetInfo > ab_textureList				= new List< AssetInfo >();
		List< AssetInfo > local_textureList				= new List< AssetInfo >();
		List< AssetInfo > ab_animationList				= new List< AssetInfo >();
		List< AssetInfo > local_animationList			= new List< AssetInfo >();
		List< AssetInfo > ab_companionAnimationList		= new List< AssetInfo >();
		List< AssetInfo > local_companionAnimationList	= new List< AssetInfo >();
		List< AssetInfo > ab_soundList					= new List< AssetInfo >();
		List< AssetInfo > ab_binaryList					= new List< AssetInfo >();

		// Entries marked IsNoLoad are skipped. Textures and animations are split into bundle or
		// local loads by IsInDLResource, and animations with Index -1 go to the companion lists,
		// which load by name. Sounds and binaries are loaded only when they come from downloaded
		// resources.
		for( int i = 0; i < mLoadAssetList.Count; i ++ )
		{
			AssetInfo info = mLoadAssetList[ i ];
			if( info.IsNoLoad )
			{
				continue;
			}

			switch( info.AssetType )
			{
				case AssetInfo.ASSET_TYPE.TEXTURE:
					if( info.IsInDLResource )
					{
						ab_textureList.Add( info );
					}
					else
					{
						local_textureList.Add( info );
					}
					break;

				case AssetInfo.ASSET_TYPE.ANIMATION:
					if( info.Index != -1 )
					{
						if( info.IsInDLResource )
						{
							ab_animationList.Add( info );
						}
						else
						{
							local_animationList.Add( info );
						}
					}
					else
					{
						if( info.IsInDLResource )
						{
							ab_companionAnimationList.Add( info );
						}
						else
						{
							local_companionAnimationList.Add( info );
						}
					}
					break;

				case AssetInfo.ASSET_TYPE.SOUND:
					if( info.IsInDLResource )
					{
						ab_soundList.Add( info );
					}
					break;

				case AssetInfo.ASSET_TYPE.BINARY:
					if( info.IsInDLResource )
					{
						ab_binaryList.Add( info );
					}
					break;
			}
		}

		// Every bundled texture is loaded from the bundle name and version of the first entry.
		if( 0 < ab_textureList.Count )
		{
			AssetInfo firstInfo = ab_textureList[ 0 ];

			Res.IMAGE[]		resList		= new Res.IMAGE[ ab_textureList.Count ];
			string[]		nameList	= new string[ ab_textureList.Count ];
			bool[]			replaceList	= new bool[ ab_textureList.Count ];
			for( int i = 0, cnt = ab_textureList.Count; i < cnt; i ++ )
			{
				resList[ i ]	= ( Res.IMAGE )ab_textureList[ i ].Index;
				nameList[ i ]	= ab_textureList[ i ].Name;
				replaceList[ i ]	= ab_textureList[ i ].IsReplace;
			}

			IEnumerator ie;
			ie = mGame.LoadImagesFromDLC( firstInfo.AssetBundleName, firstInfo.AssetBundleVersion, resList, nameList, replaceList );
			mCoroutineList.Add( ie );
			// yield return on StartCoroutine waits for the batch to finish. Loading therefore runs
			// in a fixed order: textures, companion animations, animations, sounds, then binaries.
			yield return base.StartCoroutine( ie );
		}

		for( int i = 0, cnt = local_textureList.Count; i < cnt; i ++ )
		{
			AssetInfo info = local_textureList[ i ];

			// Local loads run at once inside this frame.
			SDGraphics.LoadImage( (Res.IMAGE)info.Index, info.FullName, info.IsReplace );
		}
		
		{
			if( 0 < ab_companionAnimationList.Count )
			{
				AssetInfo firstInfo = ab_companionAnimationList[ 0 ];

				string[]		fullnameList		= new string[ ab_companionAnimationList.Count ];
				bool[]			replaceList			= new bool[ ab_companionAnimationList.Count ];
				for( int i = 0, cnt = ab_companionAnimationList.Count; i < cnt; i ++ )
				{
					fullnameList[ i ]		= ab_companionAnimationList[ i ].FullName;
					replaceList[ i ]		= ab_companionAnimationList[ i ].IsReplace;
				}

				IEnumerator ie;
				ie = mGame.LoadCompanionAnimationsFromDLC( firstInfo.AssetBundleName, firstInfo.AssetBundleVersion, fullnameList, replaceList );
				mCoroutineList.Add( ie );
				yield return base.StartCoroutine( ie );
			}

			for( int i = 0, cnt = local_companionAnimationList.Count; i < cnt; i ++ )
			{
				GameMain.LoadCompanionAnimation( local_companionAnimationList[ i ].FullName );
			}

			if( 0 < ab_animationList.Count )
			{
				AssetInfo firstInfo = ab_animationList[ 0 ];

				Res.ANIMATION_INDEX[]		resList		= new Res.ANIMATION_INDEX[ ab_animationList.Count ];
				string[]					nameList	= new string[ ab_animationList.Count ];
				bool[]						replaceList	= new bool[ ab_animationList.Count ];
				for( int i = 0, cnt = ab_animationList.Count; i < cnt; i ++ )
				{
					resList[ i ]		= ( Res.ANIMATION_INDEX )ab_animationList[ i ].Index;
					nameList[ i ]		= ab_animationList[ i ].Name;
					replaceList[ i ]	= ab_animationList[ i ].IsReplace;
				}
				
				IEnumerator ie;
				ie = mGame.LoadAnimationsFromDLC( firstInfo.AssetBundleName, firstInfo.AssetBundleVersion, resList, nameList, replaceList );
				mCoroutineList.Add( ie );
				yield return base.StartCoroutine( ie );
			}
			
			for( int i = 0, cnt = local_animationList.Count; i < cnt; i ++ )
			{
				AssetInfo info = local_animationList[ i ];
				
				SDGraphics.LoadAnimation( (Res.ANIMATION_INDEX)info.Index, info.IsForce );
			}
		}
		
		if( 0 < ab_soundList.Count )
		{
			string[]			fullnameList		= new string[ ab_soundList.Count ];
			for( int i = 0, cnt = ab_soundList.Count; i < cnt; i ++ )
			{
				fullnameList[ i ] = ab_soundList[ i ].FullName;
			}

			IEnumerator ie;
			ie = soundManager.addSoundsFromDLC( fullnameList );
			mCoroutineList.Add( ie );
			yield return base.StartCoroutine( ie );
		}
		
		if( 0 < ab_binaryList.Count )
		{
			AssetInfo firstInfo = ab_binaryList[ 0 ];

			string[]		fullnameList		= new string[ ab_binaryList.Count ];
			for( int i = 0, cnt = ab_binaryList.Count; i < cnt; i ++ )
			{
				fullnameList[ i ]		= ab_binaryList[ i ].FullName;
			}

			IEnumerator ie;
			ie = mGame.LoadCompanionDatasFromDLC( firstInfo.AssetBundleName, firstInfo.AssetBundleVersion, fullnameList );
			mCoroutineList.Add( ie );
			yield return base.StartCoroutine( ie );
		}

		// The flag is set before the final frame yield, so ASSET_LOAD_WAIT may see it while this
		// coroutine is still on its last step.
		mIsAssetLoadFinished = true;
		yield return (int)0;
	}

	/// <summary>
	/// 次に行くシーンに合わせてアセットの読み込みリスト変更
	/// </summary>
	public void ProcessListup()
	{
		// The list is emptied first. Targets other than MAP, PUZZLE and MP_PUZZLE keep it empty.
		mLoadAssetList.Clear();

		switch( mGameStateManager.mNextGameState )
		{
		case GameStateMain.GAME_STATE.MAP:
			ListupMapAssets();
			break;
		case GameStateMain.GAME_STATE.PUZZLE:
			ListupPuzzleAssets();
			break;
		case GameStateMain.GAME_STATE.MP_PUZZLE:
			ListupMPPuzzleAssets();
			break;
		}		
	}

	/// <summary>
	/// ダウンロード
	/// </summary>
	public bool ProcessDL()
	{
		// Without a manager a NO_DLMANAGER error is recorded and false is returned, which sends DL
		// to ERROR.
		if( mDLManager != null )
		{
			mDLManager.DoDownload();
			return true;
		}
		else
		{
			mGame.CreateMusicDLError( null, MusicDLErrorInfo.ERROR_CODE.NO_DLMANAGER, MusicDLErrorInfo.PLACE.GAMESTATELOADING, string.Empty );
			return false;
		}
	}

	/// <summary>
	/// Starts unzipping as a tracked coroutine. ASSET_UNZIP_WAIT polls IsUnzipFinished, or moves on
	/// when no manager object exists.
	/// </summary>
	public void ProcessUnzip()
	{
		if( mDLManager != null )
		{
			IEnumerator ie = mDLManager.UnzipAssets();
			mCoroutineList.Add( ie );

			StartCoroutine( ie );
		}
		else
		{
		}
	}

	/// <summary>
	/// Starts validation as a tracked coroutine. ASSET_VALID_WAIT polls IsValidateFinished, or
	/// skips to loading when no manager object exists.
	/// </summary>
	public void ProcessValidate()
	{
		if( mDLManager != null )
		{
			IEnumerator ie = mDLManager.ValdateContents();
			mCoroutineList.Add( ie );

			StartCoroutine( ie );
		}
		else
		{
		}
	}

	/// <summary>
	/// エラー時のデフォルトチェック
	/// </summary>
	public bool CheckDefault()
	{
		// Two scans of the load list. The first finds a downloaded companion animation (Index -1)
		// that is not loaded; the second finds a downloaded sound the SoundManager lacks, and any
		// exception from hasSound counts as missing. Either one resets mCompanionIndex to 0 and
		// makes the method return true.
		SoundManager soundManager = GameObject.Find( "SoundManager" ).GetComponent<SoundManager>();

		// アニメーションチェック
		bool isErrorEffect = false;

		for( int i = 0; i < mLoadAssetList.Count; i ++ )
		{
			AssetInfo info = mLoadAssetList[ i ];
			
			if( info.AssetType == AssetInfo.ASSET_TYPE.ANIMATION
			&&	info.Index == -1 )
			{
				bool ret = GameMain.IsLoadedCompanionAnimation( info.FullName );
				
				if ( !ret
				&&	info.IsInDLResource )
				{
					isErrorEffect = true;
					break;
				}
			}
		}

		if ( isErrorEffect )
		{
			mGame.mCompanionIndex = 0;
		}

		// SEチェック
		bool isErrorCommonPartnerVoice = false;
		
		for( int i = 0; i < mLoadAssetList.Count; i ++ )
		{
			AssetInfo info = mLoadAssetList[ i ];
			
			if( info.AssetType == AssetInfo.ASSET_TYPE.SOUND )
			{
				try
				{
					bool ret = soundManager.hasSound( info.FullName );
					
					if ( !ret
					&&	info.IsInDLResource )
					{
						isErrorCommonPartnerVoice = true;
						break;
					}
				}
				catch
				{
					// Null入ってきてエラーになったやつです
					isErrorCommonPartnerVoice = true;
					break;
				}
			}
		}
		
		if ( isErrorCommonPartnerVoice )
		{
			mGame.mCompanionIndex = 0;
		}


		if ( isErrorEffect || isErrorCommonPartnerVoice )
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Resume
	/// </summary>
	private void ProcessResume()
	{
		switch( mPrevState )
		{
		case STATE.DLLIST_CHECK:
		case STATE.DL:
		case STATE.DL_WAIT:
			break;

		case STATE.ASSET_LOAD_PREPARE:
		case STATE.ASSET_LOAD:
		case STATE.ASSET_LOAD_WAIT:
			break;
		default:
			break;
		}
	}

	public override void Update()
	{
		switch( mState.GetStatus() )
		{
		case STATE.LOAD_WAIT:			// ロード待機
			// Runs once per load: it clears the validation overflow flag and the silent-retry
			// count before the first INIT.
			if( isLoadFinished() )
			{
				GameMain.isValidationOverflow = false;
				mValidateRetryCount = 0;
				mState.Change( STATE.INIT );
			}
			break;

		case STATE.INIT:				// 初期化
			// Cleared on every pass, including validation restarts that come back through INIT.
			mDLSuccess = false;
			ProcessListup();
			mState.Change( STATE.DLLIST_CHECK );
			break;

		case STATE.DLLIST_CHECK:		// ダウンロードリストチェック
			mDefaultInScene = Localization.Get( "ResourceDL_InAssetLoad" );
			// Recorded so that a pause during this step resumes the check.
			mPrevState = STATE.DLLIST_CHECK;
			ProcessDLListRESULT ret = ProcessDLListCheck();

			// When resource download is disabled, the check still runs, but its result is replaced
			// with NONEEDDL.
			if( !GameMain.IsResourceDLEnable() )
			{
				ret = ProcessDLListRESULT.NONEEDDL;
			}

			switch( ret )
			{
			case ProcessDLListRESULT.NEEDDL:
				mNextState = STATE.DL;
				break;
			case ProcessDLListRESULT.NONEEDDL:
				
				mIsShowLoadingScreen = false;

				// Going from title to map with nothing to download still validates the existing
				// contents.
				if( mGameStateManager.mCurrentGameState == GameStateMain.GAME_STATE.TITLE
				&&	mGameStateManager.mNextGameState == GameStateMain.GAME_STATE.MAP )
				{
					mNextState = STATE.ASSET_VALID;
				}
				else
				{
					mNextState = STATE.ASSET_LOAD_PREPARE;
				}
				break;
			default:
				mNextState = STATE.ERROR;
				break;
			}

			// The dialog appears only with the loading screen on and a download pending. On first
			// creation the machine waits in WAIT with mNextState = DL. The first callback leads to
			// INIT_SOUND, then to FADEIN, and FADEIN changes to DL.
			if( mIsShowLoadingScreen )
			{
				if( mNextState == STATE.DL )
				{
					foreach( GameObject go in mDisplayObject )
					{
						go.SetActive( true );
					}

					if( mMusicDLDialog == null )
					{
						mMusicDLDialog = Dialog_MusicDL.Create( mRoot, 100,
							() => {
								mGame.Sound.StopMusic( 0, 0.5f, true );
								mBgmWaitTime = Time.realtimeSinceStartup;
								mGame.mNeedReplayBGMAtMap = true;
								mState.Change( STATE.INIT_SOUND );
							},
							() => {
								if (mState.GetStatus () == STATE.TAP_START_WAIT)
								{
									mGame.Sound.PlaySe (Res.SOUND_INDEX.SE_POSITIVE, -1, 1.0f);
									mState.Change(STATE.ASSET_LOAD_PREPARE);
								}
							});
						mState.Change( STATE.WAIT );
					}
					else
					{
						// On a retry the dialog already exists, so the machine fades straight in
						// and FADEIN proceeds to DL.
						FadeIn();
						
						mState.Change( STATE.FADEIN );
					}
				}
				else
				{
					mState.Change( mNextState );
					mNextState = STATE.WAIT;
				}
			}
			else
			{
				mState.Change( mNextState );
				mNextState = STATE.WAIT;
			}
			break;
		case STATE.DL:					// DL
			mDefaultInScene = Localization.Get( "ResourceDL_InDownload" );
			bool retCheckResume = ProcessDL();
			if ( retCheckResume )
			{
				// Totals are taken only on the first pass. The tutorial step is also sent just
				// once per component.
				if ( !mAlreadySetDisplayCount )
				{
					mGame.SendTutorialStepBeforePrologue( Def.TUTORIAL_INDEX.FIRST_BOOT_RESOURCE_DL_START );
					mDisplayDLCountTotal = mDLManager.TotalDLCount;
					mDisplayDLCount = mDLManager.TotalDLCount - mDLManager.TotalDLCount;
					mAlreadySetDisplayCount = true;
				}
				// Baseline for the per-frame difference in DL_WAIT.
				mOldDLCount = mDLManager.DLCount;
				mState.Change( STATE.DL_WAIT );
			}
			else
			{
				mState.Change( STATE.ERROR );
			}
			break;
		case STATE.DL_WAIT:				// DL待機
			// Example: with a total of 10 and 3 shown, DLCount going from 3 to 5 gives a diff of
			// 2. The display becomes 5, and the progress of the current file resets to 0.
			mDisplayNowFilePer = mDLManager.DLProgress;
			int diff = mDLManager.DLCount - mOldDLCount;
			if ( diff > 0 )
			{
				mOldDLCount = mDLManager.DLCount;
				mDisplayDLCount += diff;
				mDisplayNowFilePer = 0f;

				if ( mDisplayDLCount > mDisplayDLCountTotal )
				{
					mDisplayDLCount = mDisplayDLCountTotal;
				}
			}

			// mPrevState is set after the change, so a pause during ERROR resumes to ERROR.
			if( mGame.musicDLErrorInfo != null )
			{
				Server.ManualConnecting = false;
				mState.Change( STATE.ERROR );
				mPrevState = STATE.DL_WAIT;
			}
			else
			{
				// On completion the gauge count is set to its full total before unzipping begins.
				mIsDLFinished = mDLManager.IsDownloadFinished;
				if( mIsDLFinished )
				{
					mDisplayDLCount = mDisplayDLCountTotal;
					mDisplayNowFilePer = 0f;

					Server.ManualConnecting = false;

					mDLSuccess = true;
					mState.Change( STATE.ASSET_UNZIP );
				}
			}
			break;
		case STATE.ASSET_UNZIP:			// 解凍
			// Connecting is turned off before unzipping starts.
			Server.ManualConnecting = false;

			mDefaultInScene = Localization.Get( "ResourceDL_InAssetLoad" );
			ProcessUnzip();
			mState.Change( STATE.ASSET_UNZIP_WAIT );
			break;
		case STATE.ASSET_UNZIP_WAIT:	// 解凍待機
			if( mGame.musicDLErrorInfo != null )
			{
				mState.Change( STATE.ERROR );
				mPrevState = STATE.ASSET_UNZIP_WAIT;
			}
			else
			{
				// With no manager object there is nothing to poll, so the machine goes on to
				// validation.
				if( mDLManagerObject == null )
				{
					mState.Change( STATE.ASSET_VALID );
					break;
				}

				mIsUnzipFinished = mDLManager.IsUnzipFinished;
				if( mIsUnzipFinished )
				{
					mState.Change( STATE.ASSET_VALID );
				}
			}

			break;
		case STATE.ASSET_VALID:			// バリデーション
			Server.ManualConnecting = false;

			mDefaultInScene = Localization.Get( "ResourceDL_InAssetLoad" );
			ProcessValidate();
			mState.Change( STATE.ASSET_VALID_WAIT );
			break;
		// With the loading screen on, errors go to ERROR. Without it, the manager is destroyed and
		// the machine restarts from INIT up to 5 times: the counts 0 to 4 restart, and the sixth
		// failure overflows. On overflow the load goes ahead if downloads are disabled. Otherwise
		// OnConfirmDialogClosed is called directly, so ERROR_CONFIRM_WAIT passes on the next frame
		// into ASSET_LOAD_WAIT and the load finishes with mIsError set.
		case STATE.ASSET_VALID_WAIT:	// バリデーション待機
			if( mGame.musicDLErrorInfo != null )
			{
				if ( mIsShowLoadingScreen )
				{
					mState.Change( STATE.ERROR );
					mPrevState = STATE.ASSET_VALID_WAIT;
				}
				else
				{
					if ( mValidateRetryCount >= 5 )
					{
						if ( !GameMain.IsResourceDLEnable() )
						{
							mState.Change( STATE.ASSET_LOAD_PREPARE );
						}
						else
						{
							GameMain.isValidationOverflow = true;
							OnConfirmDialogClosed( ConfirmDialog.SELECT_ITEM.POSITIVE );
							mState.Change( STATE.ERROR_CONFIRM_WAIT );
						}
					}
					else
					{
						//とりあえずここまでしか飛んでこない場合にやり直し
						if( mDLManagerObject )
						{
							Destroy( mDLManagerObject );
							mDLManagerObject = null;
							mDLManager = null;
						}
						mGame.ClearMusicDLErrorInfo();

						//ダウンロード手順を踏み直す
						mNextState = STATE.INIT;
						mState.Change( STATE.INIT );

						mValidateRetryCount ++;

					}
				}
			}
			else
			{
				// No manager object means no validation to wait for, so loading starts.
				if( mDLManagerObject == null )
				{
					mState.Change( STATE.ASSET_LOAD_PREPARE );
					break;
				}

				mIsValidateFinished = mDLManager.IsValidateFinished;
				if( mIsValidateFinished )
				{
					// With the dialog shown, the start button is revealed and the player's tap
					// continues the load.
					if( mMusicDLDialog != null )
					{
						mMusicDLDialog.ShowStartButton();
						mState.Change( STATE.TAP_START_WAIT );
					}
					else
					{
						mState.Change( STATE.ASSET_LOAD_PREPARE );
					}
				}
			}
			break;
		// Destroys the downloader and clears any error, so ASSET_LOAD_WAIT does not bounce back to
		// ERROR. Then it starts ClearResources.
		case STATE.ASSET_LOAD_PREPARE:	// ロードのための開放
			mDefaultInScene = Localization.Get( "ResourceDL_InAssetLoad" );
			// ダウンローダの自爆
			if( mDLManagerObject )
			{
				Destroy( mDLManagerObject );
				mDLManagerObject = null;
				mDLManager = null;
			}

			mGame.ClearMusicDLErrorInfo();

			mIsCleanResourcesFinished = false;
			IEnumerator ie = ClearResources();
			mCoroutineList.Add( ie );
			StartCoroutine( ie );
			mState.Change( STATE.ASSET_LOAD );
			break;
		case STATE.ASSET_LOAD:			// アセットロード
			// Waits for ClearResources to finish before starting the load coroutine.
			if( mIsCleanResourcesFinished )
			{
				mIsAssetLoadFinished = false;
				IEnumerator ie2 = ProcessAssetLoad();
				mCoroutineList.Add( ie2 );
				StartCoroutine( ie2 );
				mState.Change( STATE.ASSET_LOAD_WAIT );
			}
			break;
		case STATE.ASSET_LOAD_WAIT:		// アセットロード待機
			// 実質ここがエラーのアウトプット先
			if( mGame.musicDLErrorInfo != null )
			{
				mState.Change( STATE.ERROR );
				mPrevState = STATE.ASSET_LOAD_WAIT;
			}
			else if( mIsAssetLoadFinished )
			{
				// Completes when an error has been flagged, when no loading screen is shown, or
				// when the smoothed gauge has reached 100. In the last case the dialog shows a
				// full bar before leaving.
				if ( mIsError || !mIsShowLoadingScreen || mPerPer >= 100.0f )
				{
					// These download-list calls run only when this load finished a download.
					if ( mDLSuccess )
					{
						mGame.SendTutorialStepBeforePrologue( Def.TUTORIAL_INDEX.FIRST_BOOT_RESOURCE_DL_FINISH );
						mGame.CopyMusicDLFileListFromServer();
						mGame.LoadLocalMusicDLFileList();
					}

					// With the dialog shown, the music stops and the machine fades out, and
					// FADEOUT waits 0.5 s before unloading. Otherwise it unloads straight away.
					if( mIsShowLoadingScreen && mMusicDLDialog != null )
					{
						mGame.Sound.StopMusic( 0, 0.5f, true );
						mBgmWaitTime = Time.realtimeSinceStartup;
						FadeOut();

						mState.Change( STATE.FADEOUT );
					}
					else
					{
						Unload();
		
						mState.Change( STATE.UNLOAD_WAIT );
					}
				}
			}
			break;
		case STATE.MOVE_NEXT:			// 遷移
			mState.Change( STATE.WAIT );
			break;
			
		case STATE.UNLOAD_WAIT:			// ロード終了
			// Reports the load's error flag to the game state manager once unloading is done.
			if( isUnloadFinished() )
			{
				mGameStateManager.FinishGameStateLoading( mIsError );
				mState.Change( STATE.MOVE_NEXT );
			}
			break;
			
		// Stops every tracked coroutine in the order they were added. It also clears the
		// dialog-pushed flags so the wait states cannot pass on a stale press.
		case STATE.ERROR:
			// ダウンロードの停止処理
			Server.ManualConnecting = false;

			mGame.FinishLoadingDisp();			
			mGame.FinishConnectingDisp();		

			mIsRetryDialogPushed = false;
			mIsConfirmDialogPushed = false;
			mIsDefaultConfirmDialogPushed = false;
			mIsResumeConfirmDialogPushed = false;
			while( mCoroutineList.Count > 0 )
			{
				IEnumerator coroutine = mCoroutineList[ 0 ];
				StopCoroutine( coroutine );
				mCoroutineList.RemoveAt( 0 );
			}

			MusicDLErrorInfo errInfo = null;
			string addMessage = string.Empty;

			if( mGame.musicDLErrorInfo != null )
			{
				errInfo = mGame.musicDLErrorInfo;
			}

			// Without error info, a generic OTHER error is built so the dialog still has a title
			// and message.
			if( errInfo == null )
			{
				JALTAROLog.E( "ERROR but NO ErrorInfo !!!!!!!!!!!!!!!!!!!!!!" );
				// とりあえず、最寄りのエラー作成するか…
				errInfo = new MusicDLErrorInfo( null, MusicDLErrorInfo.ERROR_CODE.OTHER, MusicDLErrorInfo.PLACE.GAMESTATELOADING, string.Empty, string.Empty );
			}

			addMessage = errInfo.GetMessage();

			// RETRY and unknown actions allow five retry dialogs for mRetryCount 0 to 4; the sixth
			// error shows a close-only dialog that ends the load with an error. Each dialog is
			// created only if none is already open.
			switch( errInfo.GetAfterAction() )
			{
				case MusicDLErrorInfo.AFTER_ACTION.RETRY:
				default:
					if( mRetryCount < RETRY_CNT )
					{
						// The debug test loop calls the close callbacks directly instead of
						// showing dialogs.
						if( GameMain.USE_DEBUG_DL_TEST_LOOP )
						{
							OnRetryDialogClosed( ConfirmDialog.SELECT_ITEM.POSITIVE );
							mState.Change( STATE.ERROR_WAIT );
						}
						else
						{
							if( mRetryConfirmDialog == null )
							{
								mRetryConfirmDialog = Util.CreateGameObject( "ConfirmDialog", mRoot ).AddComponent< ConfirmDialog >();
								mRetryConfirmDialog.Init( errInfo.ErrorTitle, addMessage, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, DialogBase.DIALOG_SIZE.LARGE );
								mRetryConfirmDialog.SetClosedCallback( OnRetryDialogClosed );
								mRetryConfirmDialog.SetBaseDepth( 150 );
							}
							mState.Change( STATE.ERROR_WAIT );
						}
					}
					else
					{
						if( GameMain.USE_DEBUG_DL_TEST_LOOP )
						{
							OnConfirmDialogClosed( ConfirmDialog.SELECT_ITEM.POSITIVE );
							mState.Change( STATE.ERROR_CONFIRM_WAIT );
						}
						else
						{
							if( mConfirmDialog == null )
							{
								addMessage += string.Format( Localization.Get( "ResourceDL_GoToPrevState" ) );
	
								mConfirmDialog = Util.CreateGameObject( "ConfirmDialog", mRoot ).AddComponent< ConfirmDialog >();
								mConfirmDialog.Init( errInfo.ErrorTitle, addMessage, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, DialogBase.DIALOG_SIZE.LARGE );
								mConfirmDialog.SetClosedCallback( OnConfirmDialogClosed );
								mConfirmDialog.SetBaseDepth( 150 );
							}
							mState.Change( STATE.ERROR_CONFIRM_WAIT );
						}
					}
					break;
				// The completion flag, the return target and the error clearing are set at once,
				// so ERROR_CONFIRM_WAIT leads to ASSET_LOAD_WAIT without going back to ERROR.
				case MusicDLErrorInfo.AFTER_ACTION.STOP_RETURN:
					if( GameMain.USE_DEBUG_DL_TEST_LOOP )
					{
						OnConfirmDialogClosed( ConfirmDialog.SELECT_ITEM.POSITIVE );
						mState.Change( STATE.ERROR_CONFIRM_WAIT );
						mIsAssetLoadFinished = true;
						mNextState = STATE.ASSET_LOAD_WAIT;
						mGame.ClearMusicDLErrorInfo();
					}
					else
					{
						if( mConfirmDialog == null )
						{
							addMessage += string.Format( Localization.Get( "ResourceDL_GoToPrevState" ) );
		
							mConfirmDialog = Util.CreateGameObject( "ConfirmDialog", mRoot ).AddComponent< ConfirmDialog >();
							mConfirmDialog.Init( errInfo.ErrorTitle, addMessage, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, DialogBase.DIALOG_SIZE.LARGE );
							mConfirmDialog.SetClosedCallback( OnConfirmDialogClosed );
							mConfirmDialog.SetBaseDepth( 150 );
						}
						mState.Change( STATE.ERROR_CONFIRM_WAIT );
						mIsAssetLoadFinished = true;
						mNextState = STATE.ASSET_LOAD_WAIT;
						mGame.ClearMusicDLErrorInfo();
					}
					break;
				// The close callback here sets mNextState to QUIT, which calls ApplicationQuit on
				// every frame it is active.
				case MusicDLErrorInfo.AFTER_ACTION.APPLICATION_QUIT:
					if( GameMain.USE_DEBUG_DL_TEST_LOOP )
					{
						OnConfirmDialogClosed_Quit( ConfirmDialog.SELECT_ITEM.POSITIVE );
						mState.Change( STATE.ERROR_CONFIRM_WAIT );
						mIsAssetLoadFinished = true;
						mNextState = STATE.ASSET_LOAD_WAIT;
						mGame.ClearMusicDLErrorInfo();
					}
					else
					{
						if( mConfirmDialog == null )
						{
							addMessage += string.Format( Localization.Get( "ResourceDL_ApplicationQuit" ) );

							mConfirmDialog = Util.CreateGameObject( "ConfirmDialog", mRoot ).AddComponent< ConfirmDialog >();
							mConfirmDialog.Init( errInfo.ErrorTitle, addMessage, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, DialogBase.DIALOG_SIZE.LARGE );
							mConfirmDialog.SetClosedCallback( OnConfirmDialogClosed_Quit );
							mConfirmDialog.SetBaseDepth( 150 );
						}
						mState.Change( STATE.ERROR_CONFIRM_WAIT );
						mIsAssetLoadFinished = true;
						mNextState = STATE.ASSET_LOAD_WAIT;
						mGame.ClearMusicDLErrorInfo();
					}
					break;
			}
			break;

		// Goes to mNextState, which OnRetryDialogClosed set to DLLIST_CHECK.
		case STATE.ERROR_WAIT:
			if( mIsRetryDialogPushed )
			{
				mGame.ClearMusicDLErrorInfo();
				mState.Change( mNextState );
				mNextState = STATE.WAIT;
			}
			break;
			
		// Goes to mNextState: ASSET_LOAD_WAIT after OnConfirmDialogClosed, or QUIT after
		// OnConfirmDialogClosed_Quit.
		case STATE.ERROR_CONFIRM_WAIT:
			if( mIsConfirmDialogPushed )
			{
				mGame.ClearMusicDLErrorInfo();
				mState.Change( mNextState );
				mNextState = STATE.WAIT;
			}
			break;

		case STATE.CHECK_DEFAULT:					// デフォルトイラスト確認
			// タイトル以外では呼ばれない！

			JALTAROLog.E( "CHECK_DEFAULT IS CANT USE!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!" );

			mNextState = STATE.CHECK_DEFAULT_WAIT;

			// Both message formats read mGame.musicDLErrorInfo.ErrorCode, so this state requires
			// error info to be set. A true result shows a close-only dialog; otherwise a yes/no
			// download-error dialog is shown. Both callbacks set the flag that CHECK_DEFAULT_WAIT
			// polls.
			bool ent = CheckDefault();
			if( ent )
			{
				if( mDefaultConfirmDialog == null )
				{
					string defaultInMessage = string.Format( Localization.Get( "ResourceDL_ToDefault" ),
						(int)mGame.musicDLErrorInfo.ErrorCode,
						mGame.mCompanionData[ mGame.mCompanionIndex ].name );
					mDefaultConfirmDialog = Util.CreateGameObject( "ConfirmDialog", mRoot ).AddComponent< ConfirmDialog >();
					mDefaultConfirmDialog.Init( Localization.Get( "ResourceDL_ToDefault_Title" ),
						defaultInMessage,
						ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY,
						DialogBase.DIALOG_SIZE.XLARGE );
					mDefaultConfirmDialog.SetClosedCallback( OnDefaultConfirmDialogClosed );
					mDefaultConfirmDialog.SetBaseDepth( 150 );
				}
			}
			else
			{
				if( mDLErrorConfirmDialog == null )
				{
					string dlErrorInMessage = string.Format( Localization.Get( "ResourceDL_ToDefaultDLError" ),
						(int)mGame.musicDLErrorInfo.ErrorCode, mDefaultInScene );

					mDLErrorConfirmDialog = Util.CreateGameObject( "ConfirmDialog", mRoot ).AddComponent< ConfirmDialog >();
					mDLErrorConfirmDialog.Init( Localization.Get( "ResourceDL_ToDefaultDLError_Title" ),
						dlErrorInMessage,
						ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO,
						DialogBase.DIALOG_SIZE.XLARGE );
					mDLErrorConfirmDialog.SetClosedCallback( OnDLErrorConfirmDialogClosed );
					mDLErrorConfirmDialog.SetBaseDepth( 150 );
				}
			}

			mState.Change( mNextState );
			mNextState = STATE.WAIT;
			break;

		case STATE.CHECK_DEFAULT_WAIT:
			if( mIsDefaultConfirmDialogPushed )
			{
				mState.Change( mNextState );
				mNextState = STATE.WAIT;
			}
			break;

		// SetNextState_Resume maps the interrupted state to a restart point. Wait states whose
		// coroutine is still running resume in place; earlier validation and load steps restart
		// at ASSET_VALID or ASSET_LOAD.
		case STATE.RESUME:
			ProcessResume();

			// The pending return target is saved before SetNextState_Resume overwrites mNextState
			// and restored after the change. Example: paused in FADEIN with mNextState DL, the
			// default branch maps FADEIN to itself, and DL is restored as its target.
			STATE resumePendingState = mNextState;
			SetNextState_Resume();
			mState.Change( mNextState );
			mNextState = resumePendingState;
			break;

		case STATE.RESUME_WAIT:
			if( mIsResumeConfirmDialogPushed )
			{
				mState.Change( mNextState );
			}
			break;

		case STATE.INIT_SOUND:
			// Holds for 0.5 s after the dialog callback stopped the music, then plays the download
			// BGM at full volume.
			if( Time.realtimeSinceStartup - mBgmWaitTime < 0.5f ) break;
			mGame.Sound.PlayMusic( Res.SOUND_INDEX.BGM_MUSIC_DL, 0, true, false );
			mGame.Sound.SetMusicVolume( 1.0f, 0 );
		
			FadeIn();
		
			mState.Change( STATE.FADEIN );
			break;

		case STATE.FADEIN:				// フェードイン
			if( IsFadeFinished() )
			{
				mState.Change( mNextState );
				mNextState = STATE.WAIT;
			}
			break;
			
		case STATE.FADEOUT:				// フェードアウト
			// Both the 0.5 s music-stop delay and the fade must finish before unloading starts.
			if( Time.realtimeSinceStartup - mBgmWaitTime < 0.5f ) break;
			if( IsFadeFinished() )
			{
				Unload();
				
				mState.Change( STATE.UNLOAD_WAIT );
			}
			break;
		case STATE.QUIT:
			GameMain.ApplicationQuit();
			break;
		case STATE.WAIT:				// 待機
			break;
		}
		
		// mState.Update runs after the switch on every frame, whatever the state.
		mState.Update();

		// Runs every frame while the download dialog exists, even in wait states.
		if( mMusicDLDialog != null && mDisplayGaugeCountTotal > 0 )
		{
			if (mAlreadySetDisplayCount && mOldNum != mDisplayDLCount)
			{
				mOldNum = mDisplayDLCount;
			}

			float per = 0f;
			bool isMinus = false;
			// After a download the gauge blends 100 plus up to 25 from DLProgress, over 125.
			// Example: DLProgress 0.4 gives 25 × 0.4 = 10, and 110 / 125 × 100 = 88. Once the
			// manager is destroyed, the blend is 25 and the gauge reaches 100.
			if ( mDLSuccess )
			{
				float mainPer	= 100.0f;
				float blendPer	= 25f;
				if ( mDLManager != null )
				{
					blendPer	= 25f * mDLManager.DLProgress;
				}

				per = ( mainPer + blendPer ) / 125.0f * 100f;
				if ( per > 100f )
				{
					per = 100f;
				}
			}
			else if ( mDLManager != null )
			{
				// During a download the gauge fills at most 100 / 125 = 80 percent. Example: 3 of
				// 10 files with the current file half done gives 0.3 × 100 + 0.5 × 0.1 × 100 = 35,
				// and 35 / 125 × 100 = 28.
				float x			= (float)mDisplayDLCount / (float)mDisplayDLCountTotal;
				float unit		= (float)1 / mDisplayDLCountTotal;
				float mainPer	= x * 100.0f + mDisplayNowFilePer * unit * 100.0f;
				float blendPer	= 0;

				per = ( mainPer + blendPer ) / 125.0f * 100f;
				if ( per > 100f )
				{
					per = 100f;
				}
			}
			else
			{
				// DL失敗・・・
				isMinus = true;
			}

			if( !isMinus )
			{
				// Negative or NaN values are clamped to 0 so the easing below stays finite.
				if( per < 0.0f || float.IsNaN( per ) )
				{
					per = 0.0f;
				}

				// 値の変化を滑らかにしたげる
				if( per < mPerPer )
				{
					per = mPerPer;
				}

				// Closes one eighth of the gap each frame. Example: from 0 toward 80 it shows 10,
				// then 18.75, and so on. It snaps to the target once within 0.5.
				mPerPer += ( per - mPerPer ) / 8f;
				
				// 最終処理
				float diff = mPerPer - per;
				if( Mathf.Abs( diff ) < 0.5f )
				{
					mPerPer = per;
				}

				mMusicDLDialog.UpdateDispPersent( mPerPer );
			}
		}
	}
	
	// リトライ確認
	private void OnRetryDialogClosed( ConfirmDialog.SELECT_ITEM a_item )
	{
		// Any button counts as a retry: the count goes up and the machine returns to DLLIST_CHECK,
		// which can rebuild the manager. mPrevState is cleared so a later resume does not jump
		// back to the failed step.
		mRetryConfirmDialog = null;
		mRetryCount ++;
		mNextState = STATE.DLLIST_CHECK;
		mPrevState = STATE.WAIT;

		mIsRetryDialogPushed = true;

		mGame.ClearMusicDLErrorInfo();
	}

	// 閉じる
	private void OnConfirmDialogClosed( ConfirmDialog.SELECT_ITEM a_item )
	{
		// Ends the load with an error. ERROR_CONFIRM_WAIT goes to ASSET_LOAD_WAIT, which passes at
		// once because loading is marked finished and mIsError is set. This is also called
		// directly on validation overflow and in the debug loop.
		mConfirmDialog = null;
		mIsError = true;
		mIsAssetLoadFinished = true;
		mGame.ClearMusicDLErrorInfo();
		mNextState = STATE.ASSET_LOAD_WAIT;
		
		mIsConfirmDialogPushed = true;
	}

	// 閉じる（終了）
	private void OnConfirmDialogClosed_Quit( ConfirmDialog.SELECT_ITEM a_item )
	{
		// Same as OnConfirmDialogClosed, except the return target is QUIT, so the application
		// exits.
		mConfirmDialog = null;
		mIsError = true;
		mIsAssetLoadFinished = true;
		mGame.ClearMusicDLErrorInfo();
		mNextState = STATE.QUIT;
		
		mIsConfirmDialogPushed = true;
	}

	// デフォルト確認
	private void OnDefaultConfirmDialogClosed( ConfirmDialog.SELECT_ITEM a_item )
	{
		// POSITIVE continues without an error. NEGATIVE marks an error and restores the companion
		// index from the player's selection. Any other item only sets the pushed flag, so
		// CHECK_DEFAULT_WAIT moves to mNextState, which is WAIT after CHECK_DEFAULT.
		mDefaultConfirmDialog = null;

		if( a_item == ConfirmDialog.SELECT_ITEM.POSITIVE )
		{
			// Yes
			mIsAssetLoadFinished = true;
			mGame.ClearMusicDLErrorInfo();
			mNextState = STATE.ASSET_LOAD_WAIT;
		}
		else if( a_item == ConfirmDialog.SELECT_ITEM.NEGATIVE )
		{
			// No
			mIsError = true;
			mGameStateManager.IsForceNext = false;
			mGame.ClearMusicDLErrorInfo();
			mNextState = STATE.ASSET_LOAD_WAIT;

			// No押したらセーブデータの次回は必ずデフォルトイラストだからな・・・
			mGame.mCompanionIndex = mGame.mPlayer.SelectedCompanion;
		}
		
		mIsDefaultConfirmDialogPushed = true;
	}

	// デフォルト確認
	private void OnDLErrorConfirmDialogClosed( ConfirmDialog.SELECT_ITEM a_item )
	{
		// Both answers let the load finish through ASSET_LOAD_WAIT; NEGATIVE also marks an error
		// and clears IsForceNext.
		mDLErrorConfirmDialog = null;
		
		if( a_item == ConfirmDialog.SELECT_ITEM.POSITIVE )
		{
			// Yes
		}
		else if( a_item == ConfirmDialog.SELECT_ITEM.NEGATIVE )
		{
			// No
			mIsError = true;
			mGameStateManager.IsForceNext = false;
		}
		mIsAssetLoadFinished = true;
		mGame.ClearMusicDLErrorInfo();
		mNextState = STATE.ASSET_LOAD_WAIT;
		
		mIsDefaultConfirmDialogPushed = true;
	}

	// 途中から再開ダイアログ
	private void OnResumeConfirmDialogClosed( ConfirmDialog.SELECT_ITEM a_item )
	{
		// POSITIVE maps mPrevState to a resume target; NEGATIVE finishes the load with an error.
		// In both cases mPrevState is cleared afterwards.
		if( a_item == ConfirmDialog.SELECT_ITEM.POSITIVE )
		{
			// Yes
			SetNextState_Resume();
		}
		else if( a_item == ConfirmDialog.SELECT_ITEM.NEGATIVE )
		{
			// No
			mIsError = true;
			mIsAssetLoadFinished = true;
			mNextState = STATE.ASSET_LOAD_WAIT;
		}

		mPrevState = STATE.WAIT;
		mIsResumeConfirmDialogPushed = true;
	}

	/// <summary>
	/// Every state maps to itself except ASSET_LOAD_PREPARE, which maps to ASSET_LOAD. The default
	/// branch also returns mPrevState unchanged.
	/// </summary>
	private void SetNextState_Resume()
	{
		switch( mPrevState )
		{
		case STATE.DLLIST_CHECK:
		case STATE.DL:
		case STATE.DL_WAIT:
			mNextState = mPrevState;
			break;

		case STATE.ASSET_UNZIP:
		case STATE.ASSET_UNZIP_WAIT:
			mNextState = mPrevState;
			break;

		case STATE.ASSET_VALID:
			mNextState = STATE.ASSET_VALID;
			break;

		case STATE.ASSET_VALID_WAIT:
			mNextState = mPrevState;
			break;

		case STATE.ASSET_LOAD_PREPARE:
		case STATE.ASSET_LOAD:
			mNextState = STATE.ASSET_LOAD;
			break;

		case STATE.ASSET_LOAD_WAIT:
			mNextState = mPrevState;
			break;

		case STATE.LOAD_WAIT:			// ロード待機
		case STATE.UNLOAD_WAIT:			// アンロード待機
		case STATE.FADEOUT:				// フェードアウト			
		case STATE.INIT:				// 初期化
		case STATE.ERROR:
		case STATE.ERROR_WAIT:
		case STATE.ERROR_CONFIRM_WAIT:
		case STATE.CHECK_DEFAULT:
		case STATE.CHECK_DEFAULT_WAIT:
		case STATE.WAIT:
			mNextState = mPrevState;
			break;
		default:
			mNextState = mPrevState;
			break;
		}
	}

	// ここで何をするかはそれぞれのゲームステートにより違います
	public override IEnumerator LoadGameState()
	{
        // Frees unused assets and logs the time taken when PERFORMANCE_LOG is set. It waits two
        // more frames before calling LoadGameStateFinished.
        float _start = Time.realtimeSinceStartup;
        yield return Resources.UnloadUnusedAssets();
        if (GameMain.PERFORMANCE_LOG) JALTAROLog.I("@@@ Resources.UnloadUnusedAssets : " + (Time.realtimeSinceStartup - _start).ToString("0.000") + "s");

        yield return (int)0;
        yield return (int)0;
        
        LoadGameStateFinished();

		yield return (int)0;
	}
	
	// ここで何をするかはそれぞれのゲームステートにより違います
	public override IEnumerator UnloadGameState()
	{
		// Unloads the download screen images one frame apart. Then it destroys mRoot and any
		// remaining downloader before reporting the unload as finished.
		mDisplayObject.Clear();
		
		SDGraphics.UnloadImages( Res.IMAGE.DL_BACKGROUND );
		yield return (int)0;

		SDGraphics.UnloadImages( Res.IMAGE.DL_HUD );
		yield return (int)0;
		
		if( mRoot != null )
		{
			Destroy( mRoot );
			mRoot = null;
		}

		if( mDLManagerObject != null )
		{
			Destroy( mDLManagerObject );
			mDLManagerObject = null;
			mDLManager = null;
		}
		
		UnloadGameStateFinished();
		
		yield return (int)0;
	}

	/// <summary>
	/// The fade-in plays its sound effect only when leaving a puzzle or multiplayer puzzle state.
	/// </summary>
	private void FadeIn()
	{
		LoadingManager.EFFECT effect = LoadingManager.EFFECT.FADE;
		bool isSE	= false;

		if( mGameStateManager.mCurrentGameState == GameStateMain.GAME_STATE.PUZZLE
		||	mGameStateManager.mCurrentGameState == GameStateMain.GAME_STATE.MP_PUZZLE )
		{
			isSE = true;
		}

		SingletonMonoBehaviour< LoadingManager >.Instance.In( effect, isSE );
	}

	/// <summary>
	/// The fade-out plays its sound effect only when the next state is a puzzle or multiplayer
	/// puzzle state.
	/// </summary>
	private void FadeOut()
	{
		LoadingManager.EFFECT effect = LoadingManager.EFFECT.FADE;
		bool isSE	= false;

		if( mGameStateManager.mNextGameState == GameStateMain.GAME_STATE.PUZZLE
		||	mGameStateManager.mNextGameState == GameStateMain.GAME_STATE.MP_PUZZLE )
		{
			isSE = true;
		}

		SingletonMonoBehaviour< LoadingManager >.Instance.Out( effect, isSE );
	}
	
	public bool IsFadeFinished()
	{
		return SingletonMonoBehaviour< LoadingManager >.Instance.IsFadeFinished();
	}

	/// <summary>
	/// リソース全部消したい所存
	/// </summary>
	private IEnumerator ClearResources()
	{
		// Unloads one list entry per frame by type; animations with Index -1 go through the
		// companion unloader, and binary entries are skipped. It then waits for
		// Resources.UnloadUnusedAssets before setting the flag that ASSET_LOAD polls.
		SoundManager soundManager = GameObject.Find( "SoundManager" ).GetComponent<SoundManager>();

		for( int i = 0; i < mLoadAssetList.Count; i ++ )
		{
			AssetInfo info = mLoadAssetList[ i ];
			
			switch( info.AssetType )
			{
				case AssetInfo.ASSET_TYPE.ANIMATION:
					if( info.Index == -1 )
					{
						GameMain.UnloadCompanionAnimation( info.FullName );
					}
					else
					{
						SDGraphics.UnloadAnimation( (Res.ANIMATION_INDEX)info.Index );
					}
					break;

				case AssetInfo.ASSET_TYPE.TEXTURE:
					SDGraphics.UnloadImages( (Res.IMAGE)info.Index );
					break;

				case AssetInfo.ASSET_TYPE.SOUND:
					soundManager.removeSound( info.FullName );
					break;
			}
			yield return (int)0;
		}
		
		yield return Resources.UnloadUnusedAssets();

		mIsCleanResourcesFinished = true;
		yield break;
	}

	public void OnDebugDLPushed()
	{
	}

	/// <summary>
	/// 次に行くシーンに合わせてアセットの読み込みリスト変更
	/// </summary>
	public void ListupMPPuzzleAssets()
	{
		// No loading screen for multiplayer puzzles, so validation failures retry silently. The
		// only entry is the multiplayer BGM.
		mLoadAssetList.Clear();
		
		mGameStateManager.IsForceNext	= false;
		mIsShowLoadingScreen			= false;
		mLoadAssetList.Add( AssetInfo.CreateBGM( "Sound/bgmMultiplayGame.mp3" ,false));
	}

	/// <summary>
	/// 次に行くシーンに合わせてアセットの読み込みリスト変更
	/// </summary>
	public void ListupPuzzleAssets()
	{		
		// No loading screen here either. The BGM comes from the companion at mCompanionIndex with
		// ".mp3" appended, and a bgmPath of "NONE" falls back to the default puzzle track.
		mLoadAssetList.Clear();
		
		mGameStateManager.IsForceNext	= false;
		mIsShowLoadingScreen			= false;
		
		CompanionData companion = mGame.mCompanionData[ mGame.mCompanionIndex ];
		if( companion.bgmPath != "NONE" )
		{
			mLoadAssetList.Add( AssetInfo.CreateBGM( companion.bgmPath + ".mp3" ,false));
		}
		else
		{
			mLoadAssetList.Add( AssetInfo.CreateBGM( "Sound/puzzle00.mp3" ,false));
		}
	}

	
}
