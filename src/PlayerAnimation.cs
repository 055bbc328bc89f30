/*
 * Picks the player's tk2d sprite clip each LateUpdate from PlataformMove state: idle or run on the
 * ground, with run speed scaling its frame rate, and jump or fall clips in the air. Other
 * components take over the sprite through the playSpecialAnimation and death methods.
 * playingSpecialAnimation stops the automatic choice, while internalAnimation, set for death and
 * light change, also blocks startAnimation and new special requests. Landing and light-change
 * messages play their own clips and tint the sprite.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(tk2dAnimatedSprite))]
public class PlayerAnimation : MonoBehaviourExtends {
	
	public string idle;
	public string run;
	public string startJump;
	public string startFall;
	public string fall;
	public string endShortFall;
	public string endLongFall;
	public string lightChange;
	public float startRunVelocity;

	protected  tk2dAnimatedSprite _tk2danimation;
	public tk2dAnimatedSprite tk2danimation {
		get { return _tk2danimation; }
	}

	protected PlataformMove plataformMove;
	protected CharacterController controller;
	protected bool playingSpecialAnimation = false;
	protected bool internalAnimation = false;
	/// <summary>
	/// The run clip's authored fps, cached as the base for speed scaling.
	/// </summary>
	protected float runFrameRate;

	protected override void Awake() {
		base.Awake();
		plataformMove = gameObject.GetComponent<PlataformMove>();
		controller = gameObject.GetComponent<CharacterController>();
		_tk2danimation = gameObject.GetComponent<tk2dAnimatedSprite>();
		playingSpecialAnimation = false;
		MessageDispatcher.AddListener<PlayerMessage>("onFall", onFall);
		MessageDispatcher.AddListener<LightMessager>("onStartLightChange", onLightChange);
		runFrameRate = tk2danimation.GetClipByName(run).fps;
		startAnimation(idle);
	}
	
	void OnDestroy () {
		MessageDispatcher.RemoveListener<PlayerMessage>("onFall", onFall);
		MessageDispatcher.RemoveListener<LightMessager>("onStartLightChange", onLightChange);
	}

	void Start() {
		// ForceBuild rebuilds the sprite with the new tint.
		if (LightManager.currentLightType == LightManager.LightTypes.DARK) {
			tk2danimation.color = Color.black;
		} else {
			tk2danimation.color = Color.white;
		}
		
		tk2danimation.ForceBuild ();
	}
	
	void LateUpdate() {
		if(!pause && isEnabled) {
			playAnimation();
		}
	}
	
	protected void playAnimation() {
		if(playingSpecialAnimation || internalAnimation) return;
		
		if(plataformMove.isGround) {
			if(controller.velocity.x < startRunVelocity) {
				startAnimation(idle);
			} else {
				startAnimation(run);
				// Frame rate scales with speed: a 12 fps clip at speed 2.5 with maxSpeed 5 plays
				// at 6 fps.
				tk2danimation.ClipFps = Mathf.RoundToInt(runFrameRate * (plataformMove.controller.velocity.x / plataformMove.maxSpeed));
			}
		} else if(plataformMove.moveDirection.y > 0) {
			startAnimation(startJump);
		} else if(tk2danimation.CurrentClip.name != fall) {
			// startFall plays once, and its completion switches to fall; the name check keeps
			// startFall from replaying.
			startAnimation(startFall);
			tk2danimation.animationCompleteDelegate = endStartFallComplete;
		}
	}
	
	protected void startAnimation(string name, bool restart = false) {
		if (!internalAnimation) {
			// Replays only on a new name or restart, so calling it every frame with the same clip
			// does not restart it.
			if(tk2danimation.CurrentClip == null || (tk2danimation.CurrentClip.name != name) || restart) {
				tk2danimation.Play(name);
			}
		}
	}
	
	private void endStartFallComplete(tk2dAnimatedSprite sprite, int animation) {
		startAnimation(fall);
		tk2danimation.animationCompleteDelegate = null;
	}

	private void endFallComplete(tk2dAnimatedSprite sprite, int animation) {
		playingSpecialAnimation = false;
		tk2danimation.animationCompleteDelegate = null;
	}

	private void lighChangeComplete(tk2dAnimatedSprite sprite, int animation) {
		internalAnimation = false;
		playingSpecialAnimation = false;
		plataformMove.isEnabled = true;
		tk2danimation.animationCompleteDelegate = null;
	}

	/// <summary>
	/// Sets no lock, so the automatic choice can replace this clip next frame; returns false while
	/// an internal animation blocks it.
	/// </summary>
	public bool playSpecialAnimation(string animationName) {
		startAnimation(animationName);
		return !internalAnimation;
	}

	public bool playSpecialAnimation(string animationName, bool stopAnimation, bool stopMovement = false) {
		if(!internalAnimation) {
			plataformMove.isEnabled = !stopMovement;
			playingSpecialAnimation = stopAnimation;
			startAnimation(animationName);
			return true;
		}
		return false;
	}

	public bool playSpecialAnimation(string animationName, tk2dAnimatedSprite.AnimationCompleteDelegate completeDelegate) {
		if(!internalAnimation) {
			startAnimation(animationName);
			tk2danimation.animationCompleteDelegate = completeDelegate;
			return true;
		}
		return false;
	}

	/// <summary>
	/// stopMovement disables PlataformMove until stopSpecialAnimation turns it back on.
	/// </summary>
	public bool playSpecialAnimation(string animationName, tk2dAnimatedSprite.AnimationCompleteDelegate completeDelegate, bool stopAnimation, bool stopMovement = false) {
		if(!internalAnimation) {
			plataformMove.isEnabled = !stopMovement;
			playingSpecialAnimation = stopAnimation;
			startAnimation(animationName);
			tk2danimation.animationCompleteDelegate = completeDelegate;
			return true;
		}
		return false;
	}
	
	public bool stopSpecialAnimation(bool continueAnimation, bool continueMovement = true) {
		// Does nothing unless a locked special animation runs; continueAnimation true hands the
		// sprite back to the automatic choice.
		if(playingSpecialAnimation) {
			playingSpecialAnimation = !continueAnimation;
			plataformMove.isEnabled = continueMovement;
			tk2danimation.animationCompleteDelegate = null;
			return true;
		}
		return false;
	}
	
	public bool playDeathAnimation(string animationName, tk2dAnimatedSprite.AnimationCompleteDelegate completeDelegate) {
		if(!internalAnimation) {
			internalAnimation = false;
			plataformMove.isEnabled = false;
			playingSpecialAnimation = true;
			startAnimation(animationName);
			// Set after startAnimation, which would skip the clip while this flag is on.
			internalAnimation = true;
			tk2danimation.animationCompleteDelegate = completeDelegate;
			return true;
		}
		return false;
	}
	
	public bool stopDeathAnimation() {
		if(internalAnimation) {
			internalAnimation = false;
			plataformMove.isEnabled = true;
			playingSpecialAnimation = false;
			tk2danimation.animationCompleteDelegate = null;
			return true;
		}
		return false;
	}
	
	public bool isPlaingSpecialAnimation() {
		return playingSpecialAnimation;
	}
	
	public void onFall(Message message) {
		// A drop above maxFallHeight, without its modifier, plays the long landing clip, otherwise
		// the short one. Both lock the automatic choice until the clip ends, while movement
		// continues.
		if(playingSpecialAnimation) return;
		
		PlayerMessage msg = message as PlayerMessage;
		
		if(msg.fallYPosition - msg.position.y > plataformMove.maxFallHeight) {
			playSpecialAnimation(endLongFall, endFallComplete, true);
		} else {
			playSpecialAnimation(endShortFall, endFallComplete, true);
		}
	}

	public void onLightChange(Message message) {
		LightMessager msg = message as LightMessager;

		if (msg.lightType == LightManager.LightTypes.DARK) {
			tk2danimation.color = Color.black;
		} else {
			tk2danimation.color = Color.white;
		}
		
		tk2danimation.ForceBuild ();

		// On a change that is not a reload, the clip plays under the internal lock with
		// PlataformMove disabled, and lighChangeComplete releases both. startAnimation runs before
		// the flag is set, so the clip still starts.
		if (!msg.isReloading) {
			startAnimation (lightChange);
			internalAnimation = true;
			tk2danimation.animationCompleteDelegate = lighChangeComplete;
			plataformMove.isEnabled = false;
		}
	}

	public override void onPause(PauseMessage pauseMessanger) {
		base.onPause(pauseMessanger);
		
		if(pause) {
			tk2danimation.Pause();
		} else {
			tk2danimation.Resume();
		}
	}
}
