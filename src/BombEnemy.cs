/*
 * A bomb enemy that drops onto its target. Each frame it casts a fixed diagonal ray until the
 * first thing the ray hits is the target, and then it moves its character controller straight
 * down. Its first controller collision after that broadcasts an explosion message and runs a
 * sphere overlap. The overlap hits the target, destroys other enemies in range and finally
 * destroys the bomb. OnSpawned resets both flags, so a pooled bomb searches again.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class BombEnemy : EnemyBase {
	
	[MultiRange(-5, 5, "Distancia do enimigo, no eixo 'x', em que o alvo serÃ¡ procurado.")]
	public float xSearchDistance;
	[MultiRange(0, 10, "AceleraÃ§Ã£o da grÃ¡vidade que serÃ¡ exercida na bomba")]
	public float gravity;
	public float radius;
	public LayerMask layerMask;
	
	protected bool isTargetFound;
	protected bool hasExploded;
	protected Vector3 searchDirection;
	
	protected CharacterController controller;
	
	protected override void Awake()
	{
		base.Awake();
		// The ray is built once from xSearchDistance, so later edits do not change it. With
		// xSearchDistance 2, the ray goes two units sideways for each unit down.
		searchDirection = new Vector3(xSearchDistance, -1, 0);
		controller = this.GetComponent<CharacterController>();
	}
	
	public override void OnSpawned()
	{
		base.OnSpawned();
		isTargetFound = false;
		hasExploded = false;
	}
	
	void Update () 
	{
		if(!pause && isEnabled) 
		{
			if(!isTargetFound) 
			{
				searchTarget();
			} 
			else if(!hasExploded) 
			{
				fallDown();
			}
	 	}
	}
	
	protected void searchTarget() 
	{
		RaycastHit hit;
		Debug.DrawRay(this.transform.position, searchDirection);
		// The ray has no length limit and no mask, so only the first collider in that direction
		// counts, and anything in front of the target hides it.
		if (Physics.Raycast(this.transform.position, searchDirection, out hit))
		{
			if (hit.collider.gameObject.transform == target)
			{
				isTargetFound = true;
			}
		}
	}
	
	protected void fallDown() 
	{
		// Gravity acts as a constant speed, not an acceleration: with gravity 5 the bomb falls 5
		// units per second for as long as it falls.
		controller.Move(Vector3.up * -1 * gravity * Time.deltaTime);
	}
	
	protected void explodeEnemy() 
	{
		Collider[] colliders = Physics.OverlapSphere(this.transform.position, radius);
		foreach (Collider hit in colliders) 
		{
			// The bomb's own collider lies inside the sphere and is skipped, so it is not treated
			// as another enemy.
			if(hit.gameObject == this.gameObject) continue;
			if(hit.transform == target) 
			{
				targetCollision();
			} 
			else if(hit.gameObject.GetComponent<EnemyBase>()) 
			{
				hit.collider.gameObject.GetComponent<EnemyBase>().destroyEnemey(this.gameObject);
			}
		}
		
		destroyEnemey(target.gameObject);
	}
	
	public void OnControllerColliderHit(ControllerColliderHit hit) 
	{
		if(isTargetFound && !hasExploded) 
		{
			// The flag is set before the broadcast and the overlap, so further controller hits
			// cannot explode the bomb again.
			hasExploded = true;
			MessageDispatcher.Broadcast(new EnemyMessage("onBombExplode", this), DispatcherMode.DONT_REQUIRE_LISTENER);
			explodeEnemy();
		}
	}
	
}
