/*
 * A falling bomb that moves down at a fixed speed until its trigger touches a collider with
 * neither a PlataformMove nor an EnemyBase component. It then plays its explosion clip and gathers
 * the non-boss enemies within radius. After exploding, it applies the speed change to those
 * enemies every frame. Only then does it run the base lifetime count, so the bomb is destroyed
 * lifeTime seconds after the explosion.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(tk2dAnimatedSprite))]
public class BombItem : ItemBase
{
	[MultiRangeAttribute(0, 10, "O raio de alcance da bomba.")]
	public float radius;
	[MultiRangeAttribute(-10, 0, "Velocidade que ser√° diminuida do inimigo que for atingido pela bomba.")]
	public float enemyDecreaseSpeed;
	public string bombAnimation;
	[MultiRangeAttribute(0, 5, "Gravidade que a bomba ir√° sofrer")]
	public float gravity;
	protected bool hasExplode;
	
	protected ArrayList enemies;
	
	protected tk2dAnimatedSprite tk2danimation;
	
	protected override void Awake ()
	{
		base.Awake();
		// A trigger raises OnTriggerEnter on contact without the bomb being pushed or stopped
		// physically.
		GetComponent<BoxCollider>().isTrigger = true;
		_addToPlayer = false;
		hasExplode = false;
		tk2danimation = GetComponent<tk2dAnimatedSprite>();
	}
	
	protected override void Update ()
	{
		if(hasExplode)
		{
			// modifica a velocidade dos inimigos
			if(enemies != null && enemies.Count > 0)
			{
				foreach (MoveEnemy enemie in enemies) 
				{
					// Applied every frame for as long as the bomb lives after exploding, not just
					// once.
					enemie.modifyEnemyMaxSpeed(enemyDecreaseSpeed);
				}
			}
			base.Update();
		}
		else if(!pause && isEnabled)
		{
			// Falls gravity units per second; for example, gravity 2 with a 0.02 s frame lowers it
			// by 0.04 units.
			transform.position -= Vector3.up * gravity * Time.deltaTime;
		}
	}
	
	protected void explode()
	{
		hasExplode = true;
		enemies = new ArrayList();
		tk2danimation.Play(bombAnimation);
		// The enemy list is fixed at this moment, so enemies that enter the radius later are not
		// slowed.
		Collider[] colliders = Physics.OverlapSphere(transform.position, radius);
		foreach (Collider collider in colliders)
		{
			MoveEnemy enemie = collider.gameObject.GetComponent<MoveEnemy>();
			if(enemie != null && !enemie.boss)
			{
				enemies.Add(enemie);
			}
		}
	}
	
	private void OnTriggerEnter(Collider collider)
	{
		// The hasExplode guard makes the bomb explode once only.
		if(!hasExplode && collider.GetComponent<PlataformMove>() == null && collider.GetComponent<EnemyBase>() == null)
		{
			explode();
		}
	}
}
