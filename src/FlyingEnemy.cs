/*
 * Moves an enemy freely in two axes toward a direction that starts as straight left and, for
 * target seekers, is re-aimed at the target each frame.
 */
using UnityEngine;

public class FlyingEnemy : MoveEnemy {

	private Vector3 flyingDirection;
		
  	public override void OnSpawned ()
	{
		base.OnSpawned ();
		flyingDirection = Vector3.right * -1;
	}	
	
	protected override void moveTargetPosition ()
	{
		base.moveTargetPosition ();
		flyingDirection = target.position - this.transform.position;
	}
	
	protected override void Move ()
	{
		float speed = maxSpeed + modifyMaxSpeed;
		if(speed < 0) speed = 0;
		
		// Each axis accelerates along its share of the unit direction and is capped at speed times
		// that share. For example, with speed 2 and direction (3,4), normalized to (0.6,0.8), x is
		// capped at 1.2 and y at 1.6.
		_moveDirection.x += (acceleration + modifyAcceleration) * flyingDirection.normalized.x * Time.deltaTime;
		_moveDirection.x = ( Mathf.Abs(_moveDirection.x) > Mathf.Abs(speed*flyingDirection.normalized.x))? speed* flyingDirection.normalized.x : moveDirection.x;
		
		_moveDirection.y += (acceleration + modifyAcceleration)  * flyingDirection.normalized.y * Time.deltaTime;
		_moveDirection.y = ( Mathf.Abs(_moveDirection.y) > Mathf.Abs(speed*flyingDirection.normalized.y))? speed * flyingDirection.normalized.y : moveDirection.y;
		
		
		base.Move();
	}
}
