/*
 * Picks a random tip, and a random tip character, from collections held by GameMain. In the puzzle
 * scene it first rolls a weighted category and narrows gimmick or win-condition tips to those that
 * match the current stage. A gimmick roll with no matches falls back to win-condition tips. Any
 * scene that still has no tips uses general tips, and the final tip is chosen uniformly from the
 * resulting list.
 */
using System.Collections.Generic;
using System.Linq;

public class SDTips
{
	/** 配信シーン */
	public enum TipsDispScene
	{
		/** なし(NORMAL) */
		NORMAL,
		/** パズル(PUZZLE) */
		PUZZLE,
		/** 起動(STARTUP)*/
		STARTUP,
	}

	private GameMain _gameMain;

	public SDTips(GameMain gameMain)
	{
		_gameMain = gameMain;
	}

	public TipsData GetPlayTipsData(TipsDispScene puzzleTips)
	{
		List<TipsData> tipsDataList = new List<TipsData>();

		int type = 0;
		if (puzzleTips == TipsDispScene.PUZZLE)
		{
			//重み付き乱数で調整
			int[] weights = { 50, 25, 25 };
			// total is the number of weights (3), not their sum. The weights sum to 100 to match
			// the 0–99 roll.
			int total = weights.Count();
			int r = UnityEngine.Random.Range(0, 100);
			int border = 0;
			for (int i = 0; i < total; i++)
			{
				border += weights[i];
				// For example, r = 60 passes border 50 and stops at 75, giving type 1 (gimmick).
				// Any r from 0 to 49 gives type 0, which skips both filters and ends in general
				// tips.
				if (r < border)
				{
					type = i;
					break;
				}
			}

			//ギミック
			if (type == 1)
			{
				JALTAROLog.I("GetPlayTipsData:Gimmick");
				List<TipsData> tmpTipsDataList = null;
				if (_gameMain.mTipsDatas.TryGetValue(Def.TIPS_TYPE.GIMMICK, out tmpTipsDataList) && tmpTipsDataList != null && tmpTipsDataList.Count > 0)
				{
					List<string> allGimmickNameList = new List<string>();
					foreach (TipsData data in tmpTipsDataList)
					{
						allGimmickNameList.Add(data.SubKind);
					}

					List<string> useGimmick = _gameMain.GetStageUseGimmickName(allGimmickNameList);

					tipsDataList = tmpTipsDataList.Where(t => useGimmick.Contains(t.SubKind)).ToList();
				}
			}

			//クリア条件
			if (type == 2 || (type == 1 && tipsDataList.Count == 0))
			{
				JALTAROLog.I("GetPlayTipsData:WinCondition");
				List<TipsData> tmpTipsDataList = null;
				if (_gameMain.mTipsDatas.TryGetValue(Def.TIPS_TYPE.WIN_CONDITION, out tmpTipsDataList) && tmpTipsDataList != null && tmpTipsDataList.Count > 0)
				{
					List<string> allConditionNameList = new List<string>();
					foreach (TipsData data in tmpTipsDataList)
					{
						allConditionNameList.Add(data.SubKind);
					}

					string useCondition = _gameMain.GetStageWinConditionName(allConditionNameList);

					// useCondition is a single string, so a tip matches when its SubKind appears
					// anywhere inside that string.
					tipsDataList = tmpTipsDataList.Where(t => useCondition.Contains(t.SubKind)).ToList<TipsData>();
				}
			}
		}
		else if (puzzleTips == TipsDispScene.STARTUP)
		{
			List<TipsData> tmpTipsDataList = null;
			if (_gameMain.mTipsDatas.TryGetValue(Def.TIPS_TYPE.STARTUP, out tmpTipsDataList) && tmpTipsDataList != null && tmpTipsDataList.Count > 0)
			{
				tipsDataList = tmpTipsDataList;
			}
		}

		//一般
		if (tipsDataList.Count == 0)
		{
			JALTAROLog.I("GetPlayTipsData:General");
			List<TipsData> tmpTipsDataList = null;
			if (_gameMain.mTipsDatas.TryGetValue(Def.TIPS_TYPE.GENERAL, out tmpTipsDataList) && tmpTipsDataList != null && tmpTipsDataList.Count > 0)
			{
				tipsDataList = tmpTipsDataList;
			}
		}

		//ランダム
		int rndNo = UnityEngine.Random.Range(0, tipsDataList.Count);

		return tipsDataList[rndNo];
	}

	public TipsCharacterData GetPlayTipsCharacterData()
	{
		int rndNo = UnityEngine.Random.Range(0, _gameMain.TipsCharacterDatas.Count);

		return _gameMain.TipsCharacterDatas[rndNo];
	}
};
