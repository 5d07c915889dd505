using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The clones the player bought: spare bodies waiting in a row in the upgrade room, neutral until
/// the player dies and the next one takes over. Their number is saved under "NumClones".
/// </summary>
public class CloneManager : Singleton<CloneManager>
{
	public Transform SpareBodySpawnPoint;
	public Vector3 SpareBodySpacing;

	private List<FirstPersonMover> _spareBodies = new List<FirstPersonMover>();

	public void Initialize()
	{
		int numClones = Singleton<DataRepository>.Instance.Load<int>("NumClones");
		for (int i = 0; i < numClones; i++)
		{
			addSpareBody();
		}
		Singleton<GlobalEventManager>.Instance.AddEventListener<UpgradeDescription>(GlobalEvents.UpgradeCompleted, onUpgradeCompleted);
	}

	public void ResetData()
	{
		for (int i = 0; i < _spareBodies.Count; i++)
		{
			Destroy(_spareBodies[i].gameObject);
		}
		_spareBodies.Clear();
		saveData();
	}

	public void OnPlayerKilledClone()
	{
		_spareBodies.RemoveAll(spareBody => !spareBody.IsAlive());
		saveData();
	}

	public int GetNumClones()
	{
		return _spareBodies.Count;
	}

	public void ActivateNextCloneAfterWait(float wait)
	{
		Singleton<DelegateScheduler>.Instance.Schedule(activateNextClone, wait);
	}

	private void activateNextClone()
	{
		FirstPersonMover clone = _spareBodies[0];
		_spareBodies.RemoveAt(0);
		saveData();

		// The dead player's camera gives way to the clone's.
		Singleton<CharacterTracker>.Instance.GetPlayer().SetCameraEnabled(false);
		clone.IsNeutral = false;
		clone.GetComponent<PlayerInputController>().enabled = true;
		clone.SetCameraEnabled(true);
		Singleton<CharacterTracker>.Instance.SetPlayer(clone);
		clone.PlayCloneActivationAnimation();
		// The round goes on when the clone rides the lift up again.
		Singleton<ArenaLiftManager>.Instance.SetToUpgradeRoom();
	}

	private void onUpgradeCompleted(UpgradeDescription upgrade)
	{
		if (upgrade is CloneUpgrade)
		{
			addSpareBody();
			saveData();
		}
	}

	private void addSpareBody()
	{
		FirstPersonMover spareBody = Singleton<GameFlowManager>.Instance.SpawnPlayer(SpareBodySpawnPoint, true, false);
		spareBody.transform.position += _spareBodies.Count * SpareBodySpacing;
		spareBody.IsNeutral = true;
		spareBody.GetComponent<PlayerInputController>().enabled = false;
		spareBody.SetCameraEnabled(false);
		_spareBodies.Add(spareBody);
	}

	private void saveData()
	{
		Singleton<DataRepository>.Instance.Save(_spareBodies.Count, "NumClones");
	}
}
