/*
 * Follows the target at its starting offset, scaled by a zoom factor that eases toward a value
 * derived from drive speed. A small shift from smoothed, lagging velocity is added on top.
 */
using UnityEngine;

public class CarCam : MonoBehaviour {
	
	const float CAMFLOAT = 1;
	
	public Transform target;
	
	Vector3 originalOffset;
	Vector3 pLast;
	Vector3 vel;
	
	CarSounds carSounds;
	
	float speedZoomNow;
	
	void Start() {
		vel = Vector3.zero;
		originalOffset = transform.position - target.position;
		carSounds = target.GetComponent<CarSounds>();
		speedZoomNow = GetZoomForSpeed(0);
	}
	
	float GetZoomForSpeed(float fSpeed) {
		// Speeds 10 to 60 map to 0 to 1, then invert, so slow driving brings the camera closer;
		// for example, speed 35 gives 0.5, then 1-0.5*0.4=0.8 on narrow screens.
		float fZoom = (fSpeed - 10) * 0.02f;
		fZoom = (fZoom < 0)?0:fZoom;
		fZoom = (fZoom > 1)?1:fZoom;
		fZoom = 1 - fZoom;
		if (Screen.width >= 1024) {
			fZoom = 1 - (fZoom)*0.25f;
		} else {
			fZoom = 1 - (fZoom)*0.4f;
		}
		return fZoom;
	}
	
	void Update() {
		// vel closes part of its gap to the rigidbody velocity each frame, scaled by frame time,
		// so the shift lags behind speed changes.
		vel += 0.99f * Time.deltaTime * (target.rigidbody.velocity - vel);
		
		Vector3 v = vel;
		v.x *= -0.1f;
		v.z = 0;
		v.y *= 0.1f;
		
		float fZoom = GetZoomForSpeed(carSounds.GetDriveSpeed());
		
		float fSpeed = 15;
		float fZoomStep = (fZoom - speedZoomNow)*Mathf.Clamp01(fSpeed*Time.deltaTime);
		
		speedZoomNow += fZoomStep;

		transform.position = (originalOffset * speedZoomNow) + target.position + v;
	}
}
