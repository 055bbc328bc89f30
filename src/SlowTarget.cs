using UnityEngine;

/// <summary>
/// Slows the target and blocks its jumping while it is inside a box around this obstacle, with a
/// looping sound and animation.
/// </summary>
[RequireComponent (typeof(AudioSource))]
public class SlowTarget : MonoBehaviourExtends {
	
	public 	PlataformMove 	plataformMove;
	public	PlayerAnimation	playerAnimation;
	[Compact("Area a qual o obstáculo irá atingir o alvo")]
	public	Vector2		 	range;
	[MultiRangeAttribute(0, 3, "Velocidade que será diminuida do alvo.")]
	public	float		 	slowVelocity;
	public 	string 		 	slowAnimation;
	public 	AudioClip		slowAudio;
	public	bool			onlyOneLight;
	public	LightManager.LightTypes lightType;
	
	protected bool			targetIsIn;
	
	#region Life Cycle
	
	protected override void Awake () {
		base.Awake ();
		
		targetIsIn = false;
		
		// Carrega o som do obstáculo
		audio.clip = slowAudio;
		// Looping, so the sound lasts the whole time the target is inside.
		audio.loop = true;
		audio.Stop();
		
		if (onlyOneLight) {
			// Subscribed before deactivation so that a later light change can reactivate this
			// object.
			MessageDispatcher.AddListener<LightMessager>(LightMessager.ON_START_LIGHT_CHANGE, onStartLightChangeHandler);
			if (LightManager.currentLightType != lightType) {
				gameObject.SetActive(false);
				this.isEnabled = false;
			}
		}
	}
	
	#endregion
	
	#region Update
	
	void Update () {
		if (!pause && isEnabled) {
			// Runs every frame the target is inside.
			if (plataformMove && testeHitRange()) {
				// Aleta a velocidade maxima do alvo na proporção de velocidadeInicial - velocidade
				if (plataformMove != null) {
					plataformMove.modifyPlataformMaxSpeed(-slowVelocity);
					plataformMove.modifyAllowJump(false);
				}
				
				// troca a animação do player
				if (playerAnimation != null && slowAnimation != null && slowAnimation.Length > 0 && !playerAnimation.isPlaingSpecialAnimation()) {
					playerAnimation.playSpecialAnimation(slowAnimation, true, false);
				}
				
				targetIsIn = true;
				// Começa a tocar o som caso esteja ativado o som
				if (Pause.isAudioEnabled && !audio.isPlaying) audio.Play();
			} else {
				// Ao sair da área, retorna a animação normal do alvo
                if (targetIsIn) {
                    if (playerAnimation != null) playerAnimation.stopSpecialAnimation(true, true);
                    targetIsIn = false;

                    // Termina o som
                    audio.Stop();
                }
            }
		}
	}
	
	/**
	 * Efetua o calculo se o alvo está na area de efeito desse obstáculo
	 */
	protected bool testeHitRange() {
		// Open box with half-extents range: at x 10 with range.x 2, the target must be strictly
		// between 8 and 12.
		if (plataformMove.transform.position.x > this.transform.position.x - range.x ) {
			if (plataformMove.transform.position.x < this.transform.position.x + range.x) {
				if (plataformMove.transform.position.y > this.transform.position.y - range.y) {
					if (plataformMove.transform.position.y < this.transform.position.y + range.y) {
						return true;
					}
				}
			}
		}
		return false;
	}
	
	#endregion
	
	#region Pause
	
	/**
	 * Se entrar em estado de pause, para o som.
	 * Se sair de pause, começa a tocar novamente se o som estiver habilitado.
	**/
	public override void onPause(PauseMessage pauseMessanger) {
		base.onPause (pauseMessanger);
		
		if (pause) {
			audio.Stop();
		} else {
			// Resumes only if the target is still inside and audio is enabled.
			if (Pause.isAudioEnabled && targetIsIn) audio.Play();
		}
	}
	
	#endregion

    #region Light Handlers

	/**
	 * Ativa ou desativa o obstáculo conforme o tipo de luz
	**/
	protected void onStartLightChangeHandler(LightMessager lightMessanger) {
		// Only the matching light type keeps the obstacle active.
		if (lightMessanger.lightType == this.lightType) {
			gameObject.SetActive(true);
			this.isEnabled = true;
		} else {
			gameObject.SetActive(false);
			this.isEnabled = false;
		}
	}

    #endregion
}
