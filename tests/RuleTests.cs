/*
 * These tests drive the game through the Run base's Host helpers. Each test starts a scene over
 * freshly set PlayerPrefs and feeds in touches, taps, tilt, waits, wheel snaps, landings or
 * trigger entries. It then checks sprite animations, stored prefs, the loaded level, truck torque
 * or audio. All tests share PlayerPrefs, so Run's assembly attribute keeps them from running in
 * parallel.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : Run
{
	[Fact]
	public void TouchClaimsOnlyTheButtonItBeganOn()
	{
		Start("MainMenu");
		Vector2 play = new Vector2(240, 220), practice = new Vector2(240, 180), empty = new Vector2(400, 300);
		// A touch that begins on empty space and then slides onto Play must not press it, and one
		// begun on Play must not pass to Practice.
		Host.Finger(empty, TouchPhase.Began);
		Host.Finger(play, TouchPhase.Moved);
		Assert.Equal("", Anim("Main/Play"));
		Host.Finger(play, TouchPhase.Ended);
		Host.Finger(play, TouchPhase.Began);
		Host.Finger(practice, TouchPhase.Moved);
		Assert.Equal("", Anim("Main/Practice"));
		Host.Finger(practice, TouchPhase.Ended);
		// Releasing over Practice leaves the menu in place, so Play is still visible.
		Assert.True(Seen("Main/Play"));
	}

	[Fact]
	public void OptionWithAnUnknownStoredValueShowsTheFirstStateAndStepsToTheSecond()
	{
		// Seven is no known Sounds state, so the option shows its first state, On, and one tap
		// stores 0.
		Start("MainMenu", "Sounds", 7);
		Tap("Main/Options");
		Host.Wait(0.05f);
		Assert.Equal("On", Anim("Options/Sounds"));
		Tap("Options/Sounds");
		Assert.Equal(0, Pref("Sounds"));
	}

	[Fact]
	public void ClockScoreCountsMinutesAndIsStoredOnlyInCareer()
	{
		Start("DesertRidge5", "PlayMode", 1, "ti", 4);
		Host.Enter("Start");
		Host.Wait(61.5f);
		Host.Enter("Finish");
		string shown = PlayerPrefs.GetString("DispScore4");
		// A run of 61.5 s displays as 01:01 with hundredths near .50.
		Assert.Matches(@"^01:01\.[45]\d$", shown);
		// The value is 61 seconds times 100 plus the displayed hundredths, so 01:01.50 gives 6150.
		Assert.Equal(6100 + int.Parse(shown.Substring(6)), Pref("ValueScore4"));
		// Start clears PlayMode, so this finish stores no score.
		Start("DesertRidge5", "ti", 4);
		Host.Enter("Start");
		Host.Wait(0.5f);
		Host.Enter("Finish");
		Assert.False(PlayerPrefs.HasKey("DispScore4") || PlayerPrefs.HasKey("ValueScore4"));
	}

	[Fact]
	public void NextTrackUnlocksOnlyInCareerAndNothingPastTheLast()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("nti", 3);
		MainMenuController.UnlockNextTrack();
		Assert.False(PlayerPrefs.HasKey("tl3"));
		PlayerPrefs.SetInt("PlayMode", 1);
		MainMenuController.UnlockNextTrack();
		// In career mode, nti 3 sets tl3 to 0 and nextStart to 3.
		Assert.Equal((0, 3), (Pref("tl3"), Pref("nextStart")));
		PlayerPrefs.SetInt("nti", -10);
		MainMenuController.UnlockNextTrack();
		// An out-of-range index of -10 leaves nextStart unchanged.
		Assert.Equal(3, Pref("nextStart"));
	}

	[Fact]
	public void NextInPracticeReplaysTheStoredStart()
	{
		Start("MainMenu", "cont", 1, "nextStart", 4);
		Tap("EventSelect/Next");
		// A stored start of 4 loads DesertRidge5.
		Assert.Equal("DesertRidge5", Level);
	}

	[Fact]
	public void RetryWithNoStoredTrackGoesToTheMenu()
	{
		Start("DesertRidge1");
		Tap("Buttons/Pause", "PauseMenu/Retry");
		Host.Wait(0.05f);
		Assert.Equal("MainMenu", Level);
	}

	[Fact]
	public void LastTrackCountsCareerFinishesIntoTiersAndEachAchievementNotifiesOnce()
	{
		Start("DesertRidge10", "ti", 9);
		AchievementMgr am = Get<AchievementMgr>("Controller");
		am.TrackComplete();
		Assert.False(PlayerPrefs.HasKey("dr.cc") || PlayerPrefs.HasKey("DesertRidgeRace10"));
		PlayerPrefs.SetInt("PlayMode", 1);
		// Each pair holds the counter before the finish and the tier that the finish reaches, for
		// example 9 becoming 10 unlocks DesertRidge10x.
		foreach ((int before, string tier) in new[] { (0, "DesertRidge1x"), (9, "DesertRidge10x"), (19, "DesertRidge20x"), (39, "DesertRidge40x") })
		{
			PlayerPrefs.SetInt("dr.cc", before);
			am.TrackComplete();
			Assert.Equal((1, before + 1), (Pref(tier), Pref("dr.cc")));
		}
		// Waiting lets earlier notifications end, so only the new achievement can show one.
		Host.Wait(4);
		am.Achieve("DesertRidge10x");
		Assert.False(am.isShowingNotification());
		am.Achieve("Main.Pause");
		Assert.True(am.isShowingNotification());
	}

	[Fact]
	public void WheelsLeftAtTheFinishChooseTheAchievement()
	{
		string[] awards = { "Main.LimpingDogTruck", "Main.ZombieTruck", "Main.PlowTruck", "Main.WheellessWonder", "Main.UpsideDownCake" };
		var cases = new (string[] snapped, string[] expected)[]
		{
			(new[] { "wheelLR", "wheelRR" }, new[] { "Main.ZombieTruck" }),
			(new[] { "wheelLF", "wheelRF" }, new[] { "Main.PlowTruck" }),
			(new[] { "wheelLF", "wheelRR" }, new string[0]),
			(new[] { "wheelLF", "wheelRF", "wheelLR" }, new string[0]),
			(new[] { "wheelLF", "wheelRF", "wheelLR", "wheelRR" }, new[] { "Main.WheellessWonder" }),
		};
		foreach ((string[] snapped, string[] expected) in cases)
		{
			Start("DesertRidge1");
			foreach (string wheel in snapped) Host.Snap(wheel);
			Host.Enter("Finish");
			// The expected arrays follow the order of the awards list.
			Assert.Equal(expected, awards.Where(PlayerPrefs.HasKey));
		}
	}

	[Fact]
	public void TiltInsideTheDeadZoneDoesNotSteerAndBeyondItFollowsTheCurve()
	{
		Start("DesertRidge1");
		Rigidbody truck = Get<Rigidbody>("Truck");
		// A tilt of 0.04 lies inside the dead zone.
		Host.Tilt(0.04f);
		Host.Wait(0.5f);
		Assert.Equal(0, truck.torque.y);
		Host.Tilt(0.55f);
		Host.Wait(Host.FrameTime);
		truck.torque = Vector3.zero;
		// Torque is cleared and up to three frames are stepped until steering applies.
		for (int frame = 0; frame < 3 && truck.torque.y == 0; frame++) Engine.Frame(Host.FrameTime);
		// 0.55 tilt must give 800 times 0.5 to the power 2.75, about 118.9.
		Assert.Equal(800 * Mathf.Pow(0.5f, 2.75f), truck.torque.y, 2);
	}

	[Fact]
	public void SoftLandingsAreSilentAndMediumOnesSoundWithoutAWipeout()
	{
		Start("DesertRidge1");
		Host.Wait(0.1f);
		AudioSource oneShots = Host.One("Truck").GetComponents<AudioSource>()[1];
		Host.Land("wheelLF", 2);
		Assert.Null(oneShots.lastOneShot);
		Host.Land("wheelRF", 5);
		// A landing at 5 plays at 0.675 volume while the second joint stays locked.
		Assert.Equal(0.675f, oneShots.lastOneShotVolume, 3);
		Assert.Equal(ConfigurableJointMotion.Locked, Host.One("wheelRF").GetComponents<ConfigurableJoint>()[1].zMotion);
		Host.Wait(3.1f);
		Assert.Equal(225, Get<ConfigurableJoint>("wheelRF").breakForce);
	}
}
