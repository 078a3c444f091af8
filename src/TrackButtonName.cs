using UnityEngine;

public class TrackButtonName : MonoBehaviour
{

	void ShowTrackName()
	{
		PackedSprite sprite = GetComponent<PackedSprite>();
		if ( (bool) sprite )
		{
			sprite.Hide(false);
		}
	}
	
	void HideTrackName()
	{
		PackedSprite sprite = GetComponent<PackedSprite>();
		if ( (bool) sprite )
		{
			sprite.Hide(true);
		}
	}
}
