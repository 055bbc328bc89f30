/*
 * Drives a CharacterController runner: on the ground it accelerates forward, scaled by the slope
 * under it; in the air it applies gravity; and it holds a jump higher while a tap stays pressed.
 * FixedUpdate resets the per-frame modifiers once, records where a fall starts and refreshes the
 * slope hit. LateUpdate then moves the controller and updates the held jump. Other components push
 * temporary changes through the modify methods between those two points. Landings and jump starts
 * are broadcast through MessageDispatcher.
 */
using UnityEngine;
using TouchScript.Gestures;

[RequireComponent(typeof(CharacterController))]
public class PlataformMove : MonoBehaviourExtends {

	[MultiRangeAttribute(0,5, "Velocidade maxima que o jogador pode alcancar")]
	public float maxSpeed;
	[MultiRangeAttribute(0,2, "Aceleracaoo do player")]
	public float acceleration;
	[MultiRangeAttribute(0,5, "Altura que o jogador vai pular quando iniciar o pulo")]
	public float startJumpHeight;
	[MultiRangeAttribute(0,50, "Aceleracao que irÃ¡ aumentar o pulo enquanto o jogador estiver pressionando a tela desde que o pulo nao ultrapasse o maximo.")]
	public float jumpAcceleration;
	[MultiRangeAttribute(0,3, "Altura maximo que o player pode alcancar")]
	public float maxJumpHeight;
	[MultiRangeAttribute(0,10, "Gravidade que sera exercida no jogador")]
	public float gravity;
	[MultiRangeAttribute(0,10, "Altura mÃ¡xima em que o jogador pode cair sem sofrer penalidade")]
	public float maxFallHeight;
	[MultiRangeAttribute(0,3, "Desaceleracao que o jogador vai sofrer ao cair de uma altura maior que a altura maxima")]
	public float fallDecelerate;
	[MultiRangeAttribute(0,90, "Inclinacao maxima do solo o qual o player terÃ¡ alguma aceleracao positiva.")]
	public float slideLimit;

	/// <summary>
	/// When true, the slope does not scale acceleration and VerifySliding reports no slide; the
	/// frame reset sets it back to false.
	/// </summary>
	protected bool ignoreSlide = false;

	/// <summary>
	/// Modifier sums added to the inspector values. Each modify method adds with +=, so several
	/// callers in one frame add up, and all return to zero at the next frame's reset.
	/// </summary>
	private float _modifyMaxSpeed;
	public float modifyMaxSpeed {
		get { return _modifyMaxSpeed; }
	}
	
	private float _modifyAcceleration;
	public float modifyAcceleration {
		get { return _modifyAcceleration; }
	}
	private float _modifyJumpHeight;
	public float modifyJumpHeight {
		get { return _modifyJumpHeight; }
	}
	private float _modifyGravity;
	public float modifyGravity {
		get { return _modifyGravity; }
	}
	private float _modifyMaxFallHeight;
	public float modifyMaxFallHeight {
		get { return _modifyMaxFallHeight; }
	}
	private bool _allowGravity;
	public bool allowGravity {
		get { return _allowGravity; }
	}
	private bool _allowJump;
	public bool allowJump {
		get { return _allowJump; }
	}
	private Vector3 _modifyMoveDirection;
	public Vector3 modifyMoveDirection {
		get { return _modifyMoveDirection; }
	}

	/// <summary>
	/// Set once the modifiers are reset and cleared at the end of LateUpdate, so the reset runs
	/// once per rendered frame even when FixedUpdate runs several times. If no FixedUpdate runs in
	/// a frame, the previous values carry over.
	/// </summary>
	protected bool waitNextUpdate;
	private CharacterController _controller;
	public CharacterController controller {
		get { return _controller; }
	}
	
	/// <summary>
	/// Read from the flags of the last controller.Move or from modifyCollisionFlag, so it changes
	/// only after a move or an override.
	/// </summary>
	private bool _isGround;
	public bool isGround {
		get { 
			_isGround = (flags & CollisionFlags.CollidedBelow) != 0; 
			return _isGround;
		}
	}
	private Vector3 _moveDirection;
	public Vector3 moveDirection {
		get { return _moveDirection; }
	}
	private CollisionFlags _flags;
	public CollisionFlags flags {
		get { return _flags; }
	}
	/// <summary>
	/// Height where the current fall began; 0 means no fall is recorded.
	/// </summary>
	private float _fallYPostion = 0.0f;
	public float fallYPostion {
		get { return _fallYPostion; }
	}
	private bool _inputEnabled;
	public bool inputEnabled {
		get { return _inputEnabled; }
		set { _inputEnabled = value; }
	}

	protected bool canJump = false;
	protected bool jumpPressed;
	public TapGesture jumpPressTrigger;

	public Vector3 jumpStartPosition = Vector3.zero;

	private bool _isSliding;
	public bool isSliding {
		get { return _isSliding; }
		set { _isSliding = value; }
	}
	/// <summary>
	/// Written by VerifySliding in FixedUpdate and read by Move for the slope factor.
	/// </summary>
	protected RaycastHit slidingHit;
	protected float rayDistance;
	protected Vector3 contactPoint;

