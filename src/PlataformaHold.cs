/*
 * Finds a ledge just to the right of the player with short horizontal raycasts and runs a climb.
 * It clears PlataformMove's motion, plays a hold clip through PlayerAnimation with movement
 * stopped, and on the clip's end places the player on the ledge top and hands movement back.
 * FixedUpdate picks a short step when grounded or rising, and a normal or long hold when falling.
 * isHolding blocks new checks until a finish callback clears it.
 */
using UnityEngine;

public class PlataformaHold : MonoBehaviourExtends {
	public string shortHoldAnimation;
	public string normalHoldAnimation;
	public string longHoldAnimation;
	
	public LayerMask plataformLayers;

	public enum HoldType {SHORT, NORMAL,LONG};
	
	protected bool isHolding = false;
	/// <summary>
	/// Ledge top found by startHold; both finish callbacks place the player 0.13 above it.
	/// </summary>
	protected float finalY = 0.0f;
	
	protected PlataformMove plataform;
	protected PlayerAnimation playerAnimation;

	protected override void Awake () {
		base.Awake ();
		plataform = GetComponent<PlataformMove>();
		playerAnimation = GetComponent<PlayerAnimation>();
		isHolding = false;
	}
	
	void FixedUpdate() {
		if(!pause && isEnabled && !isHolding) {
			
			if(plataform.isGround || plataform.moveDirection.y >= 0.0f) {
				
				Debug.DrawRay (transform.position, Vector3.right*0.1f);
				Debug.DrawRay (transform.position - Vector3.up*0.01f, Vector3.right*0.1f);
				// A step means the ray at the body's position misses while one 0.01 lower hits.
				if(!Physics.Raycast(transform.position, Vector3.right,0.1f, plataformLayers)) {
					if(Physics.Raycast(transform.position - Vector3.up*0.01f, Vector3.right,0.1f, plataformLayers)) {
						startHold(HoldType.SHORT);
						return; 
					}
				} 
				
			} else {
				
				// Top of the sprite's bounds. A hold needs a hit 0.02 below it and a miss at the
				// top or 0.1 above.
				float posY = gameObject.transform.position.y + (gameObject.renderer.bounds.size.y/2.0f);
				
				Debug.DrawRay (new Vector3(transform.position.x, posY, transform.position.z), Vector3.right*0.1f);
				Debug.DrawRay (new Vector3(transform.position.x, posY-0.02f, transform.position.z), Vector3.right*0.1f);
				if(Physics.Raycast(new Vector3(transform.position.x, posY-0.02f, transform.position.z), Vector3.right,0.1f, plataformLayers)) {
					if(!Physics.Raycast(new Vector3(transform.position.x, posY , transform.position.z), Vector3.right,0.1f, plataformLayers) ||
					   !Physics.Raycast(new Vector3(transform.position.x, posY +0.1f, transform.position.z), Vector3.right,0.1f, plataformLayers)) {
						// The drop since PlataformMove recorded the fall start, compared with the
						// base limit without its modifier.
						if(plataform.fallYPostion - transform.position.y > plataform.maxFallHeight) {
							startHold(HoldType.LONG);
						} else {
							startHold(HoldType.NORMAL);
						}
						return;
					}
				}
			}
			
		}
	}
	
	
	protected void startHold(HoldType holdType) {
		
		RaycastHit hit;
		float posY = gameObject.transform.position.y + (gameObject.renderer.bounds.size.y/2.0f);
		// Casts down from just ahead and above the head to find the ledge top that the climb ends
		// on; with no top to stand on there is no climb.
		if(!Physics.Raycast(new Vector3(transform.position.x + 0.1f, posY + 0.3f, transform.position.z), Vector3.up * (-1), out hit, 0.5f, plataformLayers)) return;

		finalY = hit.point.y;
		isHolding = true;
		// The overloads below with stopMovement true also disable PlataformMove until
		// stopSpecialAnimation.
		plataform.initializeMove();
		
		if(holdType == HoldType.SHORT) {
			playerAnimation.playSpecialAnimation(shortHoldAnimation, finishShortHold, true, true);
			transform.position = new Vector3(transform.position.x + 0.1f, transform.position.y + 0.04f, transform.position.z);
		} else {
			
			if(holdType == HoldType.LONG) {
				playerAnimation.playSpecialAnimation(longHoldAnimation, finishLongHold, true, true);
			} else {
				// Normal and long holds share finishLongHold.
				playerAnimation.playSpecialAnimation(normalHoldAnimation, finishLongHold, true, true);
			}
			
			transform.position = new Vector3(transform.position.x + 0.04f, finalY - 0.05f, transform.position.z);
		}
	}
	
	public void finishShortHold(tk2dAnimatedSprite sprite, int animation) {
		transform.position = new Vector3(transform.position.x, 0.13f + finalY, transform.position.z);
		// Forcing the grounded flag and adding a downward push let the next Move treat the player
		// as standing on the ledge; clearing isHolding afterwards re-arms detection.
		plataform.modifyCollisionFlag(CollisionFlags.CollidedBelow);
		plataform.modifyPlataformMoveDirection(Vector3.down);
		playerAnimation.stopSpecialAnimation(true, true);
		isHolding = false;
	}
	
	public void finishLongHold(tk2dAnimatedSprite sprite, int animation) {
		transform.position = new Vector3(transform.position.x + 0.05f, 0.13f + finalY, transform.position.z);
		plataform.modifyCollisionFlag(CollisionFlags.CollidedBelow);
		plataform.modifyPlataformMoveDirection(Vector3.down);
		playerAnimation.stopSpecialAnimation(true, true);
		isHolding = false;
	}
}
