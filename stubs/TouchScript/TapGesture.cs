// Stand-in for TouchScript's tap gesture: a small working replacement written from the scripts' calls.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
	/// <summary>
	/// Began when a touch starts on the object (its collider is the first one the main camera's ray
	/// through the touch hits; anywhere on the screen when the object has no collider), Ended when
	/// that touch lifts. A cancelled or vanished touch also counts as lifted, so a press always ends.
	/// One touch is followed at a time; others are ignored until it ends.
	/// </summary>
	public class TapGesture : Gesture
	{
		[NonSerialized] bool tracking;
		[NonSerialized] int fingerId;

		void Update()
		{
			bool seen = false;
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);
				if (tracking)
				{
					if (touch.fingerId != fingerId) continue;
					seen = true;
					if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
					{
						tracking = false;
						SetState(GestureState.Ended);
					}
				}
				else if (touch.phase == TouchPhase.Began && IsOnObject(touch.position))
				{
					tracking = true;
					seen = true;
					fingerId = touch.fingerId;
					SetState(GestureState.Began);
				}
			}
			if (tracking && !seen)
			{
				tracking = false;
				SetState(GestureState.Ended);
			}
		}

		bool IsOnObject(Vector2 screenPosition)
		{
			if (GetComponent<Collider>() == null) return true;
			Camera camera = Camera.main;
			if (camera == null) return false;
			RaycastHit hit;
			return Physics.Raycast(camera.ScreenPointToRay(screenPosition), out hit) && hit.collider.gameObject == gameObject;
		}
	}
}
