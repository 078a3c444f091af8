// The scenes that the engine would load from scene files, composed in code: the objects, names and
// fields that src/ relies on. Art and sound are blank placeholders.
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each scene is a method registered under its scene name; the engine calls it to build the objects
/// when that scene loads.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The UI camera of the scene being built. UiCamera sets it and Sprite copies it, so a scene
	/// must create its UI camera before any sprite.
	/// </summary>
	static Camera ui;

	public static void Register()
	{
		Engine.Register("Loader", Loader);
		Engine.Register("MainMenu", MainMenu);
		// Registers DesertRidge1 to DesertRidge10. Copying n into track gives each lambda its own
		// number; sharing the loop variable would leave every lambda reading 11 after the loop.
		for (int n = 1; n <= 10; n++)
		{
			int track = n;
			Engine.Register("DesertRidge" + n, () => Race(track));
		}
	}

	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		// The parent is set before localPosition, so x, y and z are relative to the parent.
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static PackedSprite Sprite(string name, Transform parent, float x, float y, params string[] animations)
	{
		GameObject go = Make(name, parent, x, y);
		// The renderer lets Host.Drawn treat the sprite as visible.
		go.AddComponent<MeshRenderer>();
		PackedSprite ps = go.AddComponent<PackedSprite>();
		ps.renderCamera = ui;
		ps.animations = animations;
		ps.width = 80;
		ps.height = 40;
		return ps;
	}

	static GameObject Touchable(string name, Transform parent, float x, float y, params string[] animations)
	{
		GameObject go = Sprite(name, parent, x, y, animations).gameObject;
		// The collider matches the sprite's fixed 80 by 40 size, so Host's on-screen spot falls
		// inside it.
		go.AddComponent<BoxCollider>().size = new Vector3(80, 40, 10);
		return go;
	}

	static GameButton Button(string name, Transform parent, float x, float y, MonoBehaviour target, string message)
	{
		// Buttons carry the animations Normal and Down.
		GameButton b = Touchable(name, parent, x, y, "Normal", "Down").AddComponent<GameButton>();
		b.targetObject = target;
		b.targetMessage = message;
		return b;
	}

	static GameButtonMulti Option(string name, Transform parent, float y, string property, MonoBehaviour handler)
	{
		GameObject go = Touchable(name, parent, 0, y, "On", "Off");
		GameButtonMulti b = go.AddComponent<GameButtonMulti>();
		b.packedSprite = go.GetComponent<PackedSprite>();
		b.propertyName = property;
		b.optionalMessageHandler = handler;
		// State values 1 and 0 pair with the animations On and Off.
		b.stateValues = new[] { 1, 0 };
		return b;
	}

	/// <summary>A clock face: a sprite manager drawing eight digit sprites.</summary>
	static PackedSprite[] Digits(GameObject clock)
	{
		// This renderer belongs to the clock's SpriteManager, and Host.Drawn checks it when
		// deciding whether the digits are drawn.
		clock.AddComponent<MeshRenderer>();
		clock.AddComponent<SpriteManager>();
		// Eight digits sit 10 apart, from x = -35 to x = 35.
		return Enumerable.Range(0, 8).Select(i => Sprite("Digit" + i, clock.transform, i * 10 - 35, 0)).ToArray();
	}

	static AudioClip[] Clips(string name, int count, float length)
	{
		// Clip names are the given name plus an index: MenuMusic0 to MenuMusic2.
		return Enumerable.Range(0, count).Select(i => new AudioClip(name + i, length)).ToArray();
	}

	static void UiCamera(bool main)
	{
		GameObject go = Make("UiCamera", null, 0, 0, -10);
		// Only the menu's UI camera takes the MainCamera tag; in a race the "Main Camera" object
		// has it.
		if (main) go.tag = "MainCamera";
		ui = go.AddComponent<Camera>();
		ui.orthographic = true;
		go.AddComponent<UiCamera>();
	}

	static void Loader()
	{
		GameObject go = Make("Loader");
		// The LOADER_URL environment variable overrides the built-in address.
		go.AddComponent<LoaderVerify>().url = Environment.GetEnvironmentVariable("LOADER_URL") ?? "http://localhost:8080/st.txt";
		go.AddComponent<AndroidQuitApp>();
	}

	static void MainMenu()
	{
		UiCamera(true);
		Make("Input").AddComponent<GameInput>();
		GameObject music = Make("Music");
		music.AddComponent<MusicPlayerMenu>().musicLevels = Clips("MenuMusic", 3, 60);
		OptionMusic musicOption = music.AddComponent<OptionMusic>();
		music.AddComponent<RestartSoundHack>();

		Transform main = Make("Main").transform;
		Sprite("Title", main, 0, 120).gameObject.AddComponent<UiShowHide>();
		// A null target is filled in with the menu controller once all screens exist.
		Button("Play", main, 0, 60, null, "Play");
		Button("Practice", main, 0, 20, null, "Practice");
		Button("Options", main, 0, -20, null, "Options");
		Button("HowToPlay", main, 0, -60, null, "HowToPlay");
		Button("HighScores", main, -160, -120, null, "HighScores").gameObject.AddComponent<HideNoGameCenter>();
		Button("Achievements", main, 160, -120, null, "ShowAchievements").gameObject.AddComponent<HideNoGameCenter>();

		Transform locations = Make("LocSelect").transform;
		Button("Loc1", locations, 0, 0, null, "EventLoc1");
		Button("Back", locations, -160, -120, null, "MainFromOptions");

		Transform events = Make("EventSelect").transform;
		for (int i = 0; i < 10; i++)
		{
			// Tracks 1 to 7 load Race1 to Race7, and tracks 8 to 10 load Jump1 to Jump3: for i =
			// 7, i - 6 gives 1.
			string load = i < 7 ? "LoadLoc1Race" + (i + 1) : "LoadLoc1Jump" + (i - 6);
			// A grid of five columns 90 apart from x = -180, with rows at y = 60 and y = -20.
			// Track7 (i = 6) sits at (-90, -20).
			Transform track = Button("Track" + (i + 1), events, -180 + 90 * (i % 5), 60 - 80 * (i / 5), null, load).transform;
			// The trackID is zero-based while the name is one-based: Track1 has trackID 0.
			Sprite("Lock", track, 0, 0).gameObject.AddComponent<TrackButtonLock>().trackID = i;
			Sprite("Name", track, 0, -25).gameObject.AddComponent<TrackButtonName>();
			GameObject score = Make("Score", track, 0, -25);
			score.AddComponent<TrackButtonScore>().trackID = i;
			// Each score is a ClockDisplay, which Host.Show prints as one digit string.
			score.AddComponent<ClockDisplay>().ps = Digits(score);
		}
		Button("Next", events, 160, -130, null, "StartNextEvent").gameObject.AddComponent<SubmitScores>().hideWhenSubmit = true;
		Button("Exit", events, -160, -130, null, "ExitGame");
		GameObject panel = Sprite("SubmitPanel", events, 160, -130).gameObject;
		panel.AddComponent<SubmitScores>();
		SubmitScoresController submit = panel.AddComponent<SubmitScoresController>();
		// The Submit button lives inside the panel and sends its message to the panel's
		// controller.
		submit.submitButton = Button("Submit", panel.transform, 0, 0, submit, "Submit").GetComponent<PackedSprite>();

		Transform options = Make("Options").transform;
		Option("Sounds", options, 60, "sounds", null);
		// Only the Music option gets a handler here; Online is given the menu controller at the
		// end.
		Option("Music", options, 20, "music", musicOption);
		Option("Vibration", options, -20, "vibration", null);
		GameButtonMulti online = Option("Online", options, -60, "online", null);
		Button("Back", options, -160, -120, null, "MainFromOptions");

		Transform howTo = Make("HowToPlay").transform;
		HelpDialogController help = howTo.gameObject.AddComponent<HelpDialogController>();
		help.helpGirl = Sprite("Girl", howTo, -150, 0, "Neutral");
		help.dlgText = Sprite("Text", howTo, 50, 40);
		help.moreEndButton = Button("More", howTo, 150, -120, help, "More").GetComponent<PackedSprite>();

		Transform scores = Make("Loc1Scores").transform;
		ScoreDlgController dialog = scores.gameObject.AddComponent<ScoreDlgController>();
		dialog.scoreGirl = Sprite("Girl", scores, -150, 0);
		dialog.msgText = Sprite("Text", scores, 50, 40);
		dialog.moreEndButton = Button("More", scores, 150, -120, dialog, "More").GetComponent<PackedSprite>();
		Button("Skip", scores, -150, -120, dialog, "Skip");

		// Created last, so that its Start comes after the screens' own.
		MainMenuController menu = Make("Menu").AddComponent<MainMenuController>();
		menu.tStateMain = main;
		menu.tStateLocSelect = locations;
		menu.tStateEventSelect = events;
		menu.tStateOptions = options;
		menu.tStateHowToPlay = howTo;
		menu.tStateLoc1Scores = scores;
		// Runs after every button exists, pointing each button without a target at the menu;
		// buttons with an explicit target keep it.
		foreach (GameButton b in Engine.Objects.SelectMany(go => go.GetComponents<GameButton>()))
			if (b.targetObject == null) b.targetObject = menu;
		// A single chained assignment gives the menu controller to the Online option and to all
		// three dialog controllers.
		online.optionalMessageHandler = help.mmc = dialog.mmc = submit.mmc = menu;
	}

	static void Trigger<T>(string name, float x, float y, float height) where T : MonoBehaviour
	{
		GameObject go = Make(name, null, x, y);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		// Triggers are 2 units wide and 10 deep, with the given height.
		box.size = new Vector3(2, height, 10);
		go.AddComponent<T>();
	}

	static void Race(int track)
	{
		// The race's UI camera is not tagged, so Camera.main is the following "Main Camera".
		UiCamera(false);
		Make("Input").AddComponent<GameInput>();
		Make("Orientation").AddComponent<OrientationManager>();
		GameObject music = Make("Music");
		music.AddComponent<MusicPlayer>().musicLevels = Clips("RaceMusic", 9, 20);
		music.AddComponent<OptionMusic>();
		music.AddComponent<RestartSoundHack>();

		Transform uiRoot = Make("@Ui").transform;
		AchievementNotification notification = Sprite("Achievement", uiRoot, 0, 120).gameObject.AddComponent<AchievementNotification>();
		GameObject controller = Make("Controller", uiRoot);
		GameUiController game = controller.AddComponent<GameUiController>();
		game.am = controller.AddComponent<AchievementMgr>();
		game.am.notification = notification;
		GameObject clock = Make("Clock", uiRoot, 0, 140);
		clock.AddComponent<GameClock>().ps = Digits(clock);
		Transform buttons = Make("Buttons", uiRoot).transform;
		buttons.gameObject.AddComponent<InGameButtons>();
		// Pause and Help are placed at x = 1 and x = -1, and AlignLeftRight is given the UI
		// camera.
		Button("Pause", buttons, 1, 130, game, "Pause").gameObject.AddComponent<AlignLeftRight>().c = ui;
		Button("Help", buttons, -1, 130, game, "ShowHelp").gameObject.AddComponent<AlignLeftRight>().c = ui;
		Transform pauseMenu = Sprite("PauseMenu", uiRoot, 0, 0).transform;
		pauseMenu.gameObject.AddComponent<PauseMenu>();
		Button("Continue", pauseMenu, 0, 50, game, "Continue");
		Button("Retry", pauseMenu, 0, 0, game, "Retry");
		Button("Exit", pauseMenu, 0, -50, game, "ExitToMain");
		Sprite("HelpOverlay", uiRoot, 0, 0).gameObject.AddComponent<FadeAndHide>();
		Sprite("Darkness", uiRoot, 0, 0).gameObject.AddComponent<Darkness>();
		PackedSprite complete = Sprite("StageComplete", uiRoot, 0, 0);
		// The stage-complete sprite starts hidden.
		complete.Hide(true);
		complete.gameObject.AddComponent<PulseScale>();

		GameObject truck = Make("Truck", null, 0, 2);
		// Layer 8 is how Host finds the truck.
		truck.layer = 8;
		truck.AddComponent<Rigidbody>();
		truck.AddComponent<BoxCollider>().size = new Vector3(4, 1.5f, 2);
		truck.AddComponent<MeshRenderer>();
		GasController gas = truck.AddComponent<GasController>();
		CarSounds sounds = truck.AddComponent<CarSounds>();
		sounds.engineSounds = Clips("Engine", 1, 2);
		sounds.suspensionSounds = Clips("Impact", 3, 0.5f);
		sounds.crashSounds = Clips("Crash", 2, 1);
		// Only tracks 8 to 10 get RocketGas.
		if (track >= 8) truck.AddComponent<RocketGas>();
		string[] names = { "LF", "RF", "LR", "RR" };
		Transform[] wheels = new Transform[4];
		for (int i = 0; i < 4; i++)
		{
			// Indexes 0 and 1 are front (x = 1.5) and 2 and 3 are rear (x = -1.5); even indexes
			// get z = 1 and odd ones z = -1, so LF sits at (1.5, -0.8, 1).
			GameObject spring = Make("Suspension" + names[i], truck.transform, i < 2 ? 1.5f : -1.5f, -0.8f, i % 2 == 0 ? 1 : -1);
			spring.AddComponent<Rigidbody>();
			// Each spring is jointed to the truck's body. Both joints here keep the default
			// infinite breakForce.
			spring.AddComponent<ConfigurableJoint>().connectedBody = truck.rigidbody;
			spring.AddComponent<Suspension>();
			GameObject wheel = Make("wheel" + names[i], spring.transform);
			wheel.AddComponent<MeshRenderer>();
			wheel.AddComponent<Rigidbody>();
			wheel.AddComponent<ConfigurableJoint>().targetAngularVelocity = new Vector3(1, 0, 0);
			wheel.AddComponent<DriveTrain>();
			wheels[i] = wheel.transform;
		}
		// The axles pair wheels by index: 0 and 1 at the front, 2 and 3 at the rear.
		Make("AxelFront", truck.transform).AddComponent<Axel>().wheels = new[] { wheels[0], wheels[1] };
		Make("AxelRear", truck.transform).AddComponent<Axel>().wheels = new[] { wheels[2], wheels[3] };
		GameObject dirt = Make("Dirt", truck.transform);
		dirt.AddComponent<ParticleEmitter>().localVelocity = new Vector3(-2, 3, 0);
		dirt.AddComponent<MeshRenderer>();
		dirt.AddComponent<ThrowDirt>();

		GameObject view = Make("Main Camera", null, 0, 4, -20);
		view.tag = "MainCamera";
		view.AddComponent<Camera>();
		// The camera starts at (0, 4, -20) and is given the truck to follow.
		view.AddComponent<CarCam>().target = truck.transform;
		// The background is a child of the camera, 60 units in front of it.
		GameObject background = Make("Background", view.transform, 0, 0, 60);
		background.AddComponent<MeshRenderer>();
		background.AddComponent<HideBackground>();
		ParallaxBkgd parallax = background.AddComponent<ParallaxBkgd>();
		parallax.bkgdDistance = 20;
		parallax.worldDistance = 100;

		Make("Controls").AddComponent<GasBrake>().gc = gas;
		GameObject shadow = Make("Shadow", null, 0, 0.05f);
		shadow.AddComponent<MeshRenderer>();
		shadow.AddComponent<DisableIfFillBound>();
		shadow.AddComponent<Tracker>().trackObject = truck.transform;
		// Ground is centred at x = 100 and 400 wide, so it spans x = -100 to 300, with its top at
		// y = 0. Host's contacts look it up by this name.
		GameObject ground = Make("Ground", null, 100, -0.5f);
		ground.AddComponent<BoxCollider>().size = new Vector3(400, 1, 10);
		ground.AddComponent<MeshRenderer>();
		// Along the track: Start at x = 5, Abyss at x = 100 below the ground, BgTrigger at x = 150
		// and Finish at x = 200.
		Trigger<StartTrigger>("Start", 5, 1, 4);
		Trigger<FinishTrigger>("Finish", 200, 1, 4);
		Trigger<DarknessTrigger>("Abyss", 100, -10, 10);
		Trigger<HideBgTrigger>("BgTrigger", 150, 1, 4);
	}
}
