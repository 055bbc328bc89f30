/*
 * Walks a ground enemy along currentDirection with acceleration up to a speed cap, and applies
 * gravity while it is airborne. Before the base movement each frame, optional ray checks make it
 * jump over blocks or holes, or turn it around at walls. The layer it sits on depends on
 * passBlocks and boss.
 */
using UnityEngine;

public class PlataformEnemy : MoveEnemy {
	
	[MultiRangeAttribute(0,5,"Altura mÃ¡xima que o inimigo pode alcancar com o pulo.")]
	public float jumpHeight;
	[MultiRangeAttribute(0,10,"Gravidade que serÃ¡ aplicada ao inimigo.")]
	public float gravity;
	
	public LayerMask groundLayer;
	
	public bool passBlocks;
	public bool jumpBlocks;
	public bool jumpHoles;
	
	private bool _isGround;
	
	
	public bool isGround{
		// Recomputed from the flags of the last controller move, so it reflects the previous
		// frame's contact.
		get{ return _isGround = !((flags & CollisionFlags.CollidedBelow) == 0);}
	}
	
	protected override void Awake ()
	{
		base.Awake ();
		
		// The layer is chosen by whether the enemy passes blocks, and a boss overrides both. The
		// physics layer matrix depends on these layers.
		if(!passBlocks) gameObject.layer = NORMAL_ENEMY_LAYER;
		else gameObject.layer = COLLIDER_ENEMY_LAYER;
		
		if(boss) gameObject.layer = BOSS_LAYER;
		
	}
  
	public override void LateUpdate ()
	{
		if(!pause && isEnabled && canStartEnemy){		
			//jumps
			if(jumpBlocks) VerifyJumpBlocks();
			if(jumpHoles) VerifyJumpHoles();
			
			if(!targetSeeker && !jumpBlocks)
				checkWallCollision();
		}
		
		// The jump and turn checks run first, so the velocity they set is used in this frame's
		// move.
		base.LateUpdate();
	}	
	
	protected void VerifyJumpBlocks()
	{
		Debug.DrawRay(transform.position,Vector3.right * currentDirection  *(renderer.bounds.size.x/2 + 0.05f),Color.green);
		// Casts from the front edge, forward half the width plus 0.05, against groundLayer only.
		// jumpHeight is set as an upward velocity, not a height.
		if(Physics.Raycast(new Vector3(transform.position.x + renderer.bounds.size.x/2 * currentDirection,transform.position.y,transform.position.z),Vector3.right * currentDirection,renderer.bounds.size.x/2 + 0.05f,groundLayer) && isGround)
		{
			_moveDirection.y = jumpHeight;
		}
	}
	
	protected void VerifyJumpHoles()
	{		
		Debug.DrawRay(transform.position + Vector3.right * (controller.bounds.size.x /2) * currentDirection,Vector3.down * (renderer.bounds.size.y/2),Color.yellow);
		// Casts down from the front edge for half the height plus 0.3 against all layers; finding
		// nothing ahead while grounded means a hole, so the enemy jumps.
		if(!Physics.Raycast(transform.position + Vector3.right * (controller.bounds.size.x /2) * currentDirection,Vector3.down, renderer.bounds.size.y/2 + 0.3f) && isGround)
		{
			_moveDirection.y = jumpHeight;
		}
	}
	
	protected void checkWallCollision()
	{
		Debug.DrawRay(transform.position,Vector3.right * currentDirection);
		RaycastHit hit;
		if(Physics.Raycast(transform.position,Vector3.right * currentDirection,out hit,0.3f) && isGround && !passBlocks){
			// Only objects on the blocks layer turn the enemy around.
			if(hit.transform.gameObject.layer == BLOCKS_LAYER){
				// Reversing also zeroes horizontal speed, so the enemy accelerates back up from
				// rest.
				currentDirection*=-1;
				_moveDirection.x = 0;
			}			
		}
	}
		
	protected override void Move ()
	{		
		if(isGround){
			_moveDirection.x += (acceleration + modifyAcceleration) * Time.deltaTime * currentDirection;
			float speed = maxSpeed + modifyMaxSpeed;
			if(speed < 0) speed = 0;
			// Caps the horizontal speed magnitude and forces its sign to currentDirection. For
			// example, with maxSpeed 2 and a modifier of -0.5, speed is 1.5, so an x of 1.7
			// becomes 1.5 × direction.
			_moveDirection.x = (Mathf.Abs(_moveDirection.x) > speed)? speed * currentDirection : moveDirection.x;
			
			// Limits downward speed while grounded so that it does not grow frame after frame, yet
			// the enemy keeps pressing down and continues to report ground contact.
			if(_moveDirection.y < -1) _moveDirection.y = -1;
		}else{
			//add gravity
			_moveDirection.y -= gravity * Time.deltaTime;				
		}
		
		base.Move();
	}
}
