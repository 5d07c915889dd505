/*
 * Drives the game through the Game helper and checks the audio it makes, both as printed "sound:"
 * and "subtitle:" lines and as live WorldAudioSource objects named after their clips. Each test
 * builds a fresh game with Game.New or Game.Duel and steps it with Game.Do command strings and
 * helpers such as StartRound and KillEnemies. Game.Listen hands back a list that fills with lines
 * printed after the call, so it is taken just before the step under check.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Music, sounds, commentary, subtitles and enemy speech, as the host prints them.
/// </summary>
public class AudioTests
{
    /// <summary>
    /// Single throws unless exactly one playing source carries the clip's name, so each call also
    /// checks that the clip is playing once.
    /// </summary>
    static float volume(string clip) => Object.FindObjectsOfType<WorldAudioSource>().Single(s => s.name == clip).GetComponent<AudioSource>().volume;

    [Fact]
    public void CombatMusicOnRoundStartVictoryMusicAndSoundVolumesFollowTheSettings()
    {
        Game.New();
        List<string> lines = Game.Listen();
        Game.StartRound();
        Assert.Contains("sound: CombatMusic", lines);
        Assert.Equal(0.6f, volume("CombatMusic"));
        Game.Do("press Space; frames 1; ui SettingsMenu.MusicVolume 0.2; ui SettingsMenu.SoundVolume 0.5");
        // The jump sound began a frame before the change yet reads 0.5. So a new volume reaches
        // sources already playing, and music and sound volumes are kept apart.
        Assert.Equal(0.5f, volume("JumpUp"));
        Assert.Equal(0.2f, volume("CombatMusic"));
        Game.KillEnemies();
        Assert.DoesNotContain(Object.FindObjectsOfType<WorldAudioSource>(), s => s.name == "CombatMusic");
        Game.Do("frames 300");
        Assert.Contains("sound: VictoryMusic", lines);
        // The victory music, started within 300 frames of the win, takes the music volume of 0.2
        // set earlier.
        Assert.Equal(0.2f, volume("VictoryMusic"));
    }

    [Fact]
    public void AfterAWinTheLevelsOwnVictoryLinePlaysUntilHeardAsOftenAsTheGenericOne()
    {
        Game.New();
        var commentary = new List<string>();
        for (int round = 0; round < 5; round++)
        {
            Game.StartRound();
            Game.KillEnemies();
            List<string> lines = Game.Listen();
            Game.Do("frames 240");
            // Listen starts after the kill, so the last subtitle caught in the 240 frames is that
            // round's victory commentary.
            commentary.Add(lines.Last(l => l.StartsWith("subtitle: ")));
            LevelManager.Instance.ResetCurrentLevelToStart();
            Game.Restart();
        }
        string generic1 = "subtitle: What a win! Back to the lift, champion.";
        string generic2 = "subtitle: The human lives on. Upgrades wait below.";
        string own1 = "subtitle: A first win! Nobody saw that coming.";
        string own2 = "subtitle: Round one goes to the human. Enjoy it.";
        // Trace: both generic lines come first, then both of the level's own. Once each kind has
        // been heard twice, the fifth win goes back to the first generic line.
        Assert.Equal(new[] { generic1, generic2, own1, own2, generic1 }, commentary);
    }

    [Fact]
    public void SubtitlesShowOnlyWhenTheSettingIsOn()
    {
        Game.New();
        List<string> lines = Game.Listen();
        Game.Do("ui SettingsMenu.Show; ui SettingsMenu.SubtitlesToggle false; ui SettingsMenu.OnReturnToGameClicked; ui GameFlowManager.StartGame; frames 2");
        Assert.Contains("sound: Welcome to the arena, folks. A fresh human steps up to fight.", lines);
        Assert.DoesNotContain(lines, l => l.StartsWith("subtitle: "));
        Game.Do("ui SettingsMenu.SubtitlesToggle true");
        // The toggle is turned back on before Restart and still holds after it. A fresh Listen
        // then drops the earlier lines.
        Game.Restart();
        lines = Game.Listen();
        Game.Do("ui GameFlowManager.StartGame; frames 2");
        Assert.Contains("subtitle: Welcome to the arena, folks. A fresh human steps up to fight.", lines);
    }

    [Fact]
    public void EnemiesSpeakTheirIdleLinesOneAtATimeAndNeverOverCommentary()
    {
        string[] idleLines = { "Stand still, meatbag.", "My blade is thirsty.", "You are too soft." };
        Game.New();
        Game.Do("ui GameFlowManager.StartGame");
        // No wait between lines, so that both swordsmen want to speak all the time.
        foreach (EnemySpeaker speaker in Object.FindObjectsOfType<EnemySpeaker>())
        {
            speaker.WaitBetweenIdleSpeak = new MinMaxRange();
        }
        var spoken = new HashSet<WorldAudioSource>();
        for (int frame = 0; frame < 600; frame++)
        {
            Game.Do("frames 1");
            WorldAudioSource[] speaking = Object.FindObjectsOfType<WorldAudioSource>().Where(s => idleLines.Contains(s.name)).ToArray();
            Assert.True(speaking.Length <= 1);
            Assert.False(speaking.Length == 1 && SpeechAudioManager.Instance.IsAnyoneSpeaking());
            spoken.UnionWith(speaking);
        }
        // More than four distinct speaking sources over 600 frames show that the turn-taking still
        // lets idle lines through.
        Assert.True(spoken.Count > 4);
    }

    [Fact]
    public void TheReturnToLiftReminderPlaysAfterItsWaitAndNotOnceThePlayerIsBack()
    {
        const string Reminder = "sound: The lift is waiting, human. Get in.";
        Game.New();
        ReturnToElevatorManager.Instance.WaitBeforeSpeech = 5f;
        List<string> lines = Game.Listen();
        Game.StartRound();
        Game.KillEnemies();
        Game.StepOutAndBackIntoLift();
        Assert.DoesNotContain(Reminder, lines);

        Game.Do("hold S 40; hold W 30; frames 250");
        Game.KillEnemies();
        // Out of the lift; the first second after the win is slow motion.
        Game.Do("frames 70; hold W 60; frames 170");
        Assert.DoesNotContain(Reminder, lines);
        Game.Do("frames 120");
        // The reminder stays silent through the 300 frames after the second win and is heard
        // within the next 120.
        Assert.Contains(Reminder, lines);
    }

    [Fact]
    public void ASeveredPartHittingTheGroundPlaysItsSoundOnceNotWhileItSlides()
    {
        Game.Duel(1f);
        Game.Do("click; hold D 9; frames 400");
        // The parts lie in a heap; the head is lifted clear of it and dropped.
        Transform head = Object.FindObjectsOfType<PlaySoundOnHitGround>().Single(p => p.name.EndsWith("Head")).transform;
        head.position += new Vector3(2f, 1f, 0f);
        List<string> lines = Game.Listen();
        Game.Do("frames 60");
        Assert.Single(lines, "sound: BodyPartsHitGround");
        for (int frame = 0; frame < 60; frame++)
        {
            // Nudging 0.02 per frame keeps the head on the ground, so sliding along it must not
            // count as a new hit.
            head.position += new Vector3(0.02f, 0f, 0f);
            Game.Do("frames 1");
        }
        Assert.Single(lines, "sound: BodyPartsHitGround");
    }
}
