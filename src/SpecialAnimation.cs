/*
 * One serializable step of a scripted player animation. It can offset the player, then plays a
 * clip through PlayerAnimation with the automatic choice locked, and on the clip's end releases
 * the lock and calls the caller's finish callback.
 */
using UnityEngine;

[System.Serializable]
public class SpecialAnimation {

	public delegate void FinishSpecialAnimation();
	
	public string animationName;
	[CompactAttribute("Posicao que sera alterada do alvo.")]
	public Vector2 initialPosition;
	public FinishSpecialAnimation finishSpecialAnimation;

	protected PlayerAnimation animation;
	public bool stopMove = true;

	
	public void startAnimation(PlayerAnimation animation, FinishSpecialAnimation finishDelegate) {
		this.animation = animation;
		// Replaced, not added, so a step started again calls only its newest callback.
		finishSpecialAnimation = finishDelegate;
		
		if(initialPosition != Vector2.zero) {
			animation.transform.position += new Vector3 ( initialPosition.x, initialPosition.y, 0.0f);
		}
		
		this.animation.playSpecialAnimation(animationName, animationEnd, true, stopMove);
	}
	
	protected void animationEnd(tk2dAnimatedSprite sprite, int animationID) {
		// Moves the player along x by the centre of the sprite's bounds before releasing the lock.
		animation.gameObject.transform.position += new Vector3 (animation.tk2danimation.GetBounds().center.x, 0, 0);
		
		animation.stopSpecialAnimation(true, true);
		finishSpecialAnimation();
	}

}
