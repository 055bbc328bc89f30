/*
 * A cloud enemy that strikes with lightning. When its x comes within 0.1 of the target's x, it
 * plays a sound and casts a short ray straight down at the target's x. It then stretches a
 * lightning sprite to the hit distance and shows it for lightningTime seconds. A ray hit on the
 * target counts as a target collision, and the strike re-arms once the x gap grows past 0.1 again.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class CloudEnemy : EnemyBase {

	[MultiRange(0, 2, "Tempo em que o efeito do raio ira durar.")]
	public float lightningTime;
	public GameObject lightEffect;
	public string lightEffectAnimation;
	public AudioClip lightAudio;
	
	protected bool lightningStarted;
	protected tk2dAnimatedSprite lightAnimation;
	protected float lightHeight;
	
	protected override void Awake()
	{
		base.Awake();
		// OnSpawned is called directly so the enemy starts enabled and listens for pause without
		// being spawned from a pool.
		OnSpawned();
		GameObject newLightEffect = Instantiate(lightEffect) as GameObject;
		// The bolt's height at scale 1, read while the effect is still active.
		lightHeight = newLightEffect.renderer.bounds.size.y / newLightEffect.GetComponent<tk2dAnimatedSprite>().scale.y;
		newLightEffect.SetActive(false);
		// Places the bolt below the cloud, offset by a quarter of the cloud's height plus half the
		// bolt's height. It is positioned only here.
		newLightEffect.transform.position = transform.position - Vector3.up * (renderer.bounds.size.y / 4 + newLightEffect.renderer.bounds.size.y / 2);
		lightAnimation = newLightEffect.GetComponent<tk2dAnimatedSprite>();
		lightningStarted = false;
	}
	
	protected void Update () 
	{
		if(!pause && isEnabled) 
		{
			if(target != null && !lightningStarted) 
			{
				if(Mathf.Abs(transform.position.x - target.position.x) < 0.1f) 
				{
					startLightning();
				}
			}
			
			// Leaving the 0.1 band re-arms the strike, so a pass over the target fires at most one
			// bolt once a ray has hit something.
			if(target != null && Mathf.Abs(transform.position.x - target.position.x) > 0.1f) 
			{
				lightningStarted = false;
			}
		}
	}
	
	protected void startLightning() 
	{
		if(Pause.isAudioEnabled && lightAudio != null) 
		{
			audio.PlayOneShot(lightAudio);
		}
		
		RaycastHit hit;
		// The ray reaches at most 3 units. If it hits nothing, no bolt shows and lightningStarted
		// stays false, so the strike is tried again next frame.
		if(Physics.Raycast(new Vector3(target.position.x, transform.position.y, transform.position.z), Vector3.down, out hit, 3))
		{
			// Example: lightHeight 2 and a hit 1.5 units down give a y scale of 0.75, so the bolt
			// spans exactly the hit distance.
			lightAnimation.scale = new Vector3(lightAnimation.scale.x, hit.distance / lightHeight, lightAnimation.scale.z);
			if(hit.transform == target) 
			{
				targetCollision();
			}
			
			lightningStarted = true;
			StartCoroutine(doEffect());
		}
		
	}
	
	protected IEnumerator doEffect() 
	{
		lightAnimation.gameObject.SetActive(true);
		lightAnimation.Play(lightEffectAnimation);
		yield return new WaitForSeconds(lightningTime);
		lightAnimation.gameObject.SetActive(false);
		lightAnimation.Stop();
	}
}
