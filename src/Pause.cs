using UnityEngine;

/// <summary>
/// Pause menu and game-wide audio switch.
/// </summary>
[RequireComponent (typeof(AudioSource))]
public class Pause : MonoBehaviourExtends
{
	#region Object Attributes
	
    public tk2dToggleButton 	pauseButton;
    public tk2dButton 			menuButton;
    public tk2dButton 			restartButton;
    public tk2dToggleButton 	audioButton;
	public SaveAndLoadManager	saveAndLoadManager;
	public AudioSource			audioSource;
	
    private  bool 				isInputEnabled;
	/// <summary>
	/// Static, so it outlives scene loads and other scripts read it through isAudioEnabled.
	/// </summary>
	private static bool 		_isAudioEnabled;
	
	#endregion
	
	#region Properties
	
	/**
	 * Retorna se a aúdio esta habilidade ou não.
	**/
	public static bool isAudioEnabled {
		get { return _isAudioEnabled;}
	}
	
	#endregion
	
	#region Behavior
	
	/**
	 * Seta os botões do menu de pause para suas determinadas funções;
	**/
	protected override void Awake() {
		base.Awake();
		
		MessageDispatcher.AddListener<LevelEndMessage>(LevelEndMessage.ON_LEVEL_END, this.onLevelEnd);
		
		// Recupera o estado do audio
		_isAudioEnabled = SaveAndLoadUtil.getAudioEnabled();
		if (!_isAudioEnabled) {
			audioSource.Pause();
		}
		
		if (pauseButton != null && menuButton != null && restartButton != null && audioButton != null) {
			audioButton.initialState = isAudioEnabled ? tk2dToggleButton.ButtonState.ON : tk2dToggleButton.ButtonState.OFF;
			audioButton.setState(audioButton.initialState);
			
			pauseButton.buttonPress = pauseButtonStateChange;
			menuButton.buttonPress = menuButtonStateChange;
			restartButton.buttonPress = restartButtonStateChange;
			audioButton.buttonPress = audioButtonStateChange;
	
			// Starts unpaused: the menu buttons are hidden and the state is broadcast.
			setPauseGame(false);
		} else {
			throw new MissingComponentException("Um dos botões do menu de pause está faltando.");
		}
	}
	
	/**
	 * Altera o estado de pause do jogo.
	**/
	private void setPauseGame(bool isPaused) {
	    // Other components receive the new state only through the broadcast at the end.
	    pause = isPaused;
		// abaixa o volume se o jogo estiver pausado
		if (pause) {
			audioSource.volume = 0.2f;
		} else {
			audioSource.volume = 1.0f;
		}
		
		// atualiza a posição dos botões
		menuButton.updatePosition();
		restartButton.updatePosition();
		audioButton.updatePosition();
		
		// Mostra/Esconde os botões do menu de pause
		menuButton.gameObject.active =
		restartButton.gameObject.active =
		audioButton.gameObject.active = isPaused;
	
	    // Broadcast Pause
		MessageDispatcher.Broadcast<PauseMessage>(new PauseMessage(PauseMessage.ON_PAUSE_CHANGED, isPaused));
	}
	
	#endregion
	
	#region Callbacks
	
	/**
	 * Evento de alteração do estado do botão de pause.
	**/
	private void pauseButtonStateChange(tk2dButton button) {
		// The toggle's ON state means paused.
		setPauseGame((button as tk2dToggleButton).state == tk2dToggleButton.ButtonState.ON);
	}

	/**
	 * Evento de alteração do estado do botão de voltar ao menu.
	**/
	private void menuButtonStateChange(tk2dButton button) {
		// Limpa os listeners de mensagens
		MessageDispatcher.Restart();
		
		// Chama o método do botão que volta ao menu
		Application.LoadLevel(0);
	}
	
	/**
	 * Evento de alteração do estado do botão de reniciar.
	**/
	private void restartButtonStateChange(tk2dButton button) {
		// Limpa os dados que estão salvos no ultimo ponto
		saveAndLoadManager.restartSaves();
		
		// Limpa os listeners de mensagens
		MessageDispatcher.Restart();
		
		//Retorna o jogo ao normal passando Id do item vazio, pontos = 0 e último ponto = 0 para ter a fase do inicio
		SaveAndLoadUtil.setCurrentItem(string.Empty);
		// Item, points and save point are reset so the level reloads from its start.
		SaveAndLoadUtil.setCurrentPoints(0);
		SaveAndLoadUtil.setCurrentSavePoint(0);
		
		// Chama o método do botão que retorna o level
		Application.LoadLevel(Application.loadedLevel);
	}
	
	/**
	 * Evento de alteração do estado do botão de audio.
	**/
	private void audioButtonStateChange(tk2dButton button) {
		_isAudioEnabled = (button as tk2dToggleButton).state == tk2dToggleButton.ButtonState.ON;
		if (_isAudioEnabled) {
			audioSource.Play();
		} else {
			// Pause instead of Stop, so the music resumes where it left off.
			audioSource.Pause();
		}
		
		// Salva caso esteja habilitado ou não o som
		SaveAndLoadUtil.setAudioEnabled(_isAudioEnabled);
	}
	
	/**
	 * Escuta o evento de quando o jogador passa o level
	**/
	public void onLevelEnd(Message message) {
		// Caso o level termine desabilita o botão de pause
		isInputEnabled = false;
		pauseButton.enabled = false;
		// Moves the button to z 15 in addition to disabling it.
		pauseButton.transform.position = Vector3.forward * 15;
	}
	
	#endregion
}
