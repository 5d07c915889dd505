using UnityEngine;

/// <summary>
/// Owns the round state machine: title screen, lift trips, win and loss handling. Start assumes
/// every other manager singleton already exists in the scene.
/// </summary>
public class GameFlowManager : Singleton<GameFlowManager>
{
	public FirstPersonMover PlayerPrefab;
	public Transform StartRoomSpawnPoint;
	public Transform UpgradeRoomSpawnPoint;

	// How long the game waits after getting victory/defeat.
	public float CommentatorDelayAfterRoundEnd;
	public float AnnouncerDelayAfterRoundEnd;
	public float VictoryMusicDelayAfterRoundEnd;

	// So that warning elements don't show up until the game has actually begun.
	private bool _hasRoundStarted = false;
	// So that we know whose turn is next when the Arena Lift finishes moving up or down.
	private bool _hasWonRound = false;
	// Used for a special case when you have Clone upgrades.
	private bool _hasPlayerDied = false;

	public bool IsInCombat()
	{
		return _hasRoundStarted;
	}

	void Start()
	{
		// Registered before any initialization so no kill event during setup is missed.
		GlobalEventManager.Instance.AddEventListener<Character>(GlobalEvents.CharacterKilled, onCharacterKilled);

		LevelManager.Instance.Initialize();
		// Must run before any SpawnPlayer call, which reads the current favourite colour from it.
		HumanFactsManager.Instance.Initialize();
		MetagameProgressManager.Instance.Initialize();
		CloneManager.Instance.Initialize();
		EmperorArrivalManager.Instance.Initialize();

		// So that a new game starts from the beginning.
		if (LevelManager.Instance.HasPlayedAllLevels())
		{
			// LevelManager must already be initialized for this check to read saved progress.
			LevelManager.Instance.ResetCurrentLevelToStart();
		}
		CutSceneManager.Instance.HideCutsceneGameObjects();

		SettingsManager.Instance.Initialize();
		AudioManager.Instance.Initialize();
		SpeechAudioManager.Instance.Initialize();

		// Show the title screen.
		ArenaCameraManager.Instance.ShowTitleScreenCamera();
		GameUIRoot.Instance.EnergyUI.Hide();
		GameUIRoot.Instance.CloneUI.Hide();
		GameUIRoot.Instance.TitleScreenUI.Show();
		GameUIRoot.Instance.FeedbackOverlay.ShowIfFirstLevelbeaten();
		GameUIRoot.Instance.RefreshCursorEnabled();
		GameUIRoot.Instance.WinLoseDialog.Hide();
		EmperorArrivalManager.Instance.SetBattleCruiserVisible(false);
	}

	public void HideTitleScreen()
	{
		ArenaCameraManager.Instance.HideTitleScreenCamera();
		GameUIRoot.Instance.EnergyUI.Show();
		GameUIRoot.Instance.CloneUI.Show();
		GameUIRoot.Instance.TitleScreenUI.Hide();
		GameUIRoot.Instance.FeedbackOverlay.Hide();
		GameUIRoot.Instance.RefreshCursorEnabled();
		EmperorArrivalManager.Instance.SetBattleCruiserVisible(true);
	}

	/// <summary>
	/// Starts the most recent level.
	/// </summary>
	public void StartGame()
	{
		HideTitleScreen();
		LevelManager.Instance.SpawnCurrentLevel();
		createPlayerAndSetLift();
		GlobalEventManager.Instance.Dispatch(GlobalEvents.GameRestarted);
	}

	private void createPlayerAndSetLift()
	{
		// Set the character and lift in the correct place. Destroy previously attached stuff.
		if (!LevelManager.Instance.HasPassedFirstLevel())
		{
			// You're a new person.
			HumanFactsManager.Instance.GenerateNewHumanFacts();

			ArenaLiftManager.Instance.SetToStartArea();
			// The construction props stay on a fresh human; they are destroyed only for clones
			// spawned in the upgrade room.
			FirstPersonMover player = SpawnPlayer(StartRoomSpawnPoint, false, true);
			CutSceneManager.Instance.StartConstructionSequence(player);
		}
		else
		{
			ArenaLiftManager.Instance.SetToUpgradeRoom();
			FirstPersonMover player = SpawnPlayer(UpgradeRoomSpawnPoint, true, true);
			player.PlayCloneActivationAnimation();
			AudioManager.Instance.PlayMusicClip(AudioLibrary.Instance.UpgradeRoomMusic);
		}
	}

