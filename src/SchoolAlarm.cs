using UnityEngine;
using System.Collections;

/// <summary>
/// Alarm that spawns a pooled enemy chasing the target; each pass through one of its markers turns
/// it on or off, and the first pass plays a scare sequence.
/// </summary>
[RequireComponent (typeof(AudioSource))]
public class SchoolAlarm : SalvableMonoBehaviour {
	#region SchoolAlarm Salvables
	/// <summary>
	/// PlayerPrefs keys; the enemy position is stored under BIG_BOSS_POS with X, Y or Z appended.
	/// </summary>
	public const string 			ACTIVE_ALARM 		= "active_alarm";
	public const string				IS_FIRST_TIME 		= "is_first_time";
	public const string				BIG_BOSS_POS 		= "big_boss_pos";
	#endregion
	
	public PlataformMove 			target;
	public GameObject 				enemy;
	public AudioClip				alarmAudio;
	public Transform[] 				startStopAlarm;
	public string 					startScare;
	public string 					runScare;
	public EnemyManager 			enemyManager;
	[Compact("Posicao final que a personagem ira ficar quando o susto do primeiro alarme for finalizado.")]
	public Vector2 					scareFinalPosition;
	
	protected bool 					activeAlarm;
	protected Transform				lastEnemy;
	protected PlayerAnimation 		playerAnimation;
	protected Collider 				_currentCollider;
	protected bool 					isFirstTime = true;
	
	#region Life Cicle
	protected override void Awake () {
		// Target and enemy are checked only when markers exist.
		if (startStopAlarm.Length > 0) {
			if (target == null || enemy == null) {
				throw new UnityException("O target e o inimigo nao podem ser nulos");
			}
		}
		
		// Subscribes to the target's trigger events; onTargetTrigger filters them.
		this.target.onTriggerEngerDelegate += this.onTargetTrigger;
		
		base.Awake();
		
		// Seta os parentes de cada elemento para mantelos todos no mesmo grupo
		foreach(Transform transform in startStopAlarm) {
			// Reparenting lets onTargetTrigger recognise these markers by their parent.
			transform.parent = this.transform;
		}
	}
	#endregion
	
	#region ControlSchoolAlarm Methods
	
	/**
	 * Método que altera o alarme do colégio e o spawna os pachorros
	**/
	public void changeAlarmState(bool activeAlarm, Collider currentCollider) {
		// The level end listener is added on activation and removed on deactivation; the two calls
		// must stay paired.
		if (activeAlarm) {
			// Adicona o listener ao message center
			MessageDispatcher.AddListener<LevelEndMessage>(LevelEndMessage.ON_LEVEL_END, this.onLevelEnd);
			
			// spawna o pachorro
			lastEnemy = PoolManager.Pools["Enemies"].Spawn(enemy.transform);
			// The enemy appears one unit to the left of the marker that was passed.
			lastEnemy.position = currentCollider.transform.position - Vector3.right;
			lastEnemy.gameObject.GetComponent<EnemyBase>().target = target.transform;
			
			// Toca o som caso esteja ativado na fase
			if (Pause.isAudioEnabled && alarmAudio) audio.PlayOneShot(alarmAudio);
		} else {
			// remove o listener do message center
			MessageDispatcher.RemoveListener<LevelEndMessage>(LevelEndMessage.ON_LEVEL_END, this.onLevelEnd);
			
			// Chama o destroy do inimigo para ele se esgotar
			lastEnemy.GetComponent<EnemyBase>().destroyEnemey(currentCollider.gameObject);
			// Deactivation requires lastEnemy from a previous activation.
			lastEnemy = null;
			
			// Se tiver relacionado com um audio o para
			if (alarmAudio) audio.Stop();
		}
	}
	
	/**
	 * Método para tocar o PRIMEIRO alarme do jogo
	**/
	public void playFirstAlarm() {
		// Destroi os inimigos da fase
		enemyManager.destroyAllEnemies(this.gameObject, true);
		// vai para a frente para esperar o player
		StartCoroutine(waitPlayerOnGround());
	}
	
	/**
	 * Método que espera o player está no chão para continuar
	**/
	private IEnumerator waitPlayerOnGround() {
		// Polls once per frame until the target is grounded, so the scare never starts mid-air.
		while(!target.isGround) {
			yield return new WaitForEndOfFrame();
		}
			
		// Toca o som de alarme já que o player chegou no chão
		if (Pause.isAudioEnabled && alarmAudio) audio.PlayOneShot(alarmAudio);
		
		// chama a 1ª animação do susto
		playerAnimation.playSpecialAnimation(startScare, finishStartScare, true, true);
	}
	#endregion
	
	#region Callbacks
	
