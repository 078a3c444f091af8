/*
 * Turns off this object's renderer when it receives a HideBg message.
 */
using UnityEngine;

public class HideBackground : MonoBehaviour 
{
	void HideBg()
	{
		renderer.enabled = false;
	}
}
