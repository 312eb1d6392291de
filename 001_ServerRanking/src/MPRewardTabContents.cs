/*
 * Builds the reward tab: a sliced background, then one reward row per rank entry under a RankRoot
 * object. The rows are created from one of three loaded prefabs. Each row's rank index, badge
 * name, offset and depth are passed to View_MPReward.Create. OnDestroy drops the held references.
 */
using System.Collections.Generic;
using UnityEngine;

public class MPRewardTabContents : MonoBehaviour
{
	private GameObject mRewardSPrefab;

	private GameObject mRewardAPrefab;

	private GameObject mRewardPrefab;

	private GameObject mRankRootGO;

	public void Create(JALTAROImage atlas, int depth, List<WoodStockRaceRankDispInfo> rankDispInfos)
	{
		// Nothing is built for a null or empty list, and the prefab fields stay unset.
		if (rankDispInfos == null || rankDispInfos.Count <= 0)
		{
			return;
		}
		UISprite uISprite = Util.CreateSprite("Bg", base.gameObject, atlas);
		Util.SetSpriteInfo(uISprite, "237", depth, new Vector3(0f, 60f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		uISprite.type = UIBasicSprite.Type.Advanced;
		uISprite.centerType = UIBasicSprite.AdvancedType.Sliced;
		uISprite.leftType = UIBasicSprite.AdvancedType.Sliced;
		uISprite.topType = UIBasicSprite.AdvancedType.Sliced;
		uISprite.rightType = UIBasicSprite.AdvancedType.Sliced;
		uISprite.bottomType = UIBasicSprite.AdvancedType.Sliced;
		uISprite.SetDimensions(630, 860);
		// Rows are drawn one depth above the background.
		depth++;
		this.mRewardSPrefab = (Resources.Load("UI/MPEvent/View_MPRewardS", typeof(GameObject)) as GameObject);
		this.mRewardAPrefab = (Resources.Load("UI/MPEvent/View_MPRewardA", typeof(GameObject)) as GameObject);
		this.mRewardPrefab = (Resources.Load("UI/MPEvent/View_MPReward", typeof(GameObject)) as GameObject);
		this.mRankRootGO = Util.CreateGameObject("RankRoot", base.gameObject);
		this.mRankRootGO.transform.localPosition = new Vector3(0f, 350f, 0f);
		int num = -640;
		int num2 = 0;
		// Spacing added after each row, indexed by row position. Starting from -640, the rows get
		// offsets -640, -540, -440, -340, -212 and -14.
		int[] array = new int[]
		{
			100,
			100,
			100,
			128,
			198,
			0
		};
		// The loop index is also used as the rank value, so the list is read as ordered by rank.
		// Rows whose index equals MP_RANK_S or MP_RANK_A use their own prefab, and all other rows
		// use the common one.
		foreach (WoodStockRaceRankDispInfo current in rankDispInfos)
		{
			string rankBadgeBigImageName = SeasonEvent4Dialog.GetRankBadgeBigImageName((Def.MULTIPLAY_PLAYER_RANK)num2);
			switch ((Def.MULTIPLAY_PLAYER_RANK)num2)
			{
			case Def.MULTIPLAY_PLAYER_RANK.MP_RANK_S:
				View_MPReward.Create(this.mRankRootGO, this.mRewardSPrefab, current, num2, rankBadgeBigImageName, num, depth);
				break;
			case Def.MULTIPLAY_PLAYER_RANK.MP_RANK_A:
				View_MPReward.Create(this.mRankRootGO, this.mRewardAPrefab, current, num2, rankBadgeBigImageName, num, depth);
				break;
			default:
				View_MPReward.Create(this.mRankRootGO, this.mRewardPrefab, current, num2, rankBadgeBigImageName, num, depth);
				break;
			}
			num += array[num2];
			num2++;
		}
	}

	private void OnDestroy()
	{
		this.mRewardSPrefab = null;
		this.mRewardAPrefab = null;
		this.mRewardPrefab = null;
		this.mRankRootGO = null;
	}
}
