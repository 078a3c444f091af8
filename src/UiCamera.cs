using UnityEngine;

public class UiCamera : MonoBehaviour
{

	// Use this for initialization
	public void Awake ()
	{
		// With half the screen height as the size, one world unit is one pixel.
		camera.orthographicSize = Screen.height/2f;
	}
}
