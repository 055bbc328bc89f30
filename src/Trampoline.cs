/*
 * Launches the assigned target when it enters the trigger. It pushes the target forward, starts a
 * jump of jumpForce, plays the bounce animation and, if audio is enabled and a clip is set, the
 * jump sound.
 */
using UnityEngine;

[RequireComponent (typeof(tk2dAnimatedSprite))]
[RequireComponent (typeof(BoxCollider))]
[RequireComponent (typeof(AudioSource))]
public class Trampoline : MonoBehaviourExtends {
	
	public Transform 	target;
	[MultiRangeAttribute(0, 30, "Tamanho do novo pulo do alvo.")]
	public float 		jumpForce;
	[MultiRangeAttribute(0, 30, "força em que o trampolim vai jogar o personagem para frente.")]
	public float 		jumpVelocityForce;
	public string 		animation;
	public AudioClip	jumpAudio;
	
	#region Life Cycle
	
	protected override void Awake () {
		base.Awake();
		
		GetComponent<BoxCollider>().isTrigger = true;
		
		// Para e configura o audio
		audio.Stop();
		// With looping off, each bounce plays the clip once, and Play restarts it if it is still
		// sounding.
		audio.loop = false;
		audio.clip = jumpAudio;
	}
	
	#endregion 
	
	#region collider
	
	void OnTriggerEnter(Collider collider) {
		// Only the assigned target bounces, and it must carry a PlataformMove component for the
		// next lines to work.
		if (collider.transform == target) {
			// empurra o target
			PlataformMove targetMove = collider.gameObject.GetComponent<PlataformMove>();
			targetMove.modifyPlataformMoveDirection(Vector3.right * jumpVelocityForce);
			targetMove.startJump(jumpForce);
			
			// Altera a animação
			GetComponent<tk2dAnimatedSprite>().Play(animation);
			
			// Começa a tocar o pulo se ele estiver habilitado
			if (Pause.isAudioEnabled && jumpAudio) {
				audio.Play();
			}
		}
	}
	
	#endregion
}
