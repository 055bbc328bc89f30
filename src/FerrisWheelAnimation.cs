/*
 * Spins the wheel and runs the walk sound in proportion to the controller's horizontal speed.
 * Nothing happens until the enemy has a target and may start.
 */
using UnityEngine;

public class FerrisWheelAnimation : EnemyAudioAnimation {

	[MultiRangeAttribute(0,10,"Velocidade em que a roga gigante gira (Essa velocidade depende da prÃ³rpria velocidade de movimento do inimigo).")]
	public float spinVelocity;
	
	protected override void Awake ()
	{
		base.Awake ();
	}
	
	protected override void Update ()
	{
		if(enemy.target==null || !enemy.canStartEnemy) return;
		
		// The angle is spinVelocity × velocity.x × deltaTime × 10 degrees, negated; for example, 2
		// × 1 × 0.02 × 10 gives a turn of -0.4 degrees, clockwise for rightward motion.
		if(!pause) transform.Rotate(Vector3.forward * -(spinVelocity * controller.velocity.x * Time.deltaTime * 10));
		
		if(controller.velocity.x > 0.05f)
		{
			if(!audio.isPlaying){
				audio.clip = walkAudio;
				audio.loop = true;
				if(Pause.isAudioEnabled && !pause) audio.Play();				
			}
		}else if(audio.clip == walkAudio){
			audio.Stop();
		}
	}	
}
