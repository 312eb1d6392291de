/*
 * Score response carrying only a numeric code, handled through ParameterObject.
 */
using UnityEngine;



namespace ServerRanking
{
	public class ScoreResponse : ParameterObject<ScoreResponse>
	{
		public ScoreResponse ()
		{
			
		}
		
		public int code { get; set; }
	}
}
