/*
 * Shows or hides the attached PackedSprite on ShowTrackName and HideTrackName; without a
 * PackedSprite both do nothing.
 */
using UnityEngine;

public class TrackButtonName : MonoBehaviour
{

	void ShowTrackName()
	{
		PackedSprite sprite = GetComponent<PackedSprite>();
		if ( sprite )
		{
			sprite.Hide(false);
		}
	}
	
	void HideTrackName()
	{
		PackedSprite sprite = GetComponent<PackedSprite>();
		if ( sprite )
		{
			sprite.Hide(true);
		}
	}
}
