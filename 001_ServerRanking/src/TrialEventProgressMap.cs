/*
 * Builds a horizontal stage-progress strip under this object when Unity calls Start: a sliced
 * base, a connector, one sprite per stage of the current trial grade, a pin on the last reached
 * stage, and a one-shot clear animation when the play state is WIN. SetBaseDepth and SetPlayState
 * only take effect if called before Start, because CreateStages reads mBaseDepth and mPlayState
 * once and nothing here rebuilds the strip.
 */
using UnityEngine;

public class TrialEventProgressMap : MonoBehaviour
{
	public enum PlayState
	{
		PLAY,
		WIN,
		LOSE
	}

	/// <summary>
	/// Defaults to PLAY, so the clear animation is skipped unless SetPlayState(WIN) runs before
	/// Start.
	/// </summary>
	private PlayState mPlayState;

	/// <summary>
	/// Sets the layering: the base sprite sits at this depth, the connector and stage icons one
	/// above it, and the stage numbers and pin two above it.
	/// </summary>
	private int mBaseDepth = 60;

	private void OnDestroy()
	{
	}

	private void Awake()
	{
	}

	public void SetBaseDepth(int depth)
	{
		mBaseDepth = depth;
	}

	public void SetPlayState(PlayState state)
	{
		mPlayState = state;
	}

	private void Start()
	{
		CreateStages();
	}

	private void Update()
	{
	}

	public void CreateStages()
	{
		GameMain instance = SingletonMonoBehaviour<GameMain>.Instance;
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
		UISprite uISprite = Util.CreateSprite("MapBase", base.gameObject, atlas);
		Util.SetSpriteInfo(uISprite, "13", mBaseDepth, Vector3.zero, Vector3.one, false);
		uISprite.SetDimensions(500, 100);
		uISprite.type = UIBasicSprite.Type.Sliced;
		UISprite uISprite2 = Util.CreateSprite("Connect", uISprite.gameObject, atlas);
		// Grade zero uses frame "14" and any other grade uses "15".
		string frameName = ((instance.mTEEventGrade != 0) ? "15" : "14");
		Util.SetSpriteInfo(uISprite2, frameName, mBaseDepth + 1, Vector3.zero, Vector3.one, false);
		// The save data is indexed by the current grade, and its StageData is then read at index i
		// for each layout slot below.
		TrialEventGradeSaveData trialEventGradeSaveData = instance.mPlayer.TrialEventSaveData.GradeSaveData[(int)instance.mTEEventGrade];
		Vector2[] array;
		Vector3 scale = Vector3.one;
		// Exactly three levels gives three slots 150 apart at full scale; any other count falls
		// back to five slots 100 apart, scaled to 0.6.
		if (instance.mTrialEventInfo.mountainInfo.LevelInfoList.Count == 3)
		{
			array = new Vector2[3]
			{
				new Vector2(-150f, 0f),
				new Vector2(0f, 0f),
				new Vector2(150f, 0f)
			};
		}
		else
		{
			array = new Vector2[5]
			{
				new Vector2(-200f, 0f),
				new Vector2(-100f, 0f),
				new Vector2(0f, 0f),
				new Vector2(100f, 0f),
				new Vector2(200f, 0f)
			};
			scale = new Vector3(0.6f, 0.6f, 1f);
		}
		// Ends up holding the last stage, in slot order, that is cleared or currently playable;
		// the pin and the clear animation attach to it.
		GameObject gameObject = null;
		for (int i = 0; i < array.Length; i++)
		{
			string text = "0";
			bool flag = true;
			// A cleared stage takes priority over the playable one. A stage that is neither is the
			// only case that gets a number sprite, because the other two cases continue before it.
			if (trialEventGradeSaveData.StageData[i].Clear)
			{
				text = "21";
			}
			else if (i == trialEventGradeSaveData.PlayableLevel)
			{
				text = "22";
			}
			else
			{
				text = "23";
				flag = false;
			}
			string name = string.Format("Stage_{0}", i);
			UISprite uISprite3 = Util.CreateSprite(name, uISprite.gameObject, atlas);
			Util.SetSpriteInfo(uISprite3, text, mBaseDepth + 1, new Vector3(array[i].x, array[i].y, 0f), scale, false);
			if (flag)
			{
				gameObject = uISprite3.gameObject;
				continue;
			}
			name = string.Format("StageNum_{0}", i);
			UISprite uISprite4 = Util.CreateSprite(name, uISprite3.gameObject, atlas);
			// The number sprite name is 16 plus the slot index, so slot 2 uses "18".
			Util.SetSpriteInfo(uISprite4, (16 + i).ToString(), mBaseDepth + 2, Vector3.zero, Vector3.one, false);
		}
		// With no cleared or playable stage there is nothing to pin, so the method stops here.
		if (!(gameObject != null))
		{
			return;
		}
		UISprite uISprite5 = Util.CreateSprite("Pin", gameObject, atlas);
		// The pin sits 25 units above the chosen stage's centre.
		Util.SetSpriteInfo(uISprite5, "24", mBaseDepth + 2, new Vector3(0f, 25f, 0f), Vector3.one, false);
		if (mPlayState == PlayState.WIN)
		{
			GameObject obj = Util.CreateGameObject("Clear", gameObject);
			UISsSprite uISsSprite = obj.AddComponent<UISsSprite>();
			uISsSprite.Animation = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.TE_STAGE_CLEAR);
			uISsSprite.transform.localPosition = Vector3.zero;
			uISsSprite.depth = mBaseDepth + 2;
			// A PlayCount of 1 makes the clear animation play once.
			uISsSprite.PlayCount = 1;
			uISsSprite.Play();
		}
	}
}
