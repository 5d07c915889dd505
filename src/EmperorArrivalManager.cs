using UnityEngine;

/// <summary>
/// Moves the story on to the progress of a level that triggers it when that level is spawned, and
/// shows or hides the emperor's battle cruiser.
/// </summary>
public class EmperorArrivalManager : Singleton<EmperorArrivalManager>
{
	public GameObject BattleCruiser;

	public void Initialize()
	{
		Singleton<GlobalEventManager>.Instance.AddEventListener<MetagameProgress>(GlobalEvents.LevelSpawnedWithProgressTrigger, onLevelSpawnedWithProgressTrigger);
	}

	public void SetBattleCruiserVisible(bool isVisible)
	{
		BattleCruiser.SetActive(isVisible);
	}

	private void onLevelSpawnedWithProgressTrigger(MetagameProgress progress)
	{
		Singleton<MetagameProgressManager>.Instance.SetProgress(progress);
	}
}
