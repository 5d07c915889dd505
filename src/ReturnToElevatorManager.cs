using UnityEngine;

public class ReturnToElevatorManager : Singleton<ReturnToElevatorManager>
{
	public void StopReturnSpeech()
	{
	}

	public void StartReturnSpeechTimer()
	{
	}
}
