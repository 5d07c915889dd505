/*
 * Lets one enemy talk now and then without talking over others. After a random wait it tries its
 * idle line, and PlaySpeech plays any named line through SpeechAudioManager at the enemy's
 * transform. EnemySpeechManager's counter goes up when a line starts and down in onSpeechDone, so
 * each line makes exactly one of each call.
 */
using UnityEngine;

public class EnemySpeaker : MonoBehaviour
{
	public string IdleSpeechName;
	
	public MinMaxRange WaitBetweenIdleSpeak;
	
	private float _nextTimeToSpeakIdle;
	
	private bool _isSpeaking;
	
	// ------------------------------------------------------------------------------------------
	// UNITY METHODS
	// ------------------------------------------------------------------------------------------
	void Start()
	{
		_nextTimeToSpeakIdle = Time.time + WaitBetweenIdleSpeak.GetRandomValue();
	}

	void Update()
	{
		if (!_isSpeaking && Time.time > _nextTimeToSpeakIdle)
		{
			if (Singleton<EnemySpeechManager>.Instance.IsGoodTimeToSpeak())
			{
				PlaySpeech(IdleSpeechName);
			}
			else
			{
				// If the moment is bad, wait a fresh random interval instead of retrying every
				// frame.
				_nextTimeToSpeakIdle = Time.time + WaitBetweenIdleSpeak.GetRandomValue();
			}
		}
	}
	
	// ------------------------------------------------------------------------------------------
	// PUBLIC METHODS
	// ------------------------------------------------------------------------------------------
	public void PlaySpeechIfGoodTime(string speechName)
	{
		if (!_isSpeaking && Singleton<EnemySpeechManager>.Instance.IsGoodTimeToSpeak())
		{
			PlaySpeech(speechName);
		}
	}
	
	public void PlaySpeech(string speechName)
	{
		// A second call while a line plays is dropped, not queued.
		if (_isSpeaking)
		{
			return;
		}
		
		_isSpeaking = true;
		
		WorldAudioSource worldAudioSource = Singleton<SpeechAudioManager>.Instance.PlayClipAtTransform(speechName, transform, 0);
		// This callback is the only place that clears _isSpeaking and restarts the idle timer.
		worldAudioSource.SetDoneCallback(onSpeechDone);
		
		Singleton<EnemySpeechManager>.Instance.OnSpeechStarted();
	}
	
	// ------------------------------------------------------------------------------------------
	// PRIVATE METHODS
	// ------------------------------------------------------------------------------------------
	private void onSpeechDone()
	{
		_isSpeaking = false;
		
		_nextTimeToSpeakIdle = Time.time + WaitBetweenIdleSpeak.GetRandomValue();
		Singleton<EnemySpeechManager>.Instance.OnSpeechEnded();
	}
}
