/*
 * Score submission parameters; ParameterObject's ToString and CopyTo work over these five public
 * properties by reflection.
 */
using UnityEngine;



namespace ServerRanking
{
	public class ScoreRequest : ParameterObject<ScoreRequest>
	{
		public ScoreRequest ()
		{

		}

		public string udid { get; set; }

		public long score { get; set; }

		public long total_score { get; set; }

		public long play_count { get; set; }

		public long action_uts { get; set; }
	}
}
