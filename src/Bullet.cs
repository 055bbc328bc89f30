/*
 * An enemy bullet. shoot records the firing enemy and pushes the rigidbody once with a force
 * flattened to the XY plane. The trigger handler kills a player it touches and returns the bullet
 * to the bullet pool. Pause is handled by applying the opposite force and applying it again on
 * resume.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(SphereCollider))]
public class Bullet : MonoBehaviourExtends {
	
	protected EnemyBase shootEnemy;
	protected Rigidbody bulletRigidbody;
	/// <summary>
	/// Counts trigger entries on colliders that are neither a shooter enemy nor a player. The first
	/// entry is tolerated and the second despawns the bullet.
	/// </summary>
	protected int colliderEncosta;
	protected Vector3 force;
	
	protected override void Awake()
	{
		bulletRigidbody = this.GetComponent<Rigidbody>();
		this.GetComponent<SphereCollider>().isTrigger = true;
	}
	
	public void OnSpawned()
	{
		_isEnabled = true;
		_pause = false;
		colliderEncosta = 0;
		MessageDispatcher.AddListener<PauseMessage>("onPauseChanged", onPause);
	}
	
	public virtual void OnDespawned()
	{
		_isEnabled = false;
		MessageDispatcher.RemoveListener<PauseMessage>("onPauseChanged", onPause);
		bulletRigidbody.velocity = Vector3.zero;
	}
	
	public void shoot(Vector3 targetDirection, float speed, EnemyBase shootEnemy) 
	{
		this.shootEnemy = shootEnemy;
		force = targetDirection.normalized * speed;
		force.z = 0;
		// The force is scaled by 100 and applied with the default force mode. Example: speed 3
		// straight along x gives a push of 300 on x.
		bulletRigidbody.AddForce(force * 100);
		
	}
	
	private void OnTriggerEnter(Collider collider) 
	{
		PlayerDeath player = collider.gameObject.GetComponent<PlayerDeath>();
		
		if(player != null) 
		{
			if(player.killPlayer(PlayerDeath.DeathType.NORMAL_DEATH, transform)) 
			{
				MessageDispatcher.Broadcast(new EnemyMessage("onTargetCollider", shootEnemy), DispatcherMode.DONT_REQUIRE_LISTENER);
			}
			
			PoolManager.Pools[EnemyManager.ENEMIES_BULLET_POOL].Despawn(transform);
		}
		
		ShootherEnemy shootherEnemy = collider.gameObject.GetComponent<ShootherEnemy>();
		
		if(shootherEnemy == null) 
		{
			// A player hit already despawned the bullet above, so here only other colliders can
			// end it, and only on their second entry.
			if(colliderEncosta != 0 && player == null) 
			{
				PoolManager.Pools[EnemyManager.ENEMIES_BULLET_POOL].Despawn(transform);
				colliderEncosta = 0;
			} 
			else 
			{
				colliderEncosta++;
			}
		}
		
	}
	
	public override void onPause(PauseMessage pauseMessanger) 
	{
		base.onPause (pauseMessanger);
		if(pause) 
		{
			// Pausing pushes with the negated launch force and unpausing pushes with it again, so
			// the bullet's motion depends on these two pushes cancelling.
			bulletRigidbody.AddForce(-(force * 100));
		} 
		else 
		{
			bulletRigidbody.AddForce(force * 100);
		}
	}
	
}
