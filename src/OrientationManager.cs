/*
 * Keeps the screen in one of the two landscape orientations. It follows the device when it turns
 * to LandscapeLeft or LandscapeRight and keeps the last landscape for portrait or flat readings. A
 * landscape change is recorded at once, and the screen orientation is applied after the device has
 * stayed ORIENT_MIN_DELAY seconds in it. Each change also resets the frame counter behind the
 * alternating autorotate flags in WorkaroundForUnityBug. bFirstTime is static, so the initial
 * setup runs once per process rather than once per instance.
 */
using System.Collections;
using UnityEngine;

public class OrientationManager : MonoBehaviour
{
	static bool bFirstTime = true;
	const float ORIENT_MIN_DELAY = 0.25f;
	
	public static DeviceOrientation currentDeviceOrientation;
	float timeInThisOrientation;
	int framesInThisOrientation;
	
	public void SetViewOrientation()
	{
		if ( currentDeviceOrientation == DeviceOrientation.LandscapeLeft )
		{
			iPhoneSettings.screenOrientation = iPhoneScreenOrientation.LandscapeLeft;
		}
		else if ( currentDeviceOrientation == DeviceOrientation.LandscapeRight )
		{
			iPhoneSettings.screenOrientation = iPhoneScreenOrientation.LandscapeRight;
		}
	}
	
	public IEnumerator ReapplyOrientation()
	{
		// The one-frame wait after a pause or resume delays the counter reset, which makes the
		// three-frame workaround run again.
		yield return null;
		
		framesInThisOrientation = 0;
	}

	public void SetDeviceOrientation( DeviceOrientation orientation )
	{
		framesInThisOrientation = 0;
		
		currentDeviceOrientation = orientation;
		iPhoneKeyboard.autorotateToLandscapeLeft = ( orientation == DeviceOrientation.LandscapeLeft );
		iPhoneKeyboard.autorotateToLandscapeRight = (orientation == DeviceOrientation.LandscapeRight );
		iPhoneKeyboard.autorotateToPortrait = false;
		iPhoneKeyboard.autorotateToPortraitUpsideDown = false;
	}
	
	public void WorkaroundForUnityBug()
	{
			// workaround for unity bug, after setting viewOrientation = full landscape, the app toggles to the wrong landscape state
			// seems to occur for 3 frames
			
			if ( framesInThisOrientation < 3 )
			{
				// The flags flip every frame. On counts 0 and 2 both are inverted from the current
				// orientation, and on count 1 they match it. After count 2 the function stops
				// changing them.
				iPhoneKeyboard.autorotateToLandscapeLeft = ( currentDeviceOrientation == DeviceOrientation.LandscapeLeft ) ^ ((framesInThisOrientation % 2) == 0);
				iPhoneKeyboard.autorotateToLandscapeRight = ( currentDeviceOrientation == DeviceOrientation.LandscapeRight ) ^ ((framesInThisOrientation % 2) == 0);
				iPhoneKeyboard.autorotateToPortrait = false;
				iPhoneKeyboard.autorotateToPortraitUpsideDown = false;
				framesInThisOrientation++;
			}
	}
	
	public void UpdateDeviceOrientation()
	{
		if ( bFirstTime )
		{
			bFirstTime = false;
			// Starting at the delay limit skips the Update wait, since SetViewOrientation runs
			// right below.
			timeInThisOrientation = ORIENT_MIN_DELAY;
			if ( Input.deviceOrientation == DeviceOrientation.LandscapeLeft
				|| Input.deviceOrientation == DeviceOrientation.LandscapeRight )
			{
				SetDeviceOrientation(Input.deviceOrientation);
			}
			else
			{
				// A portrait or flat device at startup falls back to LandscapeRight.
				SetDeviceOrientation(DeviceOrientation.LandscapeRight);
			}
			SetViewOrientation();
		}
		else if ( Input.deviceOrientation == DeviceOrientation.LandscapeLeft 
			|| Input.deviceOrientation == DeviceOrientation.LandscapeRight )
		{
			// Resetting the timer makes Update wait ORIENT_MIN_DELAY (0.25 s, about 15 frames at
			// 60 fps) before applying the new view.
			timeInThisOrientation = 0f;
			SetDeviceOrientation(Input.deviceOrientation);
		}
	}
    void OnApplicationPause()
    {
        StartCoroutine(ReapplyOrientation());
    }

    // Use this for initialization
    public void Start ()
	{
		UpdateDeviceOrientation();
	}
	
	// Update is called once per frame
	public void Update ()
	{
		// currentDeviceOrientation only holds landscape values, so this check is true every frame
		// while the device is portrait or flat. UpdateDeviceOrientation then changes nothing.
		if ( currentDeviceOrientation != Input.deviceOrientation )
		{
			UpdateDeviceOrientation();
		}
		
		if ( timeInThisOrientation < ORIENT_MIN_DELAY )
		{
			timeInThisOrientation += Time.deltaTime;
			if ( timeInThisOrientation >= ORIENT_MIN_DELAY )
			{
				SetViewOrientation();
			}
		}
		
		WorkaroundForUnityBug();
	}
	
}
