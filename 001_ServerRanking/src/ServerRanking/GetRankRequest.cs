/*
 * Rank request parameters: udid, total_score and play_count, handled reflectively through
 * ParameterObject.
 */
using UnityEngine;



namespace ServerRanking
{
	public class GetRankRequest : ParameterObject<GetRankRequest>
	{
		public GetRankRequest ()
		{

		}

		public string udid { get; set; }

		public long total_score { get; set; }

		public long play_count { get; set; }
	}
}
