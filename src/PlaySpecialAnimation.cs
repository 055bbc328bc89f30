/*
 * A trigger zone: when a player with PlayerAnimation enters, it plays its SpecialAnimation steps
 * in order, then removes itself. A coroutine can first wait for the player to land. Each step's
 * end callback starts the next, and after the last step it either fades in music or destroys the
 * object.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(BoxCollider))]
public class PlaySpecialAnimation : MonoBehaviourExtends {

	public SpecialAnimation[] animations;

	public bool waitOnGround = false;
	public bool playMusicOnEnd = false;
	public AudioSource audioSource;

	protected IEnumerator enumerator;
	protected PlayerAnimation playerAnim;
	protected PlataformMove plataformMove;

	protected bool isPlaying;

	protected override void Awake() {
		base.Awake();
		GetComponent<BoxCollider>().isTrigger = true;
		// One enumerator for the object's lifetime, so the sequence runs once; an empty array
		// starts nothing and the object stays.
		enumerator = animations.GetEnumerator();
		
		//teste só ira tocar a musica se salvou o jogo no começo
		if (playMusicOnEnd && SaveAndLoadUtil.getCurrentSavePoint() == 0) {
			audioSource.Stop ();
		}
	}
	
	protected void OnTriggerEnter(Collider collider) {
		// Later entries are ignored once a sequence has begun.
		if(isPlaying) return;

		playerAnim = collider.gameObject.GetComponent<PlayerAnimation>();
		if(playerAnim != null) {
			isPlaying = true;
			plataformMove = collider.gameObject.GetComponent<PlataformMove>();
			StartCoroutine(waitPlayerOnGround());
		}
	}
	
	private IEnumerator waitPlayerOnGround() {
		if (waitOnGround) {
			while (!plataformMove.isGround) {
				yield return new WaitForEndOfFrame ();
			}
		}
		
		if(enumerator.MoveNext()) {
			SpecialAnimation anim = enumerator.Current as SpecialAnimation;
			anim.startAnimation(playerAnim, animationEnd);
		}
		
		StopCoroutine("waitPlayerOnGround");
	}
	
	protected void animationEnd() {

		if(enumerator.MoveNext()) {
			SpecialAnimation anim = enumerator.Current as SpecialAnimation;
			anim.startAnimation(playerAnim, animationEnd);
		} else if (playMusicOnEnd && SaveAndLoadUtil.getCurrentSavePoint() == 0) {
			// With audio disabled in this case, nothing more happens and the object is kept.
			if(SaveAndLoadUtil.getAudioEnabled() == true) {
				StartCoroutine(audioFade());
			}
		} else {
			Destroy(gameObject);
		}
	}

	private IEnumerator audioFade() {
		// Volume rises 0.05 every 0.05 seconds: 20 steps, about one second to full.
		audioSource.volume = 0;
		audioSource.Play ();
		while (audioSource.volume < 1) {
			audioSource.volume += 0.05f;
			yield return new WaitForSeconds (0.05f);
		}
		Destroy(gameObject);
	}

	public override void onPause(PauseMessage pauseMessanger) {
		base.onPause(pauseMessanger);
		
		if(playerAnim != null) {
			if(pause) {
				playerAnim.tk2danimation.Pause();
			} else {
				playerAnim.tk2danimation.Resume();
			}
		}
		
	}
}
