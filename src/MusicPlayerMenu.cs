/*
 * Loops through every clip in musicLevels in order. It waits each clip's length before moving on
 * and wraps back to index 0 after the last clip. Start launches the loop, and SetLevel starts it
 * at clip 0 whenever none is running.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicPlayerMenu : MonoBehaviour
{
    const int MUSICLEVEL_DONE = -1;
    const int MUSICLEVEL_DIVE = 7;
    const int MUSICLEVEL_BANG = 8;
    const float LATENCY = 0f;

    int nowPlaying;
	
    public AudioClip[]	musicLevels;
    bool playing;

    public void Start()
    {
        SetLevel(0);
    }


    public void SetLevel(int i)
    {
        if ( ! playing )
        {
            StartCoroutine(PlayMusic(0));
        }
    }

    public IEnumerator PlayMusic(int i)
    {
        playing = true;
        nowPlaying = i;
        while (true)
        {
            audio.clip = musicLevels[nowPlaying];
            audio.Play();
			
            // The loop never exits, so playing stays true and later SetLevel calls start nothing.
            yield return new WaitForSeconds(Mathf.Clamp(audio.clip.length, 0, 1000));
            nowPlaying++;
			if ( nowPlaying >= musicLevels.Length )
			{
				nowPlaying = 0;
			}
        }
    }
}
