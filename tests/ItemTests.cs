/*
 * Runs the player's item system end to end in a hosted engine and checks how items spawn, animate,
 * move things and expire. Each test builds a prefab with Item and a level with Level. It then
 * gives the prefab to the player's PlayerItem through Use, or lets the player collect a gift box,
 * and steps simulated time before asserting. Level fills the shared player, items and button
 * fields, so it must run before Use, Jump, Land or Draws. Item registers each prefab as a named
 * resource, which is where gift draws find their item kinds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityHost;
using Xunit;

public class ItemTests : EngineTest
{
	PlataformMove player;
	PlayerItem items;
	tk2dButton button;

	/// <summary>
	/// Builds the cameras, ground from x -2 to end, and the player in one Host.Build. The extra
	/// clips are appended to the player's own sprite so that clips named by item fields exist
	/// there. The more callback runs last inside the same build, and PlayerItem and its button are
	/// read only after the build returns.
	/// </summary>
	void Level(float end = 40, Action more = null, params tk2dSpriteAnimationClip[] clips)
	{
		Host.Build(() =>
		{
			Kit.Cameras();
			Kit.Ground(-2, end);
			player = Kit.Player();
			tk2dAnimatedSprite s = player.GetComponent<tk2dAnimatedSprite>();
			s.clips = s.clips.Concat(clips).ToArray();
			if (more != null) more();
		});
		items = player.GetComponent<PlayerItem>();
		button = items.itemButton;
	}

	/// <summary>
	/// Makes a trigger box of size w by h and lets set configure its T component. It then turns the
	/// box into a prefab and registers it under name. Use hands the returned prefab to PlayerItem.
	/// </summary>
	static GameObject Item<T>(string name, Action<T> set, float w = 0.2f, float h = 0.2f) where T : ItemBase
	{
		GameObject go = null;
		Host.Build(() => { go = Kit.Box(name, 0, 0, w, h, true); go.With(set); Host.MakePrefab(go); });
		Host.RegisterResource(name, go);
		return go;
	}

	/// <summary>
	/// The single Host.Step lets the button appear before it is pressed. The item is then looked up
	/// by type in the scene, so callers use the result straight after the spawn it belongs to.
	/// </summary>
	T Use<T>(GameObject prefab) where T : ItemBase
	{
		items.addItem(prefab, prefab.name);
		Host.Step();
		Kit.Press(button);
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}

	/// <summary>
	/// Holds a touch at screen point (10, 10) for hold seconds, counting each step as 0.02 s, so a
	/// 0.3 hold runs about 15 steps. It returns the highest player y seen while the touch was held,
	/// not after release.
	/// </summary>
	float Jump(float hold)
	{
		float top = 0;
		Host.Press(1, new Vector2(10, 10));
		for (int i = 0; i < hold / 0.02f; i++) { Host.Step(); top = Mathf.Max(top, player.transform.position.y); }
		Host.Release(1);
		return top;
	}

	/// <summary>
	/// Returns false after 4 s without ground contact, so the assertion fails instead of waiting
	/// forever.
	/// </summary>
	bool Land() { return Host.RunUntil(() => player.isGround, 4); }

	[Fact]
	public void CollectedItemShowsOnTheButtonAndSpawnsForItsLifetime()
	{
		// The same prefab is registered under all three draw names, so whichever kind the gift
		// yields, the spawn is rock: it lives 0.5 s and appears offset by (2, 1) from the player.
		GameObject rock = Item<ItemBase>("JetPack", i => { i.lifeTime = 0.5f; i.initialPosition = new Vector2(2, 1); });
		Host.RegisterResource("Bomb", rock);
		Host.RegisterResource("Wall", rock);
		CollectedItem gift = null;
		Level(40, () => gift = Kit.Box("Gift", 1, 0.15f, 0.2f, 0.2f).With<CollectedItem>());
		Assert.False(button.gameObject.activeSelf);
		// The gift sits at x 1 on the running player's path. Picking it up shows the button and
		// hides the gift's renderer.
		Assert.True(Host.RunUntil(() => button.gameObject.activeSelf, 2));
		Assert.Same(rock, items.currentItem);
		Assert.Contains(button.Sprite.SpriteName, new[] { "jetpack", "bomb", "wall" });
		Assert.False(gift.renderer.enabled);
		Host.Step();
		Vector3 at = player.transform.position;
		Kit.Press(button);
		GameObject copy = GameObject.Find("JetPack(Clone)");
		Assert.Equal(at + new Vector3(2, 1, 0), copy.transform.position);
		Assert.False(button.gameObject.activeSelf);
		// At 0.4 s the clone is still alive, and it must be gone by 0.6 s, which brackets the 0.5
		// s lifeTime.
		Host.Run(0.4f);
		Assert.True(copy != null);
		Assert.True(Host.RunUntil(() => copy == null, 0.2f));
	}

	[Fact]
	public void JetpackLiftsWhileTouchedOnceItsStartClipEndsAndGoesAfterLanding()
	{
		GameObject prefab = Item<JetPackItem>("JetPack", j => { j.velocity = 4; j.lifeTime = 1.2f; j.startFlyAnimation = "startFly"; j.flyAnimation = "fly"; j.stopFlyAnimation = "stopFly"; });
		Level(40, null, Kit.Clip("startFly", true, 30), Kit.Clip("fly", false), Kit.Clip("stopFly", false));
		JetPackItem jet = Use<JetPackItem>(prefab);
		Assert.Same(player.transform, jet.transform.parent);
		Assert.True(Land());
		// A 0.3 s touch stays below 0.8 and leaves gravity on, while a 0.6 s touch passes 1.5 and
		// turns it off. Lift therefore begins only once the start clip has had time to end.
		Assert.True(Jump(0.3f) < 0.8f);
		Assert.True(player.allowGravity);
		Assert.True(Land());
		Assert.True(Jump(0.6f) > 1.5f);
		Assert.False(player.allowGravity);
		// By now the 1.2 s lifetime has passed, yet the jetpack stays while the player is
		// airborne. It must then vanish within 0.1 s of landing.
		Host.Run(0.6f);
		Assert.True(jet != null && !player.isGround);
		Assert.True(Land());
		Assert.True(Host.RunUntil(() => jet == null, 0.1f));
	}

	/// <summary>
	/// Spawns through the Enemies pool with y 0.151, just over half the 0.3 controller height, so
	/// the enemy starts on the ground. The boss flag is the one the bomb must skip.
	/// </summary>
	static MoveEnemy Enemy(float x, bool boss)
	{
		GameObject e = null;
		Host.Build(() =>
		{
			e = Kit.Obj("Enemy", 0, 0);
			e.With<CharacterController>(c => { c.height = 0.3f; c.radius = 0.15f; });
			e.With<PlataformEnemy>(p => { p.maxSpeed = 1; p.acceleration = 50; p.gravity = 6; p.boss = boss; p.ignoreColliderLayers = new int[0]; });
			Host.MakePrefab(e);
		});
		Transform t = PoolManager.Pools.Create("Enemies").Spawn(e.transform);
		t.position = new Vector3(x, 0.151f, 0);
		return t.GetComponent<MoveEnemy>();
	}

	[Fact]
	public void BombFallsExplodesOnSceneryAndSlowsTheEnemiesNearItButNotTheBoss()
	{
		// A decrease of -0.8 takes the enemies' speed of 1 to about 0.2 inside radius 1. near at x
		// 0.5 is hit, boss at x 1 is skipped by its flag, and far at x 3 is out of range.
		GameObject prefab = Item<BombItem>("Bomb", b =>
		{
			b.radius = 1; b.enemyDecreaseSpeed = -0.8f; b.gravity = 6; b.bombAnimation = "explode"; b.lifeTime = 1;
			b.initialPosition = new Vector2(0.3f, 0.1f);
			b.gameObject.Clips(Kit.Clip("explode"));
			b.rigidbody.isKinematic = true;
		}, 0.6f);
		Level();
		MoveEnemy near = Enemy(0.5f, false), boss = Enemy(1, true), far = Enemy(3, false);
		BombItem bomb = Use<BombItem>(prefab);
		tk2dAnimatedSprite clip = bomb.GetComponent<tk2dAnimatedSprite>();
		// The explode clip starts once the falling bomb reaches the ground near y 0.
		Assert.True(Host.RunUntil(() => clip.CurrentClip != null, 1));
		Assert.InRange(bomb.transform.position.y, -0.1f, 0.1f);
		Host.Run(0.1f);
		Assert.InRange(near.moveDirection.x, 0.19f, 0.21f);
		Assert.Equal(1, boss.moveDirection.x);
		Assert.Equal(1, far.moveDirection.x);
		Assert.True(Host.RunUntil(() => bomb == null, 1.1f));
		// One step after the bomb is destroyed, near's speed is back to 1.
		Host.Step();
		Assert.Equal(1, near.moveDirection.x);
	}

	[Fact]
	public void WallAppearsAndBlocksOnlyOnceItsClipEnds()
	{
		// The wall is 1 tall and placed 1 ahead of the player and 0.35 up. Until its clip ends it
		// stays hidden and acts as a trigger.
		GameObject prefab = Item<WallItem>("Wall", w => { w.wallAnimation = "wall"; w.lifeTime = 3; w.initialPosition = new Vector2(1, 0.35f); }, 0.2f, 1);
		Level(40, null, Kit.Clip("wall"));
		WallItem wall = Use<WallItem>(prefab);
		float x = player.transform.position.x, wx = wall.transform.position.x;
		Host.Run(0.1f);
		Assert.False(wall.renderer.enabled || !wall.collider.isTrigger);
		Assert.Equal(x, player.transform.position.x);
		Host.Run(2);
		Assert.True(wall.renderer.enabled);
		// After the clip, the wall is shown and solid, and the player rests about 0.2 short of its
		// x.
		Assert.InRange(player.transform.position.x, wx - 0.21f, wx - 0.19f);
		Assert.True(Host.RunUntil(() => wall == null, 1));
		Host.Run(0.5f);
		// Once the 3 s wall expires, the player runs past the spot where it stood.
		Assert.True(player.transform.position.x > wx);
	}

	[Fact]
	public void ShieldShowsAfterItsClipAndReplaysAfterALightChange()
	{
		GameObject prefab = Item<ShieldItem>("Shield", s => { s.shieldAnimation = "shield"; s.lifeTime = 5; });
		Level(40, null, Kit.Clip("shield"));
		ShieldItem shield = Use<ShieldItem>(prefab);
		tk2dAnimatedSprite look = player.GetComponent<tk2dAnimatedSprite>();
		Assert.False(shield.renderer.enabled);
		// The shield clip plays on the player's own sprite, and the shield renderer appears only
		// after about 0.2 s.
		Assert.Equal("shield", look.CurrentClip.name);
		Host.Run(0.2f);
		Assert.True(shield.renderer.enabled && player.isEnabled);
		// A start light change interrupts with lightChange and then replays shield. After the
		// finish message, shield is no longer shown.
		MessageDispatcher.Broadcast(new LightMessager("onStartLightChange", LightManager.LightTypes.DARK));
		Assert.Equal("lightChange", look.CurrentClip.name);
		Assert.True(Host.RunUntil(() => look.CurrentClip.name == "shield", 1));
		MessageDispatcher.Broadcast(new LightMessager("onFinishLightChange", LightManager.LightTypes.DARK));
		Host.Run(0.5f);
		Assert.NotEqual("shield", look.CurrentClip.name);
	}

	[Fact]
	public void SuperJumpRaisesTheJumpWhileAliveAndPlaysItsParticlesOnAJump()
	{
		GameObject prefab = Item<SuperJumpItem>("SuperJump", s => { s.addMaxJumpHeight = 1; s.lifeTime = 2; s.particle = s.gameObject.With<ParticleSystem>(); });
		Level();
		SuperJumpItem item = Use<SuperJumpItem>(prefab);
		ParticleSystem particle = item.particle;
		Assert.True(Land());
		Assert.False(particle.isPlaying);
		// addMaxJumpHeight 1 takes a 1.2 s jump above 1.1. After the 2 s life the same jump stays
		// under 0.95, so the boost lasts only as long as the item.
		Assert.True(Jump(1.2f) > 1.1f);
		Assert.True(particle.isPlaying);
		Assert.True(Host.RunUntil(() => item == null, 1));
		Assert.True(Land());
		Assert.True(Jump(1.2f) < 0.95f);
	}

	[Fact]
	public void ChangeItemBoostsTheRunAndGuardsFromDeathUntilItEndsButNotFromFalling()
	{
		GameObject prefab = Item<PlayerChangeItem>("Invencible", c =>
		{
			c.modifyMaxSpeed = 1; c.modifyAcceleration = 0.05f; c.modifyJumpHeight = 0.5f; c.modifyGravity = 6; c.modifyMaxFallHeight = 2;
			c.allowGravity = true; c.allowDie = false; c.lifeTime = 2;
		});
		// Ground ends at 5.5, so the boosted run eventually leaves it. That fall kills even under
		// a fresh change item and brings deaths to two.
		Level(5.5f);
		PlayerDeath death = player.GetComponent<PlayerDeath>();
		PlayerChangeItem item = Use<PlayerChangeItem>(prefab);
		Assert.True(Land());
		Host.Step();
		float v = player.moveDirection.x;
		Host.Run(0.06f);
		Assert.True(player.moveDirection.x - v > 0.25f);
		Host.Run(0.5f);
		Assert.InRange(player.controller.velocity.x, 2.4f, 2.51f);
		// The item's modifiers are copied onto PlataformMove unchanged.
		Assert.Equal(new[] { 1, 0.05f, 0.5f, 6, 2 }, new[] { player.modifyMaxSpeed, player.modifyAcceleration, player.modifyJumpHeight, player.modifyGravity, player.modifyMaxFallHeight });
		// killPlayer refuses to kill while allowDie is false. Once the item is gone, it accepts,
		// which is the first death.
		Assert.False(death.killPlayer(PlayerDeath.DeathType.NORMAL_DEATH, player.transform));
		Assert.True(Host.RunUntil(() => item == null, 1.5f));
		Assert.True(death.killPlayer(PlayerDeath.DeathType.NONE, null));
		Host.Run(0.6f);
		Use<PlayerChangeItem>(prefab);
		Assert.True(Host.RunUntil(() => death.deathTimes == 2, 1.7f));
	}

	/// <summary>
	/// Drops count gift boxes one at a time, 0.3 ahead of the player. For each, it waits until the
	/// gift is taken and checks that the button sprite is the lower-cased name of the drawn item.
	/// It returns the set of distinct sprite names.
	/// </summary>
	HashSet<string> Draws(int count)
	{
		HashSet<string> seen = new HashSet<string>();
		for (int i = 0; i < count; i++)
		{
			CollectedItem gift = null;
			Host.Build(() => gift = Kit.Box("Gift", player.transform.position.x + 0.3f, 0.15f, 0.2f, 0.2f).With<CollectedItem>());
			Assert.True(Host.RunUntil(() => !gift.renderer.enabled, 1));
			Assert.Equal(items.currentItem.name.ToLower(), button.Sprite.SpriteName);
			seen.Add(button.Sprite.SpriteName);
		}
		return seen;
	}

	[Fact]
	public void InvencibleIsDrawnOnlyOnceTheGameIsComplete()
	{
		// All four names are registered, but before setGameComplet only bomb, jetpack and wall are
		// drawn. Afterwards invencible can appear too.
		foreach (string n in new[] { "JetPack", "Bomb", "Wall", "Invencible" }) Item<ItemBase>(n, null);
		Level();
		Assert.Equal(new[] { "bomb", "jetpack", "wall" }, Draws(20).OrderBy(s => s));
		SaveAndLoadUtil.setGameComplet(true);
		Assert.Contains("invencible", Draws(20));
	}

	[Fact]
	public void AnAttachedItemIsDestroyedBeforeTheNextSpawnsWhileAPlacedOneStays()
	{
		Level();
		GameObject rock = Item<ItemBase>("Rock", i => i.lifeTime = 9), change = Item<PlayerChangeItem>("Invencible", c => c.lifeTime = 9);
		// Adding with an empty name leaves the button hidden.
		items.addItem(change, "");
		Host.Step();
		Assert.False(button.gameObject.activeSelf);
		ItemBase placed = Use<ItemBase>(rock);
		PlayerChangeItem first = Use<PlayerChangeItem>(change);
		Assert.True(placed != null && first.transform.parent == player.transform);
		// The second change item destroys the first before it spawns, while the placed rock
		// survives. ItemTimeUsed counts only the three presses.
		Use<PlayerChangeItem>(change);
		Assert.True(placed != null && first == null);
		Assert.Single(player.GetComponentsInChildren<PlayerChangeItem>());
		Assert.Equal(3, items.ItemTimeUsed);
	}
}
