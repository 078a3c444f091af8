/*
 * Shows a help overlay once when the showInGameHelp key exists, and deletes the key. It then fades
 * its alpha to zero after a delay, or sooner after a touch, and disables itself. Without the key
 * it starts hidden.
 */
using UnityEngine;
using System.Collections;

public class FadeAndHide : MonoBehaviour {

	bool touched = false;
	bool blockTouch = false;

	public float delay = 4;
	public float fadeout = 2;
	public bool anyKey = true;

	float initialAlpha = 1;

	IEnumerator FadeOut() {
		touched = false;
		// While blockTouch is set, Update ignores touches, so touches in the first 0.05 seconds
		// don't cut the delay short.
		blockTouch = true;

		yield return new WaitForSeconds (0.05f);
		blockTouch = false;
		float waitTime = delay;
		while (waitTime > 0) {
			waitTime -= 0.05f;
			yield return new WaitForSeconds (0.05f);
			if (touched) {
				waitTime = 0;
			}
		}
		float fadeTime = fadeout;
		while (fadeTime > 0) {
			fadeTime -= 0.05f;
			Color c = renderer.material.color;
			// For example, with fadeout 2 and initial alpha 0.8, alpha is 0.4 after one second.
			c.a = fadeTime / fadeout * initialAlpha;
			renderer.material.color = c;
			yield return new WaitForSeconds (0.05f);
		}

		enabled = false;
		renderer.enabled = false;
	}

	void ShowTheHelp() {
		if (PlayerPrefs.HasKey("showInGameHelp")) {
			enabled = true;
			renderer.enabled = true;
			Color c = Color.grey;
			c.a = initialAlpha;
			renderer.material.color = c;
			// StopCoroutine by name only stops coroutines started by name, so both calls use the
			// string form to keep one fade running.
			StopCoroutine("FadeOut");
			StartCoroutine("FadeOut");
			PlayerPrefs.DeleteKey("showInGameHelp");
		} else {
			renderer.material.color = Color.clear;
			enabled = false;
			renderer.enabled = false;
		}
	}
	
	void Start () {
		initialAlpha = renderer.material.color.a;
		ShowTheHelp();
	}

	void Update () {
		if (touched == false && blockTouch == false) {
			if (Input.touchCount > 0) {
				touched = true;
			}
		}
	}
}
