// Part of the plain stand-in of the engine: colliders, rigidbodies, the character controller, raycasts and triggers.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	[Flags]
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4,
		CollidedSides = 1,
		CollidedAbove = 2,
		CollidedBelow = 4
	}


	public struct LayerMask
	{
		int m_Mask;
		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m = new LayerMask(); m.m_Mask = intVal; return m; }
	}

	public struct RaycastHit
	{
		Vector3 m_Point, m_Normal;
		float m_Distance;
		Collider m_Collider;

		internal RaycastHit(Vector3 point, Vector3 normal, float distance, Collider collider)
		{
			m_Point = point;
			m_Normal = normal;
			m_Distance = distance;
			m_Collider = collider;
		}

		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
	}

	/// <summary>An axis-aligned box that follows its object's position and scale; rotation is ignored.</summary>
	public class Collider : Component
	{
		bool m_Enabled = true;
		public bool isTrigger;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (!value) Physics.EndContacts(this);
				m_Enabled = value;
			}
		}

		/// <summary>The world box of the collider; empty on a prefab, which is in no scene.</summary>
		public Bounds bounds { get { return gameObject.IsPrefab ? new Bounds(Vector3.zero, Vector3.zero) : ComputeBounds(); } }

		internal virtual Bounds ComputeBounds() { return new Bounds(transform.position, Vector3.zero); }

		/// <summary>A local offset placed in the world: signed scale, no rotation.</summary>
		internal Vector3 WorldCenter(Vector3 localCenter)
		{
			return transform.position + Vector3.Scale(localCenter, transform.lossyScale);
		}

		internal Vector3 AbsScale
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
			}
		}

		/// <summary>Enabled and on a live, active object.</summary>
		internal bool Live { get { return this && m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Bounds ComputeBounds()
		{
			return new Bounds(WorldCenter(center), Vector3.Scale(size, AbsScale));
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override Bounds ComputeBounds()
		{
			Vector3 s = AbsScale;
			// A sphere is given its bounding cube, so raycasts, overlaps and trigger tests
			// register hits near its corners that the engine's true sphere would miss.
			float d = 2 * radius * Math.Max(s.x, Math.Max(s.y, s.z));
			return new Bounds(WorldCenter(center), new Vector3(d, d, d));
		}
	}

	public class ControllerColliderHit
	{
		internal CharacterController m_Controller;
		internal Collider m_Collider;
		internal Vector3 m_Point, m_Normal, m_MoveDirection;

		public CharacterController controller { get { return m_Controller; } }
		public Collider collider { get { return m_Collider; } }
		public GameObject gameObject { get { return m_Collider.gameObject; } }
		public Transform transform { get { return m_Collider.transform; } }
		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public Vector3 moveDirection { get { return m_MoveDirection; } }
	}

	/// <summary>A box 2*radius wide and deep and height tall that moves by Move and stops at solid colliders.</summary>
	public class CharacterController : Collider
	{
		public float height = 2f;
		public float radius = 0.5f;
		public Vector3 center;

		[NonSerialized] Vector3 m_Velocity;
		[NonSerialized] CollisionFlags m_Flags;

		public Vector3 velocity { get { return m_Velocity; } }
		public bool isGrounded { get { return (m_Flags & CollisionFlags.Below) != 0; } }

		internal override Bounds ComputeBounds()
		{
			Vector3 s = AbsScale;
			float h = Math.Max(height, 2 * radius);
			return new Bounds(WorldCenter(center), new Vector3(2 * radius * s.x, h * s.y, 2 * radius * s.z));
		}

		public CollisionFlags Move(Vector3 motion)
		{
			if (!Live) return CollisionFlags.None;

			int ownLayer = gameObject.layer;
			List<Collider> blockers = new List<Collider>();
			foreach (Collider c in Physics.LiveColliders())
			{
				if (c.isTrigger || ReferenceEquals(c.gameObject, gameObject)) continue;
				if (Physics.IsIgnored(ownLayer, c.gameObject.layer)) continue;
				blockers.Add(c);
			}

			Vector3 start = transform.position;
			Bounds box = bounds;
			Vector3 moved = Vector3.zero;
			CollisionFlags flags = CollisionFlags.None;
			List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
			Vector3 direction = motion.normalized;

			// Moves along y, then x, then z, clipping each axis on its own. There is no sliding
			// along slanted faces, no step offset and no slope limit, unlike the engine's capsule
			// controller.
			foreach (int axis in new[] { 1, 0, 2 })
			{
				float d = motion[axis];
				if (d == 0) continue;
				float sign = d > 0 ? 1 : -1;
				float want = Math.Abs(d);
				float room = want;
				List<Collider> stoppers = new List<Collider>();
				List<float> rooms = new List<float>();
				foreach (Collider c in blockers)
				{
					Bounds other = c.bounds;
					if (!Physics.OverlapOnOtherAxes(box, other, axis)) continue;
					float gap = d > 0 ? other.min[axis] - box.max[axis] : box.min[axis] - other.max[axis];
					// Sunk in from the approach side (its centre short of the face): held, not pushed
					// out; sunk in deeper than that: passes through.
					bool approaching = d > 0 ? box.center[axis] <= other.min[axis] : box.center[axis] >= other.max[axis];
					if (gap < -Physics.Skin && !approaching) continue;
					float r = Math.Max(0, gap - Physics.Skin);
					if (r < want)
					{
						stoppers.Add(c);
						rooms.Add(r);
						if (r < room) room = r;
					}
				}

				Vector3 step = Vector3.zero;
				step[axis] = sign * room;
				box.center = box.center + step;
				moved = moved + step;

				if (stoppers.Count == 0) continue;
				flags |= axis == 1 ? (d < 0 ? CollisionFlags.Below : CollisionFlags.Above) : CollisionFlags.Sides;
				Vector3 normal = Vector3.zero;
				normal[axis] = -sign;
				for (int i = 0; i < stoppers.Count; i++)
				{
					if (rooms[i] > room + 1e-5f) continue;
					Bounds other = stoppers[i].bounds;
					Vector3 point = new Vector3(
						Mathf.Clamp(box.center.x, other.min.x, other.max.x),
						Mathf.Clamp(box.center.y, other.min.y, other.max.y),
						Mathf.Clamp(box.center.z, other.min.z, other.max.z));
					point[axis] = d > 0 ? other.min[axis] : other.max[axis];
					hits.Add(new ControllerColliderHit
					{
						m_Controller = this,
						m_Collider = stoppers[i],
						m_Point = point,
						m_Normal = normal,
						m_MoveDirection = direction
					});
				}
			}

			transform.position = start + moved;
			m_Flags = flags;
			m_Velocity = Time.deltaTime > 0 ? moved / Time.deltaTime : Vector3.zero;

			foreach (ControllerColliderHit hit in hits)
			{
				if (!this || !gameObject.activeInHierarchy) break;
				if (!hit.m_Collider) continue;
				gameObject.SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
			}
			return flags;
		}
	}

	public class Rigidbody : Component
	{
		[NonSerialized] Vector3 m_Velocity;
		public float mass = 1f;
		public bool useGravity = true;
		public bool isKinematic;

		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

		/// <summary>Changes the velocity at once, as one fixed step of the force would.</summary>
		public void AddForce(Vector3 force)
		{
			if (isKinematic) return;
			m_Velocity = m_Velocity + force / (mass > 0 ? mass : 1f) * Time.fixedDeltaTime;
		}

		/// <summary>
		/// Adds gravity and moves by velocity only: nothing stops or pushes the body when it meets
		/// a collider, and there is no drag, unlike the engine's rigidbody.
		/// </summary>
		internal void Step()
		{
			if (isKinematic) return;
			if (useGravity) m_Velocity = m_Velocity + Physics.gravity * Time.fixedDeltaTime;
			transform.position = transform.position + m_Velocity * (Time.fixedDeltaTime * Time.timeScale);
		}
	}

	public static class Physics
	{
		internal const int IgnoreRaycastLayer = 1 << 2;
		internal const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		internal const int AllLayers = ~0;

		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		/// <summary>The gap a controller keeps from what stops it.</summary>
		internal const float Skin = 0.001f;

		static readonly bool[,] ignoredLayers = new bool[32, 32];
		static HashSet<Pair> triggerPairs = new HashSet<Pair>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31) throw new ArgumentException("Layer numbers must be between 0 and 31");
			ignoredLayers[layer1, layer2] = ignore;
			ignoredLayers[layer2, layer1] = ignore;
		}

		internal static bool IsIgnored(int layer1, int layer2)
		{
			if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31) return false;
			return ignoredLayers[layer1, layer2];
		}

		// ---- Raycasts -------------------------------------------------------------------------

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Cast(origin, direction, out hit, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, out hitInfo, distance, layerMask);
		}

		public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Cast(ray.origin, ray.direction, out hit, distance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}

		/// <summary>The nearest collider the ray enters within the distance; one it starts inside is not hit.</summary>
		static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero) return false;
			bool found = false;
			float best = float.PositiveInfinity;
			foreach (Collider c in LiveColliders())
			{
				if (!InMask(c, layerMask)) continue;
				float t;
				Vector3 normal;
				if (!RayBox(origin, dir, c.bounds, out t, out normal)) continue;
				if (t > distance || t >= best) continue;
				best = t;
				found = true;
				hitInfo = new RaycastHit(origin + dir * t, normal, t, c);
			}
			return found;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in LiveColliders())
			{
				if (!InMask(c, layerMask)) continue;
				Bounds b = c.bounds;
				if ((ClosestPoint(b, position) - position).sqrMagnitude <= radius * radius) found.Add(c);
			}
			return found.ToArray();
		}

		/// <summary>
		/// Every collider the sphere meets along the sweep, nearest first: the ray against each box grown
		/// by the radius; a collider the sphere already touches at the start is hit at distance 0.
		/// </summary>
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 dir = direction.normalized;
			foreach (Collider c in LiveColliders())
			{
				if (!InMask(c, layerMask)) continue;
				Bounds b = c.bounds;
				Vector3 closest = ClosestPoint(b, origin);
				if ((closest - origin).sqrMagnitude <= radius * radius)
				{
					// The point here is the box's nearest point to the origin, while the engine
					// reports the zero vector as the point of such a start overlap.
					hits.Add(new RaycastHit(closest, -dir, 0, c));
					continue;
				}
				if (dir == Vector3.zero) continue;
				// Growing the box by the radius on every axis sweeps a cube rather than a sphere,
				// so edges and corners are hit earlier than the engine's round sweep would hit
				// them.
				Bounds grown = new Bounds(b.center, b.size + Vector3.one * (2 * radius));
				float t;
				Vector3 normal;
				if (!RayBox(origin, dir, grown, out t, out normal) || t > distance) continue;
				Vector3 centerAtHit = origin + dir * t;
				hits.Add(new RaycastHit(ClosestPoint(b, centerAtHit), normal, t, c));
			}
			// Sorted nearest first here, while the engine returns these hits in no guaranteed
			// order.
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		// ---- The fixed step -------------------------------------------------------------------

		/// <summary>Moves the rigidbodies, then sends OnTriggerEnter for each trigger overlap that began.</summary>
		internal static void EngineFixedStep()
		{
			// Only trigger entry is simulated: solid colliders never raise OnCollisionEnter, and
			// OnTriggerStay and OnTriggerExit are never sent, though the engine sends all three.
			foreach (GameObject go in Engine.sceneObjects.ToArray())
			{
				if (!go || !go.activeInHierarchy) continue;
				foreach (Rigidbody rb in go.GetComponents<Rigidbody>()) rb.Step();
			}

			List<Collider> colliders = LiveColliders();
			int n = colliders.Count;
			Rigidbody[] bodies = new Rigidbody[n];
			bool[] moving = new bool[n];
			Bounds[] boxes = new Bounds[n];
			for (int i = 0; i < n; i++)
			{
				bodies[i] = AttachedBody(colliders[i]);
				moving[i] = bodies[i] != null || HasController(colliders[i]);
				boxes[i] = colliders[i].bounds;
			}
			HashSet<Pair> current = new HashSet<Pair>();
			List<Pair> entered = new List<Pair>();
			for (int i = 0; i < n; i++)
			{
				Collider a = colliders[i];
				for (int j = i + 1; j < n; j++)
				{
					Collider b = colliders[j];
					// Layer pairs set by IgnoreLayerCollision are not checked here, so they still
					// raise OnTriggerEnter, whereas the engine's layer collision matrix suppresses
					// those trigger events.
					if (!a.isTrigger && !b.isTrigger) continue;
					if (ReferenceEquals(a.gameObject, b.gameObject)) continue;
					if (bodies[i] != null && ReferenceEquals(bodies[i], bodies[j])) continue;
					if (!moving[i] && !moving[j]) continue;
					if (!Overlaps(boxes[i], boxes[j])) continue;
					Pair p = new Pair(a, b);
					current.Add(p);
					if (!triggerPairs.Contains(p)) entered.Add(p);
				}
			}
			triggerPairs = current;

			foreach (Pair p in entered)
			{
				Collider trigger = p.a.isTrigger ? p.a : p.b;
				Collider other = ReferenceEquals(trigger, p.a) ? p.b : p.a;
				if (!trigger.Live || !other.Live)
				{
					triggerPairs.Remove(p);
					continue;
				}
				trigger.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
				if (other && other.gameObject.activeInHierarchy)
				{
					other.gameObject.SendMessage("OnTriggerEnter", trigger, SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		/// <summary>A collider switched off, or on an object deactivated, loses its trigger contacts: back on, it enters afresh.</summary>
		internal static void EndContacts(Collider c)
		{
			triggerPairs.RemoveWhere(p => ReferenceEquals(p.a, c) || ReferenceEquals(p.b, c));
		}

		internal static void EngineReset()
		{
			Array.Clear(ignoredLayers, 0, ignoredLayers.Length);
			triggerPairs = new HashSet<Pair>();
			gravity = new Vector3(0, -9.81f, 0);
		}

		// ---- Helpers --------------------------------------------------------------------------

		/// <summary>Every enabled collider of an active object, in scene order.</summary>
		internal static List<Collider> LiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.sceneObjects.ToArray())
			{
				if (!go || !go.activeInHierarchy) continue;
				foreach (Collider c in go.GetComponents<Collider>())
				{
					if (c.enabled) list.Add(c);
				}
			}
			return list;
		}

		static bool InMask(Collider c, int layerMask)
		{
			int layer = c.gameObject.layer;
			return layer >= 0 && layer < 32 && ((1 << layer) & layerMask) != 0;
		}

		static Rigidbody AttachedBody(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
			{
				Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
				if (rb != null) return rb;
			}
			return null;
		}

		static bool HasController(Collider c)
		{
			foreach (CharacterController cc in c.gameObject.GetComponents<CharacterController>())
			{
				if (cc.enabled) return true;
			}
			return false;
		}

		/// <summary>Overlap on one axis: by a positive amount, or touching when either side is flat.</summary>
		static bool AxisOverlap(float aMin, float aMax, float bMin, float bMax)
		{
			if (aMin < bMax && bMin < aMax) return true;
			if (aMin == aMax || bMin == bMax) return aMin <= bMax && bMin <= aMax;
			return false;
		}

		internal static bool Overlaps(Bounds a, Bounds b)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			for (int k = 0; k < 3; k++)
			{
				if (!AxisOverlap(amin[k], amax[k], bmin[k], bmax[k])) return false;
			}
			return true;
		}

		internal static bool OverlapOnOtherAxes(Bounds a, Bounds b, int axis)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			for (int k = 0; k < 3; k++)
			{
				if (k == axis) continue;
				if (!AxisOverlap(amin[k], amax[k], bmin[k], bmax[k])) return false;
			}
			return true;
		}

		static Vector3 ClosestPoint(Bounds b, Vector3 p)
		{
			Vector3 lo = b.min, hi = b.max;
			return new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
		}

		/// <summary>Slab test: where a ray from outside enters the box, and the face normal there.</summary>
		static bool RayBox(Vector3 origin, Vector3 dir, Bounds box, out float tEnter, out Vector3 normal)
		{
			normal = Vector3.zero;
			tEnter = float.NegativeInfinity;
			float tExit = float.PositiveInfinity;
			int enterAxis = -1;
			Vector3 lo = box.min, hi = box.max;
			for (int k = 0; k < 3; k++)
			{
				float o = origin[k], d = dir[k];
				if (Math.Abs(d) < 1e-12f)
				{
					if (o < lo[k] || o > hi[k]) return false;
					continue;
				}
				float t1 = (lo[k] - o) / d, t2 = (hi[k] - o) / d;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tEnter) { tEnter = t1; enterAxis = k; }
				if (t2 < tExit) tExit = t2;
				if (tEnter > tExit) return false;
			}
			// Starting inside (or with the box behind) is not a hit.
			if (enterAxis < 0 || tEnter < 0) return false;
			normal[enterAxis] = dir[enterAxis] > 0 ? -1 : 1;
			return true;
		}

		struct Pair : IEquatable<Pair>
		{
			public readonly Collider a, b;
			public Pair(Collider a, Collider b) { this.a = a; this.b = b; }
			public bool Equals(Pair o)
			{
				return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
			}
			public override bool Equals(object o) { return o is Pair && Equals((Pair)o); }
			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
		}
	}
}
