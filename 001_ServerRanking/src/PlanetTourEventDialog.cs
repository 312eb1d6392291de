/*
 * Runs the planet tour event screen as a Unity dialog with two scenes built from panel groups that
 * slide in and out. The main scene shows the planet, one dot per level, the key count and the
 * round number. The reward scene shows treasure boxes, the reward list and a badge. Update
 * advances the StatusManager through the music fade-in and then either the first-visit tutorial or
 * the clear or lose sequence picked by Init, ending in MAIN where an external callback builds the
 * level info dialog. While coroutines or child dialogs run, the state sits in WAIT and the input
 * handlers, each checking for the state it expects, do nothing. Opening a box spends a key, grants
 * a random unclaimed reward and can start a new lap or the completion sequence; static helpers
 * prepare save data and convert leftover keys outside the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlanetTourEventDialog : DialogBase
{
	/// <summary>
	/// Phases read by Update and the handlers. INIT, INIT_SOUND and INIT_END run once on entry, and
	/// TERM, TERM_SOUND and TERM_END run once on close. WAIT parks the dialog while a coroutine or
	/// child dialog owns the flow.
	/// </summary>
	public enum STATE
	{
		INIT = 0,
		INIT_SOUND = 1,
		INIT_END = 2,
		MAIN = 3,
		WAIT = 4,
		PLAY = 5,
		REWARD = 6,
		REWARDLIST = 7,
		HOWTO = 8,
		TERM = 9,
		TERM_SOUND = 10,
		TERM_END = 11
	}

	/// <summary>
	/// Outcome of the last stage attempt, set by JadgeWinState and read in INIT_END to pick the
	/// entry sequence.
	/// </summary>
	public enum WinState
	{
		NONE = 0,
		WIN = 1,
		LOSE = 2
	}

	/// <summary>
	/// Vertical placement for CreateMessageDialog: Under is y -250, Upper is y 200, and Normal
	/// keeps the dialog's default position.
	/// </summary>
	private enum MessagePosition
	{
		Normal = 0,
		Upper = 1,
		Under = 2
	}

	/// <summary>
	/// Each value indexes PLANETTOUR_ANIM_PATH, so the order of the two must stay in step.
	/// </summary>
	private enum PLANETTOUR_ANIM_INDEX
	{
		PLANET_IDLE = 0,
		PLANET_IN = 1,
		PLANET_OUT = 2,
		PLANET_CLEAR = 3,
		PLANET_LOSE = 4,
		BOXA_OPEN = 5,
		BOXB_OPEN = 6,
		BOXC_OPEN = 7,
		LEVEL_COUNT_IDLE = 8,
		LEVEL_COUNT_DOWN = 9,
		LEVEL_COUNT_UP = 10,
		EFFECT_COMPLETE = 11,
		EFFECT_GOAL = 12,
		EFFECT_CONGRATULATIONS = 13,
		ROUND_START = 14
	}

	/// <summary>
	/// Supplied by the owner through SetCreateStageDialogCallback; DispLevelInfo calls it to create
	/// the stage dialog for the current level.
	/// </summary>
	public delegate void CreateStageDialog(int stage, int displayStageNumber, int limitTimesOrMoves, int _noticeStageNo);

	public static readonly int KeyPrice = 2;

	public static readonly int PartnerIndex = 86;

	private const string DEFAULT_ATLAS = "Animation/EventPlanetTour/EventPlanetTourAtlas";

	private const float ButtonsY = -500f;

	private const float TitlesY = 475f;

	private const float ButtonOutMoveY = -300f;

	private const float TitleOutMoveY = 200f;

	/// <summary>
	/// Same value as the literal 61 added to PlayableLevel wherever a planet sprite name is built,
	/// so level 2 uses atlas sprite "63".
	/// </summary>
	private const int PlanetImage = 61;

	/// <summary>
	/// Eight booster kinds; a BoosterPack completion reward sends one gift per entry, each with the
	/// reward's Amount.
	/// </summary>
	private static readonly Def.BOOSTER_KIND[] BoosterTable = new Def.BOOSTER_KIND[8]
	{
		Def.BOOSTER_KIND.WAVE,
		Def.BOOSTER_KIND.BOMB,
		Def.BOOSTER_KIND.RAINBOW,
		Def.BOOSTER_KIND.SELECT_ONE,
		Def.BOOSTER_KIND.SELECT_LINE,
		Def.BOOSTER_KIND.ADD_MOVES,
		Def.BOOSTER_KIND.FORCE_SWAP,
		Def.BOOSTER_KIND.COLOR_CRUSH
	};

	/// <summary>
	/// Sprite names swapped into the round-start animation by DispRoundStart, indexed by GoalCount
	/// + 1.
	/// </summary>
	private static readonly string[] NumberIndex = new string[11]
	{
		"10",
		"11",
		"12",
		"13",
		"14",
		"15",
		"91",
		"92",
		"93",
		"94",
		"95"
	};

	/// <summary>
	/// Event atlas loaded in Start and unloaded in OnDestroy; every event sprite and animation swap
	/// uses it.
	/// </summary>
	private JALTAROImage mEventAtlas;

	/// <summary>
	/// Marker for the current level; it only exists if PlayableLevel is inside the dot range when
	/// BuildDialog runs.
	/// </summary>
	private UISprite mCurrentDot;

	/// <summary>
	/// Disabled when the goal is reached and enabled again after a new lap starts.
	/// </summary>
	private JellyImageButton mBadgeButton;

	private View_SpecialSalleIcon mSpecialSalleIcon;

	/// <summary>
	/// Stage dialog registered by SetStageDialogCallback and cleared by OnStageDialogClosed;
	/// TERM_SOUND waits until it is null before closing.
	/// </summary>
	private PlanetTourLevelInfoDialog mLevelInfo;

	/// <summary>
	/// Event data passed to Init; BuildDialog reads its end time and reward list, so Init must run
	/// first.
	/// </summary>
	private PlanetTourEventDialogInfo mTrialInfo;

	/// <summary>
	/// Defaults to NONE, and JadgeWinState only overwrites it with LOSE or WIN.
	/// </summary>
	private PlanetTourEventDialog.WinState mWinState;

	/// <summary>
	/// Invoked once in OnCloseFinished, before the game object is destroyed.
	/// </summary>
	private System.Action mCallback;

	/// <summary>
	/// Set after a lap resets so that closing the reward list plays the round-start animation
	/// instead of going straight to MAIN.
	/// </summary>
	private bool mDispRoundStart;

	/// <summary>
	/// Timestamp from realtimeSinceStartup used for the 0.5 second waits in INIT_SOUND and
	/// TERM_SOUND.
	/// </summary>
	private float mWaitTime;

	/// <summary>
	/// Matches the channel 0 passed to the sound calls in Update, PlayMusic and StopMusic.
	/// </summary>
	private const int BGM_CHANNEL = 0;

	/// <summary>
	/// Main-scene groups: right holds the planet, dots, key count and reward list button; left
	/// holds the round number; down holds the footer buttons; partner holds the companion.
	/// </summary>
	private PlanetTourEventDialogParts rightObject;

	private PlanetTourEventDialogParts leftObject;

	private PlanetTourEventDialogParts partnerObject;

	private PlanetTourEventDialogParts downObject;

	/// <summary>
	/// Reward-scene groups, moved in the opposite direction to the main-scene groups by
	/// TweenRewardList and TweenMainScene.
	/// </summary>
	private PlanetTourEventDialogParts rewardUpObject;

	private PlanetTourEventDialogParts rewardDownObject;

	/// <summary>
	/// Fading groups: rewardList holds the reward list close button and text, and
	/// rewardOpenOnlyObject shows only on the goal sequence.
	/// </summary>
	private PlanetTourEventDialogPartsFade rewardList;

	private PlanetTourEventDialogPartsFade rewardOpenOnlyObject;

	/// <summary>
	/// Must be set before DispLevelInfo runs, because it is called without a null check.
	/// </summary>
	private CreateStageDialog mCreateStageDialogCallback;

	/// <summary>
	/// Current planet animation; the clear and lose sequences replace it with a new instance and
	/// destroy the old one.
	/// </summary>
	private BadgeAnimation mPlanetSprite;

	/// <summary>
	/// Animation that shows the level count; UpdateInfoNum swaps its digits.
	/// </summary>
	private BadgeAnimation mCountInfo;

	private PlanetTourCompanion mPlanetTourCompanion;

	/// <summary>
	/// One dot per playable level, where the list index equals the level number.
	/// </summary>
	private List<UISprite> mDots = new List<UISprite>();

	/// <summary>
	/// One marker per reward slot, where the list index equals the slot in GetRewardList.
	/// </summary>
	private List<UISprite> mGettedMark = new List<UISprite>();

	/// <summary>
	/// Ensures that the stage dialog is created only once for the life of this dialog.
	/// </summary>
	private bool mAlreadyCreateLevelInfo;

	private NumberImageString mGoalCount;

	/// <summary>
	/// Two key counters, one in each scene; UpdateKeyNum refreshes both.
	/// </summary>
	private NumberImageString mKeyNumMain;

	private NumberImageString mKeyNumReward;

	/// <summary>
	/// Owner's handler, forwarded from OnStageDialogClosed.
	/// </summary>
	private LevelInfoDialog.OnDialogClosed mStageDialogClosedCallback;

	/// <summary>
	/// Starts in INIT, so the first Update begins the entry sequence.
	/// </summary>
	protected StatusManager<PlanetTourEventDialog.STATE> mState = new StatusManager<PlanetTourEventDialog.STATE>(PlanetTourEventDialog.STATE.INIT);

	/// <summary>
	/// Paths under "Animation/EventPlanetTour/" in the same order as PLANETTOUR_ANIM_INDEX.
	/// </summary>
	private readonly string[] PLANETTOUR_ANIM_PATH = new string[15]
	{
		"assets/planet_idle_ssa",
		"assets/planet_in_ssa",
		"assets/planet_out_ssa",
		"assets/planet_clear_A_ssa",
		"assets/planet_lose_A_ssa",
		"assets/planetboxA_open_ssa",
		"assets/planetboxB_open_ssa",
		"assets/planetboxC_open_ssa",
		"assets/level_count_idle_A_ssa",
		"assets/level_countdown_A_ssa",
		"assets/level_countup_A_ssa",
		"assets/text_Complete_A_ssa",
		"assets/text_Goal_A_ssa",
		"assets/planet_reward_text_A_ssa",
		"assets/text_Start_A_ssa"
	};

	/// <summary>
	/// Holds loaded animations so that repeated swaps do not reload them; OnDestroy clears it.
	/// </summary>
	private Dictionary<PLANETTOUR_ANIM_INDEX, SsAnimation> AnimCache = new Dictionary<PLANETTOUR_ANIM_INDEX, SsAnimation>();

	/// <summary>
	/// Returns the cached animation or loads it from Resources; the result is null if the asset
	/// does not load.
	/// </summary>
	private SsAnimation LoadAnimation(PLANETTOUR_ANIM_INDEX index)
	{
		SsAnimation ssAnimation = null;
		string text = "Animation/EventPlanetTour/";
		// A cached null also triggers a reload, so a cache entry is never trusted unless it holds
		// an object.
		if (!AnimCache.TryGetValue(index, out ssAnimation) || ssAnimation == null)
		{
			string path = $"{text}{PLANETTOUR_ANIM_PATH[(int)index]}";
			ssAnimation = (UnityEngine.Resources.Load(path, typeof(SsAnimation)) as SsAnimation);
			// Failed loads are not cached, so the next call tries to load the asset again.
			if (ssAnimation != null)
			{
				AnimCache[index] = ssAnimation;
			}
		}
		return ssAnimation;
	}

	/// <summary>
	/// Releases the companion, the cached animations and the event images loaded in Start.
	/// </summary>
	public override void OnDestroy()
	{
		if (mPlanetTourCompanion != null)
		{
			mPlanetTourCompanion.DestroyCompanion();
		}
		AnimCache.Clear();
		SDGraphics.UnloadImages(Res.IMAGE.EVENT);
	}

	/// <summary>
	/// Loads the atlas before base.Start so that anything the base sets up afterwards can use
	/// mEventAtlas.
	/// </summary>
	public override void Start()
	{
		mEventAtlas = SDGraphics.LoadImage(Res.IMAGE.EVENT, "Animation/EventPlanetTour/EventPlanetTourAtlas", true);
		base.Start();
	}

	public override void OnOpening()
	{
	}

	/// <summary>
	/// Called every frame: advances the entry and exit phases itself and leaves the other states to
	/// coroutines and handlers.
	/// </summary>
	public override void Update()
	{
		// The sale icon is switched off every frame and on again only in MAIN, so it updates only
		// on the main screen.
		if (mSpecialSalleIcon != null)
		{
			mSpecialSalleIcon.UpdateEnable = false;
		}
		base.Update();
		switch (mState.GetStatus())
		{
		// Fades the BGM out over 0.5 seconds and marks the map BGM to be replayed later.
		case PlanetTourEventDialog.STATE.INIT:
			mGame.Sound.StopMusic(0, 0.5f, true);
			mWaitTime = Time.realtimeSinceStartup;
			mGame.mNeedReplayBGMAtMap = true;
			mState.Change(PlanetTourEventDialog.STATE.INIT_SOUND);
			break;
		case PlanetTourEventDialog.STATE.INIT_SOUND:
		{
			// Starts the event music only after the 0.5 second fade has had time to finish.
			float elapsed = Time.realtimeSinceStartup - mWaitTime;
			if (!(elapsed < 0.5f))
			{
				PlayMusic();
				mState.Change(PlanetTourEventDialog.STATE.INIT_END);
			}
			break;
		}
		// Waits for the base dialog to stop being busy before starting any sequence.
		case PlanetTourEventDialog.STATE.INIT_END:
			if (!GetBusy())
			{
				// The FIRST flag is unset on a first visit, so the tutorial runs; StartTutorial
				// sets the flag.
				if (!mGame.mPlayer.TrialEvent4SaveData.flagTable.IsEnable(PlanetTourEventSaveData.FLAG_INDEX.FIRST))
				{
					mState.Change(PlanetTourEventDialog.STATE.WAIT);
					StartCoroutine(StartTutorial());
				}
				else
				{
					// NONE goes straight to the main scene, while WIN and LOSE first play their
					// sequences in WAIT.
					switch (mWinState)
					{
					case PlanetTourEventDialog.WinState.NONE:
						ToMainScene();
						break;
					case PlanetTourEventDialog.WinState.WIN:
						mState.Change(PlanetTourEventDialog.STATE.WAIT);
						StartCoroutine(StageClearEvent());
						break;
					case PlanetTourEventDialog.WinState.LOSE:
						mState.Change(PlanetTourEventDialog.STATE.WAIT);
						StartCoroutine(LoseEvent());
						break;
					}
				}
			}
			break;
		// MAIN is the only state in which the sale icon is allowed to update.
		case PlanetTourEventDialog.STATE.MAIN:
			if (mSpecialSalleIcon != null)
			{
				mSpecialSalleIcon.UpdateEnable = true;
			}
			break;
		case PlanetTourEventDialog.STATE.WAIT:
			break;
		case PlanetTourEventDialog.STATE.REWARD:
			break;
		case PlanetTourEventDialog.STATE.REWARDLIST:
			break;
		// The exit path mirrors the entry: fade the music, then wait 0.5 seconds before closing.
		case PlanetTourEventDialog.STATE.TERM:
			mGame.Sound.StopMusic(0, 0.5f, true);
			mWaitTime = Time.realtimeSinceStartup;
			mGame.mNeedReplayBGMAtMap = true;
			mState.Change(PlanetTourEventDialog.STATE.TERM_SOUND);
			break;
		case PlanetTourEventDialog.STATE.TERM_SOUND:
			// Also waits until the stage dialog has reported closing, because CloseDialog asks it
			// to cancel first.
			if (!(Time.realtimeSinceStartup - mWaitTime < 0.5f) && mLevelInfo == null)
			{
				Close();
				mState.Change(PlanetTourEventDialog.STATE.TERM_END);
			}
			break;
		case PlanetTourEventDialog.STATE.TERM_END:
			break;
		}
		// Applies any state change requested during this frame.
		mState.Update();
	}

	/// <summary>
	/// Must be called before the dialog builds, because it decides which sequence INIT_END plays.
	/// </summary>
	public void Init(PlanetTourEventDialogInfo info)
	{
		mTrialInfo = info;
		JadgeWinState();
	}

	/// <summary>
	/// Sets LOSE when a challenge is still flagged, WIN when the current level is marked clear, and
	/// otherwise leaves the state as NONE.
	/// </summary>
	private void JadgeWinState()
	{
		bool flag = false;
		// The flag is set by SetStageDialogCallback's play handler and cleared in LoseEvent, so a
		// positive value here means the attempt ended without a clear.
		int challenge = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.IsChallengePlanetTour();
		if (challenge > 0)
		{
			flag = true;
		}
		if (flag)
		{
			mWinState = PlanetTourEventDialog.WinState.LOSE;
			return;
		}
		// Reads the clear flag for the current map and level; StageData is indexed first by map,
		// then by level.
		int raceNo = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TrialEvent4SaveData.GetMapNo();
		short playableLevel = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TrialEvent4SaveData.PlayableLevel;
		if (SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TrialEvent4SaveData.StageData[raceNo][playableLevel].Clear)
		{
			mWinState = PlanetTourEventDialog.WinState.WIN;
		}
	}

	/// <summary>
	/// Reports whether the final level has been cleared. For example, with PlayableLevelMax 5, a
	/// clear at level 4 gives 4 + 1 &gt;= 5, which is true, while a clear at level 3 is false.
	/// </summary>
	private static bool IsGoal()
	{
		bool flag = false;
		int challenge = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.IsChallengePlanetTour();
		if (challenge > 0)
		{
			flag = true;
		}
		if (flag)
		{
			return false;
		}
		int raceNo = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TrialEvent4SaveData.GetMapNo();
		short playableLevel = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TrialEvent4SaveData.PlayableLevel;
		// Both conditions are needed: the level must be cleared and it must be the last one.
		if (SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TrialEvent4SaveData.StageData[raceNo][playableLevel].Clear && playableLevel + 1 >= PlanetTourEventDialogInfo.PlayableLevelMax)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// First-visit flow: an intro message, a pass over the reward scene, a second message, a return
	/// to the main scene, then the how-to pages and finally the level info.
	/// </summary>
	private IEnumerator StartTutorial()
	{
		mWinState = PlanetTourEventDialog.WinState.NONE;
		// The flag is set up front, so the tutorial does not repeat even if the player leaves part
		// way.
		mGame.mPlayer.TrialEvent4SaveData.flagTable.Set(PlanetTourEventSaveData.FLAG_INDEX.FIRST);
		bool endDialog = false;
		CreateMessageDialog(string.Empty, "PlanetTourEvent_First_Tut0", delegate
		{
			endDialog = true;
		});
		// Each WaitUntil blocks on a flag set by the dialog's close callback or on the panels
		// finishing their tweens.
		yield return (object)new WaitUntil(() => endDialog);
		TweenRewardList();
		// Waits for the three reward groups to stop moving before showing the next message.
		yield return (object)new WaitUntil(() => !rewardDownObject.isMove && !rewardList.isMove && !rewardUpObject.isMove);
		endDialog = false;
		CreateMessageDialog(string.Empty, "PlanetTourEvent_First_Tut1", delegate
		{
			endDialog = true;
		}, MessagePosition.Under);
		yield return (object)new WaitUntil(() => endDialog);
		// The main scene slides back in while the how-to pages open; their close callback shows
		// the level info and enters MAIN.
		TweenMainScene();
		DispHowTo(delegate
		{
			DispLevelInfo();
			mState.Change(PlanetTourEventDialog.STATE.MAIN);
			InvalidLevelInfoButtonPush(false);
		});
	}

	/// <summary>
	/// Plays the level-clear sequence and then either the goal sequence, after the last level, or
	/// the move to the next planet.
	/// </summary>
	private IEnumerator StageClearEvent()
	{
		mPlanetTourCompanion.mode = PlanetTourCompanion.MODE.NOMAL;
		mPlanetTourCompanion.SetCompanionAnimation(PlanetTourCompanion.COMPANION_ACTION.WIN, 1);
		bool bGetReward = false;
		int oldPlayableLevel = mGame.mPlayer.TrialEvent4SaveData.PlayableLevel;
		int mapNo = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TrialEvent4SaveData.GetMapNo();
		short nextLevel = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TrialEvent4SaveData.PlayableLevel;
		// Advances the save to the next level only if it is not past the end. For example, with
		// PlayableLevelMax 5, clearing level 3 saves level 4, while clearing level 4 sets
		// bGetReward and keeps level 4.
		if (SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TrialEvent4SaveData.StageData[mapNo][nextLevel].Clear)
		{
			nextLevel++;
			if (PlanetTourEventDialogInfo.PlayableLevelMax <= nextLevel)
			{
				bGetReward = true;
			}
			else
			{
				SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TrialEvent4SaveData.UpdatePlayData(nextLevel);
			}
		}
		// On a goal, the count animation runs from the old level up to PlayableLevelMax; otherwise
		// it runs later, after the planet swap.
		if (bGetReward)
		{
			UpdateInfoNum(PLANETTOUR_ANIM_INDEX.LEVEL_COUNT_UP, oldPlayableLevel, PlanetTourEventDialogInfo.PlayableLevelMax);
		}
		// Read again after UpdatePlayData, so it holds the new level in the normal case and the
		// unchanged level on a goal.
		int playableLevel = mGame.mPlayer.TrialEvent4SaveData.PlayableLevel;
		// Marks the dot of the level just cleared with sprite "8".
		Util.SetSpriteImageName(mDots[oldPlayableLevel], "8");
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_RALLY_UNLOCK);
		bool isEndAnim = false;
		bool isEndAnim2 = false;
		// The clear animation is drawn with the old level's planet sprite.
		int panetIndex3 = 61 + oldPlayableLevel;
		Dictionary<string, string> changeImageDict3 = new Dictionary<string, string>
		{
			{
				"change000",
				string.Empty + panetIndex3
			}
		};
		isEndAnim = false;
		mPlanetSprite.ChangeAnime(LoadAnimation(PLANETTOUR_ANIM_INDEX.PLANET_CLEAR), mEventAtlas, changeImageDict3, 1, delegate
		{
			isEndAnim = true;
		});
		// Both branches continue only after the clear animation finishes.
		yield return (object)new WaitUntil(() => isEndAnim);
		// Goal: plays the goal effect, swaps to the reward scene and waits for the partner panel
		// to leave before showing the message.
		if (bGetReward)
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_BINGO_COMP);
			UISsSprite GoalAnim = Util.CreateGameObject("GoalAnim", base.gameObject).AddComponent<UISsSprite>();
			GoalAnim.Animation = LoadAnimation(PLANETTOUR_ANIM_INDEX.EFFECT_GOAL);
			GoalAnim.depth = mBaseDepth + 5;
			GoalAnim.PlayCount = 1;
			GoalAnim.transform.localPosition = new Vector3(0f, 300f, 0f);
			isEndAnim = false;
			GoalAnim.AnimationFinished = delegate(UISsSprite p)
			{
				isEndAnim = true;
			};
			GoalAnim.Play();
			yield return (object)new WaitUntil(() => isEndAnim);
			// The partner panel is the only one given a completion callback; the flow waits on it
			// alone.
			rightObject.TweenMove(false);
			leftObject.TweenMove(false);
			downObject.TweenMove(false);
			rewardUpObject.TweenMove(true);
			rewardDownObject.TweenMove(true);
			rewardList.TweenMove(false);
			bool bOutSnoopy = false;
			partnerObject.TweenMove(false, delegate
			{
				bOutSnoopy = true;
			});
			rewardOpenOnlyObject.TweenMove(true);
			yield return (object)new WaitUntil(() => bOutSnoopy);
			bool closeDialog = false;
			CreateMessageDialog(string.Empty, "PlanetTourEvent_Goal_Message", delegate
			{
				closeDialog = true;
			}, MessagePosition.Upper);
			yield return (object)new WaitUntil(() => closeDialog);
			// REWARD is the only state in which TappedBox accepts a box.
			mState.Reset(PlanetTourEventDialog.STATE.REWARD, true);
			// Badge info is blocked while boxes are being opened; it is enabled again after the
			// lap resets in TappedBox.
			mBadgeButton.SetButtonEnable(false);
			UIImageButton uIImageButton = mBadgeButton.GetComponent<UIImageButton>();
			if (uIImageButton != null)
			{
				uIImageButton.isEnabled = false;
			}
		}
		else
		{
			// Not a goal: moves the marker to the new level and recolors the dots, using "8" for
			// levels below the new level and "9" for the rest.
			TweenUtil.MoveTo(mCurrentDot.gameObject, mDots[playableLevel].gameObject.transform.localPosition);
			for (int i = 0; i < PlanetTourEventDialogInfo.PlayableLevelMax; i++)
			{
				string text = "9";
				if (playableLevel == i)
				{
					text = "9";
				}
				else if (playableLevel > i)
				{
					text = "8";
				}
				Util.SetSpriteImageName(mDots[i], text);
			}
			// The old planet plays its out animation while a new one, created at the same position
			// and depth as in BuildDialog, plays its in animation.
			BadgeAnimation OldPlanet = mPlanetSprite;
			int panetIndex = 61 + oldPlayableLevel;
			Dictionary<string, string> changeImageDict = new Dictionary<string, string>
			{
				{
					"change000",
					string.Empty + panetIndex
				}
			};
			isEndAnim = false;
			OldPlanet.ChangeAnime(LoadAnimation(PLANETTOUR_ANIM_INDEX.PLANET_OUT), mEventAtlas, changeImageDict, 1, delegate
			{
				isEndAnim = true;
			});
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_ADDTIME_CANDY);
			int panetIndex2 = 61 + playableLevel;
			Dictionary<string, string> changeImageDict2 = new Dictionary<string, string>
			{
				{
					"change000",
					string.Empty + panetIndex2
				}
			};
			BadgeAnimation Planet = Util.CreateGameObject("Planet", rightObject.gameObject).AddComponent<BadgeAnimation>();
			Planet.transform.localPosition = new Vector3(50f, 280f, 0f);
			Planet._sprite.depth = mBaseDepth + 3;
			isEndAnim2 = false;
			Planet.ChangeAnime(LoadAnimation(PLANETTOUR_ANIM_INDEX.PLANET_IN), mEventAtlas, changeImageDict2, 1, delegate
			{
				isEndAnim2 = true;
			});
			// The field points to the new planet before the wait, so later code always works with
			// the current one.
			mPlanetSprite = Planet;
			// Waits for both animations to end before destroying the old planet.
			yield return (object)new WaitUntil(() => isEndAnim && isEndAnim2);
			if (OldPlanet != null)
			{
				UnityEngine.Object.Destroy(OldPlanet.gameObject);
			}
			int idleIndex = 61 + playableLevel;
			Dictionary<string, string> idleImageDict = new Dictionary<string, string>
			{
				{
					"change000",
					string.Empty + idleIndex
				}
			};
			// The new planet loops its idle animation, using the new level's sprite.
			mPlanetSprite.ChangeAnime(LoadAnimation(PLANETTOUR_ANIM_INDEX.PLANET_IDLE), mEventAtlas, idleImageDict);
			// Shows the count moving from the old level to the new one, then saves the advanced
			// level.
			UpdateInfoNum(PLANETTOUR_ANIM_INDEX.LEVEL_COUNT_UP, oldPlayableLevel, playableLevel);
			mGame.Save();
			mPlanetTourCompanion.mode = PlanetTourCompanion.MODE.NOMAL;
			mPlanetTourCompanion.SetCompanionAnimation(PlanetTourCompanion.COMPANION_ACTION.IDLE_A, 1);
			ToMainScene();
		}
	}

	/// <summary>
	/// Handles a failed attempt: clears the challenge flag, resets keys and retries, counts the
	/// challenge and sends the player back to level 0.
	/// </summary>
	private IEnumerator LoseEvent()
	{
		int oldPlayableLevel = mGame.mPlayer.TrialEvent4SaveData.PlayableLevel;
		// The save is updated before any animation, so the result is persisted even if the dialog
		// closes part way through.
		SingletonMonoBehaviour<GameMain>.Instance.mPlayer.SetPlanetTourChallenge(false);
		SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TrialEvent4SaveData.RetryReset();
		SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TrialEvent4SaveData.AddChallenge();
		SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TrialEvent4SaveData.ResetKey();
		SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TrialEvent4SaveData.UpdatePlayData(0);
		mGame.Save();
		int playableLevel = mGame.mPlayer.TrialEvent4SaveData.PlayableLevel;
		// Already at level 0 means there is nothing to animate, so the flow goes straight to the
		// main scene.
		if (playableLevel == oldPlayableLevel)
		{
			mGame.Save();
			ToMainScene();
		}
		else
		{
			// The companion loops its lose animation while the planet falls back to level 0.
			mPlanetTourCompanion.mode = PlanetTourCompanion.MODE.LOOP;
			mPlanetTourCompanion.SetCompanionAnimation(PlanetTourCompanion.COMPANION_ACTION.LOSE, 0);
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POPCORN_DEFEAT);
			bool isEndAnim = false;
			bool isEndAnim2 = false;
			int panetIndex3 = 61 + oldPlayableLevel;
			Dictionary<string, string> changeImageDict3 = new Dictionary<string, string>
			{
				{
					"change000",
					string.Empty + panetIndex3
				}
			};
			isEndAnim = false;
			mPlanetSprite.ChangeAnime(LoadAnimation(PLANETTOUR_ANIM_INDEX.PLANET_LOSE), mEventAtlas, changeImageDict3, 1, delegate
			{
				isEndAnim = true;
			});
			yield return (object)new WaitUntil(() => isEndAnim);
			// After a reset, no level counts as passed, so every dot returns to sprite "9".
			for (int i = 0; i < mDots.Count; i++)
			{
				Util.SetSpriteImageName(mDots[i], "9");
			}
			// playableLevel is 0 at this point, so the marker returns to the first dot.
			TweenUtil.MoveTo(mCurrentDot.gameObject, mDots[playableLevel].gameObject.transform.localPosition);
			BadgeAnimation OldPlanet = mPlanetSprite;
			int panetIndex = 61 + oldPlayableLevel;
			Dictionary<string, string> changeImageDict = new Dictionary<string, string>
			{
				{
					"change000",
					string.Empty + panetIndex
				}
			};
			isEndAnim = false;
			OldPlanet.ChangeAnime(LoadAnimation(PLANETTOUR_ANIM_INDEX.PLANET_OUT), mEventAtlas, changeImageDict, 1, delegate
			{
				isEndAnim = true;
			});
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_ADDTIME_CANDY);
			int panetIndex2 = 61 + playableLevel;
			Dictionary<string, string> changeImageDict2 = new Dictionary<string, string>
			{
				{
					"change000",
					string.Empty + panetIndex2
				}
			};
			BadgeAnimation Planet = Util.CreateGameObject("Planet", rightObject.gameObject).AddComponent<BadgeAnimation>();
			Planet.transform.localPosition = new Vector3(50f, 280f, 0f);
			Planet._sprite.depth = mBaseDepth + 3;
			isEndAnim2 = false;
			Planet.ChangeAnime(LoadAnimation(PLANETTOUR_ANIM_INDEX.PLANET_IN), mEventAtlas, changeImageDict2, 1, delegate
			{
				isEndAnim2 = true;
			});
			mPlanetSprite = Planet;
			yield return (object)new WaitUntil(() => isEndAnim && isEndAnim2);
			if (OldPlanet != null)
			{
				UnityEngine.Object.Destroy(OldPlanet.gameObject);
			}
			int idleIndex = 61 + playableLevel;
			Dictionary<string, string> idleImageDict = new Dictionary<string, string>
			{
				{
					"change000",
					string.Empty + idleIndex
				}
			};
			mPlanetSprite.ChangeAnime(LoadAnimation(PLANETTOUR_ANIM_INDEX.PLANET_IDLE), mEventAtlas, idleImageDict);
			// The companion switches to a single lose play once the planet has settled.
			mPlanetTourCompanion.SetCompanionAnimation(PlanetTourCompanion.COMPANION_ACTION.LOSE, 1);
			UpdateInfoNum(PLANETTOUR_ANIM_INDEX.LEVEL_COUNT_DOWN, oldPlayableLevel, playableLevel);
			UpdateKeyNum();
			bool closeDialog = false;
			// Uses title bar sprite "29"; the save and the return to the main scene wait until the
			// player closes the message.
			CreateMessageDialog("29", "PlanetTourEvent_Lose_Message", delegate
			{
				closeDialog = true;
			});
			yield return (object)new WaitUntil(() => closeDialog);
			mGame.Save();
			mPlanetTourCompanion.mode = PlanetTourCompanion.MODE.NOMAL;
			mPlanetTourCompanion.SetCompanionAnimation(PlanetTourCompanion.COMPANION_ACTION.IDLE_A, 1);
			ToMainScene();
		}
	}

	/// <summary>
	/// Rebuilds the main-scene visuals for a new lap after keys run out: a fresh planet at the
	/// saved level, key counts, all dots back to "9" and the marker on the first dot.
	/// </summary>
	private void GoalResetImage()
	{
		if (mPlanetSprite != null)
		{
			UnityEngine.Object.Destroy(mPlanetSprite.gameObject);
		}
		int panetIndex = 61 + mGame.mPlayer.TrialEvent4SaveData.PlayableLevel;
		Dictionary<string, string> changeImageDict = new Dictionary<string, string>
		{
			{
				"change000",
				string.Empty + panetIndex
			}
		};
		BadgeAnimation Planet = Util.CreateGameObject("Planet", rightObject.gameObject).AddComponent<BadgeAnimation>();
		Planet.transform.localPosition = new Vector3(50f, 280f, 0f);
		Planet._sprite.depth = mBaseDepth + 3;
		Planet.ChangeAnime(LoadAnimation(PLANETTOUR_ANIM_INDEX.PLANET_IDLE), mEventAtlas, changeImageDict);
		mPlanetSprite = Planet;
		UpdateKeyNum();
		// The marker is moved instantly, because this runs while the main scene is out of view.
		mCurrentDot.gameObject.transform.localPosition = mDots[0].gameObject.transform.localPosition;
		for (int i = 0; i < mDots.Count; i++)
		{
			Util.SetSpriteImageName(mDots[i], "9");
		}
		UpdateInfoNum(PLANETTOUR_ANIM_INDEX.LEVEL_COUNT_IDLE, mGame.mPlayer.TrialEvent4SaveData.PlayableLevel, mGame.mPlayer.TrialEvent4SaveData.PlayableLevel);
	}

	/// <summary>
	/// Creates a TrialEventMessageDialog above this dialog; titleImage becomes the bar sprite name
	/// and descKey is passed to Init as the text key.
	/// </summary>
	private void CreateMessageDialog(string titleImage, string descKey, TrialEventMessageDialog.OnDialogClosed callback, MessagePosition mesPos = MessagePosition.Normal)
	{
		TrialEventMessageDialog trialEventMessageDialog = Util.CreateGameObject("TrialEventMessageDialog", base.gameObject).AddComponent<TrialEventMessageDialog>();
		trialEventMessageDialog.SetClosedCallback(callback);
		trialEventMessageDialog.SetBaseDepth(mBaseDepth + 10);
		// Normal leaves the local position as created, so only Under and Upper move the message
		// dialog.
		if (mesPos == MessagePosition.Under)
		{
			trialEventMessageDialog.transform.localPosition = new Vector3(0f, -250f, 0f);
		}
		else if (mesPos == MessagePosition.Upper)
		{
			trialEventMessageDialog.transform.localPosition = new Vector3(0f, 200f, 0f);
		}
		string title = descKey;
		string[] messageReplaceList = null;
		bool delay = false;
		float charLeftdelay = 0.01f;
		bool IsBrListed = true;
		bool hasTutSkipBtn = false;
		// An empty titleImage, as the tutorial uses, passes an empty bar sprite name.
		string barSpriteName = titleImage;
		bool inputEnable = true;
		trialEventMessageDialog.mEventAtlas = mEventAtlas;
		trialEventMessageDialog.mBarSpriteName = barSpriteName;
		trialEventMessageDialog.Init(title, messageReplaceList, delay, charLeftdelay, IsBrListed, false, hasTutSkipBtn);
		trialEventMessageDialog.SetInputEnable(inputEnable);
	}

	/// <summary>
	/// Creates all widgets for both scenes. It reads mTrialInfo and the save data, so Init must
	/// come first; ResetMainDisp at the end places the groups for the main scene.
	/// </summary>
	public override void BuildDialog()
	{
		// The logical screen size drives every edge-relative position below.
		Vector2 vector = Util.LogScreenSize();
		JALTAROImage image = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage jaltaRoImage = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
		UIFont atlasFont = SDGraphics.LoadFont();
		// The background is as tall as the screen plus 100, so it covers the edges.
		UISprite uISprite = Util.CreateSprite("BgBase", base.gameObject, mEventAtlas);
		Util.SetSpriteInfo(uISprite, "19", mBaseDepth + 1, Vector3.zero, Vector3.one, false);
		uISprite.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		uISprite.SetDimensions(900, (int)vector.y + 100);
		uISprite.type = UIBasicSprite.Type.Sliced;
		// Places four star-dust sprites, at x -215 and 215 along the top edge and near the footer.
		// The bottom two are rotated 180 degrees about y and z, and sprites 1 and 3 get the extra
		// true flag.
		for (int i = 0; i < 4; i++)
		{
			float x = ((i % 2 != 0) ? 215 : (-215));
			// The bottom row sits 130 above the lower screen edge plus the bottom safe-area inset,
			// at the same height as the footer buttons.
			float y = ((i >= 2) ? ((0f - vector.y) / 2f + 130f + SDGraphics.SafeArea.EdgeBotomY) : (vector.y / 2f));
			UISprite uISprite2 = Util.CreateSprite("StarDusts", base.gameObject, mEventAtlas);
			Util.SetSpriteInfo(uISprite2, "18", mBaseDepth + 2, Vector3.zero, Vector3.one, i % 2 == 1, UIWidget.Pivot.Top);
			uISprite2.gameObject.transform.localPosition = new Vector3(x, y, 0f);
			if (i >= 2)
			{
				uISprite2.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 180f));
			}
		}
		// The title sits 60 below the top edge, shifted further down by the top safe-area inset.
		UISprite uISprite3 = Util.CreateSprite("Title", base.gameObject, mEventAtlas);
		Util.SetSpriteInfo(uISprite3, "4", mBaseDepth + 3, Vector3.zero, Vector3.one, false);
		uISprite3.gameObject.transform.localPosition = new Vector3(0f, vector.y / 2f - 60f - SDGraphics.SafeArea.EdgeTopY, 0f);
		// Each PlanetTourEventDialogParts group is initialized with two positions, and TweenMove
		// moves it between them.
		partnerObject = Util.CreateGameObject("partnerObject", base.gameObject).AddComponent<PlanetTourEventDialogParts>();
		partnerObject.Init(Vector3.zero, new Vector3(-435f, -60f, 0f));
		mPlanetTourCompanion = Util.CreateGameObject("Partner", partnerObject.gameObject).AddComponent<PlanetTourCompanion>();
		mPlanetTourCompanion.Init(mBaseDepth + 3);
		mPlanetTourCompanion.CreateCompanion();
		mPlanetTourCompanion.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
		leftObject = Util.CreateGameObject("LeftObject", base.gameObject).AddComponent<PlanetTourEventDialogParts>();
		// The off-screen positions lie 80 beyond the left or right screen edge, so the groups
		// slide fully out of view.
		leftObject.Init(Vector3.zero, new Vector3((0f - vector.x) / 2f - 80f, 0f, 0f));
		UISprite uISprite4 = Util.CreateSprite("round", leftObject.gameObject, mEventAtlas);
		Util.SetSpriteInfo(uISprite4, "88", mBaseDepth + 3, Vector3.zero, Vector3.one, false);
		uISprite4.gameObject.transform.localPosition = new Vector3(-170f, 315f, 0f);
		NumberImageString numberImageString = Util.CreateGameObject("roundnum", uISprite4.gameObject).AddComponent<NumberImageString>();
		// Shows GoalCount + 1 as the round number; UpdateGoalNum keeps it in step.
		numberImageString.Init(2, mGame.mPlayer.TrialEvent4SaveData.GoalCount + 1, mBaseDepth + 4);
		numberImageString.transform.localPosition = new Vector3(-40f, 15f, 0f);
		numberImageString.SetColor(Color.white);
		mGoalCount = numberImageString;
		rightObject = Util.CreateGameObject("RightObject", base.gameObject).AddComponent<PlanetTourEventDialogParts>();
		rightObject.Init(Vector3.zero, new Vector3(vector.x / 2f + 80f, 0f, 0f));
		// Planet sprite name for the saved level; for example, level 0 gives "61".
		int panetIndex = 61 + mGame.mPlayer.TrialEvent4SaveData.PlayableLevel;
		Dictionary<string, string> changeImageDict = new Dictionary<string, string>
		{
			{
				"change000",
				string.Empty + panetIndex
			}
		};
		BadgeAnimation Planet = Util.CreateGameObject("Planet", rightObject.gameObject).AddComponent<BadgeAnimation>();
		Planet.transform.localPosition = new Vector3(50f, 280f, 0f);
		Planet._sprite.depth = mBaseDepth + 3;
		Planet.ChangeAnime(LoadAnimation(PLANETTOUR_ANIM_INDEX.PLANET_IDLE), mEventAtlas, changeImageDict);
		mPlanetSprite = Planet;
		int levelMax = PlanetTourEventDialogInfo.PlayableLevelMax;
		// Lays out the dots diagonally, with the last level at (173, 377). Each earlier level is
		// 20 further right and 30 lower; with five levels, dot 0 sits at (253, 257).
		for (int j = 0; j < levelMax; j++)
		{
			float x2 = 173 + (levelMax - j - 1) * 20;
			float y2 = 377 - (levelMax - j - 1) * 30;
			string spriteName = "9";
			// The marker is created only for the dot that matches the saved level; dots below it
			// get sprite "8" and the rest "9".
			if (mGame.mPlayer.TrialEvent4SaveData.PlayableLevel == j)
			{
				mCurrentDot = Util.CreateSprite("CurrentDot", rightObject.gameObject, mEventAtlas);
				Util.SetSpriteInfo(mCurrentDot, "7", mBaseDepth + 3, Vector3.zero, Vector3.one, false);
				mCurrentDot.gameObject.transform.localPosition = new Vector3(x2, y2, 0f);
			}
			else if (mGame.mPlayer.TrialEvent4SaveData.PlayableLevel > j)
			{
				spriteName = "8";
			}
			UISprite item = Util.CreateSprite("Dot" + j, rightObject.gameObject, mEventAtlas);
			Util.SetSpriteInfo(item, spriteName, mBaseDepth + 2, Vector3.zero, Vector3.one, false);
			item.gameObject.transform.localPosition = new Vector3(x2, y2, 0f);
			mDots.Add(item);
		}
		// The count animation is created before UpdateInfoNum, which skips the swap while
		// mCountInfo is null.
		mCountInfo = Util.CreateGameObject("CountInfo", rightObject.gameObject).AddComponent<BadgeAnimation>();
		mCountInfo.transform.localPosition = new Vector3(170f, 160f, 0f);
		mCountInfo._sprite.depth = mBaseDepth + 4;
		UpdateInfoNum(PLANETTOUR_ANIM_INDEX.LEVEL_COUNT_IDLE, mGame.mPlayer.TrialEvent4SaveData.PlayableLevel, mGame.mPlayer.TrialEvent4SaveData.PlayableLevel);
		UISprite uISprite5 = Util.CreateSprite("Key", rightObject.gameObject, mEventAtlas);
		Util.SetSpriteInfo(uISprite5, "23", mBaseDepth + 3, Vector3.zero, Vector3.one, false);
		uISprite5.gameObject.transform.localPosition = new Vector3(150f, 62f, 0f);
		NumberImageString numberImageString2 = Util.CreateGameObject("KeyNum", uISprite5.gameObject).AddComponent<NumberImageString>();
		// KeyNum is cast to int for the counter; UpdateKeyNum later passes it to SetNum directly.
		numberImageString2.Init(1, (int)mGame.mPlayer.TrialEvent4SaveData.KeyNum, mBaseDepth + 4);
		numberImageString2.transform.localPosition = new Vector3(50f, 3f, 0f);
		numberImageString2.SetColor(new Color(16f / 85f, 23f / 85f, 16f / 51f));
		mKeyNumMain = numberImageString2;
		UISprite uISprite6 = Util.CreateSprite("RewardList", rightObject.gameObject, mEventAtlas);
		Util.SetSpriteInfo(uISprite6, "24", mBaseDepth + 3, Vector3.zero, Vector3.one, false);
		uISprite6.gameObject.transform.localPosition = new Vector3(130f, 10f, 0f);
		// The reward list button routes to OnRewardListPushed by message name, so renaming that
		// method breaks the button.
		UIImageButton jellyImageButton = Util.CreateJellyImageButton("ButtonRewardList", uISprite6.gameObject, mEventAtlas);
		Util.SetImageButtonInfo(jellyImageButton, "83", "83", "83", mBaseDepth + 4, new Vector3(115f, 0f, 0f), Vector3.one);
		Util.AddImageButtonMessage(jellyImageButton, base.gameObject, "OnRewardListPushed", UIButtonMessage.Trigger.OnClick);
		// The down group's off-screen position is half a screen height below, the same as
		// rewardDownObject's.
		downObject = Util.CreateGameObject("downObject", base.gameObject).AddComponent<PlanetTourEventDialogParts>();
		downObject.Init(Vector3.zero, new Vector3(0f, (0f - vector.y) / 2f, 0f));
		jellyImageButton = Util.CreateJellyImageButton("ButtonHowTo", downObject.gameObject, mEventAtlas);
		Util.SetImageButtonInfo(jellyImageButton, "1", "1", "1", mBaseDepth + 4, new Vector3(-210f, (0f - vector.y) / 2f + 130f + SDGraphics.SafeArea.EdgeBotomY, 0f), Vector3.one);
		Util.AddImageButtonMessage(jellyImageButton, base.gameObject, "OnHowToPushed", UIButtonMessage.Trigger.OnClick);
		jellyImageButton = Util.CreateJellyImageButton("ButtonClose", downObject.gameObject, mEventAtlas);
		Util.SetImageButtonInfo(jellyImageButton, "2", "2", "2", mBaseDepth + 4, new Vector3(210f, (0f - vector.y) / 2f + 130f + SDGraphics.SafeArea.EdgeBotomY, 0f), Vector3.one);
		Util.AddImageButtonMessage(jellyImageButton, base.gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
		UISprite uISprite7 = Util.CreateSprite("footer", downObject.gameObject, mEventAtlas);
		Util.SetSpriteInfo(uISprite7, "3", mBaseDepth + 3, Vector3.zero, Vector3.one, false);
		uISprite7.gameObject.transform.localPosition = new Vector3(0f, (0f - vector.y) / 2f + 65f + SDGraphics.SafeArea.EdgeBotomY, 0f);
		uISprite7.SetDimensions(900, 130);
		uISprite7.type = UIBasicSprite.Type.Sliced;
		UISprite uISprite8 = Util.CreateSprite("LimitedTime", uISprite7.gameObject, mEventAtlas);
		Util.SetSpriteInfo(uISprite8, "26", mBaseDepth + 4, Vector3.zero, Vector3.one, false);
		if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
		{
			uISprite8.gameObject.transform.localPosition = new Vector3(0f, -25f, 0f);
		}
		else
		{
			uISprite8.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		}
		uISprite8.SetDimensions(600, 50);
		uISprite8.type = UIBasicSprite.Type.Sliced;
		// The end time is formatted as month, day, hour and minute, with the minute padded to two
		// digits.
		DateTime endTime = mTrialInfo.End;
		UILabel uILabel = Util.CreateLabel("LimiTime", uISprite8.gameObject, atlasFont);
		Util.SetLabelInfo(uILabel, string.Format(Localization.Get("PlanetTourEvent_EvemtEndTime_Desc"), endTime.Month, endTime.Day, endTime.Hour, endTime.Minute.ToString("D2")), mBaseDepth + 4, new Vector3(0f, 0f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(uILabel);
		uILabel.overflowMethod = UILabel.Overflow.ResizeFreely;
		uILabel.color = Color.white;
		// The sale icon calls DidTapSaleIcon; Update limits its updates to MAIN.
		mSpecialSalleIcon = View_SpecialSalleIcon.Create(downObject.gameObject, mGame, mBaseDepth + 3, new Vector3(-170f, -300f, 0f), DidTapSaleIcon);
		// The reward groups end up out of view through ResetMainDisp, which resets them with
		// false.
		rewardUpObject = Util.CreateGameObject("rewardUpObject", base.gameObject).AddComponent<PlanetTourEventDialogParts>();
		rewardUpObject.Init(Vector3.zero, new Vector3(vector.x / 2f + 360f, 0f, 0f));
		UISprite uISprite9 = Util.CreateSprite("RewardBaloon", rewardUpObject.gameObject, mEventAtlas);
		Util.SetSpriteInfo(uISprite9, "97", mBaseDepth + 4, new Vector3(0f, 305f, 0f), Vector3.one, false);
		uISprite9.type = UIBasicSprite.Type.Sliced;
		uISprite9.SetDimensions(540, 240);
		UILabel uILabel2 = Util.CreateLabel("ChoceDesc", uISprite9.gameObject, atlasFont);
		Util.SetLabelInfo(uILabel2, Localization.Get("Planet_Tresure_Contents_Desc"), mBaseDepth + 5, new Vector3(0f, 100f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(uILabel2);
		uILabel2.overflowMethod = UILabel.Overflow.ResizeFreely;
		uILabel2.color = Color.white;
		// One icon per reward slot, looked up through the slot's RewardIndex into RewardList, with
		// the item's image atlas coming from GetItemName.
		for (int k = 0; k < PlanetTourEventDialogInfo.RewatdMax; k++)
		{
			string imageName = string.Empty;
			Res.IMAGE szImgCommon = Res.IMAGE.EVENT;
			E2RewardData rewardData = mTrialInfo.RewardList[mTrialInfo.PlanetTourInfo.Rewards[k].RewardIndex];
			mGame.Gift.GetItemName(rewardData, out imageName, out szImgCommon);
			// Five icons per row, 100 apart, from x -200 to 200, with rows 90 apart starting at y
			// 35; for example, slot 7 lands at (0, -55).
			float x3 = k % 5 * 100 - 200;
			float y3 = k / 5 * -90 + 45 - 10;
			UISprite uISprite10 = Util.CreateSprite("RewardList" + k, uISprite9.gameObject, SDGraphics.LoadImage(szImgCommon));
			Util.SetSpriteInfo(uISprite10, imageName, mBaseDepth + 5, new Vector3(x3, y3, 0f), Vector3.one, false);
			uISprite10.SetDimensions(75, 75);
			UISprite uISprite11 = Util.CreateSprite("rewardNum" + k, uISprite10.gameObject, mEventAtlas);
			Util.SetSpriteInfo(uISprite11, "86", mBaseDepth + 6, new Vector3(0f, -30f, 0f), Vector3.one, false);
			uILabel2 = Util.CreateLabel("rewardNum" + k, uISprite11.gameObject, atlasFont);
			Util.SetLabelInfo(uILabel2, rewardData.ItemNum.ToString(), mBaseDepth + 7, new Vector3(15f, 0f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
			SetDialogLabelEffect(uILabel2);
			uILabel2.color = Color.white;
			// The claimed marker for each slot; UpdateRewardGeted toggles its visibility from
			// GetRewardList.
			UISprite uISprite12 = Util.CreateSprite("RewardGetted" + k, uISprite10.gameObject, mEventAtlas);
			Util.SetSpriteInfo(uISprite12, "87", mBaseDepth + 8);
			mGettedMark.Add(uISprite12);
		}
		UISprite uISprite13 = Util.CreateSprite("BadgeBaloon", rewardUpObject.gameObject, mEventAtlas);
		Util.SetSpriteInfo(uISprite13, "26", mBaseDepth + 4, new Vector3(0f, 80f, 0f), Vector3.one, false);
		uISprite13.type = UIBasicSprite.Type.Sliced;
		uISprite13.SetDimensions(550, 160);
		uILabel2 = Util.CreateLabel("PlanetBadge", uISprite13.gameObject, atlasFont);
		Util.SetLabelInfo(uILabel2, Localization.Get("Planet_Tresure_PlanetBadge_Desc"), mBaseDepth + 5, new Vector3(0f, 0f, 0f), 20, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(uILabel2);
		uILabel2.overflowMethod = UILabel.Overflow.ResizeFreely;
		uILabel2.spacingX = 1;
		uILabel2.spacingY = 2;
		uILabel2.color = Color.white;
		// The badge image comes from the animation HUD atlas rather than the event atlas.
		UISprite item2 = Util.CreateSprite("Badge", uISprite13.gameObject, jaltaRoImage);
		Util.SetSpriteInfo(item2, "286", mBaseDepth + 5, new Vector3(-210f, 0f, 0f), Vector3.one, false);
		item2.SetDimensions(100, 100);
		// A scaled parent holds the badge button at 0.85 size.
		GameObject gameObject = Util.CreateGameObject("ButtonBadgParente", uISprite13.gameObject);
		gameObject.transform.localPosition = new Vector3(210f, 0f, 0f);
		gameObject.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
		jellyImageButton = Util.CreateJellyImageButton("ButtonBadge", gameObject, SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD));
		Util.SetImageButtonInfo(jellyImageButton, "177", "177", "177", mBaseDepth + 5);
		Util.AddImageButtonMessage(jellyImageButton, base.gameObject, "OnBadgeInfoPushed", UIButtonMessage.Trigger.OnClick);
		// The JellyImageButton component is kept so that the goal sequence can disable the button.
		mBadgeButton = jellyImageButton.GetComponent<JellyImageButton>();
		rewardDownObject = Util.CreateGameObject("rewardDownObject", base.gameObject).AddComponent<PlanetTourEventDialogParts>();
		rewardDownObject.Init(Vector3.zero, new Vector3(0f, (0f - vector.y) / 2f, 0f));
		UISprite uISprite14 = Util.CreateSprite("MoonBase", rewardDownObject.gameObject, mEventAtlas);
		Util.SetSpriteInfo(uISprite14, "20", mBaseDepth + 4, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Top);
		uISprite14.gameObject.transform.localPosition = new Vector3(0f, -10f, 0f);
		uISprite14.SetDimensions(1000, (int)vector.y / 2 + 50);
		uISprite14.type = UIBasicSprite.Type.Sliced;
		// Crater offsets: x from the first array and y from the second minus 550, alternating
		// sprites "21" and "22".
		float[] array = new float[8]
		{
			-200f,
			-100f,
			-200f,
			250f,
			200f,
			100f,
			-220f,
			272f
		};
		float[] array2 = new float[8]
		{
			450f,
			350f,
			100f,
			300f,
			0f,
			400f,
			225f,
			150f
		};
		// Craters are children of the moon base, so they move with it.
		for (int l = 0; l < 8; l++)
		{
			UISprite uISprite15 = Util.CreateSprite("Crater" + l, uISprite14.gameObject, mEventAtlas);
			Util.SetSpriteInfo(uISprite15, (l % 2 != 0) ? "22" : "21", mBaseDepth + 5, Vector3.zero);
			uISprite15.gameObject.transform.localPosition = new Vector3(array[l], array2[l] - 550f, 0f);
		}
		UISprite uISprite16 = Util.CreateSprite("Key", rewardDownObject.gameObject, mEventAtlas);
		Util.SetSpriteInfo(uISprite16, "23", mBaseDepth + 5, Vector3.zero, Vector3.one, false);
		uISprite16.gameObject.transform.localPosition = new Vector3(0f, -510f, 0f);
		NumberImageString numberImageString3 = Util.CreateGameObject("KeyNum", uISprite16.gameObject).AddComponent<NumberImageString>();
		// The reward scene has its own key counter, updated alongside mKeyNumMain.
		numberImageString3.Init(1, (int)mGame.mPlayer.TrialEvent4SaveData.KeyNum, mBaseDepth + 6);
		numberImageString3.transform.localPosition = new Vector3(50f, 0f, 0f);
		numberImageString3.SetColor(new Color(16f / 85f, 23f / 85f, 16f / 51f));
		mKeyNumReward = numberImageString3;
		// Creates one box per reward slot, passing the saved open state so that boxes already
		// opened show as open.
		for (int m = 0; m < PlanetTourEventDialogInfo.RewatdMax; m++)
		{
			PlanetTourTresureBox planetTourTresureBox = Util.CreateGameObject("rewardObject", rewardDownObject.gameObject).AddComponent<PlanetTourTresureBox>();
			// TappedBox is the tap callback; the box's ID is m, which also selects its open
			// animation.
			planetTourTresureBox.Create(m, TappedBox, mEventAtlas, mGame.mPlayer.TrialEvent4SaveData.BoxOpenList[m], mBaseDepth + 5);
			float x4 = 0f;
			float y4 = 0f;
			// Rows of three, four and three boxes, 140 apart, at y -100, -205 and -310; for
			// example, box 8 sits at (0, -310).
			if (m <= 2)
			{
				x4 = -140 + m * 140;
				y4 = -100f;
			}
			else if (m >= 3 && m <= 6)
			{
				x4 = -210 + (m - 3) * 140;
				y4 = -205f;
			}
			else
			{
				x4 = -140 + (m - 7) * 140;
				y4 = -310f;
			}
			planetTourTresureBox.transform.localPosition = new Vector3(x4, y4, 0f);
		}
		// Holds the text shown only on the goal sequence, faded in by StageClearEvent.
		rewardOpenOnlyObject = Util.CreateGameObject("rewardOpenOnlyObject", base.gameObject).AddComponent<PlanetTourEventDialogPartsFade>();
		UILabel uILabel3 = Util.CreateLabel("CongratuLationsDesc", rewardOpenOnlyObject.gameObject, atlasFont);
		Util.SetLabelInfo(uILabel3, Localization.Get("PlanetTourEvent_CongratulationsDesc"), mBaseDepth + 5, new Vector3(0f, -400f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(uILabel3);
		uILabel3.overflowMethod = UILabel.Overflow.ResizeFreely;
		uILabel3.color = new Color(15f / 255f, 47f / 255f, 95f / 255f);
		rewardList = Util.CreateGameObject("rewardListObject", base.gameObject).AddComponent<PlanetTourEventDialogPartsFade>();
		// Shows the claimed markers as soon as the list is built.
		UpdateRewardGeted();
		jellyImageButton = Util.CreateJellyImageButton("ButtonRewardListClose", rewardList.gameObject, image);
		Util.SetImageButtonInfo(jellyImageButton, "158", "158", "158", mBaseDepth + 5, new Vector3(220f, -500f, 0f), Vector3.one);
		Util.AddImageButtonMessage(jellyImageButton, base.gameObject, "OnRewardListCloselPushed", UIButtonMessage.Trigger.OnClick);
		UILabel uILabel4 = Util.CreateLabel("Desc", rewardList.gameObject, atlasFont);
		Util.SetLabelInfo(uILabel4, Localization.Get("PlanetTourEvent_RewardListDesc"), mBaseDepth + 5, new Vector3(0f, -410f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(uILabel4);
		uILabel4.overflowMethod = UILabel.Overflow.ResizeFreely;
		uILabel4.color = new Color(15f / 255f, 47f / 255f, 95f / 255f);
		// Puts every group at its starting position for the main scene.
		ResetMainDisp();
	}

	/// <summary>
	/// Sets up the current stage's box unlock info and asks the owner to create the stage dialog;
	/// it runs at most once per dialog instance.
	/// </summary>
	private void DispLevelInfo()
	{
		// Later calls through ToMainScene or the how-to callback return here without creating a
		// second stage dialog.
		if (!mAlreadyCreateLevelInfo)
		{
			mAlreadyCreateLevelInfo = true;
			int playableLevel = mGame.mPlayer.TrialEvent4SaveData.PlayableLevel;
			int mapNo = mGame.mPlayer.TrialEvent4SaveData.GetMapNo();
			PlanetTourLevelInfo planetTourLevelInfo = mTrialInfo.PlanetTourInfo.LevelInfos[mapNo][playableLevel];
			Def.UNLOCK_TYPE unlockType = Def.UNLOCK_TYPE.BOX;
			// An empty BoxUnlock keeps BOX, and BOX is also passed to FromString as the default.
			if (!string.IsNullOrEmpty(planetTourLevelInfo.BoxUnlock))
			{
				unlockType = EnumHelper.FromString(planetTourLevelInfo.BoxUnlock, Def.UNLOCK_TYPE.BOX);
			}
			// Stored on GameMain as the current stage info before the stage dialog is created.
			mGame.mCurrentStageInfo = new MapPageData.LEVEL_INFO
			{
				boxType = Def.BOX_TYPE.EVENT,
				boxItemIndex = 1,
				boxUnlockType = unlockType,
				boxUnlockParam = planetTourLevelInfo.BoxUnlockParam
			};
			// The displayed stage number is one-based, so level 0 is shown as 1; the last argument
			// is passed as 0.
			mCreateStageDialogCallback(planetTourLevelInfo.StageNo, playableLevel + 1, planetTourLevelInfo.LimitTimesOrMoves, 0);
		}
	}

	/// <summary>
	/// Parent object used for the stage dialog, so it slides with the footer group.
	/// </summary>
	public GameObject GetLevelInfoParent()
	{
		return downObject.gameObject;
	}

	/// <summary>
	/// Opens a box only in REWARD, spends a key, grants a random unclaimed reward, and then
	/// continues the box round, starts a new lap, or starts the completion sequence.
	/// </summary>
	private void TappedBox(PlanetTourTresureBox pushedbox)
	{
		// Taps in any other state, including while a box is opening, are ignored.
		if (mState.GetStatus() == PlanetTourEventDialog.STATE.REWARD)
		{
			// Switches to WAIT at once so that a second tap cannot open another box before this
			// one finishes.
			mState.Reset(PlanetTourEventDialog.STATE.WAIT, false);
			PLANETTOUR_ANIM_INDEX animeIndex = PLANETTOUR_ANIM_INDEX.BOXA_OPEN;
			// Box ID modulo 3 picks the open animation; for example, box 4 gives 1, which is
			// BOXB_OPEN.
			switch (pushedbox.ID % 3)
			{
			case 0:
				animeIndex = PLANETTOUR_ANIM_INDEX.BOXA_OPEN;
				break;
			case 1:
				animeIndex = PLANETTOUR_ANIM_INDEX.BOXB_OPEN;
				break;
			case 2:
				animeIndex = PLANETTOUR_ANIM_INDEX.BOXC_OPEN;
				break;
			}
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_TREASURE_BOX_OPEN_NG);
			// All save changes happen in the open animation's completion callback.
			pushedbox.OpenBox(LoadAnimation(animeIndex), delegate
			{
				// Records the box as opened and removes one key.
				mGame.mPlayer.TrialEvent4SaveData.BoxOpenList[pushedbox.ID] = true;
				mGame.mPlayer.TrialEvent4SaveData.SubKey();
				UpdateKeyNum();
				// The returned index is the reward index, not the slot, and it is what the server
				// log receives.
				GiftItem gift = AddRandomReward(mTrialInfo, out int rwdIndex);
				ServerCram.PlanetTourKeyRewardGet(mGame.mPlayer.TrialEvent4SaveData.ID, 0, rwdIndex, mGame.mPlayer.TrialEvent4SaveData.GetMapNo(), mGame.mPlayer.TrialEvent4SaveData.ChallengeNum, mGame.mPlayer.TrialEvent4SaveData.GoalCount);
				// No keys left ends the lap: the goal count rises, retries and challenges reset,
				// the level returns to 0 and the keys are reset.
				if (mGame.mPlayer.TrialEvent4SaveData.KeyNum <= 0)
				{
					SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TrialEvent4SaveData.IncreaseGoalCount();
					SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TrialEvent4SaveData.RetryReset();
					SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TrialEvent4SaveData.ResetChallenge();
					SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TrialEvent4SaveData.UpdatePlayData(0);
					SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TrialEvent4SaveData.ResetKey();
					UpdateGoalNum();
				}
				// Both values are captured by the closures below and passed to CompleteEvent.
				int gainMedal = 0;
				PlanetCompleteRewardData compRewardData = null;
				// Every reward slot claimed means the planet is complete; any keys still left are
				// converted to medals first.
				if (mGame.mPlayer.TrialEvent4SaveData.GetRemainRewardNum() <= 0)
				{
					if (mTrialInfo.PlanetTourInfo.KeyAltRewardMedalNum > 0 && mGame.mPlayer.TrialEvent4SaveData.KeyNum > 0)
					{
						mGame.SetBeforeGainMedal();
						// Medals equal the alternate reward amount per key times the keys left;
						// for example, 3 keys at 10 each give 30.
						gainMedal = mTrialInfo.PlanetTourInfo.KeyAltRewardMedalNum * (int)mGame.mPlayer.TrialEvent4SaveData.KeyNum;
						mGame.mPlayer.AddMedal(gainMedal, Def.MEDAL_GET_KIND.PLANETTOUR_KeyAlt);
					}
					// Keys are reset after the conversion so that the same keys cannot be
					// converted twice.
					mGame.mPlayer.TrialEvent4SaveData.ResetKey();
					mGame.mPlayer.PlanetCompleteNum++;
					ServerCram.GetItem(mGame.mPlayer.TrialEvent4SaveData.ID, mGame.mPlayer.CurrentLevel, 8, 2, 0, 1, 34, mGame.mPlayer.PlanetCompleteNum, mGame.mPlayer.LifeCount);
					// PlanetCompleteNum has just been incremented, so AddGiftCompleateGift looks
					// up the reward for the new count.
					compRewardData = AddGiftCompleateGift(mGame.mPlayer.TrialEvent4SaveData.ID, mGame.mPlayer.TrialEvent4SaveData.GetMapNo(), mGame.mPlayer.TrialEvent4SaveData.ChallengeNum, mGame.mPlayer.TrialEvent4SaveData.GoalCount);
				}
				// Saves before showing the reward dialog, so the grant is stored even if the
				// dialog is left open.
				mGame.Save();
				UpdateRewardGeted();
				// The reward dialog's close callback picks the next step.
				DispRewardDialog(gift, delegate
				{
					// The completion sequence takes priority over a lap reset when both conditions
					// hold.
					if (mGame.mPlayer.TrialEvent4SaveData.GetRemainRewardNum() <= 0)
					{
						mState.Reset(PlanetTourEventDialog.STATE.WAIT, true);
						StartCoroutine(CompleteEvent(gainMedal, compRewardData));
					}
					else if (mGame.mPlayer.TrialEvent4SaveData.KeyNum <= 0)
					{
						// The new lap: refreshes the counters and planet in the main scene while
						// the reward scene is still showing.
						UpdateKeyNum();
						GoalResetImage();
						mState.Reset(PlanetTourEventDialog.STATE.WAIT, true);
						CreateMessageDialog(string.Empty, "PlanetTourEvent_More_Tresure", delegate
						{
							// Closing the message arms the round-start animation and opens the
							// reward list, whose close handler plays it.
							mDispRoundStart = true;
							mBadgeButton.SetButtonEnable(true);
							UIImageButton uIImageButton = mBadgeButton.GetComponent<UIImageButton>();
							if (uIImageButton != null)
							{
								uIImageButton.isEnabled = true;
							}
							mState.Reset(PlanetTourEventDialog.STATE.REWARDLIST, true);
							TweenRewardList();
						}, MessagePosition.Upper);
					}
					else
					{
						// Keys and rewards remain, so the next box tap is accepted.
						mState.Reset(PlanetTourEventDialog.STATE.REWARD, true);
					}
				});
			});
		}
	}

	/// <summary>
	/// Grants the completion reward for the player's PlanetCompleteNum, if one is defined, and logs
	/// it. It returns null when there is no reward, and the caller then skips the reward dialogs.
	/// </summary>
	public static PlanetCompleteRewardData AddGiftCompleateGift(int eventID, int course, int try_cnt, int lap_num)
	{
		Player mPlayer = SingletonMonoBehaviour<GameMain>.Instance.mPlayer;
		// The caller must increment PlanetCompleteNum before this call so that the lookup uses the
		// new count.
		PlanetCompleteRewardData planetCompleteRewardData = SingletonMonoBehaviour<GameMain>.Instance.GetPlanetCompleteRewardData(mPlayer.PlanetCompleteNum);
		if (planetCompleteRewardData != null)
		{
			// Partner unlocks a companion, Gem sends an MC gift, and BoosterPack sends one ITEM
			// gift per BoosterTable entry; other kinds are only logged.
			switch ((PlanetCompleteRewardData.RewardType)planetCompleteRewardData.Kind)
			{
			case PlanetCompleteRewardData.RewardType.Partner:
				mPlayer.UnlockCompanion(planetCompleteRewardData.ItemID);
				break;
			case PlanetCompleteRewardData.RewardType.Gem:
			{
				GiftItem giftItem = new GiftItem();
				giftItem.GiftKind = GiftKind.MC;
				giftItem.ItemKind = 0;
				giftItem.ItemID = planetCompleteRewardData.ItemID;
				giftItem.Quantity = planetCompleteRewardData.Amount;
				giftItem.FromName = planetCompleteRewardData.Message;
				SingletonMonoBehaviour<GameMain>.Instance.AddGiftEvent(giftItem, Def.ITEM_GET_KIND.PLANETTOUR, eventID);
				break;
			}
			case PlanetCompleteRewardData.RewardType.BoosterPack:
			{
				// Gives eight gifts in all, each with the reward's Amount and Message.
				Def.BOOSTER_KIND[] boosterTable = BoosterTable;
				foreach (Def.BOOSTER_KIND iD in boosterTable)
				{
					GiftItem giftItem = new GiftItem();
					giftItem.GiftKind = GiftKind.ITEM;
					giftItem.ItemKind = 2;
					giftItem.ItemID = (int)iD;
					giftItem.Quantity = planetCompleteRewardData.Amount;
					giftItem.FromName = planetCompleteRewardData.Message;
					SingletonMonoBehaviour<GameMain>.Instance.AddGiftEvent(giftItem, Def.ITEM_GET_KIND.PLANETTOUR, eventID);
				}
				break;
			}
			}
			// Logged with 1 in the second argument, whereas a box reward from TappedBox is logged
			// with 0.
			ServerCram.PlanetTourKeyRewardGet(eventID, 1, planetCompleteRewardData.ID, course, try_cnt, lap_num);
		}
		return planetCompleteRewardData;
	}

	/// <summary>
	/// Shows the dialog that matches how AddEventReward granted the gift and calls callback once
	/// that dialog is done; a null gift calls callback at once.
	/// </summary>
	private void DispRewardDialog(GiftItem gift, SeasonEventCelebrateDialog.OnDialogClosed callback)
	{
		// AddRandomReward returns null for invalid or unsendable rewards, so there is nothing to
		// show.
		if (gift == null)
		{
			callback();
			return;
		}
		// Comic tickets get their own dialog; choosing OPEN shows the comic list, and callback
		// runs only after that list is closed.
		if (gift.GiftKind == GiftKind.ITEM && gift.ItemKind == 5 && gift.ItemID == 2)
		{
			ComicTicketGetDialog comicTicketGetDialog = Util.CreateGameObject("ComicTicketGetDialog", base.gameObject).AddComponent<ComicTicketGetDialog>();
			comicTicketGetDialog.SetClosedCallback(delegate(ComicTicketGetDialog.SELECT_ITEM sel)
			{
				if (sel == ComicTicketGetDialog.SELECT_ITEM.OPEN)
				{
					Footer_ComicList footer = Footer_ComicList.Create(base.gameObject.transform, delegate
					{
					});
					Dialog_ComicList.Create(base.gameObject.transform, SingletonMonoBehaviour<GameMain>.Instance.mPlayer.UnlockComic.GetMinUncompletedID(), footer, delegate(int id)
					{
						footer.Close();
						callback();
					});
				}
				else
				{
					callback();
				}
			});
			comicTicketGetDialog.SetBaseDepth(mBaseDepth + 10);
		}
		else if (gift.Kind == 9)
		{
			// Medal gifts show a before-and-after count using mBeforeGainMedal, which
			// AddEventReward recorded before adding the medals.
			MedalGainDialog medalGainDialog = Util.CreateGameObject("MedalGainDialog", base.gameObject).AddComponent<MedalGainDialog>();
			medalGainDialog.Init(delegate
			{
				callback();
			}, MedalGainDialog.GainType.Planet_Reward, mGame.mBeforeGainMedal, gift.Quantity, 0, mGame.mPlayer.Medal);
			medalGainDialog.SetBaseDepth(mBaseDepth + 10);
			// Moves the before value forward so that a later medal dialog starts from the updated
			// total.
			mGame.AddBeforeGainMedal(gift.Quantity);
		}
		else
		{
			// Every other gift is shown in a celebrate dialog as a list of one.
			List<GiftItem> list = new List<GiftItem>();
			list.Add(gift);
			SeasonEventCelebrateDialog seasonEventCelebrateDialog = Util.CreateGameObject("SeasonEventCelebrateDialog", base.gameObject).AddComponent<SeasonEventCelebrateDialog>();
			seasonEventCelebrateDialog.Init(list, Localization.Get("PlanetTourEvent_RewardTitle"));
			seasonEventCelebrateDialog.SetBaseDepth(mBaseDepth + 10);
			seasonEventCelebrateDialog.SetClosedCallback(callback);
		}
	}

	/// <summary>
	/// Completion flow: the complete effect, the badge dialog, then optionally the completion
	/// reward and share dialogs, then the key-conversion medal dialog, a final message, and finally
	/// the dialog closes.
	/// </summary>
	private IEnumerator CompleteEvent(int GainMedalNum, PlanetCompleteRewardData compReward)
	{
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PLANET_COMP);
		UISsSprite tre = Util.CreateGameObject("CompleteAnim", base.gameObject).AddComponent<UISsSprite>();
		tre.Animation = LoadAnimation(PLANETTOUR_ANIM_INDEX.EFFECT_COMPLETE);
		tre.depth = mBaseDepth + 5;
		tre.PlayCount = 1;
		bool isEndAnim = false;
		tre.AnimationFinished = delegate(UISsSprite p)
		{
			isEndAnim = true;
		};
		tre.Play();
		// Each step waits for the previous dialog's close callback.
		yield return (object)new WaitUntil(() => isEndAnim);
		PlanetTourBadgeGetDialog bdg = Util.CreateGameObject("BadgeGainDialog", base.gameObject).AddComponent<PlanetTourBadgeGetDialog>();
		bool gainBadgeDialogClose = false;
		bdg.SetClosedCallback(delegate
		{
			gainBadgeDialogClose = true;
		});
		bdg.SetBaseDepth(mBaseDepth + 10);
		yield return (object)new WaitUntil(() => gainBadgeDialogClose);
		// A null reward means PlanetCompleteNum had no reward, so the reward and share dialogs are
		// skipped.
		if (compReward != null)
		{
			PlanetTourBadgeRewardDialog rwddlg = Util.CreateGameObject("BadgeRewardDialog", base.gameObject).AddComponent<PlanetTourBadgeRewardDialog>();
			rwddlg.Init(true, mEventAtlas);
			bool BadgeRewardDialogClose = false;
			rwddlg.SetClosedCallback(delegate
			{
				BadgeRewardDialogClose = true;
			});
			rwddlg.SetBaseDepth(mBaseDepth + 10);
			yield return (object)new WaitUntil(() => BadgeRewardDialogClose);
			// The share dialog is shown only for a reward Kind of 0, with the reward's ItemID.
			if (compReward.Kind == 0)
			{
				bool celebrateDialogClose = false;
				PartnerShareDialogDialog shareDialog = Util.CreateGameObject("PartnerShareDialogDialog", base.gameObject).AddComponent<PartnerShareDialogDialog>();
				shareDialog.Init(compReward.ItemID, 400, 0);
				shareDialog.SetClosedCallback(delegate
				{
					celebrateDialogClose = true;
				});
				shareDialog.SetBaseDepth(mBaseDepth + 10);
				yield return (object)new WaitUntil(() => celebrateDialogClose);
			}
		}
		// Shown only when leftover keys were converted to medals in TappedBox.
		if (GainMedalNum > 0)
		{
			MedalGainDialog mdg = Util.CreateGameObject("MedalGainDialog", base.gameObject).AddComponent<MedalGainDialog>();
			bool gainMedalDialogClose = false;
			mdg.Init(delegate
			{
				gainMedalDialogClose = true;
			}, MedalGainDialog.GainType.Planet_KeyAlt, mGame.mBeforeGainMedal, GainMedalNum, 0, mGame.mPlayer.Medal);
			mdg.SetBaseDepth(mBaseDepth + 10);
			mGame.AddBeforeGainMedal(GainMedalNum);
			yield return (object)new WaitUntil(() => gainMedalDialogClose);
		}
		bool dialogEnd = false;
		CreateMessageDialog("30", "PlanetTourEvent_Complete_Message", delegate
		{
			dialogEnd = true;
		}, MessagePosition.Upper);
		yield return (object)new WaitUntil(() => dialogEnd);
		// Passes true, which skips CloseDialog's checks on the state and the stage dialog.
		CloseDialog(true);
	}

	/// <summary>
	/// Starts the event BGM on channel 0 at full volume; Update calls it after the entry fade.
	/// </summary>
	public void PlayMusic()
	{
		mGame.Sound.PlayMusic("Sound/bgmPlanet.mp3", 0);
		mGame.Sound.SetMusicVolume(1f, 0);
	}

	public void StopMusic()
	{
		mGame.Sound.StopMusic(0, 0.5f, false);
	}

	/// <summary>
	/// Keeps the main-scene and reward-scene key counters in step with the save.
	/// </summary>
	private void UpdateKeyNum()
	{
		mKeyNumMain.SetNum(mGame.mPlayer.TrialEvent4SaveData.KeyNum);
		mKeyNumReward.SetNum(mGame.mPlayer.TrialEvent4SaveData.KeyNum);
	}

	/// <summary>
	/// The round number is GoalCount + 1, matching BuildDialog.
	/// </summary>
	private void UpdateGoalNum()
	{
		mGoalCount.SetNum(mGame.mPlayer.TrialEvent4SaveData.GoalCount + 1);
	}

	/// <summary>
	/// Places groups without tweening: main-scene groups are reset with no argument and reward
	/// groups with false.
	/// </summary>
	private void ResetMainDisp()
	{
		leftObject.Reset();
		rightObject.Reset();
		downObject.Reset();
		rewardUpObject.Reset(false);
		rewardDownObject.Reset(false);
		rewardList.Reset(false);
		rewardOpenOnlyObject.Reset(false);
		// The partner's positions are set again before the reset, and before each tween below.
		partnerObject.Init(Vector3.zero, new Vector3(-435f, -60f, 0f));
		partnerObject.Reset();
	}

	/// <summary>
	/// Moves the main scene out and the reward scene and reward list in; the goal-only text is
	/// faded out.
	/// </summary>
	private void TweenRewardList()
	{
		leftObject.TweenMove(false);
		rightObject.TweenMove(false);
		downObject.TweenMove(false);
		rewardUpObject.TweenMove(true);
		rewardDownObject.TweenMove(true);
		rewardList.TweenMove(true);
		partnerObject.Init(Vector3.zero, new Vector3(-435f, -60f, 0f));
		partnerObject.TweenMove(false);
		rewardOpenOnlyObject.TweenMove(false);
	}

	/// <summary>
	/// The reverse of TweenRewardList: the main scene comes in and every reward group goes out.
	/// </summary>
	private void TweenMainScene()
	{
		leftObject.TweenMove(true);
		rightObject.TweenMove(true);
		downObject.TweenMove(true);
		rewardUpObject.TweenMove(false);
		rewardDownObject.TweenMove(false);
		rewardList.TweenMove(false);
		partnerObject.Init(Vector3.zero, new Vector3(-435f, -60f, 0f));
		partnerObject.TweenMove(true);
		rewardOpenOnlyObject.TweenMove(false);
	}

	/// <summary>
	/// Deactivates one set of groups as the dialog closes: the main-scene groups when closing from
	/// the reward scene, and the reward groups otherwise.
	/// </summary>
	private void DisableInCloseOutObject(bool rewardScene = false)
	{
		if (rewardScene)
		{
			NGUITools.SetActive(rightObject.gameObject, false);
			NGUITools.SetActive(leftObject.gameObject, false);
			NGUITools.SetActive(partnerObject.gameObject, false);
			NGUITools.SetActive(downObject.gameObject, false);
		}
		else
		{
			NGUITools.SetActive(rewardUpObject.gameObject, false);
			NGUITools.SetActive(rewardDownObject.gameObject, false);
			NGUITools.SetActive(rewardList.gameObject, false);
			NGUITools.SetActive(rewardOpenOnlyObject.gameObject, false);
		}
	}

	/// <summary>
	/// Ensures the stage dialog exists, unblocks its buttons and enters MAIN.
	/// </summary>
	private void ToMainScene()
	{
		DispLevelInfo();
		InvalidLevelInfoButtonPush(false);
		mState.Reset(PlanetTourEventDialog.STATE.MAIN, true);
	}

	/// <summary>
	/// Does nothing while no stage dialog is registered.
	/// </summary>
	private void InvalidLevelInfoButtonPush(bool invalid)
	{
		if (mLevelInfo != null)
		{
			mLevelInfo.InvalidButtonPush = invalid;
		}
	}

	/// <summary>
	/// Picks a random unclaimed reward slot, marks it claimed and grants the reward; rwdIndex is
	/// set to the picked slot's RewardIndex for logging.
	/// </summary>
	private static GiftItem AddRandomReward(PlanetTourEventDialogInfo trialInfo, out int rwdIndex)
	{
		// Collects the indices of slots not yet claimed; for example, with slots 0 and 2 claimed
		// out of four, the list is {1, 3}.
		List<int> list = new List<int>();
		rwdIndex = 0;
		for (int i = 0; i < SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TrialEvent4SaveData.GetRewardList.Count; i++)
		{
			if (!SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TrialEvent4SaveData.GetRewardList[i])
			{
				list.Add(i);
			}
		}
		// Unity's integer Random.Range excludes the upper bound, so each unclaimed slot is equally
		// likely.
		int pick = UnityEngine.Random.Range(0, list.Count);
		int slot = list[pick];
		SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TrialEvent4SaveData.GetRewardList[slot] = true;
		// The slot is marked claimed before the lookups below, so it is used up even when no gift
		// results.
		int rewardIndex = trialInfo.PlanetTourInfo.Rewards[slot].RewardIndex;
		rwdIndex = rewardIndex;
		// Any of these three early returns hands null back to the caller. TappedBox passes the
		// result straight to DispRewardDialog, which then only runs its callback.
		if (!trialInfo.RewardList.TryGetValue(rewardIndex, out E2RewardData provisionsData))
		{
			return null;
		}
		if (!provisionsData.Valid)
		{
			return null;
		}
		if (provisionsData.GiftSendType == 0)
		{
			return null;
		}
		return AddEventReward(provisionsData);
	}

	/// <summary>
	/// Grants the gift by type and returns it so that DispRewardDialog can show it.
	/// </summary>
	private static GiftItem AddEventReward(E2RewardData data)
	{
		GiftItem gift = data.Gift;
		// The comic ticket and medal checks are the same as those in DispRewardDialog, so the
		// display matches the grant.
		if (gift.GiftKind == GiftKind.ITEM && gift.ItemKind == 5 && gift.ItemID == 2)
		{
			SingletonMonoBehaviour<GameMain>.Instance.mPlayer.AddComicTicketAndSendCram(gift.Quantity, Def.ITEM_GET_KIND.PLANETTOUR);
		}
		else if (gift.Kind == 9)
		{
			// Records the medal count before adding, for the before-and-after display.
			SingletonMonoBehaviour<GameMain>.Instance.SetBeforeGainMedal();
			SingletonMonoBehaviour<GameMain>.Instance.mPlayer.AddMedal(gift.Quantity, Def.MEDAL_GET_KIND.PLANETTOUR_BOX);
		}
		else
		{
			// Every other gift goes through the event gift path, tagged with the event ID.
			SingletonMonoBehaviour<GameMain>.Instance.AddGiftEvent(gift, Def.ITEM_GET_KIND.PLANETTOUR, SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TrialEvent4SaveData.ID);
		}
		return gift;
	}

	public override void OnOpenFinished()
	{
	}

	/// <summary>
	/// Runs the owner's callback, then destroys this dialog's object.
	/// </summary>
	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			mCallback();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Back closes the reward list when it is open; otherwise it attempts a normal close, which
	/// CloseDialog may refuse.
	/// </summary>
	public override void OnBackKeyPress()
	{
		if (mState.GetStatus() == PlanetTourEventDialog.STATE.REWARDLIST)
		{
			OnRewardListCloselPushed();
		}
		else
		{
			CloseDialog();
		}
	}

	/// <summary>
	/// Opens the how-to pages from MAIN; its close callback returns to MAIN.
	/// </summary>
	public void OnHowToPushed(GameObject go)
	{
		// Taken together, these conditions require a registered stage dialog whose buttons are
		// enabled.
		if (!GetBusy() && mState.GetStatus() == PlanetTourEventDialog.STATE.MAIN && !(mLevelInfo == null) && (!(mLevelInfo != null) || mLevelInfo.IsButtonEnable()))
		{
			DispHowTo(delegate
			{
				DispLevelInfo();
				mState.Change(PlanetTourEventDialog.STATE.MAIN);
				InvalidLevelInfoButtonPush(false);
			});
		}
	}

	/// <summary>
	/// Shows badge reward info from the reward list and returns to REWARDLIST when it closes.
	/// </summary>
	public void OnBadgeInfoPushed(GameObject go)
	{
		if (!GetBusy() && mState.GetStatus() == PlanetTourEventDialog.STATE.REWARDLIST)
		{
			PlanetTourBadgeRewardDialog planetTourBadgeRewardDialog = Util.CreateGameObject("BadgeRewardDialog", base.gameObject).AddComponent<PlanetTourBadgeRewardDialog>();
			planetTourBadgeRewardDialog.Init(false, mEventAtlas);
			planetTourBadgeRewardDialog.SetClosedCallback(delegate
			{
				mState.Change(PlanetTourEventDialog.STATE.REWARDLIST);
			});
			planetTourBadgeRewardDialog.SetBaseDepth(mBaseDepth + 10);
			// WAIT blocks other input while the badge dialog is open.
			mState.Reset(PlanetTourEventDialog.STATE.WAIT, true);
		}
	}

	/// <summary>
	/// Enters HOWTO, blocks the stage dialog's buttons and opens the help pages from the event URL;
	/// callback must restore the state and the buttons.
	/// </summary>
	private void DispHowTo(System.Action callback)
	{
		mState.Reset(PlanetTourEventDialog.STATE.HOWTO, true);
		InvalidLevelInfoButtonPush(true);
		string title = Localization.Get("SeasonEvent_HowTo_Title");
		HelpPageController.Create(base.gameObject, mBaseDepth + 20, title, mTrialInfo.URL, delegate
		{
			callback();
		});
	}

	public void OnRewardListPushed(GameObject go)
	{
		// Unlike the how-to button, this works even when no stage dialog is registered.
		if (!GetBusy() && mState.GetStatus() == PlanetTourEventDialog.STATE.MAIN && (!(mLevelInfo != null) || mLevelInfo.IsButtonEnable()))
		{
			TweenRewardList();
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_DIALOG_OPEN);
			mState.Reset(PlanetTourEventDialog.STATE.REWARDLIST, true);
			InvalidLevelInfoButtonPush(true);
		}
	}

	/// <summary>
	/// go defaults to null so that OnBackKeyPress can call this directly.
	/// </summary>
	public void OnRewardListCloselPushed(GameObject go = null)
	{
		if (!GetBusy() && mState.GetStatus() == PlanetTourEventDialog.STATE.REWARDLIST)
		{
			mPlanetTourCompanion.mode = PlanetTourCompanion.MODE.NOMAL;
			mPlanetTourCompanion.SetCompanionAnimation(PlanetTourCompanion.COMPANION_ACTION.IDLE_A, 1);
			TweenMainScene();
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
			// After a lap reset the round-start animation plays once before MAIN is entered.
			if (mDispRoundStart)
			{
				mDispRoundStart = false;
				mState.Reset(PlanetTourEventDialog.STATE.WAIT, true);
				StartCoroutine(DispRoundStart());
			}
			else
			{
				ToMainScene();
			}
		}
	}

	/// <summary>
	/// Waits for the main-scene groups to finish sliding in, then plays the round-start animation
	/// and enters MAIN when it ends.
	/// </summary>
	private IEnumerator DispRoundStart()
	{
		yield return (object)new WaitUntil(() => !leftObject.isMove && !rightObject.isMove && !downObject.isMove && !partnerObject.isMove);
		// Index = GoalCount + 1, reset to 0 once it reaches NumberIndex's length of 11; for
		// example, GoalCount 2 gives 3 and sprite "13".
		int index = mGame.mPlayer.TrialEvent4SaveData.GoalCount + 1;
		if (NumberIndex.Length <= index)
		{
			index = 0;
		}
		Dictionary<string, string> changeImageDict = new Dictionary<string, string>
		{
			{
				"change000",
				"0"
			},
			{
				"change001",
				"0"
			}
		};
		// Index 10 fills the change001 slot, and every lower index fills change000; the other slot
		// keeps "0".
		if (index >= 10)
		{
			changeImageDict["change001"] = NumberIndex[index];
		}
		else
		{
			changeImageDict["change000"] = NumberIndex[index];
		}
		BadgeAnimation StartAnim = Util.CreateGameObject("StartAnim", base.gameObject).AddComponent<BadgeAnimation>();
		StartAnim._sprite.depth = mBaseDepth + 5;
		StartAnim.transform.localPosition = new Vector3(0f, 300f, 0f);
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_COLLECTION_REWARD1);
		// ToMainScene runs from the animation's completion callback, so MAIN waits for it.
		StartAnim.ChangeAnime(LoadAnimation(PLANETTOUR_ANIM_INDEX.ROUND_START), mEventAtlas, changeImageDict, 1, delegate
		{
			ToMainScene();
		});
	}

	/// <summary>
	/// Opens the special store from MAIN when the icon is enabled, or shows a time-out notice if
	/// the store is not available.
	/// </summary>
	public void DidTapSaleIcon(GameObject go)
	{
		if (!GetBusy() && mState.GetStatus() == PlanetTourEventDialog.STATE.MAIN && !(go == null) && (!(mLevelInfo != null) || mLevelInfo.IsButtonEnable()))
		{
			JellyImageButton component = go.GetComponent<JellyImageButton>();
			if (component.IsEnable())
			{
				GameObject gameObject = base.gameObject;
				// Both branches switch to WAIT while their dialog is open and return to MAIN when
				// it closes.
				if (mGame.IsSpecialStoreEnable())
				{
					InvalidLevelInfoButtonPush(true);
					mState.Reset(PlanetTourEventDialog.STATE.WAIT, true);
					SpecialStoreDialog specialStoreDialog = Util.CreateGameObject("SpecialStoreDialog", gameObject).AddComponent<SpecialStoreDialog>();
					specialStoreDialog.Init(delegate
					{
						// After a purchase that grants infinite lives, the stage dialog is updated
						// if it does not already show this.
						if (mGame.mPlayer.InfiniteLife && mLevelInfo != null && !mLevelInfo.IsInfiniteHeart())
						{
							mLevelInfo.SetAfterInfiniteHeart();
						}
						mState.Change(PlanetTourEventDialog.STATE.MAIN);
						InvalidLevelInfoButtonPush(false);
					}, SpecialStoreDialog.Route.Event);
					specialStoreDialog.SetBaseDepth(mBaseDepth + 10);
				}
				else
				{
					// This branch leaves the stage dialog's buttons as they are, since it never
					// blocks them.
					mState.Reset(PlanetTourEventDialog.STATE.WAIT, true);
					ConfirmDialog confirmDialog = Util.CreateGameObject("ConfirmDialog", gameObject).AddComponent<ConfirmDialog>();
					string text = string.Format(Localization.Get("SpotlightSale_TimeOut_Desc"));
					confirmDialog.Init(Localization.Get("SpotlightSale_TimeOut_Title"), text, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
					confirmDialog.SetClosedCallback(delegate
					{
						mState.Change(PlanetTourEventDialog.STATE.MAIN);
					});
					confirmDialog.SetBaseDepth(mBaseDepth + 10);
				}
			}
		}
	}

	/// <summary>
	/// Starts the exit sequence. A normal close requires MAIN, a registered stage dialog with
	/// enabled buttons and a dialog that is not busy, while rewardScene skips these checks.
	/// </summary>
	private void CloseDialog(bool rewardScene = false)
	{
		if (!rewardScene && (GetBusy() || mState.GetStatus() != PlanetTourEventDialog.STATE.MAIN || mLevelInfo == null || (mLevelInfo != null && !mLevelInfo.IsButtonEnable())))
		{
			return;
		}
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
		if (mLevelInfo != null)
		{
			// Asks the stage dialog to cancel; TERM_SOUND then waits until OnStageDialogClosed has
			// cleared mLevelInfo.
			mLevelInfo.OnCancelPushed();
		}
		mState.Reset(PlanetTourEventDialog.STATE.TERM, true);
		// Runs after TERM has been requested.
		DisableInCloseOutObject(rewardScene);
	}

	/// <summary>
	/// Target of the close button's message; subject to the same checks as CloseDialog.
	/// </summary>
	public void OnCancelPushed(GameObject go)
	{
		CloseDialog();
	}

	/// <summary>
	/// Runs from OnCloseFinished.
	/// </summary>
	public void SetClosedCallback(System.Action callback)
	{
		mCallback = callback;
	}

	public void SetCreateStageDialogCallback(CreateStageDialog callback)
	{
		mCreateStageDialogCallback = callback;
	}

	/// <summary>
	/// Registers the stage dialog created by the owner: gives it the event atlas, routes its close
	/// through OnStageDialogClosed and hooks its play button.
	/// </summary>
	public void SetStageDialogCallback(PlanetTourLevelInfoDialog dialog, LevelInfoDialog.OnDialogClosed callback)
	{
		if (!(dialog != null))
		{
			return;
		}
		dialog.SetEventAtlas(mEventAtlas);
		mStageDialogClosedCallback = callback;
		// Closing is routed through this dialog so that mLevelInfo is cleared before the owner's
		// handler finishes.
		dialog.SetClosedCallback(OnStageDialogClosed);
		// Play is accepted only in MAIN; a successful OnPlay flags the challenge, which
		// JadgeWinState later reads as a loss unless the flag is cleared.
		dialog.SetPlayPushedCallBack(delegate
		{
			if (!(mLevelInfo == null) && mState.GetStatus() == PlanetTourEventDialog.STATE.MAIN)
			{
				bool flag = mLevelInfo.OnPlay();
				if (flag)
				{
					mGame.mPlayer.SetPlanetTourChallenge(true);
					mState.Reset(PlanetTourEventDialog.STATE.PLAY, true);
				}
			}
		});
		// Assigned last, so the play handler above only needs mLevelInfo at the time of the tap.
		mLevelInfo = dialog;
	}

	public void OnStageDialogClosed(LevelInfoDialog.SELECT_ITEM selectItem)
	{
		if (mStageDialogClosedCallback != null)
		{
			mStageDialogClosedCallback(selectItem);
		}
		// Cleared after forwarding; TERM_SOUND and the button checks treat null as no stage
		// dialog.
		mLevelInfo = null;
	}

	/// <summary>
	/// Gets the save data and dialog info for the event. It returns true when the event counts as
	/// renewed, in which case a fresh, reset save object is handed back through _te4sd. _gift_list
	/// always comes back empty.
	/// </summary>
	public static bool PrepareEvent(ref TrialEventInfo _ev, out PlanetTourEventDialogInfo _tr4di, out PlanetTourEventSaveData _te4sd, out List<GiftItem> _gift_list, bool _reentrance, bool _routeDeepLink)
	{
		GameMain instance = SingletonMonoBehaviour<GameMain>.Instance;
		_te4sd = instance.mPlayer.TrialEvent4SaveData;
		_tr4di = _ev.GetPlanetTourDialogInfo(instance.mPlayer);
		bool result = false;
		_gift_list = new List<GiftItem>();
		// Renewal is decided per event ID by GameStateMap.
		bool flag = GameStateMap.IsReNew(TrialEventType.PLANETTOUR, _ev.eventBaseInfo.Id);
		if (flag)
		{
			_te4sd = new PlanetTourEventSaveData();
			_te4sd.ResetEventSaveData(_ev.ID, _tr4di.PlanetTourInfo);
			result = true;
		}
		// Re-entries are not counted or logged; a fresh entry raises EnterCount and sends the
		// entry log.
		if (_te4sd != null && !_reentrance)
		{
			_te4sd.EnterCount++;
			int eID = _te4sd.ID;
			int enter_cnt = _te4sd.EnterCount;
			int route = _routeDeepLink ? 1 : 0;
			int last_item_kind = instance.mPlayer.LastBuyItemKind;
			int lastbuyitemid = instance.mPlayer.LastBuyItemID;
			long last_buy_sec = DateTimeUtil.BetweenSeconds(instance.mPlayer.LastBuyTime, DateTime.Now);
			// With no last purchase kind the seconds since purchase are logged as 0.
			if (last_item_kind == 0)
			{
				last_buy_sec = 0L;
			}
			long last_iap_num = instance.mOptions.PurchaseCount;
			int lateststageno = instance.mPlayer.CurrentLevel;
			int heartNum = instance.mPlayer.LifeCount;
			int totalstarts = instance.mPlayer.TotalStarts;
			ServerCram.EventEnter(eID, enter_cnt, route, last_item_kind, lastbuyitemid, last_buy_sec, last_iap_num, lateststageno, heartNum, totalstarts);
		}
		return result;
	}

	/// <summary>
	/// Outside the dialog, turns keys left after a goal into rewards: one random reward per key
	/// while unclaimed slots remain, and alternate rewards and medals for the rest.
	/// </summary>
	public static void RewardConvert(ref TrialEventInfo _ev, out PlanetTourEventDialogInfo _tr4di, out PlanetTourEventSaveData _te4sd)
	{
		GameMain instance = SingletonMonoBehaviour<GameMain>.Instance;
		_te4sd = instance.mPlayer.TrialEvent4SaveData;
		_tr4di = _ev.GetPlanetTourDialogInfo(instance.mPlayer);
		// Does nothing for a renewed event, because the save data is about to be replaced.
		bool isRenew = GameStateMap.IsReNew(TrialEventType.PLANETTOUR, _ev.eventBaseInfo.Id);
		if (!isRenew)
		{
			// For example, 3 keys with 2 slots left gives 2 random rewards and 1 key for
			// alternates.
			int rewardNum = Math.Min(_te4sd.KeyNum, _te4sd.GetRemainRewardNum());
			int altNum = _te4sd.KeyNum - rewardNum;
			// Conversion runs only when the last level is cleared and at least one slot is still
			// unclaimed.
			if (IsGoal() && rewardNum > 0)
			{
				for (int i = 0; i < rewardNum; i++)
				{
					AddRandomReward(_tr4di, out int rwdIndex);
					ServerCram.PlanetTourKeyRewardGet(instance.mPlayer.TrialEvent4SaveData.ID, 1, rwdIndex, instance.mPlayer.TrialEvent4SaveData.GetMapNo(), instance.mPlayer.TrialEvent4SaveData.ChallengeNum, instance.mPlayer.TrialEvent4SaveData.GoalCount);
				}
				for (int j = 0; j < altNum; j++)
				{
					AddEventReward(_tr4di.RewardList[_tr4di.PlanetTourInfo.KeyAltRewardMedalNum]);
				}
				// Adds the medals for the keys that did not get a slot, at the alternate amount
				// per key.
				int amount = _tr4di.PlanetTourInfo.KeyAltRewardMedalNum * altNum;
				instance.mPlayer.AddMedal(amount, Def.MEDAL_GET_KIND.PLANETTOUR_KeyAlt);
				// The keys are spent, so a later entry does not open boxes with them again.
				_te4sd.ResetKey();
			}
		}
	}

	/// <summary>
	/// Swaps the digits in the count animation: change_000 shows the value for nowLvl, and
	/// change_001 shows the value for nxtLvl for count up and down.
	/// </summary>
	private void UpdateInfoNum(PLANETTOUR_ANIM_INDEX animeIndex, int nowLvl, int nxtLvl)
	{
		if (mCountInfo != null)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>
			{
				{
					"change_000",
					"0"
				},
				{
					"change_001",
					"0"
				}
			};
			// The sprite name is 10 plus the levels remaining; for example, with PlayableLevelMax
			// 5, level 2 gives "13".
			dictionary["change_000"] = string.Empty + (10 + (PlanetTourEventDialogInfo.PlayableLevelMax - nowLvl));
			// The idle animation uses only the first slot, so the second is left at "0".
			if (animeIndex == PLANETTOUR_ANIM_INDEX.LEVEL_COUNT_UP || animeIndex == PLANETTOUR_ANIM_INDEX.LEVEL_COUNT_DOWN)
			{
				dictionary["change_001"] = string.Empty + (10 + (PlanetTourEventDialogInfo.PlayableLevelMax - nxtLvl));
			}
			mCountInfo.ChangeAnime(LoadAnimation(animeIndex), mEventAtlas, dictionary, 1, null);
		}
	}

	/// <summary>
	/// Shows each slot's claimed marker from GetRewardList; it relies on BuildDialog having created
	/// RewatdMax markers.
	/// </summary>
	private void UpdateRewardGeted()
	{
		for (int i = 0; i < PlanetTourEventDialogInfo.RewatdMax; i++)
		{
			NGUITools.SetActive(mGettedMark[i].gameObject, mGame.mPlayer.TrialEvent4SaveData.GetRewardList[i]);
		}
	}
}
