/*
 * A wall item that stays invisible and non-solid until the player's wall clip finishes.
 * endWallAnimation then stops the special animation, shows the renderer and makes the box collider
 * solid. The wall is removed when ItemBase's lifetime ends.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(BoxCollider))]
public class WallItem : ItemBase
{
	public string wallAnimation;
	protected PlayerAnimation playerAnimation;
	#region ItemBase
	public override Transform target
	{
		get
		{
	        return _target;
		}
		set
		{
			_target = value;
			playerAnimation = value.GetComponent<PlayerAnimation>();
			// Without PlayerAnimation, the wall never appears or becomes solid.
			if(playerAnimation)
			{
				playerAnimation.playSpecialAnimation(wallAnimation, new tk2dAnimatedSprite.AnimationCompleteDelegate(endWallAnimation), true, true);
			}
		}
	}
	#endregion
	protected override void Awake()
	{
		base.Awake ();
		gameObject.renderer.enabled = false;
	}
	#region listener methods
	public void endWallAnimation(tk2dAnimatedSprite sprite, int animation)
	{
		playerAnimation.stopSpecialAnimation(true, true);
		renderer.enabled = true;
		// Turning off isTrigger makes the wall block other colliders physically.
		GetComponent<BoxCollider>().isTrigger = false;
	}
	#endregion
}
