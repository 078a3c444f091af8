/*
 * When an object on layer 8 enters, fades the UI darkness overlay by how far that object has
 * dropped below the trigger's top. Once the overlay is mostly dark, it stores a flag in
 * PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class DarknessTrigger : MonoBehaviour {

	bool bRunning;
	Darkness darkObject;
	GameObject go;

	void OnTriggerEnter(Collider other) {
		Transform t = transform.Find("/@Ui/Darkness");
		darkObject = (t != null) ? t.GetComponent<Darkness>() : null;
		if (darkObject == null) {
			return;
		}
		// bRunning lets only the first qualifying entry start a fade loop.
		if (other.gameObject.layer == 8 && !bRunning) {
			go = other.gameObject;
			bRunning = true;
			StartCoroutine(FadeToBlack());
		}
	}

	IEnumerator FadeToBlack() {
		while (bRunning) {
			float carBottom = go.transform.position.y;
			// t is 0 at the collider's top and 1 halfway down; for example, bounds from y 10 to 0
			// with the car at 7.5 give 2.5/5, so alpha is 0.5.
			float t = Mathf.Clamp01((carBottom - collider.bounds.max.y )/(0.5f*(collider.bounds.min.y - collider.bounds.max.y)));

			if (t > 0) {
				if (darkObject.renderer.enabled == false) {
					darkObject.renderer.enabled = true;
				}
				Color c = darkObject.renderer.material.GetColor("_Color");

				c.a = t;

				darkObject.renderer.material.SetColor("_Color",c);
				if (t > 0.7f) {
					PlayerPrefs.SetInt("abyss",1);
				}
			} else {
				if (darkObject.renderer.enabled == true) {
					darkObject.renderer.enabled = false;
				}
			}
			// Polls every 0.05 seconds; bRunning is not cleared, so the loop keeps running after
			// the first entry.
			yield return new WaitForSeconds(0.05f);
		}
	}
}
