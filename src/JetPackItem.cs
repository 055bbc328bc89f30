/*
 * A jetpack carried by the player. Setting target plays the start-fly clip and disables
 * PlataformaHold. After that clip completes, Update lets the base lifetime run and, while the
 * screen is touched, lifts the player with gravity off and the particle emitting. When the
 * lifetime ends, destroyItem only sets destroyJetPack; the stop clip then plays until the player
 * is grounded, and onPlayerDeath unsubscribes, re-enables the hold and runs the base destruction.
 */
using UnityEngine;

public class JetPackItem : ItemBase
{
	[MultiRangeAttribute(0, 10, "Velocidade em que o jetpack ir√° subir o jogador.")]
	public float velocity;
	public string startFlyAnimation;
	public string flyAnimation;
	public string stopFlyAnimation;
	public ParticleSystem jetPackParticle;
	protected PlataformMove playerMove;
	protected PlayerAnimation playerAnimation;
	protected PlataformaHold plataformHold;
	protected bool playFirstAnimation;
	protected bool firtsAnimationFinish;
	protected bool destroyJetPack;
	protected bool waitingLight;
	#region ItemBase overrides
	public override Transform target
	{
		get
		{
			return _target;
		}
		set
		{
			_target = value;
			playerMove = target.GetComponent<PlataformMove>();
			playerAnimation = target.GetComponent<PlayerAnimation>();
			plataformHold = target.GetComponent<PlataformaHold>();
			// playFirstAnimation keeps the start clip from replaying if target is set again.
			if(playerAnimation != null && !playFirstAnimation)
			{
				firtsAnimationFinish = false;
				playFirstAnimation = true;
				// The hold stays off for the whole flight and is turned on again only in
				// onPlayerDeath.
				plataformHold.isEnabled = false;
				playerAnimation.playSpecialAnimation(startFlyAnimation, new tk2dAnimatedSprite.AnimationCompleteDelegate(startFlyHandler), true);
			}
		}
	}
	#endregion
	#region update methods
	protected override void Awake()
	{
		base.Awake ();
		_addToPlayer = true;
		destroyJetPack = false;
		if(playerAnimation != null && !playFirstAnimation)
		{
			firtsAnimationFinish = false;
			playerAnimation.playSpecialAnimation(startFlyAnimation, new tk2dAnimatedSprite.AnimationCompleteDelegate(startFlyHandler), true);
			playFirstAnimation = true;
		}
		if(jetPackParticle != null)
		{
			// The particle colour follows the light mode at creation: white in LIGHT, black
			// otherwise.
			if(LightManager.currentLightType == LightManager.LightTypes.LIGHT)
			{
				jetPackParticle.startColor = Color.white;
			}
			else
			{
				jetPackParticle.startColor = Color.black;
			}
		}
		// Both listeners stay registered until onPlayerDeath removes them.
		MessageDispatcher.AddListener<LightMessager>("onStartLightChange", new Callback<LightMessager>(onLightChange));
		MessageDispatcher.AddListener<PlayerMessage>("onDeath", new Callback<PlayerMessage>(onPlayerDeath));
	}
    
	protected override void Update ()
	{
		// Nothing happens while the player's mover is disabled, including the landing check after
		// expiry.
		if(!pause && isEnabled && playerMove.isEnabled)
		{
			if(destroyJetPack)
			{
				// Once expired, the stop clip is requested every frame until the player lands.
				playerAnimation.playSpecialAnimation(stopFlyAnimation, null, true);
				if(playerMove.isGround)
				{
					playerAnimation.stopSpecialAnimation(true, true);
					// completa a morte do jogador
					onPlayerDeath(null);
				}
			}
			else if(firtsAnimationFinish && !pause && isEnabled)
			{
				// After a light change, flight waits until the player's special animation has
				// finished.
				if(waitingLight && playerAnimation.isPlaingSpecialAnimation())
				{
					return;
				}
				waitingLight = false;
				// The lifetime only counts after the start clip, so flying time is not shortened
				// by it.
				base.Update();
				playerMove.ignorePlataformSlide(true);
				if(VerifyFly())
				{
					if(playerAnimation.tk2danimation.CurrentClip.name != flyAnimation)
					{
						playerAnimation.playSpecialAnimation(flyAnimation, null ,true);
					}
					// Moves up by velocity × deltaTime; for example, velocity 4 with a 0.02 s
					// frame gives 0.08 units.
					playerMove.modifyPlataformMoveDirection(new Vector3(0, velocity * Time.deltaTime, 0));
					playerMove.modifyAllowGravity(false);
					if(jetPackParticle != null)
					{
						jetPackParticle.enableEmission = true;
					}
				}
				else
				{
					// A 0.2 unit ray downward from the item. Near ground it keeps the fly clip; in
					// the air without touch it shows the stop clip.
					if(Physics.Raycast(transform.position, transform.TransformDirection(-Vector3.up), 0.2f))
					{
						playerAnimation.playSpecialAnimation(flyAnimation, null ,true);
					}
					else
					{
						playerAnimation.playSpecialAnimation(stopFlyAnimation, null, true);
					}
					if(jetPackParticle != null)
					{
						jetPackParticle.enableEmission = false;
					}
				}
			}
		}
    }
	#endregion
	#region listener methods
	public void startFlyHandler(tk2dAnimatedSprite sprite, int animation)
	{
		firtsAnimationFinish = true;
	}
	#endregion
	#region verifications methods
	protected bool VerifyFly()
	{
		// Any touch anywhere on the screen counts as holding the jetpack on.
		if(Input.touchCount > 0)
		{
			return true;
		}
		return false;
	}
    #endregion
	#region interface methods
    /// <summary>
    /// Ending the lifetime only marks the pack; onPlayerDeath finishes the destruction after
    /// landing.
    /// </summary>
    public override void destroyItem()
	{
        destroyJetPack = true;
    }
    #endregion
	#region message observer methods
	protected void onLightChange(Message message) 
	{
		// Unless the change is a reload, it marks the start clip as done and pauses flight until
		// the special animation ends.
		if(!((LightMessager)message).isReloading)
		{
			waitingLight = true;
			firtsAnimationFinish = true;
		}
	}
	protected void onPlayerDeath(Message message)
	{
		// Unsubscribes from both messages before the base destroyItem removes the object.
		MessageDispatcher.RemoveListener<LightMessager>("onStartLightChange", new Callback<LightMessager>(onLightChange));
		MessageDispatcher.RemoveListener<PlayerMessage>("onDeath", new Callback<PlayerMessage>(onPlayerDeath));
		plataformHold.isEnabled = true;
		base.destroyItem();
	}
	#endregion
}
