/*
 * Moves a flying ghost in two phases. First it steers toward entEnemy and destroys it on reaching
 * it within 0.3 units. That kill slows time briefly and points the camera at the ghost, then back
 * at target. Afterwards it moves right at maxSpeed while swinging up and down between random
 * heights on screen, or heads straight for target's height once level with it. It stays hidden and
 * disabled until target enters startColliderObject's trigger. save and load keep the phase flags
 * and the chosen height in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(BigGhostAnimation))]
public class BigGhostEnemy : MoveEnemy {
	public const string KILL_ENT = "kill_ent";
	public const string START_FINAL = "start_final_level";
	public const string CHOOSE_DIRECTION = "choose_direction";
    public const string TARGET_COLLIDER = "target_collider";
	
	public MonoBehaviourExtends startColliderObject;
	public PlataformEnemy entEnemy;
	
	protected Vector2 screenSize;
	private float currentChoosePoint;
	private Vector3 targetDirection;
	
	protected bool killEnt;
	
	protected SmoothCamera mainCamera;
	
	protected AudioClip attackAudio;
	
	protected bool startFinalLevel;
	
	public void StartFinal() {
		startFinalLevel = true;
	}
	
	protected override void Awake () {
		base.Awake();
		OnSpawned();
		
		// Screen size in world units at the ghost's depth; chooseNextPoint draws its heights from
		// it.
		screenSize = GUIUtil.getScreenSize(transform.position.z);
		
		currentChoosePoint = transform.position.y;
		
		startColliderObject.onTriggerEngerDelegate += onColliderStart;
		renderer.enabled = false;
		isEnabled = false;
		
		mainCamera = GameObject.Find("Main Camera").GetComponent<SmoothCamera>();
		
		attackAudio = GetComponent<BigGhostAnimation>().attackAudio;
	}
	
	protected override void moveTargetPosition() {
		
		if(!killEnt) {
			// Sets the vector seekTarget steers along: toward entEnemy before the kill, toward
			// target after it.
			targetDirection = entEnemy.gameObject.transform.position - transform.position;
		} else {
			targetDirection = target.gameObject.transform.position - transform.position;
		}
		
	}
	
	/// <summary>
	/// Draws a height in the middle half of the screen, centre ± a quarter of its height. For
	/// example, a bottom at y 0 and a height of 10 give 2.5 to 7.5. A draw is rejected, by setting
	/// it to 0, if half the sprite's height would cross the bottom or top edge or if it lies within
	/// 0.2 of the current y. The loop only exits on an accepted, non-zero value.
	/// </summary>
	protected float chooseNextPoint() {
		float choosePoint = 0;
		
		Vector3 bottomCenterWorld = GUIUtil.getScreenPosition(ScreenPosition.BottomCenter, transform.position.z);
		
		do {
			choosePoint = bottomCenterWorld.y + (screenSize.y / 2) + Random.Range(-(screenSize.y / 4), (screenSize.y / 4));
			
			if(choosePoint - (renderer.bounds.size.y / 2) > bottomCenterWorld.y) {
				if(choosePoint + (renderer.bounds.size.y / 2) < bottomCenterWorld.y + screenSize.y) {
					if(Mathf.Abs(choosePoint - transform.position.y) < 0.2f ) {
						choosePoint = 0;
					}
				} else {
					choosePoint = 0;
				}
			} else {
				choosePoint = 0;
			}
			
		} while(choosePoint == 0);
		
		
		return choosePoint;
	}
	
	protected override void Move() {
		
		// Seeks before the kill, and also after it once StartFinal has been called.
		if(!killEnt || startFinalLevel) {
			
			seekTarget();
			base.Move();
			return;
		}
		
		// Within 0.5 units of target horizontally, the ghost aims straight for target's height.
		if(Mathf.Abs(transform.position.x - target.position.x) < 0.5f) {
			currentChoosePoint = target.position.y;
			
			if(currentChoosePoint > transform.position.y) {
				currentDirection = 1;
			} else {
				currentDirection = -1;
			}
			
		} else if(Mathf.Abs(currentChoosePoint - transform.position.y) < 0.3f || controller.velocity.y == 0) {
			currentChoosePoint = chooseNextPoint();
			
			if(currentChoosePoint > transform.position.y) {
				currentDirection = 1;
			} else {
				currentDirection = -1;
			}
		}
		
		// Acceleration grows with the distance left. With acceleration 2 and 3 units to go, y
		// speed changes by 5 per second in currentDirection.
		_moveDirection.y += (acceleration + Mathf.Abs(currentChoosePoint - transform.position.y)) * currentDirection * Time.deltaTime;
		
		
		
		if(Mathf.Abs(_moveDirection.y) > maxSpeed) {
			_moveDirection.y = maxSpeed * currentDirection;
		}
		
		// Moves right at maxSpeed until past target's x, then drifts left at 0.05.
		_moveDirection.x = maxSpeed;
		if(transform.position.x > target.transform.position.x) {
			_moveDirection.x = -0.05f;
		}
		
		base.Move();
	}
	
	IEnumerator startKillEnt() {
		audio.PlayOneShot(attackAudio);
		
		// Halves game speed; WaitForSeconds runs on scaled time, so 0.6 s lasts about 1.2 s of
		// real time.
		Time.timeScale = 0.5f;
		yield return new WaitForSeconds(0.6f);
		
		mainCamera.target = target;
		Time.timeScale = 1;
	}
	
	protected void seekTarget() {
		// Speed from maxSpeed plus its modifier, floored at 0.
		float speed = maxSpeed + modifyMaxSpeed;
		if(speed < 0) { speed = 0; }
		
		_moveDirection.x += (acceleration + modifyAcceleration) * targetDirection.normalized.x * Time.deltaTime;
		// Each axis accelerates along the direction and is capped at speed times that axis's share
		// of the direction.
		_moveDirection.x = Mathf.Abs(_moveDirection.x) > Mathf.Abs(speed * targetDirection.normalized.x) ? speed * targetDirection.normalized.x : moveDirection.x;
		
		_moveDirection.y += (acceleration + modifyAcceleration) * targetDirection.normalized.y * Time.deltaTime;
		_moveDirection.y = Mathf.Abs(_moveDirection.y) > Mathf.Abs(speed * targetDirection.normalized.y) ? speed * targetDirection.normalized.y : moveDirection.y;
		
		if(!killEnt) {
			// The kill test uses only x and y, ignoring depth.
			if(Vector2.Distance(new Vector2(transform.position.x, transform.position.y), new Vector2(entEnemy.gameObject.transform.position.x, entEnemy.gameObject.transform.position.y)) < 0.3f) {
				mainCamera.target = transform;
				
				killEnt = true;
				
				entEnemy.destroyEnemey(gameObject);
				
				currentChoosePoint = chooseNextPoint();
				if(currentChoosePoint > transform.position.y) {
					currentDirection = 1;
				} else {
					currentDirection = -1;
				}
				
				// A null entEnemy is read by load as the ent already being killed.
				entEnemy = null;
				
				StartCoroutine(startKillEnt());
			}
		}
	}
	
    public override void save(int save) {
        PlayerPrefs.SetInt(KILL_ENT, killEnt ? 1 : 0);
		PlayerPrefs.SetInt(START_FINAL, startFinalLevel ? 1 : 0);
		PlayerPrefs.SetFloat(CHOOSE_DIRECTION, currentChoosePoint);
		
		base.save(save);
    }

    public override void load(int save) {
        base.load(save);
		
		// Counts the ent as killed when the flag was saved or when entEnemy is gone.
		killEnt = PlayerPrefs.GetInt(KILL_ENT) == 1 || entEnemy == null || entEnemy.transform == null;
		startFinalLevel = PlayerPrefs.GetInt(START_FINAL) == 1;
		currentChoosePoint = PlayerPrefs.GetFloat(CHOOSE_DIRECTION);
		
		// After the kill, a ghost that had already been triggered is moved 2 units left on load.
		if(killEnt && targetCollide) {
			transform.position -= Vector3.right * 2;
		}
		
		if(killEnt && entEnemy != null && entEnemy.transform != null) {
			entEnemy.destroyEnemey(gameObject);
		}
		
        // Visibility and movement follow targetCollide, so a ghost reloaded before its trigger
        // stays hidden.
        if(targetCollide) {
			isEnabled = true;
			renderer.enabled = true;
		} else {
			isEnabled = false;
			renderer.enabled = false;
		}
    }
	
	public virtual int currentSavePoint() {
        // Returns -1 when nothing is stored under salvableName.
        return PlayerPrefs.GetInt(salvableName, -1);
    }

    private void onColliderStart(GameObject origin, Collider collider) {
        // Reveals the ghost only the first time target itself enters the start trigger.
        if(collider.transform == target && !targetCollide) {
            isEnabled = true;
            renderer.enabled = true;
            targetCollide = true;
        }
    }
}
