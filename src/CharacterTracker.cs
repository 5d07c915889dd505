using System.Collections.Generic;
using UnityEngine;

public class CharacterTracker : Singleton<CharacterTracker>
{
	/// <summary>
	/// Null when there is no player.
	/// </summary>
	public Transform GetPlayerTransform()
	{
		return null;
	}

	public FirstPersonMover GetPlayer()
	{
		return null;
	}

	public void SetPlayer(FirstPersonMover player)
	{
	}

	public bool HasLivingEnemies()
	{
		return false;
	}

	public void ResetEnemySpawnedCount()
	{
	}

	public List<FirstPersonMover> GetLivingUprightCharactersAround(Vector3 position, float radius)
	{
		return new List<FirstPersonMover>();
	}

	/// <summary>
	/// Angle is relative to the character's facing: 0 ahead, -90 left, 90 right.
	/// </summary>
	public FirstPersonMover GetLivingUprightCharacterInDirection(FirstPersonMover character, float maxDistance, float angle)
	{
		return null;
	}
}
