/*
 * Loads the level list from a tab-separated text asset in Resources during Awake, tracks which
 * level is current, and builds that level in the scene. The current index is saved through
 * DataRepository under "CurrentLevelIndex" whenever it changes, and Initialize restores it.
 * SpawnCurrentLevel copies the index to _lastSpawnedIndex, so tag queries still describe the level
 * on screen after IncreaseCurrentLevel moves on.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LevelManager : Singleton<LevelManager>
{
	/// <summary>
	/// A value of -1 or lower means no override; 0 or more sets the index directly without loading
	/// or saving it.
	/// </summary>
	public int CurrentLevelOverride;
	public string PathUnderAssets;
	
	private List<LevelDescription> _levels;
	private Transform _currentLevelTransform;
	private int _currentLevelIndex;
	private int _lastSpawnedIndex;
	
	// ------------------------------------------------------------------------------------------
	// PUBLIC METHODS
	// ------------------------------------------------------------------------------------------
	public override void Awake()
	{
		base.Awake();
		parseLevelSpreadSheet();
	}
	
	public bool HasPassedFirstLevel()
	{
		return _currentLevelIndex > 0;
	}
	
	public int GetNumberOfLevelsWon()
	{
		return _currentLevelIndex;
	}
	
	public int GetLastSpawnedLevelIndex()
	{
		return _lastSpawnedIndex;
	}
	
	public LevelDescription GetCurrentLevelDescription()
	{
		// Past the last level the index equals _levels.Count, so null is returned instead of
		// indexing out of range.
		if (_currentLevelIndex < _levels.Count)
		{
			return _levels[_currentLevelIndex];
		}
		
		return null;
	}
	
	public LevelDescription GetLastSpawnedLevelDescription()
	{
		if (_lastSpawnedIndex < _levels.Count)
		{
			return _levels[_lastSpawnedIndex];
		}
		
		return null;
	}
	
	public void Initialize()
	{
		if (CurrentLevelOverride > -1)
		{
			_currentLevelIndex = CurrentLevelOverride;
		}
		else if (Singleton<DataRepository>.Instance.FileExists("CurrentLevelIndex"))
		{
			_currentLevelIndex = Singleton<DataRepository>.Instance.Load<int>("CurrentLevelIndex");
		}
		else
		{
			ResetCurrentLevelToStart();
		}
	}
	
	public void ResetCurrentLevelToStart()
	{
		_currentLevelIndex = 0;
		Singleton<DataRepository>.Instance.Save(_currentLevelIndex, "CurrentLevelIndex");
	}
	
	public void IncreaseCurrentLevel()
	{
		_currentLevelIndex++;
		Singleton<DataRepository>.Instance.Save(_currentLevelIndex, "CurrentLevelIndex");
	}
	
	public bool ShouldReturnToElevatorAfterVictory()
	{
		return !LastSpawnedLevelHasTag(LevelTags.GarbageEscape);
	}
	
	public bool LastSpawnedLevelHasTag(LevelTags tag)
	{
		LevelDescription description = GetLastSpawnedLevelDescription();
		if (description != null)
		{
			for (int i = 0; i < description.LevelTags.Count; i++)
			{
				if (description.LevelTags[i] == tag)
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	public bool HasPlayedAllLevels()
	{
		return _currentLevelIndex >= _levels.Count;
	}
	
	public void SpawnCurrentLevel()
	{
		_lastSpawnedIndex = _currentLevelIndex;
		
		// Indexing requires HasPlayedAllLevels to be false.
		LevelDescription levelDescription = _levels[_currentLevelIndex];
		
		Transform levelPrefab = Resources.Load<Transform>("Prefabs/Levels/" + levelDescription.PrefabName);
		_currentLevelTransform = Instantiate(levelPrefab);
		_currentLevelTransform.SetParent(Singleton<LevelSpecificWorldRoot>.Instance.transform, false);
		
		// Collected after the new prefab is instantiated so its points are included;
		// FindObjectsOfType returns only active objects, and every point is deactivated at the end
		// of this method.
		SpawnPoint[] allSpawnPoints = FindObjectsOfType<SpawnPoint>();

		Singleton<CharacterTracker>.Instance.ResetEnemySpawnedCount();
		
		
		for (int i = 0; i < levelDescription.EnemyCounts.Count; i++)
		{
			EnemyCount enemyCount = levelDescription.EnemyCounts[i];
			List<SpawnPoint> allSpawnPointsOfThisType = getSpawnPointsOfType(allSpawnPoints, enemyCount.EnemyType);
			for (int j = 0; j < enemyCount.Count; j++)
			{
				// Each chosen point is removed, so no two enemies of one type share a point; the
				// sheet must not ask for more enemies of a type than the level has points, since
				// indexing an empty list throws.
				int randomIndex = UnityEngine.Random.Range(0, allSpawnPointsOfThisType.Count);
				SpawnPoint spawnPoint = allSpawnPointsOfThisType[randomIndex];
				allSpawnPointsOfThisType.RemoveAt(randomIndex);
				
				Transform spawnedEnemy = Singleton<EnemyFactory>.Instance.SpawnEnemy(enemyCount.EnemyType, spawnPoint.transform.position, Singleton<ArenaLiftManager>.Instance.Lift.transform.position);
				Singleton<AIManager>.Instance.OnEnemySpawnedFromSpawnPoint(spawnedEnemy);
			}
		}
		
		
		for (int i = 0; i < allSpawnPoints.Length; i++)
		{
			allSpawnPoints[i].gameObject.SetActive(false);
		}
		
		if (levelDescription.ProgressTrigger != MetagameProgress.P0_None)
		{
			Singleton<GlobalEventManager>.Instance.Dispatch<MetagameProgress>(GlobalEvents.LevelSpawnedWithProgressTrigger, levelDescription.ProgressTrigger);
		}
	}
	
	private List<SpawnPoint> getSpawnPointsOfType(SpawnPoint[] allSpawnPoints, EnemyType enemyType)
	{
		// Upgraded variants use their base type's points: Swordsman2 and Swordsman3 use
		// Swordsman1, Bowman2 and Bowman3 use Bowman1, and MortarWalker uses SummonWalker.
		if (enemyType == EnemyType.Swordsman2 || enemyType == EnemyType.Swordsman3)
		{
			enemyType = EnemyType.Swordsman1;
		}
		
		if (enemyType == EnemyType.Bowman2 || enemyType == EnemyType.Bowman3)
		{
			enemyType = EnemyType.Bowman1;
		}

		if (enemyType == EnemyType.MortarWalker)
		{
			enemyType = EnemyType.SummonWalker;
		}
		
		
		List<SpawnPoint> spawnPoints = new List<SpawnPoint>();
		for (int i = 0; i < allSpawnPoints.Length; i++)
		{
			if (allSpawnPoints[i].EnemyType == enemyType)
			{
				spawnPoints.Add(allSpawnPoints[i]);
			}
		}
		
		return spawnPoints;
	}
	
	public void CleanUpLevel()
	{
		Transform levelRoot = Singleton<LevelSpecificWorldRoot>.Instance.transform;
		
		// Destroy takes effect at the end of the frame, so childCount stays the same during the
		// loop and every child is reached.
		for (int i = 0; i < levelRoot.childCount; i++)
		{
			Destroy(levelRoot.GetChild(i).gameObject);
		}
	}

	// ------------------------------------------------------------------------------------------
	// PRIVATE METHODS
	// ------------------------------------------------------------------------------------------
	private void parseLevelSpreadSheet()
	{
		string textWithTabs = (Resources.Load(PathUnderAssets) as TextAsset).text;
		// Splitting on each newline character turns a Windows line break into an extra empty
		// entry, which the blank-line check skips; row 0 is a header and is never read.
		string[] lines = textWithTabs.Split(Environment.NewLine.ToCharArray());
		
		_levels = new List<LevelDescription>();

		LevelDescription level = null;

		for (int i = 1; i < lines.Length; i++)
		{
			if (lines[i].Trim().Length == 0)
			{
				continue;
			}

			// Every non-blank row needs at least six tab-separated columns, because columns 0 to 5
			// are read unconditionally.
			string[] columns = lines[i].Split("\t".ToCharArray());

			// A filled first column starts a new level, and following rows with an empty first
			// column add enemies or tags to it: rows "1, X, Swordsman1, 3" then ", , Bowman1, 2"
			// give one level with two enemy entries.
			if (!string.IsNullOrEmpty(columns[0].Trim()))
			{
				level = new LevelDescription();
				level.EnemyCounts = new List<EnemyCount>();
				level.LevelTags = new List<LevelTags>();
				_levels.Add(level);
			}
			
			if (!string.IsNullOrEmpty(columns[1].Trim()))
			{
				level.PrefabName = columns[1].Trim();
			}
			
			if (!string.IsNullOrEmpty(columns[2].Trim()))
			{
				EnemyCount enemyCount = new EnemyCount();
				level.EnemyCounts.Add(enemyCount);
				enemyCount.EnemyType = (EnemyType)Enum.Parse(typeof(EnemyType), columns[2].Trim());
				enemyCount.Count = int.Parse(columns[3].Trim());
			}
			
			if (!string.IsNullOrEmpty(columns[4].Trim()))
			{
				level.ProgressTrigger = (MetagameProgress)Enum.Parse(typeof(MetagameProgress), columns[4].Trim());
			}

			if (!string.IsNullOrEmpty(columns[5].Trim()))
			{
				string[] tags = columns[5].Trim().Split(',');
				for (int j = 0; j < tags.Length; j++)
				{
					level.LevelTags.Add((LevelTags)Enum.Parse(typeof(LevelTags), tags[j]));
				}
			}
		}
	}
}
