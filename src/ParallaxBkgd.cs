using UnityEngine;

/// <summary>
/// Shifts a background by the distance its parent has moved on x, scaled by bkgdDistance over
/// worldDistance.
/// </summary>
public class ParallaxBkgd : MonoBehaviour 
{
	float originalX;
	Vector3 originalOffset;
	public float bkgdDistance;
	public float worldDistance;
	
	// Use this for initialization
	void Start () 
	{
		originalOffset = transform.localPosition;
		// localPosition and the parent's world x are both recorded here, so the first Update leaves
		// the position as it was.
		originalX = transform.parent.position.x;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// For example, moving 50 with worldDistance 100 and bkgdDistance 20 shifts the local x by
		// 10. A worldDistance of 0 divides by zero.
		float fRatio = (transform.parent.position.x - originalX) / worldDistance;
		
		Vector3 v = originalOffset;
		v.x += fRatio * bkgdDistance;
		transform.localPosition = v;
	}
}
