/*
 * Runs one active GameState at a time through a per-frame transition cycle. SetNextGameState
 * starts a fade-out, and Update then unloads and destroys the current state and shows a loading
 * state. Once FinishGameStateLoading is called, Update builds the next state (or the previous one
 * on error), waits for it to load, and fades in. mCurrentGameState, mPrevGameState and
 * mNextGameState are shared by the transition steps and by the fade-effect choice sent to
 * LoadingManager.
 */
using UnityEngine;

public class GameStateMain : MonoBehaviour
{
	//===================================================
	// 定数・列挙定義
	//===================================================

	public enum GAME_STATE
	{
		TITLE = 0,		// ゲームタイトル
		MAP,			// マップ
		PUZZLE,			// パズル
        MP_PUZZLE,      // マルチパズル
		EVENT,			// イベント
		LOADING,		// ローディング
		TRANSFER,		// データ引き継ぎ
		STAFFROLL,		// スタッフロール

	}

	/// <summary>
	/// Internal transition phase, advanced by Update; separate from GAME_STATE, which names the
	/// screen being shown.
	/// </summary>
	private enum STATE
	{
		WAIT = 0,		// 待機
		LOAD,			// ロード
		FADEIN,			// フェードイン
		MAIN,			// メイン
		FADEOUT,		// フェードアウト
		UNLOAD,			// アンロード
		LOADING,		// ローディング
	}


	//===================================================
	// メンバ変数
	//===================================================

	private StatusManager<STATE>	mState = new StatusManager<STATE>( STATE.WAIT );

	/// <summary>
	/// Set by FinishGameStateLoading and only read and cleared in the LOADING phase, so a call made
	/// earlier in the cycle stays pending until that phase is reached.
	/// </summary>
	private bool mIsFinishLoading = false;	// ローディング終了フラグ
	private bool mHasError = false;			// ローディング中にError

	/// <summary>
	/// Checked only when loading finishes: if true, the next state is built even when loading
	/// reported an error, and the flag is then cleared.
	/// </summary>
	public bool IsForceNext = false;		// GameState終了からの遷移先をオーバーライドしたい場合にtrueにする（そのフレーム中に値を設定する）

	// プロパティ

	/// <summary>
	/// ゲームステートを取得
	/// </summary>
	public GameState mGameState { get; private set; }

	/// <summary>
	/// 現在のゲームステートの列挙値を取得
	/// </summary>
	public GAME_STATE mCurrentGameState { get; private set; }

	/// <summary>
	/// 次のゲームステートの列挙値を取得または設定
	/// </summary>
	public GAME_STATE mNextGameState { get; private set; }

	/// <summary>
	/// 直前のゲームステートの列挙値を取得または設定
	/// </summary>
	public GAME_STATE mPrevGameState { get; private set; }

	/// <summary>
	/// ステート管理用画面（UI）のルートオブジェクトを取得
	/// </summary>
	public GameObject StateUIRoot
	{
		get
		{
			// アンロード中、ロード前の場合はRootがないのでUnityから直接探す
			if (mGameState != null && mGameState.StateUIRoot != null)
				return mGameState.StateUIRoot;

			return GameObject.Find("StateUIRoot");
		}
	}

	//===================================================
	// メンバ関数
	//===================================================

	/// <summary>
	/// [Monobehaviour] 初期化
	/// </summary>
	void Start()
	{
		// 最初のシーン毎にステートが変わる（EventControllでFadeInの処理がないなど）のでリセット
		mGameState = CreateGameState(GAME_STATE.TITLE);
		// The title state is created directly and mState is left in WAIT, so no load check or
		// fade-in runs for this first state.
		mCurrentGameState = GAME_STATE.TITLE;
		mPrevGameState = GAME_STATE.TITLE;

		mState.Change( STATE.WAIT );
	}

	/// <summary>
	/// [Monobehaviour] 更新
	/// </summary>
	void Update ()
	{
		switch( mState.GetStatus() ) {

		case STATE.WAIT:
			// 特に何もしない
			break;

		// Polled every frame; the fade-in starts only after the new state reports its load
		// finished.
		case STATE.LOAD:
			// ロード完了しているか
			if( mGameState.isLoadFinished() ) {
				FadeIn();
				mState.Change( STATE.FADEIN );
			}
			break;

		case STATE.FADEIN:

			// FadeIn完了したか
			if( IsFadeFinished ) {
				mState.Change( STATE.MAIN );
			}
			break;

		case STATE.MAIN:
			// 特に制御はおこなわない
			break;

		case STATE.FADEOUT:
			// FadeOut完了したか
			if( IsFadeFinished ) {
				// Unload starts only once the fade-out has finished.
				mGameState.Unload();
				mState.Change( STATE.UNLOAD );
			}
			break;

		case STATE.UNLOAD:
			if( mGameState.isUnloadFinished() ) {
				// ここに来る前にFadeOutで前のステートにもっていっておかないと
				// この手前にある Destroy で mGameState(Ref) が壊れる
				// (mGameState が Unloadが終わったからといって親から消さないようにしているため)
				Destroy(mGameState.gameObject);
				// CreateGameState does not record LOADING, so mCurrentGameState still names the
				// state just left while loading runs.
				mGameState = CreateGameState(GAME_STATE.LOADING);

				mState.Change( STATE.LOADING );
			}
			break;

		case STATE.LOADING:
			if( mIsFinishLoading ) {
				// Example: leaving MAP for PUZZLE with an error rebuilds MAP from mPrevGameState,
				// but if IsForceNext is true, PUZZLE is built anyway.
				if (mHasError && !IsForceNext) {
					mGameState = CreateGameState(mPrevGameState);
				}
				else {
					IsForceNext = false;
					mGameState = CreateGameState(mNextGameState);
				}

                // mGameState already points at the new state, so the loading object is found by
                // the name CreateGameState gave it; renaming it there breaks this lookup.
                GameObject go = GameObject.Find("GameStateLoading");
                Destroy(go);

				// Both flags are reset so the next transition waits for a fresh notification.
				mIsFinishLoading = false;
				mHasError = false;

				mState.Change( STATE.LOAD );
			}
			break;

		}

		// mState.Update runs after the switch on every frame, whatever the phase.
		mState.Update();
	}

