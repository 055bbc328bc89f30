// Stand-in for TouchScript's gesture base class: a small working replacement written from the scripts' calls.
using System;
using TouchScript.Events;
using UnityEngine;

namespace TouchScript.Gestures
{
	/// <summary>A gesture on its object: a state, and StateChanged raised on every change of it.</summary>
	public abstract class Gesture : MonoBehaviour
	{
		public enum GestureState { Possible, Began, Ended }

		[NonSerialized] GestureState state = GestureState.Possible;

		public GestureState State { get { return state; } }

		public event EventHandler<GestureStateChangeEventArgs> StateChanged;

		protected void SetState(GestureState value)
		{
			GestureState previous = state;
			state = value;
			EventHandler<GestureStateChangeEventArgs> handler = StateChanged;
			if (handler != null) handler(this, new GestureStateChangeEventArgs(value, previous));
		}
	}
}
