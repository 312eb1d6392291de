// The puzzle HUD: holds the positions effects fly to and the buttons the tutorials point at. Nothing is drawn.
using System.Collections;
using UnityEngine;

public class HudManager : MonoBehaviour
{
	protected PuzzleManager mPuzzleManager;
	protected GameStatePuzzle mGameState;
	protected GameObject mRoot;
	protected GameObject mMissionButton;
	public Companion.COMPANION_ACTION mCompanionAction;

	public void Init(PuzzleManager pm, GameStatePuzzle state)
	{
		mPuzzleManager = pm;
		mGameState = state;
		mRoot = Util.CreateGameObject("HudRoot", gameObject);
		mMissionButton = Util.CreateGameObject("MissionButton", mRoot);
	}

	public void CompanionAction(Companion.COMPANION_ACTION action, object param)
	{
		mCompanionAction = action;
	}

	public GameObject GetMissionButton()
	{
		return mMissionButton;
	}

	// The element a tutorial step points at; nothing is drawn, so the HUD root stands for each.
	public GameObject GetTutorialArrowTarget(Def.TUTORIAL_INDEX index)
	{
		return mRoot;
	}
}

public class MPHudManager : MonoBehaviour
{
	protected MPPuzzleManager mPuzzleManager;
	protected GameStateMultiPuzzle mGameState;
	protected GameObject mTarget;
	public bool mAfterGame;

	public UIImageButton Booster4Button { get; set; }

	public void Init(MPPuzzleManager pm, GameStateMultiPuzzle state)
	{
		mPuzzleManager = pm;
		mGameState = state;
		mTarget = Util.CreateGameObject("HudTarget", gameObject);
	}

	public Vector3 GetCollectTargetPos(Def.TILE_KIND kind)
	{
		return transform.position;
	}

	public Vector3 GetScoreTargetPos()
	{
		return transform.position;
	}

	public Vector3 GetLimitBoardPos()
	{
		return transform.position;
	}

	public GameObject GetTutorialArrowTarget(Def.TUTORIAL_INDEX index)
	{
		return mTarget;
	}

	public void SetAfterGame()
	{
		mAfterGame = true;
	}

	public IEnumerator Booster6Effect(int timer)
	{
		yield return null;
	}
}
