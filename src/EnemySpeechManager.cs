/*
 * Counts enemy lines now playing; speech is allowed only when that count is zero and
 * SpeechAudioManager reports nobody speaking.
 */
using UnityEngine;

public class EnemySpeechManager : Singleton<EnemySpeechManager>
{
	private int _speakerCount;
	
	public void OnSpeechStarted()
	{
		_speakerCount++;
	}
	
	public void OnSpeechEnded()
	{
		_speakerCount--;
	}
	
	public bool IsGoodTimeToSpeak()
	{
		return (_speakerCount == 0 && !Singleton<SpeechAudioManager>.Instance.IsAnyoneSpeaking());
	}
}
