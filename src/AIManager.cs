using UnityEngine;

public class AIManager : Singleton<AIManager>
{
	public void OnEnemySpawnedFromSpawnPoint(Transform enemy)
	{
	}

	public void ActivateEnemyAI()
	{
	}

	public void DeactivateEnemyAI()
	{
	}
}
