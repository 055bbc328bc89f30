// Part of the plain stand-in of the engine: game objects, their components and activation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool activeSelfField = true;
		[NonSerialized] internal bool isPrefab;
		[NonSerialized] readonly Transform _transform;
		[NonSerialized] string _tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			_transform = new Transform();
			Attach(_transform);
			Engine.sceneObjects.Add(this);
		}

		internal void Attach(Component c)
		{
			c.gameObjectField = this;
			components.Add(c);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any tag string is accepted here; Unity throws when a tag that is not in its tag list is
		/// assigned.
		/// </summary>
		public string tag { get { return _tag; } set { _tag = value; } }

		public bool activeSelf { get { return activeSelfField; } }
		public bool activeInHierarchy
		{
			get { return activeSelfField && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}
		/// <summary>The engine's older name: reads as activeInHierarchy, writes as SetActive.</summary>
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		internal bool IsPrefab { get { return _transform.root.gameObject.isPrefab; } }

		public void SetActive(bool value)
		{
			if (activeSelfField == value) return;
			if (value)
			{
				activeSelfField = true;
				Engine.ActivateHierarchy(this);
			}
			else
			{
				List<GameObject> wasActive = Hierarchy().Where(g => g.activeInHierarchy).ToList();
				activeSelfField = false;
				Engine.Deactivated(wasActive);
			}
		}

		internal IEnumerable<GameObject> Hierarchy()
		{
			yield return this;
			foreach (Transform child in _transform.children.ToArray())
			{
				foreach (GameObject g in child.gameObject.Hierarchy()) yield return g;
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if (t != null && GetComponent(t) == null) AddComponent(t);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Cloner.InitSerialized(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && c.GetType().Name == type) return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			foreach (GameObject g in Hierarchy())
			{
				// Only each object's own active flag is tested, and the search still descends into
				// the children of inactive objects, so a component under an inactive parent can be
				// returned; Unity returns components only from active objects.
				if (!g.activeSelfField) continue;
				T c = g.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return Hierarchy().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour && !c.destroyed) received |= Engine.Call(c, methodName, value, true);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (GameObject g in Hierarchy().Where(g => g.activeInHierarchy).ToArray())
			{
				g.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			}
		}

		public static GameObject Find(string name)
		{
			// Matches the whole name only; Unity also treats a name that contains / as a path
			// through the hierarchy.
			return Engine.sceneObjects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined gives null in this stub, unlike Unity, which throws.
			return Engine.sceneObjects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
		}
	}
}
