/*
 * Counts stage time while started and draws it as mm:ss.th on eight sprite slots, redrawing only
 * when the time has changed. StartClock and StageComplete arrive as messages, and StageComplete
 * matches the one FinishTrigger broadcasts. The state moves one way, from stopped at start to
 * started to stopped. On completion in play mode, the drawn digits are saved per track as a
 * display string and a sortable value.
 */
using UnityEngine;
using System.Collections;

public class GameClock : MonoBehaviour {
	const int SLOT_HUNDREDTHS = 7;
	const int SLOT_TENTHS     = 6;
	const int SLOT_DOT        = 5;
	const int SLOT_01s        = 4;
	const int SLOT_10s        = 3;
	const int SLOT_COLON      = 2;
	const int SLOT_01m        = 1;
	const int SLOT_10m        = 0;
	
	const int TIMERSTATE_STOPPEDATSTART = 0;
	const int TIMERSTATE_STARTED = 1;
	const int TIMERSTATE_STOPPEDSTAGECOMPLETE = 2;
	
	public PackedSprite[] ps;
	
	int timerWholeSeconds;
	int timerMinutes;
	
	int hundredths;
	int tenths;
	int seconds1;
	int seconds10;
	int mins1;
	int mins10;
	
	int timerState;
	float timer;

	float lastUpdateTime = -0.1f;

	int setCounter;
	
	IEnumerator UpdateTimer() {
		while (true) {
			// The separator animations are replayed on each of the first ten passes, with a frame
			// wait before each.
			if (setCounter < 10) {
				yield return null;
				ps[SLOT_DOT].PlayAnim("Dot");
				ps[SLOT_COLON].PlayAnim("Colon");
				setCounter ++;
			} else {
				yield return null;
			}
			// Comparing with lastUpdateTime skips redraws on frames where the timer has not
			// advanced.
			if (lastUpdateTime != timer && timerState == TIMERSTATE_STARTED) {
				lastUpdateTime = timer;
				timerWholeSeconds = (int)timer;
				timerMinutes  = timerWholeSeconds/60;
				hundredths    = ((int)(timer*100))%10;
				tenths        = ((int)(timer*10))%10;
				seconds1      = timerWholeSeconds%10;
				seconds10     = (timerWholeSeconds%60)/10;
				mins1         = timerMinutes%10;
				mins10        = (timerMinutes/10)%10;
				ps[SLOT_HUNDREDTHS].PlayAnim(hundredths);
				ps[SLOT_TENTHS].PlayAnim(tenths);
				ps[SLOT_01s].PlayAnim(seconds1);
				ps[SLOT_10s].PlayAnim(seconds10);
				ps[SLOT_01m].PlayAnim(mins1);
				ps[SLOT_10m].PlayAnim(mins10);
			}
		}
	}
	
	void StageComplete() {
		if (timerState == TIMERSTATE_STARTED) {
			timerState = TIMERSTATE_STOPPEDSTAGECOMPLETE;
			bool bHighScore = MainMenuController.GetPlayMode();
			if (bHighScore) {
				// Keys get the track index as a suffix, for example "DispScore3".
				int track = PlayerPrefs.GetInt("ti", 1);
				string dispScore =
						"" + mins10
						+ "" + mins1
						+ ":" + seconds10
						+ "" + seconds1
						+ "." + tenths
						+ "" + hundredths;
				
				// Built from the digits last drawn, counted in hundredths; for example, 01:23.45
				// gives 5+40+300+2000+6000=8345.
				int valScore = hundredths + tenths * 10 + seconds1 * 100 + seconds10 * 1000 + mins1 * 6000 + mins10 * 60000;
				PlayerPrefs.SetString("DispScore" + track, dispScore);
				PlayerPrefs.SetInt("ValueScore" + track, valScore);
			}
		}
	}
	
	float GetTime() {
		return timer;
	}
	
	void Start() {
		StartCoroutine(UpdateTimer());
	}
	
	void StartClock() {
		if (timerState == TIMERSTATE_STOPPEDATSTART) {
			timerState = TIMERSTATE_STARTED;
		}
	}

	void Update() {
		if (timerState == TIMERSTATE_STARTED) {
			// The timer accumulates only in the started state, so it freezes once the stage is
			// complete.
			timer += Time.deltaTime;
		}
	}
}
