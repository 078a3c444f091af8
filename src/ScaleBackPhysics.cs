/*
 * A component with an empty Update; it has no effect on its object.
 */
using UnityEngine;

public class ScaleBackPhysics : MonoBehaviour
{
	void Update () {
	}
	
}
