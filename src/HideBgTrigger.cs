/*
 * On any trigger entry, sends HideBg to every component under the main camera.
 */
using UnityEngine;

public class HideBgTrigger : MonoBehaviour 
{
	void OnTriggerEnter(Collider other) 
	{
		Camera.mainCamera.BroadcastMessage("HideBg", SendMessageOptions.DontRequireReceiver);
	}
}
