/// <summary>
/// Stage list panel of the title screen; it is only anchored, shown and hidden.
/// </summary>
public class tk2dList : tk2dGUIBase
{
}
