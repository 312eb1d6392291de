/*
 * Checks that the status reply's checks answer false for an index outside its results, for a reply
 * with no results, and for a non-zero code.
 */
using System.Collections.Generic;
using ServerRanking;
using Xunit;

public class ServerRankingStatusTests
{
	static StatusResponse Reply(int code, params int[] states)
	{
		StatusResponse res = new StatusResponse();
		res.code = code;
		// A call with no states still passes an empty array, so results becomes an empty list;
		// only an explicit null leaves it unset.
		if (states != null) {
			res.results = new List<StatusResponse.Status>();
			foreach (int s in states) res.results.Add(new StatusResponse.Status { ranking_id = "r", status = s });
		}
		return res;
	}

	[Fact]
	public void IndexOutOfRangeOrErrorCodeIsNeitherSuccessNorAState()
	{
		StatusResponse res = Reply(0, 5);
		Assert.False(res.IsNotError(1));
		Assert.False(res.IsEndStatus(-1));
		Assert.False(res.IsDecideStatus(2));
		Assert.False(Reply(1).IsInvalidRankID());
		// Index 0 exists here, so only the code of 7 makes this false.
		Assert.False(Reply(7, 5).IsNotError(0));
	}
}
