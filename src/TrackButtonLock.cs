using UnityEngine;

public class TrackButtonLock : MonoBehaviour
{
	public int trackID;
	
	void UnlockTrack()
	{
		PackedSprite sprite = GetComponent<PackedSprite>();
		// The if uses Unity's object test, so a missing or destroyed sprite is
		// skipped.
		if ( sprite )
		{
			// Here the sprite is the lock overlay, so unlocking hides it.
			sprite.Hide(true);
		}
	}
	
	void LockTrack()
	{
		PackedSprite sprite = GetComponent<PackedSprite>();
		if ( sprite )
		{
			sprite.Hide(false);
		}
	}
	
	void UnlockTrackById( int i )
	{
		if ( i != trackID )
			return;
		
		UnlockTrack();
	}
	
	void LockTrackById( int i )
	{
		if ( i != trackID )
			return;
		
		LockTrack();
	}
}
