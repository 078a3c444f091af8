/*
 * Moves the button strip to x 2000 on pause or stage completion, and back to its saved x when the
 * pause menu hides. It also sets the in-game help flag when the application pauses.
 */
using UnityEngine;

public class InGameButtons : MonoBehaviour 
{
	float hiddenx;
	
	void ShowButtons()
	{
		Vector3 v = transform.position;
		v.x = hiddenx;
		transform.position = v;
	}
	
	void HideButtons()
	{
		Vector3 v = transform.position;
		// The current x is saved so ShowButtons can put the strip back.
		hiddenx = v.x;
		v.x = 2000.0f;
		transform.position = v;
	}
	
	void HidePauseMenu()
	{
		ShowButtons();
	}
	
	void StageComplete()
	{
		HideButtons();
	}

	void ShowPauseMenu()
	{
		HideButtons();
	}
	
	void OnApplicationPause()
	{
		PlayerPrefs.SetInt("showInGameHelp", 1);
	}

	void Start () 
	{
	
	}
}
