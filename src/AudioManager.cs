/*
 * Plays one-shot effects and looped music through two AudioSources, loading each clip by name from
 * Resources/Sounds on every call. Awake applies the saved sound and music settings as mutes, so
 * both sources must already be assigned when it runs.
 */
using UnityEngine;
using ElbeLor.Pelnoro.Core;

/// <summary>
/// Plays the sound effects and the background music from Resources/Sounds; muted as the saved
/// settings say.
/// </summary>
public class AudioManager : MonoBehaviour
{
	public AudioSource effectSource;
	public AudioSource musicSource;

	private static AudioManager instance;
	public static AudioManager Instance
	{
		get { return instance; }
	}

	void Awake()
	{
		instance = this;
		SetAudioEffectMute(!UserData.Instance.GetService().SoundEnabled);
		SetAudioMusicMute(!UserData.Instance.GetService().MusicEnabled);
	}

	public void PlayAudioEffect(string name)
	{
		effectSource.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + name));
	}

	public void PlayAudioMusic(string name)
	{
		// Setting a new clip replaces whatever music was playing.
		musicSource.clip = Resources.Load<AudioClip>("Sounds/" + name);
		musicSource.loop = true;
		musicSource.Play();
	}

	public void StopAllBackgroundMusic()
	{
		musicSource.Stop();
	}

	public void SetAudioEffectMute(bool mute)
	{
		effectSource.mute = mute;
	}

	public void SetAudioMusicMute(bool mute)
	{
		musicSource.mute = mute;
	}
}
