// Part of the plain stand-in of the engine: touches on the screen, fed by the host between frames.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		int m_FingerId;
		Vector2 m_Position;
		TouchPhase m_Phase;

		internal Touch(int fingerId, Vector2 position, TouchPhase phase)
		{
			m_FingerId = fingerId;
			m_Position = position;
			m_Phase = phase;
		}

		public int fingerId { get { return m_FingerId; } }
		public Vector2 position { get { return m_Position; } }
		public TouchPhase phase { get { return m_Phase; } }
	}

	/// <summary>
	/// A pressed touch is Began on its first frame, then Moved or Stationary while held, and Ended on the
	/// frame after its release; it is gone the frame after that. Host changes apply at the next frame.
	/// </summary>
	public static class Input
	{
		class Finger
		{
			public int id;
			public Vector2 position, previous;
			public TouchPhase phase;
		}

		enum Kind { Press, Move, Release }

		struct Change
		{
			public Kind kind;
			public int fingerId;
			public Vector2 position;
		}

		static readonly List<Finger> fingers = new List<Finger>();
		static readonly List<Change> pending = new List<Change>();

		public static int touchCount { get { return fingers.Count; } }

		public static Touch GetTouch(int index)
		{
			Finger f = fingers[index];
			return new Touch(f.id, f.position, f.phase);
		}

		internal static void HostPress(int fingerId, Vector2 screenPosition)
		{
			pending.Add(new Change { kind = Kind.Press, fingerId = fingerId, position = screenPosition });
		}

		internal static void HostMove(int fingerId, Vector2 screenPosition)
		{
			pending.Add(new Change { kind = Kind.Move, fingerId = fingerId, position = screenPosition });
		}

		internal static void HostRelease(int fingerId)
		{
			pending.Add(new Change { kind = Kind.Release, fingerId = fingerId });
		}

		static Finger Find(int fingerId)
		{
			return fingers.Find(f => f.id == fingerId);
		}

		/// <summary>Advances the phases and applies the host's changes, in order.</summary>
		internal static void EngineBeginFrame()
		{
			fingers.RemoveAll(f => f.phase == TouchPhase.Ended || f.phase == TouchPhase.Canceled);
			foreach (Finger f in fingers)
			{
				f.previous = f.position;
				f.phase = TouchPhase.Stationary;
			}

			int applied = 0;
			for (; applied < pending.Count; applied++)
			{
				Change c = pending[applied];
				Finger f = Find(c.fingerId);
				if (c.kind == Kind.Press)
				{
					// A finger released this frame can press again only from the next frame on.
					if (f != null && f.phase == TouchPhase.Ended) break;
					if (f == null)
					{
						fingers.Add(new Finger { id = c.fingerId, position = c.position, previous = c.position, phase = TouchPhase.Began });
					}
					else
					{
						f.position = c.position;
					}
				}
				else if (c.kind == Kind.Move)
				{
					if (f == null || f.phase == TouchPhase.Ended) continue;
					f.position = c.position;
					if (f.phase == TouchPhase.Began) f.previous = c.position;
				}
				else
				{
					if (f == null) continue;
					// A touch that began this frame ends on the next one.
					if (f.phase == TouchPhase.Began) break;
					f.phase = TouchPhase.Ended;
				}
			}
			pending.RemoveRange(0, applied);

			foreach (Finger f in fingers)
			{
				if (f.phase == TouchPhase.Stationary && f.position != f.previous) f.phase = TouchPhase.Moved;
			}
		}

		internal static void EngineReset()
		{
			fingers.Clear();
			pending.Clear();
		}
	}
}
