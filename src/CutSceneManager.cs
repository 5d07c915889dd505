using UnityEngine;

public class CutSceneManager : Singleton<CutSceneManager>
{
	public void HideCutsceneGameObjects()
	{
	}

	public void StartConstructionSequence(FirstPersonMover player)
	{
	}

	/// <summary>
	/// Null when no override is set.
	/// </summary>
	public AudioClipDefinition GetAndClearMusicOverride()
	{
		return null;
	}

	public void ShowGhostLowerForcefield()
	{
	}

	public void SetFirstLevelIntroSpeechOverride(string speechName)
	{
	}
}
