/*
 * Shows the pause menu or hides it by toggling its renderer and moving it between local x 0 and
 * 2000 on ShowPauseMenu and HidePauseMenu messages. Start hides it first.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
		HidePauseMenu();
	}
	
	void ShowPauseMenu () 
	{
		Vector3 v = transform.localPosition;
		v.x = 0.0f;
		transform.localPosition = v;
		
		renderer.enabled = true;
	}
	
	void HidePauseMenu()
	{
		renderer.enabled = false;
		
		Vector3 v = transform.localPosition;
		v.x = 2000.0f;
		transform.localPosition = v;
	}
}
