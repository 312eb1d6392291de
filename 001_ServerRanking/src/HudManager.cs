// The puzzle HUD: the moves (or time) left, the score and the goal's count, the in-play booster buttons and the parts the tutorials point at. Art is blank.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HudManager : MonoBehaviour
{
	protected PuzzleManager mPuzzleManager;
	protected GameStatePuzzle mGameState;
	protected GameObject mRoot;
	protected GameObject mMissionButton;
	protected ChocoChipCookieHudParts mChocoChipCookieHudParts;
	protected UILabel mLimit;
	protected UILabel mScore;
	protected UILabel mTarget;
	public Companion.COMPANION_ACTION mCompanionAction;
	protected Companion mCompanion;

	public void Init(PuzzleManager pm, GameStatePuzzle state)
	{
		mPuzzleManager = pm;
		mGameState = state;
		mRoot = Util.CreateGameObject("HudRoot", gameObject);
		mMissionButton = Util.CreateGameObject("MissionButton", mRoot);
		// the partner the stage plays with (its animations preloaded by the state), acting as CompanionAction tells it
		mCompanion = Util.CreateGameObject("Companion", mRoot).AddComponent<Companion>();
		mCompanion.Init((short)SingletonMonoBehaviour<GameMain>.Instance.mCompanionIndex, state);
		// a button for each booster the stage allows during play, in a row at the bottom
		List<Def.BOOSTER_KIND> slots = SingletonMonoBehaviour<GameMain>.Instance.mCurrentStage.InPazzleBoosterSlots;
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.PUZZLEHUD);
		for (int i = 0; i < slots.Count; i++)
		{
			UIImageButton button = Util.CreateJellyImageButton("Booster" + slots[i], mRoot, atlas);
			Util.SetImageButtonInfo(button, "1", "1", "1", 10, new Vector3(-250f + 100f * i, -520f, 0f), Vector3.one);
			Util.AddImageButtonMessage(button, gameObject, "OnBoosterPushed", UIButtonMessage.Trigger.OnClick);
		}
		// the numbers, in a row above the board
		UIFont font = SDGraphics.LoadFont();
		mLimit = CreateNumber("Limit", mRoot, font, -200f);
		mScore = CreateNumber("Score", mRoot, font, 0f);
		mTarget = CreateNumber("Target", mRoot, font, 200f);
		Update();
	}

	public static UILabel CreateNumber(string name, GameObject parent, UIFont font, float x)
	{
		UILabel label = Util.CreateLabel(name, parent, font);
		Util.SetLabelInfo(label, string.Empty, 10, new Vector3(x, 440f, 0f), 36);
		return label;
	}

	// The dungeon's cookie count, made at the first cookie crushed: it slides in from the left under the numbers.
	public ChocoChipCookieHudParts GetChocoChipCookieHudParts()
	{
		if (mChocoChipCookieHudParts == null)
		{
			mChocoChipCookieHudParts = Util.CreateGameObject("ChocoChipCookieHudParts", mRoot).AddComponent<ChocoChipCookieHudParts>();
			mChocoChipCookieHudParts.Init(new Vector3(-250f, 370f, 0f), new Vector3(-410f, 370f, 0f), 10);
		}
		return mChocoChipCookieHudParts;
	}

	// Kept up to date as play goes on: the moves or whole seconds left, the score, and the papers
	// left on a discard-papers stage, else the target score.
	public void Update()
	{
		SetNumbers(mPuzzleManager, mLimit, mScore, mTarget);
	}

	public static void SetNumbers(PuzzleManager pm, UILabel limit, UILabel score, UILabel target)
	{
		limit.text = (pm.mLoseCondition == Def.STAGE_LOSE_CONDITION.TIME ? Mathf.CeilToInt(pm.mTime) : pm.mMoves).ToString();
		score.text = pm.mScore.ToString();
		target.text = (pm.mWinCondition == Def.STAGE_WIN_CONDITION.CLEAN ? pm.GetPaperTiles().Length : SingletonMonoBehaviour<GameMain>.Instance.mCurrentStage.BronzeScore).ToString();
	}

	public void OnBoosterPushed(GameObject go)
	{
		mGameState.OnBoosterPushed((Def.BOOSTER_KIND)Enum.Parse(typeof(Def.BOOSTER_KIND), go.name.Substring("Booster".Length)));
	}

	public void CompanionAction(Companion.COMPANION_ACTION action, object param)
	{
		mCompanionAction = action;
		Companion.OnFinish fin = param as Companion.OnFinish;
		switch (action)
		{
		case Companion.COMPANION_ACTION.STAY: mCompanion.Stay(); break;
		case Companion.COMPANION_ACTION.WIN: mCompanion.Win(fin); break;
		case Companion.COMPANION_ACTION.LOSE: mCompanion.Lose(fin); break;
		case Companion.COMPANION_ACTION.COMBO: mCompanion.Combo(fin); break;
		case Companion.COMPANION_ACTION.HURRY: mCompanion.Hurry(fin); break;
		case Companion.COMPANION_ACTION.DONTHURRY: mCompanion.DontHurry(fin); break;
		case Companion.COMPANION_ACTION.DUCK: mCompanion.Duck(fin); break;
		case Companion.COMPANION_ACTION.STAND: mCompanion.Stand(fin); break;
		}
	}

	public GameObject GetMissionButton()
	{
		return mMissionButton;
	}

	// The part of the HUD a tutorial step points at: the moves (or time) left, the score, a booster's
	// button, or else the stage's goal. Nothing is drawn: each part is a named object in the HUD.
	public GameObject GetTutorialArrowTarget(Def.TUTORIAL_INDEX index)
	{
		switch (index)
		{
		case Def.TUTORIAL_INDEX.LEVEL1_3:
		case Def.TUTORIAL_INDEX.TIME_0:
			return GetPart("Limit");
		case Def.TUTORIAL_INDEX.LEVEL1_4:
		case Def.TUTORIAL_INDEX.LEVEL5_4:
			return GetPart("Score");
		case Def.TUTORIAL_INDEX.BOOSTER_3_3:
			return GetPart("Booster" + Def.BOOSTER_KIND.SELECT_ONE);
		case Def.TUTORIAL_INDEX.BOOSTER_5_3:
			return GetPart("Booster" + Def.BOOSTER_KIND.SELECT_LINE);
		case Def.TUTORIAL_INDEX.BOOSTER_6_3:
			return GetPart("Booster" + Def.BOOSTER_KIND.ADD_MOVES);
		case Def.TUTORIAL_INDEX.BOOSTER_7_0:
		case Def.TUTORIAL_INDEX.BOOSTER_7_6:
			return GetPart("Booster" + Def.BOOSTER_KIND.FORCE_SWAP);
		default:
			return GetPart("Target");
		}
	}

	private GameObject GetPart(string name)
	{
		Transform part = mRoot.transform.Find(name);
		return part != null ? part.gameObject : Util.CreateGameObject(name, mRoot);
	}
}

public class MPHudManager : MonoBehaviour
{
	protected MPPuzzleManager mPuzzleManager;
	protected GameStateMultiPuzzle mGameState;
	protected GameObject mTarget;
	protected UILabel mLimit;
	protected UILabel mScore;
	protected UILabel mGoal;
	public bool mAfterGame;

	public UIImageButton Booster4Button { get; set; }

	public void Init(MPPuzzleManager pm, GameStateMultiPuzzle state)
	{
		mPuzzleManager = pm;
		mGameState = state;
		mTarget = Util.CreateGameObject("HudTarget", gameObject);
		// the race's whole seconds left (it is lost on time), score and papers left (else the bronze score), as the stage's HUD shows them
		UIFont font = SDGraphics.LoadFont();
		mLimit = HudManager.CreateNumber("Limit", gameObject, font, -200f);
		mScore = HudManager.CreateNumber("Score", gameObject, font, 0f);
		mGoal = HudManager.CreateNumber("Target", gameObject, font, 200f);
		Update();
	}

	public void Update()
	{
		HudManager.SetNumbers(mPuzzleManager, mLimit, mScore, mGoal);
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
