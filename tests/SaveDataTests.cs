/*
 * Tests the managers that read and write saved data without building the full game scene.
 * startManagers resets the engine, creates the event manager, the repository and four managers
 * with fixed settings, and only then calls each Initialize. Calling it twice in one test acts as a
 * restart on the same persistentDataPath. The assembly attribute turns off xUnit's parallel runs
 * for the whole assembly, because the tests share static paths, Game's save folder and singleton
 * Instance properties.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs that rest on the saved data: levels, story progress, humans and settings.
/// </summary>
public class SaveDataTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own empty temporary data
    /// folder.
    /// </summary>
    public SaveDataTests()
    {
        Engine.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "arena-tests", Guid.NewGuid().ToString());
        Directory.CreateDirectory(Application.persistentDataPath);
    }

    static void startManagers()
    {
        Engine.Reset();
        // The event manager and the repository are created first; the other managers use them when
        // initialized.
        GameScene.Make<GlobalEventManager>("GlobalEventManager");
        GameScene.Make<DataRepository>("DataRepository");
        GameScene.Make<LevelManager>("LevelManager", m => { m.PathUnderAssets = "Levels"; m.CurrentLevelOverride = -1; });
        GameScene.Make<MetagameProgressManager>("MetagameProgressManager");
        GameScene.Make<HumanFactsManager>("HumanFactsManager", m =>
        {
            m.SpreadsheetPathUnderAssets = "HumanFacts";
            // The 20 to 60 age range is what HumanIsGeneratedSavedAndKept checks against.
            m.AgeRange = new MinMaxRange { Min = 20, Max = 60 };
            m.FavouriteColors = new[] { new HumanFavouriteColor { ColorName = "Red", ColorValue = new Color(1, 0, 0) } };
        });
        GameScene.Make<SettingsManager>("SettingsManager", m => { m.MinMouseSensitivity = 0.1f; m.MaxMouseSensitivity = 5; m.DefaultMouseSensitivity = 1; m.DefaultSoundVolume = 0.8f; m.DefaultMusicVolume = 0.6f; m.DefaultSubtitles = true; });
        // All objects exist before any Initialize runs.
        LevelManager.Instance.Initialize();
        MetagameProgressManager.Instance.Initialize();
        HumanFactsManager.Instance.Initialize();
        SettingsManager.Instance.Initialize();
    }

    [Fact]
    public void LevelSheetIsReadIntoItsLevels()
    {
        startManagers();
        LevelManager levels = LevelManager.Instance;

        LevelDescription first = levels.GetCurrentLevelDescription();
        Assert.Equal("Level1", first.PrefabName);
        Assert.Equal(EnemyType.Swordsman1, first.EnemyCounts[0].EnemyType);
        Assert.Equal(2, first.EnemyCounts[0].Count);
        levels.IncreaseCurrentLevel();
        // A row with an empty first column adds to the level above it.
        Assert.Equal(new[] { EnemyType.Swordsman1, EnemyType.Swordsman2 }, levels.GetCurrentLevelDescription().EnemyCounts.ConvertAll(c => c.EnemyType));

        // count is the 1-based number of the current level; the first two levels were checked
        // above.
        int count = 2;
        while (!levels.HasPlayedAllLevels())
        {
            LevelDescription level = levels.GetCurrentLevelDescription();
            // Only level 5 triggers the emperor's arrival; all the others trigger nothing.
            Assert.Equal(count == 5 ? MetagameProgress.P1_EmperorArrived : MetagameProgress.P0_None, level.ProgressTrigger);
            // Only level 6 carries the escape tag.
            Assert.Equal(count == 6, level.LevelTags.Contains(LevelTags.GarbageEscape));
            levels.IncreaseCurrentLevel();
            count++;
        }
        // Ending at 7 means HasPlayedAllLevels became true after the sixth level.
        Assert.Equal(7, count);
        // Past the last level there is no description, and no intro override.
        Assert.Null(levels.GetCurrentLevelDescription());
        Assert.Null(MetagameProgressManager.Instance.GetLevelIntroOverrideForCurrentLevel());
    }

    [Fact]
    public void ProgressIsSavedAndReadBackOnTheNextStart()
    {
        startManagers();
        Assert.Equal(0, LevelManager.Instance.GetNumberOfLevelsWon());
        Assert.Equal(MetagameProgress.P0_None, MetagameProgressManager.Instance.GetProgress());
        LevelManager.Instance.IncreaseCurrentLevel();
        MetagameProgressManager.Instance.SetProgress(MetagameProgress.P1_EmperorArrived);
        // The test relies on the LevelDefeated event for the raised level and the progress to be
        // written before the next start.
        GlobalEventManager.Instance.Dispatch(GlobalEvents.LevelDefeated);

        startManagers();
        Assert.Equal(1, LevelManager.Instance.GetNumberOfLevelsWon());
        Assert.True(MetagameProgressManager.Instance.HasReached(MetagameProgress.P1_EmperorArrived));
        Assert.True(MetagameProgressManager.Instance.HasBeatenFirstLevelOnce());

        // A save may name only the game's own types.
        Assert.Throws<Newtonsoft.Json.JsonSerializationException>(() => Newtonsoft.Json.JsonConvert.DeserializeObject<object>(
            "{\"$type\":\"System.Text.StringBuilder, System.Private.CoreLib\"}", DataRepository.CreateSettings()));
    }

    [Fact]
    public void HumanIsGeneratedSavedAndKept()
    {
        startManagers();
        HumanFactSet human = HumanFactsManager.Instance.GetCurrentHumanFacts();
        // The occupation must be one of the five names the HumanFacts sheet supplies.
        Assert.Contains(human.Occupation, new[] { "Baker", "Gardener", "Teacher", "Night watchman", "Carpenter" });
        Assert.InRange(human.Age, 20, 60);

        startManagers();
        HumanFactSet kept = HumanFactsManager.Instance.GetCurrentHumanFacts();
        // A second start reads the saved human rather than generating a new one.
        Assert.Equal(human.GetFullName(), kept.GetFullName());
        Assert.Equal(human.Age, kept.Age);

        bool generated = false;
        GlobalEventManager.Instance.AddEventListener(GlobalEvents.HumanFactsGenerated, () => generated = true);
        HumanFactsManager.Instance.GenerateNewHumanFacts();
        Assert.True(generated);
    }

    [Fact]
    public void SettingsAreCreatedOnTheFirstRunAndAChangeIsKept()
    {
        startManagers();
        Assert.Equal(0.8f, SettingsManager.Instance.GetSoundVolume());
        Assert.True(SettingsManager.Instance.ShouldShowSubtitles());
        Assert.Equal(1f, SettingsManager.Instance.GetMouseSensitivity());
        SettingsManager.Instance.SetSoundVolume(0.3f);
        SettingsManager.Instance.SetShouldShowSubtitles(false);

        startManagers();
        Assert.Equal(0.3f, SettingsManager.Instance.GetSoundVolume());
        Assert.False(SettingsManager.Instance.ShouldShowSubtitles());
        // Music volume was never changed, so its default of 0.6 remains.
        Assert.Equal(0.6f, SettingsManager.Instance.GetMusicVolume());
    }
}
