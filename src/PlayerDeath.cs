/*
 * Kills the player either on request or when it falls below a marker object. It plays a death
 * sound and an animation chosen by death type and killer side, then re-enables movement,
 * broadcasts "onDeath" and clears isDying half a second later. isDying blocks repeat deaths until
 * that delay ends, and invencible blocks killPlayer except in the fall check, which clears it
 * first.
 */
using UnityEngine;
using System.Collections;
using TouchScript.Gestures;

[RequireComponent(typeof(AudioSource))]
public class PlayerDeath : MonoBehaviourExtends
{
	protected const string GROUND_DEATH_ANIMATION = "MorteChao";
	protected const string LEFT_DEAHT_ANIMATION = "MorteTras";
	protected const string RIGHT_DEATH_ANIMATION = "MorteFrente";
	protected const string WALL_DEATH_ANIMATION = "MorteParede";
	
	public enum DeathType
	{
		NONE,
		NORMAL_DEATH,
		GROUND_DEATH,
		WALL_DEATH,
	}
	
	public Transform minimunGroundObject;
	public AudioClip deathAudioOne;
	public AudioClip deathAudioTwo;
	
	protected PlataformMove playerMove;
	protected PlayerAnimation playerAnimation;

	protected bool invencible;
	
	protected int _deathTimes;
	public int deathTimes
	{
		get{ return _deathTimes;}
	}
	
	public bool isDying;
	
	protected override void Awake ()
	{
		base.Awake();
		playerMove = transform.GetComponent<PlataformMove>();
		playerAnimation = transform.GetComponent<PlayerAnimation>();

		_deathTimes = 0;
	}
	
	void Update ()
	{
		if(!isDying)
		{
			if(minimunGroundObject)
			{
				if(transform.position.y < minimunGroundObject.transform.position.y)
				{
					invencible = false;
					killPlayer(DeathType.NONE, null);
				}
			}
		}
	}
	
	protected void playeDeath(string deathAnimation)
	{
		// If the animation component declines to play the clip, the wrap-up runs at once so the
		// death still completes.
		if(!playerAnimation.playDeathAnimation(deathAnimation, waitDeathAnimation))
		{
			waitDeathAnimation(null, 0);
		}
	}

	public bool killPlayer(DeathType deathType, Transform killerObject)
	{
		if(invencible || isDying)
		{
			return false;
		}
		
		isDying = true;
		_deathTimes++;
		// Movement stays disabled until waitDeathAnimation runs.
		playerMove.isEnabled = false;
		
		// A normal death with no killer falls through to the branch that plays the sound and wraps
		// up immediately.
		if(deathType == DeathType.NORMAL_DEATH && killerObject != null)
		{
			playNormalDeath(killerObject);
		}
		else
		{
			if(Pause.isAudioEnabled)
			{
				audio.PlayOneShot(deathAudioOne);
			}
			
			if(deathType == DeathType.GROUND_DEATH)
			{
				playeDeath(GROUND_DEATH_ANIMATION);
			}
			else if(deathType == DeathType.WALL_DEATH)
			{
				playeDeath(WALL_DEATH_ANIMATION);
			}
			else
			{
				waitDeathAnimation();	
			}
		}
		
		return true;
	}
	
	public void protectedPlayer()
	{
		invencible = true;
	}
	
	public void unprotectedPlayer()
	{
		invencible = false;
	}
	
	protected void playNormalDeath (Transform killerObject)
	{
		if(Pause.isAudioEnabled)
		{
			audio.PlayOneShot(deathAudioOne);
		}
		
		// A killer to the right plays LEFT_DEAHT_ANIMATION; a killer at or left of the player
		// plays the other clip.
		if(killerObject.position.x > transform.position.x)
		{
			playeDeath(LEFT_DEAHT_ANIMATION);
		}
		else
		{
			playeDeath(RIGHT_DEATH_ANIMATION);
		}
	}
	
	protected void waitDeathAnimation (tk2dAnimatedSprite sprite = null, int animation = -1)
	{
		playerMove.isEnabled = true;

		playerAnimation.stopDeathAnimation();
		playerAnimation.stopSpecialAnimation(true, true);
		
		// Sent before initializeMove runs, so listeners receive the position and move data as they
		// stood at death.
		MessageDispatcher.Broadcast<PlayerMessage>(new PlayerMessage("onDeath", transform.position, playerMove.moveDirection, playerMove.fallYPostion), DispatcherMode.DONT_REQUIRE_LISTENER);
		playerMove.initializeMove();
		StartCoroutine(waitToStart());
	}
	
	IEnumerator waitToStart()
	{
		yield return new WaitForSeconds(0.5f);
		
		isDying = false;
	}
}
