// Part of the plain stand-in of the engine: the base of every engine object, its lifetime, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		/// <summary>A destroyed object equals null, as in the engine.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static Object Instantiate(Object original)
		{
			// Only a GameObject or a Component can be cloned here. A null original ends in
			// NullReferenceException and any other Object in InvalidCastException at the cast in
			// Clone, where the engine throws ArgumentException for null and clones other objects.
			return Cloner.Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, position, rotation);
		}

		public static void Destroy(Object obj) { Destroy(obj, 0); }

		/// <summary>Acts at the end of the frame, or after t seconds.</summary>
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>Returns an array of that element type, taken from the active objects of the scene.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.sceneObjects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c)) found.Add(c);
				}
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}
	}

	/// <summary>
	/// Copies a hierarchy as the engine's serialization would: public and [SerializeField] fields of
	/// scripts, every field of the stand-in's own components, references into the copy remapped.
	/// </summary>
	internal static class Cloner
	{
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject root = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CreateCopies(root.transform, map, null);
			foreach (KeyValuePair<object, object> pair in map.ToArray())
			{
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			}
			copy.name = root.name + "(Clone)";
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			Engine.ActivateHierarchy(copy);
			return (Object)map[original];
		}

		static GameObject CreateCopies(Transform source, Dictionary<object, object> map, Transform parent)
		{
			GameObject go = new GameObject(source.gameObject.name);
			go.tag = source.gameObject.tag;
			go.layer = source.gameObject.layer;
			go.activeSelfField = source.gameObject.activeSelfField;
			map[source.gameObject] = go;
			map[source] = go.transform;
			if (parent != null) go.transform.SetParentLocal(parent);
			go.transform.localPosition = source.localPosition;
			go.transform.localRotation = source.localRotation;
			go.transform.localScale = source.localScale;
			foreach (Component c in source.gameObject.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(n);
				map[c] = n;
			}
			foreach (Transform child in source.children.ToArray()) CreateCopies(child, map, go.transform);
			return go;
		}

		/// <summary>A script's serialized arrays, lists and plain classes are never null, as the engine gives them.</summary>
		internal static void InitSerialized(Component c)
		{
			foreach (FieldInfo f in Fields(c.GetType()))
			{
				Type t = f.FieldType;
				if (IsEngineType(f.DeclaringType) || f.GetValue(c) != null || typeof(Object).IsAssignableFrom(t) || t == typeof(string)) continue;
				if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
				else if (typeof(IList).IsAssignableFrom(t) && t.IsGenericType || t.IsClass && t.IsDefined(typeof(SerializableAttribute), false)) f.SetValue(c, Activator.CreateInstance(t, true));
			}
		}

		static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (IsEngineType(t) || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) yield return f;
				}
			}
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType()))
			{
				object value;
				if (TryCopy(f.GetValue(from), map, out value)) f.SetValue(to, value);
			}
		}

		static bool TryCopy(object value, Dictionary<object, object> map, out object result)
		{
			result = value;
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return true;
			object mapped;
			if (map.TryGetValue(value, out mapped)) { result = mapped; return true; }
			if (value is Object) return true;
			Type type = value.GetType();
			if (type.IsValueType) return true;
			if (value is Array)
			{
				Array a = (Array)value;
				Array n = Array.CreateInstance(type.GetElementType(), a.Length);
				map[value] = n;
				for (int i = 0; i < a.Length; i++) { object e; TryCopy(a.GetValue(i), map, out e); n.SetValue(e, i); }
				result = n;
				return true;
			}
			if (value is IList && type.IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(type);
				map[value] = n;
				foreach (object item in (IList)value) { object e; TryCopy(item, map, out e); n.Add(e); }
				result = n;
				return true;
			}
			// Dictionaries are copied entry by entry here, with their keys shared. The engine does
			// not serialize dictionaries, so its clone keeps only what the field initializer
			// builds.
			if (value is IDictionary && type.IsGenericType)
			{
				IDictionary n = (IDictionary)Activator.CreateInstance(type);
				map[value] = n;
				foreach (DictionaryEntry entry in (IDictionary)value) { object e; TryCopy(entry.Value, map, out e); n[entry.Key] = e; }
				result = n;
				return true;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) || IsEngineType(type))
			{
				object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (ctor != null) n = ctor.Invoke(null);
				map[value] = n;
				CopyFields(value, n, map);
				result = n;
				return true;
			}
			return false;
		}
	}
}