	/// <summary>
	/// ゲームステートを変更する
	/// </summary>
	/// <param name="nextState">新しいステートの列挙値</param>
	public void SetNextGameState(GAME_STATE nextState)
	{
		mNextGameState = nextState;
		// Must be captured before FadeOut, which reads mPrevGameState and mNextGameState to pick
		// the effect.
		mPrevGameState = mCurrentGameState;
		FadeOut();
		mState.Change( STATE.FADEOUT );
	}

	/// <summary>
	/// 新しいゲームステートを作成
	/// </summary>
	/// <param name="newState">GAME_STATE 列挙値</param>
	/// <returns>ゲームステートそのもの</returns>
	private GameState CreateGameState(GAME_STATE newState)
	{
		GameState gameState = null;

		// 関連コンポーネントをアタッチしたゲームオブジェクトを生成
		switch( newState ) {

		case GAME_STATE.TITLE:
			GameObject titleObj = Util.CreateGameObject("GameStateTitle", this.gameObject);
			gameState = titleObj.AddComponent<GameStateTitle>();
			break;

		case GAME_STATE.MAP:
			GameObject mapObj = Util.CreateGameObject("GameStateMap", this.gameObject);
			gameState = mapObj.AddComponent<GameStateMap>();
			break;

		case GAME_STATE.PUZZLE:
			GameObject phjNewObject = Util.CreateGameObject( "GameStatePuzzle", this.gameObject );
			gameState = phjNewObject.AddComponent<GameStatePuzzle>();
			break;

        case GAME_STATE.MP_PUZZLE:
            GameObject evtObj = Util.CreateGameObject("GameStateMultiPuzzle", this.gameObject);
            gameState = evtObj.AddComponent<GameStateMultiPuzzle>();
			break;

		case GAME_STATE.LOADING:
			GameObject clbObj = Util.CreateGameObject("GameStateLoading", this.gameObject);
			gameState = clbObj.AddComponent<GameStateLoading>();
			break;

		case GAME_STATE.TRANSFER:
			GameObject ctfObj = Util.CreateGameObject("GameStateTransfer", this.gameObject);
			gameState = ctfObj.AddComponent<GameStateTransfer>();
			break;

		case GAME_STATE.EVENT:
			GameObject eventObj = Util.CreateGameObject("GameStateEvent", this.gameObject);
			gameState = eventObj.AddComponent<GameStateEvent>();
			break;

		case GAME_STATE.STAFFROLL:
			GameObject staffRollObj = Util.CreateGameObject("GameStateStaffRoll", this.gameObject);
			gameState = staffRollObj.AddComponent<GameStateStaffRoll>();
			break;
		}

		// ローディング画面以外は遷移先のステートを記録する
		if( newState != GAME_STATE.LOADING ) {
			// On an error fallback, this sets the current state back to the previous one.
			mCurrentGameState = newState;
		}

		return gameState;
	}

	private void FadeIn()
	{
		LoadingManager.EFFECT effect = LoadingManager.EFFECT.FADE;

		bool isTipsPuzzle = false;


		// Tipsパズルの演出かどうか判別
		if (mCurrentGameState == GAME_STATE.PUZZLE || mCurrentGameState == GAME_STATE.MP_PUZZLE) {
			isTipsPuzzle = true;
		}

		// マップ画面でのパズル演出かどうか判別
		if (mPrevGameState == GAME_STATE.MAP) {
			if( mNextGameState == GAME_STATE.PUZZLE || mNextGameState == GAME_STATE.MP_PUZZLE) {
				effect = LoadingManager.EFFECT.FADE_TIPS_PUZZLE;
			}
		}


		// LoadingManager への指示
		LoadingManager.Instance.In(effect, isTipsPuzzle);
	}

	private void FadeOut()
	{
		LoadingManager.EFFECT effect = LoadingManager.EFFECT.FADE;

		bool isTipsPuzzle = false;
		
		
		// Tipsパズルの演出かどうか判別
		if (mCurrentGameState == GAME_STATE.PUZZLE || mCurrentGameState == GAME_STATE.MP_PUZZLE) {
			isTipsPuzzle = true;
		}
		
		// マップ画面でのパズル演出かどうか判別
		if (mPrevGameState == GAME_STATE.MAP) {
			if( mNextGameState == GAME_STATE.PUZZLE || mNextGameState == GAME_STATE.MP_PUZZLE) {
				effect = LoadingManager.EFFECT.FADE_TIPS_PUZZLE;
			}
		}


		// LoadingManager への指示
		LoadingManager.Instance.Out(effect, isTipsPuzzle);
	}

	/// <summary>
	/// FadeIn/Out が完了しているかどうかを判定
	/// </summary>
	public bool IsFadeFinished {
		// Shared by the FADEIN and FADEOUT phases, so it reports whichever fade was last
		// requested.
		get { return LoadingManager.Instance.IsFadeFinished(); }
	}

	/// <summary>
	/// ローディング完了を通知する
	/// </summary>
	public void FinishGameStateLoading( bool a_haserror )
	{
		// Only records the result; Update acts on it in the LOADING phase on a later frame.
		mIsFinishLoading = true;
		mHasError = a_haserror;
	}
}
