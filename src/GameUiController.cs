/*
 * Runs the in-race interface. On Start it awards achievements from counters kept in PlayerPrefs.
 * The Escape and Menu keys pause, resume or leave the race, and the StageComplete path inspects
 * the truck's final state for achievements before returning to the main menu. A Time.timeScale of
 * zero is the shared "paused" marker: PauseSettings sets it, RestoreSettings clears it, and Update
 * reads it to decide what a key press means. Panels under "/@Ui" are driven by broadcast messages
 * rather than direct references.
 */
using UnityEngine;
using System.Collections;

public class GameUiController : MonoBehaviour
{
	public AchievementMgr am;

	void Start ()
	{
		int resets = PlayerPrefs.GetInt("resets", 0);
		// The "resets" counter is raised by MainMenuController.RestartTrack and zeroed by
		// MainMenuController.Start, so it counts restarts since the last menu visit. Both checks
		// can pass together: 26 resets grants both achievements.
		if ( resets > 10)
		{
			am.Achieve("Main.ResetSwitchAddict");
		}
		
		if ( resets > 25)
		{
			am.Achieve("Main.ResetSwitchManiac");
		}
		
		if ( PlayerPrefs.GetInt("abyss", 0) == 1 )
		{
			am.Achieve("Main.Abysmal");
			// The flag is deleted so the Abysmal award is handled once per time the flag is set.
			PlayerPrefs.DeleteKey("abyss");
		}
	}
	
	private void RestoreSettings()
	{
		// Time.timeScale persists across scene loads, so every scene change here calls this first;
		// otherwise the next scene would open frozen and muted.
		Time.timeScale = 1.0f;
		AudioListener.volume = 1.0f;
	}
	
	private void PauseSettings()
	{
		Time.timeScale = 0.0f;
		AudioListener.volume = 0.0f;
	}
	
	private void Retry()
	{
		RestoreSettings();
		MainMenuController.RestartTrack();
	}
	
	private void ExitToMain()
	{
		// "cont" tells MainMenuController.Start that a race just ended, so it opens event
		// selection instead of the main screen.
		PlayerPrefs.SetInt("cont", 1);
		RestoreSettings();
		Application.LoadLevel("MainMenu");
	}
	
	IEnumerator StageCompleteSequence()
	{
		// hide the buttons now that we are done.
		Transform t = transform.Find("/@Ui/StageComplete");
		if ( t != null )
		{
			PackedSprite ps = t.GetComponent<PackedSprite>();
			if ( ps )
			{
				ps.Hide(false);
			}
		}
		
		// STAGE IS COMPLETE
		
		// unlock next track if we have one
		MainMenuController.UnlockNextTrack();
		
		// look for some ways we can get an achievement now!
		GasController gc = FindObjectOfType(typeof(GasController)) as GasController;
		if (gc)
		{
			// The truck counts as flipped when its forward axis points mostly down: a dot product
			// with up below -0.8 means roughly 143 degrees or more from up.
			GameObject goTruck = gc.gameObject;
            // see if truck is flipped
            if ( Vector3.Dot(goTruck.transform.forward, Vector3.up) < -0.8f )
            {
    			am.Achieve("Main.UpsideDownCake");
            }
			
			// see if wheels are missing
			DriveTrain[] wheels = goTruck.GetComponentsInChildren<DriveTrain>();
			int countWheels = 0;
			int countRearWheels = 0;
			int countFrontWheels = 0;
			
			foreach ( DriveTrain w in wheels )
			{
				// Wheels reporting GetDetached are skipped, so the counts cover only wheels still
				// attached.
				if ( !(w.GetDetached())) 
				{
					countWheels++;
				
					if ( w.GetIsFrontWheel() )
						countFrontWheels++;
					else
						countRearWheels++;
				}
			}
			
			// Only these combinations award anything. For example, one front plus one rear wheel
			// gives a count of 2 with neither pair matching, and a single wheel matches no branch.
			if (countWheels == 3)
			{
				am.Achieve("Main.LimpingDogTruck");
			}
			else if (countWheels == 2)
			{
				if (countFrontWheels == 2)
				{
					am.Achieve("Main.ZombieTruck");
				}
				else if (countRearWheels == 2)
				{
					am.Achieve("Main.PlowTruck");
				}
			}
			else if (countWheels == 0)
			{
				am.Achieve("Main.WheellessWonder");
			}
			
		}
		
		// now that the other achievements have been reported, report the track as complete
		am.TrackComplete();
		
		// give some time for achievement boxes to finish then
		// go to different screen.
		bool achievementShown = false;
		
		// The loop waits frame by frame while a notification is up. The pause before leaving is
		// then 1 second if one was shown, or 3 seconds if none was.
		while ( am.isShowingNotification() )
		{
			achievementShown = true;
			yield return null;
		}
		
		yield return new WaitForSeconds(achievementShown ? 1.0f : 3.0f);

		
		ExitToMain();
	}
	
	void Update()
	{
		if ( Input.GetKeyDown(KeyCode.Escape) )
		{
			// In the paused state Escape leaves for the menu and the Menu key resumes. In the
			// unpaused state both keys pause.
			if (Time.timeScale == 0.0f)
			{
				ExitToMain();
			}
			else
			{
				Pause();
			}
		}
		else if ( Input.GetKeyDown(KeyCode.Menu) )
		{
			if (Time.timeScale == 0.0f)
			{
				Continue();
			}
			else
			{
				Pause();
			}
		}
	}
	
	private void StageComplete()
	{
		// The sequence runs as a coroutine because it waits across frames before changing scene.
		StartCoroutine(StageCompleteSequence());
	}
	
	private void ShowHelp()
	{
		PlayerPrefs.SetInt("showInGameHelp", 1);
		Transform t = transform.Find("/@Ui");
		if ( t != null )
		{
			t.BroadcastMessage("ShowTheHelp", SendMessageOptions.DontRequireReceiver);
		}		
	}
	
	private void Pause()
	{
		Transform t = transform.Find("/@Ui");
		if ( t != null )
		{
			t.BroadcastMessage("ShowPauseMenu", SendMessageOptions.DontRequireReceiver);
		}
		
		// The count is kept across sessions. A stored value of 50 becomes 51, which passes the
		// check, grants the achievement and stores 0, so the award comes every 51 pauses.
		int pauses = PlayerPrefs.GetInt("pauses", 0);
		pauses++;
		if ( pauses > 50 )
		{
			am.Achieve("Main.Pause");
			pauses = 0;
		}
		
		PlayerPrefs.SetInt("pauses", pauses);
		
		PauseSettings();
	}
	
	private void Continue()
	{
		// if we are paused, restore all values..
		Transform t = transform.Find("/@Ui");
		if ( t != null )
		{
			t.BroadcastMessage("HidePauseMenu", SendMessageOptions.DontRequireReceiver);
		}
		RestoreSettings();
	}
}
