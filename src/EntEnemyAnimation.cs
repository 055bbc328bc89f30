/*
 * Adds audio to an enemy animation: a wake-up sound on appearing, a looping step sound while
 * walking, and silence on attacking. Each frame, the step loop plays only while the owning
 * MoveEnemy touches ground and sound is allowed, and it pauses in the air. On destruction by a
 * BigGhostEnemy with a death clip set, the clip plays and the object is destroyed when the clip
 * completes; any other destroyer removes the object at once.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class EntEnemyAnimation : EnemyAudioAnimation
{
	public string entDeathAnimation;
	public AudioClip wakeUpAudio;
	public AudioClip stepAudio;
	
	protected bool isGround;
	
	public override void playAppearAnimation ()
	{
		base.playAppearAnimation ();
		audio.Stop();
		audio.PlayOneShot(wakeUpAudio);
	}
	
	public override void playWalkAnimation ()
	{
		base.playWalkAnimation ();
		audio.clip = stepAudio;
		audio.loop = true;
		audio.Play();
	}
	
	public override void playAttackAnimation ()
	{
		base.playAttackAnimation ();
		audio.Stop();
	}
	
	protected override void Update ()
	{
		base.Update ();
		
		// The cast needs the enemy component to be a MoveEnemy; its flags come from the last
		// CharacterController move.
		isGround = !((((MoveEnemy)enemy).flags & CollisionFlags.CollidedBelow) == 0);
			
		if(tk2danimation!=null && tk2danimation.CurrentClip!=null && tk2danimation.CurrentClip.name == walkAnimation){
			if(isGround && !audio.isPlaying && !pause && Pause.isAudioEnabled) audio.Play();	
			else if(!isGround) audio.Pause();
		}		
	}
	
	
	public override void onEnemeyDestroy (EnemyBase enemy, GameObject destroyObject)
	{
		
		audio.Stop();
		
		if(destroyObject.GetComponent<BigGhostEnemy>() && entDeathAnimation.Length>0){
			tk2danimation.animationCompleteDelegate = completeDeath;
			tk2danimation.Play(entDeathAnimation);
			// Disabled so that it stays inert while the death clip plays; destruction waits for
			// completeDeath.
			isEnabled = false;
		}else{
			Destroy(gameObject);
		}		

	}
	
	protected void completeDeath(tk2dAnimatedSprite sprite, int clipId)
	{
		// The pause listener is removed before destruction so that pause messages do not reach a
		// destroyed object.
		MessageDispatcher.RemoveListener<PauseMessage>("onPauseChanged",onPause);
		GameObject.Destroy(gameObject);
	}
}