	protected override void Awake () {
		base.Awake();
		_controller = gameObject.GetComponent<CharacterController>();
		initializeMove ();
		_inputEnabled = true;
		// Half the height plus the radius: height 2 and radius 0.5 give a 1.5 ray.
		rayDistance = controller.height * 0.5f + controller.radius;

		MessageDispatcher.AddListener<LevelEndMessage>("onLevelEnd", onLevelEnd);
		if (jumpPressTrigger != null)
			jumpPressTrigger.StateChanged += jumpTriggerPress;
	}

	void OnDestroy() {
		MessageDispatcher.RemoveListener<LevelEndMessage>("onLevelEnd", onLevelEnd);
		if (jumpPressTrigger != null)
			jumpPressTrigger.StateChanged -= jumpTriggerPress;
	}
	
	/// <summary>
	/// Clears velocity, fall tracking, slide and jump state; called from Awake and when a ledge
	/// climb starts, so the old velocity does not carry over.
	/// </summary>
	public void initializeMove() {
		_fallYPostion = 0.0f;
		isSliding = false;
		ignoreSlide = false;
		_moveDirection = Vector3.zero;
		canJump = false;
		jumpPressed = false;
		controller.Move(Vector3.zero);
		waitNextUpdate = false;
	}

	void FixedUpdate() {
		
		//Verifica se o frame anterior executou algum action que tornou o player inelegivel para receber aceleração de gravidade ou alguma outra ação.
		if (!waitNextUpdate) {
			_modifyMaxSpeed = 0.0f;
			_modifyAcceleration = 0.0f;
			_modifyJumpHeight = 0.0f;
			_modifyMaxFallHeight = 0.0f;
			_modifyGravity = 0.0f;
			_modifyMoveDirection = Vector3.zero;
			_allowGravity = true;
			_allowJump = true;
			ignoreSlide = false;
			waitNextUpdate = true;
		}
		
		if(!pause && isEnabled) {
			Fall ();
			isSliding = VerifySliding();
		}
	}

	void LateUpdate() {
		if (!pause && isEnabled) {
			Move();
			// While the tap is held, vertical speed grows by jumpAcceleration per second. It stops
			// on falling, on passing the height cap or on hitting a ceiling: start y 1,
			// maxJumpHeight 2 and modifier 0.5 end it above 3.5.
			if(canJump) {
				_moveDirection.y += jumpAcceleration * Time.deltaTime;
				if (_moveDirection.y < 0) {
					canJump = false;
				} else if (jumpStartPosition.y + (maxJumpHeight + modifyJumpHeight) < transform.position.y) {
					canJump = false;
				} else if((flags & CollisionFlags.CollidedAbove) != 0) {
					canJump = false;
				}
			}
		} else {
			canJump = false;
		}
		waitNextUpdate = false;
	}
	
	protected void Move() {

		//Verifica se o personagem esta no chão ou caindo
		if(isGround) {
			// Ground angle over slideLimit, negative when the hit object's z rotation is below
			// 180: a 15-degree slope with slideLimit 30 and z rotation 15 gives -0.5.
			float multiplierAngle = 1.0f;
			if (!ignoreSlide) {
				if (slidingHit.transform != null) {
					multiplierAngle = Vector3.Angle(slidingHit.normal, Vector3.up) / slideLimit * (slidingHit.transform.rotation.eulerAngles.z < 180.0f ? -1 : 1);
				}
			}

			// Together these add acceleration*(1+factor) per call, unscaled by deltaTime. A factor
			// of -0.5 adds half, -1 adds nothing, and below -1 pushes backward.
			_moveDirection.x += (acceleration + modifyAcceleration);
			_moveDirection.x += (acceleration + modifyAcceleration) * multiplierAngle;

			// Floored at 0, so a large negative modifier stops forward motion instead of inverting
			// the cap.
			float _currentMaxSpeed = (maxSpeed + modifyMaxSpeed);
			if (_currentMaxSpeed < 0) {
				_currentMaxSpeed = 0;
			}

			//Verifica se o immpacto fez o personagem alcançar uma velocidade superios a velocidade máxima.
			if(moveDirection.x > _currentMaxSpeed) {
				_moveDirection.x = _currentMaxSpeed;
			} else if(moveDirection.x <= 0) {
				// A factor of 0 zeroes any non-positive speed. Otherwise backward speed is capped
				// at the same magnitude, and exactly 0 becomes ±0.01 with its sign taken from the
				// hit object's x rotation.
				if (multiplierAngle == 0.0f) {
					_moveDirection.x = 0f;
				} else if (moveDirection.x < -_currentMaxSpeed) { 
					_moveDirection.x = -_currentMaxSpeed;
				} else if (_moveDirection.x == 0) { //verifica se não ficou zero
					_moveDirection.x = 0.01f * (slidingHit.transform.rotation.eulerAngles.x < 180.0f ? -1 : 1);
				}
			}

			//Variavel para limitar o pulo quando o jogador cair de alguma altura de forma que o pulo devolverá o player exatamente para a posição do pulo
			if (_moveDirection.y < -1.0f) {
				_moveDirection.y = -1.0f;
			}

		} else if(_allowGravity) {
			// Skipped for a frame in which a caller passed false to modifyAllowGravity.
			_moveDirection.y -= (gravity + modifyGravity) * Time.deltaTime;
		}
		// Added into the stored velocity, so its effect outlasts the modifier reset; the returned
		// flags feed isGround.
		_moveDirection += modifyMoveDirection;
		_flags = controller.Move(moveDirection * Time.deltaTime);
	}
	
