using UnityEngine;

/// <summary>
/// Switches the enemies' AI: enemies come in with it off and fight once the round starts.
/// </summary>
public class AIManager : Singleton<AIManager>
{
	private bool _isEnemyAIActive;

	/// <summary>
	/// A spawned enemy counts for the level, and its AI follows the round: off before it starts.
	/// </summary>
	public void OnEnemySpawnedFromSpawnPoint(Transform enemy)
	{
		Singleton<CharacterTracker>.Instance.AddSpawnedEnemy(enemy.GetComponent<Character>());
		AIController[] controllers = enemy.GetComponents<AIController>();
		for (int i = 0; i < controllers.Length; i++)
		{
			controllers[i].enabled = _isEnemyAIActive;
		}
	}

	public void ActivateEnemyAI()
	{
		setEnemyAIActive(true);
	}

	public void DeactivateEnemyAI()
	{
		setEnemyAIActive(false);
	}

	private void setEnemyAIActive(bool isActive)
	{
		_isEnemyAIActive = isActive;
		AIController[] controllers = FindObjectsOfType<AIController>();
		for (int i = 0; i < controllers.Length; i++)
		{
			controllers[i].enabled = isActive;
		}
	}
}
