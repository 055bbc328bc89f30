// Part of the plain stand-in of the engine: legacy animation clips, their states and their events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	/// <summary>Calls functionName on the animated object's scripts when the clip's time passes time.</summary>
	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	/// <summary>A clip as timing only: its length, how it wraps and its events.</summary>
	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
		public List<AnimationEvent> events = new List<AnimationEvent>();

		public void AddEvent(AnimationEvent evt) { events.Add(evt); }
	}

	public class AnimationState
	{
		internal AnimationClip clip;
		internal float m_Time;
		internal int plays;
		internal readonly HashSet<AnimationEvent> fired = new HashSet<AnimationEvent>();

		internal AnimationState(string name, AnimationClip clip)
		{
			this.name = name;
			this.clip = clip;
		}

		public string name { get; private set; }
		public float speed = 1f;
		public bool enabled;
		public float length { get { return clip != null ? clip.length : 0; } }

		/// <summary>Setting the time re-arms the events at or after it.</summary>
		public float time
		{
			get { return m_Time; }
			set { m_Time = value; MarkPassed(); }
		}

		internal void MarkPassed()
		{
			fired.Clear();
			if (clip == null) return;
			foreach (AnimationEvent e in clip.events)
			{
				if (e != null && e.time < m_Time) fired.Add(e);
			}
		}
	}

	/// <summary>
	/// Plays one clip at a time by name. Each frame the playing state's time moves by deltaTime * speed and
	/// every event it passes is sent once per play (per cycle for a looping clip); a clip that plays once
	/// stops at its end.
	/// </summary>
	public class Animation : Behaviour
	{
		const float Tolerance = 1e-4f;

		public AnimationClip clip;
		List<AnimationClip> m_Clips = new List<AnimationClip>();
		List<string> m_Names = new List<string>();

		[NonSerialized] Dictionary<string, AnimationState> m_States;

		public void AddClip(AnimationClip clip, string newName)
		{
			int i = m_Names.IndexOf(newName);
			if (i >= 0)
			{
				m_Clips[i] = clip;
			}
			else
			{
				m_Names.Add(newName);
				m_Clips.Add(clip);
			}
			if (m_States != null) m_States.Remove(newName);
		}

		/// <summary>One state per added clip, and one for the default clip if it was not added.</summary>
		Dictionary<string, AnimationState> States()
		{
			if (m_States == null) m_States = new Dictionary<string, AnimationState>();
			for (int i = 0; i < m_Names.Count; i++)
			{
				if (!m_States.ContainsKey(m_Names[i])) m_States[m_Names[i]] = new AnimationState(m_Names[i], m_Clips[i]);
			}
			if (clip != null && DefaultState() == null && !m_States.ContainsKey(clip.name))
			{
				m_States[clip.name] = new AnimationState(clip.name, clip);
			}
			return m_States;
		}

		AnimationState DefaultState()
		{
			if (clip == null) return null;
			AnimationState named;
			if (m_States.TryGetValue(clip.name, out named) && ReferenceEquals(named.clip, clip)) return named;
			foreach (AnimationState s in m_States.Values)
			{
				if (ReferenceEquals(s.clip, clip)) return s;
			}
			return null;
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				return name != null && States().TryGetValue(name, out s) ? s : null;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States().Values) if (s.enabled) return true;
				return false;
			}
		}

		/// <summary>Plays the default clip.</summary>
		public bool Play()
		{
			if (clip == null) return false;
			States();
			return Play(DefaultState());
		}

		public bool Play(string animation)
		{
			return Play(this[animation]);
		}

		bool Play(AnimationState state)
		{
			if (state == null) return false;
			foreach (AnimationState s in States().Values)
			{
				if (s != state && s.enabled)
				{
					s.enabled = false;
					s.time = 0;
				}
			}
			if (!state.enabled)
			{
				state.enabled = true;
				state.plays++;
				state.MarkPassed();
			}
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in States().Values)
			{
				s.enabled = false;
				s.time = 0;
			}
		}

		internal override void EngineUpdate()
		{
			if (m_States == null) return;
			foreach (AnimationState s in new List<AnimationState>(m_States.Values))
			{
				if (s.enabled) Advance(s);
			}
		}

		void Advance(AnimationState s)
		{
			if (s.clip == null) return;
			float length = s.clip.length;
			WrapMode mode = s.clip.wrapMode;
			s.m_Time += Time.deltaTime * s.speed;

			if ((mode == WrapMode.Loop || mode == WrapMode.PingPong) && length > 0)
			{
				for (int cycles = 0; s.m_Time >= length - Tolerance && cycles < 1000; cycles++)
				{
					if (!Fire(s, length)) return;
					s.m_Time = Math.Max(0, s.m_Time - length);
					s.fired.Clear();
				}
				Fire(s, s.m_Time);
			}
			else if (mode == WrapMode.ClampForever)
			{
				if (s.m_Time > length) s.m_Time = length;
				Fire(s, s.m_Time);
			}
			else if (s.m_Time >= length - Tolerance)
			{
				int play = s.plays;
				Fire(s, length);
				// Ends unless an event stopped or restarted it.
				if (s.enabled && s.plays == play)
				{
					s.enabled = false;
					s.time = 0;
				}
			}
			else
			{
				Fire(s, s.m_Time);
			}
		}

		/// <summary>Sends the unfired events up to time t in order; false once the play was cut short.</summary>
		bool Fire(AnimationState s, float t)
		{
			List<AnimationEvent> due = new List<AnimationEvent>();
			foreach (AnimationEvent e in s.clip.events)
			{
				if (e != null && !s.fired.Contains(e) && e.time <= t + Tolerance) due.Add(e);
			}
			foreach (AnimationEvent e in due.OrderBy(x => x.time).ToArray())
			{
				if (s.fired.Contains(e)) continue;
				s.fired.Add(e);
				if (!string.IsNullOrEmpty(e.functionName))
				{
					gameObject.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
				}
				if (!this || !gameObject.activeInHierarchy || !s.enabled) return false;
			}
			return true;
		}
	}
}
