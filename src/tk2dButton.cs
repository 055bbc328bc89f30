using UnityEngine;

/// <summary>
/// Calls buttonPress when a touch begins on the button's collider. A disabled component or an
/// inactive object ignores touches.
/// </summary>
public class tk2dButton : tk2dGUIBase
{
	public delegate void ButtonPress(tk2dButton button);
	
	public ButtonPress buttonPress;
	
	protected virtual void Update()
	{
		if(enabled && gameObject.activeInHierarchy && InputUtil.testTouch(transform, TouchPhase.Began))
		{
			onPress();
		}
	}
	
	protected virtual void onPress()
	{
		if(buttonPress != null)
		{
			buttonPress(this);
		}
	}
}
