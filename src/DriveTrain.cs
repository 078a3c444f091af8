/*
 * Drives one wheel through its ConfigurableJoint motor from gas and brake messages. A second joint
 * keeps the wheel in the XY plane, and ground contacts are tracked for dirt effects. A hard ground
 * impact triggers a wipeout that frees Z motion and later weakens the joint so the wheel can come
 * off. A break hides the axle line. Drive speed, impact volume and wheel breaks go up the
 * hierarchy by SendMessageUpwards, where CarSounds handles them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DriveTrain : MonoBehaviour {

	const float MAXSPEED = 92f;
	const float BREAKFORCEINIT = 225;
	const float WIPEOUTFORCE = 9.5f;
	/// <summary>
	/// Squared impact force is compared with this, so no square root is taken; wipeout happens
	/// above 9.5, a squared value of 90.25.
	/// </summary>
	const float WIPEOUTFORCESQ = WIPEOUTFORCE*WIPEOUTFORCE;
	const float BREAKFORCEAFTERWIPEOUTMIN = 15.5f;
	const float BREAKFORCEAFTERWIPEOUTMAX = 100;
	const float WHEELMASS = 1.5f;

	const int LAYER_GROUND = 0;
	const int LAYER_BROKENTHINGS = 9;
	const int LAYER_OTHER = 12;
	
	ConfigurableJoint cj;
	ConfigurableJoint cj2;
	/// <summary>
	/// Keeps the joint's configured target angular velocity as the full-throttle direction, later
	/// scaled by gas and MAXSPEED.
	/// </summary>
	Vector3 topSpeed = Vector3.zero;
	Vector3 targetSpeed;
	
	float targetGas;
	float nowGas;
	
	bool wipeout;

	float throwDirt;
	Vector3 throwDirtPos;

	bool detached;

	bool bFrontWheel;

	public Axel theAxel;

	/// <summary>
	/// Ground objects currently touched; a count above zero lets OnCollisionStay update the dirt
	/// values.
	/// </summary>
	LinkedList<GameObject> mTouching;
	LinkedList<GameObject> mTouchingOther;

	bool bBrake;
	float brake;

	public bool GetIsFrontWheel() {
		return ((name == "wheelLF")||(name == "wheelRF"));
	}

	public bool GetDetached() {
		return detached;
	}

	public float GetThrowDirt() {
		return throwDirt;
	}

	public Vector3 GetThrowDirtPos() {
		return throwDirtPos;
	}

	void OnJointBreak(float breakForce) {
		SendMessageUpwards("BreakWheel",SendMessageOptions.DontRequireReceiver);
		gameObject.layer = LAYER_BROKENTHINGS;
		detached = true;
		if (theAxel) {
			theAxel.BreakAxel();
		}
	}

	/// <summary>
	/// Every axis is free except Z position, so the wheel moves only in the world XY plane until a
	/// wipeout frees Z.
	/// </summary>
	void LockInXY() {
		cj2 = gameObject.AddComponent<ConfigurableJoint>();
		cj2.configuredInWorldSpace = true;
		cj2.angularXMotion = ConfigurableJointMotion.Free;
		cj2.angularYMotion = ConfigurableJointMotion.Free;
		cj2.angularZMotion = ConfigurableJointMotion.Free;
		cj2.xMotion = ConfigurableJointMotion.Free;
		cj2.yMotion = ConfigurableJointMotion.Free;
		cj2.zMotion = ConfigurableJointMotion.Locked;
	}

	void Awake () {
		rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
		throwDirtPos = Vector3.zero;
		throwDirt = 0;
		mTouching = new LinkedList<GameObject>();
		mTouchingOther = new LinkedList<GameObject>();
		bFrontWheel = GetIsFrontWheel();
	}

	void Start () {
		bBrake = false;
		brake = 0;
		wipeout = false;
		cj = GetComponent<ConfigurableJoint>();
		// The configured target is saved as topSpeed and then zeroed, so the wheel starts with no
		// drive.
		topSpeed = cj.targetAngularVelocity;
		targetGas = 0;
		nowGas = 0;
		cj.targetAngularVelocity = Vector3.zero;
		// Starts at 225; BreakWheels later sets a random value from 15.5 to 100, 1 to 3 seconds
		// after a wipeout.
		cj.breakForce = BREAKFORCEINIT;
		rigidbody.mass = WHEELMASS;
		rigidbody.drag = 0;
		rigidbody.angularDrag = 0;
		LockInXY();
	}
	
	IEnumerator BreakWheels() {
		yield return new WaitForSeconds(Random.Range(1f,3f));
		if (cj != null) {
			cj.breakForce = Random.Range(BREAKFORCEAFTERWIPEOUTMIN,BREAKFORCEAFTERWIPEOUTMAX);
		}
	}

	void TriggerWipeout() {
		if (!wipeout) {
			wipeout = true;
			cj2.zMotion = ConfigurableJointMotion.Free;
			StartCoroutine(BreakWheels());
		}
	}
	
	void FixedUpdate () {
		if (bBrake) {
			// A zero maximum angular velocity stops wheel spin while braking.
			rigidbody.SetMaxAngularVelocity(0);
		} else {
			rigidbody.SetMaxAngularVelocity(10000);
		}
	}
	
	void OnCollisionEnter( Collision collision ) {
		if (cj == null) {
			return;
		}

		if (collision.collider.gameObject.layer == LAYER_GROUND ) {
			mTouching.AddFirst(collision.collider.gameObject);
			// Squared impact 4 to 50 maps to volume 0.35 to 1.0; for example, squared 25 gives
			// 0.35+0.65*0.5=0.675.
			if (collision.impactForceSum.sqrMagnitude > 4 ) {
				float newvol = 0.35f + 0.65f * Mathf.Clamp01(collision.impactForceSum.sqrMagnitude/50f);
				SendMessageUpwards("PlayImpact", newvol, SendMessageOptions.DontRequireReceiver);
			}
			if (collision.impactForceSum.sqrMagnitude > WIPEOUTFORCESQ) {
				TriggerWipeout();	
			}
		} else if (collision.collider.gameObject.layer == LAYER_OTHER ) {
			mTouchingOther.AddFirst(collision.collider.gameObject);
		}
	}

	void OnCollisionExit( Collision collision ) {
		if (collision.collider.gameObject.layer == LAYER_GROUND) {
			mTouching.Remove(collision.collider.gameObject);
			// Leaving any ground object zeroes dirt until the next OnCollisionStay sets it again.
			throwDirt = 0;
		} else if (collision.collider.gameObject.layer == LAYER_OTHER) {
			mTouchingOther.Remove(collision.collider.gameObject);
		}
	}

	void OnCollisionStay( Collision collision ) {
		if (mTouching.Count > 0) {
			// For example, angular speed 50 rad/s gives throwDirt 0.55.
			throwDirt = rigidbody.angularVelocity.magnitude * 0.011f;
			throwDirtPos = collision.contacts[0].point;
		}
	}
			
	/// <summary>
	/// Velocity mode makes the joint chase targetAngularVelocity; None lets the wheel spin freely.
	/// </summary>
	void Drive (bool b) {
		if (cj == null) {
			return;
		}
		JointDrive m;
		if (b) {
			m = cj.angularXDrive;
			m.mode = JointDriveMode.Velocity;
			cj.angularXDrive = m;
		} else {
			m = cj.angularXDrive;
			m.mode = JointDriveMode.None;
			cj.angularXDrive = m;
		}
	}
	
	void ApplyGas(float f) {
		targetGas = f;
	}

	void ApplyBrake(float f) {
		brake = f;
	}

	void Update () {
		if (cj == null) {
			return;
		}

		// Gas rises by its gap times frame time and falls four times as fast; at 60 fps, rising
		// toward 1 from 0 adds about 1/60 in the first frame.
		if (targetGas > nowGas) {
			bBrake = false;
			Drive(true);
			nowGas = nowGas + (targetGas - nowGas) * Mathf.Clamp01(1 * Time.deltaTime);
			targetSpeed = nowGas * MAXSPEED * topSpeed;
			cj.targetAngularVelocity = targetSpeed;
		} else {
			// When gas is not rising, a brake value sets a reverse target of a fifth of top speed,
			// while FixedUpdate caps spin at zero.
			if (brake > 0) {
				Drive(true);
				bBrake = true;
				nowGas = 0;
				targetSpeed = MAXSPEED*topSpeed * -0.2f;
				cj.targetAngularVelocity = targetSpeed;
			} else {
				Drive(false);
				bBrake = false;
				nowGas = nowGas + (targetGas - nowGas) * Mathf.Clamp01(4 * Time.deltaTime);
				targetSpeed = nowGas * MAXSPEED * topSpeed;
				cj.targetAngularVelocity = targetSpeed;
			}
		}

		// Only the X component is reported, and CarSounds keeps the highest value across wheels.
		SendMessageUpwards("SetDriveSpeed", targetSpeed.x, SendMessageOptions.DontRequireReceiver);
	}
}
