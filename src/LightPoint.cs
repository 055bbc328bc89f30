/*
 * Makes its box collider a trigger and, when an object with PlataformMove enters, calls the
 * optional delegate with this point's transform and the entrant's.
 */
using UnityEngine;

[RequireComponent (typeof(BoxCollider))]
public class LightPoint : MonoBehaviourExtends {
	
	public delegate void TargetHitDeletage(Transform lightPoint, Transform target);
	public TargetHitDeletage targetHitDelegate;
	
	#region Life Cycle
	
	protected override void Awake () {
		base.Awake();
		
		GetComponent<BoxCollider>().isTrigger = true;
	}
	
	#endregion
	
	#region Callbacks
	
	void OnTriggerEnter(Collider collider) {
		if (collider.gameObject.GetComponent<PlataformMove>() != null && targetHitDelegate != null) {
			targetHitDelegate(this.transform, collider.gameObject.transform);
		}
	}
	
	#endregion
}
