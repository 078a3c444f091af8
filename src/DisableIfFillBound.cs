/*
 * Deactivates this object and its children at start unless the Shadows preference is nonzero.
 */
using UnityEngine;

public class DisableIfFillBound : MonoBehaviour {

	void Start () {
		if (PlayerPrefs.GetInt("Shadows",0) == 0) {
			gameObject.SetActiveRecursively(false);
		}
	}

	void Update () {
	
	}
}
