/*
 * Scales the object in x and y by 1 + amp·sin(speed·real time). With the defaults it pulses
 * between 0.95 and 1.05 about 1.6 times per second, and it stops while off-screen.
 */
using UnityEngine;

public class PulseScale : MonoBehaviour
{
	public float amp = 0.05f;
	public float speed = 10.0f;
	
	void Awake()
	{
		enabled = true;
	}
	void OnBecameVisible()
	{   
	    enabled = true;
	}
	
	void OnBecameInvisible()
	{
	    enabled = false;
	}

	void Update () 
	{
		float n = 1.0f + amp * Mathf.Sin( speed * Time.realtimeSinceStartup );
		transform.localScale = new Vector3(n, n, 1.0f);
	}
}
