/*
 * Covers the player's running, jumping, landing, ledge holds, deaths, save points and items in the
 * hosted engine. Level resets the host and the message dispatcher, builds Scene (cameras, ground
 * from -2 to right at height y, and the player at y) plus the test's extras, then subscribes said
 * to onJump, onFall and onDeath so Said can count them. Tests that reload a level instead register
 * Scene with Host.RegisterScene and LoadScene, and those tests record no messages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityHost;
using Xunit;

public class PlayerTests : EngineTest
{
	PlataformMove player;
	/// <summary>
	/// Never cleared, so counts carry over when one test calls Level twice; that is why the second
	/// death check waits for a third onDeath.
	/// </summary>
	List<PlayerMessage> said = new List<PlayerMessage>();
	string Clip { get { return player.GetComponent<tk2dAnimatedSprite>().CurrentClip.name; } }
	PlayerItem Item { get { return player.GetComponent<PlayerItem>(); } }
	PlayerDeath Death { get { return player.GetComponent<PlayerDeath>(); } }
	int Said(string e) { return said.FindAll(m => m.type == e).Count; }

	void Scene(Action more = null, float right = 40, float y = 0)
	{
		Kit.Cameras();
		Kit.Ground(-2, right, y);
		player = Kit.Player(0, y);
		if (more != null) more();
	}

	void Level(Action more = null, float right = 40, float y = 0)
	{
		// Reset and Restart come first so a second Level in one test starts fresh, and the
		// listeners are added again after the build.
		Host.Reset();
		MessageDispatcher.Restart();
		Host.Build(() => Scene(more, right, y));
		foreach (string e in new[] { "onJump", "onFall", "onDeath" }) MessageDispatcher.AddListener<PlayerMessage>(e, said.Add);
	}

	static SavePoint Save(int n, float x) { return Kit.Box("Save" + n, x, 0.3f, 0.2f, 1, true).With<SavePoint>(s => s.saveNumber = n); }

	void Manager(params SavePoint[] points)
	{
		Kit.Obj("Saves", 0, 0).With<SaveAndLoadManager>(m => { m.player = player.gameObject; m.savePoints = new List<SavePoint>(points); });
	}

	[Fact]
	public void PlayerRunsUpToMaxSpeedOnTheGround()
	{
		Level();
		Host.Run(1);
		Assert.True(player.isGround);
		// After one second the speed is capped near 1.5, and the player's centre rests about 0.15
		// above the ground.
		Assert.InRange(player.controller.velocity.x, 1.4f, 1.51f);
		Assert.InRange(player.transform.position.y, 0.14f, 0.16f);
	}

	[Fact]
	public void HoldingTheJumpLiftsHigherThanATap()
	{
		Level();
		Host.Run(0.5f);
		float ground = player.transform.position.y, tapTop = ground, holdTop = ground;
		// A tap is pressed for one frame; the later hold lasts 60 frames, must rise more than 0.1
		// higher than the tap, and must stay below ground plus 0.75.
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
		Assert.Equal(2, Said("onJump"));
	}

	[Fact]
	public void AHeldJumpStopsRisingAtACeiling()
	{
		// A ceiling at y 0.65 over the start stops the held jump; the player is back on the ground
		// after 0.7 s, with one jump sent.
		Level(() => Kit.Box("Ceiling", 4, 0.65f, 12, 0.3f));
		Host.Run(0.5f);
		Host.Press(1, new Vector2(10, 10));
		Host.Run(0.7f);
		Assert.True(player.isGround);
		Assert.Equal(1, Said("onJump"));
	}

	[Fact]
	public void LandingBroadcastsOnFallCostsSpeedAndEveryClipShows()
	{
		// right 3 ends the first ground at x 3, and a second ground from 3 runs at height -1, so
		// the player jumps at frame 25 and later drops off the edge.
		Level(() => Kit.Ground(3, 40, -1), 3);
		List<string> clips = new List<string>();
		List<float> drops = new List<float>();
		for (int i = 0; i < 150; i++)
		{
			if (i == 25) Kit.Touch(player.transform.position);
			int falls = Said("onFall");
			float speed = player.controller.velocity.x;
			Host.Step();
			// Records the speed lost in the frame that sends onFall.
			if (Said("onFall") > falls) drops.Add(speed - player.controller.velocity.x);
			// The run clip's fps scales with speed, 12 at 1.5: for example, a speed of 0.75 gives
			// round(6.0) = 6.
			if (Clip == "run") Assert.Equal(Mathf.RoundToInt(12 * player.controller.velocity.x / 1.5f), player.GetComponent<tk2dAnimatedSprite>().ClipFps);
			if (clips.Count == 0 || clips[clips.Count - 1] != Clip) clips.Add(Clip);
		}
		Assert.Matches("^idle run jump startFall fall .*shortFall .*startFall fall .*longFall", string.Join(" ", clips));
		Assert.Equal(2, drops.Count);
		// the jump lands within maxFallHeight at no cost; the drop off the edge is longer
		Assert.True(drops[0] <= 0);
		Assert.InRange(drops[1], 0.24f, 0.26f);
	}

	void Hold(string clip, float top, Action scene, float y = 0)
	{
		// The hold rays reach 0.1 ahead of the centre, so the controller is narrower than that.
		Level(() => { player.GetComponent<CharacterController>().radius = 0.08f; scene(); }, y == 0 ? 40 : 1, y);
		Assert.True(Host.RunUntil(() => Clip.EndsWith("Hold"), 3));
		Assert.Equal(clip, Clip);
		Host.Run(0.5f);
		Assert.True(player.isGround);
		Assert.Equal("run", Clip);
		// The player ends up standing on the box's top with its centre 0.1 to 0.16 above the given
		// top.
		Assert.InRange(player.transform.position.y, top + 0.1f, top + 0.16f);
	}

	[Fact]
	public void AStepTakesTheShortHoldALedgeTheNormalOrAfterALongFallTheLongHold()
	{
		Hold("shortHold", 0.145f, () => Kit.Box("Step", 3, -0.355f, 2, 1));
		// Both ledges are reached by falling from height 2; the lower top at 1.3 means a longer
		// fall, which gives the long hold.
		Hold("normalHold", 1.95f, () => Kit.Box("Ledge", 3.4f, -0.05f, 4, 4), 2);
		Hold("longHold", 1.3f, () => Kit.Box("Ledge", 4, -0.7f, 4, 4), 2);
		// a post too thin for the ray that finds the top to stand on is not climbed
		Level(() => { player.GetComponent<CharacterController>().radius = 0.08f; Kit.Box("Post", 3.01f, 2.073f, 0.015f, 0.146f); }, 40, 2);
		float low = 9;
		// The ground here runs to 40 at height 2, so a lowest y that stays above 2 shows the
		// player neither climbed nor dropped at the post.
		for (int i = 0; i < 150; i++) { Host.Step(); low = Math.Min(low, player.transform.position.y); }
		Assert.True(low > 2);
	}

	[Fact]
	public void ADeathPlaysItsClipThenRespawnsAtTheSavePointWithoutItemAndAPointLess()
	{
		Level(() => Manager(Save(0, -1)));
		Host.Run(1);
		Item.addItem(new GameObject("Bomb"), "bomb");
		Item.setItemPoints(1);
		Vector3 at = player.transform.position;
		// killPlayer returns true when a death starts, and the onDeath message carries the place
		// of death.
		Assert.True(Death.killPlayer(PlayerDeath.DeathType.GROUND_DEATH, null));
		Assert.Equal("MorteChao", Clip);
		Assert.True(Host.RunUntil(() => Said("onDeath") == 1, 1));
		Assert.Equal(at, said.FindLast(m => m.type == "onDeath").position);
		// The respawn is at save 0's x of -1, with the item gone and points down from 1 to 0.
		Assert.Equal(-1, player.transform.position.x, 2);
		Assert.True(Item.currentItem == null && !Item.itemButton.gameObject.active);
		Assert.Equal(0, Item.currentPoints);
		Host.Run(0.5f);
		// A second death at 0 points leaves them at 0.
		Assert.True(Death.killPlayer(PlayerDeath.DeathType.NONE, null));
		Assert.Equal(0, Item.currentPoints);
		// a player without an item button dies and respawns the same way
		Level(() => { Item.itemButton = null; Manager(Save(0, -1)); });
		Host.Run(1);
		Assert.True(Death.killPlayer(PlayerDeath.DeathType.NONE, null));
		Assert.True(Host.RunUntil(() => Said("onDeath") == 3, 1));
		Assert.Equal(-1, player.transform.position.x, 2);
		Assert.Equal(0, Item.currentPoints);
	}

	[Fact]
	public void EachDeathTypePlaysTheClipOfItsCauseAndSideAndHalfASecondOfGraceFollows()
	{
		Level(() => Manager(Save(0, 0)));
		Host.Run(0.5f);
		Transform killer = new GameObject("Killer").transform;
		string[] clips = { "MorteChao", "MorteParede", "MorteTras", "MorteFrente" };
		// NORMAL_DEATH shows "MorteTras" when the killer is 1 ahead and "MorteFrente" when it is 1
		// behind (i == 3).
		PlayerDeath.DeathType[] types = { PlayerDeath.DeathType.GROUND_DEATH, PlayerDeath.DeathType.WALL_DEATH, PlayerDeath.DeathType.NORMAL_DEATH, PlayerDeath.DeathType.NORMAL_DEATH };
		for (int i = 0; i < 4; i++)
		{
			killer.position = player.transform.position + Vector3.right * (i == 3 ? -1 : 1);
			PlayerDeath.DeathType type = types[i];
			Assert.True(Death.killPlayer(type, killer));
			Assert.Equal(clips[i], Clip);
			Assert.True(Host.RunUntil(() => Said("onDeath") == i + 1, 1));
			// 0.48 s after the death message a kill is refused; 0.04 s later, in the next loop, it
			// succeeds, so the grace lasts about half a second.
			Host.Run(0.48f);
			Assert.False(Death.killPlayer(type, killer));
			Host.Run(0.04f);
		}
	}

	[Fact]
	public void AnInvinciblePlayerDiesOnlyByFallingBelowTheFloor()
	{
		// right 1 lets the protected player run off the ground; the refused kill and a death
		// message below y -3 show that only the fall kills it.
		Level(() => Manager(Save(0, 0)), 1);
		Death.protectedPlayer();
		Assert.False(Death.killPlayer(PlayerDeath.DeathType.GROUND_DEATH, null));
		Assert.True(Host.RunUntil(() => Said("onDeath") == 1, 4));
		Assert.True(said.FindLast(m => m.type == "onDeath").position.y < -3);
		Assert.Equal(0, player.transform.position.x, 2);
	}

	[Fact]
	public void ASavePointStoresCheckpointItemPointsAndTimerAndTheNextStartRestoresThem()
	{
		GameObject bomb = Host.MakePrefab(new GameObject("Bomb"));
		// Registered by name so the item can be restored after the reload.
		Host.RegisterResource("Bomb", bomb);
		LevelEnd end = null;
		Host.RegisterScene(0, () => Scene(() =>
		{
			Manager(Save(0, 0), Save(1, 2));
			// The end at 50 is never reached, so its timer keeps running for the whole test.
			end = Kit.Box("End", 50, 0.5f, 0.2f, 1, true).With<LevelEnd>(e => e.pointProperties = new List<PointPropertie>());
		}));
		Host.LoadScene(0);
		Host.Step();
		Item.addItem(bomb, "bomb");
		Item.setItemPoints(2);
		Assert.True(Host.RunUntil(() => SaveAndLoadUtil.getCurrentSavePoint() == 1, 3));
		float time = end.currentTime;
		Host.Run(1);
		Application.LoadLevel(0);
		Host.Step();
		Host.Step();
		Assert.InRange(player.transform.position.x, 2, 2.01f);
		Assert.Equal(2, Item.currentPoints);
		Assert.Equal("Bomb", Item.currentItem.name);
		Assert.True(Item.itemButton.gameObject.active);
		// The timer comes back to its value at the save, within 0.05, so the extra second run
		// after saving is dropped.
		Assert.InRange(end.currentTime, time - 0.05f, time + 0.05f);
	}

	[Fact]
	public void ASavePointPassedAgainOrNumberedZeroDoesNotSave()
	{
		// The third save is numbered 0, so it must not overwrite save 1.
		Level(() => Manager(Save(0, 0), Save(1, 1), Save(0, 2)));
		Host.Step();
		Item.setItemPoints(2);
		Assert.True(Host.RunUntil(() => player.transform.position.x > 1.2f, 3));
		Item.setItemPoints(5);
		Assert.True(Host.RunUntil(() => player.transform.position.x > 2.2f, 3));
		// Puts the player back before save 1 so it passes that save a second time with 5 points;
		// the stored point and count must stay 1 and 2.
		player.transform.position = new Vector3(0.5f, 0.151f, 0);
		Assert.True(Host.RunUntil(() => player.transform.position.x > 1.2f, 3));
		Assert.Equal(1, SaveAndLoadUtil.getCurrentSavePoint());
		Assert.Equal(2, SaveAndLoadUtil.getCurrentPoints());
	}

	[Fact]
	public void PointItemsTouchedAddToThePointsAndGo()
	{
		PointItem point = null;
		IncreasePointItem more = null;
		Level(() =>
		{
			point = Kit.Box("Point", 1, 0.2f, 0.1f, 0.1f, true).With<PointItem>();
			more = Kit.Box("More", 1.5f, 0.2f, 0.1f, 0.1f).With<IncreasePointItem>();
		});
		// Together the two items bring the points to 2; PointItem still exists while
		// IncreasePointItem is hidden, and after a second both are destroyed.
		Assert.True(Host.RunUntil(() => Item.currentPoints == 2, 3));
		Assert.True(point != null && !more.renderer.enabled);
		Host.Run(1);
		Assert.True(point == null && more == null);
	}

	[Fact]
	public void TheLightStateIsSavedAtASavePointAndRestoredOnTheNextStart()
	{
		Host.RegisterScene(0, () => Scene(() =>
		{
			Kit.Light(Kit.Obj("Enemies", 0, 0).With<EnemyManager>(e => { e.target = player.transform; e.enemyPoints = new List<EnemyPoint>(); }), 1);
			Manager(Save(0, 0), Save(1, 2));
		}));
		Host.LoadScene(0);
		Assert.True(Host.RunUntil(() => SaveAndLoadUtil.getCurrentSavePoint() == 1, 4));
		// The dark light state in force when save 1 is reached must still be in force after the
		// reload.
		Assert.Equal(LightManager.LightTypes.DARK, LightManager.currentLightType);
		Host.LoadScene(0);
		Host.Step();
		Assert.Equal(LightManager.LightTypes.DARK, LightManager.currentLightType);
	}
}
