/*
 * A pickup that chooses a random item type on Awake and loads the prefab with that item's name
 * from Resources. When a collider with PlayerItem touches it, it hands over that prefab and name
 * and plays a sound. It then hides itself and destroys its object one second later.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(BoxCollider))]
public class CollectedItem : MonoBehaviourExtends
{
	public AudioClip collectedAudio;
	protected string itemName;
	protected GameObject item;
	protected override void Awake()
	{
		base.Awake();
		Array array = Enum.GetValues(typeof(ItensProvider.Itens));
		// The last enum value is left out until the game is complete. With four values, Range(0,
		// 3) yields 0 to 2 before completion, and Range(0, 4) yields 0 to 3 after, since the int
		// maximum is exclusive.
		int countItens = array.Length - (SaveAndLoadUtil.getGameComplet()? 0 : 1);
		itemName = ItensProvider.getItemName((ItensProvider.Itens) array.GetValue(UnityEngine.Random.Range(0, countItens)));
		// If no resource has this name, item is null and the trigger ignores the player.
		item = Resources.Load(itemName) as GameObject;
		GetComponent<BoxCollider>().isTrigger = true;
		// Set up as a non-looping clip in advance so it only has to be played on pickup.
		audio.Stop();
		audio.loop = false;
		audio.clip = collectedAudio;
	}
	private void OnTriggerEnter(Collider collider)
	{
		PlayerItem playerItem = collider.gameObject.GetComponent<PlayerItem>();
		if(playerItem != null && item != null)
		{
			playerItem.addItem(item, itemName);
			if(Pause.isAudioEnabled && collectedAudio != null)
			{
				audio.Play();
			}
			// The object is hidden and stops collecting at once but is kept alive one second so the
			// pickup sound can finish.
			renderer.enabled = false;
			GetComponent<BoxCollider>().enabled = false;
			StartCoroutine(waitAudio());
		}
	}
	private IEnumerator waitAudio() 
	{
		yield return new WaitForSeconds(1.0f);
		Destroy(gameObject);
	}
}
