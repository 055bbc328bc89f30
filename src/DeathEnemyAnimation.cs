/*
 * Plays an enemy's death effect. playDeath rotates and mirrors the sprite according to the killing
 * object's position, shifts it by half its width and starts the death clip. When the clip
 * completes, the object goes back to the death pool, or it is destroyed if it was not spawned from
 * that pool.
 */
using UnityEngine;

public class DeathEnemyAnimation : MonoBehaviourExtends {
	
	public string deathAnimation;
	
	private tk2dAnimatedSprite _tk2danimation;
	public tk2dAnimatedSprite tk2danimation 
	{
		get 
		{
			if(_tk2danimation == null) 
			{
				_tk2danimation = gameObject.GetComponent<tk2dAnimatedSprite>();
			}
			
			return _tk2danimation;
		}
	}
	
	public void playDeath(Vector3 deathInitialPoint) 
	{
		// Vector3.Angle measures the angle between the two positions taken as vectors from the
		// world origin, not the direction from one to the other.
		transform.rotation = Quaternion.AngleAxis(Vector3.Angle(deathInitialPoint, transform.position), Vector3.forward);
		
		if(deathInitialPoint.x < transform.position.x) 
		{
			tk2danimation.FlipX();
			transform.eulerAngles *= -1;
		}
		
		// The shift is half the sprite's width scaled by the x component of the normalized Euler
		// angle vector.
		transform.position += (Vector3.right * (renderer.bounds.size.x / 2)) * transform.eulerAngles.normalized.x;
		
		if(deathAnimation != null && deathAnimation.Length > 0) 
		{
			tk2danimation.Play(deathAnimation);
			// The completion callback is attached only when a clip plays, so with an empty
			// deathAnimation this method never despawns the object.
			tk2danimation.animationCompleteDelegate = deathAnimationFinish;
		}
	}
	
	public void deathAnimationFinish(tk2dAnimatedSprite sprite, int animation) 
	{
		if(PoolManager.Pools["EnemiesDeath"].IsSpawned(transform)) 
		{
			PoolManager.Pools["EnemiesDeath"].Despawn(transform);
		} 
		else 
		{
			Destroy(gameObject);
		}
	}
	
	public override void onPause(PauseMessage pauseMessanger) 
	{
		base.onPause(pauseMessanger);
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
