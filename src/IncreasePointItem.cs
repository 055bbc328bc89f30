/*
 * A point pickup. When a collider with PlayerItem enters its trigger, it calls addPoint and plays
 * its clip if audio is enabled. It then hides, stops reacting and destroys itself one second
 * later.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(AudioSource))]
public class IncreasePointItem : MonoBehaviourExtends
{
	
	public AudioClip increaseAudio;
	
	protected override void Awake()
	{
		base.Awake ();
		GetComponent<BoxCollider>().isTrigger = true;
		audio.Stop();
		audio.loop = false;
		audio.clip = increaseAudio;
	}
	#region OnTriggerEnter
	private void OnTriggerEnter(Collider collider)
	{
		PlayerItem playerItem = collider.gameObject.GetComponent<PlayerItem>();
		if(playerItem != null)
		{
			// Happens once, because the collider is disabled a few lines below.
			playerItem.addPoint();
			if(Pause.isAudioEnabled && increaseAudio != null)
			{
				audio.Play();
			}
			// Hidden and no longer touched immediately; destruction waits one second for the audio.
			renderer.enabled = false;
			GetComponent<BoxCollider>().enabled = false;
			StartCoroutine(waitAudio());
		}
	}
	#endregion
	private IEnumerator waitAudio() 
	{
		yield return new WaitForSeconds(1.0f);
		Destroy(gameObject);
	}
}
