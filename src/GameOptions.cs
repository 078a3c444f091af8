/*
 * A static wrapper over PlayerPrefs. It maps lowercase property names to stored keys, such as
 * "sounds" to "Sounds". Init loads the four boolean flags once. SetIntProperty writes both
 * PlayerPrefs and the matching flag, while GetIntProperty always reads PlayerPrefs, so reads
 * reflect the stored value even before Init runs.
 */
using UnityEngine;

public class GameOptions : MonoBehaviour
{
	public static bool vibration = true;
	public static bool sounds = true;
	public static bool music = true;
	
	public static bool online = true;
	
	private static bool inited = false;
	
	public static void Init()
	{
		if ( !inited )
		{
			// A missing key defaults to 1, so these features start switched on.
			vibration = PlayerPrefs.GetInt("Vibration", 1) != 0;
			sounds = PlayerPrefs.GetInt("Sounds", 1) != 0;
			music = PlayerPrefs.GetInt("Music", 1) != 0;
			online = PlayerPrefs.GetInt("online", 1) != 0;
			inited = true;
		}
	}
	
	public static void SetIntProperty( string s, int i )
	{
		if ( s == "sounds" )
		{
			PlayerPrefs.SetInt("Sounds", i);
			// Any nonzero value, 2 for example, counts as on.
			sounds = i != 0;
		}
		else if ( s == "vibration" )
		{
			PlayerPrefs.SetInt("Vibration", i);
			vibration = i != 0;
		}
		else if ( s == "music" )
		{
			PlayerPrefs.SetInt("Music", i);
			music = i != 0;
		}
		else if ( s == "online" )
		{
			PlayerPrefs.SetInt("online", i);
			online = i != 0;
		}
		else if ( s == "HsStage" )
		{
			// HsStage and WorldPersonal have no static field and live only in PlayerPrefs.
			PlayerPrefs.SetInt("HsStage" , i);
		}
		else if ( s == "WorldPersonal" )
		{
			PlayerPrefs.SetInt("WorldPersonal" , i);
		}
	}
	
	public static int GetIntProperty( string s )
	{
		if ( s == "sounds" )
		{
			return PlayerPrefs.GetInt("Sounds", 1);
		}
		else if ( s == "vibration" )
		{
			return PlayerPrefs.GetInt("Vibration", 1);
		}
		else if ( s == "music" )
		{
			return PlayerPrefs.GetInt("Music", 1);
		}
		else if ( s == "HsStage" )
		{
			return PlayerPrefs.GetInt("HsStage" , 0);
		}
		else if ( s == "WorldPersonal" )
		{
			return PlayerPrefs.GetInt("WorldPersonal" , 0);
		}
		else if ( s == "online" )
		{
			return PlayerPrefs.GetInt("online", 1);
		}
		// Unknown names read as 0 here, and SetIntProperty ignores them.
		return 0;
	}
}
