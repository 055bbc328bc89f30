/*
 * Checks the game around the levels: the title menu and its stage list, loading a level, the pause
 * menu, the level-end score screen and the finale. It also checks camera following, screen
 * anchoring, the message dispatcher and the frame-rate setting. Scenes are registered with Host
 * under a level number and built by Title, PauseLevel or EndLevel. These builders store what they
 * create in fields that the test reads after LoadScene. Saved progress goes through
 * SaveAndLoadUtil, and tests preset it before a load or read it after a level ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityHost;
using Xunit;

public class GameFlowTests : EngineTest
{
	/// <summary>Records the objects that woke, so a loading copy destroyed by the level load is still seen.</summary>
	class Seen : MonoBehaviour
	{
		/// <summary>
		/// Filled by Awake and read after a level load. The constructor clears it, and xUnit makes
		/// a new class instance for each test, so every test starts with an empty list.
		/// </summary>
		public static List<string> names = new List<string>();
		void Awake() { names.Add(name); }
	}

	InitialMenu menu;
	PlataformMove player;
	Pause pause;
	LevelEnd end;
	bool final;

	public GameFlowTests() { Seen.names.Clear(); }

	/// <summary>
	/// Gives one character per component, in argument order: 1 for an active GameObject and 0 for
	/// an inactive one. For example, "0001" means three hidden buttons and a shown background.
	/// </summary>
	static string On(params Component[] cs) { return string.Concat(cs.Select(c => c.gameObject.activeSelf ? "1" : "0")); }

	static GameObject Prefab(string name, params Type[] cs) { return Host.MakePrefab(Kit.Obj(name, 0, 0, cs)); }

	/// <summary>
	/// Returns a prefab of a 0.4-by-h box with a tk2dButton anchored top right. The credits use h
	/// 0.5, and the scroll checks rely on their 0.25 half height.
	/// </summary>
	static GameObject ButtonPrefab(string name, float h = 0.2f)
	{
		GameObject go = Kit.Box(name, 0, 0, 0.4f, h);
		go.With<tk2dButton>(b => b.screenPosition = ScreenPosition.TopRight);
		return Host.MakePrefab(go);
	}

	static void Press(Component c)
	{
		Host.Step();
		Kit.Press(c);
	}

	/// <summary>
	/// Counts instances of the fire prefab by their clone name.
	/// </summary>
	static int Fires() { return GameObject.FindObjectsOfType(typeof(GameObject)).Count(o => o.name == "Fire(Clone)"); }

	/// <summary>
	/// Builds the title scene. firstLevel to fourthLevel and comingSoon make up the stage list,
	/// credits is the scrolling prefab, and loading is the screen whose copy Seen records.
	/// </summary>
	void Title()
	{
		Kit.Cameras();
		menu = Kit.Obj("Menu", 0, 0).With<InitialMenu>(m =>
		{
			m.splashAnimation = Kit.Obj("Splash", 0, 0).Clips(Kit.Clip("splash"));
			m.menuBackground = Kit.Obj("Background", 0, 0).With<tk2dSprite>();
			m.playButton = Kit.Button("Play");
			m.stagesButton = Kit.Button("Stages", ScreenPosition.BottomCenter);
			m.creditsButton = Kit.Button("CreditsButton", ScreenPosition.BottomLeft);
			m.exitButton = Kit.Button("Exit", ScreenPosition.BottomRight);
			m.backButton = Kit.Button("Back", ScreenPosition.TopLeft);
			m.firstLevel = Kit.Button("1", ScreenPosition.MiddleLeft);
			m.secondLevel = Kit.Button("2");
			m.thirdLevel = Kit.Button("3", ScreenPosition.MiddleRight);
			m.fourthLevel = Kit.Button("4", ScreenPosition.TopCenter);
			m.comingSoon = Kit.Obj("Soon", 0, 0).With<tk2dSprite>();
			m.list = Kit.Obj("List", 0, 0, typeof(MeshRenderer)).With<tk2dList>();
			m.credits = ButtonPrefab("Credits", 0.5f);
			m.loading = Prefab("Loading", typeof(Seen));
		});
	}

	/// <summary>
	/// Waits up to 3 s for the splash to end and the play button to show.
	/// </summary>
	void ToMenu()
	{
		Host.RegisterScene(0, Title);
		Host.LoadScene(0);
		Assert.True(Host.RunUntil(() => menu.playButton.gameObject.activeSelf, 3));
	}

	[Fact]
	public void TitleSplashFadesIntoTheMenuCreditsScrollAndExitQuitsOnAndroid()
	{
		Host.RegisterScene(0, Title);
		Host.LoadScene(0);
		// At 0.22 s only the background is shown, and the splash's alpha is between 0.5 and 0.99,
		// part way through its fade.
		Host.Run(0.22f);
		Assert.Equal("0001", On(menu.playButton, menu.stagesButton, menu.creditsButton, menu.menuBackground));
		Assert.InRange(menu.splashAnimation.color.a, 0.5f, 0.99f);
		Assert.True(Host.RunUntil(() => menu.playButton.gameObject.activeSelf, 1.5f));
		Assert.Equal("01110", On(menu.splashAnimation, menu.playButton, menu.stagesButton, menu.creditsButton, menu.exitButton));

		Press(menu.creditsButton);
		float start = Time.time;
		GameObject credits = GameObject.Find("Credits(Clone)");
		float bottom = GUIUtil.getScreenPosition(ScreenPosition.BottomCenter).y, top = GUIUtil.getScreenPosition(ScreenPosition.TopCenter).y;
		// The 0.5-tall credits start with their bottom edge, y − 0.25, at the screen's bottom
		// centre.
		Assert.InRange(credits.transform.position.y + 0.25f, bottom - 0.01f, bottom + 0.02f);
		Assert.False(menu.playButton.gameObject.activeSelf);
		Assert.True(Host.RunUntil(() => menu.playButton.gameObject.activeSelf, 30));
		// The credits must cover top − bottom + 0.5 to clear the top, and this takes longer than
		// that distance over 0.2, so they move no faster than 0.2 per second. Then the menu
		// returns and the credits are hidden.
		Assert.True(Time.time - start > (top - bottom + 0.5f) / 0.2f);
		Assert.True(credits.transform.position.y - 0.25f > top);
		Assert.False(credits.activeSelf);

		Press(menu.creditsButton);
		Host.Run(3);
		// Pressing the credits themselves cuts the scroll short, and the menu is back within 0.1
		// s.
		Press(credits.transform);
		Assert.True(Host.RunUntil(() => menu.playButton.gameObject.activeSelf, 0.1f));
		Assert.False(credits.activeSelf);
		Assert.False(Host.QuitRequested);

		// On Android the exit button asks the application to quit.
		Host.SetPlatform(RuntimePlatform.Android);
		ToMenu();
		Press(menu.exitButton);
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void PlayLoadsTheSavedLevelBehindTheLoadingScreen()
	{
		SaveAndLoadUtil.setCurrentLevel(2);
		Host.RegisterScene(2, () => { });
		ToMenu();
		Press(menu.playButton);
		Assert.Equal(2, Application.loadedLevel);
		// Only the loading screen's copy woke, so Play instantiates it before loading the saved
		// level 2.
		Assert.Equal(new[] { "Loading(Clone)" }, Seen.names);
	}

	[Fact]
	public void StageSelectShowsReachedStagesAndStartsThePickedOneFresh()
	{
		// The current level is set to 2 and then back to 1, yet the list shows the second stage,
		// so the stages shown follow the highest level reached. The item, points and save point
		// are progress that starting a stage must clear.
		SaveAndLoadUtil.setCurrentLevel(2);
		SaveAndLoadUtil.setCurrentLevel(1);
		SaveAndLoadUtil.setCurrentItem("Bomb");
		SaveAndLoadUtil.setCurrentPoints(5);
		SaveAndLoadUtil.setCurrentSavePoint(3);
		Host.RegisterScene(4, () => { });
		ToMenu();
		Press(menu.stagesButton);
		// Play is hidden. The list, back and stages 1 and 2 are shown. Stages 3 and 4 and the
		// coming-soon sign are hidden.
		Assert.Equal("01111000", On(menu.playButton, menu.list, menu.backButton, menu.firstLevel, menu.secondLevel, menu.thirdLevel, menu.fourthLevel, menu.comingSoon));
		Press(menu.backButton);
		Assert.Equal("10", On(menu.playButton, menu.firstLevel));

		// A completed game shows all four stages and the coming-soon sign.
		SaveAndLoadUtil.setGameComplet(true);
		ToMenu();
		Press(menu.stagesButton);
		Assert.Equal("11111", On(menu.firstLevel, menu.secondLevel, menu.thirdLevel, menu.fourthLevel, menu.comingSoon));
		Press(menu.fourthLevel);
		Assert.Equal(4, Application.loadedLevel);
		Assert.Equal(new[] { "Loading(Clone)" }, Seen.names);
		Assert.Equal(4, SaveAndLoadUtil.getCurrentLevel());
		Assert.Equal("", SaveAndLoadUtil.getCurrentItem());
		// Picking stage 4 loads it with the item cleared and points plus save point summing to 0.
		Assert.Equal(0, SaveAndLoadUtil.getCurrentPoints() + SaveAndLoadUtil.getCurrentSavePoint());
	}

	/// <summary>
	/// The player starts at x = 0 on ground at y = -1. The music clip is 60 s, so it is still
	/// playing when checked.
	/// </summary>
	void PauseLevel()
	{
		Kit.Cameras();
		Kit.Ground(-2, 40, -1);
		player = Kit.Player(0, -1);
		SaveAndLoadManager save = Kit.Obj("Save", 0, 0).With<SaveAndLoadManager>(s => { s.player = player.gameObject; s.savePoints = new List<SavePoint>(); });
		pause = Kit.Obj("Music", 0, 0).With<Pause>(p =>
		{
			p.pauseButton = Kit.Button<tk2dToggleButton>("Pause", ScreenPosition.TopRight);
			p.pauseButton.initialState = tk2dToggleButton.ButtonState.OFF;
			p.menuButton = Kit.Button("Menu", ScreenPosition.TopLeft);
			p.restartButton = Kit.Button("Restart");
			p.audioButton = Kit.Button<tk2dToggleButton>("Audio", ScreenPosition.TopCenter);
			p.saveAndLoadManager = save;
			p.audioSource = p.audio;
			p.audioSource.clip = new AudioClip { length = 60 };
		});
	}

	[Fact]
	public void PauseFreezesThePlayerAndItsMenuRestartsQuitsAndSwitchesTheMusic()
	{
		Host.RegisterScene(0, () => { });
		Host.RegisterScene(1, PauseLevel);
		Host.LoadScene(1);
		Host.Run(0.5f);
		// Pausing shows the menu, restart and audio buttons, and the player stays exactly where it
		// was for 0.5 s. Unpaused, it covers more than 0.2 in 0.2 s.
		Press(pause.pauseButton);
		Assert.Equal("111", On(pause.menuButton, pause.restartButton, pause.audioButton));
		float x = player.transform.position.x;
		Host.Run(0.5f);
		Assert.Equal(x, player.transform.position.x);
		Press(pause.pauseButton);
		Assert.Equal("000", On(pause.menuButton, pause.restartButton, pause.audioButton));
		Host.Run(0.2f);
		Assert.True(player.transform.position.x > x + 0.2f);

		Press(pause.pauseButton);
		Assert.True(pause.audioSource.isPlaying);
		// Switching audio off stops the music and is saved, so it stays off across the restart
		// below.
		Press(pause.audioButton);
		Assert.False(pause.audioSource.isPlaying);
		Assert.False(SaveAndLoadUtil.getAudioEnabled());
		SaveAndLoadUtil.setCurrentItem("Bomb");
		SaveAndLoadUtil.setCurrentPoints(3);
		SaveAndLoadUtil.setCurrentSavePoint(2);
		// Restart reloads level 1 from the start: the player is back near x = 0, and the item,
		// points and save point are cleared.
		Press(pause.restartButton);
		Assert.Equal(1, Application.loadedLevel);
		Assert.InRange(player.transform.position.x, 0, 0.1f);
		Assert.Equal("", SaveAndLoadUtil.getCurrentItem());
		Assert.Equal(0, SaveAndLoadUtil.getCurrentPoints() + SaveAndLoadUtil.getCurrentSavePoint());
		Assert.False(Pause.isAudioEnabled);
		Assert.False(pause.audioSource.isPlaying);

		Press(pause.pauseButton);
		Press(pause.menuButton);
		Assert.Equal(0, Application.loadedLevel);
		// the cleared listeners are removed again, without a fault, as each scene is torn down
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
	}

	/// <summary>
	/// A score line for the end screen. propertie names the value, and target and component name
	/// where it is read from, such as currentPoints on the player's PlayerItem. currentTime has no
	/// target.
	/// </summary>
	static PointPropertie Prop(string name, Transform target = null, string component = null)
	{
		return new PointPropertie
		{
			propertie = name, target = target, component = component,
			icon = Kit.Obj(name + "Icon", 0, 0, typeof(MeshRenderer)).With<tk2dGUIBase>(),
			text = Kit.Obj(name + "Text", 0, 0, typeof(MeshRenderer), typeof(tk2dGUIBase)).With<tk2dTextMesh>()
		};
	}

	/// <summary>
	/// The End trigger at x = 4 stops the player, waits timeToEnd 0.5 s and shows the score lines
	/// in the order points, time, deaths. The Fire prefab carries a child with an AudioSource. With
	/// final set, the level also gets the ghost finale and the invincibility unlock, which starts
	/// hidden.
	/// </summary>
	void EndLevel()
	{
		Kit.Cameras();
		Kit.Ground(-2, 40, -1);
		player = Kit.Player(0, -1);
		end = Kit.Box("End", 4, -0.5f, 0.2f, 1, true).With<LevelEnd>(e =>
		{
			e.timeToEnd = 0.5f; e.totalLevelPoints = 30; e.segundosPerfeitos = 100;
			e.pointProperties = new List<PointPropertie> { Prop("currentPoints", player.transform, "PlayerItem"), Prop("currentTime"), Prop("deathTimes", player.transform, "PlayerDeath") };
			GameObject fire = Kit.Obj("Fire", 0, 0);
			Kit.Obj("Sound", 0, 0, typeof(AudioSource)).transform.parent = fire.transform;
			e.firePrefab = Host.MakePrefab(fire);
			e.continueButton = ButtonPrefab("Continue");
			e.loading = Prefab("Loading", typeof(Seen));
			if (!final) return;
			e.isFinalLevel = true;
			BigGhostEnemy ghost = Kit.Obj("Ghost", -3, 0, typeof(MeshRenderer)).With<BigGhostEnemy>(g =>
			{
				g.ignoreColliderLayers = new int[0];
				g.startColliderObject = Kit.Box("GhostStart", 10, 0, 1, 1, true).With<MonoBehaviourExtends>();
			});
			e.finalLevelEnd = Kit.Obj("Finale", 0, 0).With<FinalLevelEnd>(f => { f.bigGhostEnemy = ghost; f.timeToEnd = 1; });
			e.invencibleUnlock = Kit.Obj("Unlock", 0, 0, typeof(MeshRenderer)).With<tk2dGUIBase>();
			e.invencibleUnlock.gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// Registers and loads the level, gives the player points, then kills it deaths times, running
	/// 0.52 s after each kill.
	/// </summary>
	void Load(int level, int points = 0, int deaths = 0)
	{
		Host.RegisterScene(level, EndLevel);
		Host.LoadScene(level);
		player.GetComponent<PlayerItem>().setItemPoints(points);
		for (int i = 0; i < deaths; i++)
		{
			player.GetComponent<PlayerDeath>().killPlayer(PlayerDeath.DeathType.NONE, null);
			Host.Run(0.52f);
		}
	}

	static GameObject Continue()
	{
		// The continue button is instantiated once the end screen is done, and up to 15 s are
		// allowed for it.
		Assert.True(Host.RunUntil(() => GameObject.Find("Continue(Clone)"), 15));
		return GameObject.Find("Continue(Clone)");
	}

	[Fact]
	public void LevelEndStopsTheTimerShowsTheScoreAndFiresThenContinues()
	{
		Host.RegisterScene(2, () => { });
		// Save point 3 is set before the level so the continue press can be seen clearing it to 0.
		SaveAndLoadUtil.setCurrentSavePoint(3);
		Load(1, 2);
		Assert.True(Host.RunUntil(() => !player.inputEnabled, 5));
		float t = end.currentTime;
		// The timer stops when input is taken and matches Time.time to one decimal at that moment.
		Assert.Equal(Time.time, t, 1);
		Assert.False(end.pointProperties[0].icon.renderer.enabled);
		// The player is hidden between 0.48 and 0.52 s, around timeToEnd 0.5, and the timer has
		// not moved since it stopped.
		Host.Run(0.48f);
		Assert.True(player.gameObject.activeSelf);
		Host.Run(0.04f);
		Assert.False(player.gameObject.activeSelf);
		Assert.Equal(t, end.currentTime);
		Assert.All(end.pointProperties, p => Assert.True(p.icon.renderer.enabled && p.text.renderer.enabled));
		Assert.Equal("2", end.pointProperties[0].text.text);
		// The time reads as minutes 00, seconds below 10, then three more digits.
		Assert.Matches(@"^00:0\d:\d{3}$", end.pointProperties[1].text.text);
		Assert.Equal("0", end.pointProperties[2].text.text);
		// One fire appears at once and a second one a second later, and continue is not yet
		// offered. Once the result is saved, the level holds 35 points and 2 starts.
		Assert.Equal(1, Fires());
		Host.Run(0.9f);
		Assert.Equal(1, Fires());
		Host.Run(0.1f);
		Assert.Equal(2, Fires());
		Assert.Null(GameObject.Find("Continue(Clone)"));
		Host.Run(1);
		Assert.Equal(35, SaveAndLoadUtil.getLevelPoints(1));
		Assert.Equal(2, SaveAndLoadUtil.getLevelStarts(1));
		Press(Continue().transform);
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(2, SaveAndLoadUtil.getCurrentLevel());
		Assert.Equal(0, SaveAndLoadUtil.getCurrentSavePoint());
	}

	[Fact]
	public void ScoreBandsGiveFiresAndOnlyTheBestScoreIsKept()
	{
		// Each run lists points, deaths, expected fires, expected saved best points and expected
		// saved starts. Saved data carries over between runs. Run 2, with 4 deaths, gets no fires
		// and leaves 35. Run 3 raises the best to 85. Run 4 leaves 85, and starts stays at the
		// fire count of the best run: 2, then 3.
		int[][] runs = { new[] { 2, 0, 2, 35, 2 }, new[] { 0, 4, 0, 35, 2 }, new[] { 47, 0, 3, 85, 3 }, new[] { 1, 0, 1, 85, 3 } };
		foreach (int[] r in runs)
		{
			Load(1, r[0], r[1]);
			Continue();
			Assert.Equal(r[2], Fires());
			Assert.Equal(r[3], SaveAndLoadUtil.getLevelPoints(1));
			Assert.Equal(r[4], SaveAndLoadUtil.getLevelStarts(1));
		}
	}

	[Fact]
	public void FinalLevelRunsTheFinaleThenUnlocksOnceAndReturnsToTheTitle()
	{
		final = true;
		Host.RegisterScene(0, () => { });
		// After input stops, the finale makes the ghost target the player.
		Load(4);
		Assert.True(Host.RunUntil(() => !player.inputEnabled, 5));
		Assert.Equal(player.transform, end.finalLevelEnd.bigGhostEnemy.target);
		// The player is hidden between 1.4 and 1.6 s, around 1.5, which is the level's timeToEnd
		// 0.5 plus the finale's 1.
		Host.Run(1.4f);
		Assert.True(player.gameObject.activeSelf);
		Host.Run(0.2f);
		Assert.False(player.gameObject.activeSelf);
		GameObject next = Continue();
		// The current level wraps to 1 and one fire shows. The first continue shows the unlock,
		// removes the fires and score lines and marks the game complete. The second continue
		// returns to the title.
		Assert.Equal(1, SaveAndLoadUtil.getCurrentLevel());
		Assert.Equal(1, Fires());
		Press(next.transform);
		Assert.True(end.invencibleUnlock.gameObject.activeSelf);
		Assert.Equal(0, Fires());
		Assert.False(end.pointProperties[0].icon.gameObject.activeSelf);
		Assert.True(SaveAndLoadUtil.getGameComplet());
		Press(GameObject.Find("Continue(Clone)").transform);
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal(1, SaveAndLoadUtil.getCurrentLevel());

		// On a second finish, one continue press reaches the title, since the unlock shows only
		// the first time.
		Load(4);
		Press(Continue().transform);
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal(1, SaveAndLoadUtil.getCurrentLevel());
	}

	[Fact]
	public void CameraFollowsTheRunningPlayer()
	{
		Host.Build(() =>
		{
			Camera cam = Kit.Cameras();
			Kit.Ground(-2, 40);
			player = Kit.Player();
			cam.gameObject.With<SmoothCamera>(s => s.target = player.transform);
		});
		// After 3 s of running, the camera trails the player by at most 0.5 along x, stays between
		// 0 and 0.2 in y and keeps z = -3.
		Host.Run(3);
		Vector3 cam = Camera.main.transform.position;
		Assert.True(player.transform.position.x > 3);
		Assert.InRange(cam.x, player.transform.position.x - 0.5f, player.transform.position.x);
		Assert.InRange(cam.y, 0, 0.2f);
		Assert.Equal(-3, cam.z);
	}

	[Fact]
	public void InterfaceSitsAtItsAnchorsAtAnyScreenSize()
	{
		tk2dGUIBase button = null, icon = null, text = null;
		Host.RegisterScene(0, () =>
		{
			Kit.Cameras(5, 2);
			button = Kit.Button("Button", ScreenPosition.TopLeft);
			icon = Kit.Box("Icon", 0, 0, 0.3f, 0.3f).With<tk2dGUIBase>(g => g.screenPosition = ScreenPosition.BottomRight);
			text = Kit.Obj("Text", 0, 0, typeof(tk2dTextMesh)).With<MeshRenderer>(r => r.size = new Vector3(0.6f, 0.1f, 0)).gameObject.With<tk2dGUIBase>(g => g.screenPosition = ScreenPosition.MiddleRight);
		});
		// The same anchors are checked at widths 480 and 1024 with height 768. The scene is
		// reloaded after each resize so the interface is placed for that size.
		foreach (int w in new[] { 480, 1024 })
		{
			Host.SetScreen(w, 768);
			Host.LoadScene(0);
			Host.Step();
			Camera gui = GameObject.Find("GUICamera").camera;
			Vector3 min = gui.ViewportToWorldPoint(new Vector3(0, 0, 3)), max = gui.ViewportToWorldPoint(new Vector3(1, 1, 3));
			Bounds b = button.renderer.bounds, i = icon.renderer.bounds, t = text.renderer.bounds;
			// The button's left and top edges sit on the top-left corner, and the icon's right and
			// bottom edges on the bottom-right. The text's right edge sits on the right side,
			// centred in height. All are checked to 4 decimals.
			Assert.Equal(min.x, b.min.x, 4);
			Assert.Equal(max.y, b.max.y, 4);
			Assert.Equal(max.x, i.max.x, 4);
			Assert.Equal(min.y, i.min.y, 4);
			Assert.Equal(max.x, t.max.x, 4);
			Assert.Equal((min.y + max.y) / 2, t.center.y, 4);
			Assert.Equal(0, b.center.z);
		}
	}

	[Fact]
	public void DispatcherRefusesUnheardBroadcastsAndMismatchedHandlers()
	{
		// A broadcast with no listener throws BroadcastException unless DONT_REQUIRE_LISTENER is
		// given.
		Assert.Throws<BroadcastException>(() => MessageDispatcher.Broadcast(new PauseMessage(PauseMessage.ON_PAUSE_CHANGED, true)));
		MessageDispatcher.Broadcast(new PauseMessage(PauseMessage.ON_PAUSE_CHANGED, true), DispatcherMode.DONT_REQUIRE_LISTENER);
		bool heard = false;
		MessageDispatcher.AddListener<PauseMessage>(PauseMessage.ON_PAUSE_CHANGED, m => heard = m.paused);
		// A listener of another message type under the same name throws ListenerException.
		// Broadcasting a plain Message to a PauseMessage listener throws BroadcastException.
		Assert.Throws<ListenerException>(() => MessageDispatcher.AddListener<PlayerMessage>(PauseMessage.ON_PAUSE_CHANGED, m => { }));
		Assert.Throws<BroadcastException>(() => MessageDispatcher.Broadcast(new Message(PauseMessage.ON_PAUSE_CHANGED)));
		MessageDispatcher.Broadcast(new PauseMessage(PauseMessage.ON_PAUSE_CHANGED, true));
		Assert.True(heard);
	}

	[Fact]
	public void FrameRateTurnsVSyncOffAndFollowsTheTarget()
	{
		TargetFrameRate rate = null;
		Host.Build(() => rate = new GameObject("Rate").AddComponent<TargetFrameRate>());
		Host.Step();
		// The first frame turns vSync off and sets the default target of 30. A changed target
		// takes effect on the next frame.
		Assert.Equal(0, QualitySettings.vSyncCount);
		Assert.Equal(30, Application.targetFrameRate);
		rate.target = 60;
		Host.Step();
		Assert.Equal(60, Application.targetFrameRate);
	}
}
