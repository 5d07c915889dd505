/*
 * Drives the game from text commands and reports what a player would notice. Run splits a line
 * into words, sets simulated keys, mouse buttons or axes, and steps the engine through Frames
 * before releasing the input. After each Engine.Step, Frames compares the subtitle with the last
 * one seen and reports audio sources it has not yet reported, keeping both in static fields. Watch
 * must run first to hook the printer into GlobalEventManager; until then, output goes nowhere. ui
 * and status reach scene objects by reflection and return their text instead of printing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// What a player does, one command a line, and what a player would see: game events as they are
/// dispatched, subtitles, sounds, and on `status` the state of the round.
/// </summary>
public static class Commands
{
    public const string Help = "commands: frames N | hold KEY[+KEY] N | press KEY[+KEY] | click [BUTTON] | mousehold BUTTON N | mouse DX DY [N] | ui Type.Member [value] | status | quit";

    /// <summary>
    /// A no-op until Watch replaces it, so Frames can run before Watch without failing.
    /// </summary>
    static Action<string> _print = text => { };
    static string _subtitle = "";
    /// <summary>
    /// Sources already reported, so each live source is printed only once; destroyed ones are
    /// dropped at the end of each frame.
    /// </summary>
    static readonly HashSet<WorldAudioSource> _heard = new HashSet<WorldAudioSource>();

    /// <summary>
    /// From now on, prints every game event, subtitle and sound.
    /// </summary>
    public static void Watch(Action<string> print)
    {
        _print = print;
        GlobalEventManager events = GlobalEventManager.Instance;
        // Each public field of GlobalEvents is read as a static string event name, and a listener
        // with no argument is added to print that name.
        foreach (FieldInfo field in typeof(GlobalEvents).GetFields())
        {
            string name = (string)field.GetValue(null);
            events.AddEventListener(name, () => print("event " + name));
        }
        // These four events also get listeners that print their payload.
        events.AddEventListener<Character>(GlobalEvents.CharacterKilled, character => print("event CharacterKilled " + character.name));
        events.AddEventListener<UpgradeDescription>(GlobalEvents.UpgradeCompleted, upgrade => print("event UpgradeCompleted " + upgrade.UpgradeType));
        events.AddEventListener<float>(GlobalEvents.InsufficientEnergyAttempt, energy => print("event InsufficientEnergyAttempt " + energy));
        events.AddEventListener<MetagameProgress>(GlobalEvents.LevelSpawnedWithProgressTrigger, progress => print("event LevelSpawnedWithProgressTrigger " + progress));
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Step();
            string subtitle = SpeechAudioManager.Instance.SubtitleLabel.text;
            // Only a change to non-empty text is printed. Because a blank still updates _subtitle,
            // the sequence "A", "", "A" prints A twice.
            if (subtitle != _subtitle && subtitle != "")
            {
                _print("subtitle: " + subtitle);
            }
            _subtitle = subtitle;
            foreach (WorldAudioSource source in Object.FindObjectsOfType<WorldAudioSource>())
            {
                if (_heard.Add(source))
                {
                    _print("sound: " + source.name);
                }
            }
            // Destroyed sources compare equal to null in Unity, so this keeps the set from holding
            // dead objects.
            _heard.RemoveWhere(source => source == null);
        }
    }

    public static string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Parses the word at index, or returns fallback when the line is shorter. "hold W 30"
        // gives number(2, 1) = 30, while "press W" gives 1.
        int number(int index, int fallback) => words.Length > index ? int.Parse(words[index]) : fallback;
        switch (words[0])
        {
            case "frames":
                Frames(number(1, 1));
                break;
            case "hold":
            case "press":
                // Keys are joined by '+' and parsed into KeyCode case-insensitively, so "hold
                // w+space 10" holds W and Space together for 10 frames. "press" differs from
                // "hold" only in usually being given no count.
                KeyCode[] keys = words[1].Split('+').Select(key => (KeyCode)Enum.Parse(typeof(KeyCode), key, true)).ToArray();
                Array.ForEach(keys, key => Input.SetKey(key, true));
                Frames(number(2, 1));
                // Keys are released after the frames, so the next command starts with them up.
                Array.ForEach(keys, key => Input.SetKey(key, false));
                break;
            case "click":
            case "mousehold":
                // The button index defaults to 0, and both words accept a frame count: "click 1"
                // presses button 1 for one frame.
                Input.SetMouseButton(number(1, 0), true);
                Frames(number(2, 1));
                Input.SetMouseButton(number(1, 0), false);
                break;
            case "mouse":
                // The axes are set again before every frame, so "mouse 5 -2 3" applies X 5 and Y
                // -2 on each of 3 frames.
                for (int i = 0; i < number(3, 1); i++)
                {
                    Input.SetAxis("Mouse X", float.Parse(words[1]));
                    Input.SetAxis("Mouse Y", float.Parse(words[2]));
                    Frames(1);
                }
                break;
            case "ui":
                return ui(words[1], words.Length > 2 ? words[2] : null);
            case "status":
                return status();
            default:
                return Help + "\n";
        }
        // Input commands return nothing; what they cause comes out through _print.
        return "";
    }

    /// <summary>
    /// Calls a public method of the scene's object of that type, or of the shown object of that name
    /// that has it, as a button does, or sets the value of the UI control in that field, as the
    /// player does.
    /// </summary>
    static string ui(string target, string value)
    {
        string[] parts = target.Split('.');
        // Objects is searched first so inactive objects built by Make are found. The fallback scan
        // matches either a type name or an object name whose component has the named method.
        Component component = GameScene.Objects.Values.FirstOrDefault(c => c.GetType().Name == parts[0])
            ?? Object.FindObjectsOfType<Component>().FirstOrDefault(c => c.GetType().Name == parts[0] || c.name == parts[0] && c.GetType().GetMethod(parts[1]) != null);
        if (component == null)
        {
            return "no " + parts[0] + "\n";
        }
        // When parts[1] names a field holding a Toggle, Slider or Dropdown, value is parsed into
        // it. "ui SettingsMenu.MusicVolume 0.5" sets that slider to 0.5.
        FieldInfo field = component.GetType().GetField(parts[1]);
        object control = field?.GetValue(component);
        if (control is Toggle toggle)
        {
            toggle.isOn = bool.Parse(value);
        }
        else if (control is Slider slider)
        {
            slider.value = float.Parse(value);
        }
        else if (control is Dropdown dropdown)
        {
            dropdown.value = int.Parse(value);
        }
        else
        {
            MethodInfo method = component.GetType().GetMethod(parts[1]);
            // Every parameter is converted from the same value string, so a method with no
            // parameters gets none. A null return becomes an empty string.
            object[] arguments = method.GetParameters().Select(p => Convert.ChangeType(value, p.ParameterType)).ToArray();
            return (method.Invoke(component, arguments) ?? "").ToString();
        }
        return "";
    }

    static string status()
    {
        var text = new StringBuilder();
        LevelDescription level = LevelManager.Instance.GetCurrentLevelDescription();
        // The level number is levels won plus one, so it shows 1 before any win.
        text.AppendLine($"level {LevelManager.Instance.GetNumberOfLevelsWon() + 1} {level?.PrefabName}, in combat {GameFlowManager.Instance.IsInCombat()}, round won {GameFlowManager.Instance.HasWonRound()}");
        ArenaLift lift = ArenaLiftManager.Instance.Lift;
        text.AppendLine($"lift at {lift.transform.position}, target {lift.GetTargetPosition()}, player in lift {lift.IsPlayerInLift()}");
        FirstPersonMover player = CharacterTracker.Instance.GetPlayer();
        EnergySource energy = player?.GetEnergySource();
        text.AppendLine(player == null ? "player: none" : $"player: {(player.IsAlive() ? "alive" : "dead")}, weapon {player.GetEquippedWeaponType()}, energy {energy?.GetEnergy():0.0}/{energy?.GetMaxEnergy()}, at {player.transform.position}, facing {player.transform.eulerAngles.y:0}");
        IEnumerable<Character> enemies = Object.FindObjectsOfType<Character>().Where(c => c.IsAlive() && !c.IsPlayer && !c.IsNeutral);
        text.AppendLine("enemies alive: " + string.Join(", ", enemies.Select(e => e.name + " at " + e.transform.position)));
        GarbageTarget[] garbage = Object.FindObjectsOfType<GarbageTarget>();
        // Lying garbage is the remainder: 10 pieces with 2 carried and 3 collected shows 5 lying.
        int carried = garbage.Count(g => g.IsCarried()), collected = garbage.Count(g => g.State == GarbageState.InGarbageShute);
        text.AppendLine($"garbage: {garbage.Length - carried - collected} lying, {carried} carried, {collected} in the chute or garbage room; garbage robots at work: {Object.FindObjectsOfType<GarbageRobot>().Count(r => r.IsAlive())}");
        // Every public field of GameUIRoot is treated as a panel; one is listed when its own
        // active flag is set.
        IEnumerable<Component> panels = typeof(GameUIRoot).GetFields().Select(f => f.GetValue(GameUIRoot.Instance) as Component);
        text.AppendLine("panels open: " + string.Join(", ", panels.Where(p => p.gameObject.activeSelf).Select(p => p.GetType().Name)));
        return text.ToString();
    }
}
