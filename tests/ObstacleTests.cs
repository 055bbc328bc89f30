/*
 * Obstacle behaviours are exercised in a hosted engine. Each test builds a level through Level or
 * Host.Build, which calls Scene to set up cameras, ground, a player with extra animation clips, an
 * EnemyManager and a Pause object, and then runs the test's own builder to add obstacles. Tests
 * then advance frames with Host.Step, Host.Run or Until and assert on the player's x, speed, clip
 * and death state, and on spawned enemies. Scene sets the shared fields player and enemies, so
 * helpers such as Helper, Crusher, Slow, Alarm and Zone must run inside a build callback after
 * those fields are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityHost;
using Xunit;

public class ObstacleTests : EngineTest
{
	/// <summary>
	/// Set anew by Scene on every build, and read by the X, Clip, V and Death properties, so those
	/// properties only work once a level exists.
	/// </summary>
	PlataformMove player;
	EnemyManager enemies;

	float X { get { return At(player).x; } }
	string Clip { get { return player.GetComponent<tk2dAnimatedSprite>().CurrentClip.name; } }
	float V { get { return player.controller.velocity.x; } }
	static AudioClip Sound() { return new AudioClip { length = 1 }; }
	static Vector3 At(Component c) { return c.transform.position; }
	/// <summary>
	/// FindObjectOfType gives null when nothing of type T exists, which lets Dog serve both for
	/// waiting on an enemy to appear and for waiting on it to vanish.
	/// </summary>
	static T Find<T>() where T : UnityEngine.Object { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }
	PlayerDeath Death { get { return player.GetComponent<PlayerDeath>(); } }
	static PlataformEnemy Dog { get { return Find<PlataformEnemy>(); } }
	/// <summary>
	/// Fails the test when Host.RunUntil reports that the condition was not met within the given
	/// seconds (3 by default).
	/// </summary>
	static void Until(Func<bool> done, float seconds = 3) { Assert.True(Host.RunUntil(done, seconds)); }

	void Level(Action build) { Host.Build(() => Scene(build)); }

	void Scene(Action build)
	{
		Kit.Cameras();
		Kit.Ground(-2, 40);
		player = Kit.Player();
		tk2dAnimatedSprite s = player.GetComponent<tk2dAnimatedSprite>();
		// Appends the clips that the alarm, slow zone and cutscene switch the player to; every
		// clip except "slow" passes true to Kit.Clip.
		s.clips = s.clips.Concat(new[] { "scare", "flee", "look", "wave", "slow" }.Select(n => Kit.Clip(n, n != "slow"))).ToArray();
		// The point list starts empty so Helper can add its EnemyPoint later; the manager targets
		// the player built just above.
		enemies = Kit.Obj("Enemies", 0, 0).With<EnemyManager>(m => { m.enemyPoints = new List<EnemyPoint>(); m.target = player.transform; });
		GameObject p = Kit.Obj("Pause", 0, 0);
		p.With<Pause>(x => { x.pauseButton = Kit.Button<tk2dToggleButton>("P"); x.menuButton = Kit.Button("M"); x.restartButton = Kit.Button("R"); x.audioButton = Kit.Button<tk2dToggleButton>("A"); x.audioSource = p.With<AudioSource>(); });
		// Runs last so the builder can use player and enemies.
		build();
	}

	// a tap that has the player pass x 1.9 in the air
	void Jump()
	{
		// The player runs from the start, so waiting for x 1.4 times the tap; the next wait gives
		// it one second to reach 1.85, and the ground check proves the player is airborne there.
		Until(() => X > 1.4f);
		Host.Tap(new Vector2(10, 10));
		Until(() => X > 1.85f, 1);
		Assert.False(player.isGround);
	}

	/// <summary>
	/// Builds an enemy prefab with a small controller, no ignored layers and a "walk" clip; set
	/// runs after those defaults, so callers can override them.
	/// </summary>
	static GameObject Enemy<T>(Action<T> set) where T : MoveEnemy
	{
		GameObject e = Kit.Obj("Enemy", 0, 0);
		e.With<CharacterController>(c => { c.height = 0.3f; c.radius = 0.1f; });
		e.With<T>(m => { m.ignoreColliderLayers = new int[0]; set(m); });
		e.Clips(Kit.Clip("walk", false)).gameObject.With<EnemyAnimation>(a => a.walkAnimation = "walk");
		return Host.MakePrefab(e);
	}

	[Fact]
	public void TrampolineThrowsThePlayerForwardAndUp()
	{
		GameObject t = null;
		Level(() => t = Kit.Box("Trampoline", 1.5f, 0.1f, 0.3f, 0.2f).With<Trampoline>(x => { x.target = player.transform; x.jumpForce = 3; x.jumpVelocityForce = 2; x.animation = "bounce"; x.jumpAudio = Sound(); }).gameObject);
		t.Clips(Kit.Clip("bounce"));
		float top = 0, speed = 0;
		// Samples 100 frames for the highest y and the highest x speed; a speed above 3 is about
		// twice the roughly 1.5 the player reaches on plain ground in PlayerTests.
		for (int i = 0; i < 100; i++) { Host.Step(); top = Mathf.Max(top, At(player).y); speed = Mathf.Max(speed, V); }
		Assert.True(top > 0.85f);
		Assert.True(speed > 3);
		Assert.Equal("bounce", t.GetComponent<tk2dAnimatedSprite>().CurrentClip.name);
		Assert.True(t.audio.isPlaying);
	}

	[Fact]
	public void ThornsKillThePlayerRunningIntoThem()
	{
		// Thorns at x 1.5 sit in the running player's path; "MorteChao" is the clip PlayerTests
		// maps to GROUND_DEATH.
		Level(() => Kit.Box("Thorns", 1.5f, 0.1f, 0.3f, 0.2f).With<ThornsObstacle>());
		Until(() => Death.isDying, 2);
		Assert.Equal("MorteChao", Clip);
		Assert.Equal(1, Death.deathTimes);
	}

	HelpObstacle Helper(float at = 2.3f)
	{
		HelpObstacle help = null;
		Level(() =>
		{
			// bat is the spawned enemy, and dead is the prefab its EnemyAnimation uses as a death
			// animation, so a killed enemy shows up as a DeathEnemyAnimation.
			GameObject bat = Enemy<MoveEnemy>(m => { }), dead = Kit.Obj("Dead", 0, 0, typeof(MeshRenderer));
			dead.Clips(Kit.Clip("die", true, 30)).gameObject.With<DeathEnemyAnimation>(d => d.deathAnimation = "die");
			bat.GetComponent<EnemyAnimation>().deathAnimation = Host.MakePrefab(dead);
			// A single AFTER enemy at x at and y 0.5, allowed at most one at a time.
			EnemyPoint point = Kit.Obj("Point", at, 0.5f).With<EnemyPoint>(p => { p.levelEnemies = new List<EnemyBase>(); p.maxLeftDistancy = 5; p.enemies = new List<global::Enemy> { new global::Enemy { enemy = bat, maxEnemies = 1, appearPosition = global::Enemy.AppearPosition.AFTER } }; });
			enemies.enemyPoints.Add(point);
			help = Kit.Box("Helper", 2, 0.5f, 0.3f, 1, true).With<HelpObstacle>(h => { h.target = player.transform; h.normalAnimation = "rest"; h.attackAnimation = "attack"; h.killDirection = 1; h.enemyManager = enemies; });
			help.gameObject.Clips(Kit.Clip("rest", false), Kit.Clip("attack"));
		});
		return help;
	}

	[Fact]
	public void HelperAttacksTheEnemiesBesideItWhenThePlayerJumpsPast()
	{
		// the enemy stands 0.8 away, inside the helper's reach of 1
		HelpObstacle help = Helper(2.8f);
		tk2dAnimatedSprite sprite = help.GetComponent<tk2dAnimatedSprite>();
		Jump();
		// The death animation appears where the enemy stood, 2.8 give or take 0.1, which shows the
		// helper killed it.
		Assert.InRange(At(Find<DeathEnemyAnimation>()).x, 2.7f, 2.9f);
		Assert.Equal("attack", sprite.CurrentClip.name);
		Host.Run(0.3f);
		Assert.Equal("rest", sprite.CurrentClip.name);
	}

	[Fact]
	public void HelperLeavesTheEnemiesWhenThePlayerRunsPastOnTheGround()
	{
		HelpObstacle help = Helper();
		// The player passes the helper at x 2 without jumping; the enemy must survive, with no
		// death animation and no attack clip.
		Until(() => X > 3, 4);
		Assert.NotNull(Find<MoveEnemy>());
		Assert.Null(Find<DeathEnemyAnimation>());
		Assert.Equal("rest", help.GetComponent<tk2dAnimatedSprite>().CurrentClip.name);
	}

	/// <summary>
	/// Builds a box that moves between Top at (x, 1.5) and Bottom at (x, 0.25), switching every
	/// interval seconds and starting at start.
	/// </summary>
	ChockPlataform Crusher(float x, float interval, ChockPlataform.ChockPosition start)
	{
		ChockPlataform c = null;
		Level(() =>
		{
			GameObject box = Kit.Box("Crusher", 0, 0, 1, 0.5f);
			c = box.With<ChockPlataform>(k => { k.topPlataform = Kit.Obj("Top", x, 1.5f).transform; k.bottomPlataform = Kit.Obj("Bottom", x, 0.25f).transform; k.interval = interval; k.startPosition = start; k.playerDeath = player.GetComponent<PlayerDeath>(); k.audioSource = box.With<AudioSource>(a => { a.playOnAwake = false; a.clip = Sound(); }); });
		});
		return c;
	}

	[Fact]
	public void CrusherComingDownOnThePlayerKillsIt()
	{
		ChockPlataform c = Crusher(2.5f, 1, ChockPlataform.ChockPosition.BOTTOM);
		Assert.Equal(new Vector3(2.5f, 0.25f, 0), At(c));
		// The crusher rises above y 1 within 1.1 s without harm, then comes down on the player
		// arriving beneath x 2.5 and kills it exactly once.
		Until(() => At(c).y > 1, 1.1f);
		Assert.False(Death.isDying);
		Until(() => At(c).y < 1, 1.1f);
		Assert.True(Death.isDying);
		Assert.Equal(1, Death.deathTimes);
		Assert.True(c.audioSource.isPlaying);
	}

	[Fact]
	public void CrusherMovingAheadKillsNobodyButItsLoweredBoxKillsThePlayerRunningIn()
	{
		// With interval 0.8 the crusher rises and falls before the player arrives; the player then
		// dies still short of x 2.5 while the box is low, meaning it ran into the box's side.
		ChockPlataform c = Crusher(3, 0.8f, ChockPlataform.ChockPosition.BOTTOM);
		Until(() => At(c).y > 1, 0.9f);
		Until(() => At(c).y < 1, 0.9f);
		Assert.False(Death.isDying);
		Until(() => Death.isDying, 0.5f);
		Assert.True(X < 2.5f && At(c).y < 1);
		Assert.True(c.audioSource.isPlaying);
	}

	SlowTarget Slow(float x, float y, GameObject mud = null)
	{
		// Reuses mud when given, so the caller can control where the zone's object is created; the
		// zone's range is (1, 0.5) around its position.
		return (mud ?? Kit.Obj("Mud", x, y)).With<SlowTarget>(s => { s.plataformMove = player; s.playerAnimation = player.GetComponent<PlayerAnimation>(); s.range = new Vector2(1, 0.5f); s.slowVelocity = 1; s.slowAnimation = "slow"; s.slowAudio = Sound(); });
	}

	[Fact]
	public void SlowZoneSlowsThePlayerAndBlocksItsJump()
	{
		SlowTarget slow = null;
		// the zone's object comes before the touch's, so each frame it holds the jump back first
		Host.Build(() => { GameObject mud = Kit.Obj("Mud", 3, 0.15f); Scene(() => slow = Slow(3, 0.15f, mud)); });
		int jumps = 0;
		MessageDispatcher.AddListener<PlayerMessage>("onJump", m => jumps++);
		Until(() => X > 2.3f);
		// One extra frame so the zone has acted before the speed check.
		Host.Step();
		Assert.InRange(V, 0.45f, 0.51f);
		Assert.Equal("slow", Clip);
		Assert.True(slow.audio.isPlaying);
		float top = 0;
		// Holds the touch for 40 frames; the top must stay below 0.16, just above the resting
		// height of about 0.15, and no onJump may be sent.
		Host.Press(1, new Vector2(10, 10));
		for (int i = 0; i < 40; i++) { Host.Step(); top = Mathf.Max(top, At(player).y); }
		Host.Release(1);
		Assert.True(top < 0.16f);
		Assert.Equal(0, jumps);
	}

	[Fact]
	public void SlowZoneActsOnlyInsideItsBoxAndReleasesThePlayerOnLeaving()
	{
		SlowTarget slow = null, high = null, bare = null;
		// Three zones: one on the ground at x 3, one raised at y 1.2 above the player's path at
		// 6.5, and one at 9 without a PlayerAnimation.
		Level(() => { slow = Slow(3, 0.15f); high = Slow(6.5f, 1.2f); bare = Slow(9, 0.15f); bare.playerAnimation = null; });
		Until(() => X > 1.9f);
		Assert.InRange(V, 1.49f, 1.51f);
		Until(() => X > 4, 5);
		// Half a second after leaving the first zone the speed, the "run" clip and the silent
		// audio show that the zone has let go.
		Host.Run(0.5f);
		Assert.InRange(V, 1.49f, 1.51f);
		Assert.Equal("run", Clip);
		Assert.False(slow.audio.isPlaying);
		Until(() => X > 6.5f);
		Assert.InRange(V, 1.49f, 1.51f);
		Assert.False(high.audio.isPlaying);
		// a zone with no player animation to switch slows and releases the same way
		Until(() => X > 8.5f, 2);
		Assert.True(bare.audio.isPlaying);
		Until(() => X > 10.5f, 5);
		Assert.False(bare.audio.isPlaying);
	}

	void Alarm(bool scare, params float[] signs)
	{
		GameObject dog = Enemy<PlataformEnemy>(m => { m.maxSpeed = 1; m.acceleration = 5; m.gravity = 6; m.targetSeeker = true; });
		// With scare false both clip names are empty; each sign is a trigger box at one of the
		// given x values.
		Kit.Obj("Alarm", 0, 0).With<SchoolAlarm>(a => { a.target = player; a.enemy = dog; a.alarmAudio = Sound(); a.startScare = scare ? "scare" : ""; a.runScare = scare ? "flee" : ""; a.enemyManager = enemies; a.startStopAlarm = signs.Select(x => Kit.Box("Sign", x, 0.5f, 0.2f, 1, true).transform).ToArray(); });
	}

	[Fact]
	public void SchoolAlarmScaresOnTheFirstPassThenSwitchesItsChasingEnemy()
	{
		// Signs at 2, 6 and 9, with a level end at 11.
		Level(() => { Alarm(true, 2, 6, 9); Kit.Box("End", 11, 0.5f, 0.2f, 1).With<LevelEnd>(l => { l.pointProperties = new List<PointPropertie>(); l.timeToEnd = 100; }); });
		Until(() => Clip == "scare");
		float x = X;
		Until(() => Clip == "flee", 1);
		// The player does not move between "scare" and "flee" (to 3 decimal places).
		Assert.Equal(x, X, 3);
		Until(() => Dog != null, 1);
		Assert.Equal(1, At(Dog).x, 2);
		Assert.Same(player.transform, Dog.target);
		Host.Run(1);
		Assert.True(At(Dog).x > 1.5f && X > x + 0.5f);
		// The first dog vanishes as the player reaches the sign at 6; the sign at 9 then sends a
		// new dog from about x 8, which vanishes near the end at 11.
		Until(() => Dog == null, 4);
		Assert.InRange(X, 5.7f, 6);
		Until(() => Dog != null);
		Assert.Equal(8, At(Dog).x, 1);
		Until(() => Dog == null);
		Assert.InRange(X, 10.7f, 11);
	}

	[Fact]
	public void AlarmFirstPassInTheAirWaitsForLandingBeforeTheScare()
	{
		Level(() => Alarm(true, 2));
		// The sign at 2 is crossed in the air, so the scare starts only in the frame after
		// landing.
		Jump();
		Assert.NotEqual("scare", Clip);
		Until(() => player.isGround, 1);
		Host.Step();
		Assert.Equal("scare", Clip);
	}

	[Fact]
	public void AlarmSavedAtACheckpointComesBackOnWhenTheLevelStartsAgain()
	{
		Host.RegisterScene(1, () => Scene(() =>
		{
			Alarm(true, 2, 7);
			List<SavePoint> saves = new[] { 0, 4.5f }.Select((x, i) => Kit.Box("Save", x, 0.16f, 0.2f, 1, true).With<SavePoint>(p => p.saveNumber = i)).ToList();
			Kit.Obj("Saves", 0, 0).With<SaveAndLoadManager>(m => { m.player = player.gameObject; m.savePoints = saves; });
		}));
		Host.LoadScene(1);
		// Save 1 sits at 4.5, between the signs at 2 and 7, so the alarm is on when it is saved.
		Until(() => SaveAndLoadUtil.getCurrentSavePoint() == 1, 6);
		float dog = At(Dog).x;
		Host.LoadScene(1);
		Host.Step();
		Assert.InRange(X, 4.4f, 4.6f);
		// After the reload the player starts at the checkpoint and a dog chases it again, about 1
		// behind where the dog was when the save was reached.
		Assert.InRange(At(Dog).x, dog - 1.05f, dog - 0.95f);
		Assert.Same(player.transform, Dog.target);
		Until(() => Dog == null);
		Assert.InRange(X, 6.7f, 7);

		// an alarm turned on after the last save goes off with its enemy when the player dies
		Host.Reset();
		MessageDispatcher.Restart();
		Host.RegisterScene(2, () => Scene(() =>
		{
			// The save at 1 comes before the only sign at 2, so the alarm state saved there is
			// off.
			Alarm(false, 2);
			SavePoint save = Kit.Box("Save", 1, 0.16f, 0.2f, 1, true).With<SavePoint>(p => p.saveNumber = 1);
			Kit.Obj("Saves", 0, 0).With<SaveAndLoadManager>(m => { m.player = player.gameObject; m.savePoints = new List<SavePoint> { save }; });
		}));
		Host.LoadScene(2);
		Until(() => Dog != null);
		Death.killPlayer(PlayerDeath.DeathType.NONE, null);
		Until(() => Dog == null, 1);
		Until(() => Dog != null);
		Host.Step();
		// After the respawn the player passes the sign again, and exactly one dog may exist.
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(PlataformEnemy)));
	}

	PlaySpecialAnimation Zone(bool music, bool ground)
	{
		AudioSource song = Kit.Obj("Music", 0, 0).With<AudioSource>(a => { a.clip = new AudioClip { length = 100 }; a.loop = true; });
		// A trigger at x 2 plays "look" and then "wave"; wave's initialPosition of (0.5, 0) moves
		// the player 0.5 forward.
		return Kit.Box("Cutscene", 2, 0.5f, 0.2f, 1, true).With<PlaySpecialAnimation>(p => { p.animations = new[] { new SpecialAnimation { animationName = "look" }, new SpecialAnimation { animationName = "wave", initialPosition = new Vector2(0.5f, 0) } }; p.waitOnGround = ground; p.playMusicOnEnd = music; p.audioSource = song; });
	}

	[Fact]
	public void SpecialZonePlaysItsClipsThenFadesTheMusicIn()
	{
		PlaySpecialAnimation zone = null;
		Level(() => zone = Zone(true, false));
		AudioSource song = zone.audioSource;
		Host.Step();
		// The looping music must not start with the level; it starts after the clips, near
		// silence, and reaches volume 1 by the time the zone destroys itself.
		Assert.False(song.isPlaying);
		Until(() => Clip == "look");
		float x = X;
		Until(() => Clip == "wave", 1);
		Assert.Equal(x + 0.5f, X, 3);
		Until(() => song.isPlaying, 1);
		Assert.True(song.volume < 0.1f);
		Until(() => zone == null, 2);
		Assert.True(song.volume >= 1);
		Assert.Equal("run", Clip);
	}

	[Fact]
	public void SpecialZoneWaitsForTheGroundAndGoesAfterItsChainWithoutMusic()
	{
		PlaySpecialAnimation zone = null;
		Level(() => zone = Zone(false, true));
		// waitOnGround is set, so a jump over the zone's x 2 delays "look" until landing.
		Jump();
		Until(() => Clip == "look", 1);
		Assert.True(player.isGround);
		Kit.Box("Rock", 2, 0.5f, 0.1f, 0.1f).With<Rigidbody>();
		Until(() => Clip == "wave", 1);
		Until(() => zone == null, 1);
		Assert.Equal("run", Clip);
	}
}
