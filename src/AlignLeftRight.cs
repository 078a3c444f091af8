/*
 * Pushes the object to the left or right screen edge, keeping the side its starting x falls on.
 */
using UnityEngine;

public class AlignLeftRight : MonoBehaviour {
	
	public Camera c;
	
	void Awake () {
		if (c == null) {
			c = Camera.main;
		}
		float orthoSize = c.orthographicSize;
		Vector3 tempPos = transform.localPosition;
		float moveDirection;
		if (tempPos.x < 0) {
			moveDirection = -1.0f;
		} else {
			moveDirection = 1.0f;
		}
		// Orthographic size times aspect is the half view width; for example, size 5 at 1024x768
		// gives x about 6.67.
		tempPos.x = moveDirection * orthoSize * Screen.width / Screen.height;
		transform.localPosition = tempPos;
	}
}
