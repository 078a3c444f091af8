using UnityEngine;
using System.Collections;

/// <summary>
/// Opens the main menu only when the text downloaded from url is exactly "ok"; otherwise it prints
/// the text and stays.
/// </summary>
public class LoaderVerify : MonoBehaviour
{
	public string url = "http://www.gamestudio.example/public/ok/st.txt";

	IEnumerator Start()
	{
		print(url);
		
		// Start a download of the given URL
		WWW www = new WWW (url);
		
		// Wait for download to complete
		yield return www;
		
		string s = www.text;

		if ( s == "ok")
		{
			Application.LoadLevel("MainMenu");
		}
		else
		{
			print(s);
		}
	}
}
