/*
 * Applies player settings to game audio: sound controls the listener volume, music controls the
 * music source's mute, and settings changes are followed while the component is enabled. Switching
 * clips fades the current one out, then starts the new one at musicVolume.
 */
using System.Collections;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public AudioSource musicSource;
	public float musicVolume;
	public float volumeFadeSpeed = 1;

	public void SwitchMusic(AudioClip clip)
	{
		if (musicSource.clip != clip) {
			// Stops any unfinished fade, so only the most recently requested clip is applied.
			StopAllCoroutines();
			StartCoroutine(SwitchMusicClip(clip));
		}
	}

	private IEnumerator SwitchMusicClip(AudioClip clip)
	{
		while (true) {
			yield return new WaitForEndOfFrame();
			// A full fade takes volumeFadeSpeed seconds. For example, musicVolume 0.8 and speed 1
			// at 60 fps lower the volume by about 0.013 per frame, reaching 0 after roughly a
			// second; this relies on AudioSource clamping volume at zero.
			musicSource.volume -= Time.unscaledDeltaTime / volumeFadeSpeed * musicVolume;
			if (musicSource.volume == 0) {
				musicSource.clip = clip;
				musicSource.volume = musicVolume;
				musicSource.Play();
				break;
			}
		}
	}

	void UpdateState(Settings settings)
	{
		AudioListener.volume = settings.Sound ? 1 : 0;
		musicSource.mute = !settings.Music;
	}

	private void Awake ()
	{
		// Keeps music out of AudioListener.volume, so the sound setting does not silence it.
		musicSource.ignoreListenerVolume = true;
		UpdateState (User.Player.Settings);
	}
		
	void OnEnable()
	{
		UpdateState(User.Player.Settings);
		User.Player.Settings.updated += UpdateState;
		musicSource.Play();
	}
	
	void OnDisable()
	{
		User.Player.Settings.updated -= UpdateState;
		musicSource.Stop();
	}

	void OnApplicationFocus(bool focusStatus)
	{
		musicSource.mute = !focusStatus;
		AudioListener.pause = !focusStatus;
		// Regaining focus reapplies settings, because the line above unmuted music regardless of
		// the music setting.
		if (focusStatus) {
			UpdateState(User.Player.Settings);
		}
	}
}
