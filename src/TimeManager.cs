using UnityEngine;

public class TimeManager : Singleton<TimeManager>
{
	public void SetTimeScaleForSeconds(float timeScale, float seconds)
	{
	}
}
