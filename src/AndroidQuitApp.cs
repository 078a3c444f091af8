/*
 * Quits the application when the genuineness check reports a failed result; a static flag stops
 * rechecking after a pass.
 */
using UnityEngine;

public class AndroidQuitApp : MonoBehaviour {
	void Update() {
		if (!initialized) {
			if (iPhoneUtils.isApplicationGenuineAvailable) {
				if (iPhoneUtils.isApplicationGenuine) {
					initialized = true;
				} else {
					Application.Quit();
				}
			}
		}
	}
	static bool initialized = false;
}
