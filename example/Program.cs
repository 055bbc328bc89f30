// The engine's part and no more: registers the title screen and one short level, loads the title,
// feeds the touches given on the command line and prints what the scripts broadcast.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using TouchScript.Gestures;
using UnityEngine;
using UnityHost;
using SP = ScreenPosition;

static class Program
{
	/// <summary>
	/// Null until Level builds the player, so while only the title exists Status prints just the
	/// level, the buttons and the texts; each build of the level replaces it.
	/// </summary>
	static PlataformMove player;

	/// <summary>example [seconds] [--tap x,y@t] [--hold x,y@t0-t1] ...</summary>
	static void Main(string[] args)
	{
		// Set before any parsing so float.Parse and the 0.00 formats always use a dot, whatever
		// the machine's culture; a decimal comma would also collide with the comma that separates
		// x from y.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		float seconds = 12;
		List<float[]> touches = new List<float[]>();
		for (int i = 0; i < args.Length; i++)
		{
			// An argument without leading dashes is the run length, and a later one overrides an
			// earlier one; any dashed argument, whatever its name, takes the next argument as its
			// touch, so --tap and --hold differ only in the shape of that value.
			if (!args[i].StartsWith("--")) { seconds = float.Parse(args[i]); continue; }
			// Splitting on @, - and , turns 1,2@3 into [1, 2, 3] and 1,2@3-4 into [1, 2, 3, 4].
			float[] at = Array.ConvertAll(args[++i].Split('@', '-', ','), float.Parse);
			// Stored as x, y, press time, release time; the release is the last number, so the tap
			// [1, 2, 3] becomes [1, 2, 3, 3].
			touches.Add(new[] { at[0], at[1], at[2], at[at.Length - 1] });
		}
		Host.Reset();
		Host.RegisterScene(0, () => Load(0, Title));
		Host.RegisterScene(1, () => Load(1, Level));
		Host.LoadScene(0);
		// Index of the first engine log line not yet printed; it persists across frames so each
		// line is printed exactly once.
		int logged = 0;
		// The run lasts seconds divided by the fixed step, rounded, in frames; f starts at 1, so
		// the first frame's t is one step, not zero.
		for (int f = 1; f <= Math.Round(seconds / Time.fixedDeltaTime); f++)
		{
			// A press or release falls on the frame whose time span holds it.
			float t = f * Time.fixedDeltaTime;
			for (int i = 0; i < touches.Count; i++)
			{
				// For a press at 1.00, the frame with t = 1.00 matches, since 1.00 > 0.9801 and
				// 1.00 <= 1.0001; the small upper margin absorbs float error in f times the step.
				// Touch ids are the entry's position plus 1, so a Release ends the same touch its
				// Press began.
				if (touches[i][2] > t - 0.0199f && touches[i][2] <= t + 1e-4f) Host.Press(i + 1, new Vector2(touches[i][0], touches[i][1]));
				// Checked after the press, so an entry whose two times fall in one frame, such as
				// a tap, is pressed and then released within that frame.
				if (touches[i][3] > t - 0.0199f && touches[i][3] <= t + 1e-4f) Host.Release(i + 1);
			}
			Host.Step();
			// What the engine logged (exceptions in callbacks included), first lines only.
			for (; logged < Host.Log.Count; logged++) Say("log: " + Host.Log[logged].Split('\n')[0]);
			// Every 50th frame, counted from the first.
			if (f % 50 == 0) Status();
		}
	}

	/// <summary>
	/// Stamps each line with Time.time, the engine's clock, not the loop's t.
	/// </summary>
	static void Say(string line) { Console.WriteLine("{0,6:0.00}  {1}", Time.time, line); }

	/// <summary>
	/// Only x and y, to two decimals; z is dropped.
	/// </summary>
	static string V(Vector3 v) { return string.Format("({0:0.00}, {1:0.00})", v.x, v.y); }

