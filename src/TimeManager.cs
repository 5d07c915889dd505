using UnityEngine;

/// <summary>
/// Slow motion: the time scale is set for a span of real time, then restored.
/// </summary>
public class TimeManager : Singleton<TimeManager>
{
	private float _restoreTime = -1f;

	public void SetTimeScaleForSeconds(float timeScale, float seconds)
	{
		Time.timeScale = timeScale;
		_restoreTime = Time.unscaledTime + seconds;
	}

	private void Update()
	{
		if (_restoreTime >= 0f && Time.unscaledTime >= _restoreTime)
		{
			Time.timeScale = 1f;
			_restoreTime = -1f;
		}
	}
}
