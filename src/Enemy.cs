/*
 * Keeps one spawnable enemy kind's settings and tracks the instances that are out. A spawner reads
 * the limits and timing to decide whether this kind may appear, then reports each spawn and
 * removal through the add and remove methods. The count field and the instance list are kept
 * apart, so they must be changed together through these methods.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Enemy
{
	public enum AppearPosition{
		BEFORE,
		AFTER,
	}
	
	public enum EnemyType{
		GROUND_ENEMY,
		FLYING_ENEMY,
		GHOST_ENEMY,
	}
	
	
	public GameObject enemy;
	[MultiRangeAttribute(1,10,"Maximo desse tipo de inimigo que podem ser instanciados de uma vez.")]
	public int maxEnemies;
	[MultiRangeAttribute(0,1,"A frequencia em que este inimigo aparece. O inimigo com maior frequencia tera prioridade para ser gerado.")]
	public float frequency;
	[PopupAttribute("Se este inimigo so esta ativo em somente um tipo de luz esta propriedade indica qual o tipo de luz que ele pertence",
					new string[]{"Luz","Sombra"},new object[]{LightManager.LightTypes.LIGHT,LightManager.LightTypes.DARK})]
	public LightManager.LightTypes enemyLightType;
	
	[PopupAttribute("Momento em que este inimigo podera aparecer de acorodo com a posicao do alvo.",new string[]{"Depois","Antes"},new object[]{Enemy.AppearPosition.BEFORE,Enemy.AppearPosition.AFTER})]
	public AppearPosition appearPosition;
	
	public bool onlyOneLight;
	
	/// <summary>
	/// Created on first read through currentEnemies, so a serialized entry with no list still
	/// works.
	/// </summary>
	protected List<Transform> _currentEnemies;
	/// <summary>
	/// Counted apart from the list: only addEnemy, removeEnemy and removeAllEnemies change it, and
	/// removeEnemy lowers it even when the transform was not in the list.
	/// </summary>
	protected int _currentEnemiesCount;
	protected float _lastInstantiate;
	
	
	public List<Transform> currentEnemies{
		get{ 
			if(_currentEnemies == null) _currentEnemies = new List<Transform>();
			return _currentEnemies;
		}
	}
	
	public int currentEnemiesCount{
		get{ return _currentEnemiesCount;}
	}
	
	public float lastInstantiate{
		get{ return _lastInstantiate;}
	}
	
	public void addEnemy(Transform enemy)
	{
		_currentEnemiesCount++;
		// Stamps the spawn time that the spawner compares against frequency, which makes frequency
		// the least number of seconds between two spawns of this kind.
		_lastInstantiate = Time.time;
		currentEnemies.Add(enemy);
	}
	
	public void removeEnemy(Transform enemy)
	{
		_currentEnemiesCount--;
		// The list is matched by transform; removing an absent entry leaves the list unchanged.
		currentEnemies.Remove(enemy.transform);
	}
	
	public void removeAllEnemies()
	{
		_currentEnemiesCount = 0;
		currentEnemies.Clear();
	}

}
