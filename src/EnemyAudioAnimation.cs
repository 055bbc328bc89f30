/*
 * Adds sound to EnemyAnimation. The appear clip plays startAudio once, and the walk clip starts
 * looping walkAudio when nothing is playing. Pause pauses the AudioSource and resume restarts it,
 * and every play is gated on Pause.isAudioEnabled.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class EnemyAudioAnimation : EnemyAnimation {
	
	public AudioClip startAudio;
	public AudioClip walkAudio;
	
	protected virtual void Awake()
	{
		base.Awake();
		// OnSpawned is called directly, so the appear clip, its sound and the pause listener start
		// without a pool spawn.
		OnSpawned();
	}
	
	public override void playAppearAnimation() 
	{
		base.playAppearAnimation();
		audio.clip = startAudio;
		audio.loop = false;
		if(Pause.isAudioEnabled) {
			audio.Play();
		}
	}
	
	public override void playWalkAnimation() 
	{
		base.playWalkAnimation();
		// If startAudio is still playing when walking begins, the walk loop is not started here.
		if(!audio.isPlaying) 
		{
			audio.clip = walkAudio;
			audio.loop = true;
			if(Pause.isAudioEnabled) {
				audio.Play();
			}
		}
	}
	
	public override void onPause (PauseMessage pauseMessanger)
	{
		base.onPause (pauseMessanger);
		if(pause) 
		{
			audio.Pause();
		} 
		else if(Pause.isAudioEnabled) 
		{
			audio.Play();
		}
	}
	
}