	/// <summary>
	/// Places a new player at the spawn point under WorldRoot; with assignMainPlayer false the
	/// instance is not tracked as the player.
	/// </summary>
	public FirstPersonMover SpawnPlayer(Transform spawnPoint, bool destroyConstructionProps, bool assignMainPlayer)
	{
		FirstPersonMover player = Instantiate(PlayerPrefab);
		// worldPositionStays is false, but position and rotation are overwritten just below, so
		// only the parent changes.
		player.transform.SetParent(WorldRoot.Instance.transform, false);
		player.transform.position = spawnPoint.position;
		player.transform.eulerAngles = spawnPoint.eulerAngles;

		if (assignMainPlayer)
		{
			CharacterTracker.Instance.SetPlayer(player);
		}

		if (destroyConstructionProps)
		{
			player.GetCharacterModel().DestroyConstructionProps();
		}
		player.GetCharacterModel().OverridePatternColor(HumanFactsManager.Instance.GetCurrentColorValue());

		return player;
	}

	/// <summary>
	/// When the player touches the collider (currently used instead of an interact button).
	/// </summary>
	public void OnPlayerEnteredLift()
	{
		// _hasRoundStarted false means the lift is waiting to carry the player up to fight.
		if (!_hasRoundStarted)
		{
			ArenaLiftManager.Instance.SendLiftToArena();
			if (!_hasPlayerDied)
			{
				// Schedule all garbage to destroy itself as the Lift is going up.
				DelegateScheduler.Instance.Schedule(
						GarbageManager.Instance.DestroyAllGarbage,
						ArenaLiftManager.Instance.Lift.MoveUpHash.TimeToTravel / 2);
			}
		}
		else if (_hasWonRound && ArenaLiftManager.Instance.GetLiftTarget() != ArenaLiftPosition.UpgradeRoom)
		{
			// This puts the Lift in the correct stage in case you don't have the star upgrade.
			if (!LevelManager.Instance.ShouldReturnToElevatorAfterVictory())
			{
				// Without the lift return, the next level is set up elsewhere, so touching the
				// lift does nothing here.
				return;
			}

			ArenaLiftManager.Instance.SendLiftToUpgradeRoom();
			GameUIRoot.Instance.WinLoseDialog.Hide();
		}
	}

	/// <summary>
	/// Note the lift can change direction in the middle of its path.
	/// </summary>
	public void OnLiftArrived()
	{
		// Beginning of the game.
		if (!_hasRoundStarted)
		{
			// Reached on the first arrival at the arena; the flag is set here so the next arrival
			// takes the victory branch.
			AIManager.Instance.ActivateEnemyAI();
			_hasRoundStarted = true;

			if (!SettingsManager.Instance.HasSeenTutorialOverlay())
			{
				SettingsManager.Instance.MarkTutorialOverlaySeen();
				GameUIRoot.Instance.TutorialOverlay.Show();
			}

			AudioClipDefinition musicOverride = CutSceneManager.Instance.GetAndClearMusicOverride();
			if (musicOverride != null)
			{
				AudioManager.Instance.PlayMusicClip(musicOverride);
			}
			else
			{
				AudioManager.Instance.PlayMusicClip(AudioLibrary.Instance.CombatMusic);
			}
		}
		// Victory.
		else if (_hasWonRound)
		{
			// Before the music change so the intro speech starts while the level respawns.
			setUpNextLevel();
			GarbageManager.Instance.MoveUnclaimedGarbageToGarbageRoom();
			AudioManager.Instance.PlayMusicClip(AudioLibrary.Instance.UpgradeRoomMusic);
		}
	}

