/*
 * Drives an enemy's sprite from its EnemyBase. Awake hooks the enemy's hit and destroy delegates,
 * and OnSpawned plays the appear clip unless the enemy waits for a collision. Update flips the
 * sprite to face its movement or the target, and a target hit plays the attack clip. The appear
 * clip, and the attack clip when stopWhenAttack is set, disable the enemy until the completion
 * callback switches to walking. On destroy it spawns a death effect and returns the enemy to its
 * pool or destroys it.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dAnimatedSprite))]
public class EnemyAnimation : MonoBehaviourExtends {
	
	protected const int RIGHT_SIDE = 1;
	protected const int LEFT_SIDE = -1; 
	
	public bool stopWhenAttack;
	public string appearAnimation;
	public string walkAnimation;
	public string attackAnimation;
	public GameObject deathAnimation;
	public bool changeInLight = true;
	
	protected tk2dAnimatedSprite tk2danimation;
	protected EnemyBase enemy;
	/// <summary>
	/// Setting the light type tints the sprite black in DARK light and white in any other, but only
	/// when changeInLight is set and the sprite exists.
	/// </summary>
	private LightManager.LightTypes _currentLightType;
	
	/// <summary>
	/// Records which way the sprite is flipped. FlipX toggles, so every flip must update this field
	/// or the two fall out of step.
	/// </summary>
	private int _side;
	
	protected bool targetCollide;
	protected CharacterController controller;
	
	public virtual LightManager.LightTypes currentLightType 
	{
		get { return _currentLightType; }
		set 
		{
			_currentLightType = value;
			
			if(tk2danimation != null && changeInLight) 
			{
				if(_currentLightType == LightManager.LightTypes.DARK) 
				{
					tk2danimation.color = Color.black;
				} 
				else 
				{
					tk2danimation.color = Color.white;
				}
			}
		}
	}
	
	public int side 
	{
		get 
		{
			return _side;
		}
	}
	
	protected virtual void Awake()
	{
		enemy = gameObject.GetComponent<EnemyBase>();
		
		if(enemy) 
		{
			// Assigning replaces any delegate already on the enemy, so this component alone
			// receives hit and destroy calls.
			enemy.targetHitDelegate = onTargetHit;
			enemy.enemyDestoyDelegate = onEnemeyDestroy;
		}
		
		tk2danimation = gameObject.GetComponent<tk2dAnimatedSprite>();
		controller = this.GetComponent<CharacterController>();

	}
	
	public virtual void OnSpawned()
	{
		_isEnabled = true;
		_pause = false;
		targetCollide = false;
		MessageDispatcher.AddListener<PauseMessage>("onPauseChanged", onPause);
		
		if(!enemy.startWhenCollide) 
		{
			playAppearAnimation();
		}
		
		// An enemy reused from the pool while flipped is flipped back, and LEFT_SIDE stands for
		// the unflipped facing.
		if(_side == RIGHT_SIDE) 
		{
			tk2danimation.FlipX();
		}
		
		_side = LEFT_SIDE;
	}
	
	public virtual void OnDespawned()
	{
		_isEnabled = false;
		tk2danimation.Stop();
		MessageDispatcher.RemoveListener<PauseMessage>("onPauseChanged", onPause);
	}
	
	protected virtual void Update () 
	{
		// The facing does not change until the enemy has a target and is allowed to start.
		if(enemy.target == null || !enemy.canStartEnemy) 
		{
			return;
		}
		
		if(controller != null) 
		{
			// With a controller, negative x velocity selects RIGHT_SIDE and positive selects
			// LEFT_SIDE. Zero velocity keeps the current facing.
			if(controller.velocity.x < 0 && _side != RIGHT_SIDE) 
			{
				tk2danimation.FlipX();
				_side = RIGHT_SIDE;
			} 
			else if(controller.velocity.x > 0 && _side != LEFT_SIDE) 
			{
				tk2danimation.FlipX();
				_side = LEFT_SIDE;
			}
		} 
		else 
		{
			// Without a controller, the enemy faces the target instead: a target further right
			// selects RIGHT_SIDE.
			if(enemy.target.transform.position.x > this.transform.position.x && _side != RIGHT_SIDE) 
			{
				tk2danimation.FlipX();
				_side = RIGHT_SIDE;
			} 
			else if(enemy.target.transform.position.x < this.transform.position.x && _side != LEFT_SIDE) 
			{
				tk2danimation.FlipX();
				_side = LEFT_SIDE;
			}
		}
	}
	
	public virtual void playAppearAnimation() 
	{
		if(appearAnimation != null && appearAnimation.Length > 0) 
		{
			// The enemy stays disabled until appearComplete runs, so it cannot hit the target
			// during the appear clip.
			enemy.isEnabled = false;
			tk2danimation.animationCompleteDelegate = appearComplete;
			tk2danimation.Play(appearAnimation);
		} 
		else if(walkAnimation != null && walkAnimation.Length > 0) 
		{
			tk2danimation.Play(walkAnimation);
		}
	}
	
	public virtual void playWalkAnimation() 
	{
		tk2danimation.Play(walkAnimation);
	}
	
	public virtual void playAttackAnimation() 
	{
		if(stopWhenAttack) 
		{
			enemy.isEnabled = false;
		}
		
		// attackComplete clears this callback and returns to the walk clip, re-enabling the enemy
		// only if this method disabled it.
		tk2danimation.animationCompleteDelegate = attackComplete;
		tk2danimation.Play(attackAnimation);
	}
	
	protected virtual void appearComplete(tk2dAnimatedSprite sprite, int animation) 
	{
		tk2danimation.animationCompleteDelegate = null;
		playWalkAnimation();
		enemy.isEnabled = true;
	}
	
	protected virtual void attackComplete(tk2dAnimatedSprite sprite, int animation) 
	{
		
		if(stopWhenAttack) 
		{
			enemy.isEnabled = true;
		}
		
		tk2danimation.animationCompleteDelegate = null;
		playWalkAnimation();
	}
	
	protected virtual void onTargetHit(EnemyBase enemey, Transform target) 
	{
		if(!enemy.startWhenCollide || enemy.canStartEnemy) 
		{
			if(attackAnimation != null && attackAnimation.Length > 0) 
			{
				// Hits that arrive while the attack clip is already current do not restart it.
				if(tk2danimation.CurrentClip == null || tk2danimation.CurrentClip.name != attackAnimation) 
				{
					playAttackAnimation();
				}
			}
		} 
		else 
		{
			// An enemy waiting for a collision shows its appear clip on the first hit instead of
			// attacking.
			playAppearAnimation();	
		}
	
	}
	
	public virtual void onEnemeyDestroy(EnemyBase enemy, GameObject destroyObject) 
	{
		tk2danimation.Stop();
		
		if(deathAnimation) 
		{
			GameObject deathAnimeation = PoolManager.Pools["EnemiesDeath"].Spawn(deathAnimation.transform).gameObject;
			deathAnimeation.transform.position = transform.position;
			// playDeath, which aims the effect and starts its clip, is called only when this enemy
			// has a character controller.
			if(controller) 
			{
				deathAnimeation.GetComponent<DeathEnemyAnimation>().playDeath(destroyObject.transform.position);
			}
		}
		
		// Enemies that the enemy pool does not report as spawned are destroyed instead of
		// despawned.
		if(PoolManager.Pools["Enemies"].IsSpawned(gameObject.transform)) 
		{
			PoolManager.Pools["Enemies"].Despawn(gameObject.transform);
		} 
		else 
		{
			Destroy(gameObject);
		}
	}
	
	public override void onPause (PauseMessage pauseMessanger)
	{
		base.onPause (pauseMessanger);
		if(pause) 
		{
			tk2danimation.Pause();
		} 
		else 
		{
			tk2danimation.Resume();
		}
	}
}
