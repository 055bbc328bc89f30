// Part of the plain stand-in of the engine: particle systems as play state only (nothing is emitted).
using System;

namespace UnityEngine
{
	/// <summary>Play, Pause and Stop reach the child systems too unless withChildren is false.</summary>
	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public Color startColor = Color.white;

		[NonSerialized] bool m_Playing;
		[NonSerialized] bool m_Paused;

		public bool isPlaying { get { return m_Playing && !m_Paused; } }

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem p in Targets(withChildren))
			{
				p.m_Playing = true;
				p.m_Paused = false;
			}
		}

		public void Pause(bool withChildren = true)
		{
			foreach (ParticleSystem p in Targets(withChildren))
			{
				if (p.m_Playing) p.m_Paused = true;
			}
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem p in Targets(withChildren))
			{
				p.m_Playing = false;
				p.m_Paused = false;
			}
		}

		ParticleSystem[] Targets(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}
	}
}
