/*
 * Fires pooled bullets at the target on a timer while the enemy is enabled and not paused. It aims
 * from its own position to the target and plays the attack animation with each shot.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyAnimation))]
public class ShootherEnemy : EnemyBase {

	public GameObject bulletPrefab;
	
	[MultiRangeAttribute(0,10," A quantidade por segundo de tiros que o inimigo deve atirar.")]
	public int shotFrequency;
	
	[MultiRangeAttribute(0,10,"A velocidade que o objeto que o inimigo irÃ¡ atirar deve atingir.")]
	public float bulletSpeed;
	
	protected Vector3 shootDirection;
	protected float lasShootTime;
	protected EnemyAnimation enemyAnimation;
	
	protected override void Awake ()
	{
		base.Awake ();
		
		enemyAnimation = GetComponent<EnemyAnimation>();
	}
	
	public override void OnSpawned ()
	{
		base.OnSpawned ();
		shootDirection = Vector3.zero;
		lasShootTime = 0;
	}
	
	void Update () 
	{
		if( !pause && isEnabled){
			shootDirection = getShootDirection();
			shoot();
		}
	}
	
	protected Vector3 getShootDirection()
	{		
		if(target!=null){
			// Not normalized; a missing target gives a zero direction, so the shot still fires.
			return target.position - transform.position;
		}else{
			return Vector3.zero;
		}
	}
	
	protected void shoot()
	{
		// The timer counts seconds, so shotFrequency acts as the gap between shots. For example,
		// with a value of 2 a shot fires once more than 2 s have built up. With 0, shots fire
		// every frame after the first.
		if(lasShootTime > shotFrequency)
		{
			// Reset to this frame's deltaTime instead of zero.
			lasShootTime = Time.deltaTime;
			GameObject bulletInst = PoolManager.Pools["EnemiesBullet"].Spawn(bulletPrefab.transform).gameObject;
			// The bullet starts 0.05 units to the side the animation faces.
			bulletInst.transform.position = transform.position + Vector3.right * (enemyAnimation.side * 0.05f);
			bulletInst.GetComponent<Bullet>().shoot(shootDirection,bulletSpeed, this);
			enemyAnimation.playAttackAnimation();			
		}else{
			lasShootTime += Time.deltaTime;
		}
	}
}
