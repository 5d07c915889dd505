using System.Collections.Generic;
using UnityEngine;

public class GarbageManager : Singleton<GarbageManager>
{
	public void OnRobotKilled()
	{
	}

	public List<GarbageTarget> GetUnclaimedGarbageAround(Vector3 position, float radius)
	{
		return new List<GarbageTarget>();
	}

	public void DestroyAllGarbage()
	{
	}

	public void MoveUnclaimedGarbageToGarbageRoom()
	{
	}

	public void ResetGarbageDoors()
	{
	}

	public void ScheduleGarbageCollection()
	{
	}
}
