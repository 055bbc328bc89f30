// Stand-in for PoolManager's pool registry: a small working replacement written from the scripts' calls.
using System.Collections.Generic;

/// <summary>The named spawn pools of the game.</summary>
public static class PoolManager
{
	static readonly SpawnPoolTable pools = new SpawnPoolTable();

	public static SpawnPoolTable Pools { get { return pools; } }
}

/// <summary>Spawn pools by name.</summary>
public class SpawnPoolTable
{
	readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

	internal SpawnPoolTable() { }

	/// <summary>Creates the named pool; a name already in use gives back its existing pool.</summary>
	public SpawnPool Create(string poolName)
	{
		SpawnPool pool;
		if (!pools.TryGetValue(poolName, out pool))
		{
			pool = new SpawnPool();
			pools[poolName] = pool;
		}
		return pool;
	}

	/// <summary>The named pool; an unknown name throws KeyNotFoundException.</summary>
	public SpawnPool this[string poolName] { get { return pools[poolName]; } }

	/// <summary>Destroys every pool's instances, spawned or not, and removes all pools.</summary>
	public void DestroyAll()
	{
		foreach (SpawnPool pool in new List<SpawnPool>(pools.Values)) pool.DestroyInstances();
		pools.Clear();
	}

	/// <summary>For the host between runs: forgets the pools without touching their objects.</summary>
	internal void EngineReset()
	{
		pools.Clear();
	}
}
