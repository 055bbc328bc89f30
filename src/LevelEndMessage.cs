/*
 * Signals that the level ended and carries nothing but its type string.
 */
using UnityEngine;

public class LevelEndMessage : Message {
	public const string ON_LEVEL_END = "onLevelEnd";
	
	public LevelEndMessage(string type) : base(type) {
	}
}
