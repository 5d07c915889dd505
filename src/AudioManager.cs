using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
	public void Initialize()
	{
	}

	public WorldAudioSource PlayClipAtTransform(AudioClipDefinition clip, Transform target, float delay, bool loop)
	{
		return null;
	}

	public void PlayClipAtTransform(AudioClipDefinition[] clips, Transform target, float delay, bool loop)
	{
	}

	public void PlayClipAtPosition(AudioClipDefinition[] clips, Vector3 position, float delay, bool loop)
	{
	}

	public void PlayClipGlobal(AudioClipDefinition clip, float delay = 0f)
	{
	}

	public void PlayMusicClip(AudioClipDefinition clip)
	{
	}

	public void PlayMusicClip(AudioClipDefinition[] clips)
	{
	}

	public void StopMusic()
	{
	}
}
