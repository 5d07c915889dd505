using UnityEngine;

/// <summary>
/// After a won round, urges the player back to the lift with the "ReturnToElevator" speech if the
/// player is not in it once the wait has passed.
/// </summary>
public class ReturnToElevatorManager : Singleton<ReturnToElevatorManager>
{
	public float WaitBeforeSpeech;

	private bool _isTimerRunning;
	private float _speechTime;

	public void StopReturnSpeech()
	{
		_isTimerRunning = false;
	}

	public void StartReturnSpeechTimer()
	{
		_isTimerRunning = true;
		_speechTime = Time.time + WaitBeforeSpeech;
	}

	private void Update()
	{
		if (_isTimerRunning && Time.time >= _speechTime)
		{
			_isTimerRunning = false;
			if (!ArenaLiftManager.Instance.IsPlayerInLift())
			{
				SpeechAudioManager.Instance.PlaySequence("ReturnToElevator", false, 0f);
			}
		}
	}
}
