/*
 * Plays each sound or music clip on a new GameObject that has an AudioSource and a
 * WorldAudioSource. Only the current music is held in _music. Sound sources are found again with
 * FindObjectsOfType when the sound volume changes, and the music is skipped there. Initialize must
 * be called first, or volume changes will not reach playing sources. A missing clip or an empty
 * array plays nothing and returns null.
 */
using UnityEngine;

/// <summary>
/// Plays sounds and music, each on its own WorldAudioSource. One music plays at a time. Volumes
/// follow the settings.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
	private WorldAudioSource _music;

	public void Initialize()
	{
		GlobalEventManager.Instance.AddEventListener(GlobalEvents.SoundVolumeChanged, onSoundVolumeChanged);
		GlobalEventManager.Instance.AddEventListener(GlobalEvents.MusicVolumeChanged, onMusicVolumeChanged);
	}

	public WorldAudioSource PlayClipAtTransform(AudioClipDefinition clip, Transform target, float delay, bool loop)
	{
		return play(clip, target, target.position, delay, loop, SettingsManager.Instance.GetSoundVolume());
	}

	public WorldAudioSource PlayClipAtTransform(AudioClipDefinition[] clips, Transform target, float delay, bool loop)
	{
		return PlayClipAtTransform(pickRandom(clips), target, delay, loop);
	}

	public WorldAudioSource PlayClipAtPosition(AudioClipDefinition[] clips, Vector3 position, float delay, bool loop)
	{
		return play(pickRandom(clips), null, position, delay, loop, SettingsManager.Instance.GetSoundVolume());
	}

	public WorldAudioSource PlayClipGlobal(AudioClipDefinition clip, float delay = 0f)
	{
		return play(clip, null, Vector3.zero, delay, false, SettingsManager.Instance.GetSoundVolume());
	}

	public void PlayMusicClip(AudioClipDefinition clip)
	{
		// Stopping first is what keeps at most one music source playing.
		StopMusic();
		_music = play(clip, null, Vector3.zero, 0f, true, SettingsManager.Instance.GetMusicVolume());
	}

	public void PlayMusicClip(AudioClipDefinition[] clips)
	{
		PlayMusicClip(pickRandom(clips));
	}

	public void StopMusic()
	{
		if (_music != null)
		{
			_music.StopPlaying();
			_music = null;
		}
	}

	private AudioClipDefinition pickRandom(AudioClipDefinition[] clips)
	{
		if (clips == null || clips.Length == 0)
		{
			return null;
		}
		// Random.Range with int bounds leaves out the maximum, so every index from 0 to Length - 1
		// can be picked.
		return clips[Random.Range(0, clips.Length)];
	}

	/// <summary>
	/// Null when there is no clip to play.
	/// </summary>
	private WorldAudioSource play(AudioClipDefinition clip, Transform target, Vector3 position, float delay, bool loop, float volume)
	{
		// Null from pickRandom or a definition with no clip ends here, so callers must handle a
		// null result.
		if (clip == null || clip.Clip == null)
		{
			return null;
		}

		GameObject sourceObject = new GameObject(clip.Clip.name);
		sourceObject.transform.position = position;
		AudioSource audioSource = sourceObject.AddComponent<AudioSource>();
		audioSource.clip = clip.Clip;
		audioSource.outputAudioMixerGroup = clip.MixerGroup;
		audioSource.loop = loop;
		audioSource.volume = volume;
		WorldAudioSource source = sourceObject.AddComponent<WorldAudioSource>();
		// A null target is passed for positional and global clips, so only PlayClipAtTransform
		// hands the source a transform.
		source.Play(target, delay);
		return source;
	}

	private void onSoundVolumeChanged()
	{
		foreach (WorldAudioSource source in FindObjectsOfType<WorldAudioSource>())
		{
			// Without this check, a sound volume change would also set the music to the sound
			// volume.
			if (source != _music)
			{
				source.GetComponent<AudioSource>().volume = SettingsManager.Instance.GetSoundVolume();
			}
		}
	}

	private void onMusicVolumeChanged()
	{
		if (_music != null)
		{
			_music.GetComponent<AudioSource>().volume = SettingsManager.Instance.GetMusicVolume();
		}
	}
}
