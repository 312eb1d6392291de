/*
 * Property bags, each built on the generic ParameterObject base, describe requests and responses
 * for reward and rank calls. Each response carries an integer code, and IsNotError treats a code
 * of zero as success.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ServerRanking
{
	public class GotRewardResponse : ParameterObject<GotRewardResponse>
	{
		public int code { get; set; }
	}

	public class GotRewardRequest : ParameterObject<GotRewardRequest>
	{
		public class Target
		{
			public int id { get; set; }
		}

		public string udid { get; set; }
		/// <summary>
		/// Each Target carries one id, and the list holds every reward id the request names.
		/// </summary>
		public List<Target> targets { get; set;}
	}

	public class GetRewardRequest : ParameterObject<GetRewardRequest>
	{
		public string udid { get; set; }
		public int cnt { get; set; }
	}

	public class GetRewardResponse : ParameterObject<GetRewardResponse>
	{
		public class Result
		{
			public int id { get; set; }
			public int category { get; set; }
			public int sub_category { get; set; }
			public string ranking_id { get; set; }
			public int itemid { get; set; }
			public int quantity { get; set; }
			public string message { get; set; }
		}

		public List<Result> results { get; set; }

		public int code {get; set;}

		/// <summary>
		/// Only code 0 counts as success. Any other value, negative ones included, is an error.
		/// </summary>
		public bool IsNotError()
		{
			return code == 0;
		}
	}

	public class GetRankResponse : ParameterObject<GetRankResponse>
	{
		public class RewardInfo
		{
			public int category { get; set; }
			public int sub_category { get; set; }
			public int itemid { get; set; }
			public int quantity { get; set; }
		}

		public class GradeInfo
		{
			public int grade { get; set; }
			public int upper_limit { get; set; }
			public int lower_limit { get; set; }
			/// <summary>
			/// Each grade band pairs its upper and lower limits with the list of rewards for that
			/// grade.
			/// </summary>
			public List<RewardInfo> reward_infos { get; set; }
		}

		public string total_score { get; set; }
		public int rank { get; set; }
		public int grade { get; set; }
		public List<GradeInfo> grade_info { get; set; }


		public int code {get; set;}

		/// <summary>
		/// Uses the same success rule as GetRewardResponse: only code 0 passes.
		/// </summary>
		public bool IsNotError()
		{
			return code == 0;
		}
	}
}
