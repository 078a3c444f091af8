using UnityEngine;

public class RocketGas : MonoBehaviour
{
    float gas = 0f;

	void ApplyGas( float f )
	{
		gas = f;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	void FixedUpdate ()
	{
		// Force is applied each physics step only while the last gas value given was positive.
		if ( gas > 0.0f )
		{
			rigidbody.AddForce(transform.right * 400);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
