/*
 * Runs the title screen as a small state machine. Awake wires the button callbacks and starts in
 * SPLASH; when the splash clip completes, splashFadeOut fades it out and switches to MENU. From
 * MENU, the buttons lead to LEVELS, to CREDITS or straight to loading a scene. changeState hides
 * every menu element first and then shows only those of the new state. Starting from the level
 * list resets the saved item, points and save point, then loads the scene whose build index equals
 * the chosen level.
 */
using System.Collections;
using UnityEngine;

public class InitialMenu : MonoBehaviourExtends
{
	public tk2dAnimatedSprite splashAnimation;
	public tk2dSprite menuBackground;
	public tk2dButton playButton;
	public tk2dButton stagesButton;
	public tk2dButton creditsButton;
	public tk2dButton backButton;
	public tk2dButton exitButton;
	public tk2dButton firstLevel;
	public tk2dButton secondLevel;
	public tk2dButton thirdLevel;
	public tk2dButton fourthLevel;
	public tk2dSprite comingSoon;
	public tk2dList list;
	public GameObject credits;
	public GameObject loading;
	/// <summary>
	/// The scene index loaded by Play; it is read from the save again each time the level list is
	/// shown.
	/// </summary>
	protected int currentLevel;
	/// <summary>
	/// Limits which level buttons appear, unless the game was finished.
	/// </summary>
	protected int maxLevel;
	protected InitialMenuState currentState;
	protected enum InitialMenuState
	{
		SPLASH,
		MENU,
		LEVELS,
		CREDITS
	}
	protected GameObject _credits;
	protected bool gameWasFinished;
	protected override void Awake ()
	{
		base.Awake();
		currentLevel = SaveAndLoadUtil.getCurrentLevel();
		maxLevel = SaveAndLoadUtil.getMaxLevel();
		
		// butoes
		playButton.buttonPress = new tk2dButton.ButtonPress(playeButtonPress);
		if(stagesButton != null)
		{
			stagesButton.buttonPress = new tk2dButton.ButtonPress(stagesButtonPress);
		}
		creditsButton.buttonPress = new tk2dButton.ButtonPress(creditsButtonPress);
		backButton.buttonPress = new tk2dButton.ButtonPress(backButtonPress);
		// The exit button gets a handler only on Android, the only platform where MENU shows it.
		if(Application.platform == RuntimePlatform.Android)
		{
			exitButton.buttonPress = new tk2dButton.ButtonPress(exitButtonPress);
		}
		// One handler serves all four level buttons; levelPressButton tells them apart by
		// reference.
		firstLevel.buttonPress = 
		secondLevel.buttonPress = 
		thirdLevel.buttonPress = 
		fourthLevel.buttonPress = new tk2dButton.ButtonPress(levelPressButton);
		splashAnimation.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(splashFinish);
		gameWasFinished = SaveAndLoadUtil.getGameComplet();
		changeState(InitialMenuState.SPLASH);
	}
	#region interface methods
	protected void changeState(InitialMenuState newState)
	{
		currentState = newState;
		// Everything is hidden first, so each state starts from a blank screen. menuBackground is
		// not hidden here, so once splashFinish shows it, it stays visible in every later state.
		splashAnimation.gameObject.active = exitButton.gameObject.active = list.gameObject.active = comingSoon.gameObject.active =  fourthLevel.gameObject.active =  thirdLevel.gameObject.active = 
			secondLevel.gameObject.active =  firstLevel.gameObject.active =  
				backButton.gameObject.active =  creditsButton.gameObject.active = playButton.gameObject.active = false;
		if(stagesButton != null)
		{
			stagesButton.gameObject.active = false;
		}
		splashAnimation.Stop();
		switch (currentState) 
		{
			case InitialMenuState.SPLASH:
				menuBackground.gameObject.active = false;	
				splashAnimation.gameObject.active = true;
				splashAnimation.Play();
				break;
			case InitialMenuState.MENU:
				playButton.gameObject.active = creditsButton.gameObject.active = true;
				if(Application.platform == RuntimePlatform.Android)
				{
					exitButton.gameObject.active = true;	
				}
				if(stagesButton != null)
				{
					stagesButton.gameObject.active = true;
				}
				break;
			case InitialMenuState.LEVELS:
				firstLevel.gameObject.active = list.gameObject.active = backButton.gameObject.active = comingSoon.gameObject.active =  fourthLevel.gameObject.active =  thirdLevel.gameObject.active = 
					secondLevel.gameObject.active = true;
				currentLevel = SaveAndLoadUtil.getCurrentLevel();
				// Hides buttons above the highest reached level. For example, maxLevel 2 hides the
				// fourth button, comingSoon and the third button, but keeps the first and second.
				if(!gameWasFinished && maxLevel < 4)
				{
					fourthLevel.gameObject.SetActive(false);
					comingSoon.gameObject.SetActive(false);
					if(maxLevel < 3)
					{
						thirdLevel.gameObject.SetActive(false);
						if(maxLevel < 2)
						{
							secondLevel.gameObject.SetActive(false);
						}
					}
				}
				break;
			case InitialMenuState.CREDITS:
				// The coroutine returns to MENU itself when the credits end.
				StartCoroutine(startCredits());
				break;
		}
	}
	#endregion
	#region listener methods
	public void splashFinish(tk2dAnimatedSprite sprite, int clipId)
	{
		splashAnimation.Stop();
		menuBackground.gameObject.active = true;
		StartCoroutine(splashFadeOut());
	}
	public void playeButtonPress(tk2dButton button)
	{
		// Hides the menu buttons so they cannot be pressed again while the loading object shows.
		playButton.gameObject.active = creditsButton.gameObject.active = false;
		if(stagesButton != null)
		{
			stagesButton.gameObject.active = false;
		}
		Instantiate(loading);
		// Loads by build index, so the saved level number must match the scene order.
		Application.LoadLevel(currentLevel);
	}
	public void stagesButtonPress(tk2dButton button)
	{
		changeState(InitialMenuState.LEVELS);
	}
	public void creditsButtonPress(tk2dButton button)
	{
		changeState(InitialMenuState.CREDITS);
	}
	public void backButtonPress(tk2dButton button)
	{
		changeState(InitialMenuState.MENU);
	}
	public void exitButtonPress(tk2dButton button)
	{
		Application.Quit();
	}
	#endregion
	#region levels
	public void levelPressButton(tk2dButton button)
	{
		// Stays 0 for any button other than the four, which would load scene 0.
		int startLevel = 0;
		if(button == firstLevel)
		{
			startLevel = 1;
		}
		else if(button == secondLevel)
		{
			startLevel = 2;
		}
		else if(button == thirdLevel)
		{
			startLevel = 3;	
		}
		else if(button == fourthLevel)
		{
			startLevel = 4;	
		}
		// Clears per-run progress so the chosen level starts fresh.
		SaveAndLoadUtil.setCurrentItem(string.Empty);
		SaveAndLoadUtil.setCurrentPoints(0);
		SaveAndLoadUtil.setCurrentSavePoint(0);
		// define o level atual como o botao que o jogador pressionou
		SaveAndLoadUtil.setCurrentLevel(startLevel);
		splashAnimation.gameObject.active = list.gameObject.active = comingSoon.gameObject.active =  fourthLevel.gameObject.active =  thirdLevel.gameObject.active = 
			secondLevel.gameObject.active =  firstLevel.gameObject.active =  
				backButton.gameObject.active =  creditsButton.gameObject.active = playButton.gameObject.active = false;
		if(stagesButton != null)
		{
			stagesButton.gameObject.active = false;
		}
		Instantiate(loading);
		Application.LoadLevel(startLevel);
	}
	#endregion
	#region credits
	public void creditsPress(tk2dButton button)
	{
		StopCoroutine("startCredits");
		// Detaches itself from the credits button before returning to the menu.
		_credits.GetComponent<tk2dButton>().buttonPress -= creditsPress;
		changeState(InitialMenuState.MENU);
	}
	#endregion
	#region animation splash
	public IEnumerator splashFadeOut()
	{
		// Alpha drops by 0.05 every 0.05 s, so a fully opaque splash fades in about 20 steps,
		// roughly one second.
		while(splashAnimation.color.a > 0) 
		{
			Color color = splashAnimation.color;
			color.a -= 0.05f;
			splashAnimation.color = color;
			yield return new WaitForSeconds(0.05f);
		}
		changeState(InitialMenuState.MENU);
	}
	#endregion
	#region credits coroutines
	protected IEnumerator startCredits()
	{
		// The credits object is created once and reused on later visits, hidden between them.
		if(_credits == null)
		{
			_credits = Instantiate(credits) as GameObject;
		}
		// The upper scroll limit, taken from GUIUtil at the credits prefab's depth.
		Vector2 gameTop = GUIUtil.getScreenPosition(ScreenPosition.TopCenter, credits.transform.position.z);
		bool showCredits = true;
		_credits.SetActive(true);
		// A tap on the credits stops the scroll early; the handler is removed when the visit ends.
		tk2dButton.ButtonPress stopCredits = delegate(tk2dButton button) {
			showCredits = false;
		};
		_credits.GetComponent<tk2dButton>().buttonPress += stopCredits;
		// Places the credits so their top edge sits at the bottom-centre point, half the rendered
		// height below it.
		_credits.transform.position = GUIUtil.getObjectPosition(credits, ScreenPosition.BottomCenter) + Vector3.down * (_credits.renderer.bounds.size.y/2);
		while(showCredits)
		{
			// Rises 0.01 units every 0.05 s, about 0.2 units per second.
			_credits.transform.position += Vector3.up * 0.01f;
			yield return new WaitForSeconds(0.05f);
			// Stops once the bottom edge has passed gameTop, meaning the whole block has scrolled
			// above it.
			if(_credits.transform.position.y - _credits.renderer.bounds.size.y/2 > gameTop.y)
			{
				showCredits = false;
			}
		}
		// Removing the handler keeps repeated visits from stacking handlers on the reused button.
		_credits.GetComponent<tk2dButton>().buttonPress -= stopCredits;
		_credits.SetActive(false);
		changeState(InitialMenuState.MENU);
	}
	#endregion
}
