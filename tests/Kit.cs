using System;
using System.Collections.Generic;
using TouchScript.Gestures;
using UnityEngine;
using UnityHost;

/// <summary>Scene parts the tests build in code, sized as the scripts' own numbers suggest.</summary>
public static class Kit
{
	public static GameObject Obj(string name, float x, float y, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	/// <summary>The object's component of that type, added when missing, after set has run on it.</summary>
	public static T With<T>(this GameObject go, Action<T> set = null) where T : Component
	{
		T c = go.GetComponent<T>() ?? go.AddComponent<T>();
		if (set != null) set(c);
		return c;
	}

	/// <summary>A box collider with a renderer of the same size.</summary>
	public static GameObject Box(string name, float x, float y, float w, float h, bool trigger = false)
	{
		GameObject go = Obj(name, x, y);
		go.With<BoxCollider>(b => { b.size = new Vector3(w, h, 1); b.isTrigger = trigger; });
		go.With<MeshRenderer>(r => r.size = new Vector3(w, h, 0));
		return go;
	}

	/// <summary>Ground whose top is at y.</summary>
	public static GameObject Ground(float left, float right, float y = 0)
	{
		return Box("Ground", (left + right) / 2, y - 0.5f, right - left, 1);
	}

	/// <summary>"Main Camera" at z -3 with "GUICamera" on it, as the interface code expects.</summary>
	public static Camera Cameras(float x = 0, float y = 0)
	{
		GameObject main = Obj("Main Camera", x, y, typeof(Camera));
		main.transform.position = new Vector3(x, y, -3);
		main.tag = "MainCamera";
		GameObject gui = Obj("GUICamera", 0, 0, typeof(Camera));
		gui.transform.parent = main.transform;
		gui.transform.localPosition = Vector3.zero;
		return main.GetComponent<Camera>();
	}

	public static tk2dSpriteAnimationClip Clip(string name, bool once = true, int frames = 6, float fps = 30)
	{
		return new tk2dSpriteAnimationClip { name = name, fps = fps, frames = new string[frames], wrapMode = once ? tk2dSpriteAnimationClip.WrapMode.Once : tk2dSpriteAnimationClip.WrapMode.Loop };
	}

	public static tk2dAnimatedSprite Clips(this GameObject go, params tk2dSpriteAnimationClip[] clips)
	{
		return go.With<tk2dAnimatedSprite>(s => s.clips = clips);
	}

	/// <summary>An interface button on the GUI camera with a sprite, a renderer and a collider.</summary>
	public static T Button<T>(string name, ScreenPosition anchor = ScreenPosition.MiddleCenter) where T : tk2dButton
	{
		GameObject go = Box(name, 0, 0, 0.4f, 0.2f);
		go.With<tk2dSprite>();
		GameObject gui = GameObject.Find("GUICamera");
		if (gui != null) go.transform.parent = gui.transform;
		return go.With<T>(b => b.screenPosition = anchor);
	}

	public static tk2dButton Button(string name, ScreenPosition anchor = ScreenPosition.MiddleCenter) { return Button<tk2dButton>(name, anchor); }

	/// <summary>A press on what the main camera shows at that point, released a frame later.</summary>
	public static void Touch(Vector3 world) { Host.Tap(Host.ScreenPointOf(world)); }

	public static void Press(Component button) { Touch(button.transform.position); }

	public static readonly string[] PlayerClips = { "idle", "run", "jump", "startFall", "fall", "shortFall", "longFall", "lightChange", "shortHold", "normalHold", "longHold", "MorteChao", "MorteTras", "MorteFrente", "MorteParede" };

	/// <summary>
	/// The player as a level holds it: controller, run and jump (its TapGesture on a full-screen
	/// object), animation, death, item button and ledge holds. Its feet stand at y.
	/// </summary>
	public static PlataformMove Player(float x = 0, float y = 0)
	{
		GameObject jumpArea = Obj("JumpArea", 0, 0, typeof(TapGesture));
		GameObject floor = Obj("Floor", 0, -3);
		GameObject go = Obj("Player", x, y + 0.151f);
		go.With<CharacterController>(c => { c.height = 0.3f; c.radius = 0.1f; });
		go.With<MeshRenderer>(r => r.size = new Vector3(0.2f, 0.3f, 0));
		go.Clips(Array.ConvertAll(PlayerClips, n => Clip(n, n != "idle" && n != "run" && n != "jump" && n != "fall", 6, n == "run" ? 12 : 30)));
		PlataformMove move = go.With<PlataformMove>(m =>
		{
			m.maxSpeed = 1.5f; m.acceleration = 0.05f; m.startJumpHeight = 1.5f; m.jumpAcceleration = 5f;
			m.maxJumpHeight = 0.6f; m.gravity = 6f; m.maxFallHeight = 0.5f; m.fallDecelerate = 0.3f; m.slideLimit = 45f;
			m.jumpPressTrigger = jumpArea.GetComponent<TapGesture>();
		});
		go.With<PlayerAnimation>(a =>
		{
			a.idle = "idle"; a.run = "run"; a.startJump = "jump"; a.startFall = "startFall"; a.fall = "fall";
			a.endShortFall = "shortFall"; a.endLongFall = "longFall"; a.lightChange = "lightChange"; a.startRunVelocity = 0.1f;
		});
		go.With<PlayerDeath>(d => d.minimunGroundObject = floor.transform);
		tk2dButton itemButton = Button("ItemButton", ScreenPosition.BottomRight);
		go.With<PlayerItem>(i => { i.itemButton = itemButton; i.lostPointsWhenDied = 1; });
		go.With<PlataformaHold>(h => { h.shortHoldAnimation = "shortHold"; h.normalHoldAnimation = "normalHold"; h.longHoldAnimation = "longHold"; h.plataformLayers = 1; });
		return move;
	}

	/// <summary>A light manager with one lamp at x; its effect ends 0.6 s after the lamp is touched.</summary>
	public static LightManager Light(EnemyManager enemies, float x)
	{
		GameObject fx = Obj("Effect", 0, 0, typeof(ParticleSystem)), sweep = Obj("Sweep", 0, 0);
		sweep.transform.parent = fx.transform;
		AnimationClip clip = new AnimationClip { name = "animacao_quadrado", length = 0.6f };
		clip.AddEvent(new AnimationEvent { time = 0.6f, functionName = "destroyEffect" });
		sweep.With<Animation>(a => { a.clip = clip; a.AddClip(clip, clip.name); });
		sweep.With<LightChangeEffect>();
		Host.MakePrefab(fx);
		Transform lamp = Box("Lamp", x, 0.5f, 0.2f, 1, true).With<LightPoint>().transform;
		return Obj("Light", 0, 0).With<LightManager>(l => { l.enemyManager = enemies; l.lightPoints = new List<Transform> { lamp }; l.changeLightObjects = new List<ChangeLightObjects>(); l.lightChangeEffect = fx.GetComponent<ParticleSystem>(); });
	}

	/// <summary>Holds a touch anywhere for the seconds given, then lifts it.</summary>
	public static void Hold(float seconds)
	{
		Host.Press(1, new Vector2(10, 10));
		Host.Run(seconds);
		Host.Release(1);
		Host.Step();
	}
}
