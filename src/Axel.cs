/*
 * Draws a thin line between two wheels each frame and registers itself with each wheel's
 * DriveTrain. That DriveTrain hides the line once its joint breaks.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class Axel : MonoBehaviour {
	
	/// <summary>
	/// Only the first two entries are used, and Start reads both.
	/// </summary>
	public Transform[] wheels;

	private LineRenderer lr;
	private bool broken;
	
	void Start () {
		lr = GetComponent<LineRenderer>();
		lr.SetVertexCount(2);
		lr.SetWidth(0.05f,0.05f);
		
		DriveTrain myDriveTrain;
		myDriveTrain = wheels[0].GetComponent<DriveTrain>();
		if (myDriveTrain ) {
			myDriveTrain.theAxel = this;
		}
		
		myDriveTrain = wheels[1].GetComponent<DriveTrain>();
		if (myDriveTrain ) {
			myDriveTrain.theAxel = this;
		}
		
		broken = false;
	}

	public void BreakAxel () {
		lr.renderer.enabled = false;
		broken = true;
	}

	void LateUpdate() {
		if (!broken) {
			lr.SetPosition(0, wheels[0].position);
			lr.SetPosition(1, wheels[1].position);
		}
	}
}
