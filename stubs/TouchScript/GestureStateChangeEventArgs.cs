// Stand-in for TouchScript's gesture state change event data: a small working replacement written from the scripts' calls.
using System;
using TouchScript.Gestures;

namespace TouchScript.Events
{
	public class GestureStateChangeEventArgs : EventArgs
	{
		public GestureStateChangeEventArgs(Gesture.GestureState state, Gesture.GestureState previousState)
		{
			State = state;
			PreviousState = previousState;
		}

		public Gesture.GestureState State { get; private set; }
		public Gesture.GestureState PreviousState { get; private set; }
	}
}
