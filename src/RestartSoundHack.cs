/*
 * Whenever Unity sends OnApplicationPause, this starts its audio source playing again one frame
 * later.
 */
using UnityEngine;
using System.Collections;

public class RestartSoundHack : MonoBehaviour 
{
	IEnumerator ResumePlay()
	{
		yield return null;
		audio.Play();
	}
	
	void OnApplicationPause()
	{
		StartCoroutine(ResumePlay());
	}
}
