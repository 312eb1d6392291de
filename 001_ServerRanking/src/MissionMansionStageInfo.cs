/*
 * Plain data record for one stage entry: its ids, room and stage, move or time limit, notice
 * number, partner and skin.
 */
using UnityEngine;

/// <summary>
/// データスクリプト.
/// </summary>
public class MissionMansionStageInfo
{
	public int DataID { get; set; }
	public int ID { get; set; }
	public int RoomID { get; set; }
	public int StageID { get; set; }
	public int LimitTimesOrMoves { get; set; }
	public int NoticeStageNo { get; set; }
	public int PartnerID { get; set; }
	public int SkinID { get; set; }
}