	/// <summary>Once a second: the level, the player, the buttons shown (screen points) and the score texts.</summary>
	static void Status()
	{
		// Application.loadedLevel holds the index that the engine's LoadLevel stored: 0 on the
		// title, 1 in the level.
		string line = "level " + Application.loadedLevel;
		if (player)
		{
			// Player adds both PlayerItem and PlayerDeath to the player, so these lookups find
			// them.
			PlayerItem items = player.GetComponent<PlayerItem>();
			line += "  player " + V(player.transform.position) + "  points " + items.currentPoints + "  deaths " + player.GetComponent<PlayerDeath>().deathTimes;
			if (items.currentItem) line += "  item " + items.currentItem.name;
		}
		// Prints each button's centre, converted to screen points and rounded to whole numbers.
		foreach (tk2dButton b in UnityEngine.Object.FindObjectsOfType(typeof(tk2dButton)))
		{
			Vector3 p = Host.ScreenPointOf(b.transform.position);
			line += string.Format("  [{0} {1:0},{2:0}]", b.name, p.x, p.y);
		}
		foreach (tk2dTextMesh text in UnityEngine.Object.FindObjectsOfType(typeof(tk2dTextMesh)))
		{
			// Texts whose renderer is off are left out; each text built by Score has a renderer,
			// because Gui gives every object it makes a MeshRenderer.
			if (text.renderer.enabled) line += "  " + text.name + " " + text.text;
		}
		Say(line);
	}

	/// <summary>Runs at each level load, so after the scripts' MessageDispatcher.Restart too.</summary>
	static void Load(int index, Action build)
	{
		Say("load scene " + index);
		// The printers are added before build runs, so messages sent from the Awake, OnEnable and
		// Start calls that follow the build are printed as well.
		Listen<PlayerMessage>("onJump", "onFall", "onDeath");
		Listen<LevelEndMessage>("onLevelEnd");
		Listen<PauseMessage>("onPauseChanged");
		Listen<LightMessager>("onStartLightChange", "onFinishLightChange");
		Listen<EnemyMessage>("onDestroyCall", "onTargetCollider", "onBombExplode");
		build();
	}

	/// <summary>Adds Print for each type unless it is still there (no Restart since the last load).</summary>
	static void Listen<T>(params string[] types) where T : Message
	{
		// Print is generic and the conversion picks Print<T>. Each call makes a new delegate, but
		// delegates with the same method and target compare equal, so Array.IndexOf below still
		// finds one that was added on an earlier load.
		Callback<T> handler = Print;
		foreach (string type in types)
		{
			Delegate d;
			// Added only when the type has no entry, a null entry, or an entry without this
			// handler; a table that survived from the last load therefore gets no second Print,
			// and each message is printed once.
			if (!MessengerInternal.eventTable.TryGetValue(type, out d) || d == null || Array.IndexOf(d.GetInvocationList(), handler) < 0) MessageDispatcher.AddListener(type, handler);
		}
	}

	/// <summary>A message's type and public fields.</summary>
	static void Print<T>(T message) where T : Message
	{
		string line = message.type;
		// DeclaredOnly limits the list to fields declared on T itself, so fields inherited from
		// Message are not listed.
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
		{
			object v = f.GetValue(message);
			// A Vector3 shows x and y, a float shows two decimals, a Component shows its name and
			// position, and anything else, null included, goes through string concatenation, which
			// prints null as nothing.
			line += "  " + f.Name + " " + (v is Vector3 ? V((Vector3)v) : v is float ? ((float)v).ToString("0.00") : v is Component ? ((Component)v).name + " " + V(((Component)v).transform.position) : v);
		}
		Say(line);
	}

