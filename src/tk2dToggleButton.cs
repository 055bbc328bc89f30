using UnityEngine;

/// <summary>
/// Button with an ON/OFF state; each press flips the state before buttonPress is called, so the
/// handler reads the new state.
/// </summary>
public class tk2dToggleButton : tk2dButton
{
	public enum ButtonState
	{
		ON,
		OFF
	}
	
	public ButtonState initialState;
	
	protected ButtonState _state;
	public ButtonState state
	{
		get {return _state;}
	}
	
	protected override void Awake()
	{
		base.Awake();
		setState(initialState);
	}
	
	public void setState(ButtonState state)
	{
		_state = state;
	}
	
	protected override void onPress()
	{
		setState(_state == ButtonState.ON ? ButtonState.OFF : ButtonState.ON);
		base.onPress();
	}
}
