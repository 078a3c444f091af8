/*
 * Drives the main menu. It shows one panel at a time, keeps per-track lock flags and starts race
 * scenes. Progress lives in PlayerPrefs keys shared with the race code: "ti" and "nti" for the
 * current and next track, "tl" plus n for the lock on track n, "ValueScore" plus n for scores,
 * "nextStart" for the event to offer, and "cont" for a race just ended. Awake builds the panel
 * table before Start reads locks and picks the opening panel. The static UnlockNextTrack and
 * RestartTrack are called from race scenes.
 */
using System;
using System.Collections;
using UnityEngine;

public class MainMenuController : MonoBehaviour
{
	/// <summary>
	/// State ids double as indexes into states. STATE_NONE has no panel, so index 0 stays null, and
	/// SetState(0) would move every panel off screen.
	/// </summary>
	private const int STATE_MAIN = 1;
	private const int STATE_EVENTSELECTLOC1 = 2;
	private const int STATE_OPTIONS = 3;
	private const int STATE_HOWTOPLAY = 4;
	private const int STATE_HIGHSCORES = 5;
	private const int STATE_LOC1SCORES = 6;
	private const int STATE_LOCATIONSELECT = 7;
	private const int STATE_NONE = 0;
	private const int STATE_COUNT = 8;
	
	/// <summary>
	/// TRACKCOUNT sizes trackIsLocked and bounds every per-track loop. StartTrack handles ids 0 to
	/// 9.
	/// </summary>
	private const int TRACKCOUNT = 10;
	
	
	// Play modes
	private const int PLAYMODE_PRACTICE = 0;
	private const int PLAYMODE_PLAY = 1;
	
	// Report Achievement States
	private const int REPORTINGACHIEVEMENT_NONE = 0;
	private const int REPORTINGACHIEVEMENT_INPROGRESS = 1;
	private const int REPORTINGACHIEVEMENT_DONE = 2;
	private const int REPORTINGACHIEVEMENT_FAIL = 3;
	
	private const int HIGHSCOREMODE_READY = 0;
	private const int HIGHSCOREMODE_TRYINGACHIEVEMENTS = 1;
	private const int HIGHSCOREMODE_TRYINGHIGHSCORES = 2;
	private const int HIGHSCOREMODE_RESETTING = 3;
	private const int HIGHSCOREMODE_READYTOSUBMIT = 4;
	private const int HIGHSCOREMODE_SUBMITTING = 5;

	// Score submit constants
	private const int STATE_READY = 0;
	private const int STATE_SUBMITTINGSCORE = 1;
		
	public Transform tStateMain;
	public Transform tStateEventSelect;
	public Transform tStateOptions;
	public Transform tStateHowToPlay;
	public Transform tStateHighScores;
	public Transform tStateLoc1Scores;
	public Transform tStateLocSelect;
	
	private Transform[] states;
	private int nowState;
	private bool[] trackIsLocked;
	
	private string lastSubmittedAchievement = String.Empty;

	// Variables for sequencing achievement submission
	private bool bAuthenticating;
	private int reportAchievementState;
	
	static bool enableAntiAliasingOnce = false;

	// need to know about happiness for 
	// my screwy coroutine logic
	private int highscoreMode;
	
	private bool submitIsDone;
	
	/// <summary>
	/// TryToSubmitAll walks this list in order. The first nine names match the strings
	/// GameUiController passes to Achieve.
	/// </summary>
	private static string[] achievementNames =
	{ 
		"Main.ResetSwitchAddict",
		"Main.ResetSwitchManiac",
		"Main.Abysmal",
		"Main.UpsideDownCake",
		"Main.LimpingDogTruck",
		"Main.ZombieTruck",
		"Main.PlowTruck",
		"Main.WheellessWonder",
		"Main.Pause",
		
		"DesertRidgeRace1",
		"DesertRidgeRace2",
		"DesertRidgeRace3",
		"DesertRidgeRace4",
		"DesertRidgeRace5",
		"DesertRidgeRace6",
		"DesertRidgeRace7",
		"DesertRidgeRace8",
		"DesertRidgeRace9",
		"DesertRidgeRace10",
		
		"DesertRidge1x",
		"DesertRidge10x",
		"DesertRidge20x",
		"DesertRidge40x"
		
	};
	
	

