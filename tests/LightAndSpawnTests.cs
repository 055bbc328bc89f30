/*
 * Runs enemy spawning, enemy movement and light changes in a hosted engine. Walker builds one
 * configured enemy with a hit-box child. Kind wraps it and a death prefab into an Enemy spawn
 * kind, and Manage puts one EnemyPoint holding those kinds under a new EnemyManager that follows
 * target. Level sets target to the player or to a plain object that tests move by hand. Level and
 * Manage share the manager and target fields, so both run inside one Host.Build before time is
 * stepped, and spawn state is read through the Enemies pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityHost;
using Xunit;
using L = LightManager.LightTypes;

public class LightAndSpawnTests : EngineTest
{
	PlataformMove player;
	EnemyManager manager;
	Transform target;

	/// <summary>
	/// y + 0.151 puts the 0.3-tall controller just above the floor at y. groundLayer is the bit
	/// mask 1 &lt;&lt; BLOCKS_LAYER. The 0.4-wide hit box is a child, so it moves with the body.
	/// set runs last and overrides these defaults.
	/// </summary>
	static GameObject Walker(float x, float y, Action<PlataformEnemy> set = null)
	{
		GameObject go = Kit.Obj("Walker", x, y + 0.151f);
		go.With<CharacterController>(c => { c.height = 0.3f; c.radius = 0.15f; });
		go.With<MeshRenderer>(r => r.size = new Vector3(0.3f, 0.3f, 0));
		go.Clips(Kit.Clip("walk", false), Kit.Clip("attack"));
		go.With<PlataformEnemy>(e =>
		{
			e.maxSpeed = 1; e.acceleration = 5; e.gravity = 10; e.jumpHeight = 3; e.groundLayer = 1 << EnemyBase.BLOCKS_LAYER;
			e.ignoreColliderLayers = new int[0]; e.deathType = PlayerDeath.DeathType.NORMAL_DEATH;
			if (set != null) set(e);
		});
		go.With<PlataformEnemyAnimation>(a => { a.walkAnimation = "walk"; a.attackAnimation = "attack"; a.jumpAnimation = ""; });
		Kit.Box("Hit", x, y + 0.151f, 0.4f, 0.3f, true).With<EnemyCollideTarget>().transform.parent = go.transform;
		return go;
	}

	/// <summary>
	/// The death prefab becomes the walker's deathAnimation before the walker itself becomes a
	/// prefab. Each kind caps at 5 enemies, and when dark is set it is limited to DARK light.
	/// </summary>
	static Enemy Kind(float frequency, Action<PlataformEnemy> set = null, Enemy.AppearPosition side = Enemy.AppearPosition.AFTER, bool dark = false)
	{
		GameObject walker = Walker(0, 0, set), death = Kit.Obj("Death", 0, 0, typeof(MeshRenderer));
		death.Clips(Kit.Clip("die"));
		death.With<DeathEnemyAnimation>(d => d.deathAnimation = "die");
		walker.GetComponent<EnemyAnimation>().deathAnimation = Host.MakePrefab(death);
		return new Enemy { enemy = Host.MakePrefab(walker), maxEnemies = 5, frequency = frequency, appearPosition = side, onlyOneLight = dark, enemyLightType = L.DARK };
	}

	/// <summary>
	/// A null placed list becomes an empty list.
	/// </summary>
	void Manage(Transform on, float x, int max, float interval, List<EnemyBase> placed, params Enemy[] kinds)
	{
		EnemyPoint point = Kit.Obj("Point", x, 0).With<EnemyPoint>(p =>
		{
			p.maxEnemies = max; p.minInterval = interval; p.maxLeftDistancy = 0.5f;
			p.enemies = new List<Enemy>(kinds); p.levelEnemies = placed ?? new List<EnemyBase>();
		});
		manager = Kit.Obj("Enemies", 0, 0).With<EnemyManager>(m => { m.target = on; m.startRightPoints = 0.5f; m.enemyPoints = new List<EnemyPoint> { point }; });
	}

	void Level(bool withPlayer = true)
	{
		Kit.Cameras();
		Kit.Ground(-10, 60);
		// Without a player, target is a bare object at the player's height that tests move by
		// assignment.
		target = withPlayer ? (player = Kit.Player()).transform : Kit.Obj("Target", 0, 0.15f).transform;
	}

	/// <summary>
	/// True while t is out of the pool.
	/// </summary>
	static bool Spawned(Transform t) { return PoolManager.Pools["Enemies"].IsSpawned(t); }
	static int[] Counts(params Enemy[] kinds) { return Array.ConvertAll(kinds, k => k.currentEnemiesCount); }
	static float X(Component c) { return c.transform.position.x; }

	/// <summary>
	/// Placed at x 20, away from the action. Tests read whether each slow target is active under
	/// its light.
	/// </summary>
	static SlowTarget Slow(L light)
	{
		return Kit.Obj("Slow", 20, 0).With<SlowTarget>(s => { s.onlyOneLight = true; s.lightType = light; });
	}

	[Fact]
	public void ALightPointRunsTheEffectThatFlipsTheLightKillsInItsSweepAndSwitchesTexturesAtItsEnd()
	{
		List<string> said = new List<string>();
		int kills = 0;
		Material mat = new Material();
		Texture day = new Texture(), night = new Texture();
		Enemy dark = null;
		SlowTarget daySlow = null, nightSlow = null;
		Host.Build(() =>
		{
			Level();
			GameObject point = Kit.Box("LightPoint", 1.5f, 0.5f, 0.2f, 1, true);
			point.With<LightPoint>();
			GameObject fx = Kit.Obj("Effect", 0, 0, typeof(ParticleSystem)), sweep = Kit.Box("Sweep", 0, 0, 4, 2, true);
			sweep.transform.parent = fx.transform;
			// The 0.6 s clip fires destroyEffect at its end, which removes the effect clone, as
			// checked below.
			AnimationClip clip = new AnimationClip { name = "animacao_quadrado", length = 0.6f };
			clip.AddEvent(new AnimationEvent { time = 0.6f, functionName = "destroyEffect" });
			sweep.With<Animation>(a => { a.clip = clip; a.AddClip(clip, clip.name); });
			sweep.With<AudioSource>();
			sweep.With<LightChangeEffect>();
			Host.MakePrefab(fx);
			daySlow = Slow(L.LIGHT);
			nightSlow = Slow(L.DARK);
			// A DARK-only kind at a point at x 3 with cap 1 cannot spawn while the level starts in
			// light.
			dark = Kind(0, null, Enemy.AppearPosition.AFTER, true);
			Manage(target, 3, 1, 0, null, dark);
			Kit.Obj("Light", 0, 0).With<LightManager>(l =>
			{
				l.enemyManager = manager; l.lightPoints = new List<Transform> { point.transform }; l.lightChangeEffect = fx.GetComponent<ParticleSystem>();
				l.changeLightObjects = new List<ChangeLightObjects> { new ChangeLightObjects { material = mat, lightTexture = day, darkTexture = night } };
			});
		});
		MessageDispatcher.AddListener<LightMessager>("onStartLightChange", m => said.Add(m.type + m.lightType));
		MessageDispatcher.AddListener<LightMessager>("onFinishLightChange", m => said.Add(m.type + m.lightType));
		MessageDispatcher.AddListener<EnemyMessage>("onDestroyCall", m => kills++);
		Host.Run(0.5f);
		Assert.Equal(0, dark.currentEnemiesCount);
		Assert.True(daySlow.gameObject.activeSelf && !nightSlow.gameObject.activeSelf);
		Assert.True(Host.RunUntil(() => said.Count > 0, 3));
		Assert.Equal(L.DARK, LightManager.currentLightType);
		// When the change starts the light is already DARK, but the material keeps the day texture
		// until the finish message.
		Assert.Same(day, mat.GetTexture("_MainTex"));
		Assert.True(Host.RunUntil(() => said.Count > 1, 1));
		Assert.Equal(new[] { "onStartLightChangeDARK", "onFinishLightChangeDARK" }, said);
		Assert.Same(night, mat.GetTexture("_MainTex"));
		Assert.Null(GameObject.Find("Effect(Clone)"));
		// The sweep kills more than one enemy, and the kind's current enemy is near the point at x
		// 3.
		Assert.True(kills > 1 && X(dark.currentEnemies[0]) < 3.05f);
		Host.Run(0.1f);
		Assert.Equal(Color.black, dark.currentEnemies[0].GetComponent<tk2dAnimatedSprite>().color);
		Assert.True(!daySlow.gameObject.activeSelf && nightSlow.gameObject.activeSelf);
	}

	[Fact]
	public void ASpawnPointNearTheScreenSpawnsAChaserWhoseTouchKillsAndTheDeathReturnsIt()
	{
		Enemy kind = null;
		Host.Build(() =>
		{
			Level();
			kind = Kind(0, e => e.targetSeeker = true);
			Manage(target, 4, 1, 0.5f, null, kind);
		});
		// The point at x 4 spawns its chaser once the player has come within reach.
		Assert.True(Host.RunUntil(() => kind.currentEnemiesCount == 1, 3));
		Assert.True(X(player) > 0.9f);
		Transform e = kind.currentEnemies[0];
		Assert.True(Spawned(e));
		bool returned = false;
		// Records, at the moment of the death message, whether the enemy has already gone back to
		// the pool.
		MessageDispatcher.AddListener<PlayerMessage>("onDeath", m => returned = !Spawned(e));
		PlayerDeath death = player.GetComponent<PlayerDeath>();
		Assert.True(Host.RunUntil(() => death.isDying, 5));
		// The kill happens while the enemy is left of its spawn, playing attack, after it has
		// chased the player.
		Assert.True(X(e) < 3.8f);
		Assert.Equal("attack", e.GetComponent<tk2dAnimatedSprite>().CurrentClip.name);
		Assert.True(Host.RunUntil(() => returned, 1));
		Assert.Equal(1, death.deathTimes);
	}

	[Fact]
	public void WalkersTurnAtWallsJumpBlocksAndHolesAndChaseTheTarget()
	{
		Transform chaser = null, turner = null, jumper = null, leaper = null, lefty = null;
		Host.Build(() =>
		{
			Level(false);
			// Floors at y 3, 6, 9 and 12 each test one rule. There is a wall at x 3 on y 3, a low
			// block on y 6, a gap from 3 to 3.4 on y 9, and a block on y 12.
			Kit.Ground(-10, 10, 3);
			Kit.Box("Wall", 3, 4, 0.2f, 2).layer = EnemyBase.BLOCKS_LAYER;
			Kit.Ground(-10, 10, 6);
			Kit.Box("Block", 3, 6.125f, 0.3f, 0.25f).layer = EnemyBase.BLOCKS_LAYER;
			Kit.Ground(-10, 3, 9);
			Kit.Ground(3.4f, 10, 9);
			Kit.Ground(-10, 10, 12);
			Kit.Box("Block", 3, 12.125f, 0.3f, 0.25f).layer = EnemyBase.BLOCKS_LAYER;
			chaser = Walker(5, 0, e => e.targetSeeker = true).transform;
			turner = Walker(2, 3).transform;
			jumper = Walker(2, 6, e => e.jumpBlocks = true).transform;
			leaper = Walker(2, 9, e => e.jumpHoles = true).transform;
			lefty = Walker(4, 12, e => { e.jumpBlocks = true; e.targetSeeker = true; }).transform;
			Manage(target, -5, 0, 0, new List<EnemyBase>(Array.ConvertAll(new[] { chaser, turner, jumper, leaper, lefty }, g => g.GetComponent<EnemyBase>())));
		});
		Host.Run(1.5f);
		float back = X(chaser);
		// With the target at 0, the chaser heads back from x 5, and lefty jumps the block at x 3
		// going left.
		Assert.True(back < 4);
		Assert.True(X(lefty) < 2.8f);
		target.position = new Vector3(9, 0.15f, 0);
		Host.Run(1.5f);
		Assert.True(X(chaser) > back + 0.5f);
		// turner bounced off the wall and is moving left. jumper and leaper crossed x 3, and their
		// y of about 6.15 and 9.15 shows they are back on their own floors.
		Assert.True(X(turner) < 2 && turner.GetComponent<CharacterController>().velocity.x < 0);
		Assert.True(X(jumper) > 4 && X(leaper) > 4);
		Assert.InRange(jumper.position.y, 6.1f, 6.2f);
		Assert.InRange(leaper.position.y, 9.1f, 9.2f);
	}

	[Fact]
	public void SpawnsFollowTheLightTheCapAndTheSideAndOnlyKillableEnemiesDieWithTheLight()
	{
		Enemy dark = null, before = null, after = null;
		Host.Build(() =>
		{
			Level(false);
			dark = Kind(0, null, Enemy.AppearPosition.AFTER, true);
			before = Kind(0.1f, null, Enemy.AppearPosition.BEFORE);
			after = Kind(0.2f, e => e.canBeKill = false);
			Manage(target, 2, 2, 0.1f, null, dark, before, after);
		});
		Host.Run(1);
		// With the target at x 0, left of the point at x 2, only the AFTER kind spawns, up to the
		// point cap of 2.
		Assert.Equal(new[] { 0, 0, 2 }, Counts(dark, before, after));
		Transform tough = after.currentEnemies[0];
		manager.changeLightType(L.DARK);
		Host.Run(0.5f);
		// In DARK light only the dark kind is counted. The unkillable walker stays out of the
		// pool, but its kind no longer counts it.
		Assert.Equal(new[] { 2, 0, 0 }, Counts(dark, before, after));
		Assert.True(Spawned(tough));
		Transform weak = dark.currentEnemies[0];
		target.position = new Vector3(2.5f, 0.15f, 0);
		// Returning to LIGHT sends the dark walker back to the pool at once. With the target now
		// past the point, the BEFORE kind fills the cap.
		manager.changeLightType(L.LIGHT);
		Assert.False(Spawned(weak));
		Host.Run(0.5f);
		Assert.Equal(new[] { 0, 2, 0 }, Counts(dark, before, after));
	}

	[Fact]
	public void FarEnemiesReturnPointsStopBehindTheScreenAndTheLevelEndClearsAll()
	{
		Enemy kind = null;
		Host.Build(() =>
		{
			Level(false);
			kind = Kind(0);
			Manage(target, 2, 1, 0, null, kind);
		});
		Host.Run(0.1f);
		Transform first = kind.currentEnemies[0];
		// a restarted point still counts its live enemy against its cap of one
		manager.enemyPoints[0].StopPoint();
		manager.enemyPoints[0].StartPoint();
		Host.Run(0.1f);
		Assert.Equal(1, kind.currentEnemiesCount);
		// The enemy walks away and returns to the pool once far from the target, around x 5.75.
		Assert.True(Host.RunUntil(() => !Spawned(first), 6));
		Assert.InRange(X(first), 5.7f, 5.8f);
		target.position = new Vector3(5, 0.15f, 0);
		Host.Run(1);
		Assert.Equal(1, kind.currentEnemiesCount);
		Transform last = kind.currentEnemies[0];
		target.position = new Vector3(1, 0.15f, 0);
		Host.Step();
		// Moving the target back to x 1 keeps the point running.
		Assert.True(manager.enemyPoints[0].isRuning);
		// The level-end message returns live enemies to the pool at once, and the counts fall to
		// zero.
		MessageDispatcher.Broadcast(new LevelEndMessage("onLevelEnd"));
		Assert.False(Spawned(last));
		Host.Run(0.5f);
		Assert.Equal(0, kind.currentEnemiesCount);
	}

	[Fact]
	public void AnEnemyWaitingForContactLetsThePlayerPassAndChasesAfterItsDelay()
	{
		PlataformEnemy waiter = null;
		Host.Build(() =>
		{
			Level();
			player.gameObject.layer = 14;
			// startWhenCollide keeps the waiter still while the player passes. It waits
			// startBeforeCollide seconds before chasing at maxSpeed 2.5.
			waiter = Walker(1.5f, 0, e => { e.startWhenCollide = true; e.startBeforeCollide = 1; e.targetSeeker = true; e.maxSpeed = 2.5f; }).GetComponent<PlataformEnemy>();
			Manage(target, -5, 0, 0, new List<EnemyBase> { waiter });
		});
		PlayerDeath death = player.GetComponent<PlayerDeath>();
		Assert.True(Host.RunUntil(() => X(player) > 2, 3));
		Assert.False(death.isDying);
		// The waiter starts moving only after the player is past x 2.6, yet it still catches the
		// player within 3 s.
		Assert.True(Host.RunUntil(() => X(waiter) > 1.51f, 2));
		Assert.True(X(player) > 2.6f);
		Assert.True(Host.RunUntil(() => death.isDying, 3));
	}
}