	private void setUpNextLevel()
	{
		// This branch only happens on higher levels (not the first few) if the player opted to take the star upgrade.
		string specialIntro = MetagameProgressManager.Instance.GetLevelIntroOverrideForCurrentLevel();
		if (!string.IsNullOrEmpty(specialIntro))
		{
			SpeechAudioManager.Instance.PlaySequence(specialIntro);
		}
		else
		{
			// Levels won is already incremented on victory, so after winning 2 levels this plays
			// "Level3Intro".
			string introName = "Level" + (LevelManager.Instance.GetNumberOfLevelsWon() + 1) + "Intro";
			SpeechAudioManager.Instance.PlaySequence(introName);
		}

		GarbageManager.Instance.ResetGarbageDoors();
		ReturnToElevatorManager.Instance.StopReturnSpeech();

		LevelManager.Instance.CleanUpLevel();
		LevelManager.Instance.SpawnCurrentLevel();

		// Both flags are cleared so the next lift touch sends the player back to the arena.
		_hasRoundStarted = false;
		_hasWonRound = false;
	}

	public void ResetGameAndSpawnHuman()
	{
		// Clones are reset before createPlayerAndSetLift so a new human is generated if progress
		// is back at the start.
		CloneManager.Instance.ResetData();
		UpgradeManager.Instance.ResetPlayerUpgrades();
		_hasRoundStarted = false;
		_hasWonRound = false;
		_hasPlayerDied = false;

		FirstPersonMover player = CharacterTracker.Instance.GetPlayer();
		// Unity's overloaded null check also catches a destroyed player.
		if (player != null)
		{
			Destroy(player.gameObject);
		}
		LevelManager.Instance.CleanUpLevel();
		LevelManager.Instance.ResetCurrentLevelToStart();
		ProjectileManager.Instance.DestroyAllProjectiles();
		// Must follow ResetCurrentLevelToStart, because it branches on HasPassedFirstLevel.
		createPlayerAndSetLift();
		LevelManager.Instance.SpawnCurrentLevel();
		ReturnToElevatorManager.Instance.StopReturnSpeech();
		GarbageManager.Instance.ResetGarbageDoors();
		CutSceneManager.Instance.HideCutsceneGameObjects();

		InputManager.Instance.SetCursorEnabled(false);
		GameUIRoot.Instance.EnergyUI.Show();
		GameUIRoot.Instance.CloneUI.Show();
		GameUIRoot.Instance.EscMenu.Hide();
		GameUIRoot.Instance.SettingsMenu.Hide();
		GameUIRoot.Instance.WinLoseDialog.Hide();
		GameUIRoot.Instance.UpgradeUI.Hide();
		HideTitleScreen();

		GlobalEventManager.Instance.Dispatch(GlobalEvents.GameRestarted);
	}

	/// <summary>
	/// Reset everything and send the player back to the bottom.
	/// </summary>
	public void ResetMetagameProgress()
	{
		MetagameProgressManager.Instance.ResetProgress();
		SettingsManager.Instance.ResetData();
		// Progress must be cleared first or the respawn would land in the upgrade room.
		ResetGameAndSpawnHuman();
	}

