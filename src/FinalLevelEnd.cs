using UnityEngine;
using System.Collections;

/// <summary>
/// Finale of the last level: the ghost boss chases the player, and after timeToEnd seconds the
/// callback given by LevelEnd runs once.
/// </summary>
public class FinalLevelEnd : MonoBehaviour {
	
	public delegate void FinalLevelEndDelegate();
	
	public BigGhostEnemy bigGhostEnemy;
	
	[MultiRange(0, 10, "Tempo que a fase final dura antes de finalizar o level.")]
	public float timeToEnd;
	
	protected FinalLevelEndDelegate finalLevelEndDelegate;
	
	public void startFinalLevel(Transform player, FinalLevelEndDelegate onFinish) {
		finalLevelEndDelegate = onFinish;
		
		bigGhostEnemy.target = player;
		bigGhostEnemy.StartFinal();
		
		StartCoroutine(WaitAndFinish());
	}
	
	IEnumerator WaitAndFinish() {
		yield return new WaitForSeconds(timeToEnd);
		
		// Cleared before the call, so the callback cannot run twice.
		FinalLevelEndDelegate callback = finalLevelEndDelegate;
		finalLevelEndDelegate = null;
		
		if(callback != null) {
			callback();
		}
	}
}
