/*
 * Turns device tilt into steering torque and relays gas and brake values to child components by
 * broadcast. Update derives a steering value from the accelerometer, plus a flag raised when any
 * attached rear wheel is throwing dirt. FixedUpdate then applies both as torque about the body's
 * local y axis. When tilt is false, both steps do nothing.
 */
using UnityEngine;

public class GasController : MonoBehaviour
{
	private const float DEADZONE = 0.05f;
	private const float SENSITIVITY = 1.0f;
	
    public float gas = 0.0f;
	private Vector3 local;
	private DriveTrain[] wheels;
	private float leftRight;
	/// <summary>
	/// The field is static, so all instances share it; Start zeroes it, and every Update recomputes
	/// it.
	/// </summary>
	private static float forwardFromRearTires = 0;
	private bool tilt = true;


    void Start ()
    {
		wheels = GetComponentsInChildren<DriveTrain>();
		tilt = true;
		gas = 0.0f;
		forwardFromRearTires = 0.0f;
	}

    public void SetGas(float f) { 
		gas = f;
		BroadcastMessage("ApplyGas", f, SendMessageOptions.DontRequireReceiver); 
	}
	
	public void SetBrake(float f) { 
		BroadcastMessage("ApplyBrake", f, SendMessageOptions.DontRequireReceiver); 
	}
	
	void Update()
    {
		if ( tilt == false )
			return;
		
		Vector3 v = Input.acceleration;
		
		//
		// from first person plane example...
		// 
		
		if (OrientationManager.currentDeviceOrientation == DeviceOrientation.LandscapeLeft)
		{
			// The sign is flipped for LandscapeLeft, so tilting the same way on screen steers the
			// same way in both landscape orientations.
			leftRight = -(v.y);
		}
		else
		{
			leftRight = v.y;
		}
		
		// Values inside plus or minus 0.05 count as zero. Beyond that, the deadzone is subtracted
		// and the magnitude is raised to the power 2.75. Example: 0.25 becomes 0.20, then about
		// 0.012; -0.25 gives about -0.012.
		if ( leftRight < -DEADZONE || leftRight > DEADZONE )
		{
			// add deadzone back in so we don't lurch to the left
			leftRight += (leftRight > 0.0f)? -DEADZONE : DEADZONE;
			
			// nonlinear smoothing for fine control at small values
			float sign = (leftRight > 0.0f) ? 1.0f : -1.0f;
			
			leftRight = Mathf.Pow(leftRight * sign, 2.75f );
			leftRight *= sign;
		}
		else
		{
			leftRight = 0.0f;
		}
		
		// check if any rear wheels are throwing dirt..
		forwardFromRearTires = 0.0f;
		for ( int i = 0 ; i < wheels.Length; i++ )
		{
			DriveTrain d = wheels[i];
			if (!d.GetDetached())
			{
				if (d.GetThrowDirt() > 0.0f && !d.GetIsFrontWheel())
				{
					forwardFromRearTires = 1.0f;
				}
			}
		}
	}
	
	void FixedUpdate()
    {
		if ( tilt == false )
			return;

		if ( rigidbody )
		{
			// The torque is 50 when rear wheels throw dirt, plus 800 times the steering value. A
			// steering value of 0.012 with dirt gives about 59.6.
			rigidbody.AddRelativeTorque(0, (forwardFromRearTires * 50.0f + leftRight * 800.0f) * SENSITIVITY, 0);		
		}
	}
}
