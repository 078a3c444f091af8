/*
 * Reads every touch each frame. A touch in the right 40% of the screen sets gas from its height
 * (near 1 at the bottom, near 0 at the top), and a touch in the left 40% brakes fully.
 */
using UnityEngine;

public class GasBrake : MonoBehaviour
{
	public GasController gc;

	void Start()
	{
		Input.multiTouchEnabled = true;
	}
	
	void Update() 
	{
		float b = 0.0f;
		// Gas restarts at 0 each frame, so lifting the finger stops throttle. With several
		// right-side touches, the last one processed wins.
		gc.SetGas(0.0f);
		if (Input.touchCount > 0) 
		{
			for (int i = 0; i < Input.touchCount; i++) 
			{
				Touch t = Input.GetTouch(i);
				if (t.phase == TouchPhase.Began || t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary) 
				{
					if ( t.position.x > Screen.width * 0.6f )
					{
						gc.SetGas(1.0f-t.position.y / Screen.height);
					}
					else if ( t.position.x < Screen.width * 0.4f )
					{
						b = 1.0f;
					}
				}
			}
		}
		
		gc.SetBrake(b);
	}
}