	// Score submit state
	private static int submitState = STATE_READY;

	
	void Awake()
	{
		GameOptions.Init();
		trackIsLocked = new bool[TRACKCOUNT];

		// The array is sized to STATE_COUNT (8) so each state constant indexes it directly.
		// Building it in Awake means it exists before Start calls SetState.
		states = new Transform[STATE_COUNT];
		states[STATE_MAIN] = tStateMain;
		states[STATE_EVENTSELECTLOC1] = tStateEventSelect;
		states[STATE_OPTIONS] = tStateOptions;
		states[STATE_HOWTOPLAY] = tStateHowToPlay;
		states[STATE_HIGHSCORES] = tStateHighScores;
		states[STATE_LOC1SCORES] = tStateLoc1Scores;
		states[STATE_LOCATIONSELECT] = tStateLocSelect;
	}

	public static bool GetPlayMode()
	{
		// A missing key counts as practice mode.
		return PlayerPrefs.GetInt("PlayMode", PLAYMODE_PRACTICE) == PLAYMODE_PLAY;
	}

	IEnumerator AuthenticatePlayer()
	{
		yield return null;
	}
	
	void HandleOptionChanged(string option)
	{
		if ( option == "online" )
		{
		}
	}

	void Start()
	{
		// Locks are read before anything below consults trackIsLocked.
		ReadLocks();

		// show all scores if we have all of them
		bool bCont = PlayerPrefs.GetInt("cont", 0) == 1;
		if ( bCont )
		{
			
			// unlock all tracks
			UnlockAllTracks();
			// UnlockAllTracks clears locks in memory only. UpdateLocks then pushes those locks to
			// the panel and shows scores where play mode and a stored score allow.
			UpdateLocks();
			
			// A missing score key reads as -1, so this counts the tracks that have a score.
			int scorecount = 0;
			for ( int i = 0 ; i < TRACKCOUNT; i++ )
			{
				int score = PlayerPrefs.GetInt("ValueScore" + i, -1);
				if ( score > -1 )
				{
					scorecount++;
				}
			}
			
			bool congratsShown = false;
			if ( scorecount == TRACKCOUNT)
			{
				ShowScoreSubmit();
				congratsShown = (PlayerPrefs.GetInt("CongratsShown", 0) != 0);
			}
				
			// With all 10 tracks scored, the first return shows the scores screen and sets
			// CongratsShown. Later returns go to event select, replacing the state ShowScoreSubmit
			// set.
			if ( scorecount == TRACKCOUNT && !congratsShown )
			{
				PlayerPrefs.SetInt("CongratsShown", 1);
				
				SetState(STATE_LOC1SCORES);
			}
			else
			{	
				// jump to event select
				SetState(STATE_EVENTSELECTLOC1);
			}
		}
		else
		{
			// On a fresh launch the next event is reset to the first track.
			PlayerPrefs.SetInt("nextStart", 0);
			SetState(STATE_MAIN);
		}
		
		// Both keys are cleared on every menu start, so "resets" only counts restarts made since
		// leaving the menu.
		PlayerPrefs.SetInt("cont", 0);
		PlayerPrefs.SetInt("resets", 0);
		
	}
	
	void SetPlayMode(int i)
	{
		PlayerPrefs.SetInt("PlayMode", i);
	}

	void ReadLocks()
	{
		// Track 0 is always open; a missing "tl" key means locked.
		trackIsLocked[0] = false;
		for ( int i = 1 ; i < TRACKCOUNT; i++ )
		{
			trackIsLocked[i] = PlayerPrefs.GetInt("tl" + i, 1) == 1;
		}
	}
	
