/*
 * Follows the story's progress through the cut scenes, the emperor's arrival and the feedback
 * overlay. The listens helper reads the smallest play count of a speech sequence, and colorGrading
 * reads the current colour lookup texture. Levels are reached by raising LevelManager directly
 * before a round, and winFirstLevelAndRideDownToTheEmperorsLevel sets up the level that triggers
 * P1_EmperorArrived.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The story's progress: the escape through the forcefield, the emperor's arrival and the feedback
/// overlay, played through the host.
/// </summary>
public class StoryTests
{
    static int listens(string sequence) => SpeechAudioManager.Instance.GetMinListenCountOfSequence(sequence);

    static Texture colorGrading => CutSceneManager.Instance.ColorSwapper.GetComponent<AmplifyColorBase>().LutTexture;

    [Fact]
    public void WinningTheEscapeLevelLowersTheForcefieldAndGoingThroughSendsANewHumanToLevelOne()
    {
        Game.New();
        // Five raises put the game on level 6, the escape level.
        for (int i = 0; i < 5; i++)
        {
            LevelManager.Instance.IncreaseCurrentLevel();
        }
        Game.StartRound();
        // The forcefield holds the human on the arena while the enemy stands.
        AIManager.Instance.DeactivateEnemyAI();
        // Holding W for 490 frames ends with z between 20 and 21, so the forcefield stopped the
        // walk.
        Game.Do("hold W 490");
        Assert.InRange(Game.Player.transform.position.z, 20f, 21f);
        Game.KillEnemies();
        CutSceneManager cutScenes = CutSceneManager.Instance;
        Assert.False(cutScenes.Forcefield.activeSelf);
        Assert.True(cutScenes.Ghost.activeSelf);
        Assert.Same(cutScenes.ColorSwapper.GhostBlueTexture, colorGrading);
        Assert.Equal(1, listens("GhostLowerForcefield"));
        string human = HumanFactsManager.Instance.GetCurrentHumanFacts().GetFullName();

        // Walking through the lowered forcefield counts an escape. It resets the levels won to 0,
        // returns a new human to the start room and restores the forcefield and arena grading.
        Game.Do("hold W 60");
        Assert.Equal(1, MetagameProgressManager.Instance.GetNumHumansEscaped());
        Assert.Equal(0, LevelManager.Instance.GetNumberOfLevelsWon());
        Assert.Equal(-40f, Game.Player.transform.position.y, 2);
        Assert.NotEqual(human, HumanFactsManager.Instance.GetCurrentHumanFacts().GetFullName());
        Assert.Equal(1, listens("LevelIntroAfterEscape"));
        Assert.True(cutScenes.Forcefield.activeSelf);
        Assert.False(cutScenes.Ghost.activeSelf);
        Assert.Same(cutScenes.ColorSwapper.ArenaTexture, colorGrading);
    }

    [Fact]
    public void ReachingTheEmperorsLevelPlaysItsIntroOnceAndKeepsTheProgressAcrossARestart()
    {
        Game.New();
        winFirstLevelAndRideDownToTheEmperorsLevel();
        Assert.Equal(1, listens("EmperorArrivesLevelIntro"));
        Assert.Equal(MetagameProgress.P1_EmperorArrived, MetagameProgressManager.Instance.GetProgress());
        Assert.True(EmperorArrivalManager.Instance.BattleCruiser.activeSelf);

        Game.Restart();
        Assert.Equal(MetagameProgress.P1_EmperorArrived, MetagameProgressManager.Instance.GetProgress());
        // Progress persists across the restart, but the battle cruiser is hidden again.
        Assert.False(EmperorArrivalManager.Instance.BattleCruiser.activeSelf);
        LevelManager.Instance.ResetCurrentLevelToStart();
        winFirstLevelAndRideDownToTheEmperorsLevel();
        // The emperor's intro stays at one play; the second visit plays Level5Intro instead.
        Assert.Equal(1, listens("EmperorArrivesLevelIntro"));
        Assert.Equal(1, listens("Level5Intro"));
    }

    static void winFirstLevelAndRideDownToTheEmperorsLevel()
    {
        Game.StartRound();
        Game.KillEnemies();
        // With the first level won, three more raises put the lift's next level at level 5, which
        // triggers the emperor.
        for (int i = 0; i < 3; i++)
        {
            LevelManager.Instance.IncreaseCurrentLevel();
        }
        Game.StepOutAndBackIntoLift();
    }

    [Fact]
    public void FeedbackOverlayShowsOnTheTitleScreenAfterAFirstWinUntilFeedbackIsSent()
    {
        Game.New();
        Assert.False(GameUIRoot.Instance.FeedbackOverlay.gameObject.activeSelf);
        Game.StartRound();
        Game.KillEnemies();

        Game.Restart();
        // The overlay appears on the title screen after a restart, once a round has been won.
        Assert.True(GameUIRoot.Instance.FeedbackOverlay.gameObject.activeSelf);
        Game.Do("ui FeedbackOverlay.OnSendFeedbackClicked");
        Assert.False(GameUIRoot.Instance.FeedbackOverlay.gameObject.activeSelf);

        Game.Restart();
        // After feedback is sent, the overlay stays hidden on later starts.
        Assert.False(GameUIRoot.Instance.FeedbackOverlay.gameObject.activeSelf);
    }
}