	protected void Fall() {

		if(!isGround && moveDirection.y < 0 && fallYPostion == 0.0) {
			_fallYPostion = controller.transform.position.y;
			
		} else if(isGround && fallYPostion != 0.0) {
			// Landing after a recorded fall broadcasts onFall with the start height; a fall from
			// higher than the fall limit also subtracts fallDecelerate from forward speed.
			MessageDispatcher.Broadcast<PlayerMessage>(new PlayerMessage("onFall", controller.transform.position, moveDirection, fallYPostion), DispatcherMode.DONT_REQUIRE_LISTENER);
			if(fallYPostion - controller.transform.position.y > maxFallHeight + modifyMaxFallHeight)
				_moveDirection.x -= fallDecelerate;
			_fallYPostion = 0.0f;
		}
	}
	
	protected bool VerifySliding() {
		if (ignoreSlide) {
			return false;
		}

		// A miss retries from one unit above the last controller contact, with no length limit.
		if(Physics.Raycast(transform.position, -Vector3.up, out slidingHit, rayDistance)) {
			if(Vector3.Angle(slidingHit.normal, Vector3.up) > slideLimit) {
				return true;
			}
		} else {
			Physics.Raycast(contactPoint + Vector3.up, -Vector3.up, out slidingHit);
			if(Vector3.Angle(slidingHit.normal, Vector3.up) > slideLimit) {
				return true;
			}
		}
		return false;
	}

	
	void OnControllerColliderHit(ControllerColliderHit hit) {
		contactPoint = hit.point;
	}
	
	public void modifyPlataformMaxSpeed(float maxSpeed) {
		_modifyMaxSpeed += maxSpeed;
	}
	
	public void modifyPlataforAcceleration(float acceleration) {
		_modifyAcceleration += acceleration;
	}
	
	public void modifyPlataformJumpHeight(float jumpHeight) {
		_modifyJumpHeight += jumpHeight;
	}
	
	public void modifyPlataformGravity(float gravity) {
		_modifyGravity += gravity;
	}
	
	public void modifyPlataformMaxFallHeight(float maxFallHeight) {
		_modifyMaxFallHeight += maxFallHeight;
	}
	
	public void modifyPlataformMoveDirection(Vector3 moveDirection) {
		_modifyMoveDirection += moveDirection;
	}

	/// <summary>
	/// These booleans are overwritten rather than summed, so the last caller in a frame wins;
	/// disallowing jumps also ends a held jump.
	/// </summary>
	public void modifyAllowGravity(bool allowGravity) {
		_allowGravity = allowGravity;
	}

	public void modifyAllowJump(bool allowJump) {
		_allowJump = allowJump;
		if (!_allowJump) {
			canJump = false;
		}
	}

	public void ignorePlataformSlide(bool ignoreSlide) {
		this.ignoreSlide = ignoreSlide;
	}
	
	/// <summary>
	/// Works only when grounded, and 0 means startJumpHeight. canJump is not set, so the jump gets
	/// no hold sustain.
	/// </summary>
	public bool startJump(float jump) {
		if(isGround) {
			if(jump == 0.0f) {
				jump = startJumpHeight;
			}
			_moveDirection.y = jump;
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// isGround reads from this value until the next Move overwrites the flags.
	/// </summary>
	public void modifyCollisionFlag(CollisionFlags flag) {
		_flags = flag;
	}


	public void jumpTriggerPress(object sender, TouchScript.Events.GestureStateChangeEventArgs e) {

		// jumpPressed blocks a second start until the Ended state, and Ended always stops the
		// sustain.
		if(e.State == TouchScript.Gestures.Gesture.GestureState.Began && isGround && inputEnabled && allowJump && !pause && !jumpPressed) {

			jumpPressed = true;
			canJump = true;
			_moveDirection.y = startJumpHeight;
			jumpStartPosition = new Vector3 (transform.position.x, transform.position.y, transform.position.z);
			MessageDispatcher.Broadcast<PlayerMessage>(new PlayerMessage("onJump", transform.position, moveDirection, fallYPostion), DispatcherMode.DONT_REQUIRE_LISTENER);

		} else if(e.State == TouchScript.Gestures.Gesture.GestureState.Ended) {
			jumpPressed = false;
			canJump = false;
		}
	}
	
	public void onLevelEnd(Message message) {
		_inputEnabled = false;
	}
	
	/// <summary>
	/// A held jump ends on pause, so a new tap is needed after resuming.
	/// </summary>
	public override void onPause(PauseMessage pauseMessanger) {
		base.onPause(pauseMessanger);
		canJump = false;
	}
}
