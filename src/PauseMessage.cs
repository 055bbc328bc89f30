/*
 * Broadcasts the new pause state under ON_PAUSE_CHANGED.
 */
using UnityEngine;

public class PauseMessage : Message {
	public const string ON_PAUSE_CHANGED = "onPauseChanged";
	
	public bool paused;
	
	public PauseMessage(string type, bool paused) : base(type) {
		this.paused = paused;
	}
}
