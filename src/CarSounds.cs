/*
 * Plays a looping engine sound whose pitch and volume follow a smoothed drive speed, plus one-shot
 * impact and crash sounds on a second AudioSource. Wheels report speeds through SetDriveSpeed
 * during the frame. LateUpdate then eases the saved speed toward the highest reported value and
 * clears it for the next frame. DriveTrain sends impact and wheel-break messages by
 * SendMessageUpwards.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class CarSounds : MonoBehaviour {
	
	public AudioClip[] suspensionSounds;
	public AudioClip engineStart;
	public AudioClip[] engineSounds;
	public AudioClip[] crashSounds;
	
	float lastPlayTime;
	
	AudioSource audioEngine;
	AudioSource audioOther;
	float newDriveSpeed = 0;
	float saveDriveSpeed = 0;
	
	IEnumerator ResumeEngineSound() {
		yield return null;
		if (audioEngine) {
			audioEngine.Play();
		}
	}
	
	void OnApplicationPause() {
		StartCoroutine(ResumeEngineSound());
	}
	
	void PlayImpact(float volume) {
		if (!GameOptions.sounds) {
			return;
		}
		// Impacts play at most once every 0.05 seconds of level time, however many wheels hit in
		// that span.
		if (lastPlayTime < Time.timeSinceLevelLoad) {
			lastPlayTime = Time.timeSinceLevelLoad + 0.05f;
			audioOther.PlayOneShot(suspensionSounds[Random.Range(0,suspensionSounds.Length)],volume);
		}
	}
	
	void PlayCrash() {
		if (!GameOptions.sounds) {
			return;
		}
		audioOther.PlayOneShot(crashSounds[Random.Range(0,crashSounds.Length)]);
	}
	
	void BreakWheel() {
		PlayCrash();	
	}
	
	void Start() {
		audioEngine = audio;
		audioOther = gameObject.AddComponent<AudioSource>();
		audioOther.loop = false;
		audioOther.playOnAwake = false;
		audioOther.rolloffMode = AudioRolloffMode.Linear;
		
		newDriveSpeed = 0;
		saveDriveSpeed = 0;
		
		StartCoroutine(PlayEngine());
	}
	
	IEnumerator PlayEngine() {
		audioEngine.clip = engineSounds[0];
		audioEngine.Play();
		while (true) {
			// Speed is normalised against 45; speed 45 gives pitch 0.4 and volume 1.0, and speed 0
			// gives pitch 0.1 and volume 0.75.
			float f = saveDriveSpeed / 45;
			audioEngine.pitch = 0.1f + f*f*0.3f;
			if (!GameOptions.sounds) {
				audioEngine.volume = 0;
			} else {
				audioEngine.volume = 0.75f+ 0.25f *((f < 1)? f:1);
			}
			yield return null;
		}
	}
	
	public float GetDriveSpeed() {
		return saveDriveSpeed;
	}
	
	void SetDriveSpeed(float f) {
		// Keeps the largest value reported by any wheel in the current frame.
		if (newDriveSpeed < f) {
			newDriveSpeed = f;
		}
	}
	
	void LateUpdate() {
		if (newDriveSpeed > saveDriveSpeed) {
			// Rising speed closes 0.9 of the gap per second and falling speed 0.97, each scaled by
			// frame time.
			saveDriveSpeed += (newDriveSpeed - saveDriveSpeed) * 0.9f *Time.deltaTime;
		} else {
			saveDriveSpeed += (newDriveSpeed - saveDriveSpeed) * 0.97f *Time.deltaTime;
		}
		// Clearing here means a frame with no reports eases the saved speed toward zero.
		newDriveSpeed = 0;
	}
}
