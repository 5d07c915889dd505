using UnityEngine;

/// <summary>
/// Switches the enemies' AI: enemies from spawn points come in with it off and fight once the round
/// starts.
/// </summary>
public class AIManager : Singleton<AIManager>
{
	public void OnEnemySpawnedFromSpawnPoint(Transform enemy)
	{
		Singleton<CharacterTracker>.Instance.AddSpawnedEnemy(enemy.GetComponent<Character>());
		setAIEnabled(enemy.GetComponents<AIController>(), false);
	}

	public void ActivateEnemyAI()
	{
		setAIEnabled(FindObjectsOfType<AIController>(), true);
	}

	public void DeactivateEnemyAI()
	{
		setAIEnabled(FindObjectsOfType<AIController>(), false);
	}

	private void setAIEnabled(AIController[] controllers, bool isEnabled)
	{
		for (int i = 0; i < controllers.Length; i++)
		{
			controllers[i].enabled = isEnabled;
		}
	}
}
