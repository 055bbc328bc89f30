/*
 * Runs enemy behaviour end to end: each test loads scene 1 through Level, which builds ground, a
 * player, one EnemyPoint and an EnemyManager, and then adds the test's own enemies made by Foe and
 * Prefab. Host then advances the scene frame by frame. Step runs one frame, Run runs a span of
 * game time and RunUntil runs until a condition holds or a time limit passes. Meanwhile the test
 * reads positions, animation clips, pools, audio and the player's death state. Fields such as
 * player, point, ghost and ent are assigned inside the scene builder, so they hold objects only
 * after LoadScene, and a reload reassigns them to the new copies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityHost;
using Xunit;

public class EnemyTests : EngineTest
{
	PlataformMove player;
	EnemyPoint point;
	EnemyManager manager;
	/// <summary>
	/// Looked up on every read, so it always follows the player of the scene that is loaded now.
	/// </summary>
	PlayerDeath death { get { return player.GetComponent<PlayerDeath>(); } }

	/// <summary>
	/// The builder runs when LoadScene(1) is called and again on every reload, not at registration.
	/// scene() runs last, so a test's own objects can use player, point and manager, which are set
	/// by then.
	/// </summary>
	void Level(Action scene)
	{
		Host.RegisterScene(1, () =>
		{
			Kit.Cameras();
			Kit.Ground(-2, 40);
			player = Kit.Player();
			point = Kit.Obj("Point", 3, 1.5f).With<EnemyPoint>();
			manager = Kit.Obj("Enemies", 0, 0).With<EnemyManager>(m => { m.target = player.transform; m.enemyPoints = new List<EnemyPoint> { point }; m.startRightPoints = 5; });
			scene();
		});
		Host.LoadScene(1);
	}

	/// <summary>
	/// Builds a square enemy of side size at (x, y) with the named clips and returns its T
	/// component. When hit is true it adds a trigger box of type EnemyCollideTarget. set tunes the
	/// enemy, and anim picks the animation component, with EnemyAnimation used when anim is null.
	/// </summary>
	static T Foe<T>(string name, float x, float y, float size, bool hit, Action<T> set, Type anim = null, params string[] clips) where T : EnemyBase
	{
		GameObject go = Kit.Obj(name, x, y);
		go.With<MeshRenderer>(r => r.size = new Vector3(size, size, 0));
		go.Clips(Array.ConvertAll(clips, c => Kit.Clip(c, c != "walk")));
		// Only MoveEnemy and its subclasses and BombEnemy get a CharacterController, sized so its
		// diameter and its height both equal size.
		if (typeof(MoveEnemy).IsAssignableFrom(typeof(T)) || typeof(T) == typeof(BombEnemy)) go.With<CharacterController>(c => { c.radius = size / 2; c.height = size; });
		// The box is made at the enemy's place and only then parented. The parent setter keeps its
		// world position, so the box stays centred on the enemy at 1.2 times the enemy's size.
		if (hit) Kit.Box("Hit", x, y, size * 1.2f, size * 1.2f, true).With<EnemyCollideTarget>().transform.parent = go.transform;
		// deathType is set before set runs, so a test's setter can still replace it.
		T foe = go.With<T>(e => { e.deathType = PlayerDeath.DeathType.NORMAL_DEATH; set(e); });
		// anim becomes EnemyAnimation when null. The component is added only if the object has
		// none of that type yet, so it is never added twice.
		if (go.GetComponent(anim = anim ?? typeof(EnemyAnimation)) == null) go.AddComponent(anim);
		go.With<EnemyAnimation>(a => { a.walkAnimation = "walk"; a.attackAnimation = "attack"; });
		return foe;
	}

	/// <summary>
	/// Makes a one-clip object w by h and returns what Host.MakePrefab gives for it. The tests use
	/// it as the template for effects and bullets.
	/// </summary>
	static GameObject Prefab(string name, float w, float h, string clip)
	{
		GameObject go = Kit.Obj(name, 0, 0);
		go.With<MeshRenderer>(r => r.size = new Vector3(w, h, 0));
		go.Clips(Kit.Clip(clip));
		return Host.MakePrefab(go);
	}

	static string Clip(Component c) { return c.GetComponent<tk2dAnimatedSprite>().CurrentClip.name; }

	/// <summary>
	/// Adds a Pause object whose audioSource is its own AudioSource. Only the big monster and
	/// ferris wheel tests, which check audio, call it.
	/// </summary>
	static void Sound()
	{
		Kit.Obj("Pause", 0, 0).With<Pause>(p => { p.pauseButton = Kit.Button<tk2dToggleButton>("PauseButton", ScreenPosition.TopRight); p.menuButton = Kit.Button("Menu"); p.restartButton = Kit.Button("Restart"); p.audioButton = Kit.Button<tk2dToggleButton>("Audio"); p.audioSource = p.audio; });
	}

	[Fact]
	public void FlyerSpawnsAndFliesDownAtThePlayerAndKillsIt()
	{
		Level(() =>
		{
			// The flyer is built in the scene and then made a prefab. The point's Enemy entry,
			// capped at one copy, is what spawns it.
			FlyingEnemy flyer = Foe<FlyingEnemy>("Flyer", 0, 0, 0.2f, true, f => { f.maxSpeed = 2; f.acceleration = 8; f.targetSeeker = true; }, null, "walk", "attack");
			Host.MakePrefab(flyer.gameObject);
			point.enemies.Add(new Enemy { enemy = flyer.gameObject, maxEnemies = 1, appearPosition = Enemy.AppearPosition.AFTER });
		});
		FlyingEnemy spawned = null;
		// The condition itself stores the found copy in spawned, so spawned is set once RunUntil
		// returns true.
		Assert.True(Host.RunUntil(() => (spawned = UnityEngine.Object.FindObjectOfType(typeof(FlyingEnemy)) as FlyingEnemy) != null, 1));
		// This is the height when the copy is first found. By the time of the kill it must have
		// dropped more than 0.8 below it and be showing its attack clip.
		float top = spawned.transform.position.y;
		Assert.True(Host.RunUntil(() => death.isDying, 3));
		Assert.True(spawned.transform.position.y < top - 0.8f);
		Assert.Equal("attack", Clip(spawned));
	}

	[Fact]
	public void CloudStrikesThePlayerPassingBelowIt()
	{
		CloudEnemy cloud = null;
		Level(() =>
		{
			// The bolt sprite is 0.5 tall, so its y scale is the length a strike must cover
			// divided by 0.5.
			GameObject bolt = Prefab("Bolt", 0.2f, 0.5f, "bolt");
			cloud = Foe<CloudEnemy>("Cloud", 2, 1.2f, 0.4f, false, c => { c.lightningTime = 0.3f; c.lightEffect = bolt; c.lightEffectAnimation = "bolt"; c._target = player.transform; }, null, "walk");
		});
		Assert.True(Host.RunUntil(() => GameObject.Find("Bolt(Clone)") != null, 2));
		tk2dAnimatedSprite bolt = GameObject.Find("Bolt(Clone)").GetComponent<tk2dAnimatedSprite>();
		Assert.True(death.isDying);
		// The player dies while passing under the cloud at x = 2, within 0.1 to either side.
		Assert.InRange(player.transform.position.x, 1.9f, 2.1f);
		Assert.Equal("bolt", bolt.CurrentClip.name);
		// The bolt stretches from the cloud's height 1.2 down to 0.301: (1.2 − 0.301) / 0.5 =
		// 1.798, checked to 2 decimal places.
		Assert.Equal((1.2f - 0.301f) / 0.5f, bolt.scale.y, 2);
		Host.Run(0.3f);
		Assert.Null(GameObject.Find("Bolt(Clone)"));
		// a second strike stretches the bolt to the same distance again
		cloud._target = new GameObject("Away").transform;
		Host.Step();
		cloud._target = player.transform;
		Host.Step();
		Assert.Equal((1.2f - 0.301f) / 0.5f, bolt.scale.y, 2);
	}

	/// <summary>
	/// Must be called inside a Level builder, since it adds the shooter to point. The shooter at x
	/// = 4 fires once a second at speed 2, and its bullet prefab has no gravity and a 0.05 sphere.
	/// </summary>
	ShootherEnemy Shooter()
	{
		GameObject bullet = Prefab("Bullet", 0, 0, "fly");
		bullet.With<Rigidbody>(r => r.useGravity = false);
		bullet.With<SphereCollider>(c => c.radius = 0.05f);
		bullet.With<Bullet>();
		ShootherEnemy shooter = Foe<ShootherEnemy>("Shooter", 4, 0.15f, 0.3f, true, e => { e.bulletPrefab = bullet; e.shotFrequency = 1; e.bulletSpeed = 2; }, null, "walk", "attack");
		point.levelEnemies.Add(shooter);
		return shooter;
	}

	[Fact]
	public void ShooterFiresAtThePlayerAndItsBulletKillsAndGoesBackToThePool()
	{
		ShootherEnemy shooter = null;
		Level(() => shooter = Shooter());
		Assert.True(Host.RunUntil(() => GameObject.Find("Bullet(Clone)") != null, 2));
		Transform shot = GameObject.Find("Bullet(Clone)").transform;
		Assert.Equal("attack", Clip(shooter));
		Assert.True(Host.RunUntil(() => death.isDying, 1));
		// At the kill the bullet lies between the player and x = 3, so it has travelled left from
		// the shooter at x = 4. It is already back in the EnemiesBullet pool, and the player plays
		// MorteTras.
		Assert.InRange(shot.position.x, player.transform.position.x, 3);
		Assert.False(PoolManager.Pools["EnemiesBullet"].IsSpawned(shot));
		Assert.Equal("MorteTras", Clip(player));
		// The same pooled Transform becomes active again for the next shot. 0.1 s at speed 2 is
		// 0.2 of travel, so being left of 3.7 means the shot started left of 3.9.
		Assert.True(Host.RunUntil(() => shot.gameObject.activeSelf, 2));
		Host.Run(0.1f);
		Assert.True(shot.gameObject.activeSelf && shot.position.x < 3.7f);
	}

	[Fact]
	public void ABulletPassesTheShootersOwnPartsButGoesBackToThePoolAtScenery()
	{
		// The 0.2-wide wall at x = 3 stands between the shooter at x = 4 and the player. The
		// bullet must first get out through the shooter's own body and hit box.
		Level(() => { Shooter(); Kit.Box("Wall", 3, 0.5f, 0.2f, 1); });
		Assert.True(Host.RunUntil(() => GameObject.Find("Bullet(Clone)") != null, 2));
		Transform shot = GameObject.Find("Bullet(Clone)").transform;
		Assert.True(Host.RunUntil(() => !shot.gameObject.activeSelf, 1));
		// The bullet is put away at the wall, between 2.8 and 3.2, and never reaches the player.
		Assert.InRange(shot.position.x, 2.8f, 3.2f);
		Assert.False(death.isDying);
	}

	[Fact]
	public void BombWaitsForThePlayerBelowThenFallsAndItsBlastKillsThePlayerAndTheEnemiesNearIt()
	{
		BombEnemy bomb = null;
		MoveEnemy near = null, far = null;
		Level(() =>
		{
			// The bomb hangs at (2, 1.5) with blast radius 0.5. Near is 0.3 from it along x and
			// Far is 1.5, so only Near falls inside the radius.
			point.levelEnemies.Add(bomb = Foe<BombEnemy>("Bomb", 2, 1.5f, 0.2f, false, b => { b.gravity = 8; b.radius = 0.5f; }, null, "walk"));
			point.levelEnemies.Add(near = Foe<MoveEnemy>("Near", 2.3f, 0.7f, 0.2f, false, e => { }, null, "walk"));
			point.levelEnemies.Add(far = Foe<MoveEnemy>("Far", 3.5f, 0.7f, 0.2f, false, e => { }, null, "walk"));
		});
		// Until the player passes x = 1.85 the bomb must not have moved at all. Within the next
		// second it is gone, and the player and Near go with it.
		Assert.True(Host.RunUntil(() => player.transform.position.x > 1.85f, 3));
		Assert.Equal(1.5f, bomb.transform.position.y);
		Assert.True(Host.RunUntil(() => bomb == null, 1));
		Assert.True(death.isDying);
		Assert.True(near == null && far != null);
	}

	[Fact]
	public void BigMonsterMovesOnlyBetweenItsStepFramesAndEachStepSoundsAndShakesTheCamera()
	{
		BigMonsterEnemy monster = null;
		Transform cam = null;
		Level(() =>
		{
			Sound();
			cam = Kit.Obj("WorldCamera", 0, 0, typeof(Camera)).transform;
			cam.tag = "NORMAL_CAMERA";
			point.levelEnemies.Add(monster = Foe<BigMonsterEnemy>("Monster", -1, 0.201f, 0.4f, false, m =>
			{
				m.maxSpeed = 1; m.gravity = 6; m.startWalkFrameOne = 1; m.endWalkFrameOne = 3; m.StartWalkFrameTwo = 5; m.endWalkFrameTwo = 7;
				m.stepAudio = new AudioClip(); m.shakeIntensity = 1; m.shakeDecay = 0.25f; m.maxCameraRotation = 5;
			}));
			monster.gameObject.Clips(Kit.Clip("walk", false, 8, 10));
		});
		tk2dAnimatedSprite sprite = monster.GetComponent<tk2dAnimatedSprite>();
		Host.Run(0.1f);
		float most = 0;
		for (int i = 0; i < 100; i++)
		{
			float x = monster.transform.position.x;
			// The one-shot count is read before the step, so a rise after it means this frame
			// played a step sound.
			int shots = Host.OneShots(monster.audio);
			Host.Step();
			// This is the frame shown now: clip time times fps, wrapped to 8 frames. For example,
			// at 10 fps, 0.55 s gives frame 5.
			int f = (int)(sprite.ClipTimeSeconds * sprite.ClipFps) % 8;
			// The monster moves by more than 0.01 exactly on frames 1, 2, 5 and 6, where f % 4 is
			// 1 or 2. It plays a step sound exactly on frames 3 and 7, the last frame of each walk
			// span.
			Assert.Equal(f % 4 == 1 || f % 4 == 2, monster.transform.position.x > x + 0.01f);
			Assert.Equal(f % 4 == 3, Host.OneShots(monster.audio) > shots);
			most = Mathf.Max(most, cam.eulerAngles.z);
		}
		// The largest camera z angle seen over the 100 frames must be at least 1 degree and no
		// more than maxCameraRotation 5.
		Assert.InRange(most, 1, 5);
	}

	/// <summary>
	/// Set by Ghost inside the scene builder, so after a reload these point to the new copies.
	/// </summary>
	BigGhostEnemy ghost;
	PlataformEnemy ent;
	Camera black;

	/// <summary>
	/// The main camera follows the player. The ghost is placed at (-1, 1.5) with the GhostStart
	/// trigger box at x = 1 and the Ent on a ledge at x = 8. The black camera starts at depth -4,
	/// and the tests read depth 2 as the ghost's attack.
	/// </summary>
	void Ghost()
	{
		GameObject.Find("Main Camera").With<SmoothCamera>(c => c.target = player.transform);
		MonoBehaviourExtends start = Kit.Box("GhostStart", 1, 0.5f, 0.2f, 1, true).With<MonoBehaviourExtends>();
		black = Kit.Obj("Black", 0, 0, typeof(Camera)).GetComponent<Camera>();
		black.depth = -4;
		Kit.Box("Ledge", 8, 1, 1, 0.2f);
		ent = Foe<PlataformEnemy>("Ent", 8, 1.351f, 0.5f, false, e => { }, typeof(EntEnemyAnimation), "walk", "fall");
		ent.GetComponent<EntEnemyAnimation>().entDeathAnimation = "fall";
		// The ghost ignores layers 0 and NORMAL_ENEMY_LAYER, sits on BOSS_LAYER and has
		// saveEnemyProperties on, which the checkpoint test relies on.
		ghost = Foe<BigGhostEnemy>("Ghost", -1, 1.5f, 0.4f, true, g => { g.maxSpeed = 3; g.acceleration = 6; g.targetSeeker = true; g._target = player.transform; g.startColliderObject = start; g.entEnemy = ent; g.ignoreColliderLayers = new[] { 0, EnemyBase.NORMAL_ENEMY_LAYER }; g.gameObject.layer = EnemyBase.BOSS_LAYER; g.saveEnemyProperties = true; }, typeof(BigGhostAnimation), "walk", "attack", "die");
		ghost.gameObject.With<BigGhostAnimation>(a => { a.whiteMoveAnimation = a.darkMoveAnimation = "walk"; a.DeathAnimation = "die"; a.attackAudio = new AudioClip(); a.blackCamera = black; });
	}

	[Fact]
	public void GhostBossWakesAtItsTriggerKillsTheEntWithTheCameraThenChasesBobbingAttacksAndDies()
	{
		Level(Ghost);
		SmoothCamera cam = Camera.main.GetComponent<SmoothCamera>();
		Host.Run(0.5f);
		Assert.False(ghost.renderer.enabled);
		Assert.Equal(new Vector3(-1, 1.5f, 0), ghost.transform.position);
		Assert.True(Host.RunUntil(() => ghost.renderer.enabled, 1));
		// The ghost shows itself with the player between 0.7 and 0.9, short of the trigger's
		// centre at x = 1, and it has not moved before then.
		Assert.InRange(player.transform.position.x, 0.7f, 0.9f);
		// The camera turns to the ghost while the Ent falls, and the game runs at half speed
		// meanwhile.
		Assert.True(Host.RunUntil(() => cam.target == ghost.transform, 5));
		float slow = Time.time;
		Assert.Equal(0.5f, Time.timeScale);
		Assert.Equal("fall", Clip(ent));
		Assert.True(Host.RunUntil(() => cam.target == player.transform, 1));
		Assert.Equal(1, Time.timeScale);
		// The slow span lasts about 0.6 s of Time.time. Then the camera is back on the player at
		// full speed, and the Ent has been destroyed.
		Assert.InRange(Time.time - slow, 0.59f, 0.62f);
		Assert.True(ent == null);
		int turns = 0;
		float last = 0, y = ghost.transform.position.y;
		// Counts reversals of vertical motion. A sign change between this frame's move d and the
		// last non-zero move is one turn, and frames with no move leave last unchanged. It runs
		// until the black camera reaches depth 2.
		Assert.True(Host.RunUntil(() => { float d = ghost.transform.position.y - y; y += d; if (d * last < 0) turns++; if (d != 0) last = d; return black.depth == 2; }, 5));
		Assert.True(turns >= 2 && death.isDying);
		// Depth 2 must hold for 0.9 s and be back at -4 by 1 s.
		Host.Run(0.9f);
		Assert.Equal(2, black.depth);
		Host.Run(0.1f);
		Assert.Equal(-4, black.depth);
		// The test kills the ghost directly. It must show its die clip and be destroyed within a
		// second.
		ghost.destroyEnemey(player.gameObject);
		Assert.Equal("die", Clip(ghost));
		Assert.True(Host.RunUntil(() => ghost == null, 1));
	}

	[Fact]
	public void GhostComesBackInItsCheckpointStateAfterADeathAndAReload()
	{
		Level(() =>
		{
			Ghost();
			Kit.Light(manager, 6.5f);
			SavePoint save = Kit.Box("Save", 7, 0.5f, 0.2f, 1).With<SavePoint>(p => p.saveNumber = 1);
			Kit.Obj("Saves", 0, 0).With<SaveAndLoadManager>(m => { m.player = player.gameObject; m.savePoints = new List<SavePoint> { save }; });
		});
		// Waits up to 8 s for the player to reach the save point at x = 7. x records the ghost's
		// place at that moment.
		Assert.True(Host.RunUntil(() => SaveAndLoadUtil.getCurrentSavePoint() == 1, 8));
		float x = ghost.transform.position.x;
		// After the player's death the ghost must end up about 2 to the left of where it was at
		// the save, and the player respawns at the save point.
		Assert.True(Host.RunUntil(() => ghost.transform.position.x < x - 1, 3));
		Assert.Equal(1, death.deathTimes);
		Assert.Equal(7, player.transform.position.x, 1);
		Assert.InRange(ghost.transform.position.x, x - 2.1f, x - 1.9f);
		MessageDispatcher.Restart();
		Host.LoadScene(1);
		Host.Step();
		// After the reload and one step the checkpoint state must be back: the player at the save
		// point, the dark light, the ghost awake at its saved place and the Ent still on its fall
		// clip.
		Assert.Equal(7, player.transform.position.x, 1);
		Assert.Equal(LightManager.LightTypes.DARK, LightManager.currentLightType);
		Assert.True(ghost.renderer.enabled && ghost.isEnabled);
		Assert.InRange(ghost.transform.position.x, x - 2.1f, x - 1.9f);
		Assert.Equal("fall", Clip(ent));
	}

	[Fact]
	public void ASpawnedEnemyAppearsThenFliesFacingItsWayAndItsDeathPlaysFromThePoolAndGoesBack()
	{
		FlyingEnemy placed = null;
		Level(() =>
		{
			// Foe becomes a prefab only after its death animation is set further down, so the
			// prefab carries it. Placed stays in the scene as a level enemy.
			FlyingEnemy e = Foe<FlyingEnemy>("Foe", 0, 0, 0.2f, false, f => { f.maxSpeed = 1; f.acceleration = 5; }, null, "appear", "walk");
			EnemyAnimation a = e.GetComponent<EnemyAnimation>();
			a.appearAnimation = "appear";
			point.levelEnemies.Add(placed = Foe<FlyingEnemy>("Placed", 6, 1.5f, 0.2f, false, f => { f.maxSpeed = 1; f.acceleration = 5; }, null, "appear", "walk"));
			placed.GetComponent<EnemyAnimation>().appearAnimation = "appear";
			a.deathAnimation = Prefab("Dead", 0.3f, 0.3f, "dead");
			a.deathAnimation.With<DeathEnemyAnimation>(d => d.deathAnimation = "dead");
			point.enemies.Add(new Enemy { enemy = Host.MakePrefab(e.gameObject), maxEnemies = 1, appearPosition = Enemy.AppearPosition.AFTER });
		});
		Host.Run(0.1f);
		Assert.Equal(new Vector3(6, 1.5f, 0), placed.transform.position);
		Assert.True(Host.RunUntil(() => GameObject.Find("Foe(Clone)") != null, 1));
		FlyingEnemy foe = GameObject.Find("Foe(Clone)").GetComponent<FlyingEnemy>();
		Assert.Equal("appear", Clip(foe));
		Host.Run(0.1f);
		// The spawned copy appears at the point's x = 3 and holds still there through its appear
		// clip. It then walks left, facing left, with the sprite's x scale negative.
		Assert.Equal(3, foe.transform.position.x);
		Host.Run(0.2f);
		Assert.Equal("walk", Clip(foe));
		Assert.True(foe.transform.position.x < 3 && foe.GetComponent<tk2dAnimatedSprite>().scale.x < 0);
		// Killing through the manager sends the foe back to the Enemies pool, inactive. It also
		// spawns a Dead copy from EnemiesDeath that faces the same way, plays dead and returns to
		// its pool within 0.3 s.
		manager.destroyEnemy(foe.gameObject, player.gameObject);
		Transform dead = GameObject.Find("Dead(Clone)").transform;
		Assert.False(PoolManager.Pools["Enemies"].IsSpawned(foe.transform) || foe.gameObject.activeSelf);
		Assert.True(Clip(dead) == "dead" && dead.GetComponent<tk2dAnimatedSprite>().scale.x < 0);
		Assert.True(Host.RunUntil(() => !dead.gameObject.activeSelf, 0.3f));
		Assert.False(PoolManager.Pools["EnemiesDeath"].IsSpawned(dead));
	}

	[Fact]
	public void FerrisWheelPlaysItsStartThenRollingAudioAndSpinsWithItsSpeed()
	{
		PlataformEnemy wheel = null;
		AudioClip start = new AudioClip { length = 0.2f }, roll = new AudioClip { length = 1 };
		Level(() =>
		{
			Sound();
			point.levelEnemies.Add(wheel = Foe<PlataformEnemy>("Wheel", -1.5f, 0.201f, 0.4f, false, w => { w.maxSpeed = 1; w.acceleration = 5; w.gravity = 6; }, typeof(FerrisWheelAnimation), "walk"));
			wheel.gameObject.With<FerrisWheelAnimation>(a => { a.spinVelocity = 1; a.startAudio = start; a.walkAudio = roll; });
		});
		Host.Step();
		// One frame in, the 0.2 s start clip plays. A second later the 1 s rolling clip has taken
		// over and loops.
		Assert.True(wheel.audio.isPlaying && wheel.audio.clip == start);
		Host.Run(1);
		Assert.True(wheel.audio.isPlaying && wheel.audio.clip == roll && wheel.audio.loop);
		// The z angle falls 10 degrees per unit travelled from x = -1.5 and is read from
		// eulerAngles in the range 0 to 360. For example, 2 units of travel gives 340. It is
		// checked to whole degrees.
		Assert.Equal(360 - 10 * (wheel.transform.position.x + 1.5f), wheel.transform.eulerAngles.z, 0);
	}
}
