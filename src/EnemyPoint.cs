/*
 * Spawns enemies from a pool at this point's position while the point is running, and culls those
 * that stray too far from the target. Each frame, once more than minInterval has passed since the
 * last spawn, chooseEnemy picks an eligible kind and instantiateEnemy spawns it. The instance is
 * then recorded both in its Enemy entry and in totalEnemies. Every removal path goes through the
 * protected removeEnemy, which lowers totalEnemies again. A change of light type clears all
 * spawned enemies and updates the light type on the level's placed enemies.
 */
using UnityEngine;
using System.Collections.Generic;

[SerializeField]
public class EnemyPoint : MonoBehaviourExtends
{
	public List<Enemy> enemies;
	public List<EnemyBase> levelEnemies;
		
	[MultiRangeAttribute(0,5,"Esta propriedade indica o maximo de inimigos que este ponto pode instanciar de uma vez na fase.")]
	public int maxEnemies = 1;
	
	[MultiRangeAttribute(0,1,"Intervalo minimo entre um inimigo e outro.")]
	public float minInterval;
	
	[MultiRangeAttribute(0,3,"Distancia maxima que os inimigos deste tipo poderÃ£o ficar da borda esquerda da tela.")]
	public float maxLeftDistancy;
	
	
	protected bool _isRuning;
	protected Transform _target;
	protected Vector2 _viewSize;
	protected float lastInstantiate;
	protected LightManager.LightTypes _currentLightType;
		
	/// <summary>
	/// Count of live spawned enemies across all kinds, checked against maxEnemies; rebuilt from the
	/// lists in StartPoint.
	/// </summary>
	protected int totalEnemies;
	
	public bool isRuning
	{
		get{ return _isRuning;}
	}

	public Transform target {
		get {
			return _target;
		}
		set {
			_target = value;
		}
	}

	public Vector2 viewSize {
		get {
			return _viewSize;
		}
		set {
			_viewSize = value;
		}
	}
	
	public LightManager.LightTypes currentLightType {
		get {
			return _currentLightType;
		}
		set {
			if(_currentLightType!=value){
				_currentLightType = value;
				// Spawned enemies are removed through their own destroy routine, with this point
				// as the destroyer, before the placed level enemies are switched to the new light.
				destroyAllEnemies(gameObject,true);
				foreach(EnemyBase enemy in levelEnemies)
				{
					if(enemy!=null && enemy.transform!=null){
						enemy.gameObject.GetComponent<EnemyAnimation>().currentLightType = currentLightType;
					}
				}
			}
		}
	}

	void Start ()
	{
		// Needs target to be set before Start runs, because its z depth sets the visible area used
		// for culling.
		viewSize = GUIUtil.getScreenSize(target.position.z);
		foreach(EnemyBase enemy in levelEnemies)
		{
			enemy.target = target;
			enemy.gameObject.GetComponent<EnemyAnimation>().currentLightType = currentLightType;
			enemy.OnSpawned();
			enemy.gameObject.GetComponent<EnemyAnimation>().OnSpawned();
		}
	}	
	
	void Update () 
	{
		if(!pause  && isEnabled){
			// The gap between spawns must strictly exceed minInterval; for example, with 0.5 and
			// the last spawn at t=10, the first spawn can come at t>10.5.
			if(_isRuning && minInterval < Time.time - lastInstantiate){
				Enemy chosedEnemy = chooseEnemy();
				if(chosedEnemy!=null) instantiateEnemy(chosedEnemy);		
			}
			
			checkEnemiesDistance();
		}
	}

	public void StartPoint()
	{
		_isRuning = true;
		lastInstantiate = Time.time;
		// Enemies of an earlier run that are still out keep counting against maxEnemies.
		totalEnemies = 0;
		foreach(Enemy enemy in enemies) totalEnemies += enemy.currentEnemies.Count;
	}
	
	public void StopPoint()
	{
		_isRuning = false;
	}
	
