using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene the game's managers expect, built as the engine's scene file would hold it: the
/// managers with their inspector values, the world roots, the rooms, the lift, the upgrade station
/// and the UI. Below the arena (floor at y 0) one lift shaft holds the upgrade room (y -20) and the
/// start area (y -40); each room's floor ends where the lift's begins.
/// </summary>
public static partial class GameScene
{
    /// <summary>
    /// The scene objects the host built, by type, so that a command can reach one even while it is
    /// inactive.
    /// </summary>
    public static readonly Dictionary<Type, Component> Objects = new Dictionary<Type, Component>();

    /// <summary>
    /// An object built inactive, its component's fields set, then activated, as a scene load does.
    /// </summary>
    public static T Make<T>(string name, Action<T> setFields = null, Transform parent = null) where T : Component
    {
        var gameObject = new GameObject(name);
        gameObject.SetActive(false);
        if (parent != null)
        {
            gameObject.transform.SetParent(parent, false);
        }
        T component = gameObject.AddComponent<T>();
        setFields?.Invoke(component);
        gameObject.SetActive(true);
        Objects[typeof(T)] = component;
        return component;
    }

    public static Transform Node(string name, Transform parent, Vector3 localPosition)
    {
        var node = new GameObject(name).transform;
        node.SetParent(parent, false);
        node.localPosition = localPosition;
        return node;
    }

    /// <summary>
    /// Floors and the forcefield are this thick, so that a body knocked two units into one is pushed
    /// back out on the side it came from.
    /// </summary>
    const float SolidDepth = 3.5f;

    /// <summary>
    /// A solid box tagged as the environment, such as a wall.
    /// </summary>
    public static Transform Wall(string name, Transform parent, Vector3 center, Vector3 size)
    {
        Transform wall = Node(name, parent, center);
        wall.gameObject.tag = "Environment";
        wall.gameObject.AddComponent<Collider>().size = size;
        return wall;
    }

    /// <summary>
    /// A solid box the characters stand on: a Floor, tagged as the environment.
    /// </summary>
    public static void Floor(string name, Transform parent, Vector3 topCenter, Vector3 size)
    {
        Wall(name, parent, topCenter - new Vector3(0f, size.y / 2f, 0f), size).gameObject.AddComponent<Floor>();
    }

    static T panel<T>(string name, Transform ui, bool isShown = true) where T : Component
    {
        T component = Make<T>(name, null, ui);
        component.gameObject.SetActive(isShown);
        return component;
    }

    static Text label(string name, Transform parent) => Make<Text>(name, null, parent);

