using UnityEngine;

/// <summary>
/// Sits on the main camera and eases its x and y towards target, keeping its own z. The target
/// may be swapped at run time, as BigGhostEnemy does while it kills the ent.
/// </summary>
public class SmoothCamera : MonoBehaviour {
	
	public Transform target;
	
	/// <summary>
	/// Fraction of the remaining distance covered per second; higher values follow more tightly.
	/// </summary>
	public float damping = 5f;
	
	/// <summary>
	/// Runs after every Update, so the camera uses the target's position for this frame.
	/// </summary>
	void LateUpdate() {
		if(target == null) {
			return;
		}
		
		Vector3 goal = new Vector3(target.position.x, target.position.y, transform.position.z);
		transform.position = Vector3.Lerp(transform.position, goal, damping * Time.deltaTime);
	}
}
