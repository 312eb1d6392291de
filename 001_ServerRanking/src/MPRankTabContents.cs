/*
 * Lays out the rank-border panel inside a frame: five rows running from the highest rank downward,
 * each showing a rank name and its point border from the rank list. A player card beside the
 * user's own row shows the badge, nickname and win points. Row shifts and the card's position both
 * come from offsetIndex, which is the user's row counted from the top. Border lookups index the
 * list by rank value and fall back to an "unknown" text.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class MPRankTabContents : MonoBehaviour {

	public void CreateRankingContents(JALTAROImage atlas, int depth, Def.MULTIPLAY_PLAYER_RANK userRank,List<WoodStockRaceRankDispInfo> rankDispInfos, bool hideBorder,int wPoint,string nickName)
	{
		// フォント.
		UIFont font = SDGraphics.LoadFont();

		GameObject content = this.gameObject;

		// ランキング枠.
		string filename = "187";
		UISprite obj = Util.CreateSprite("Rank_Waku", content, atlas);
		Util.SetSpriteInfo(obj, filename, depth + 2, Vector3.zero, Vector3.one, false);
		obj.gameObject.transform.localPosition = new Vector3(0, 35, 0);
		obj.type = UISprite.Type.Sliced;
		obj.SetDimensions(630, 900);
		// ---------------------------------------------------------
		filename = "189";
		UISprite obj2 = Util.CreateSprite("Rank_Box", obj.gameObject, atlas);
		Util.SetSpriteInfo(obj2, filename, depth + 3, Vector3.zero, Vector3.one, false);
		obj2.gameObject.transform.localPosition = new Vector3(-202f, 0, 0);

		int rankingLength = Enum.GetNames(typeof(Def.MULTIPLAY_PLAYER_RANK)).Length; //ランクの段階数
		// Example: with five rank names and a userRank value of 1, offsetIndex = 5 - 1 - 1 = 3,
		// the fourth row from the top.
		int offsetIndex = rankingLength - 1 - (int)userRank; //ユーザーのランクが上から何番目か

		// Rows step 125 units down from y = 252, which puts the five rows at 252, 127, 2, -123 and
		// -248.
		float unitHeight = -125;
		//ランキングの枠線	
		for (int i = 0; i < 5; i++) {
			//上から何番目か.
			float y = 252 + (unitHeight * i);
			//上から何番目かで表示するランクが変わる.
			Def.MULTIPLAY_PLAYER_RANK eachRank = (Def.MULTIPLAY_PLAYER_RANK)(rankingLength - 1 - i);
			//ユーザーのいる枠のオフセット（座布団）
			float zabuton = 0;

			//一枠ごとの狭い自分
			if (i == offsetIndex - 1) 
			{
				// The row above the user's row moves up by 41.5 and the user's row moves down by
				// 41.5, opening a gap for the player card. When offsetIndex is 0, only the top row
				// moves.
				filename = "204";
				zabuton = 41.5f;
			} else if (i == offsetIndex) 
			{
				filename = "205";
				zabuton = -41.5f;
			} else {
				//一枠ごとの狭さ
				filename = "203";
			}

			UISprite lineHeader = Util.CreateSprite("Rank_LineHead", obj.gameObject, atlas);
			Util.SetSpriteInfo(lineHeader, filename, depth + 2, Vector3.zero, Vector3.one, false);
			lineHeader.gameObject.transform.localPosition = new Vector3(-75.6f, y + zabuton, 0f);

			filename = "190";
			UISprite linedot = Util.CreateSprite("Rank_LineDot", obj.gameObject, atlas);
			Util.SetSpriteInfo(linedot, filename, depth + 2, Vector3.zero, Vector3.one, false);
			linedot.gameObject.transform.localPosition = new Vector3(133, y + zabuton, 0f);

			UILabel rankInfo = Util.CreateLabel("Rank_info", obj.gameObject, font);
			Util.SetLabelInfo(rankInfo, String.Format(Localization.Get("MultiEvent_RankBoarder"),Def.MULTIPLAY_PLAYER_RANK_NAME[(int)eachRank]), depth + 3, new Vector3(-37f, y + 20f + zabuton, 0f),
				20, 0, 0, UIWidget.Pivot.Left);
			rankInfo.color = Color.white;
			rankInfo.overflowMethod = UILabel.Overflow.ShrinkContent;

			UILabel rankInfo_num = Util.CreateLabel("Rank_info_num", obj.gameObject, font);
			string borderPointText;
			int borderPoint = GetRankBorderPoint(eachRank, rankDispInfos);
			// A missing list, an out-of-range rank, a border of 0 or less, or hideBorder each
			// produce the unknown-border text.
			if (borderPoint <= 0 || hideBorder)
			{
				borderPointText = Localization.Get("MultiEvent_RankBoarderPoint_Unknown");
			}
			else
			{
				borderPointText = String.Format(Localization.Get("MultiEvent_RankBoarderPoint"), borderPoint);
			}
			Util.SetLabelInfo(rankInfo_num, borderPointText, depth + 3, new Vector3(304f, y + 20f + zabuton, 0f),
				24, 0, 0, UIWidget.Pivot.Right);
			rankInfo_num.color = Color.white;
			rankInfo_num.overflowMethod = UILabel.Overflow.ShrinkContent;
			// With a fixed 180x24 box and ShrinkContent, long point texts shrink to fit.
			rankInfo_num.SetDimensions(180, 24);
		}


		//ユーザー情報部分.
		filename = "206";
		UISprite playerInfo = Util.CreateSprite("PlayerInfo", content.gameObject, atlas);
		Util.SetSpriteInfo(playerInfo, filename, depth + 3, Vector3.zero, Vector3.one, false);
		// Example: offsetIndex 3 gives 328 - 375 + 20 = -27. That lies midway between the shifted
		// rows at 2 + 41.5 and -123 - 41.5 once the frame's +35 offset is added (78.5 and -129.5).
		playerInfo.transform.localPosition = new Vector3(100f, 328f + (offsetIndex * unitHeight) + 20f, 0);
		playerInfo.type = UIBasicSprite.Type.Sliced;
		playerInfo.SetDimensions(400, 126);


		filename = SeasonEvent4Dialog.GetRankBadgeBigImageName(userRank);
		obj = Util.CreateSprite("Rank_Badge", playerInfo.gameObject, atlas);
		// The badge is drawn at half of BadgeModScale inside the card.
		Util.SetSpriteInfo(obj, filename, depth + 4, Vector3.zero, new Vector3(0.5f * SeasonEvent4Dialog.BadgeModScale, 0.5f * SeasonEvent4Dialog.BadgeModScale, 1f), false);
		obj.gameObject.transform.localPosition = new Vector3(-125, 0, 0);

		//自分の名前
		UILabel name = Util.CreateLabel("NickName", playerInfo.gameObject, font);
		Util.SetLabelInfo(name, nickName, depth + 4, new Vector3(50f, 22f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
		Util.SetLabelColor(name, Def.DEFAULT_MESSAGE_COLOR);
		//自分の獲得したポイントの補足説明
		UILabel point = Util.CreateLabel("WinPoint", playerInfo.gameObject, font);
		Util.SetLabelInfo(point, Localization.Get("MultiEvent_RankWPtName"), depth + 4
		                  , new Vector3(-70f, -23.5f, 0f), 22, 0, 0, UIWidget.Pivot.Left);
		Util.SetLabelColor(point, Def.DEFAULT_MESSAGE_COLOR);
		//自分が獲得したポイントの数
		UILabel pointText = Util.CreateLabel("WinPoint_Num", playerInfo.gameObject, font);
		Util.SetLabelInfo(pointText, string.Format(Localization.Get("MultiEvent_RankPt"),wPoint), depth + 4
		                  , new Vector3(124f, -23.5f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
		Util.SetLabelColor(pointText, Def.DEFAULT_MESSAGE_COLOR);
		pointText.overflowMethod = UILabel.Overflow.ShrinkContent;
		pointText.SetDimensions(122, 24);
	}

	/// <summary>
	/// 指定ランクのボーダーを取得する.
	/// </summary>
	/// <returns>ボーダー.</returns>
	/// <param name="rank">指定ランク.</param>
	/// <param name="rankBorders">ランキングボーダーリスト</param>
	int GetRankBorderPoint( Def.MULTIPLAY_PLAYER_RANK rank, List<WoodStockRaceRankDispInfo> rankBorders )
	{
		// Returns 0 for a null list or for a rank value past the end of the list; the caller shows
		// 0 as unknown. The list is indexed by rank value, not by row.
		if( rankBorders == null ) {
			return 0;
		}

		if( rankBorders.Count <= (int)rank ) {
			return 0;
		}

		// 指定ランクのボーダーを返す
		return rankBorders[(int)rank].BorderPoint;
	}

	/// <summary>
	/// ランキングから報酬内容を取得する.
	/// </summary>
	/// <returns>報酬の先頭</returns>
	/// <param name="rank">報酬を得るためのランク</param>
	/// <param name="rewardList">報酬リスト</param>
	GiftItemDispData GetPRankReward( Def.MULTIPLAY_PLAYER_RANK rank, List<WoodStockRaceRankDispInfo> rewardList )
	{
		// Returns null for a null list, an out-of-range rank, or a null or empty Rewards list;
		// otherwise it returns the first reward.
		if (rewardList == null) {
			return null;
		}

		if (rewardList.Count <= (int)rank) {
			return null;
		}

		if (rewardList[(int)rank].Rewards == null) {
			return null;
		}

		if (rewardList[(int)rank].Rewards.Count <= 0) {
			return null;
		}

		return rewardList[(int)rank].Rewards[0];
	}
}
