/*
 * Carries an enemy together with one of three string event types, so listeners know which enemy
 * the event concerns.
 */
using UnityEngine;

public class EnemyMessage : Message {
	public const string ON_DESTOY_CALL = "onDestroyCall";
	public const string ON_TARGET_COLLIDER = "onTargetCollider";
	public const string ON_BOMB_EXPLODE = "onBombExplode";
	
	public EnemyBase enemy;
	
	public EnemyMessage(string type, EnemyBase enemy) : base(type) {
		this.enemy = enemy;
	}
}
