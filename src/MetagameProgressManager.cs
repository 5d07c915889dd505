/*
 * Keeps story progress, the count of escaped humans and a first-win flag in one MetagameData
 * object saved through DataRepository under "MetagameData". Initialize must run first, since it
 * loads the saved object or creates and saves a fresh one, and every other method reads _data.
 * Each change is written out at once.
 */
using UnityEngine;

public class MetagameProgressManager : Singleton<MetagameProgressManager>
{
	public int NumEscapedHumansForFinalBattle;

	private MetagameData _data;
	
	public void Initialize()
	{
		if (Singleton<DataRepository>.Instance.FileExists("MetagameData"))
		{
			MetagameData loadedData = Singleton<DataRepository>.Instance.Load<MetagameData>("MetagameData");
			
			_data = loadedData;
		}
		else
		{
			_data = new MetagameData();
			_data.CurrentProgress = MetagameProgress.P0_None;
			_data.NumHumansEscaped = 0;

			saveData();
		}
		
		// onLevelDefeated sets the first-win flag and saves.
		Singleton<GlobalEventManager>.Instance.AddEventListenerOnce(GlobalEvents.LevelDefeated, onLevelDefeated);
	}
	
	private void saveData()
	{
		Singleton<DataRepository>.Instance.Save(_data, "MetagameData");
	}

	private void onLevelDefeated()
	{
		_data.HasBeatenFirstLevelOnce = true;

		saveData();
	}
	
	public void SetProgress(MetagameProgress progress)
	{
		_data.CurrentProgress = progress;
		saveData();
	}

	public void IncreaseNumHumansEscaped()
	{
		_data.NumHumansEscaped++;
		saveData();

		//set the "after escape" level intro
		Singleton<CutSceneManager>.Instance.SetFirstLevelIntroSpeechOverride("LevelIntroAfterEscape");
	}

	public int GetNumHumansEscaped()
	{
		return _data.NumHumansEscaped;
	}
	
	/// <summary>
	/// Only CurrentProgress is reset; the escaped count and first-win flag keep their saved values.
	/// </summary>
	public void ResetProgress()
	{
		SetProgress(MetagameProgress.P0_None);
		Singleton<GlobalEventManager>.Instance.Dispatch(GlobalEvents.MetagameDataReset);
	}
	
	public MetagameProgress GetProgress()
	{
		return _data.CurrentProgress;
	}

	public bool HasReached(MetagameProgress progress)
	{
		// A stage counts as reached once any stage with an equal or higher enum value has been
		// set.
		return _data.CurrentProgress >= progress;
	}

	public bool HasBeatenFirstLevelOnce()
	{
		return _data.HasBeatenFirstLevelOnce;
	}

	public string GetLevelIntroOverrideForCurrentLevel()
	{
		LevelDescription levelDescription = Singleton<LevelManager>.Instance.GetCurrentLevelDescription();
		// The emperor intro plays only while this level's P1_EmperorArrived trigger has not yet
		// been reached.
		if (levelDescription != null && levelDescription.ProgressTrigger == MetagameProgress.P1_EmperorArrived && !HasReached(MetagameProgress.P1_EmperorArrived))
		{
			return "EmperorArrivesLevelIntro";
		}

		return null;
	}

	public class MetagameData
	{
		public MetagameProgress CurrentProgress;
		public int NumHumansEscaped;
		public bool HasBeatenFirstLevelOnce;
	}
}
