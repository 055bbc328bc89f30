using UnityEngine;
using UnityHost;
using Xunit;

public class GameFlowTests : EngineTest
{
	[Fact]
	public void FrameRateTurnsVSyncOffAndFollowsTheTarget()
	{
		TargetFrameRate rate = null;
		Host.Build(() => rate = new GameObject("Rate").AddComponent<TargetFrameRate>());
		Host.Step();
		Assert.Equal(0, QualitySettings.vSyncCount);
		Assert.Equal(30, Application.targetFrameRate);
		rate.target = 60;
		Host.Step();
		Assert.Equal(60, Application.targetFrameRate);
	}
}
