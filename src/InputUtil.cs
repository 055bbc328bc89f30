/*
 * Reports whether a main-camera ray through a touch hits the given transform, optionally only for
 * touches in one phase; with multitouch off, only the first touch is tested.
 */
using UnityEngine;

public static class InputUtil 
{
	/// Return true if obj is the GameObject under the position of the finger
	public static bool testTouch (Transform obj, TouchPhase? phase = null, bool multitouch = true)
	{
		if(Input.touchCount > 0) 
		{
			for (int i = 0; i < (multitouch ? Input.touchCount : 1); i++) 
			{ 
				Touch touch = Input.GetTouch(i);
				
				if (phase != null && phase != touch.phase)
				{
					continue;
				}
				
				Ray rayTouch = Camera.main.ScreenPointToRay(touch.position);
				Debug.DrawRay(rayTouch.origin, rayTouch.direction * 100, Color.yellow);
				
				RaycastHit hitTouch;
				
				// Only the nearest collider counts, and its transform must be obj itself.
				if (Physics.Raycast(rayTouch, out hitTouch) && hitTouch.transform == obj) 
				{
					return true;
				}
			}
			return false;	
		}
		return false;
	}
}
