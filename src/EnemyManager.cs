/*
 * Runs the enemy points of a level. Awake creates the three pools and stops every point after
 * giving it the target, screen size and light type. Each frame, points behind the screen's left
 * edge are stopped and points up to startRightPoints past the right edge are started. Destroy
 * requests go to each point in turn. Level end and player death clear every point's enemies.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyManager : MonoBehaviourExtends {
	
	public const string ENEMIES_POOL = "Enemies";
	public const string ENEMIES_DEATH_POOL = "EnemiesDeath";
	public const string ENEMIES_BULLET_POOL = "EnemiesBullet";
	
	public List<EnemyPoint> enemyPoints;
	public Transform target;
	[MultiRange(0, 10, "Posicao depois da borda direita da tela em que os pontos de inimigos irÃ£o ser iniciado")]
	public float startRightPoints;
	
	protected LightManager.LightTypes currentLightType;
	
	protected Vector3 viewSize;
	
	protected override void Awake()
	{
		base.Awake();
		// The screen size is measured once, at the target's depth, so later camera or resolution
		// changes are not picked up.
		viewSize = GUIUtil.getScreenSize(target.position.z);
		foreach(EnemyPoint enemyPoint in enemyPoints) 
		{
			enemyPoint.StopPoint();
			enemyPoint.target = target;
			enemyPoint.viewSize = viewSize;
			enemyPoint.currentLightType = currentLightType;
		}
		
		MessageDispatcher.AddListener<LevelEndMessage>("onLevelEnd", onLevelEnd);
		MessageDispatcher.AddListener<PlayerMessage>("onDeath", onPlayerDeath);
		
		// All pools are created here and destroyed in OnDestroy, so pooled enemies, bullets and
		// death effects live only as long as this manager.
		PoolManager.Pools.Create(ENEMIES_POOL);
		PoolManager.Pools.Create(ENEMIES_DEATH_POOL);
		PoolManager.Pools.Create(ENEMIES_BULLET_POOL);
	}
	
	void OnDestroy()
	{
		MessageDispatcher.RemoveListener<LevelEndMessage>("onLevelEnd", onLevelEnd);
		MessageDispatcher.RemoveListener<PlayerMessage>("onDeath", onPlayerDeath);
		PoolManager.Pools.DestroyAll();
	}
	
	void Update () 
	{
		if(!pause && isEnabled) 
		{
			foreach(EnemyPoint enemyPoint in enemyPoints) 
			{
				// Example: target at x 20 with view width 16 gives a left edge at 12. With
				// startRightPoints 3, idle points from 12 up to 31 start, and points below 12
				// stop.
				if(enemyPoint.transform.position.x < target.transform.position.x - viewSize.x / 2) 
				{
					enemyPoint.StopPoint();
				} 
				else if(enemyPoint.transform.position.x < target.transform.position.x + viewSize.x / 2 + startRightPoints && !enemyPoint.isRuning) 
				{
					enemyPoint.StartPoint();
				}
			}
		}
	}
	
	public bool destroyEnemy(GameObject enemy, GameObject destroyEnemy, bool callEnemyDestroy = true) 
	{
		foreach(EnemyPoint enemyPoint in enemyPoints) 
		{
			// Stops at the first point that reports owning the enemy; returns false when no point
			// does.
			if(enemyPoint.destroyEnemy(enemy, destroyEnemy, callEnemyDestroy)) 
			{
				return true;
			}
		}
		
		return false;
	}
	
	public void destroyAllEnemies(GameObject destroyEnemy, bool callEnemyDestroy = true) 
	{
		foreach(EnemyPoint enemyPoint in enemyPoints) 
		{
			enemyPoint.destroyAllEnemies(destroyEnemy, callEnemyDestroy);
		}
	}
	
	public void changeLightType(LightManager.LightTypes lightType) 
	{
		// An unchanged light type returns early, so the points are not notified again.
		if(currentLightType == lightType) return;
		currentLightType = lightType;
		foreach(EnemyPoint enemyPoint in enemyPoints) 
		{
			enemyPoint.currentLightType = currentLightType;
		}
	}
	
	public void onLevelEnd (Message message)
	{
		isEnabled = false;
		// Passing false clears enemies without running their destroy handling; the points stop,
		// and disabling the manager keeps them from restarting.
		foreach(EnemyPoint enemyPoint in enemyPoints) enemyPoint.StopPoint();
		destroyAllEnemies(target.gameObject, false);
	}
	
	protected void onPlayerDeath(Message message) 
	{
		// Unlike level end, player death leaves the manager enabled and the points running, so
		// they can spawn enemies again.
		destroyAllEnemies(target.gameObject, false);
	}
}
