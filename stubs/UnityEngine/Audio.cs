// Part of the plain stand-in of the engine: audio clips and sources, as play state only (no sound device).
using System;

namespace UnityEngine
{
	/// <summary>A sound; its length in seconds is set by the host.</summary>
	public class AudioClip : Object
	{
		public float length;
	}

	/// <summary>
	/// Plays its clip as state: a clip that does not loop stops after its length. Pause keeps the position
	/// and Play resumes it; Stop, a clip change, or the source or its object being switched off stop it.
	/// </summary>
	public class AudioSource : Behaviour
	{
		enum State { Stopped, Playing, Paused }

		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public bool playOnAwake = true;

		[NonSerialized] State m_State;
		[NonSerialized] float m_Time;
		[NonSerialized] AudioClip m_PlayingClip;

		/// <summary>One-shots started so far (read by the host).</summary>
		[NonSerialized] internal int oneShotCount;

		bool CanPlay { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }

		/// <summary>Drops the play state once the clip changed or the source went off.</summary>
		void Sync()
		{
			if (m_State == State.Stopped) return;
			if (!ReferenceEquals(clip, m_PlayingClip) || !clip || !CanPlay)
			{
				m_State = State.Stopped;
				m_Time = 0;
			}
		}

		public bool isPlaying { get { Sync(); return m_State == State.Playing; } }

		public void Play()
		{
			Sync();
			if (!CanPlay || !clip) return;
			if (m_State == State.Paused)
			{
				m_State = State.Playing;
				return;
			}
			m_PlayingClip = clip;
			m_Time = 0;
			m_State = State.Playing;
		}

		public void Pause()
		{
			Sync();
			if (m_State == State.Playing) m_State = State.Paused;
		}

		public void Stop()
		{
			m_State = State.Stopped;
			m_Time = 0;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (!CanPlay || !clip) return;
			oneShotCount++;
		}

		internal override void EngineEnable()
		{
			if (playOnAwake) Play();
		}

		internal override void EngineUpdate()
		{
			Sync();
			if (m_State != State.Playing) return;
			m_Time += Time.deltaTime;
			float length = clip.length;
			if (m_Time < length - 1e-4f) return;
			if (!loop)
			{
				Stop();
				return;
			}
			m_Time = length > 0 ? m_Time % length : 0;
		}
	}
}
