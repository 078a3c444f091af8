/*
 * Hides its renderer on load; DarknessTrigger later turns it on and fades its alpha.
 */
using UnityEngine;

public class Darkness : MonoBehaviour {

	void Awake () {
		renderer.enabled = false;
	}
}
