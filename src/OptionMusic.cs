/*
 * Sets its audio source to full volume when the "music" option is nonzero and to silence
 * otherwise. This happens on Awake and whenever HandleOptionChanged names "music".
 */
using UnityEngine;

public class OptionMusic : MonoBehaviour 
{
	void UpdateProperty()
	{
		int music = GameOptions.GetIntProperty("music");
		if ( music != 0 )
		{
			audio.volume = 1.0f;
		}
		else
		{
			audio.volume = 0.0f;
		}
	}
	
	void HandleOptionChanged(string s)
	{
		if ( s == "music" )
		{
			UpdateProperty();
		}
	}

	void Awake()
	{
		UpdateProperty();
	}
}
