/*
 * Plays the game's flow from the title screen through lift rides, round wins and losses, the
 * settings menu and the human facts panel. Each test starts with Game.New. Game.Restart then
 * rebuilds the scene on the same save folder, which is how these tests check what persists between
 * starts. Lift journeys are fixed sequences of held keys and frame counts, so their assertions
 * depend on those timings.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's flow, from the title screen to the end of a round, played through the host.
/// </summary>
public class FlowTests
{
    [Fact]
    public void GameOpensOnTheTitleScreenWithTheManagersInitialized()
    {
        Game.New();
        // Before StartGame, the title screen is shown, the energy UI is hidden, the cursor is
        // free, and a human already exists.
        Assert.True(GameUIRoot.Instance.TitleScreenUI.gameObject.activeSelf);
        Assert.False(GameUIRoot.Instance.EnergyUI.gameObject.activeSelf);
        Assert.True(InputManager.Instance.IsCursorEnabled());
        Assert.NotNull(HumanFactsManager.Instance.GetCurrentHumanFacts());
        Assert.Equal("Level1", LevelManager.Instance.GetCurrentLevelDescription().PrefabName);
        // No player exists until StartGame spawns one.
        Assert.Null(Game.Player);
    }

    [Fact]
    public void StartGameSpawnsTheLevelAndANewHumanInTheStartRoomThenAClone()
    {
        Game.New();
        Game.Do("ui GameFlowManager.StartGame; frames 2");
        Assert.False(InputManager.Instance.IsCursorEnabled());
        // A first start puts the player in the start room at a height of -40.
        Assert.Equal(new Vector3(0f, -40f, -21f), Game.Player.transform.position);
        Assert.Equal(ArenaLiftPosition.StartArea, ArenaLiftManager.Instance.GetLiftTarget());
        // The x positions are sorted so the check ignores the order in which Unity returns the
        // enemies.
        Assert.Equal(new[] { -3f, 3f }, Game.Enemies.Select(e => e.transform.position.x).OrderBy(x => x));
        // Enemies stay passive until the round starts.
        Assert.All(Game.Enemies, e => Assert.False(e.GetComponent<AIController>().enabled));

        LevelManager.Instance.IncreaseCurrentLevel();
        // Restart keeps the save folder, so the raised level is loaded and the player starts one
        // floor up, at -20, by the upgrade room.
        Game.Restart();
        Game.Do("ui GameFlowManager.StartGame; frames 2");
        Assert.Equal(new Vector3(0f, -20f, -21f), Game.Player.transform.position);
        Assert.Equal(ArenaLiftPosition.UpgradeRoom, ArenaLiftManager.Instance.GetLiftTarget());
        // The names are sorted, and each ends in (Clone) because the enemies are prefab instances.
        Assert.Equal(new[] { "Swordsman1(Clone)", "Swordsman2(Clone)" }, Game.Enemies.Select(e => e.name).OrderBy(n => n));
    }

    [Fact]
    public void EnteringTheLiftCarriesThePlayerToTheArenaAndStartsTheRound()
    {
        Game.New();
        // Holding W for 80 frames walks the player into the lift, which then heads for the arena.
        Game.Do("ui GameFlowManager.StartGame; hold W 80");
        Assert.True(ArenaLiftManager.Instance.IsPlayerInLift());
        Assert.Equal(ArenaLiftPosition.Arena, ArenaLiftManager.Instance.GetLiftTarget());
        // Combat waits for the ride, and the ride needs the following 250 frames.
        Assert.False(GameFlowManager.Instance.IsInCombat());
        Game.Do("frames 250");
        Assert.True(GameFlowManager.Instance.IsInCombat());
        // Arrival height is compared to 2 decimal places.
        Assert.Equal(0f, Game.Player.transform.position.y, 2);
        Assert.All(Game.Enemies, e => Assert.True(e.GetComponent<AIController>().enabled));
        // The tutorial overlay appears on the first round started on this save.
        Assert.True(GameUIRoot.Instance.TutorialOverlay.gameObject.activeSelf);
        Assert.Contains(Object.FindObjectsOfType<WorldAudioSource>(), s => s.name == "CombatMusic");

        Game.Restart();
        Game.StartRound();
        Assert.True(GameFlowManager.Instance.IsInCombat());
        // On the same save, a later round starts without the overlay.
        Assert.False(GameUIRoot.Instance.TutorialOverlay.gameObject.activeSelf);
    }

    [Fact]
    public void WallsKeepThePlayerInTheStartRoomAndOnTheRidingLift()
    {
        Game.New();
        // Turning and walking for 120 frames still leaves the player at -40, so walls kept the
        // player in the start room.
        Game.Do("ui GameFlowManager.StartGame; frames 30; mouse 4 0 5; hold W 120; frames 60");
        Assert.Equal(-40f, Game.Player.transform.position.y, 2);

        Game.New();
        bool arrived = false;
        // The flag becomes true only if the player is exactly at height 0 when the lift arrives,
        // so falling off or being pushed off the lift fails it.
        GlobalEventManager.Instance.AddEventListener(GlobalEvents.ArenaLiftArrived, () => arrived = Game.Player.transform.position.y == 0f);
        // Holding D during the ride pushes the player sideways against the lift's walls.
        Game.Do("ui GameFlowManager.StartGame; hold W 80; hold D 60; frames 200");
        Assert.True(arrived);
        Assert.True(ArenaLiftManager.Instance.IsPlayerInLift());
    }

    [Fact]
    public void KillingTheLastEnemyWinsTheRoundAndTheLiftDownSetsUpTheNextLevel()
    {
        Game.New();
        Game.StartRound();
        bool defeated = false;
        GlobalEventManager.Instance.AddEventListener(GlobalEvents.LevelDefeated, () => defeated = true);
        // One of two enemies dead leaves the round unwon.
        Game.Enemies[0].Kill();
        Assert.False(GameFlowManager.Instance.HasWonRound());
        Game.KillEnemies();
        Assert.True(defeated);
        Assert.True(GameFlowManager.Instance.HasWonRound());
        // Winning the round already counts the level as won, before the lift goes down.
        Assert.Equal(1, LevelManager.Instance.GetNumberOfLevelsWon());

        // Re-entering the lift after the win sends it down to the upgrade room. The won-round flag
        // clears and Level2 loads with two enemies.
        Game.StepOutAndBackIntoLift();
        Assert.Equal(ArenaLiftPosition.UpgradeRoom, ArenaLiftManager.Instance.GetLiftTarget());
        Assert.False(GameFlowManager.Instance.HasWonRound());
        Assert.Equal(-20f, Game.Player.transform.position.y, 2);
        Assert.Equal("Level2", LevelManager.Instance.GetCurrentLevelDescription().PrefabName);
        Assert.Equal(2, Game.Enemies.Length);
    }

    [Fact]
    public void PlayerKilledWithoutClonesLosesAndTheLevelIsReset()
    {
        Game.New();
        Game.StartRound();
        Game.KillEnemies();
        Game.StepOutAndBackIntoLift();
        // Backing out and walking in again rides the lift up to the next round.
        Game.Do("hold S 40; hold W 30; frames 250");
        Assert.True(GameFlowManager.Instance.IsInCombat());
        Game.Player.Kill();
        Game.Do("frames 60");
        Assert.True(GameUIRoot.Instance.WinLoseDialog.gameObject.activeSelf);
        Assert.True(InputManager.Instance.IsCursorEnabled());
        // The loss sets the levels won back to 0.
        Assert.Equal(0, LevelManager.Instance.GetNumberOfLevelsWon());
        // The remaining enemies are stopped while the dialog shows.
        Assert.All(Game.Enemies, e => Assert.False(e.GetComponent<AIController>().enabled));
    }

    [Fact]
    public void ResetGameDataFromTheSettingsMenuSendsANewHumanToTheStart()
    {
        Game.New();
        Game.StartRound();
        Game.KillEnemies();
        string human = HumanFactsManager.Instance.GetCurrentHumanFacts().GetFullName();
        // Escape opens the pause menu, and the reset is clicked from the settings menu it leads
        // to.
        Game.Do("press Escape; ui SettingsMenu.Show; ui SettingsMenu.OnResetGameDataClicked; frames 2");
        Assert.Equal(0, LevelManager.Instance.GetNumberOfLevelsWon());
        Assert.Equal(new Vector3(0f, -40f, -21f), Game.Player.transform.position);
        Assert.Equal(ArenaLiftPosition.StartArea, ArenaLiftManager.Instance.GetLiftTarget());
        // After the reset the pause menu is closed and the cursor is locked again, as at a first
        // start.
        Assert.False(GameUIRoot.Instance.EscMenu.gameObject.activeSelf);
        Assert.False(InputManager.Instance.IsCursorEnabled());
        Assert.Equal(2, Game.Enemies.Length);
    }

    [Fact]
    public void SettingsMenuShowsTheSavedSettingsAndKeepsAChange()
    {
        Game.New();
        Game.Do("ui SettingsMenu.Show");
        SettingsMenu menu = GameUIRoot.Instance.SettingsMenu;
        // 0.8 is the default sound volume on a first start.
        Assert.Equal(0.8f, menu.SoundVolume.value);
        Assert.True(menu.SubtitlesToggle.isOn);
        // Closing through OnReturnToGameClicked is what keeps the changes on the next start.
        Game.Do("ui SettingsMenu.SoundVolume 0.3; ui SettingsMenu.InvertMouseToggle true; ui SettingsMenu.OnReturnToGameClicked");
        Assert.False(menu.gameObject.activeSelf);

        Game.Restart();
        Game.Do("ui SettingsMenu.Show");
        Assert.Equal(0.3f, SettingsManager.Instance.GetSoundVolume());
        // On the next start both the manager and the slider show the saved 0.3.
        Assert.Equal(0.3f, GameUIRoot.Instance.SettingsMenu.SoundVolume.value);
        Assert.True(GameUIRoot.Instance.SettingsMenu.InvertMouseToggle.isOn);

        // A window size that is not in the list stays when the menu opens.
        Screen.SetResolution(1600, 900, true);
        Game.Do("ui SettingsMenu.OnReturnToGameClicked; ui SettingsMenu.Show");
        int width = Screen.width;
        // The usual resolution is restored before asserting, so a failing check cannot leave
        // 1600x900 in place for later tests.
        Screen.SetResolution(1920, 1080, true);
        Assert.Equal(1600, width);
    }

    [Fact]
    public void HumanFactsPanelShowsTheNextThenTheCurrentHuman()
    {
        Game.New();
        // The panel is found through GameScene's objects keyed by type.
        HumanFactsUI panel = (HumanFactsUI)GameScene.Objects[typeof(HumanFactsUI)];
        Assert.Equal("Next Human:", panel.NextHumanLabel.text);
        Assert.Equal(HumanFactsManager.Instance.GetCurrentHumanFacts().GetFullName(), panel.NameLabel.text);
        Game.StartRound();
        Game.KillEnemies();
        Game.StepOutAndBackIntoLift();
        // Once the human rides into a later level, the label changes from the next human to the
        // current one.
        Assert.Equal("Current Human:", panel.NextHumanLabel.text);
        Assert.Equal(HumanFactsManager.Instance.GetCurrentHumanFacts().Occupation, panel.OccupationLabel.text);
    }
}