    /// <summary>
    /// Builds the whole scene; the first frame then starts the game (GameFlowManager.Start).
    /// </summary>
    public static void Build(string saveFolder)
    {
        Engine.Reset();
        Objects.Clear();
        Levels.Clear();
        Application.persistentDataPath = saveFolder;
        Directory.CreateDirectory(saveFolder);

        Transform managers = new GameObject("Managers").transform;
        Make<GlobalEventManager>("GlobalEventManager", null, managers);
        Make<DelegateScheduler>("DelegateScheduler", null, managers);
        Make<DataRepository>("DataRepository", null, managers);
        Make<TimeManager>("TimeManager", null, managers);
        Make<InputManager>("InputManager", null, managers);
        Transform world = Make<WorldRoot>("World").transform;
        Make<LevelSpecificWorldRoot>("Level");
        Make<GarbageWorldRoot>("Garbage");
        Make<CharacterTracker>("CharacterTracker", null, managers);
        Make<AIManager>("AIManager", null, managers);

        buildPrefabs();
        Make<LevelManager>("LevelManager", m => { m.PathUnderAssets = "Levels"; m.CurrentLevelOverride = -1; }, managers);
        Make<HumanFactsManager>("HumanFactsManager", m =>
        {
            m.SpreadsheetPathUnderAssets = "HumanFacts";
            m.AgeRange = range(18f, 70f);
            m.FavouriteColors = new[]
            {
                new HumanFavouriteColor { ColorName = "Red", ColorValue = new Color(0.9f, 0.2f, 0.2f) },
                new HumanFavouriteColor { ColorName = "Green", ColorValue = new Color(0.2f, 0.8f, 0.3f) },
                new HumanFavouriteColor { ColorName = "Blue", ColorValue = new Color(0.2f, 0.4f, 0.9f) }
            };
        }, managers);
        Make<MetagameProgressManager>("MetagameProgressManager", m => m.NumEscapedHumansForFinalBattle = 3, managers);
        Make<SettingsManager>("SettingsManager", m =>
        {
            m.MinMouseSensitivity = 0.2f;
            m.MaxMouseSensitivity = 5f;
            m.DefaultMouseSensitivity = 1f;
            m.DefaultSubtitles = true;
            m.DefaultSoundVolume = 0.8f;
            m.DefaultMusicVolume = 0.6f;
        }, managers);
        Make<CutSceneManager>("CutSceneManager", m => m.ConstructionTime = 3f, managers);
        Make<CloneManager>("CloneManager", null, managers);
        Make<UpgradeManager>("UpgradeManager", null, managers);
        Make<GarbageManager>("GarbageManager", null, managers);
        Make<EmperorArrivalManager>("EmperorArrivalManager", null, managers);
        Camera titleCamera = Make<Camera>("TitleScreenCamera");
        Make<ArenaCameraManager>("ArenaCameraManager", m => m.TitleScreenCamera = titleCamera, managers);

        Transform ui = new GameObject("UI").transform;
        buildAudio(ui);

        // The rooms around the lift shaft at x 0, z -15.
        Transform rooms = Node("Rooms", null, Vector3.zero);
        Floor("StartRoomFloor", rooms, new Vector3(0f, -40f, -21f), new Vector3(8f, SolidDepth, 8f));
        Floor("UpgradeRoomFloor", rooms, new Vector3(0f, -20f, -21f), new Vector3(8f, SolidDepth, 8f));
        Transform startSpawn = Node("StartRoomSpawnPoint", rooms, new Vector3(0f, -40f, -21f));
        Transform upgradeSpawn = Node("UpgradeRoomSpawnPoint", rooms, new Vector3(0f, -20f, -21f));
        ArenaLift lift = Make<ArenaLift>("ArenaLift", l =>
        {
            l.MoveUpHash = new ITweenHash { TimeToTravel = 4f };
            l.StartAreaStop = Node("StartAreaStop", rooms, new Vector3(0f, -40f, -15f));
            l.UpgradeRoomStop = Node("UpgradeRoomStop", rooms, new Vector3(0f, -20f, -15f));
            l.ArenaStop = Node("ArenaStop", rooms, new Vector3(0f, 0f, -15f));
            Collider inside = l.gameObject.AddComponent<Collider>();
            inside.isTrigger = true;
            inside.center = new Vector3(0f, 1f, 0f);
            inside.size = new Vector3(3.2f, 2f, 3.2f);
            Floor("LiftFloor", l.transform, Vector3.zero, new Vector3(4f, SolidDepth, 4f));
        });
        lift.transform.position = new Vector3(0f, -40f, -15f);
        buildWalls(rooms);
        Make<ArenaLiftManager>("ArenaLiftManager", m => m.Lift = lift, managers);
        buildUpgradeStation(rooms, ui);

        Make<GameFlowManager>("GameFlowManager", m =>
        {
            m.PlayerPrefab = _playerPrefab;
            m.StartRoomSpawnPoint = startSpawn;
            m.UpgradeRoomSpawnPoint = upgradeSpawn;
            m.CommentatorDelayAfterRoundEnd = 2f;
            m.AnnouncerDelayAfterRoundEnd = 1f;
            m.VictoryMusicDelayAfterRoundEnd = 3f;
        }, managers);

        buildUI(ui);
        buildGarbage(rooms);
        buildStory(rooms);
        buildUpgradeScreen(GameUIRoot.Instance, ui, rooms);
    }

    /// <summary>
    /// The walls round the arena's floor (x -16 to 16, z -13 to 21) and round the lift's stop at its
    /// south edge (x -2 to 2, z -17 to -13), 14 high, above any knockback, and 16 deep, so that a body
    /// knocked into a corner of the lift's stop comes back out on the arena; the forcefield fills the
    /// gap in the north wall.
    /// </summary>
    static void buildWalls(Transform rooms)
    {
        const float depth = 16f;
        var side = new Vector3(depth, 24f, 34f + 2f * depth);
        Wall("WestWall", rooms, new Vector3(-16f - depth / 2f, 2f, 4f), side);
        Wall("EastWall", rooms, new Vector3(16f + depth / 2f, 2f, 4f), side);
        foreach (float x in new[] { -9f, 9f })
        {
            Wall("NorthWall", rooms, new Vector3(x, 2f, 21f + depth / 2f), new Vector3(14f, 24f, depth));
            Wall("SouthWall", rooms, new Vector3(x, 2f, -13f - depth / 2f), new Vector3(14f, 24f, depth));
        }
        Wall("LiftStopWall", rooms, new Vector3(0f, 2f, -15f - depth / 2f), new Vector3(4f, 24f, depth - 4f));

        // Below them, from under the start room (y -44) to the arena's walls (y -10), the walls round the
        // rooms (x -4 to 4, z -33 to -17) and the shaft (x -2 to 2, z -17 to -13), 4 deep: each room
        // opens 4 high into the shaft, and the shaft only into the rooms and onto the arena.
        foreach (float sign in new[] { -1f, 1f })
        {
            Wall("RoomSideWall", rooms, new Vector3(6f * sign, -27f, -25f), new Vector3(4f, 34f, 24f));
            Wall("ShaftSideWall", rooms, new Vector3(3f * sign, -27f, -15f), new Vector3(2f, 34f, 4f));
        }
        Wall("StartRoomBackWall", rooms, new Vector3(0f, -33.75f, -27f), new Vector3(8f, 20.5f, 4f));
        Wall("UpgradeRoomBackWall", rooms, new Vector3(0f, -17f, -35f), new Vector3(8f, 14f, 4f));
        Wall("ShaftNorthWall", rooms, new Vector3(0f, -22f, -11f), new Vector3(8f, 44f, 4f));
        Wall("ShaftSouthWall", rooms, new Vector3(0f, -29.75f, -19f), new Vector3(4f, 12.5f, 4f));
        Wall("ShaftSouthWall", rooms, new Vector3(0f, -13f, -19f), new Vector3(4f, 6f, 4f));
    }