	protected Enemy chooseEnemy()
	{
		// Once the point-wide cap is reached, no kind is considered, whatever its own limit.
		if(totalEnemies >= maxEnemies) return null;
		
		Enemy ret = null;
		
		// Among the eligible kinds, the one with the smallest frequency value wins. For example,
		// with 0.3 and 0.5 both ready, 0.3 is chosen.
		foreach(Enemy enemy in enemies){	
			// A kind qualifies when its light matches the current one, or when it is not limited
			// to one light.
			if(enemy.enemyLightType == currentLightType || enemy.onlyOneLight==false) 
			if(	enemy.currentEnemiesCount<enemy.maxEnemies && Time.time - enemy.lastInstantiate > enemy.frequency)
			{
				if(ret==null || ret.frequency > enemy.frequency){
					// Kinds not set to AFTER are skipped unless the target is more than 0.12 to
					// the right of this point. For example, with the point at x=5, a target at 5.1
					// gives 4.98, which is not greater than 5, so the kind is skipped, and any
					// earlier choice is kept.
					if(enemy.appearPosition !=Enemy.AppearPosition.AFTER && !(target.position.x-0.12f > this.transform.position.x)) continue;
					ret = enemy;
				}
			}
		}
		
		return ret;
	}

	protected void instantiateEnemy(Enemy enemy)
	{
		GameObject enemyIns = PoolManager.Pools["Enemies"].Spawn(enemy.enemy.transform).gameObject;
		enemyIns.GetComponent<EnemyBase>().target = target;
		enemyIns.GetComponent<EnemyAnimation>().currentLightType = currentLightType;
		enemyIns.transform.position = this.transform.position;
		enemy.addEnemy(enemyIns.transform);
		lastInstantiate = Time.time;
		totalEnemies++;
	}
	
	protected void checkEnemiesDistance()
	{
		foreach(Enemy enemy in enemies){
			// Walks backwards because enemy.removeEnemy takes entries out of the same list during
			// the loop.
			for(int i=enemy.currentEnemies.Count-1; i >= 0;i--){
				Transform enemyTransfom = enemy.currentEnemies[i];
				// Keeps enemies within viewSize.x + maxLeftDistancy on either side of the target.
				// With the target at 10, viewSize.x 4 and maxLeftDistancy 1, an enemy outside
				// 5..15 is returned to the pool without its destroy routine.
				if(enemyTransfom.position.x < target.transform.position.x - (viewSize.x + maxLeftDistancy)
					|| enemyTransfom.position.x > target.transform.position.x + (viewSize.x + maxLeftDistancy)){
					enemy.removeEnemy(enemyTransfom);
					removeEnemy(enemyTransfom,target.gameObject,false);
				}
			}
		}
	}
	
	public bool destroyEnemy(GameObject enemy,GameObject destroyEnemy,bool callEnemyDestroy = true)
	{
		foreach(Enemy enemyObj in enemies){
			if(enemyObj.currentEnemies.Contains(enemy.transform)){
				enemyObj.removeEnemy(enemy.transform);				
				removeEnemy(enemy.transform,destroyEnemy,callEnemyDestroy);
				return true;
			}
		}
		return false;
	}
	
	public void destroyAllEnemies(GameObject destroyEnemy,bool callEnemyDestroy = true){
		foreach(Enemy enemyObj in enemies){
			// The loop does not change the list while walking it; the whole list is cleared only
			// after each entry has been handed to removeEnemy.
			foreach(Transform enemy in enemyObj.currentEnemies){
				removeEnemy(enemy,destroyEnemy,callEnemyDestroy);
			}
			enemyObj.removeAllEnemies();
		}
	}
	
	protected void removeEnemy(Transform enemy, GameObject destroyEnemy, bool callEnemyDestroy = true)
	{
		// Either lets the enemy run its own destroy handling with the given destroyer, or returns
		// it straight to the pool.
		if(callEnemyDestroy) enemy.GetComponent<EnemyBase>().destroyEnemey(destroyEnemy);
		else PoolManager.Pools["Enemies"].Despawn(enemy);
		totalEnemies--;
	}

}
