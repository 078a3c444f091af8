/*
 * In Awake, sets up a sprung vertical joint: the ConfigurableJoint's y drive aims 0.06 units up,
 * and the body's mass is 7.7. It then places a new "Proxy" rigidbody of mass 16, fixed-jointed to
 * this body, between this object and its first child that has a DriveTrain. That child's
 * ConfigurableJoint is reconnected to the proxy.
 */
using UnityEngine;

public class Suspension : MonoBehaviour
{
    const int SPRING = 1100;
    ConfigurableJoint cj;

    void Awake()
    {
        cj = GetComponent<ConfigurableJoint>();
        cj.targetPosition = new Vector3(0, 0.06f, 0);
        JointDrive jd = cj.yDrive;
        // The spring is divided by the solver iteration count; with 6 iterations, for example, it
        // is about 1833.
        jd.positionSpring = 11000f / Physics.solverIterationCount;
        cj.yDrive = jd;
        rigidbody.mass = 7.7f;
		
		int i;
		Transform trans = null;
		// If no child has a DriveTrain, trans is left at the last child examined.
		for ( i = 0; i < transform.childCount; i++ )
		{
			trans = transform.GetChild(i);
			DriveTrain wheel = trans.GetComponent<DriveTrain>();
			if ( wheel != null )
				break;
		}

		GameObject go = new GameObject();
		go.transform.name = "Proxy";
		// The proxy starts as a sibling, so the copied local position, rotation and scale give it
		// this object's world pose. Only then is it reparented under this object.
		go.transform.parent = transform.parent;
		go.transform.localPosition = transform.localPosition;
		go.transform.localRotation = transform.localRotation;
		go.transform.localScale = transform.localScale;

		Rigidbody rb = go.AddComponent<Rigidbody>();
		rb.mass = 16f;
		
		FixedJoint fj = go.AddComponent<FixedJoint>();
		fj.connectedBody = transform.rigidbody;
		
		ConfigurableJoint wj = trans.GetComponent<ConfigurableJoint>();
		wj.connectedBody = go.rigidbody;
		
		go.transform.parent = transform;
		trans.parent = go.transform;
    }

}
