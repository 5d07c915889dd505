/// <summary>
/// Just a list of string global event names so I don't typo them anywhere.
/// </summary>
public class GlobalEvents
{
	/// <summary>
	/// Each value repeats its own field name, and listeners are matched to dispatches by this
	/// string, so two constants sharing a value would reach the same listeners.
	/// </summary>
	public const string CharacterAdded = "CharacterAdded";
	public const string InsufficientEnergyAttempt = "InsufficientEnergyAttempt";
	/// <summary>
	/// GameFlowManager listens for this with a Character payload and handles both player and enemy
	/// deaths from it.
	/// </summary>
	public const string CharacterKilled = "CharacterKilled";
	/// <summary>
	/// Dispatched once per player death, whether a clone takes over or the round is lost, and not
	/// for enemy deaths.
	/// </summary>
	public const string PlayerKilled = "PlayerKilled";
	public const string AvailableSkillPointsChanged = "AvailableSkillPointsChanged";
	public const string ArenaLiftStartedUp = "ArenaLiftStartedUp";
	public const string ArenaLiftStartedDown = "ArenaLiftStartedDown";
	public const string ArenaLiftStarted = "ArenaLiftStarted";
	public const string ArenaLiftArrived = "ArenaLiftArrived";
	public const string ArenaLiftArrivedAtArena = "ArenaLiftArrivedAtArena";
	public const string PlayerExitedLift = "PlayerExitedLift";
	public const string ArenaLiftPositionSet = "ArenaLiftPositionSet";
	/// <summary>
	/// Sent by InputManager.SetCursorEnabled only when the cursor is locked and hidden, not when it
	/// is shown.
	/// </summary>
	public const string CursorDisabled = "CursorDisabled";
	public const string UpgradeCompleted = "UpgradeCompleted";
	public const string UpgradeUIClosed = "UpgradeUIClosed";
	public const string MaxEnergyChanged = "MaxEnergyChanged";
	public const string PlayerWeaponChanged = "PlayerWeaponChanged";
	public const string LevelSpawnedWithProgressTrigger = "LevelSpawnedWithProgressTrigger";
	public const string SpeechSentenceStarted = "SpeechSentenceStarted";
	public const string SpeechSequenceFinished = "SpeechSequenceFinished";
	public const string SpeechSentenceCancelled = "SpeechSentenceCancelled";
	public const string LastSpeechSentenceInSequenceStarted = "LastSpeechSentenceInSequenceStarted";
	public const string CloneCreated = "CloneCreated";
	public const string CloneDestroyed = "CloneDestroyed";
	/// <summary>
	/// Sent after a new fact set has been saved; HumanFactsUI redraws on it.
	/// </summary>
	public const string HumanFactsGenerated = "HumanFactsGenerated";
	/// <summary>
	/// Dispatched at the end of StartGame and ResetGameAndSpawnHuman, after the level and player
	/// have been spawned.
	/// </summary>
	public const string GameRestarted = "GameRestarted";
	public const string MetagameDataReset = "MetagameDataReset";
	public const string AllGarbageDestroyed = "AllGarbageDestroyed";
	public const string SoundVolumeChanged = "SoundVolumeChanged";
	public const string MusicVolumeChanged = "MusicVolumeChanged";
	/// <summary>
	/// GameFlowManager sends this after a victory, once its won-round flag is set, so listeners
	/// already see HasWonRound return true.
	/// </summary>
	public const string LevelDefeated = "LevelDefeated";
}
