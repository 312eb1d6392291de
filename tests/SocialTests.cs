using UnityEngine;
using Xunit;

public class SocialTests
{
	[Fact]
	public void PostToANetworkWithoutItsAppEndsInNoAppOnALaterFrame()
	{
		EnginePlayer.Reset();
		new GameObject("Network").AddComponent<SocialManager>();
		BIJSNS twitter = SocialManager.Instance[SNS.Twitter];
		BIJSNS.Response got = null;
		int calls = 0;
		twitter.PostMessage(new BIJSNSPostData { Title = "t", Message = "m" }, (res, ud) => { got = res; calls++; }, null);
		Assert.True(SocialManager.Instance.IsNetworking);
		Assert.Equal(0, calls);

		for (int i = 0; i < 120 && calls == 0; i++) EnginePlayer.RunFrame();
		Assert.Equal(1, calls);
		Assert.Equal(BIJSNS.RESULT_CODE.ERROR_INVITE_NO_APP, got.result);
		Assert.False(SocialManager.Instance.IsNetworking);
	}
}
