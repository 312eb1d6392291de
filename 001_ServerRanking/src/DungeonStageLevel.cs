/*
 * Per-stage settings within a dungeon map, such as the move or time limit, partner and skin.
 * CompareTo sorts by ascending ID and throws ArgumentException for other types or null.
 */
using System;

public class DungeonStageLevel : IComparable
{
	public int ID { get; set; }

	public int MapID { get; set; }

	public int StageID { get; set; }

	public int LimitTimesOrMoves { get; set; }

	public int NoticeStageNo { get; set; }

	public int PartnerID { get; set; }

	public int SkinID { get; set; }

	public int CompareTo(object obj)
	{
		if (!(obj is DungeonStageLevel))
		{
			throw new ArgumentException();
		}
		return this.ID - ((DungeonStageLevel)obj).ID;
	}
}
