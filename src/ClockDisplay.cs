/*
 * Shows a time in seconds as mm:ss.th on eight sprite slots. It splits the value into digits and
 * plays the matching digit animation in each slot. The sprite manager's renderer shows or hides
 * the whole clock.
 */
using UnityEngine;

public class ClockDisplay : MonoBehaviour {
	
	const int SLOT_HUNDREDTHS = 7;
	const int SLOT_TENTHS     = 6;
	const int SLOT_DOT        = 5;
	const int SLOT_01s        = 4;
	const int SLOT_10s        = 3;
	const int SLOT_COLON      = 2;
	const int SLOT_01m        = 1;
	const int SLOT_10m        = 0;
	
	public PackedSprite[] ps;
	
	int timerWholeSeconds;
	int timerMinutes;
	int hundredths;
	int tenths;
	int seconds1;
	int seconds10;
	int mins1;
	int mins10;
	float timer;
	
	void UpdateTime() {
		ps[SLOT_DOT].PlayAnim("Dot");
		ps[SLOT_COLON].PlayAnim("Colon");
		timerWholeSeconds = (int)timer;
		timerMinutes  = timerWholeSeconds/60;
		// For example, 125.25 seconds gives hundredths 5, tenths 2, seconds 5 and 0, and minutes 2
		// and 0, so it shows 02:05.25.
		hundredths    = ((int)(timer*100))%10;
		tenths        = ((int)(timer*10))%10;
		seconds1      = timerWholeSeconds%10;
		seconds10     = (timerWholeSeconds%60)/10;
		mins1         = (timerMinutes%10);
		// Minutes wrap at 100, so times of 100 minutes or more show only the low two digits.
		mins10        = (timerMinutes/10)%10;
		ps[SLOT_HUNDREDTHS].PlayAnim(hundredths);
		ps[SLOT_TENTHS].PlayAnim(tenths);
		ps[SLOT_01s].PlayAnim(seconds1);
		ps[SLOT_10s].PlayAnim(seconds10);
		ps[SLOT_01m].PlayAnim(mins1);
		ps[SLOT_10m].PlayAnim(mins10);
	}
	
	public void SetTime(float t) {
		timer = t;
		UpdateTime();
	}
	
	public void ShowTime() {
		SpriteManager sm = GetComponent<SpriteManager>();
		sm.renderer.enabled = true;
	}
	
	public void HideTime() {
		SpriteManager sm = GetComponent<SpriteManager>();
		sm.renderer.enabled = false;
	}
}
