using UnityEngine;

public class CloneManager : Singleton<CloneManager>
{
	public void Initialize()
	{
	}

	public void ResetData()
	{
	}

	public void OnPlayerKilledClone()
	{
	}

	public int GetNumClones()
	{
		return 0;
	}

	public void ActivateNextCloneAfterWait(float wait)
	{
	}
}