	/// <summary>
	/// Unlike ReadLocks, this writes the locked state back to PlayerPrefs as well as memory.
	/// </summary>
	void ResetLocks()
	{
		trackIsLocked[0] = false;
		for ( int i = 1 ; i < TRACKCOUNT; i++ )
		{
			PlayerPrefs.SetInt("tl" + i, 1);
			trackIsLocked[i] = true;
		}
	}
	
	void ShowAllScores()
	{
		if ( tStateEventSelect != null )
		{
			for ( int i = 0; i < TRACKCOUNT; i++ )
			{
				// The panel is told to unlock and show every track, while trackIsLocked is left
				// unchanged.
				tStateEventSelect.BroadcastMessage("UnlockTrackById", i, SendMessageOptions.DontRequireReceiver);
			}

			for ( int i = 0; i < TRACKCOUNT; i++ )
			{
				tStateEventSelect.BroadcastMessage("ShowTrackScore", i, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	private void TryToSubmit(string s)
	{
	}

	private void CleanupSubmit()
	{
		// The saved achievement key is deleted only when reporting finished as DONE.
		if ( reportAchievementState == REPORTINGACHIEVEMENT_DONE )
		{
			PlayerPrefs.DeleteKey(lastSubmittedAchievement);
		}		
	}

	IEnumerator TryToSubmitOne(string s)
	{
		TryToSubmit(s);
		
		while ( reportAchievementState == REPORTINGACHIEVEMENT_INPROGRESS )
		{
			yield return null;
		}
		CleanupSubmit();
	}
	
	IEnumerator TryToSubmitAll()
	{
		// give a beat for authentication to work
		yield return null;
		
		for ( int i = 0 ; i < achievementNames.Length; i++ )
		{
			// Yielding the started coroutine waits for each submission to finish before the next
			// begins, so reports run one at a time.
			yield return StartCoroutine(TryToSubmitOne(achievementNames[i]));
		}
	}

	void UpdateLocks()
	{
		if ( tStateEventSelect != null )
		{
			// update lock state
			for ( int i = 0; i < TRACKCOUNT; i++ )
			{
				if ( trackIsLocked[i] )
				{
					tStateEventSelect.BroadcastMessage("LockTrackById", i, SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					tStateEventSelect.BroadcastMessage("UnlockTrackById", i, SendMessageOptions.DontRequireReceiver);
				}
			}
			
			// hide or show scores
			bool playMode = (PlayerPrefs.GetInt("PlayMode", PLAYMODE_PRACTICE) == PLAYMODE_PLAY);
			for ( int i = 0; i < TRACKCOUNT; i++ )
			{
				int score = PlayerPrefs.GetInt("ValueScore" + i, -1);
				// A score is shown only in play mode, on an unlocked track that has a stored
				// score; in practice mode every score is hidden.
				if ( playMode && !trackIsLocked[i] && score > -1)
				{
					tStateEventSelect.BroadcastMessage("ShowTrackScore", i, SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					tStateEventSelect.BroadcastMessage("HideTrackScore", i, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		
		// This runs after the unlock broadcasts, so its lock message for the next event wins for
		// that track.
		HighlightNextEvent();
	}
	
	private void HighlightNextEvent()
	{
		bool playMode = (PlayerPrefs.GetInt("PlayMode", PLAYMODE_PRACTICE) == PLAYMODE_PLAY);
		if ( playMode )
		{
			// Example: with scores stored for tracks 0 and 1, GetNextEvent returns 2, and
			// LockTrackById is sent for track 2.
			int nextEvent = GetNextEvent();
			tStateEventSelect.BroadcastMessage("LockTrackById", nextEvent, SendMessageOptions.DontRequireReceiver);
		}
	}

	void UnlockAllTracks()
	{
		// unlock in data
		for ( int i = 0; i < TRACKCOUNT; i++ )
		{
			// The "tl" keys are not touched, so the next ReadLocks brings back the stored locks.
			trackIsLocked[i] = false;
			
			tStateEventSelect.BroadcastMessage("HideTrackScore", i, SendMessageOptions.DontRequireReceiver);
		}
		
		// signal event
		if ( tStateEventSelect != null )
		{
			tStateEventSelect.BroadcastMessage("UnlockTrack", SendMessageOptions.DontRequireReceiver);
		}
		
		HighlightNextEvent();
	}

	void SetState(int i)
	{
		// After nowState is stored, the parameter is reused as a running index.
		nowState = i;
		
		i = 0; 
		// The active panel moves to x 0 and receives OnStateSet, and every other panel moves to x
		// 1000. Null entries are skipped but still counted, which keeps indexes aligned.
		foreach (Transform t in states)
		{
			if ( t != null )
			{
				if ( nowState == i )
				{
					Vector3 v = t.position;
					v.x = 0.0f;
					t.position = v;
					
					t.BroadcastMessage("OnStateSet", SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					Vector3 v = t.position;
					v.x = 1000.0f;
					t.position = v;
				}
			}
			i++;
		}
	}
	
	void OnApplicationPause()
	{
		PlayerPrefs.SetInt("showInGameHelp", 1);
		StartCoroutine(AuthenticatePlayer());
	}
	
	void EventLoc1()
	{
		SetState(STATE_EVENTSELECTLOC1);
	}
	
	void Practice()
	{
		// Practice clears the next-track index and opens every track in memory. UnlockNextTrack
		// ignores practice mode.
		PlayerPrefs.SetInt("showInGameHelp", 1);
		PlayerPrefs.SetInt("nti", 0);
		SetPlayMode(PLAYMODE_PRACTICE);
		UnlockAllTracks();
		SetState(STATE_LOCATIONSELECT);
	}
	
	void HowToPlay()
	{
		SetState(STATE_HOWTOPLAY);
	}
	
	private static void Auth()
	{
	}
	
	private void ResetHighscoreMode()
	{
		highscoreMode = HIGHSCOREMODE_READY;
	}
	
	public bool GetSubmitIsDone()
	{
		return submitIsDone;
	}
	
	private void DispatchAfterAuth()
	{
		// Both "trying" modes return to READY, SUBMITTING becomes READYTOSUBMIT, and READY starts
		// submitting every achievement. RESETTING and READYTOSUBMIT are left unchanged.
		switch (highscoreMode)
		{
		case HIGHSCOREMODE_TRYINGHIGHSCORES:
			ResetHighscoreMode();
			break;
		
		case HIGHSCOREMODE_TRYINGACHIEVEMENTS:
			ResetHighscoreMode();
			break;
		
		case HIGHSCOREMODE_SUBMITTING:
			highscoreMode = HIGHSCOREMODE_READYTOSUBMIT;
			break;
		
		case HIGHSCOREMODE_READY:
			StartCoroutine(TryToSubmitAll());
			break;
		}
		
	}
	
	void HighScores()
	{
	}
	
	void ShowAchievements()
	{
	}
	
	void Options()
	{
		SetState(STATE_OPTIONS);
	}
	
	void ShowScoreSubmit()
	{

		ShowAllScores();
		SetState(STATE_EVENTSELECTLOC1);
		// This broadcast omits DontRequireReceiver, so Unity reports an error if nothing under the
		// panel handles ShowSubmit.
		tStateEventSelect.BroadcastMessage("ShowSubmit");
		
	}
	
	void LocationComplete(int location)
	{
		// Only location 0 has a scores screen; other values do nothing.
		if ( location == 0 )	// Location 1!
		{
			SetState(STATE_LOC1SCORES);
		}
	}
	
	void ClearTrackScores()
	{
		int c = 0;
		int n = 0;
		for ( int i = 0; i < TRACKCOUNT; i++ )
		{
			if ( PlayerPrefs.HasKey("ValueScore"+i) )
			{
				c++;
				// Deleting the scores and CongratsShown lets the congratulations screen appear
				// again after the next full run.
				PlayerPrefs.DeleteKey("ValueScore"+i);
			}
			if ( PlayerPrefs.HasKey("ValueScore"+i) )
			{
				n++;
			}
		}
		if ( PlayerPrefs.HasKey("CongratsShown") )
		{
			PlayerPrefs.DeleteKey("CongratsShown");
		}
		
	}
	
	void Play()
	{
		tStateEventSelect.BroadcastMessage("HideSubmit");
		ClearTrackScores();
		
		PlayerPrefs.SetInt("showInGameHelp", 1);
		PlayerPrefs.SetInt("nti", 0);
		SetPlayMode(PLAYMODE_PLAY);
		// Order matters. Locks are reset in PlayerPrefs and memory, then shown on the panel.
		// UnlockAllTracks then clears the in-memory locks and hides the scores, while the stored
		// locks remain.
		ResetLocks();
		UpdateLocks();
		UnlockAllTracks();

		SetState(STATE_LOCATIONSELECT);
	}

	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape backs out from event select to the main screen and quits from the main
			// screen; other states ignore it.
			if (nowState == STATE_EVENTSELECTLOC1)
			{
				SetState(STATE_MAIN);
			}	
			else if ( nowState == STATE_MAIN )
			{
				Application.Quit();
			}
		}
	}
	
	private static void StartTrack(int trackId)
	{
		// For id n in 0 to 9, this stores n as "ti" and n+1 as "nti", then loads DesertRidge(n+1).
		// Track 9 stores -10, which fails UnlockNextTrack's check, so finishing it unlocks
		// nothing. Other ids only write "nextStart".
		PlayerPrefs.SetInt("nextStart", trackId);
		switch (trackId)
		{
		case 0:
			SetTrackIndex(0);
			SetNextTrackIndex(1);
			Application.LoadLevel("DesertRidge1");
			break;
			
		case 1:
			SetTrackIndex(1);
			SetNextTrackIndex(2);
			Application.LoadLevel("DesertRidge2");
			break;
			
		case 2:
			SetTrackIndex(2);
			SetNextTrackIndex(3);
			Application.LoadLevel("DesertRidge3");
			break;
			
		case 3:
			SetTrackIndex(3);
			SetNextTrackIndex(4);
			Application.LoadLevel("DesertRidge4");
			break;
			
		case 4:
			SetTrackIndex(4);
			SetNextTrackIndex(5);
			Application.LoadLevel("DesertRidge5");
			break;
			
		case 5:
			SetTrackIndex(5);
			SetNextTrackIndex(6);
			Application.LoadLevel("DesertRidge6");
			break;
			
		case 6:
			SetTrackIndex(6);
			SetNextTrackIndex(7);
			Application.LoadLevel("DesertRidge7");
			break;
			
		case 7:
			SetTrackIndex(7);
			SetNextTrackIndex(8);
			Application.LoadLevel("DesertRidge8");
			break;
			
		case 8:
			SetTrackIndex(8);
			SetNextTrackIndex(9);
			Application.LoadLevel("DesertRidge9");
			break;
			
		case 9:
			SetTrackIndex(9);
			SetNextTrackIndex(-10);
			Application.LoadLevel("DesertRidge10");
			break;
		}
	}

	void LoadLoc1Race1()
	{
		// Each loader refuses a locked track. Race1 to Race7 map to ids 0 to 6, and Jump1 to Jump3
		// map to ids 7 to 9.
		if (trackIsLocked[0])
		{
			return;
		}
		
		StartTrack(0);
	}
	
	void LoadLoc1Race2()
	{
		if (trackIsLocked[1])
		{
			return;
		}
		
		StartTrack(1);
	}
	
	void LoadLoc1Race3()
	{
		if (trackIsLocked[2])
		{
			return;
		}
		
		StartTrack(2);
	}
	
	void LoadLoc1Race4()
	{
		if (trackIsLocked[3])
		{
			return;
		}
		
		StartTrack(3);
	}
	
	void LoadLoc1Race5()
	{
		if (trackIsLocked[4])
		{
			return;
		}
		
		StartTrack(4);
	}
	
	void LoadLoc1Race6()
	{
		if (trackIsLocked[5])
		{
			return;
		}
		
		StartTrack(5);
	}
	
	void LoadLoc1Race7()
	{
		if (trackIsLocked[6])
		{
			return;
		}
		
		StartTrack(6);
	}

	void LoadLoc1Jump1()
	{
		if (trackIsLocked[7])
		{
			return;
		}
		
		StartTrack(7);
	}
	
	void LoadLoc1Jump2()
	{
		if (trackIsLocked[8])
		{
			return;
		}
		
		StartTrack(8);
	}

	void LoadLoc1Jump3()
	{
		if (trackIsLocked[9])
		{
			return;
		}
		
		StartTrack(9);
	}
	
	private static void SetTrackIndex(int i)
	{
		PlayerPrefs.SetInt("ti", i);
	}
	
	private static void SetNextTrackIndex(int i)
	{
		PlayerPrefs.SetInt("nti", i);
	}
	
	private int GetNextEvent()
	{
		int nextStart;
		
		if (PlayerPrefs.GetInt("PlayMode", PLAYMODE_PRACTICE) == PLAYMODE_PLAY)
		{
			int last;
			
			// In play mode, the next event is the first track without a score. Scores for 0, 1 and
			// 2 give 3; all ten give 10. In practice mode it is "nextStart", defaulting to 0.
			for ( last = 0 ; last < TRACKCOUNT; last++ )
			{
				int score = PlayerPrefs.GetInt("ValueScore" + last, -1);
				if ( score == -1 )
				{
					break;
				}
			}
			
			// figure out the next event
			nextStart = last;
		}
		else
		{
			// read the next event
			nextStart = PlayerPrefs.GetInt("nextStart", 0);
		}

		return nextStart;
	}
	
	private void StartNextEvent()
	{
		int nextStart = GetNextEvent();
		
		// start one
		StartTrack(nextStart);
	}
	
	private void MainFromOptions()
	{
		SetState(STATE_MAIN);
	}
	
	private void ExitGame()
	{
		// Leaving the game relocks tracks in PlayerPrefs and memory and sends the next event back
		// to track 0.
		PlayerPrefs.SetInt("nextStart", 0);
		ResetLocks();
		UpdateLocks();
		SetState(STATE_MAIN);
	}
	
	public static void UnlockNextTrack()
	{
		// no unlocking if we are not in play mode
		if (PlayerPrefs.GetInt("PlayMode", PLAYMODE_PRACTICE) == PLAYMODE_PLAY)
		{
			
			// A missing key reads as -1 and unlocks nothing. Finishing track 3 stores "nti" 4, so
			// "tl4" becomes 0 and "nextStart" becomes 4.
			int nti = PlayerPrefs.GetInt("nti", -1);
			if ( nti > -1 )
			{
				PlayerPrefs.SetInt("tl" + nti, 0);
				
				// also mark that the last location is next
				PlayerPrefs.SetInt("nextStart", nti);
			}
			
		}

	}
	
	public static void RestartTrack()
	{
		// The reset count feeds the reset achievements GameUiController checks on Start.
		int numresets = PlayerPrefs.GetInt("resets", 0);
		numresets++;
		PlayerPrefs.SetInt("resets", numresets);

		int ti = PlayerPrefs.GetInt("ti", -1);
		// With no stored track, the menu scene is requested. StartTrack(-1) then matches no case
		// and only writes "nextStart".
		if ( ti == -1 )
		{
			Application.LoadLevel("MainMenu");
		}
		
		StartTrack(ti);
	}
}
