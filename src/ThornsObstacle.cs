/*
 * Kills the player on contact: the box collider is made a trigger, and any entering object that
 * has PlayerDeath gets a ground death.
 */
using UnityEngine;

[RequireComponent (typeof(BoxCollider))]
public class ThornsObstacle : MonoBehaviourExtends {
	#region Life Cycle
	
	protected override void Awake () {
		base.Awake ();
		
		GetComponent<BoxCollider>().isTrigger = true;
	}
	#endregion
	
	#region colliders
	
	/**
	 * Verifica a entrada do player no collider dos espinhos
	**/
	void OnTriggerEnter(Collider collider) {
		// Objects without PlayerDeath are ignored.
		PlayerDeath playerDeath = collider.gameObject.GetComponent<PlayerDeath>();
		if (playerDeath != null) {
			playerDeath.killPlayer(PlayerDeath.DeathType.GROUND_DEATH, this.transform);
		}
	}
	#endregion
}
