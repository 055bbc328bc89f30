// Host-side API of the plain stand-in of the engine: what only the host does (build scenes, mark
// prefabs, register resources, press touches, step frames, reset), kept apart from the engine's names.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityHost
{
	public static class Host
	{
		/// <summary>Registers scene code by build index; Application.LoadLevel(index) runs it.</summary>
		public static void RegisterScene(int index, Action build) { Engine.scenes[index] = build; }

		/// <summary>Loads a registered scene at once.</summary>
		public static void LoadScene(int index) { Engine.LoadLevel(index); }

		/// <summary>Creates objects in the running scene with Awake held back until build returns.</summary>
		public static void Build(Action build) { Engine.Build(build); }

		/// <summary>Takes an object out of the scene: a prefab is never updated and never awakes.</summary>
		public static GameObject MakePrefab(GameObject prefab)
		{
			prefab.isPrefab = true;
			foreach (GameObject g in prefab.Hierarchy()) Engine.sceneObjects.Remove(g);
			return prefab;
		}

		public static void RegisterResource(string name, UnityEngine.Object asset) { Engine.resources[name] = asset; }

		public static void Step() { Engine.Step(); }

		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / Time.fixedDeltaTime - 1e-4);
			for (int i = 0; i < frames; i++) Engine.Step();
		}

		/// <summary>Steps frames until the condition holds; false when maxSeconds pass first.</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			float end = Time.time + maxSeconds;
			while (!condition())
			{
				if (Time.time >= end) return false;
				Engine.Step();
			}
			return true;
		}

		public static void Press(int fingerId, Vector2 screenPosition) { Input.HostPress(fingerId, screenPosition); }
		public static void Move(int fingerId, Vector2 screenPosition) { Input.HostMove(fingerId, screenPosition); }
		public static void Release(int fingerId) { Input.HostRelease(fingerId); }

		/// <summary>A press and, one frame later, the release.</summary>
		public static void Tap(Vector2 screenPosition)
		{
			Input.HostPress(99, screenPosition);
			Engine.Step();
			Input.HostRelease(99);
			Engine.Step();
		}

		/// <summary>The screen point where the main camera shows a world position.</summary>
		public static Vector2 ScreenPointOf(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

		public static void SetScreen(int width, int height) { Screen.widthValue = width; Screen.heightValue = height; }
		public static void SetPlatform(RuntimePlatform platform) { Application.platformValue = platform; }
		public static bool QuitRequested { get { return Application.quitRequested; } }
		public static List<string> Log { get { return Debug.messages; } }
		/// <summary>How many one-shots the source has started so far.</summary>
		public static int OneShots(AudioSource source) { return source.oneShotCount; }

		/// <summary>Clears the scene, registrations, prefs, time and settings between runs.</summary>
		public static void Reset()
		{
			foreach (GameObject g in Engine.sceneObjects)
			{
				foreach (Component c in g.components) c.destroyed = true;
				g.destroyed = true;
			}
			Engine.sceneObjects.Clear();
			Engine.destroyQueue.Clear();
			Engine.coroutines.Clear();
			Engine.scenes.Clear();
			Engine.resources.Clear();
			Engine.pendingLevel = null;
			PlayerPrefs.DeleteAll();
			Debug.messages.Clear();
			Time.timeValue = Time.deltaTimeValue = 0;
			Time.frameCountValue = 0;
			Time.timeScale = 1;
			Time.fixedDeltaTime = 0.02f;
			Application.loadedLevelValue = 0;
			Application.platformValue = RuntimePlatform.WindowsEditor;
			Application.quitRequested = false;
			Application.targetFrameRate = -1;
			QualitySettings.vSyncCount = 1;
			UnityEngine.Random.seed = 0;
			SetScreen(480, 320);
			Physics.EngineReset();
			Input.EngineReset();
			PoolManager.Pools.EngineReset();
		}
	}
}
