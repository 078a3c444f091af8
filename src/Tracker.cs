using UnityEngine;

public class Tracker : MonoBehaviour
{
	Vector3 originalOffset;
	
	public Transform trackObject;
	
	// Use this for initialization
	void Start ()
	{
		// The offset is taken once at Start, so this object follows the target's position but not
		// its rotation.
		originalOffset = transform.position - trackObject.position;
	}
	
	// Update is called once per frame
	void Update ()
	{
		transform.position = trackObject.position + originalOffset;
	}
}
