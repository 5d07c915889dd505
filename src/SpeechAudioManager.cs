using UnityEngine;

public class SpeechAudioManager : Singleton<SpeechAudioManager>
{
	public void Initialize()
	{
	}

	public bool IsAnyoneSpeaking()
	{
		return false;
	}

	/// <summary>
	/// Callers count on a source for every speech name they use (EnemySpeaker).
	/// </summary>
	public WorldAudioSource PlayClipAtTransform(string speechName, Transform target, float delay)
	{
		return null;
	}

	public void PlaySequence(string sequenceName)
	{
	}

	public void PlaySequence(string sequenceName, bool interrupt, float delay)
	{
	}

	public void PlayOneOffAudioClip(string clipName)
	{
	}

	public bool HasSpeechWithNameVariant(string sequenceName)
	{
		return false;
	}

	public int GetMinListenCountOfSequence(string sequenceName)
	{
		return 0;
	}
}
