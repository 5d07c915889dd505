using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cleans the arena after a win: garbage robots come in through the garbage doors and carry the
/// garbage to the chute. What still lies about when the lift comes back goes to the garbage room,
/// and all of it is destroyed while the lift goes up.
/// </summary>
public class GarbageManager : Singleton<GarbageManager>
{
	public GarbageRobot GarbageRobotPrefab;
	public Transform[] GarbageDoors;
	public Transform GarbageChute;
	public Transform GarbageRoom;
	public float WaitBeforeCollection;

	// When the robots come in; 0 while none are due.
	private float _collectionTime;

	private void Update()
	{
		if (_collectionTime > 0f && Time.time >= _collectionTime)
		{
			_collectionTime = 0f;
			sendRobots();
		}
	}

	public void ScheduleGarbageCollection()
	{
		_collectionTime = Time.time + WaitBeforeCollection;
	}

	/// <summary>
	/// Another robot comes for the garbage the dead one dropped.
	/// </summary>
	public void OnRobotKilled()
	{
		ScheduleGarbageCollection();
	}

	/// <summary>
	/// The pieces ready to collect that no robot carries or has claimed.
	/// </summary>
	public List<GarbageTarget> GetUnclaimedGarbageAround(Vector3 position, float radius)
	{
		List<GarbageTarget> garbage = getLyingGarbage();
		AIGarbageRobotController[] robots = FindObjectsOfType<AIGarbageRobotController>();
		garbage.RemoveAll(g => Vector3.Distance(g.transform.position, position) > radius || System.Array.Exists(robots, r => r.GetGarbageTarget() == g));
		return garbage;
	}

	/// <summary>
	/// Everything still lying about, claimed or not: the robots go with the level.
	/// </summary>
	public void MoveUnclaimedGarbageToGarbageRoom()
	{
		List<GarbageTarget> garbage = getLyingGarbage();
		for (int i = 0; i < garbage.Count; i++)
		{
			garbage[i].transform.position = GarbageRoom.position;
			garbage[i].State = GarbageState.InGarbageShute;
		}
	}

	public void DestroyAllGarbage()
	{
		GarbageTarget[] garbage = FindObjectsOfType<GarbageTarget>();
		for (int i = 0; i < garbage.Length; i++)
		{
			Destroy(garbage[i].gameObject);
		}
		Singleton<GlobalEventManager>.Instance.Dispatch(GlobalEvents.AllGarbageDestroyed);
	}

	/// <summary>
	/// Closes the doors: robots that were due no longer come.
	/// </summary>
	public void ResetGarbageDoors()
	{
		_collectionTime = 0f;
	}

	/// <summary>
	/// One robot a batch: a piece it claims and the pieces it will pick up along with it.
	/// </summary>
	private void sendRobots()
	{
		List<GarbageTarget> garbage = GetUnclaimedGarbageAround(Vector3.zero, float.MaxValue);
		while (garbage.Count > 0)
		{
			Vector3 position = garbage[0].transform.position;
			GarbageRobot robot = Instantiate(GarbageRobotPrefab);
			robot.transform.SetParent(Singleton<LevelSpecificWorldRoot>.Instance.transform, false);
			// It comes in through the door nearest to its batch.
			Transform door = GarbageDoors[0];
			for (int i = 1; i < GarbageDoors.Length; i++)
			{
				if (Vector3.Distance(GarbageDoors[i].position, position) < Vector3.Distance(door.position, position))
				{
					door = GarbageDoors[i];
				}
			}
			robot.transform.position = door.position;
			robot.GetComponent<AIGarbageRobotController>().SetGarbageTarget(garbage[0]);
			garbage.RemoveAll(g => Vector3.Distance(g.transform.position, position) <= robot.RadiusToPickUpGarbage);
		}
	}

	private List<GarbageTarget> getLyingGarbage()
	{
		List<GarbageTarget> garbage = new List<GarbageTarget>(FindObjectsOfType<GarbageTarget>());
		garbage.RemoveAll(g => g.State != GarbageState.ReadyToCollect || g.IsCarried());
		return garbage;
	}
}
