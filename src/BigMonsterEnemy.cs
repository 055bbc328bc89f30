/*
 * Walks a large monster only between set frames of its current clip, so its movement matches the
 * drawn steps. When a step ends it plays a step sound and starts a camera shake. Update then tilts
 * the camera tagged NORMAL_CAMERA by a random amount that decays each frame until the rotation is
 * restored.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(tk2dAnimatedSprite))]
public class BigMonsterEnemy : PlataformEnemy {
	[MultiRange(0, 50, "Numeração do frame em que o bichao inicia ao passo pela primera vez")]
	public int startWalkFrameOne;
	[MultiRange(0 ,50, "Numeração do frame em que o bichao termina ao passo pela primera vez")]
	public int endWalkFrameOne;
	
	[MultiRange(0, 50, "Numeração do frame em que o bichao inicia ao passo pela segunda vez")]
	public int StartWalkFrameTwo;
	[MultiRange(0, 50, "Numeração do frame em que o bichao termina ao passo pela segunda vez")]
	public int endWalkFrameTwo;
	
	public AudioClip stepAudio;
	
	[MultiRange(0, 5, "Intensidade com que a camera ira tremer a cada passo.")]
	public float shakeIntensity;
	[MultiRange(0, 5, "Tempo que a camera ficará tremendo.")]
	public float shakeDecay;
	[MultiRange(0, 90, "Rotacao maxima que a camera pode atingir ao tremer.")]
	public float maxCameraRotation;
	
	protected bool isWaking;
	
	protected bool playShake;
	protected float actualShakeIntensity;
	protected Quaternion originCameraRotation;
	
	protected tk2dAnimatedSprite sprite;
	
	protected Camera targetCamera;
	
	public override void OnSpawned() {
		base.OnSpawned();
		
		sprite = GetComponent<tk2dAnimatedSprite>();
		
		// Spawn and despawn both reset motion, so a reused instance starts standing still.
		acceleration = 0;
		_moveDirection.x = 0f;
		isWaking = false;
		
		targetCamera = GameObject.FindGameObjectWithTag("NORMAL_CAMERA").GetComponent<Camera>();
	}
	
	public override void OnDespawned() {
		acceleration = 0;
		_moveDirection.x = 0f;
		isWaking = false;
		
		base.OnDespawned();
	}
	
	protected void Shake() {
		// A step during a shake keeps the rotation from before it.
		if(!playShake) originCameraRotation = targetCamera.transform.rotation;
		actualShakeIntensity = shakeIntensity;
		
		playShake = true;
	}
	
	private void Update() {
		
		if(playShake) {
			// Offsets the quaternion's raw z component, not an angle. With intensity 1 the offset
			// stays within ±0.2.
			targetCamera.transform.rotation = new Quaternion(originCameraRotation.x, originCameraRotation.y, originCameraRotation.z + (Random.Range(-actualShakeIntensity, actualShakeIntensity) * 0.2f), originCameraRotation.w);
			
			// Decays by a fixed amount per frame. Intensity 1 with decay 0.1 ends after about
			// eleven frames.
			actualShakeIntensity -= shakeDecay;
	
			if(actualShakeIntensity < 0) {
				playShake = false;
				targetCamera.transform.rotation = originCameraRotation;
			}
			
			Vector3 eulerAngles = targetCamera.transform.rotation.eulerAngles;
			
			// eulerAngles.z lies between 0 and 360, so any tilt read above maxCameraRotation snaps
			// back to the origin rotation.
			if(eulerAngles.z > Mathf.Abs(maxCameraRotation)) {
				targetCamera.transform.rotation = new Quaternion(originCameraRotation.x, originCameraRotation.y, originCameraRotation.z, originCameraRotation.w);
			}
		}
	}
	
	protected override void Move() {
		// Current frame index from clip time. For example, 1.5 s at 12 fps over 10 frames gives 18
		// % 10 = 8.
		int clipFrame = (int)((sprite.ClipTimeSeconds * sprite.ClipFps) % sprite.CurrentClip.frames.Length);
		
		if(isGround) {
			// Steps only start or end on the ground; in the air isWaking keeps its last value.
			if(clipFrame == startWalkFrameOne || clipFrame == StartWalkFrameTwo) {
				isWaking = true; 
			} else if(clipFrame == endWalkFrameOne || clipFrame == endWalkFrameTwo) {
                if (Pause.isAudioEnabled) {
				    audio.PlayOneShot(stepAudio);
                }
				
				Shake();
				isWaking = false;
				
			}
		}
		if(isWaking) { 
			_moveDirection.x = maxSpeed;
		} else {
			_moveDirection.x = 0;
		}
		
		base.Move();
	}
}
