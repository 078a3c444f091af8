/*
 * Slides a banner between its placed position and a hidden position above it, through four states
 * in a fixed cycle. Notify starts the Motion coroutine, and Update advances the shared t at a
 * per-state rate. Motion sets the position each frame and moves to the next state whenever t
 * reaches 1. It stops once the banner is hidden again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AchievementNotification : MonoBehaviour {
	
	const int SHOWSTATE_HIDDEN       = 0;
	const int SHOWSTATE_MOVINGTOSHOW = 1;
	const int SHOWSTATE_SHOWN        = 2;
	const int SHOWSTATE_MOVINGTOHIDE = 3;

	/// <summary>
	/// Seconds spent in each state, indexed by state value; Update divides by these, so t goes from
	/// 0 to 1 in that time, for example 2 seconds while shown.
	/// </summary>
	float[] moveSpeed = {0.1f,0.5f,2f,0.5f};

	int showstate = SHOWSTATE_HIDDEN;
	float t;
	bool ismoving;

	float yHidden, yShown;

	public bool isShowing() {
		return (showstate != SHOWSTATE_HIDDEN);
	}

	void NextState() {
		switch (showstate) {
		case SHOWSTATE_HIDDEN:
			showstate = SHOWSTATE_MOVINGTOSHOW;
			break;
		case SHOWSTATE_MOVINGTOSHOW:
			showstate = SHOWSTATE_SHOWN;
			break;
		case SHOWSTATE_SHOWN:
			showstate = SHOWSTATE_MOVINGTOHIDE;
			break;
		case SHOWSTATE_MOVINGTOHIDE:
			showstate = SHOWSTATE_HIDDEN;
			break;
		}
		// Resetting t starts the next state's interpolation from its beginning.
		t = 0;
	}

	IEnumerator Motion() {
		if (!ismoving) {
			ismoving = true;
			showstate = SHOWSTATE_MOVINGTOSHOW;
			t = 0;
			yield return null;
			// A Notify during the cycle is ignored, because ismoving stays true until the banner
			// is hidden again.
			while (showstate != SHOWSTATE_HIDDEN) {
				while (t < 1) {
					UpdatePosition();
					yield return null;
				}
				// Update can push t past 1, so clamping it snaps the banner to the exact end
				// position of the state.
				t = 1;
				UpdatePosition();
				NextState();
			}
			ismoving = false;
		}
	}

	void UpdateY(float newY) {
		Vector3 pos = transform.position;
		pos.y = newY;
		transform.position = pos;
	}

	void UpdatePosition() {
		switch (showstate) {
		case SHOWSTATE_HIDDEN:
			UpdateY(yHidden);
			break;
		case SHOWSTATE_MOVINGTOSHOW:
			UpdateY(Mathf.Lerp(yHidden,yShown,t));
			break;
		case SHOWSTATE_SHOWN:
			UpdateY(yShown);
			break;
		case SHOWSTATE_MOVINGTOHIDE:
			UpdateY(Mathf.Lerp(yShown,yHidden,t));
			break;
		}
	}

	public void Notify(string achievement) {
		if (!ismoving)
		    StartCoroutine(Motion());
	}

	void Start() {
		yShown = transform.position.y;
		PackedSprite ps = GetComponent<PackedSprite>();
		// The hidden position sits two sprite heights higher; for example, y 5 with height 1 gives
		// yHidden 7.
		yHidden = yShown + ps.height*2;

		ismoving = false;
		showstate = SHOWSTATE_HIDDEN;
		UpdatePosition();
	}

	void Update() {
		if (ismoving) {
			t += Time.deltaTime * (1f / moveSpeed[showstate]);
		}
	}
}
