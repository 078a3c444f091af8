/*
 * Records one-time achievements in PlayerPrefs and shows a notification the first time each is
 * earned. When play mode is on, TrackComplete awards a per-track achievement and counts finishes
 * of the last track to award milestone achievements.
 */
using UnityEngine;

public class AchievementMgr : MonoBehaviour {

	public AchievementNotification notification = null;

	public void Achieve(string s) {
		// A stored 1 marks the achievement as earned, so repeat calls neither notify again nor
		// rewrite the key.
		if (PlayerPrefs.GetInt(s, 0) == 0) {
		    PlayerPrefs.SetInt(s, 1);
		    notification.Notify(s);
		}
	}

	public bool isShowingNotification() {
		return notification.isShowing();
	}
	
	public void TrackComplete() {
		int track = PlayerPrefs.GetInt("ti", -1);

		if (MainMenuController.GetPlayMode()) {
			if (track >= 0 && track <= 9) {
				// Stored indices 0 to 9 become name suffixes 1 to 10; for example, index 9 gives
				// "DesertRidgeRace10".
				int track1based = track+1;
				Achieve(string.Concat("DesertRidgeRace", track1based));
			}
			
			if (track == 9) {
				int count = PlayerPrefs.GetInt("dr.cc");
				count++;
			    PlayerPrefs.SetInt("dr.cc", count);
				if (count == 1) {
					Achieve("DesertRidge1x");
				} else if (count == 10) {
					Achieve("DesertRidge10x");
				} else if (count == 20) {
					Achieve("DesertRidge20x");
				} else if (count == 40) {
					Achieve("DesertRidge40x");
				}
			}
		}
	}
}