	/**
	 * Método que espera o triger do target das placas
	**/
	public void onTargetTrigger(GameObject hit, Collider collider) {
		// Kept so that onLevelEnd can pass it to destroyEnemey.
		_currentCollider = collider;
		if (collider.gameObject.transform.parent == this.transform) {
			// The scare runs only on the first pass and only if both animation names are set;
			// otherwise the pass toggles the alarm.
			if (isFirstTime && startScare.Length > 0 && runScare.Length > 0) {
				// Seta a 1ª vez que o player passa por esse script
				isFirstTime = false;
						
				// pega o player animation do target
				playerAnimation = target.GetComponent<PlayerAnimation>();
				
				// The alarm stays off here; finishRunScare turns it on when the scare ends.
				playFirstAlarm();
			} else {
				// Seta que o alarme foi ativado/não ativado
				activeAlarm = !activeAlarm;
				
				// Altera a lógica do alarme
				changeAlarmState(activeAlarm, collider);
			}
		}
	}
	
	/**
	 * Método chamado quando acaba a animação do start scare
	**/
	public void finishStartScare(tk2dAnimatedSprite sprite, int animationID) {				
		// Adiciona algumas coordenadas para o player ir para frente para animacao seguinte
		playerAnimation.gameObject.transform.position += new Vector3(playerAnimation.tk2danimation.GetBounds().center.x, 0, 0);
		
		// inicia a 2ª animacao
		playerAnimation.playSpecialAnimation(runScare, finishRunScare, true, true);
	}
	
	/**
	 * Método chamado quando acaba o run scare, esse mostra a causa do susto e ativa o pachorro
	**/
	public void finishRunScare(tk2dAnimatedSprite sprite, int animationID) {
		// Adicona o listener ao message center
		MessageDispatcher.AddListener<LevelEndMessage>(LevelEndMessage.ON_LEVEL_END, this.onLevelEnd);
		
		// inicia o pachorro
		activeAlarm = !activeAlarm;
		
		// Para a animação especial voltando pra posição inicial
		playerAnimation.stopSpecialAnimation(true, true);
		
		// spawna o pachorro
		lastEnemy = PoolManager.Pools["Enemies"].Spawn(enemy.transform);
		// Needs at least one marker; spawns one unit left of the first.
		lastEnemy.position = startStopAlarm[0].position - Vector3.right;
		lastEnemy.gameObject.GetComponent<EnemyBase>().target = target.transform;
	}
	
	/**
	 * Escuta o evento de quando o level termina
	 * Removendo o alarme se o mesmo estiver tocando.
	**/
	public void onLevelEnd(Message message) {
		// remove o inimigo caso ele esteja com o alarme ativado
		lastEnemy.GetComponent<EnemyBase>().destroyEnemey(_currentCollider.gameObject);
		
		// Se tiver relacionado com um audio o para
		if (alarmAudio) audio.Stop();
		
		// remove o listener do message center
		MessageDispatcher.RemoveListener<LevelEndMessage>(LevelEndMessage.ON_LEVEL_END, this.onLevelEnd);
	}
	#endregion

    #region Save And Load

    public override void save(int save) {
		// Booleans are stored as 1 or 0.
		PlayerPrefs.SetInt(ACTIVE_ALARM, activeAlarm ? 1 : 0);
		PlayerPrefs.SetInt(IS_FIRST_TIME, isFirstTime ? 1 : 0);
		// The position is saved only while an enemy is active.
		if (activeAlarm) {
			PlayerPrefs.SetFloat(BIG_BOSS_POS + "X", lastEnemy.position.x);
			PlayerPrefs.SetFloat(BIG_BOSS_POS + "Y", lastEnemy.position.y);
			PlayerPrefs.SetFloat(BIG_BOSS_POS + "Z", lastEnemy.position.z);
		}
		base.save(save);
	}
	
	public override void load(int save) {
		// A missing key reads as 0, so without a save both flags load as false.
		activeAlarm = PlayerPrefs.GetInt(ACTIVE_ALARM) == 1;
		isFirstTime = PlayerPrefs.GetInt(IS_FIRST_TIME) == 1;
		// Spawns only when no enemy exists, so loading over a live enemy reuses it.
		if (activeAlarm) {
			// Verifica se o inimigo está spawnado
			if (lastEnemy == null) {
				// Adicona o listener ao message center
				MessageDispatcher.AddListener<LevelEndMessage>(LevelEndMessage.ON_LEVEL_END, this.onLevelEnd);
				
				lastEnemy = PoolManager.Pools["Enemies"].Spawn(enemy.transform);
				lastEnemy.gameObject.GetComponent<EnemyBase>().target = target.transform;
			}
			
			Vector3 lastEnemyPos = new Vector3(PlayerPrefs.GetFloat(BIG_BOSS_POS + "X"),
			                                   PlayerPrefs.GetFloat(BIG_BOSS_POS + "Y"),
			                                   PlayerPrefs.GetFloat(BIG_BOSS_POS + "Z"));
			// Vector3.right is subtracted again: saved at x 10, the enemy is placed at x 9.
			lastEnemy.position = lastEnemyPos - Vector3.right;
		} else if (lastEnemy != null) {
			// An alarm turned on after the save goes off again, with its enemy and listener.
			changeAlarmState(false, _currentCollider);
		}
	}

    #endregion
}
