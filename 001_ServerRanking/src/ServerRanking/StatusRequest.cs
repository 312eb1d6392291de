/*
 * Status request parameters carrying only the udid value.
 */
using UnityEngine;



namespace ServerRanking
{
	public class StatusRequest : ParameterObject<StatusRequest>
	{
		public StatusRequest ()
		{

		}

		public string udid { get; set; }
	}
}
