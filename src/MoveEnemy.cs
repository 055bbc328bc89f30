/*
 * Moves an enemy with a CharacterController from a persistent velocity, _moveDirection, which
 * subclasses shape in Move before calling the base Move. Other code can push temporary speed,
 * acceleration and velocity changes through the modify methods; these add up during a frame and
 * are cleared at the end of every LateUpdate, so they must be reapplied each frame before
 * LateUpdate runs. When saveEnemyProperties is set, direction, state, position and velocity are
 * saved under keys built from a constant, salvableName and an axis letter.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class MoveEnemy : EnemyBase 
{
	public const string CURRENT_POSITION = "current_position";
	public const string CURRENT_DIRECTION = "current_direction";
	public const string MOVE_DIRECTION = "move_direction";
	public const string TARGET_COLLIDER = "target_collider";
		 	
	[MultiRangeAttribute(0,3,"Velocidade mÃ¡xima que o inimigo pode alcancar.")]
	public float maxSpeed;
	[MultiRangeAttribute(0,3,"Aceleracao que irÃ¡ modificar a velocidade do inimigo.")]
	public float acceleration;
	public bool targetSeeker;
	
	private float _modifyMaxSpeed;
	private float _modifyAcceleration;
	private Vector3 _modifyMoveDirection;
	public bool saveEnemyProperties;
	public bool boss;
	
	protected Vector3 _moveDirection;
	protected CollisionFlags _flags;
	
	/// <summary>
	/// Only 1 or -1 are accepted; any other value leaves the old direction in place.
	/// </summary>
	private int _currentDirection;
		
	protected CharacterController controller;
	
	public float modifyMaxSpeed{
		get{ return _modifyMaxSpeed;}
	}
	
	public float modifyAcceleration{
		get{ return _modifyAcceleration;}
	}
	
	public Vector3 modifyMoveDirection{
		get{ return _modifyMoveDirection;}
	}
	
	public Vector3 moveDirection{
		get{ return _moveDirection;}
	}
	
	public CollisionFlags flags{
		get{ return _flags;}
	}
	
	public int currentDirection{
		get{ return _currentDirection; }
		set{ 
			if(value == 1 || value == -1) _currentDirection = value;
		}
	}

  	public override void OnSpawned ()
	{
		base.OnSpawned ();
		
		currentDirection = 1;
		_moveDirection = Vector3.zero;
		_modifyMoveDirection = Vector3.zero;
		
		controller = GetComponent<CharacterController>();
	}	
		
	public virtual void LateUpdate()
	{
		base.LateUpdate();
		
		// Seeking re-aims before moving, so the frame's movement uses the fresh direction.
		if(!pause && isEnabled && canStartEnemy){			
			if(targetSeeker && target!=null) moveTargetPosition();			
			Move();
		}
					
		// Cleared even when the enemy did not move, so a modifier lasts at most one frame.
		_modifyMaxSpeed = 0;
		_modifyAcceleration = 0;
		_modifyMoveDirection = Vector3.zero;
	} 
	
	protected virtual void moveTargetPosition()
	{
		// Faces right when the target is strictly to the right, and left otherwise, including at
		// equal x.
		currentDirection = target.position.x - controller.transform.position.x > 0? 1: -1;
	}
	
	protected virtual void Move()
	{
		if(!pause && isEnabled){
			// The frame's direction modifier is added into the stored velocity itself, not only
			// into this frame's displacement.
			_moveDirection += modifyMoveDirection;
			// The collision flags kept here are what subclasses and animations read to tell
			// whether the enemy is on the ground.
			_flags = controller.Move(moveDirection * Time.deltaTime);
		}
			
	}
	
	public void modifyEnemyMaxSpeed(float maxSpeed)
	{
		_modifyMaxSpeed += maxSpeed;
	}
	
	public void modifyEnemyAcceleration(float acceleration)
	{
		_modifyAcceleration += acceleration;
	}
	
	public void modifyEnemyMoveDirection(Vector3 moveDirection)
	{
		_modifyMoveDirection += moveDirection;
	}

	public override void save (int save)
	{
		if(!saveEnemyProperties) return;
		
		PlayerPrefs.SetInt(CAN_START + salvableName, _canStartEnemy?1:0);
		PlayerPrefs.SetInt(CURRENT_DIRECTION+ salvableName,currentDirection);
		PlayerPrefs.SetInt(TARGET_COLLIDER + salvableName,targetCollide?1:0);
		PlayerPrefs.SetFloat(CURRENT_POSITION+ salvableName+"X",transform.position.x);
		PlayerPrefs.SetFloat(CURRENT_POSITION+ salvableName+"Y",transform.position.y);
		PlayerPrefs.SetFloat(CURRENT_POSITION+ salvableName+"Z",transform.position.z);
		
		PlayerPrefs.SetFloat(MOVE_DIRECTION+ salvableName+"X",moveDirection.x);
		PlayerPrefs.SetFloat(MOVE_DIRECTION+ salvableName+"Y",moveDirection.y);
		PlayerPrefs.SetFloat(MOVE_DIRECTION+ salvableName+"Z",moveDirection.z);
		
		base.save (save);
	}

	public override void load (int save)
	{
		if(!saveEnemyProperties) return;
		// A missing key reads as 0, which the currentDirection setter ignores, keeping the
		// direction set at spawn.
		currentDirection = PlayerPrefs.GetInt(CURRENT_DIRECTION+ salvableName);
		targetCollide = PlayerPrefs.GetInt(TARGET_COLLIDER + salvableName) == 1;
		
		_canStartEnemy = PlayerPrefs.GetInt(CAN_START + salvableName) == 1;
		// Replays the collide event for an enemy that was touched but not yet started when saved,
		// so its listener sees the same state again.
		if(targetCollide && !canStartEnemy && targetHitDelegate !=null) targetHitDelegate(this,target);
				
		if(firstCollideTime == 0 && targetCollide && !_canStartEnemy) firstCollideTime = Time.time;
		
		Vector3 newPos = new Vector3(PlayerPrefs.GetFloat(CURRENT_POSITION+ salvableName+"X"),PlayerPrefs.GetFloat(CURRENT_POSITION+ salvableName+"Y"),PlayerPrefs.GetFloat(CURRENT_POSITION+ salvableName+"Z"));		
		// A boss that had been touched, or that does not wait for a touch, is placed 2 units left
		// of its saved position.
		if(boss) if(targetCollide || !startWhenCollide) newPos -= Vector3.right * 2;
		transform.position = newPos;
		
		_moveDirection = new Vector3(PlayerPrefs.GetFloat(MOVE_DIRECTION+ salvableName+"X"),PlayerPrefs.GetFloat(MOVE_DIRECTION+ salvableName+"Y"),PlayerPrefs.GetFloat(MOVE_DIRECTION+ salvableName+"Z"));
	}
	
	public override int currentSavePoint(){
		if(saveEnemyProperties){
			// Reads a save point stored under salvableName alone, with -1 when none is stored or
			// saving is off.
			return PlayerPrefs.GetInt(salvableName,-1);
		}else{
			return -1;
		}
	}
}
