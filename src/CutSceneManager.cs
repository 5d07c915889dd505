using UnityEngine;

/// <summary>
/// The scripted scenes: a new human's construction with the first level's intro, and the ghost
/// lowering the forcefield on the way out of an escape level.
/// </summary>
public class CutSceneManager : Singleton<CutSceneManager>
{
	public float ConstructionTime;
	public GameObject Forcefield;
	public GameObject Ghost;
	public AmplifyColorSwapper ColorSwapper;

	private string _firstLevelIntroOverride;
	private AudioClipDefinition _musicOverride;

	public void HideCutsceneGameObjects()
	{
		Forcefield.SetActive(true);
		Ghost.SetActive(false);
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
		Ghost.SetActive(true);
		ColorSwapper.SwapColorToGhostBlue();
		Singleton<AudioManager>.Instance.PlayMusicClip(Singleton<AudioLibrary>.Instance.GhostSpeechMusic);
		Singleton<SpeechAudioManager>.Instance.PlaySequence("GhostLowerForcefield");
		Forcefield.SetActive(false);
	}

	/// <summary>
	/// The player past the lowered forcefield (the way out runs along +z) has escaped: a new human
	/// starts from the beginning.
	/// </summary>
	private void Update()
	{
		FirstPersonMover player = Singleton<CharacterTracker>.Instance.GetPlayer();
		if (!Forcefield.activeSelf && player != null && player.transform.position.z > Forcefield.transform.position.z)
		{
			Singleton<MetagameProgressManager>.Instance.IncreaseNumHumansEscaped();
			ColorSwapper.SwapColorToArena();
			Singleton<GameFlowManager>.Instance.ResetGameAndSpawnHuman();
		}
	}

	public void SetFirstLevelIntroSpeechOverride(string speechName)
	{
		_firstLevelIntroOverride = speechName;
	}
}
