/*
 * A timed modifier for the target. Each frame it is unpaused and enabled, it pushes its five
 * movement values and the allow-gravity flag into the target's PlataformMove. When allowDie is
 * false, it also keeps the target's PlayerDeath protected. destroyItem removes that protection
 * before the base removal. onPause pauses or resumes the item's sprite and particle along with the
 * game.
 */
using UnityEngine;

public class PlayerChangeItem : ItemBase
{
	[MultiRangeAttribute(0, 5, "Modifica a velocidade m√°xima que o alvo pode alcan√ßar.")]
	public float modifyMaxSpeed;
	[MultiRangeAttribute(0, 5, "Modifica a acelera√ß√£o do alvo.")]
	public float modifyAcceleration;
	[MultiRangeAttribute(0, 5, "Modifica a acelera√ß√£o do alvo.")]
	public float modifyJumpHeight;
	[MultiRangeAttribute(0, 5, "Modifica a for√ßa da gravidade exercida sobre o alvo.")]
	public float modifyGravity;
	[MultiRangeAttribute(0, 5, "Modifica a distancia m√°xima que o alvo pode cair sem ser penalizado.")]
	public float modifyMaxFallHeight;
	public bool allowGravity;
	public bool allowDie = true;
	public ParticleSystem itemParticle;
	protected PlataformMove plataform;
	protected PlayerDeath playerDeath;
	#region pause
	protected tk2dAnimatedSprite sprite;
	#endregion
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
			// A null target leaves the component references from the previous target in place.
			if(_target != null)
			{
				plataform = target.GetComponent<PlataformMove>();
				playerDeath = target.GetComponent<PlayerDeath>();
			}
		}
	}
	#endregion
	#region MonoBehaviourExtends methods
	protected override void Awake()
	{
		_addToPlayer = true;
		sprite = GetComponent<tk2dAnimatedSprite>();
		base.Awake();
	}
	protected override void Update()
	{
		// Runs first and may end the item through the overridden destroyItem on this frame.
		base.Update();
		if(!pause && isEnabled)
		{
			if(plataform != null)
			{
				// The values are reapplied every frame while the item lasts, not set once.
				plataform.modifyPlataformMaxSpeed(modifyMaxSpeed);
				plataform.modifyPlataforAcceleration(modifyAcceleration);
				plataform.modifyPlataformJumpHeight(modifyJumpHeight);
				plataform.modifyPlataformGravity(modifyGravity);
				plataform.modifyPlataformMaxFallHeight(modifyMaxFallHeight);
				plataform.modifyAllowGravity(allowGravity);
			}
			if(!allowDie && playerDeath != null)
			{
				// Renewed every frame; the protection is lifted only in destroyItem.
				playerDeath.protectedPlayer();
			}
		}
	}
	#endregion
	#region interface methods
	public override void destroyItem()
	{
		if(!allowDie && playerDeath != null)
		{
			playerDeath.unprotectedPlayer();
		}
		base.destroyItem();
	}
	#endregion
	#region IPause methods
	public override void onPause(PauseMessage pauseMessanger)
	{
		base.onPause(pauseMessanger);
		
		// Reads the pause state just updated by base.onPause.
		if(pause)
		{
			if(sprite)
			{
				sprite.Pause();
			}
			if(itemParticle)
			{
				itemParticle.Pause();
			}
		}
		else 
		{
			if(sprite) 
			{
				sprite.Resume();
			}
			if(itemParticle)
			{
				// Play resumes the particle from where Pause left it.
				itemParticle.Play ();
			}
		}
	}
	#endregion
}