	private void onCharacterKilled(Character character)
	{
		// Normally, this should be a very rare occurrence.
		if (character.IsNeutral)
		{
			if (character.IsPlayer)
			{
				CloneManager.Instance.OnPlayerKilledClone();
			}
			return;
		}

		// The null check comes after character.IsNeutral is read, so a null character would
		// already have failed above.
		if (character != null && character.IsPlayer)
		{
			AudioManager.Instance.PlayClipGlobal(AudioLibrary.Instance.RoundDefeat);
			// Scale 0.1 for 2 seconds of slow motion on death.
			TimeManager.Instance.SetTimeScaleForSeconds(0.1f, 2f);
			AIManager.Instance.DeactivateEnemyAI();

			if (CloneManager.Instance.GetNumClones() > 0)
			{
				// Special handling for player death due to having clones.
				_hasRoundStarted = false;
				_hasPlayerDied = true;
				CloneManager.Instance.ActivateNextCloneAfterWait(2f);
			}
			else
			{
				// Normal player death
				DelegateScheduler.Instance.Schedule(
						() => { SpeechAudioManager.Instance.PlayOneOffAudioClip("AnnounceDefeat"); },
						AnnouncerDelayAfterRoundEnd);

				LevelManager.Instance.ResetCurrentLevelToStart();
				UpgradeManager.Instance.ResetPlayerUpgrades();
				InputManager.Instance.SetCursorEnabled(true);
				GameUIRoot.Instance.WinLoseDialog.ShowLoss();
				SpeechAudioManager.Instance.PlaySequence("GenericDefeat", false, CommentatorDelayAfterRoundEnd);
				AudioManager.Instance.StopMusic();
			}

			// Don't dispatch for every enemy death or else victory will make a super awkward sound.
			GlobalEventManager.Instance.Dispatch(GlobalEvents.PlayerKilled);
		}
		// Confirm enemy is dead, check if player still has energy, only process one victory that first frame.
		else if(!CharacterTracker.Instance.HasLivingEnemies() && !_hasWonRound && !isPlayerDefeated())
		{
			// False means the level ends through the ghost forcefield cutscene, so no rewards,
			// speech or level increment happen here.
			bool usingGhostLift = true;
			if (!LevelManager.Instance.ShouldReturnToElevatorAfterVictory())
			{
				usingGhostLift = false;
				CutSceneManager.Instance.ShowGhostLowerForcefield();
			}
			else
			{
				// Unsure if this is still needed since we don't use Time.timeScale
				TimeManager.Instance.SetTimeScaleForSeconds(0.1f, 1);
			}

			if (usingGhostLift)
			{
				UpgradeManager.Instance.IncreaseSkillPoints();
				// Incremented before the speech name is built, so the first win plays
				// "Level1Victory".
				LevelManager.Instance.IncreaseCurrentLevel();
				AudioManager.Instance.StopMusic();
				AudioManager.Instance.PlayClipGlobal(AudioLibrary.Instance.RoundVictory);
				DelegateScheduler.Instance.Schedule(
						() => { SpeechAudioManager.Instance.PlayOneOffAudioClip("AnnounceVictory"); },
						AnnouncerDelayAfterRoundEnd);
				DelegateScheduler.Instance.Schedule(
						() => { AudioManager.Instance.PlayMusicClip(AudioLibrary.Instance.VictoryMusic); },
						VictoryMusicDelayAfterRoundEnd);

				string name = "Level" + LevelManager.Instance.GetNumberOfLevelsWon() + "Victory";
				// See if there is a variation speech track for this. If there is, play it. Otherwise fall back to the generic one.
				bool hasVariationSpeech = false;
				if (SpeechAudioManager.Instance.HasSpeechWithNameVariant(name))
				{
					int variationCount = SpeechAudioManager.Instance.GetMinListenCountOfSequence(name);
					int genericCount = SpeechAudioManager.Instance.GetMinListenCountOfSequence("GenericVictory");
					// The variant plays only while it has been heard fewer times than the generic
					// line; on a tie the generic line plays.
					hasVariationSpeech = variationCount < genericCount;
				}

				if (hasVariationSpeech)
				{
					SpeechAudioManager.Instance.PlaySequence(name, false, CommentatorDelayAfterRoundEnd);
				}
				else
				{
					SpeechAudioManager.Instance.PlaySequence("GenericVictory", false, CommentatorDelayAfterRoundEnd);
				}

				ReturnToElevatorManager.Instance.StartReturnSpeechTimer();

				GarbageManager.Instance.ScheduleGarbageCollection();
			}

			// Stop saw blades from spinning.
			SawBlade[] sawBlades = FindObjectsOfType<SawBlade>();
			for (int i = 0; i < sawBlades.Length; i++)
			{
				sawBlades[i].StopWhenReturnedToStart();
			}

			_hasWonRound = true;
			_hasPlayerDied = false;
			GlobalEventManager.Instance.Dispatch(GlobalEvents.LevelDefeated);

			// Sometimes the elevator starts down before you touch it.
			if (ArenaLiftManager.Instance.GetLiftTarget() == ArenaLiftPosition.UpgradeRoom)
			{
				setUpNextLevel();
				return;
			}
		}
	}

	/// <summary>
	/// Returns true if the player is dead and has no clones remaining.
	/// </summary>
	/// <returns></returns>
	private bool isPlayerDefeated()
	{
		FirstPersonMover player = CharacterTracker.Instance.GetPlayer();
		// A missing player does not count as defeat.
		if (player != null && !player.IsAlive() && CloneManager.Instance.GetNumClones() == 0)
		{
			return true;
		}

		return false;
	}

	public bool HasWonRound()
	{
		return _hasWonRound;
	}
}
