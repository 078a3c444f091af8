/*
 * Runs the game's jobs end to end on the UnityEngine classes above. Each test opens a scene
 * through Start, Restart or Host.Launch, often with extra key and value pairs. It then feeds taps,
 * fingers, keys, tilts, orientation changes and waits, and checks scene names, visible controls,
 * animation states, stored preferences and component fields. Everything these tests touch is
 * process-wide: the static Engine lists, PlayerPrefs, Time, Input, the LOADER_URL environment
 * variable and Console.Out. For that reason the tests that set LOADER_URL clear it in a finally
 * block, and J01 also puts Console.Out back. xUnit runs the methods of one class one after
 * another, which this shared state needs.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>One test a job of ../shared/jobs.md, started as a player starts it.</summary>
public class JobTests : Run
{
	[Fact]
	public void J01_LoaderPrintsAnAnswerOtherThanOkAndOpensNothing()
	{
		// Port 0 lets the system pick a free port, and the loader's URL is then built from the
		// port actually bound, read back from LocalEndpoint.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Task.Run(() =>
		{
			// Serves a single connection. It reads at least one byte of the request before
			// answering, so the client has sent it, then closes. The body is the six bytes of
			// "closed", matching Content-Length 6.
			using (TcpClient client = listener.AcceptTcpClient())
			{
				NetworkStream stream = client.GetStream();
				stream.ReadAtLeast(new byte[4096], 1);
				byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 6\r\nConnection: close\r\n\r\nclosed");
				stream.Write(answer, 0, answer.Length);
			}
		});
		Environment.SetEnvironmentVariable("LOADER_URL", "http://localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/st.txt");
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		// Console output is captured so the printed answer can be searched. The finally block
		// restores the writer, clears LOADER_URL and stops the listener even when Start throws.
		Console.SetOut(output);
		try
		{
			Start("Loader");
			Host.Wait(0.1f);
		}
		finally
		{
			Console.SetOut(console);
			Environment.SetEnvironmentVariable("LOADER_URL", null);
			listener.Stop();
		}
		Assert.Contains("closed", output.ToString());
		Assert.Equal("Loader", Level);
	}

	[Fact]
	public void J02_RefusingGenuineCheckQuits()
	{
		// Binding and then stopping a listener leaves a port with nothing listening, so the fetch
		// fails. With the genuine check always refusing, the loader must quit.
		TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
		closed.Start();
		int port = ((IPEndPoint)closed.LocalEndpoint).Port;
		closed.Stop();
		Environment.SetEnvironmentVariable("LOADER_URL", "http://localhost:" + port + "/st.txt");
		try
		{
			Start("Loader");
		}
		finally
		{
			Environment.SetEnvironmentVariable("LOADER_URL", null);
		}
		Assert.True(Application.hasQuit);
	}

	[Fact]
	public void J03_MenuScreensFollowTheButtonsAndEscape()
	{
		Start("MainMenu");
		Tap("Main/Options");
		Assert.True(Seen("Options/Sounds"));
		Tap("Options/Back", "Main/Practice");
		Assert.True(Seen("LocSelect/Loc1"));
		// Tap takes several paths in turn: back to the main menu, into Play, then Loc1, which
		// lands on the track list.
		Tap("LocSelect/Back", "Main/Play", "LocSelect/Loc1");
		Assert.True(Seen("EventSelect/Track1"));
		// Escape steps back one screen, from the track list to the main menu. After a restart,
		// Escape on the main menu quits the application instead.
		Host.Key("Escape");
		Assert.True(Seen("Main/Play"));
		Tap("Main/HowToPlay");
		Assert.True(Seen("HowToPlay/More"));
		Restart("MainMenu");
		Assert.False(Application.hasQuit);
		Host.Key("Escape");
		Assert.True(Application.hasQuit);
	}

	[Fact]
	public void J04_PracticeOpensEveryTrack()
	{
		// For n = 3, the chosen track stores ti 2 and nti 3. Only the tenth track breaks the
		// pattern, storing ti 9 and nti -10.
		for (int n = 1; n <= 10; n++)
		{
			Start("MainMenu");
			Tap("Main/Practice", "LocSelect/Loc1", "EventSelect/Track" + n);
			Assert.Equal("DesertRidge" + n, Level);
			Assert.Equal(n - 1, Pref("ti"));
			Assert.Equal(n == 10 ? -10 : n, Pref("nti"));
		}
	}

	[Fact]
	public void J05_CareerStartsFreshAndNextTakesTheFirstTrackWithNoScore()
	{
		// The extra arguments are preference pairs, as the checks on ValueScore0 and CongratsShown
		// show. Tapping Play must drop both keys and set tl1 through tl9 to 1.
		Start("MainMenu", "ValueScore0", 900, "CongratsShown", 1);
		Tap("Main/Play");
		Assert.False(PlayerPrefs.HasKey("ValueScore0") || PlayerPrefs.HasKey("CongratsShown"));
		Assert.All(Enumerable.Range(1, 9), i => Assert.Equal(1, Pref("tl" + i)));
		Tap("LocSelect/Loc1");
		Assert.False(Seen("EventSelect/SubmitPanel"));
		// Clearing tl4 before Exit checks that Exit writes the lock value back rather than keeping
		// what is stored.
		PlayerPrefs.SetInt("tl4", 0);
		Tap("EventSelect/Exit");
		Assert.Equal(1, Pref("tl4"));
		Assert.True(Seen("Main/Play"));
		// Scores at indexes 0 and 1 mark tracks 1 and 2 as done, so Next with PlayMode 1 must pick
		// track 3, as DesertRidge3 confirms.
		PlayerPrefs.SetInt("ValueScore0", 900);
		PlayerPrefs.SetInt("ValueScore1", 950);
		Tap("Main/Practice", "LocSelect/Loc1");
		PlayerPrefs.SetInt("PlayMode", 1);
		Tap("EventSelect/Next");
		Assert.Equal("DesertRidge3", Level);
	}

	[Fact]
	public void J06_TrackButtonsShowLocksAndStoredScores()
	{
		// The seeded 530 must show as 00:05.30, the same seconds and hundredths reading that J14
		// checks in the other direction.
		Start("MainMenu", "PlayMode", 1, "cont", 1, "ValueScore0", 530);
		Assert.True(Seen("Track1/Score 00:05.30"));
		Assert.False(Seen("Track1/Name"));
		Assert.True(Seen("Track2/Name"));
		Assert.True(Seen("Track2/Lock"));
		Assert.False(Seen("Track3/Lock"));
		Tap("EventSelect/Exit");
		Assert.True(Get<PackedSprite>("Track1/Lock").IsHidden());
		// Range(2, 9) yields 2 through 10, the nine tracks whose lock sprite must still not be
		// hidden after Exit.
		Assert.All(Enumerable.Range(2, 9), n => Assert.False(Get<PackedSprite>("Track" + n + "/Lock").IsHidden()));
	}

	[Fact]
	public void J07_OptionsStepThroughTheirValuesAndApplyAfterARestart()
	{
		Start("MainMenu");
		// One tap on each of the four options must leave each stored at 0, and the music source
		// must go silent at once.
		Tap("Main/Options", "Options/Sounds", "Options/Music", "Options/Vibration", "Options/Online");
		Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { Pref("Sounds"), Pref("Music"), Pref("Vibration"), Pref("online") });
		Assert.Equal("Off", Anim("Options/Sounds"));
		Assert.Equal(0, Get<AudioSource>("Music").volume);
		Tap("Options/Sounds");
		Assert.Equal(1, Pref("Sounds"));
		// After the restart only Sounds is back on, and the music source must still follow the
		// stored Music value of 0.
		Restart("MainMenu");
		Assert.True(GameOptions.sounds && !GameOptions.music && !GameOptions.vibration && !GameOptions.online);
		Assert.Equal(0, Get<AudioSource>("Music").volume);
	}

	[Fact]
	public void J08_HelpDialogWalksThroughTheTipsAndGreetsBackNextRun()
	{
		Start("MainMenu");
		Tap("Main/HowToPlay");
		Assert.Equal("Hello", Anim("HowToPlay/Text"));
		// Lists the expected face for tips 1 to 12 in order; emotes[tip - 1] pairs tip 1 with
		// Happy and tip 12 with Concern.
		string[] emotes = { "Happy", "Secret", "Concern", "Happy", "Secret", "Concern", "Shock", "Concern", "Shock", "Happy", "Shock", "Concern" };
		for (int tip = 1; tip <= 12; tip++)
		{
			Tap("HowToPlay/More");
			Assert.Equal(("Tip" + tip, emotes[tip - 1]), (Anim("HowToPlay/Text"), Anim("HowToPlay/Girl")));
		}
		// A thirteenth tap shows the farewell with the More button switched to End, and one more
		// tap returns to the main menu.
		Tap("HowToPlay/More");
		Assert.Equal(("Bye", "End"), (Anim("HowToPlay/Text"), Anim("HowToPlay/More")));
		Tap("HowToPlay/More");
		Assert.True(Seen("Main/Play"));
		// The next run must greet with Back instead of Hello, so the fact that help was seen
		// outlives the restart.
		Restart("MainMenu");
		Tap("Main/HowToPlay");
		Assert.Equal("Back", Anim("HowToPlay/Text"));
	}

	[Fact]
	public void J09_AllTracksScoredShowsCongratsThenTheSubmitPanel()
	{
		object[] career = { "PlayMode", 1, "cont", 1 };
		// Concat makes 24 arguments: the four career values, then ValueScore0 to ValueScore9 at
		// 1000 each, so every track is scored.
		Start("MainMenu", career.Concat(Enumerable.Range(0, 10).SelectMany(i => new object[] { "ValueScore" + i, 1000 })).ToArray());
		Assert.Equal("Congrats", Anim("Loc1Scores/Text"));
		Tap("Loc1Scores/More");
		Assert.Equal("Scores", Anim("Loc1Scores/Text"));
		Tap("Loc1Scores/More");
		Assert.True(Seen("EventSelect/SubmitPanel"));
		Assert.False(Seen("EventSelect/Next"));
		Tap("SubmitPanel/Submit");
		Assert.Equal("Done", Anim("SubmitPanel/Submit"));
		// After Submit shows Done, the main menu must be back within 0.6 s.
		Host.Wait(0.6f);
		Assert.True(Seen("Main/Play"));
		// Setting cont again before the restart sends the menu straight to the track list.
		PlayerPrefs.SetInt("cont", 1);
		Restart("MainMenu");
		Assert.True(Seen("EventSelect/Track1"));
	}

	[Fact]
	public void J10_MenuMusicPlaysItsClipsInTurnAndResumesAfterAPause()
	{
		Start("MainMenu");
		AudioSource music = Get<AudioSource>("Music");
		Assert.Equal("MenuMusic0", music.clip.name);
		// The waits pin down the clip schedule: MenuMusic1 by 60.1 s, then MenuMusic0 again after
		// a further 120 s.
		Host.Wait(60.1f);
		Assert.Equal("MenuMusic1", music.clip.name);
		Host.Wait(120);
		Assert.Equal("MenuMusic0", music.clip.name);
		// A higher plays count after Host.Pause and a short wait shows that the music was started
		// again.
		int plays = music.plays;
		Host.Pause();
		Host.Wait(0.05f);
		Assert.True(music.plays > plays);
	}

	[Fact]
	public void J11_ButtonShowsItsPressAndFiresOnlyWhenLiftedOverIt()
	{
		Start("MainMenu");
		// On the 480 by 320 Screen, (240, 220) sits on the horizontal middle and (400, 300) lies
		// toward a corner.
		Vector2 play = new Vector2(240, 220), empty = new Vector2(400, 300);
		Host.Finger(play, TouchPhase.Began);
		Assert.Equal("Down", Anim("Main/Play"));
		// Sliding off must show Normal again, and lifting away from the button must not fire it,
		// so the main menu stays.
		Host.Finger(empty, TouchPhase.Moved);
		Assert.Equal("Normal", Anim("Main/Play"));
		Host.Finger(empty, TouchPhase.Ended);
		Assert.True(Seen("Main/Play"));
		Tap("Main/Play");
		Assert.True(Seen("LocSelect/Loc1"));
		// With the Skip object destroyed, Loc1 must still lead to the track list.
		UnityEngine.Object.Destroy(Host.One("Loc1Scores/Skip"));
		Tap("LocSelect/Loc1");
		Assert.True(Seen("EventSelect/Track1"));
	}

	[Fact]
	public void J12_GasBrakeAndTiltDriveTheTruck()
	{
		Start("DesertRidge8");
		ConfigurableJoint wheel = Get<ConfigurableJoint>("wheelLR");
		Rigidbody truck = Get<Rigidbody>("Truck");
		// On the 480 by 320 Screen, x 450 is near the right edge and x 30 near the left. The value
		// y 16 is near the bottom edge, and 160 is the vertical middle.
		Vector2 bottom = new Vector2(450, 16), middle = new Vector2(450, 160), left = new Vector2(30, 160);
		Host.Finger(bottom, TouchPhase.Began);
		Host.Finger(bottom, TouchPhase.Stationary);
		float first = wheel.targetAngularVelocity.x;
		// Thirty more held frames must raise the target spin above the first frame's value, so gas
		// builds while held.
		for (int i = 0; i < 30; i++) Host.Finger(bottom, TouchPhase.Stationary);
		float bottomGas = wheel.targetAngularVelocity.x;
		Assert.True(0 < first && first < bottomGas);
		Assert.True(truck.force.x > 0);
		Host.Wait(2);
		Host.Finger(middle, TouchPhase.Began);
		// A finger at mid height must give a smaller positive spin than one at the bottom, and the
		// left side a negative one.
		for (int i = 0; i < 30; i++) Host.Finger(middle, TouchPhase.Stationary);
		Assert.True(0 < wheel.targetAngularVelocity.x && wheel.targetAngularVelocity.x < bottomGas);
		Host.Finger(left, TouchPhase.Began);
		for (int i = 0; i < 5; i++) Host.Finger(left, TouchPhase.Stationary);
		Assert.True(wheel.targetAngularVelocity.x < 0);
		Assert.Equal(Vector3.zero, Get<Rigidbody>("wheelLR").angularVelocity);
		Host.Tilt(0.5f);
		Host.Wait(0.2f);
		float right = truck.torque.y;
		Assert.True(right > 0);
		// A tilt of 0.5 gives positive yaw torque, and turning the device to LandscapeLeft must
		// lower that torque within half a second.
		Host.Orient("LandscapeLeft");
		Host.Wait(0.5f);
		Assert.True(truck.torque.y < right);
	}

	[Fact]
	public void J13_LandingsAndBrokenJointsActOnTheWheels()
	{
		Start("DesertRidge1");
		Host.Wait(0.1f);
		// The second AudioSource on Truck carries the one-shot sounds. The first is the engine
		// source that J20 checks.
		AudioSource oneShots = Host.One("Truck").GetComponents<AudioSource>()[1];
		ConfigurableJoint[] joints = Host.One("wheelLF").GetComponents<ConfigurableJoint>();
		// A landing of 20 must play an Impact clip at full volume and free joints[1] along z.
		// After 3.1 s, joints[0] must have a break force under 100.
		Host.Land("wheelLF", 20);
		Assert.StartsWith("Impact", oneShots.lastOneShot.name);
		Assert.Equal(1, oneShots.lastOneShotVolume);
		Assert.Equal(ConfigurableJointMotion.Free, joints[1].zMotion);
		Host.Wait(3.1f);
		Assert.True(joints[0].breakForce < 100);
		Host.Snap("wheelRR");
		Assert.Equal(9, Host.One("wheelRR").layer);
		Assert.False(Get<LineRenderer>("AxelRear").enabled);
		Assert.StartsWith("Crash", oneShots.lastOneShot.name);
		// After the snap, wheelRF must hang under a Proxy parent placed at the suspension. The
		// wheel's joint connects to the proxy's body, and a FixedJoint ties the proxy to
		// SuspensionRF.
		Transform proxy = Host.One("wheelRF").transform.parent;
		Assert.Equal("Proxy", proxy.name);
		Assert.Equal(Host.One("SuspensionRF").transform.position, Host.One("wheelRF").transform.position);
		Assert.Same(proxy.rigidbody, Get<ConfigurableJoint>("wheelRF").connectedBody);
		Assert.Same(Get<Rigidbody>("SuspensionRF"), proxy.GetComponent<FixedJoint>().connectedBody);
		Host.Move("wheelLF", 3, 1, 2);
		// 0.02 s is one physics step of Engine.Frame, which must be enough for the front axle line
		// to start at the moved wheel.
		Host.Wait(0.02f);
		Assert.Equal(new Vector3(3, 1, 2), Get<LineRenderer>("AxelFront").positions[0]);
	}

	[Fact]
	public void J14_ClockRunsFromStartToFinishAndStoresTheCareerScore()
	{
		Start("DesertRidge2", "PlayMode", 1, "ti", 1);
		// A second Start entry 1.5 s later must not restart the clock, since Finish must still
		// show about 1.5 s. The pattern accepts 00:01.40 to 00:01.59.
		Host.Enter("Start");
		Host.Wait(1.5f);
		Host.Enter("Start");
		Host.Enter("Finish");
		Host.Wait(0.5f);
		// Takes the clock text from the Host.Show dump: the line holding @Ui/Clock, minus that
		// prefix.
		string shown = Host.Show().Split('\n').First(l => l.Contains("@Ui/Clock")).Trim().Substring("@Ui/Clock ".Length);
		Assert.Matches(@"^00:01\.[45]\d$", shown);
		Assert.Equal(shown, PlayerPrefs.GetString("DispScore1"));
		// Only seconds and hundredths are stored. For 00:01.47, Substring(3, 2) is 01 and
		// Substring(6, 2) is 47, so ValueScore1 must be 147.
		Assert.Equal(int.Parse(shown.Substring(3, 2) + shown.Substring(6, 2)), Pref("ValueScore1"));
	}

	[Fact]
	public void J15_StageCompleteUnlocksAwardsAndReturnsToTheMenu()
	{
		Start("DesertRidge1", "PlayMode", 1, "ti", 0, "nti", 1);
		// Turning the truck and snapping a wheel before the run must earn the two Main awards
		// checked below, next to DesertRidgeRace1.
		Host.Turn("Truck", 90, 0, 0);
		Host.Snap("wheelLF");
		Host.Enter("Start");
		Host.Enter("Finish");
		Assert.True(Seen("@Ui/StageComplete"));
		Assert.Equal(0, Pref("tl1"));
		Assert.Equal(new[] { 1, 1, 1 }, new[] { Pref("Main.UpsideDownCake"), Pref("Main.LimpingDogTruck"), Pref("DesertRidgeRace1") });
		Transform box = Host.One("Achievement").transform;
		// The box starts at this height, must be lower after one second, and must be back at the
		// same height by 3.5 s.
		float hidden = box.position.y;
		Host.Wait(1);
		Assert.True(box.position.y < hidden);
		Host.Wait(2.5f);
		Assert.Equal(hidden, box.position.y);
		// The level must stay for at least 3.5 s after the finish and must have changed to
		// MainMenu by 4.6 s.
		Assert.Equal("DesertRidge1", Level);
		Host.Wait(1.1f);
		Assert.Equal("MainMenu", Level);
		Assert.True(Seen("EventSelect/Track1"));
	}

	[Fact]
	public void J16_PauseStopsTimeAndSoundUntilContinue()
	{
		Start("DesertRidge1", "pauses", 50);
		Tap("Buttons/Pause");
		// Pausing must set both Time.timeScale and AudioListener.volume to 0, and Continue must
		// put both back to 1.
		Assert.Equal((0f, 0f), (Time.timeScale, AudioListener.volume));
		Assert.True(Seen("PauseMenu/Continue"));
		Assert.False(Seen("Buttons/Pause"));
		Assert.Equal((1, 0), (Pref("Main.Pause"), Pref("pauses")));
		Tap("PauseMenu/Continue");
		Assert.Equal((1f, 1f), (Time.timeScale, AudioListener.volume));
		Assert.True(Seen("Buttons/Pause"));
		Assert.False(Seen("PauseMenu"));
		// In a race, a first Escape pauses and a second Escape leaves for the main menu.
		Host.Key("Escape");
		Assert.Equal(0, Time.timeScale);
		Host.Key("Escape");
		Assert.Equal("MainMenu", Level);
	}

	[Fact]
	public void J17_RetryReloadsTheTrackAndCountsResets()
	{
		Start("DesertRidge4", "ti", 3, "resets", 25);
		Host.Wait(1);
		Tap("Buttons/Pause", "PauseMenu/Retry");
		Assert.Equal("DesertRidge4", Level);
		// A level load resets timeSinceLevelLoad, so a value under 0.1 s after a second of play
		// proves a fresh load. Resets then climbs from the seeded 25 to 26.
		Assert.True(Time.timeSinceLevelLoad < 0.1f);
		Assert.Equal(1, Time.timeScale);
		Host.Wait(0.05f);
		Assert.Equal(new[] { 26, 1, 1 }, new[] { Pref("resets"), Pref("Main.ResetSwitchAddict"), Pref("Main.ResetSwitchManiac") });
	}

	[Fact]
	public void J18_InGameHelpShowsOncePerRequestAndFades()
	{
		// Help must stay off unless showInGameHelp is set, and a load with the key must consume
		// it.
		Start("DesertRidge1");
		Assert.False(Get<Renderer>("HelpOverlay").enabled);
		Start("DesertRidge1", "showInGameHelp", 1);
		Renderer help = Get<Renderer>("HelpOverlay");
		Assert.True(help.enabled);
		Assert.False(PlayerPrefs.HasKey("showInGameHelp"));
		// The overlay must still be on at 4 s and off by 9 s. The Help button brings it back, and
		// after a held touch and 3 s it must be off again.
		Host.Wait(4);
		Assert.True(help.enabled);
		Host.Wait(5);
		Assert.False(help.enabled);
		Tap("Buttons/Help");
		Assert.True(help.enabled);
		Host.Hold(0.5f, 0.5f, 0.1f);
		Host.Wait(3);
		Assert.False(help.enabled);
		Host.Pause();
		// Pausing must store the key again, after it was consumed at load.
		Assert.Equal(1, Pref("showInGameHelp"));
	}

	[Fact]
	public void J19_CameraShadowAndBackgroundFollowTheTruckAndUiSitsAtTheEdges()
	{
		Start("DesertRidge1", "Shadows", 1);
		// 160 is half of the 320-pixel Screen height, and ±240 is half of its 480-pixel width. So
		// the UI camera maps one unit to one pixel, and Pause and Help sit on opposite side edges.
		Assert.Equal(160, Get<Camera>("UiCamera").orthographicSize);
		Assert.Equal((240f, -240f), (Host.One("Buttons/Pause").transform.position.x, Host.One("Buttons/Help").transform.position.x));
		Transform view = Host.One("Main Camera").transform, background = Host.One("Background").transform;
		float backgroundX = background.localPosition.x, scale = Host.One("StageComplete").transform.localScale.x;
		// After the truck moves to x 50, half a second must bring the camera and shadow within 0.1
		// of it, shift the background and change the StageComplete scale.
		Host.Move("Truck", 50, 2, 0);
		Host.Wait(0.5f);
		Assert.InRange(view.position.x, 49.9f, 50.1f);
		Assert.InRange(Host.One("Shadow").transform.position.x, 49.9f, 50.1f);
		Assert.True(background.localPosition.x > backgroundX);
		Assert.NotEqual(scale, Host.One("StageComplete").transform.localScale.x);
		float z = view.position.z;
		Host.Hold(0.95f, 0.05f, 3);
		// Holding for 3 s must lower the main camera's z.
		Assert.True(view.position.z < z);
	}

	[Fact]
	public void J20_EngineSoundFollowsDriveSpeedAndTheSoundsOption()
	{
		Start("DesertRidge1");
		AudioSource engine = Host.One("Truck").GetComponents<AudioSource>()[0];
		// The tuple compare uses exact float equality, so the idle pitch and volume must be
		// exactly 0.1 and 0.75.
		Assert.Equal(("Engine0", 0.1f, 0.75f), (engine.clip.name, engine.pitch, engine.volume));
		Host.Hold(0.95f, 0.05f, 2);
		Assert.True(engine.pitch > 0.1f && engine.volume > 0.75f);
		int plays = engine.plays;
		Host.Pause();
		Host.Wait(0.05f);
		Assert.True(engine.plays > plays);
		// With Sounds at 0, the engine source of a race reached through the menu must be silent.
		Start("MainMenu", "Sounds", 0);
		Tap("Main/Practice", "LocSelect/Loc1", "EventSelect/Track1");
		Host.Wait(0.1f);
		Assert.Equal(0, Host.One("Truck").GetComponents<AudioSource>()[0].volume);
	}

	[Fact]
	public void J21_RaceMusicFollowsTheIntensity()
	{
		Start("DesertRidge1");
		AudioSource music = Get<AudioSource>("Music");
		// Each clip check follows SetMusicLevel with no wait, so the clip must change at once on a
		// level change and otherwise step on every 20 s.
		MusicPlayer.SetMusicLevel(0.5f);
		Assert.Equal("RaceMusic4", music.clip.name);
		Host.Wait(20.1f);
		Assert.Equal("RaceMusic3", music.clip.name);
		MusicPlayer.SetMusicLevel(0);
		Host.Wait(20);
		Assert.Equal("RaceMusic7", music.clip.name);
		Host.Wait(20);
		Assert.Equal("RaceMusic8", music.clip.name);
		Host.Wait(20);
		MusicPlayer.SetMusicLevel(0.1f);
		Assert.Equal("RaceMusic6", music.clip.name);
	}

	[Fact]
	public void J22_SinkingIntoTheAbyssDarkensAndIsReportedAtTheNextRace()
	{
		Start("DesertRidge1");
		Renderer dark = Get<Renderer>("Darkness");
		Assert.False(dark.enabled);
		// Entering Abyss and sinking to y -9 must turn on the darkness at alpha 0.8, checked to 3
		// decimals, and store abyss. Rising to y 0 must turn it off.
		Host.Enter("Abyss");
		Host.Move("Truck", 100, -9, 0);
		Host.Wait(0.1f);
		Assert.True(dark.enabled);
		Assert.Equal(0.8f, dark.material.color.a, 3);
		Assert.Equal(1, Pref("abyss"));
		Host.Move("Truck", 100, 0, 0);
		Host.Wait(0.1f);
		Assert.False(dark.enabled);
		// The next load must turn the stored abyss flag into the Main.Abysmal award and remove the
		// flag.
		Restart("DesertRidge1");
		Assert.Equal(1, Pref("Main.Abysmal"));
		Assert.False(PlayerPrefs.HasKey("abyss"));
	}

	[Fact]
	public void J23_BackgroundTriggerHidesTheBackground()
	{
		Start("DesertRidge1");
		Host.Enter("BgTrigger");
		Assert.False(Get<Renderer>("Background").enabled);
	}

	[Fact]
	public void J24_SpinningRearWheelOnTheGroundThrowsDirtAndYaws()
	{
		Start("DesertRidge1");
		Host.Land("wheelLR", 1);
		Host.Hold(0.95f, 0.05f, 1);
		ParticleEmitter dirt = Get<ParticleEmitter>("Dirt");
		Assert.True(dirt.emitted > 0);
		Assert.True(Get<Renderer>("Dirt").material.GetColor("_TintColor").a > 0.5f);
		// Assert.Equal on Vector3 goes through its Equals and ==, which accept a squared
		// difference under 1e-10. So the emitter must sit 0.5 below the wheel to within about 1e-5
		// per axis.
		Assert.Equal(Host.One("wheelLR").transform.position - new Vector3(0, 0.5f, 0), dirt.transform.position);
		Assert.True(Get<Rigidbody>("Truck").torque.y > 0);
	}

	[Fact]
	public void J25_OrientationStartsLandscapeAndTurnsAfterAQuarterSecond()
	{
		Host.Launch("DesertRidge1");
		// At launch the orientation must be taken within 0.05 s, with FaceUp giving
		// LandscapeRight. A later turn to LandscapeLeft must still be pending at 0.2 s and applied
		// by 0.3 s.
		Host.Orient("LandscapeLeft");
		Host.Wait(0.05f);
		Assert.Equal(iPhoneScreenOrientation.LandscapeLeft, iPhoneSettings.screenOrientation);
		Host.Launch("DesertRidge1");
		Host.Orient("FaceUp");
		Host.Wait(0.05f);
		Assert.Equal(iPhoneScreenOrientation.LandscapeRight, iPhoneSettings.screenOrientation);
		Host.Orient("LandscapeLeft");
		Host.Wait(0.2f);
		Assert.Equal(iPhoneScreenOrientation.LandscapeRight, iPhoneSettings.screenOrientation);
		Host.Wait(0.1f);
		Assert.Equal(iPhoneScreenOrientation.LandscapeLeft, iPhoneSettings.screenOrientation);
	}

	[Fact]
	public void J26_ShowAndHideHelpers()
	{
		Start("DesertRidge1");
		// The shadow must be active only when Shadows is 1, and the HighScores and Achievements
		// screens must start inactive.
		Assert.False(Host.One("Shadow").active);
		Start("DesertRidge1", "Shadows", 1);
		Assert.True(Host.One("Shadow").active);
		Start("MainMenu");
		Assert.False(Host.One("HighScores").active || Host.One("Achievements").active);
		Host.One("Title").transform.SendMessage("UiHide");
		Assert.False(Seen("Main/Title"));
		Host.One("Title").transform.SendMessage("UiShow");
		Assert.True(Seen("Main/Title"));
		Host.One("Main/Play").transform.SendMessage("UiHide");
		// A hidden button must refuse taps, as the false result of Host.Tap shows, and UiShow must
		// make it work again.
		Assert.False(Host.Tap("Main/Play"));
		Host.One("Main/Play").transform.SendMessage("UiShow");
		Tap("Main/Play");
		Assert.True(Seen("LocSelect/Loc1"));
	}
}
