/*
 * A point collectable. When a collider with PlayerItem touches it, it calls addPoint and turns off
 * the initial particle. It then turns on the final particle and destroys itself one second later.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class PointItem : MonoBehaviourExtends
{
	public ParticleSystem initialParticle;
	public ParticleSystem finalParticle;
	private void OnTriggerEnter(Collider collider)
	{
		PlayerItem playerItem = collider.gameObject.GetComponent<PlayerItem>();
		if(playerItem != null)
		{
			playerItem.addPoint();
			if(initialParticle != null)
			{
				initialParticle.enableEmission = false;
			}
			if(finalParticle != null)
			{
				finalParticle.enableEmission = true;
			}
			// No longer touched, so the point is added once.
			GetComponent<BoxCollider>().enabled = false;
			// The one second delay lets the final particle show before the object is destroyed.
			StartCoroutine("waitParticle");
		}
	}
	
	private IEnumerator waitParticle() 
	{
		yield return new WaitForSeconds(1.0f);
		StopCoroutine("waitParticle");
		Destroy(gameObject);
	}
}
