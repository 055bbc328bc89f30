using UnityEngine;
using UnityHost;
using Xunit;

public class PlayerTests : EngineTest
{
	PlataformMove player;

	void Level()
	{
		Host.Build(() =>
		{
			Kit.Cameras();
			Kit.Ground(-2, 40);
			player = Kit.Player();
		});
	}

	[Fact]
	public void PlayerRunsUpToMaxSpeedOnTheGround()
	{
		Level();
		Host.Run(1);
		Assert.True(player.isGround);
		Assert.InRange(player.controller.velocity.x, 1.4f, 1.51f);
		Assert.InRange(player.transform.position.y, 0.14f, 0.16f);
	}

	[Fact]
	public void HoldingTheJumpLiftsHigherThanATap()
	{
		Level();
		Host.Run(0.5f);
		float ground = player.transform.position.y, tapTop = ground, holdTop = ground;
		Host.Press(1, new Vector2(10, 10));
		Host.Step();
		Host.Release(1);
		for (int i = 0; i < 60; i++) { Host.Step(); tapTop = Mathf.Max(tapTop, player.transform.position.y); }
		Assert.True(player.isGround);
		Host.Press(1, new Vector2(10, 10));
		for (int i = 0; i < 60; i++) { Host.Step(); holdTop = Mathf.Max(holdTop, player.transform.position.y); }
		Host.Release(1);
		Assert.True(tapTop > ground + 0.1f);
		Assert.True(holdTop > tapTop + 0.1f);
		Assert.True(holdTop < ground + 0.6f + 0.15f);
	}
}
