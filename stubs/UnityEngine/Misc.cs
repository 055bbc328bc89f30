// Part of the plain stand-in of the engine: time, screen, application, settings, prefs, logging, resources and attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal static float timeValue, deltaTimeValue;
		internal static int frameCountValue;
		public static float time { get { return timeValue; } }
		public static float deltaTime { get { return deltaTimeValue; } }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static int frameCount { get { return frameCountValue; } }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 480 by 320 and never updated from a real window, unlike the engine, which
		/// reports the actual screen size.
		/// </summary>
		internal static int widthValue = 480, heightValue = 320;
		public static int width { get { return widthValue; } }
		public static int height { get { return heightValue; } }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android }

	public static class Application
	{
		internal static int loadedLevelValue;
		internal static RuntimePlatform platformValue = RuntimePlatform.WindowsEditor;
		internal static bool quitRequested;
		public static int targetFrameRate = -1;
		public static int loadedLevel { get { return loadedLevelValue; } }
		public static RuntimePlatform platform { get { return platformValue; } }
		/// <summary>
		/// Always true here, unlike the engine, where it is false in the editor outside play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		/// <summary>The level is loaded at the end of the frame.</summary>
		public static void LoadLevel(int index) { Engine.pendingLevel = index; }
		public static void Quit() { quitRequested = true; }
	}

	public static class QualitySettings
	{
		public static int vSyncCount = 1;
	}

	/// <summary>Kept for the process, as the device keeps them.</summary>
	public static class PlayerPrefs
	{
		/// <summary>
		/// Held only in memory and lost when the process ends, whereas the engine writes prefs to
		/// storage that lasts between runs.
		/// </summary>
		internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return key != null && values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}
		static void Set(string key, object value)
		{
			if (key == null) throw new ArgumentNullException("key");
			values[key] = value;
		}
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static void DeleteAll() { values.Clear(); }
	}

	public static class Debug
	{
		internal static readonly List<string> messages = new List<string>();
		static void Write(string kind, object message) { messages.Add(kind + message); }
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
		/// <summary>
		/// Both DrawRay overloads draw nothing here, and LogError ignores its context.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			Object found;
			return Engine.resources.TryGetValue(path, out found) ? found : null;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute { }

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}

	public class MissingComponentException : Exception
	{
		public MissingComponentException(string message) : base(message) { }
	}
}
