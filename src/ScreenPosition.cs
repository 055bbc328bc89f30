/// <summary>
/// Screen anchors used by GUIUtil to place interface elements.
/// </summary>
public enum ScreenPosition
{
	TopLeft,
	TopCenter,
	TopRight,
	MiddleLeft,
	MiddleCenter,
	MiddleRight,
	BottomLeft,
	BottomCenter,
	BottomRight,
}
