using UnityEngine;

/// <summary>
/// Interface element anchored to a point of the screen through GUIUtil.
/// </summary>
public class tk2dGUIBase : MonoBehaviour
{
	public ScreenPosition screenPosition;
	
	/// <summary>
	/// Null on elements without a sprite, such as text meshes.
	/// </summary>
	public tk2dSprite Sprite
	{
		get {return GetComponent<tk2dSprite>();}
	}
	
	/// <summary>
	/// Anchors on waking, so a script that places a fresh copy right after Instantiate (the
	/// scrolling credits) keeps its own position.
	/// </summary>
	protected virtual void Awake()
	{
		updatePosition();
	}
	
	/// <summary>
	/// Call again after the screen or the element's size changes, or after it is shown.
	/// </summary>
	public void updatePosition()
	{
		transform.position = GUIUtil.getObjectPosition(gameObject, screenPosition);
	}
}
