/*
 * Turns vsync off and reapplies target as the frame cap whenever it differs, so runtime changes
 * take effect.
 */
using UnityEngine;

public class TargetFrameRate : MonoBehaviour {
	
	public int target = 30;
	
	// Use this for initialization
	void Start () {
		QualitySettings.vSyncCount = 0;
	}
	
	void Update() {
		
		if(target != Application.targetFrameRate) {
			Application.targetFrameRate = target;
		}
		
	}
}