    static void buildUI(Transform ui)
    {
        EnergyUI energy = Make<EnergyUI>("EnergyUI", e => e.ErrorDisplayTime = 2f, ui);
        energy.EnergyLabel = label("EnergyLabel", energy.transform);
        energy.ErrorLabel = label("ErrorLabel", energy.transform);
        SettingsMenu settings = Make<SettingsMenu>("SettingsMenu", s =>
        {
            s.InvertMouseToggle = Make<Toggle>("InvertMouse", t => t.onValueChanged = v => s.OnInvertMouseValueChanged(), s.transform);
            s.MouseSensitivitySlider = Make<Slider>("MouseSensitivity", t => t.onValueChanged = v => s.OnMouseSensitivityValueChanged(), s.transform);
            s.ScreenResolutionDropDown = Make<Dropdown>("ScreenResolution", t => t.onValueChanged = v => s.OnScreenResolutionChanged(), s.transform);
            s.QualityDropDown = Make<Dropdown>("Quality", t => t.onValueChanged = v => s.OnQualityValueChanged(), s.transform);
            s.SoundVolume = Make<Slider>("SoundVolume", t => t.onValueChanged = v => s.OnSoundVolumeChanged(), s.transform);
            s.MusicVolume = Make<Slider>("MusicVolume", t => t.onValueChanged = v => s.OnMusicVolumeChanged(), s.transform);
            s.SubtitlesToggle = Make<Toggle>("Subtitles", t => t.onValueChanged = v => s.OnSubtitleValueChanged(), s.transform);
        }, ui);
        settings.gameObject.SetActive(false);
        Make<HumanFactsUI>("HumanFactsUI", h =>
        {
            h.NextHumanLabel = label("NextHuman", h.transform);
            h.NameLabel = label("Name", h.transform);
            h.OccupationLabel = label("Occupation", h.transform);
            h.AgeLabel = label("Age", h.transform);
            h.FavColorLabel = label("FavColor", h.transform);
        }, ui);

        Make<GameUIRoot>("GameUIRoot", root =>
        {
            root.EnergyUI = energy;
            root.SettingsMenu = settings;
            root.CloneUI = panel<CloneUI>("CloneUI", ui);
            root.TitleScreenUI = panel<TitleScreenUI>("TitleScreenUI", ui);
            root.FeedbackOverlay = panel<FeedbackOverlay>("FeedbackOverlay", ui, false);
            root.WinLoseDialog = panel<WinLoseDialog>("WinLoseDialog", ui, false);
            root.EscMenu = panel<EscMenu>("EscMenu", ui, false);
            root.UpgradeUI = panel<UpgradeUI>("UpgradeUI", ui, false);
            root.TutorialOverlay = panel<TutorialOverlay>("TutorialOverlay", ui, false);
            root.TutorialOverlay.DisplayTime = 5f;
            root.TutorialOverlayBow = panel<TutorialOverlayBow>("TutorialOverlayBow", ui, false);
            root.TutorialOverlayBow.DisplayTime = 5f;
        }, ui);
    }

    static void buildUpgradeStation(Transform rooms, Transform ui)
    {
        Make<UpgradeStation>("UpgradeStation", s =>
        {
            s.transform.SetParent(rooms, false);
            s.transform.position = new Vector3(3f, -20f, -23f);
            s.RobotAnimator = s.gameObject.AddComponent<Animator>();
            s.RobotAnimator.runtimeAnimatorController = robotAnimation();
            s.RobotSpine = Make<ITweenMover>("RobotSpine", null, s.transform);
            s.PlayerHandParent = Node("Hand", s.RobotSpine.transform, new Vector3(0f, 1f, 1f));
            s.UpgradeCamera = Node("UpgradeCamera", s.transform, new Vector3(0f, 2f, 3f));
            s.PressETarget = Node("PressETarget", s.transform, new Vector3(0f, 0f, 1.5f));
            s.MaxActivationDistance = 2f;
            s.FacePlayerHash = new ITweenHash { TimeToTravel = 0.4f };
            s.FaceForwardHash = new ITweenHash { TimeToTravel = 0.4f };
            s.MoveToHandTime = 0.4f;
            s.CameraMoveTime_Grab = 0.5f;
            s.CameraMoveTime_Release = 0.5f;
            s.CameraMoveTime_ReleaseAfterUpgrade = 0.5f;
            s.UpgradePressE = Make<FollowWorldTransform>("UpgradePressE", f => f.Target = s.PressETarget, ui).gameObject;
            s.UpgradePressE.AddComponent<Animator>();
            s.UpgradeAvailableLabel = label("UpgradeAvailableLabel", ui).gameObject;
            s.UpgradeNotAvailableLabel = label("UpgradeNotAvailableLabel", ui).gameObject;
        });
    }
}
