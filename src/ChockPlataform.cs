using UnityEngine;

/// <summary>
/// Platform that alternates between two anchor points every interval seconds and kills the player
/// standing on it when it moves.
/// </summary>
[RequireComponent (typeof(BoxCollider))]
public class ChockPlataform : MonoBehaviourExtends {
	
	public enum ChockPosition {
		TOP,
		BOTTOM
	}
	
	public Transform 				topPlataform;
	public Transform 				bottomPlataform;
	public float 					interval;
	public ChockPosition 			startPosition;
	public PlayerDeath 				playerDeath;
	public AudioSource 				audioSource;
	
	protected float 				currentTime;
	protected ChockPosition 		currentPosition;
	protected tk2dAnimatedSprite 	tk2danimation;
	
	#region Life Cycle
	
	protected override void Awake() {
		base.Awake();
		
		// Seta a colisão como trigger
		GetComponent<BoxCollider>().isTrigger = true;
		
		tk2danimation = GetComponent<tk2dAnimatedSprite>();
		
		// Without both anchors the platform logs an error, disables itself and is never
		// positioned.
		if (topPlataform == null || bottomPlataform == null) {
			Debug.LogError("As propriedades: 'topPlataform' e 'bottomPlataform' não podem ser nulas.", this.gameObject);
			isEnabled = false;
			return;
		}
		
		// Only x and y are copied from the anchors; z stays at the platform's own depth.
		this.collider.isTrigger = true;
		
		// seta o tempo corrente
		currentTime = 0;
		
		// Posiciona o inicio da plataforma
		if (startPosition == ChockPosition.TOP) {
			this.transform.position = new Vector3(topPlataform.position.x, topPlataform.position.y, this.transform.position.z);	
		} else {
			this.transform.position = new Vector3(bottomPlataform.position.x, bottomPlataform.position.y, this.transform.position.z);	
		}
		currentPosition = startPosition;
	}
	
	#endregion
	
	#region Update
	
	/**
	 * Update para atualizar o tempo corrente
	**/
	void Update () {
		// Time does not advance while paused or disabled, so a pause delays the next move.
		if (!pause && isEnabled) {
			currentTime += Time.deltaTime;
			
			// The test is strict and the timer resets to 0, dropping the overshoot; with interval
			// 2 each move comes slightly after 2 s.
			if (currentTime > interval) {
				// Reseta o Tempo pois chego ao intervalo de transição
				currentTime = 0;
				
				//Posiciona a plataforma
				if (currentPosition == ChockPosition.TOP) {
					currentPosition = ChockPosition.BOTTOM;
					this.transform.position = new Vector3(bottomPlataform.position.x, bottomPlataform.position.y, this.transform.position.z);
				} else {
					currentPosition = ChockPosition.TOP;
					this.transform.position = new Vector3(topPlataform.position.x, topPlataform.position.y, this.transform.position.z);
				}
				
				// Verifica se o player está em cima da mesma para matar o mesmo
				// Para verificar se o jogador está em cima da mesma, vamos pegar o ponto abaixo do mesmo e ver se isso intercepta a plataforma
				Bounds bounds = this.collider.bounds;
				// Point at the player's feet: center minus half the collider height. For a player
				// at y 5 with height 2, the point is at y 4.
				Vector3 point1 = playerDeath.gameObject.transform.position - (Vector3.up * playerDeath.collider.bounds.size.y/2);	
				
				if (bounds.Contains(point1)) {					
					// chama a morte do player
					if (playerDeath.killPlayer(PlayerDeath.DeathType.GROUND_DEATH, this.transform)) {
						audioSource.Play();
					}
				}
			}
		}
	}
	
	/**
	 * Verifica as colisões para matar o player
	 * Esse método é chamado também quando a Colisão é definida como Trigger
	**/
	void OnTriggerEnter(Collider collider) {
		if (collider.gameObject.GetComponent<PlayerDeath>() != null) {
			// The kill goes to the assigned playerDeath, and the sound plays only when killPlayer
			// reports a kill.
			if (playerDeath.killPlayer(PlayerDeath.DeathType.GROUND_DEATH, this.transform)) {
				audioSource.Play();
			}
		}
	}
	
	#endregion
	
	#region pause
	
	/**
	 * Evento chamado quando o estado pause de um objeto ativo, e esta classe, é alterado.
	**/
	public override void onPause(PauseMessage pauseMessanger) {
		// The base call updates pause, so it must run before the check.
		base.onPause (pauseMessanger);
		
		if (pause) {
			tk2danimation.Pause();
		} else {
			tk2danimation.Resume();
		}
	}
	
	#endregion
}
