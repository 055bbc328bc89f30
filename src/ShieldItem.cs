/*
 * A shield that stays invisible until its start clip has played on the player. Setting target
 * plays shieldAnimation as a special animation; on completion, the shield becomes visible and the
 * animation stops. The start and finish light-change messages set and clear waitingLight. While it
 * is set, Update replays the clip whenever the player has no special animation running. The
 * shield's duration comes from ItemBase.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(tk2dAnimatedSprite))]
public class ShieldItem : ItemBase
{
	public string shieldAnimation;
	protected bool waitingLight;
	protected PlayerAnimation targetAnimation;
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
			// The target must have PlayerAnimation, since it is used directly without a check.
			targetAnimation = target.GetComponent<PlayerAnimation>();
			targetAnimation.playSpecialAnimation(shieldAnimation, new tk2dAnimatedSprite.AnimationCompleteDelegate(finishStartShield), true, true);
		}
	}
	#endregion
	#region ShieldItem
	protected override void Awake()
	{
		base.Awake();
		_addToPlayer = true;
		// Stays hidden until finishStartShield.
		gameObject.renderer.enabled = false;
		MessageDispatcher.AddListener<LightMessager>("onStartLightChange", new Callback<LightMessager>(onLightChange));
		MessageDispatcher.AddListener<LightMessager>("onFinishLightChange", new Callback<LightMessager>(onLightChange));
	}
	#endregion
	#region MonoBehaviourExtends methods
	protected override void Update ()
	{
		base.Update ();
		// During a light change, the clip is restarted each time the player's special animation
		// ends.
		if(waitingLight && !targetAnimation.isPlaingSpecialAnimation())
		{
			targetAnimation.playSpecialAnimation(shieldAnimation, new tk2dAnimatedSprite.AnimationCompleteDelegate(finishStartShield), true, true);
		}
	}
	#endregion
	#region listener methods
	public void finishStartShield(tk2dAnimatedSprite sprite, int animation)
	{
		gameObject.renderer.enabled = true;
		targetAnimation.stopSpecialAnimation(true, true);
	}
	#endregion
	#region message observer methods
	protected void onLightChange(Message message) 
	{
		// Set by the start message and cleared by the finish message.
		waitingLight = message.type == LightMessager.ON_START_LIGHT_CHANGE;
	}
	#endregion
}
