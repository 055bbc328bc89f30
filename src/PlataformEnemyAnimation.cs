/*
 * Adds jump and ground-aware walking to a platform enemy's animation. The base animation update
 * runs only for target seekers. The jump clip plays while the enemy is airborne, if one is named.
 * With walkOnlyOnGround, the walk clip freezes in the air and resumes on landing.
 */
using UnityEngine;

[RequireComponent(typeof(PlataformEnemy))]
public class PlataformEnemyAnimation:EnemyAnimation{
	
	public string jumpAnimation;
	public bool walkOnlyOnGround;
	
	private PlataformEnemy plataformEnemy;
	
	protected override void Awake ()
	{
		base.Awake ();
		plataformEnemy = gameObject.GetComponent<PlataformEnemy>();
	}
	
	protected override void Update ()
	{
		if(!pause && isEnabled){
			if(plataformEnemy.targetSeeker) base.Update();
		
			if(enemy.isEnabled && !plataformEnemy.isGround && jumpAnimation.Length > 0){
				// Restarted only when a different clip is playing, so the jump clip is not reset
				// every airborne frame.
				if(tk2danimation.CurrentClip == null || tk2danimation.CurrentClip.name!= jumpAnimation)
					tk2danimation.Play(jumpAnimation);
			}
			
			if(walkOnlyOnGround && tk2danimation.CurrentClip!=null && tk2danimation.CurrentClip.name == walkAnimation){
				if(plataformEnemy.isGround && tk2danimation.Paused) tk2danimation.Resume();
				else if(!plataformEnemy.isGround && !tk2danimation.Paused) tk2danimation.Pause();
			}
		}
	}
}	
