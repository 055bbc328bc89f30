// Part of the plain stand-in of the engine: the scene, the frame loop, callbacks, coroutines and level loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static bool building;
		internal static int? pendingLevel;
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// <summary>The most derived method of that name, private ones included, as the engine finds it.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			string key = type.FullName + ":" + name + ":" + parameters;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethod) continue;
					int count = m.GetParameters().Length;
					int required = m.GetParameters().Count(p => !p.IsOptional);
					if (count == parameters || (required <= parameters && parameters <= count)) { found = m; break; }
				}
			}
			methods[key] = found;
			return found;
		}

		/// <summary>Calls a callback by name; an exception is logged and the frame goes on.</summary>
		internal static bool Call(Component target, string name, object value, bool hasValue)
		{
			MethodInfo m = FindMethod(target.GetType(), name, hasValue ? 1 : 0);
			if (m == null && hasValue && value == null) m = FindMethod(target.GetType(), name, 0);
			if (m == null) return false;
			try
			{
				object[] args = m.GetParameters().Length == 0 ? null : m.GetParameters().Select(p => p.IsOptional ? p.DefaultValue : value).ToArray();
				if (args != null) args[0] = value;
				object result = m.Invoke(target, args);
				if (result is IEnumerator && target is MonoBehaviour) StartCoroutine((MonoBehaviour)target, (IEnumerator)result, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		internal static void ComponentAdded(Component c)
		{
			if (c is MonoBehaviour && !building && !c.gameObject.IsPrefab && c.gameObject.activeInHierarchy) Wake((MonoBehaviour)c);
		}

		static void Wake(MonoBehaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake", null, false);
			}
			if (b.enabled && !b.destroyed) Call(b, "OnEnable", null, false);
		}

		/// <summary>Runs Awake (first activation only) and OnEnable on every object the activation reached.</summary>
		internal static void ActivateHierarchy(GameObject root)
		{
			if (building || root.IsPrefab || !root.activeInHierarchy) return;
			foreach (GameObject g in root.Hierarchy().ToArray())
			{
				if (!g.activeInHierarchy || g.destroyed) continue;
				foreach (Component c in g.components.ToArray())
				{
					if (c is MonoBehaviour && !c.destroyed) Wake((MonoBehaviour)c);
					else if (!(c is Behaviour) || ((Behaviour)c).enabled) c.EngineEnable();
				}
			}
		}

		internal static void Deactivated(List<GameObject> objects)
		{
			foreach (GameObject g in objects)
			{
				foreach (Component c in g.components.ToArray())
				{
					if (c is Collider) Physics.EndContacts((Collider)c);
					MonoBehaviour b = c as MonoBehaviour;
					if (b == null || !b.awoken) continue;
					if (b.enabled) Call(b, "OnDisable", null, false);
					foreach (Coroutine co in coroutines) if (co.owner == (object)b) co.done = true;
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			co.lastFrame = Time.frameCount;
			try
			{
				if (!co.routine.MoveNext()) { co.done = true; return; }
			}
			catch (Exception e)
			{
				co.done = true;
				Debug.LogException(e);
				return;
			}
			co.current = co.routine.Current;
			WaitForSeconds wait = co.current as WaitForSeconds;
			if (wait != null) co.resumeAt = Time.time + wait.seconds;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				if (endOfFrame)
				{
					if (co.current is WaitForEndOfFrame) Advance(co);
					continue;
				}
				if (co.lastFrame == Time.frameCount || co.current is WaitForEndOfFrame) continue;
				if (co.current is WaitForSeconds && Time.time < co.resumeAt - 1e-5f) continue;
				Coroutine inner = co.current as Coroutine;
				if (inner != null && !inner.done) continue;
				Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static IEnumerable<MonoBehaviour> Running()
		{
			foreach (GameObject g in sceneObjects.ToArray())
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && b.awoken && b.enabled && !b.destroyed) yield return b;
				}
			}
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour b in Running().Where(b => !b.started).ToArray())
			{
				if (b.started || b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy) continue;
				b.started = true;
				Call(b, "Start", null, false);
			}
		}

		static void Broadcast(string callback)
		{
			foreach (MonoBehaviour b in Running().Where(b => b.started).ToArray())
			{
				if (b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy) continue;
				Call(b, callback, null, false);
			}
		}

		/// <summary>One frame: FixedUpdate, the physics step, Update, coroutines, LateUpdate, the end of the frame.</summary>
		internal static void Step()
		{
			Time.frameCountValue++;
			// Every frame here advances game time by exactly one fixed step and runs FixedUpdate
			// and the physics step once; Unity instead has frames of varying length and runs
			// FixedUpdate zero or more times per frame.
			Time.deltaTimeValue = Time.fixedDeltaTime * Time.timeScale;
			Time.timeValue += Time.deltaTimeValue;
			Input.EngineBeginFrame();
			RunStarts();
			if (Time.timeScale > 0)
			{
				Broadcast("FixedUpdate");
				Physics.EngineFixedStep();
			}
			RunStarts();
			Broadcast("Update");
			RunCoroutines(false);
			Broadcast("LateUpdate");
			foreach (GameObject g in sceneObjects.ToArray())
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
				{
					if (!c.destroyed && (!(c is Behaviour) || ((Behaviour)c).enabled)) c.EngineUpdate();
				}
			}
			RunCoroutines(true);
			EndOfFrame();
		}

		static void EndOfFrame()
		{
			foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray())
			{
				if (entry.Value > Time.time + 1e-5f) continue;
				destroyQueue.Remove(entry);
				DestroyNow(entry.Key);
			}
			if (pendingLevel.HasValue)
			{
				int level = pendingLevel.Value;
				pendingLevel = null;
				LoadLevel(level);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			// Destroying here calls OnDestroy without a preceding OnDisable; Unity first calls
			// OnDisable on an active, enabled script that it destroys.
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = (Component)obj;
				if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Call(c, "OnDestroy", null, false);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			List<GameObject> all = go.Hierarchy().ToList();
			foreach (GameObject g in all)
			{
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && b.awoken && !b.destroyed) Call(b, "OnDestroy", null, false);
				}
			}
			foreach (GameObject g in all)
			{
				foreach (Component c in g.components) c.destroyed = true;
				g.destroyed = true;
				sceneObjects.Remove(g);
			}
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			foreach (Coroutine co in coroutines) if (co.owner.destroyed) co.done = true;
		}

		internal static void LoadLevel(int level)
		{
			Action build;
			if (!scenes.TryGetValue(level, out build))
			{
				Debug.LogError("Level '" + level + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject g in sceneObjects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(g);
			destroyQueue.Clear();
			coroutines.Clear();
			Application.loadedLevelValue = level;
			Build(build);
		}

		/// <summary>Runs scene code with Awake held back, so fields are set first as a scene file would have them.</summary>
		internal static void Build(Action build)
		{
			building = true;
			try { build(); }
			finally { building = false; }
			foreach (GameObject g in sceneObjects.Where(g => g.transform.parent == null).ToArray()) ActivateHierarchy(g);
		}
	}
}
