using UnityEngine;

/// <summary>
/// The scripted scenes: a new human's construction with the first level's intro.
/// </summary>
public class CutSceneManager : Singleton<CutSceneManager>
{
	public float ConstructionTime;

	private string _firstLevelIntroOverride;
	private AudioClipDefinition _musicOverride;

	public void HideCutsceneGameObjects()
	{
	}

	/// <summary>
	/// Plays the first level's intro, or the override set for it once, and takes the construction
	/// props off the new human when the construction ends.
	/// </summary>
	public void StartConstructionSequence(FirstPersonMover player)
	{
		string intro = _firstLevelIntroOverride ?? "Level1Intro";
		_firstLevelIntroOverride = null;
		Singleton<SpeechAudioManager>.Instance.PlaySequence(intro);
		Singleton<DelegateScheduler>.Instance.Schedule(() =>
		{
			if (player != null)
			{
				player.GetCharacterModel().DestroyConstructionProps();
			}
		}, ConstructionTime);
	}

	/// <summary>
	/// Null when no override is set.
	/// </summary>
	public AudioClipDefinition GetAndClearMusicOverride()
	{
		AudioClipDefinition musicOverride = _musicOverride;
		_musicOverride = null;
		return musicOverride;
	}

	public void ShowGhostLowerForcefield()
	{
	}

	public void SetFirstLevelIntroSpeechOverride(string speechName)
	{
		_firstLevelIntroOverride = speechName;
	}
}
