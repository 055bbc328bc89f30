/*
 * Ends a level when an object with PlataformMove enters this trigger. It broadcasts onLevelEnd and
 * runs the final-level sequence when that applies. After timeToEnd it hides the player and shows
 * the point displays. It then scores the level from points, time, light changes and deaths, spawns
 * 0–3 fires one per second as stars, and saves them before showing a continue button. Elapsed time
 * counts while the game is unpaused and no player has arrived. Each PointPropertie reads a named
 * number by reflection for its display.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ RequireComponent(typeof(BoxCollider)) ]
public class LevelEnd : SalvableMonoBehaviour {
	
	protected const string CURRENT_TIME = "current_time";
	
	[MultiRange(0, 10, "Tempo que deve ser aguardado após o player ter chegado ao final da fase.")]
	public float timeToEnd;
	
	[MultiRange(0, 10, "Quantidade total de pontos que o jogador pode coletar nesta fase.")]
	public int totalLevelPoints;
	
	[MultiRange(0, 10, "Quantidade total de troca de luz que o jogador pode coletar nesta fase.")]
	public int totalLightPoints;
	
	[MultiRange(0, 480, "Quantidade de tempo, em segundos, que o jogador deve fazer a fase.")]
	public int segundosPerfeitos;
	
	public List<PointPropertie> pointProperties;
	public GameObject firePrefab;
	public GameObject continueButton;
	public GameObject loading;
	
	public bool isFinalLevel;
	public FinalLevelEnd finalLevelEnd;
	
	public tk2dGUIBase invencibleUnlock;

	[HideInInspector]
	public float currentTime;
	
	private GameObject player;
	protected float totalPoins;
	protected Camera gameCamera;
	
	protected override void Awake() {
		base.Awake();
		
		currentTime = 0;
		
		GetComponent<BoxCollider>().isTrigger = true;
		gameCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
		
		MessageDispatcher.AddListener<PauseMessage>("onPauseChanged", onPause);
		
		foreach(PointPropertie pp in pointProperties) {
			// Displays stay hidden until finalizeLevel shows them.
			pp.icon.renderer.enabled = false;
			pp.text.renderer.enabled = false;
		}
		
	}
	
	protected void Update() {
		// The timer stops as soon as a player has entered.
		if(!pause && isEnabled  && !player) {
			currentTime += Time.deltaTime;
		}
	}
	
	protected void finalizeLevel() {
        if(gameCamera != null) {
            gameCamera.transform.rotation = Quaternion.Euler(Vector3.zero);
        }
		
		foreach(PointPropertie pp in pointProperties) {
			pp.icon.renderer.enabled = true;
			pp.text.renderer.enabled = true;
		}
		
		StopCoroutine("WaitAndEnd");
		calculateStarts();
	}
	
	/// <summary>
	/// Score is the mean of the point, light and time percentages minus 10 per death value. For
	/// example: 8 of 10 points is 80, 3 of 5 light changes is 60, and 120 s against 100 perfect
	/// seconds is 120%, which scores 50. With one death that gives (80+60+50)/3 − 10 ≈ 53.3, which
	/// is two fires.
	/// </summary>
	protected void calculateStarts() {
		int points = player.GetComponent<PlayerItem>().currentPoints;
		
		totalPoins = 0;
			
			float pointPercent = 0;
			float timePercent = 0;
			float lightPercent = 0;
			float deathPercent = 0;
			
			foreach(PointPropertie pp in pointProperties) {
				// start must run first: it sets levelEnd, which getValue falls back on to read
				// fields such as currentTime.
				pp.start(this);
				
				if(pp.propertie == "currentPoints") {
					if(points != 0) {
						pointPercent = 100f * (points / (float)totalLevelPoints);
					}
				} else if(pp.propertie == "currentTime") {
					// Within the perfect time scores 100, up to 150% of it scores 50, and anything
					// slower scores 0.
					timePercent = 100f * (currentTime / segundosPerfeitos);
					
				if(timePercent <= 100f) {
					timePercent = 100f;
				} else if(timePercent <= 150f) {
					timePercent = 50f;
				} else {
					timePercent = 0f;
					}
				} else if(pp.propertie == "changeLightTimes") {
					if(pp.calculateValue() != 0) {
						lightPercent = 100f * (pp.calculateValue() / totalLightPoints);
					}
				} else {
					// Any other property name counts as deaths, using calculateValue's factor and
					// sign.
					deathPercent = pp.calculateValue();
				}
			}
			
			totalPoins = ((pointPercent + lightPercent + timePercent) / 3) - (10f * deathPercent);
		
		StartCoroutine(showFires());
	}
	
	/// <summary>
	/// Clears the carried item and points and stores the next scene index, or level 1 after the
	/// final level, as the current level before the continue button appears.
	/// </summary>
	protected void finalizeLevelEnd() {
		StopCoroutine("showFires");
		
		SaveAndLoadUtil.setCurrentItem(string.Empty);
		SaveAndLoadUtil.setCurrentPoints(0);
		SaveAndLoadUtil.setCurrentLevel(isFinalLevel ? 1 : Application.loadedLevel + 1);
				
		GameObject newContinueButton = (GameObject)Instantiate(continueButton);
		newContinueButton.GetComponent<tk2dButton>().buttonPress = goNextLevel;
		// Parented to the main camera so the button stays in view.
		newContinueButton.transform.parent = Camera.main.transform;
	}
	
	private void OnTriggerEnter(Collider other) {
		// Only the first object carrying PlataformMove ends the level.
		if(!player && other.gameObject.GetComponent<PlataformMove>()) {
			player = other.gameObject;
			
			MessageDispatcher.Broadcast<LevelEndMessage>(new LevelEndMessage("onLevelEnd"), DispatcherMode.DONT_REQUIRE_LISTENER);
			
			if(isFinalLevel) {
				finalLevelEnd.startFinalLevel(player.transform, onFinalLevelEnd);
			} else {
				StartCoroutine(WaitAndEnd());
			}
		}
	}
	
	private void onFinalLevelEnd() {
		StartCoroutine(WaitAndEnd());
	}
	
	private void goNextLevel(tk2dButton button) {
		MessageDispatcher.Restart();
		
		if(isFinalLevel) {
			// After the final level, a game already completed returns to scene 0 at level 1. The
			// first completion instead hides the point displays and fires, shows invencibleUnlock
			// with a new continue button, and marks the game complete.
			if(SaveAndLoadUtil.getGameComplet()) {
				button.gameObject.active = false;
				Instantiate(loading);
				
				SaveAndLoadUtil.setCurrentItem(string.Empty);
				SaveAndLoadUtil.setCurrentSavePoint(0);
				SaveAndLoadUtil.setCurrentLevel(1);
				
				Application.LoadLevel(0);
			} else {
				
				foreach(PointPropertie pp in pointProperties) {
					pp.stop();
				}
				
				button.gameObject.active = false;
				
				GameObject newContinueButton = (GameObject)Instantiate(continueButton);
				newContinueButton.GetComponent<tk2dButton>().buttonPress = showInvencibleItem;
				
				invencibleUnlock.gameObject.SetActive(true);
				invencibleUnlock.updatePosition();
				
				foreach( GameObject fire in GameObject.FindObjectsOfType(typeof(GameObject))) {
					if(fire.name == "Fire(Clone)") {
						fire.active = false;
					}
				}
				
				SaveAndLoadUtil.setGameComplet(true);
			}
		} else {
			button.gameObject.active = false;
			Instantiate(loading);
			
			SaveAndLoadUtil.setCurrentItem(string.Empty);
			SaveAndLoadUtil.setCurrentSavePoint(0);
			SaveAndLoadUtil.setCurrentLevel(Application.loadedLevel + 1);
			
			Application.LoadLevel(Application.loadedLevel + 1);
		}
	}
	
	private void showInvencibleItem(tk2dButton button) {
		button.gameObject.active = false;
		Instantiate(loading);
		
		SaveAndLoadUtil.setCurrentItem(string.Empty);
		SaveAndLoadUtil.setCurrentSavePoint(0);
		SaveAndLoadUtil.setCurrentLevel(1);
		
		Application.LoadLevel(0);
	}
	
	IEnumerator showFires() {
		GameObject fire = null;
		// Fires are offset -0.3, 0 and 0.3 from the prefab's position, spawned one second apart.
		float fireNumber = -0.3f;
		
		int numFires = 0;
		// Scores of 0 or less give no fire, below 35 give one, below 85 give two, and the rest
		// give three.
		if(totalPoins <= 0) {
			numFires = 0;
		} else if(totalPoins < 35) {
			numFires = 1;
		} else if(totalPoins < 85) {
			numFires = 2;
		} else {
			numFires = 3;
		}
		
		for(int i = numFires; i > 0; i--) {
			fire = (GameObject)Instantiate(firePrefab);
			
			if(!SaveAndLoadUtil.getAudioEnabled()) {
				fire.GetComponentInChildren<AudioSource>().Stop();
			}
		
			fire.transform.position += Vector3.right * fireNumber;
			fireNumber += 0.3f;
			
			yield return new WaitForSeconds(1f);
		}
		
		// Points and star count are stored under the scene index only after every fire has been
		// shown.
		SaveAndLoadUtil.setLevelPoints(Application.loadedLevel, totalPoins);
		SaveAndLoadUtil.setLevelStarts(Application.loadedLevel, numFires);
		
		finalizeLevelEnd();
	}
	
	IEnumerator WaitAndEnd() {
		// Input is turned off for the whole wait before the results.
		player.GetComponent<PlataformMove>().inputEnabled = false;
		
		yield return new WaitForSeconds(timeToEnd);
		
		player.active = false;
		
		foreach(PointPropertie point in pointProperties) {
			point.start(this);
		}
		
		finalizeLevel();
	}
    public override void save(int save) {
        PlayerPrefs.SetFloat(CURRENT_TIME, currentTime);

        base.save(save);
    }

    public override void load(int save) {
        currentTime = PlayerPrefs.GetFloat(CURRENT_TIME);
    }
}

/// <summary>
/// Reads one number for a results display. With a component name it reads that component's property
/// on target. With only target it reads a field of target. Otherwise it reads a field of the
/// LevelEnd passed to start. Values that are not int or float count as 0.
/// </summary>
[System.Serializable]
public class PointPropertie {
	
	public enum PropertieOperation {
		ADDICTION,
		SUBTRACTION
	}
	
	public Transform target;
	public string component;
	public string propertie;
	public PropertieOperation operation;
	
	public tk2dGUIBase icon;
	public tk2dTextMesh text;
	
	public float factor = 1f;
	
	protected LevelEnd levelEnd;
	
	public void start(LevelEnd levelEnd) {
		this.levelEnd = levelEnd;
		
		icon.gameObject.active = text.gameObject.active = true;
		
		if(LightManager.currentLightType == LightManager.LightTypes.DARK) {
			// In dark light both text and icon turn white; otherwise only the text turns black.
			text.color = icon.Sprite.color = Color.white;
		} else {
			text.color = Color.black;
		}
		
		if(propertie == "currentTime") {
			float value = getValue();
			System.TimeSpan ts = System.TimeSpan.FromSeconds(value);
			
			// Elapsed seconds shown as minutes, seconds and milliseconds, for example 83.25 gives
			// 01:23:250.
			text.text = string.Format("{0:D2}:{1:D2}:{2:D3}", ts.Minutes, ts.Seconds, ts.Milliseconds);
		} else {
			text.text = getValue().ToString();
		}
		
		text.Commit();
		icon.updatePosition();
		
		text.gameObject.GetComponent<tk2dGUIBase>().updatePosition();
	}
	
	public void stop() {
		icon.gameObject.active = text.gameObject.active = false;
	}
	
	protected float getValue() {
		float value = 0;
		object obj = null;
		
		if(target != null && component != null && component.Length > 0) {
			Component comp = target.GetComponent(component);
			obj = comp.GetType().GetProperty(propertie).GetValue(comp, null);
		} else if(target != null) {
			obj = target.GetType().GetField(propertie).GetValue(target);
		} else if(levelEnd != null) {
			obj = levelEnd.GetType().GetField(propertie).GetValue(levelEnd);
		}
		
		if(obj is int) {
			value = (int)obj;
		} else if(obj is float) {
			value = (float)obj;
		}
		return value;
	}
	
	public float calculateValue() {
		// Scales by factor and negates for SUBTRACTION, so 3 with factor 2 gives -6.
		return (getValue() * factor) * ((operation == PropertieOperation.SUBTRACTION) ? -1 : 1);
	}
}
