using System.Collections.Generic;
using ServerRanking;
using Xunit;

public class ServerRankingStatusTests
{
	static StatusResponse Reply(int code, params int[] states)
	{
		StatusResponse res = new StatusResponse();
		res.code = code;
		if (states != null) {
			res.results = new List<StatusResponse.Status>();
			foreach (int s in states) res.results.Add(new StatusResponse.Status { ranking_id = "r", status = s });
		}
		return res;
	}

	[Fact]
	public void EndedAndDecidedStatesAreReadPerIndex()
	{
		StatusResponse res = Reply(0, 5, 4);
		Assert.True(res.IsNotError(0));
		Assert.True(res.IsEndStatus(0));
		Assert.False(res.IsDecideStatus(0));
		Assert.True(res.IsDecideStatus(1));
		Assert.False(res.IsEndStatus(1));
	}

	[Fact]
	public void IndexOutOfRangeIsNeitherSuccessNorAState()
	{
		StatusResponse res = Reply(0, 5);
		Assert.False(res.IsNotError(1));
		Assert.False(res.IsEndStatus(-1));
		Assert.False(res.IsDecideStatus(2));
	}

	[Fact]
	public void EmptyListWithSuccessCodeIsAnInvalidRankingId()
	{
		Assert.True(Reply(0).IsInvalidRankID());
		Assert.True(Reply(0, null).IsInvalidRankID());
		Assert.False(Reply(1).IsInvalidRankID());
		Assert.False(Reply(7, 5).IsNotError(0));
	}
}
