/*
 * Deactivates this object and all its children as soon as it starts.
 */
using UnityEngine;

public class HideNoGameCenter : MonoBehaviour 
{
	void Start () 
	{

		gameObject.SetActiveRecursively(false);
	}
	
	void Update () 
	{
	
	}
}
