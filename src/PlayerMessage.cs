/*
 * Carries a player event type with the player's position, move direction and a fall height for
 * listeners.
 */
using UnityEngine;

public class PlayerMessage : Message {
    public const string ON_JUMP = "onJump";
    public const string ON_FALL = "onFall";
    public const string ON_DEATH = "onDeath";
    public Vector3 position;
    public Vector3 moveDirection;
    /// <summary>
    /// The constructor always overwrites this zero.
    /// </summary>
    public float fallYPosition = 0;
    
    public PlayerMessage(string type, Vector3 position, Vector3 moveDirection, float fallYPosition) : base(type) {
        this.position = position;
        this.moveDirection = moveDirection;
        this.fallYPosition = fallYPosition;
    }
}
