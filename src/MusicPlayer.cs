/*
 * Plays music clips chosen by an intensity level. A coroutine starts a clip for the current level
 * and waits out its length before choosing the next. SetMusicLevel maps a 0 to 1 value to a level
 * through the static singleton set in Awake. While the coroutine runs, SetLevel only changes
 * nextLevel, so a new level takes effect at the next clip boundary.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicPlayer : MonoBehaviour
{
    const int MUSICLEVEL_DONE = -1;
    const int MUSICLEVEL_DIVE = 7;
    const int MUSICLEVEL_BANG = 8;
    const float LATENCY = 0f;

    int nowPlaying;
    int nextLevel;

    public AudioClip[]	musicLevels;
    bool playing;
    
    int parity = 0;
	
		public void Start()
    {
        nowPlaying = MUSICLEVEL_DONE;
    }

    public static void SetMusicLevel(float n)
    {
        if (singleton != null)
        {
            // For example, n = 0 gives floor(7.1) = 7 (the dive), n = 0.5 gives floor(3.55) = 3,
            // and n = 1 gives 0.
            singleton.SetLevel(Mathf.FloorToInt((MUSICLEVEL_DIVE + 0.1f) * (1 - n)));
        }
    }

    public void SetLevel(int i)
    {
        parity = 0;
        nextLevel = i;
        if ( ! playing )
        {
            StartCoroutine(PlayMusic(i));
        }
    }

    public IEnumerator PlayMusic(int i)
    {
        playing = true;
        nextLevel = i;
        while (nextLevel != MUSICLEVEL_DONE)
        {
            // Levels 3 to 5 alternate between their own clip and the next one up. After SetLevel
            // resets parity, level 3 plays clip 4, then 3, then 4.
            if ( nextLevel >= 6 || nextLevel < 3)
            {
                nowPlaying = nextLevel;
            }
            else
            {
                parity = (parity == 0) ? 1 : 0;
                nowPlaying = nextLevel + parity;
            }
            
            audio.clip = musicLevels[nowPlaying];
            audio.Play();

            yield return new WaitForSeconds(Mathf.Clamp(audio.clip.length, 0, 1000));

            // The dive clip is always followed by the bang clip, after which the loop ends.
            // playing then turns false, so the next SetLevel starts a new coroutine.
            if (nowPlaying == MUSICLEVEL_DIVE)
            {
                nextLevel = MUSICLEVEL_BANG;
            }
            else if (nowPlaying == MUSICLEVEL_BANG)
            {
                nextLevel = MUSICLEVEL_DONE;
            }
        }
        playing = false;
    }
	
    static MusicPlayer singleton = null;
	
	public void Awake()
	{
		singleton = this;
	}
}
