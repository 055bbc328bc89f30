/*
 * A trigger on an enemy's child: while enabled, it calls targetCollision on its parent's EnemyBase
 * when the target enters. EnemyBase supplies its target and enabled state.
 */
using UnityEngine;

public class EnemyCollideTarget : MonoBehaviourExtends {
	
	[HideInInspector]
	public Transform target;
	
	public virtual void OnSpawned()
	{
		_isEnabled = true;
		_pause = false;
		
		MessageDispatcher.AddListener<PauseMessage>("onPauseChanged", onPause);
	}
	
	public virtual void OnDespawned() 
	{
		_isEnabled = false;
		MessageDispatcher.RemoveListener<PauseMessage>("onPauseChanged", onPause);
	}
	
	private void OnTriggerEnter(Collider collider) 
	{
		if(isEnabled && target != null && collider.transform == target) 
		{
			// The parent must carry an EnemyBase component for this call to work.
			transform.parent.gameObject.GetComponent<EnemyBase>().targetCollision();
		}
	}
	
}
