/// <summary>
/// Implemented by objects that react to "onPauseChanged" messages.
/// </summary>
public interface IPause {
	void onPause(PauseMessage pauseMessage);
}
