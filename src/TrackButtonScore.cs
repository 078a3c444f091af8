/*
 * For a matching trackID, shows the stored value for that track as a time on the ClockDisplay and
 * broadcasts HideTrackName through the parent's hierarchy. Hiding reverses both steps.
 */
using UnityEngine;

public class TrackButtonScore : MonoBehaviour
{
	public int trackID;
	
	void ShowTrackScore(int i)
	{
		if ( i != trackID )
			return;
		
		int value = PlayerPrefs.GetInt("ValueScore"+trackID, 0);
		
		ClockDisplay cd = GetComponent<ClockDisplay>();
		if ( cd == null )
			return;

		// The stored integer is read as hundredths, so 1234 becomes 12.345.
		cd.SetTime( (value + 0.5f) * 0.01f );
        cd.ShowTime();
		
		transform.parent.BroadcastMessage("HideTrackName", SendMessageOptions.DontRequireReceiver);
	}
	
	void HideTrackScore(int i)
	{
		if ( i != trackID )
			return;
		
		ClockDisplay cd = GetComponent<ClockDisplay>();
		if ( cd == null )
			return;

		cd.HideTime();
		
		transform.parent.BroadcastMessage("ShowTrackName", SendMessageOptions.DontRequireReceiver);
	}
	
}
