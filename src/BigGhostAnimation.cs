/*
 * Plays the ghost's sprite clips and sounds. The walk clip is picked from the current light type.
 * An attack plays a sound and raises blackCamera's depth for one second. Death plays
 * DeathAnimation and destroys the object when that clip completes. Pause and light messages are
 * listened to from Awake until onEnemeyDestroy removes them, and that same call disables the ghost
 * so later light changes are ignored.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(tk2dAnimatedSprite))]
public class BigGhostAnimation : EnemyAnimation {

    public string whiteMoveAnimation;
	public string darkMoveAnimation;
	public string DeathAnimation;
	
	public AudioClip attackAudio;
	public AudioClip deathAudio;
	
	public Camera blackCamera;

	public override LightManager.LightTypes currentLightType {
		get {
			return base.currentLightType;
		}
		set {
			base.currentLightType = value;
		}
	}
	
	protected virtual void Awake() {
		base.Awake();
		
		_isEnabled = true;
		_pause = false;
		
		MessageDispatcher.AddListener<PauseMessage>("onPauseChanged", onPause);
		MessageDispatcher.AddListener<LightMessager>("onStartLightChange", onLightChange);
		MessageDispatcher.AddListener<LightMessager>("onFinishLightChange", onLightFinish);
	}
	
	protected void Start() {
		// Copies the global light type so the first walk clip matches the scene's light before any
		// change message arrives.
		currentLightType = LightManager.currentLightType;
	}
	
	/// <summary>
	/// The empty override means no base per-frame logic runs for this ghost; clips only change
	/// through the calls below.
	/// </summary>
	protected override void Update() {
		
	}
	
	public override void playWalkAnimation() {
		if(currentLightType == LightManager.LightTypes.DARK) {
			tk2danimation.Play(darkMoveAnimation);
		} else {
			tk2danimation.Play(whiteMoveAnimation);
		}
	}
	
	public override void playAttackAnimation() {
        if (Pause.isAudioEnabled) {
		    audio.PlayOneShot(attackAudio);
        }
		
		// A depth of 2 draws blackCamera after cameras of lower depth; waitSount sets it back to
		// -4 one second later.
		blackCamera.depth = 2f;
		StartCoroutine(waitSount());
	}
	
	IEnumerator waitSount() {
		
		yield return new WaitForSeconds(1f);
		blackCamera.depth = -4f;
	}
	
	/// <summary>
	/// A light change swaps the walk clip and freezes the enemy until onLightFinish re-enables it;
	/// a reload, which no onLightFinish follows, only swaps the clip and colour.
	/// This does nothing once the ghost is disabled by its death.
	/// </summary>
	public void onLightChange(Message message) {
		if(isEnabled) {
			currentLightType = (message as LightMessager).lightType;
			playWalkAnimation();
			
			if(!(message as LightMessager).isReloading) enemy.isEnabled = false;
		}
	}
	
	public void onLightFinish(Message message) {
		enemy.isEnabled = true;
	}
	
	protected override void onTargetHit(EnemyBase enemey, Transform target) {
		// Attacks when the enemy needs no collision to start or may already start; otherwise it
		// only plays its appearance.
		if(!enemy.startWhenCollide || enemy.canStartEnemy) {
			playAttackAnimation();
		} else {
			playAppearAnimation();
		}
	}
	
	public override void onEnemeyDestroy(EnemyBase enemy, GameObject destroyObject) {
		MessageDispatcher.RemoveListener<PauseMessage>("onPauseChanged", onPause);
		MessageDispatcher.RemoveListener<LightMessager>("onStartLightChange", onLightChange);
		MessageDispatcher.RemoveListener<LightMessager>("onFinishLightChange", onLightFinish);
		
		// Turning isEnabled off makes onLightChange skip any light message that still arrives.
		isEnabled = false;
		
		// The completion delegate is set before Play so the end of the death clip destroys the
		// object.
		tk2danimation.animationCompleteDelegate =  deathComplete;
		tk2danimation.Play(DeathAnimation);
	}
	
	void deathComplete(tk2dAnimatedSprite sprite, int clipId) {
		Destroy(gameObject);
	}
}
