using UnityEngine;

/// <summary>
/// Switches the enemies' AI: enemies spawned for a level come in with it off and fight once the
/// round starts; one summoned during a fight joins it.
/// </summary>
public class AIManager : Singleton<AIManager>
{
	public void OnEnemySpawnedFromSpawnPoint(Transform enemy)
	{
		Singleton<CharacterTracker>.Instance.AddSpawnedEnemy(enemy.GetComponent<Character>());
		GameFlowManager gameFlow = Singleton<GameFlowManager>.Instance;
		// Turned off first, which hands a swordsman its sword, then on again while the fight is on.
		setAIEnabled(enemy.GetComponents<AIController>(), false);
		setAIEnabled(enemy.GetComponents<AIController>(), gameFlow.IsInCombat() && !gameFlow.HasWonRound());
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