	static GameObject Obj(string name, float x, float y, Transform parent = null, float z = 0)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, z);
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	static T With<T>(this GameObject go, Action<T> set = null) where T : Component
	{
		// GetComponent gives null when the type is absent, so the component is added only in that
		// case; a second With of the same type configures the component that is already there, as
		// Item does with the prefab's collider.
		T c = go.GetComponent<T>() ?? go.AddComponent<T>();
		if (set != null) set(c);
		return c;
	}

	/// <summary>A box collider with a renderer of its size; triggers sit on the Ignore Raycast layer.</summary>
	static GameObject Box(string name, float x, float y, float w, float h, bool trigger = false, Transform parent = null)
	{
		GameObject go = Obj(name, x, y, parent);
		// The collider is 1 deep, while the renderer has no depth.
		go.With<BoxCollider>(b => { b.size = new Vector3(w, h, 1); b.isTrigger = trigger; });
		go.With<MeshRenderer>(r => r.size = new Vector3(w, h, 0));
		go.layer = trigger ? 2 : 0;
		return go;
	}

	/// <summary>An interface button on the GUI camera, or a prefab one.</summary>
	static T Button<T>(string name, SP anchor, bool prefab = false) where T : tk2dButton
	{
		// The parent is looked up by name among active objects, so Cameras must already have run
		// in this build; both Title and Level call it first. Prefab buttons are left without a
		// parent.
		GameObject go = Box(name, 0, 0, 0.4f, 0.2f, false, prefab ? null : GameObject.Find("GUICamera").transform);
		go.With<tk2dSprite>();
		if (prefab) Host.MakePrefab(go);
		// During a scene build the engine holds Awake back, so the anchor is in place before the
		// button script wakes.
		return go.With<T>(b => b.screenPosition = anchor);
	}

	static tk2dButton Button(string name, SP anchor) { return Button<tk2dButton>(name, anchor); }

	/// <summary>An anchored sprite (or text) on the GUI camera, without a collider.</summary>
	static T Gui<T>(string name, SP anchor) where T : tk2dGUIBase
	{
		GameObject go = Obj(name, 0, 0, GameObject.Find("GUICamera").transform);
		go.With<MeshRenderer>(r => r.size = new Vector3(0.3f, 0.2f, 0));
		go.With<tk2dSprite>();
		return go.With<T>(g => g.screenPosition = anchor);
	}

	static GameObject Prefab(string name, params Type[] components)
	{
		GameObject go = Obj(name, 0, 0);
		go.With<MeshRenderer>(r => r.size = new Vector3(0.2f, 0.2f, 0));
		// Components are added in the given order, after the renderer, and each may bring its
		// RequireComponent types with it.
		foreach (Type t in components) go.AddComponent(t);
		return Host.MakePrefab(go);
	}

	/// <summary>Clips of 6 frames: "name~" loops; the run shows 12 frames a second, the rest 30.</summary>
	static tk2dAnimatedSprite Clips(this GameObject go, string names)
	{
		// Names are split on spaces, and the fps test sees the untrimmed name, so only run~ gets
		// 12. For example, idle~ jump~ gives two looping clips, idle and jump, both at 30; each
		// clip's six frames are null strings.
		return go.With<tk2dAnimatedSprite>(s => s.clips = Array.ConvertAll(names.Split(' '), n => new tk2dSpriteAnimationClip
		{
			name = n.TrimEnd('~'), fps = n == "run~" ? 12 : 30, frames = new string[6],
			wrapMode = n.EndsWith("~") ? tk2dSpriteAnimationClip.WrapMode.Loop : tk2dSpriteAnimationClip.WrapMode.Once
		}));
	}

	/// <summary>"Main Camera" at z -3 with "GUICamera" on it.</summary>
	static void Cameras(float y)
	{
		GameObject main = Obj("Main Camera", 0, y, null, -3);
		main.tag = "MainCamera";
		main.With<Camera>();
		// GUICamera is a child of Main Camera at the same point, so it moves with the main camera;
		// Button and Gui find it by this name.
		Obj("GUICamera", 0, y, main.transform, -3).With<Camera>();
	}

	static void Title()
	{
		Cameras(0);
		Obj("InitialMenu", 0, 0).With<InitialMenu>(m =>
		{
			// Clips gives 30 fps to every clip except run, so the splash rate is set on its single
			// clip afterwards.
			m.splashAnimation = Obj("Splash", 0, 0).Clips("splash");
			m.splashAnimation.clips[0].fps = 10;
			m.menuBackground = Obj("MenuBackground", 0, 0).With<tk2dSprite>();
			m.playButton = Button("Play", SP.MiddleCenter);
			m.stagesButton = Button("Stages", SP.MiddleLeft);
			m.creditsButton = Button("Credits", SP.MiddleRight);
			m.backButton = Button("Back", SP.BottomLeft);
			m.exitButton = Button("Exit", SP.BottomRight);
			m.firstLevel = Button("Stage1", SP.TopLeft);
			m.secondLevel = Button("Stage2", SP.TopCenter);
			m.thirdLevel = Button("Stage3", SP.TopRight);
			// The fourth stage button shares MiddleLeft with Stages.
			m.fourthLevel = Button("Stage4", SP.MiddleLeft);
			m.comingSoon = Gui<tk2dGUIBase>("ComingSoon", SP.MiddleRight).Sprite;
			m.list = Gui<tk2dList>("StageList", SP.MiddleCenter);
			// Only the GameObject of the prefab button is kept.
			m.credits = Button<tk2dButton>("CreditsRoll", SP.BottomCenter, true).gameObject;
			m.loading = Prefab("Loading", typeof(tk2dSprite));
		});
	}

	/// <summary>Points, an item, a light point, a save point, thorns and the end, with a walking enemy.</summary>
	static void Level()
	{
		Cameras(0.15f);
		// Centred at x 6.5 and 19 wide, the ground runs from x -3 to 16; centred at y -0.5 and 1
		// high, its top is at y 0, the height everything else is placed against.
		Box("Ground", 6.5f, -0.5f, 19, 1);
		player = Player();
		Transform target = player.transform;
		// The camera follows the player's transform; Main Camera is found by name, which needs the
		// Cameras call above.
		GameObject.Find("Main Camera").With<SmoothCamera>(s => s.target = target);

		Item<JetPackItem>("JetPack", i => { i.velocity = 2; i.startFlyAnimation = "jetStart"; i.flyAnimation = "jetFly"; i.stopFlyAnimation = "jetStop"; });
		// The chain returns the animated sprite from Clips, goes back to its GameObject and adds a
		// kinematic Rigidbody there.
		Item<BombItem>("Bomb", i => { i.radius = 1; i.enemyDecreaseSpeed = -0.5f; i.bombAnimation = "explode"; i.gravity = 2; i.initialPosition = new Vector2(0.2f, 0.2f); }).Clips("explode").gameObject.With<Rigidbody>(r => r.isKinematic = true);
		Item<WallItem>("Wall", i => { i.wallAnimation = "wall"; i.initialPosition = new Vector2(-0.4f, 0.1f); });
		Item<PlayerChangeItem>("Invencible", i => { i.modifyMaxSpeed = 0.5f; i.allowGravity = true; i.allowDie = false; });

		// Three points, the number LevelEnd is given as totalLevelPoints below.
		foreach (Vector2 at in new[] { new Vector2(0.8f, 0.15f), new Vector2(1.9f, 0.6f), new Vector2(3.5f, 0.15f) }) Box("Point", at.x, at.y, 0.1f, 0.1f, true).With<PointItem>();
		Box("CollectedItem", 4.5f, 0.15f, 0.15f, 0.15f, true).With<CollectedItem>();
		// Start keeps its default saveNumber while the second save point gets 1, and the manager's
		// list keeps them in that order.
		SavePoint start = Box("Start", 0, 0.151f, 0.2f, 1, true).With<SavePoint>(), save = Box("SavePoint", 7.5f, 0.16f, 0.2f, 1, true).With<SavePoint>(s => s.saveNumber = 1);
		Box("Thorns", 9, 0.05f, 0.3f, 0.1f, true).With<ThornsObstacle>();
		SaveAndLoadManager saves = Obj("SaveAndLoadManager", 0, 0).With<SaveAndLoadManager>(s => { s.player = player.gameObject; s.savePoints = new List<SavePoint> { start, save }; });

		// The walking enemy: controller, walk and animation on the root, the contact trigger on a child.
		GameObject walker = Obj("Walker", 0, 0.15f);
		walker.With<CharacterController>(c => { c.height = 0.3f; c.radius = 0.1f; });
		walker.With<MeshRenderer>(r => r.size = new Vector3(0.2f, 0.3f, 0));
		walker.Clips("appear walk~ attack jump~");
		walker.With<PlataformEnemy>(e => { e.maxSpeed = 0.8f; e.acceleration = 2; e.gravity = 6; e.ignoreColliderLayers = new int[0]; e.deathType = PlayerDeath.DeathType.NORMAL_DEATH; });
		walker.With<PlataformEnemyAnimation>(a => { a.appearAnimation = "appear"; a.walkAnimation = "walk"; a.attackAnimation = "attack"; a.jumpAnimation = "jump"; });
		Box("Contact", 0, 0.15f, 0.3f, 0.3f, true, walker.transform).With<EnemyCollideTarget>();
		// Made a prefab only after the Contact child is attached; the engine reads prefab status
		// from an object's root, so the child counts as part of the prefab.
		Host.MakePrefab(walker);
		Enemy kind = new Enemy { enemy = walker, maxEnemies = 1, frequency = 0.5f, enemyLightType = LightManager.LightTypes.LIGHT, onlyOneLight = true };
		EnemyPoint point = Obj("EnemyPoint", 1, 0.16f).With<EnemyPoint>(p => { p.enemies = new List<Enemy> { kind }; p.levelEnemies = new List<EnemyBase>(); p.minInterval = 0.5f; p.maxLeftDistancy = 1; });
		EnemyManager enemies = Obj("EnemyManager", 0, 0).With<EnemyManager>(e => { e.enemyPoints = new List<EnemyPoint> { point }; e.target = target; e.startRightPoints = 1; });

		// The light effect: a particle object whose child sweeps for one clip, whose end event ends it.
		GameObject effect = Prefab("LightChangeEffect", typeof(ParticleSystem));
		AnimationClip sweep = new AnimationClip { name = "animacao_quadrado", length = 1, wrapMode = WrapMode.Once };
		sweep.AddEvent(new AnimationEvent { time = 1, functionName = "destroyEffect" });
		GameObject square = Box("Square", 0, 0, 3, 3, true, effect.transform);
		square.With<Animation>(a => a.clip = sweep);
		square.With<AudioSource>();
		square.With<LightChangeEffect>();
		Transform lightPoint = Box("LightPoint", 6, 0.5f, 0.2f, 1, true).With<LightPoint>().transform;
		ChangeLightObjects art = new ChangeLightObjects { material = new Material(), darkTexture = new Texture(), lightTexture = new Texture() };
		LightManager lights = Obj("LightManager", 0, 0).With<LightManager>(l =>
		{
			l.enemyManager = enemies;
			l.lightPoints = new List<Transform> { lightPoint };
			l.lightChangeEffect = effect.GetComponent<ParticleSystem>();
			l.changeLightObjects = new List<ChangeLightObjects> { art };
		});

		Obj("Pause", 0, 0).With<Pause>(p =>
		{
			p.pauseButton = Button<tk2dToggleButton>("PauseButton", SP.TopRight);
			p.pauseButton.initialState = tk2dToggleButton.ButtonState.OFF;
			p.menuButton = Button("Menu", SP.MiddleLeft);
			p.restartButton = Button("Restart", SP.MiddleCenter);
			p.audioButton = Button<tk2dToggleButton>("Audio", SP.MiddleRight);
			// Reads an AudioSource that is already on the Pause object; AddComponent adds a
			// component's RequireComponent types before the component itself, so this is null
			// unless Pause declares one.
			p.audioSource = p.GetComponent<AudioSource>();
			p.saveAndLoadManager = saves;
		});

		Box("LevelEnd", 12, 1, 0.2f, 2, true).With<LevelEnd>(l =>
		{
			// totalLevelPoints 3 and totalLightPoints 1 match the three Point triggers and the one
			// LightPoint built above.
			l.timeToEnd = 1; l.totalLevelPoints = 3; l.totalLightPoints = 1; l.segundosPerfeitos = 12;
			// Each entry pairs a transform with a component name and field name, plus an icon and
			// a text at one anchor; the currentTime entry has neither a transform nor a component.
			l.pointProperties = new List<PointPropertie>
			{
				Score(target, "PlayerItem", "currentPoints", SP.TopLeft),
				Score(lights.transform, "LightManager", "changeLightTimes", SP.MiddleLeft),
				Score(null, null, "currentTime", SP.TopCenter),
				Score(target, "PlayerDeath", "deathTimes", SP.MiddleRight),
			};
			l.firePrefab = Prefab("Fire", typeof(tk2dSprite), typeof(AudioSource));
			l.continueButton = Button<tk2dButton>("Continue", SP.BottomCenter, true).gameObject;
			l.loading = Prefab("Loading", typeof(tk2dSprite));
		});
	}

	/// <summary>An item prefab loaded by name (Resources), with the fields its script needs.</summary>
	static GameObject Item<T>(string name, Action<T> set) where T : ItemBase
	{
		GameObject go = Prefab(name);
		go.With<BoxCollider>(b => { b.size = new Vector3(0.1f, 0.4f, 1); b.isTrigger = true; });
		go.layer = 2;
		// lifeTime is set before the caller's setter runs, so that setter could override it; none
		// of the four items in Level does, so each keeps 3.
		go.With<T>(i => { i.lifeTime = 3; set(i); });
		// Registered under the prefab's own name, for lookup as a resource.
		Host.RegisterResource(name, go);
		return go;
	}

	static PointPropertie Score(Transform target, string component, string propertie, SP anchor)
	{
		GameObject text = Gui<tk2dGUIBase>(propertie + "Text", anchor).gameObject;
		// The text and the icon are separate GUI objects at the same anchor, named after the
		// field, as in currentPointsText and currentPointsIcon; Status prints texts by these
		// names.
		return new PointPropertie { target = target, component = component, propertie = propertie, icon = Gui<tk2dGUIBase>(propertie + "Icon", anchor), text = text.With<tk2dTextMesh>() };
	}

	/// <summary>The player, about 0.2 x 0.3 with its feet on y 0: run and jump, animation, death, item button, ledge holds.</summary>
	static PlataformMove Player()
	{
		TapGesture jumpArea = Obj("JumpArea", 0, 0).With<TapGesture>();
		// An empty marker 3 below the ground top, handed to PlayerDeath.
		Transform floor = Obj("Floor", 0, -3).transform;
		// Centred at y 0.151 with a height of 0.3, the feet are at 0.001, just above the ground
		// top at 0.
		GameObject go = Obj("Player", 0, 0.151f);
		go.With<CharacterController>(c => { c.height = 0.3f; c.radius = 0.1f; });
		go.With<MeshRenderer>(r => r.size = new Vector3(0.2f, 0.3f, 0));
		// Loops are idle, run (at 12 fps), jump, fall and jetFly; every other clip plays once at
		// 30 fps. The jet clip names match the ones JetPackItem is given in Level.
		go.Clips("idle~ run~ jump~ startFall fall~ shortFall longFall lightChange shortHold normalHold longHold MorteChao MorteTras MorteFrente MorteParede jetStart jetFly~ jetStop wall");
		PlataformMove move = go.With<PlataformMove>(m =>
		{
			m.maxSpeed = 1.5f; m.acceleration = 0.05f; m.startJumpHeight = 1.5f; m.jumpAcceleration = 5f;
			m.maxJumpHeight = 0.6f; m.gravity = 6f; m.maxFallHeight = 0.5f; m.fallDecelerate = 0.3f; m.slideLimit = 45f;
			m.jumpPressTrigger = jumpArea;
		});
		go.With<PlayerAnimation>(a =>
		{
			a.idle = "idle"; a.run = "run"; a.startJump = "jump"; a.startFall = "startFall"; a.fall = "fall";
			a.endShortFall = "shortFall"; a.endLongFall = "longFall"; a.lightChange = "lightChange"; a.startRunVelocity = 0.1f;
		});
		go.With<PlayerDeath>(d => d.minimunGroundObject = floor);
		// Created under GUICamera, so Level must build the cameras before it calls Player, which
		// it does.
		tk2dButton itemButton = Button("ItemButton", SP.BottomRight);
		go.With<PlayerItem>(i => { i.itemButton = itemButton; i.lostPointsWhenDied = 1; });
		go.With<PlataformaHold>(h => { h.shortHoldAnimation = "shortHold"; h.normalHoldAnimation = "normalHold"; h.longHoldAnimation = "longHold"; h.plataformLayers = 1; });
		return move;
	}
}
