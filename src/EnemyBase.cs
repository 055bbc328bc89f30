/*
 * The base for enemies. It holds the target, copies the target and enabled state to a child
 * EnemyCollideTarget, and resolves hits in targetCollision. There it calls the hit delegate and,
 * once the enemy may start, kills the target through PlayerDeath and broadcasts the result. With
 * startWhenCollide set, the first hit records a time, and LateUpdate lets the enemy start
 * startBeforeCollide seconds later. destroyEnemey disables the enemy, calls the destroy delegate
 * and broadcasts a destroy message.
 */
using UnityEngine;

public abstract class EnemyBase : SalvableMonoBehaviour {
	
	public const int NORMAL_ENEMY_LAYER = 8;
	public const int COLLIDER_ENEMY_LAYER = 9;
	public const int BLOCKS_LAYER = 10;
	public const int BOSS_LAYER = 16;
	
	public const string CAN_START = "can_start_enemy";
	
	public bool startWhenCollide;
	[MultiRange(0, 10, "Tempo em segundos que o inimigo ira esperar ate iniciar depois que colidir se a opcao startWhenCollide estiver habilitada.")]
	public float startBeforeCollide;
	public int[] ignoreColliderLayers;
	public bool canBeKill = true;
	
	public Transform _target;
	public PlayerDeath.DeathType deathType;
	
	public TargetHitDeletage targetHitDelegate;
	public EnemyDestroyDeletage enemyDestoyDelegate;
	
	protected bool targetCollide;
	protected float firstCollideTime;
	
	protected bool _canStartEnemy;
	
	public virtual Transform target 
	{
		get { return _target; }
		set 
		{ 
			_target = value;
			// Any child at all triggers this lookup, so an enemy with children needs an
			// EnemyCollideTarget among them.
			if(transform.childCount > 0) 
			{
				GetComponentInChildren<EnemyCollideTarget>().target = value;
			}
		}
	}
	
	public override bool isEnabled 
	{
		get { return _isEnabled; }
		set 
		{
			_isEnabled = value;
			
			if(transform.childCount > 0) 
			{
				GetComponentInChildren<EnemyCollideTarget>().isEnabled = value;
			}
		}
	}
	
	public bool canStartEnemy 
	{
		get { return _canStartEnemy; }
	}
	
	protected virtual void Awake()
	{
		salvableName = name;
		if(gameObject.transform.childCount > 0) 
		{
			gameObject.GetComponentInChildren<EnemyCollideTarget>().target = target;
		}
	}
	
	protected void Start()
	{
		// Each listed layer stops colliding with this enemy's layer for every object on those
		// layers, not just this enemy.
		foreach(int layer in ignoreColliderLayers) 
		{
			Physics.IgnoreLayerCollision(gameObject.layer, layer);
		}
	}
	
	public virtual void OnSpawned()
	{
		_isEnabled = true;
		_pause = false;
		
		// targetCollide is cleared on despawn, so a pooled enemy with startWhenCollide waits for a
		// new hit on each spawn.
		if(startWhenCollide && !targetCollide) 
		{
			firstCollideTime = 0;
			_canStartEnemy = false;
		} 
		else 
		{
			_canStartEnemy = true;
		}
		
		MessageDispatcher.AddListener<PauseMessage>("onPauseChanged", onPause);
	}
	
	public virtual void OnDespawned()
	{
		_isEnabled = false;
		targetCollide = false;
		MessageDispatcher.RemoveListener<PauseMessage>("onPauseChanged", onPause);
	}
	
	public virtual void LateUpdate() 
	{
		// Example: startBeforeCollide 2 and a first hit at time 10. From the first LateUpdate
		// after time 12, the enemy can start and layer 14 collides with its layer again.
		if(!_canStartEnemy && targetCollide && Time.time - firstCollideTime > startBeforeCollide) 
		{
			Physics.IgnoreLayerCollision(gameObject.layer, 14, false);
			_canStartEnemy = true;
		}
	}
	
	public virtual void targetCollision() 
	{
		if(!isEnabled) return;
		
		if(targetHitDelegate != null)
		{
			targetHitDelegate(this, target);
		}
		
		// While an enemy with startWhenCollide is still waiting, hits only call the delegate and
		// record the time; they do not kill the target.
		if(!startWhenCollide || _canStartEnemy) 
		{
			PlayerDeath targetDeath = target.GetComponent<PlayerDeath>();
			
			if(targetDeath != null && targetDeath.killPlayer(deathType, transform)) 
			{
				MessageDispatcher.Broadcast(new EnemyMessage("onTargetCollider", this), DispatcherMode.DONT_REQUIRE_LISTENER);
			}
		}
		
		targetCollide = true;
		
		// A firstCollideTime of 0 means no hit has happened yet. OnSpawned resets it only when the
		// enemy must wait to start.
		if(firstCollideTime == 0) 
		{
			firstCollideTime = Time.time;
			if(startBeforeCollide != 0) 
			{
				// Collisions between layer 14 and this enemy's layer are turned off for the wait
				// only when a delay is set, and LateUpdate turns them back on.
				Physics.IgnoreLayerCollision(gameObject.layer, 14);
			}
		}
	}
	
	public void destroyEnemey(GameObject destroyObject) 
	{
		// An enemy with canBeKill false ignores destruction completely, including the destroy
		// message.
		if(!canBeKill) return;
		
		isEnabled = false;
		
		if(enemyDestoyDelegate != null)
		{
			enemyDestoyDelegate(this, destroyObject);
		}
		
		MessageDispatcher.Broadcast(new EnemyMessage("onDestroyCall", this), DispatcherMode.DONT_REQUIRE_LISTENER);
	}
	
	public virtual int currentSavePoint() 
	{
		return -1;
	}
	
	public delegate void TargetHitDeletage(EnemyBase enemey, Transform target);
	public delegate void EnemyDestroyDeletage(EnemyBase enemey, GameObject destroyObject);
	
}
