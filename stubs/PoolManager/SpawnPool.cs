// Stand-in for PoolManager's spawn pool: a small working replacement written from the scripts' calls.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copies of prefabs reused instead of created and destroyed. Spawn takes a despawned copy of the
/// prefab (or instantiates one), activates it and sends OnSpawned to its scripts and its children's;
/// Despawn sends OnDespawned the same way, then deactivates it and keeps it for the next Spawn.
/// </summary>
public class SpawnPool
{
	// Engine objects compare equal to null once destroyed, so the bookkeeping compares references.
	readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>(ReferenceEqualityComparer.Instance);
	readonly Dictionary<Transform, List<Transform>> despawned = new Dictionary<Transform, List<Transform>>(ReferenceEqualityComparer.Instance);
	readonly HashSet<Transform> spawned = new HashSet<Transform>(ReferenceEqualityComparer.Instance);

	internal SpawnPool() { }

	public Transform Spawn(Transform prefab)
	{
		Transform instance = null;
		List<Transform> free;
		if (despawned.TryGetValue(prefab, out free))
		{
			while (instance == null && free.Count > 0)
			{
				instance = free[free.Count - 1];
				free.RemoveAt(free.Count - 1);
				if (instance == null) prefabOf.Remove(instance);
			}
		}
		if (instance == null)
		{
			GameObject copy = (GameObject)Object.Instantiate(prefab.gameObject);
			instance = copy.transform;
			prefabOf[instance] = prefab;
		}
		spawned.Add(instance);
		instance.gameObject.SetActive(true);
		instance.gameObject.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
		return instance;
	}

	/// <summary>Anything not spawned by this pool (or despawned already) is left alone with a warning.</summary>
	public void Despawn(Transform instance)
	{
		if (ReferenceEquals(instance, null) || !spawned.Remove(instance))
		{
			Debug.LogWarning("SpawnPool: " + (ReferenceEquals(instance, null) ? "null" : instance.name) + " is not spawned by this pool.");
			return;
		}
		if (instance == null)
		{
			prefabOf.Remove(instance);
			return;
		}
		instance.gameObject.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
		instance.gameObject.SetActive(false);
		Transform prefab = prefabOf[instance];
		List<Transform> free;
		if (!despawned.TryGetValue(prefab, out free))
		{
			free = new List<Transform>();
			despawned[prefab] = free;
		}
		free.Add(instance);
	}

	/// <summary>True for a live instance this pool spawned and has not despawned.</summary>
	public bool IsSpawned(Transform instance)
	{
		return instance != null && spawned.Contains(instance);
	}

	internal void DestroyInstances()
	{
		foreach (Transform instance in prefabOf.Keys)
		{
			if (instance != null) Object.Destroy(instance.gameObject);
		}
		prefabOf.Clear();
		despawned.Clear();
		spawned.Clear();
	}
}
