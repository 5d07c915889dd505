using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Knows the player and the enemies spawned for the current level, and answers where characters are.
/// </summary>
public class CharacterTracker : Singleton<CharacterTracker>
{
	/// <summary>
	/// Within this angle of the asked direction a character counts as lying in that direction.
	/// </summary>
	public float DirectionTolerance = 45f;

	private FirstPersonMover _player;
	private List<Character> _spawnedEnemies = new List<Character>();

	/// <summary>
	/// Null when there is no player.
	/// </summary>
	public Transform GetPlayerTransform()
	{
		return _player != null ? _player.transform : null;
	}

	public FirstPersonMover GetPlayer()
	{
		return _player;
	}

	public void SetPlayer(FirstPersonMover player)
	{
		_player = player;
	}

	public void ResetEnemySpawnedCount()
	{
		_spawnedEnemies.Clear();
	}

	public void AddSpawnedEnemy(Character enemy)
	{
		_spawnedEnemies.Add(enemy);
	}

	public bool HasLivingEnemies()
	{
		for (int i = 0; i < _spawnedEnemies.Count; i++)
		{
			if (_spawnedEnemies[i] != null && _spawnedEnemies[i].IsAlive())
			{
				return true;
			}
		}
		return false;
	}

	public List<FirstPersonMover> GetLivingUprightCharactersAround(Vector3 position, float radius)
	{
		List<FirstPersonMover> found = new List<FirstPersonMover>();
		FirstPersonMover[] movers = FindObjectsOfType<FirstPersonMover>();
		for (int i = 0; i < movers.Length; i++)
		{
			if (movers[i].IsAlive() && !movers[i].HasFallenDown() && (movers[i].transform.position - position).magnitude <= radius)
			{
				found.Add(movers[i]);
			}
		}
		return found;
	}

	/// <summary>
	/// The nearest living, upright character within the distance that lies in the direction, an angle
	/// relative to the character's facing: 0 ahead, -90 left, 90 right. Spare bodies don't count.
	/// </summary>
	public FirstPersonMover GetLivingUprightCharacterInDirection(FirstPersonMover character, float maxDistance, float angle)
	{
		FirstPersonMover nearest = null;
		float nearestDistance = maxDistance;
		List<FirstPersonMover> movers = GetLivingUprightCharactersAround(character.transform.position, maxDistance);
		for (int i = 0; i < movers.Count; i++)
		{
			Vector3 diff = movers[i].transform.position - character.transform.position;
			float direction = Mathf.DeltaAngle(character.transform.eulerAngles.y + angle, WorldQueries.GetRotationYFromDirection(diff));
			if (movers[i] != character && !movers[i].IsNeutral && Mathf.Abs(direction) <= DirectionTolerance && diff.magnitude <= nearestDistance)
			{
				nearest = movers[i];
				nearestDistance = diff.magnitude;
			}
		}
		return nearest;
	}
}
