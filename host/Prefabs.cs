/*
 * Builds the prefab templates from PicaVoxel volumes: active GameObjects marked as prefabs, not
 * recorded in Objects. buildPrefabs runs the steps in order: upgrades, then one character model
 * shared by the player and every swordsman, then the enemy list, which buildWalkers may extend
 * before EnemyFactory copies it to an array. It then builds the levels, registered with Resources
 * and in Levels, the hazards, the projectiles and AttackManager. Body parts are voxel boxes linked
 * by connect through the voxel indices where they touch. Animation is described as named states
 * with durations, events, sword turns and follow-on states.
 */
using System;
using System.Collections.Generic;
using PicaVoxel;
using UnityEngine;

/// <summary>
/// The prefabs, built from placeholder voxel boxes (0.1 units a voxel), and the managers that
/// hold them. A character stands 2 units tall: legs, spine, torso with head and arms, and a sword
/// swung from the top of the torso.
/// </summary>
public static partial class GameScene
{
    /// <summary>
    /// Voxel counts times this give units, so a leg 8 voxels tall is 0.8 units.
    /// </summary>
    const float VoxelSize = 0.1f;
    /// <summary>
    /// Relative to the model's root, this must match the names given to the torso node and the
    /// sword pivot node in characterModel; the animation turns use it to find the pivot.
    /// </summary>
    const string SwordPivotPath = "Torso/SwordPivot";

    /// <summary>
    /// Set in buildPrefabs, which Build calls before it hands the prefab to GameFlowManager.
    /// </summary>
    static FirstPersonMover _playerPrefab;
    /// <summary>
    /// Cleared at the start of each Build; a level built again under the same name replaces the
    /// entry.
    /// </summary>
    static readonly Dictionary<string, GameObject> Levels = new Dictionary<string, GameObject>();

    // Filled in by the parts of the scene that other files build.
    static partial void buildWalkers(List<EnemyConfiguration> enemies, CharacterModel model);
    static partial void buildHazards();
    static partial void buildGarbage(Transform rooms);
    static partial void buildStory(Transform rooms);
    static partial void buildUpgradeScreen(GameUIRoot root, Transform ui, Transform rooms);

    /// <summary>
    /// Not made through Make, so the object stays active and out of Objects.
    /// </summary>
    static GameObject prefab(string name)
    {
        var gameObject = new GameObject(name);
        gameObject.MarkAsPrefab();
        return gameObject;
    }

    static T child<T>(Transform parent, string name, Vector3 localPosition) where T : Component
    {
        return Node(name, parent, localPosition).gameObject.AddComponent<T>();
    }

    static Collider box(Transform parent, string name, Vector3 localPosition, Vector3 size, bool isTrigger)
    {
        Collider collider = child<Collider>(parent, name, localPosition);
        collider.size = size;
        collider.isTrigger = isTrigger;
        return collider;
    }

    /// <summary>
    /// A box of active voxels centred on its object; voxels with value 2 carry the pattern colour.
    /// </summary>
    public static Volume VoxelBox(string name, Transform parent, Vector3 localPosition, int x, int y, int z, bool isTrigger = true, Func<int, int, int, bool> isPattern = null)
    {
        Volume volume = child<Volume>(parent, name, localPosition);
        volume.XSize = x;
        volume.YSize = y;
        volume.ZSize = z;
        volume.VoxelSize = VoxelSize;
        // Half the box's size in units, so the box is centred on its object: a 6×6×4 torso gets
        // pivot (0.3, 0.3, 0.2).
        volume.Pivot = new Vector3(x, y, z) * (VoxelSize / 2f);
        volume.CollisionTrigger = isTrigger;
        Frame frame = child<Frame>(volume.transform, "Frame", Vector3.zero);
        frame.XSize = x;
        frame.YSize = y;
        frame.ZSize = z;
        // One voxel per cell; the flat index is mapped back to coordinates for isPattern.
        frame.Voxels = new Voxel[x * y * z];
        for (int i = 0; i < frame.Voxels.Length; i++)
        {
            PicaVoxelPoint point = frame.GetArrayPosition(i);
            bool pattern = isPattern != null && isPattern(point.X, point.Y, point.Z);
            // Every voxel is active and grey; pattern voxels get value 2, the value characterModel
            // sets as PatternVoxelValue.
            frame.Voxels[i] = new Voxel { Active = true, Value = (byte)(pattern ? 2 : 0), Color = new Color(0.6f, 0.6f, 0.65f) };
        }
        volume.Frames.Add(frame);
        volume.CreateChunks();
        return volume;
    }

    static MechBodyPart part(MechBodyPartType type, Transform parent, Vector3 localPosition, int x, int y, int z, Func<int, int, int, bool> isPattern = null)
    {
        // The part's object is named after its type, such as "Torso".
        MechBodyPart part = VoxelBox(type.ToString(), parent, localPosition, x, y, z, true, isPattern).gameObject.AddComponent<MechBodyPart>();
        part.PartType = type;
        return part;
    }

    /// <summary>
    /// Returns the flat indices, in ascending order, of the current frame's voxels that pick
    /// selects.
    /// </summary>
    static List<int> voxelsWhere(MechBodyPart part, Func<int, int, int, bool> pick)
    {
        Frame frame = part.GetComponent<Volume>().GetCurrentFrame();
        var indices = new List<int>();
        for (int i = 0; i < frame.Voxels.Length; i++)
        {
            PicaVoxelPoint point = frame.GetArrayPosition(i);
            if (pick(point.X, point.Y, point.Z))
            {
                indices.Add(i);
            }
        }
        return indices;
    }

    /// <summary>
    /// Hangs the child on the parent: the voxels picked on each side touch the other.
    /// </summary>
    static void connect(MechBodyPart parent, MechBodyPart child, Func<int, int, int, bool> onParent, Func<int, int, int, bool> onChild)
    {
        // The link is stored both ways: the parent adds to a list, while the child holds a single
        // ParentConnection that a second connect would overwrite.
        parent.ChildConnections.Add(new BodyPartConnection { BodyPart = child, ConnectionArrayPositions = voxelsWhere(parent, onParent) });
        child.ParentConnection = new BodyPartConnection { BodyPart = parent, ConnectionArrayPositions = voxelsWhere(child, onChild) };
    }

    static CharacterModel characterModel()
    {
        GameObject root = prefab("CharacterModel");
        CharacterModel model = root.AddComponent<CharacterModel>();
        model.PatternVoxelValue = 2;
        model.UpperAnimator = root.AddComponent<Animator>();
        model.UpperAnimator.runtimeAnimatorController = upperAnimation();
        model.LegsTransform = Node("Legs", root.transform, Vector3.zero);
        model.LegsAnimator = model.LegsTransform.gameObject.AddComponent<Animator>();
        // The stack reaches exactly 2 units: legs centred at 0.4 and 8 voxels tall span 0 to 0.8,
        // the spine 0.8 to 1.0, the torso at 1.3 spans 1.0 to 1.6, and the head at 1.8 spans 1.6
        // to 2.0.
        MechBodyPart leftLeg = part(MechBodyPartType.LeftLeg, model.LegsTransform, new Vector3(-0.15f, 0.4f, 0f), 3, 8, 3);
        MechBodyPart rightLeg = part(MechBodyPartType.RightLeg, model.LegsTransform, new Vector3(0.15f, 0.4f, 0f), 3, 8, 3);
        model.SpineTransform = Node("Spine", root.transform, Vector3.zero);
        MechBodyPart spine = part(MechBodyPartType.Spine, model.SpineTransform, new Vector3(0f, 0.9f, 0f), 6, 2, 3);
        model.TorsoTransform = Node("Torso", root.transform, new Vector3(0f, 1.3f, 0f));
        // The pattern is the torso's z = 3 face on rows y 0, 2 and 4: 18 voxels.
        MechBodyPart torso = part(MechBodyPartType.Torso, model.TorsoTransform, Vector3.zero, 6, 6, 4, (x, y, z) => z == 3 && y % 2 == 0);
        MechBodyPart head = part(MechBodyPartType.Head, model.TorsoTransform, new Vector3(0f, 0.5f, 0f), 4, 4, 4);
        MechBodyPart leftArm = part(MechBodyPartType.LeftArm, model.TorsoTransform, new Vector3(-0.4f, 0f, 0f), 2, 6, 2);
        MechBodyPart rightArm = part(MechBodyPartType.RightArm, model.TorsoTransform, new Vector3(0.4f, 0f, 0f), 2, 6, 2);
        // The torso's top row in columns 1 to 4 is 16 voxels (4 × 4 deep) and meets the head's
        // 16-voxel bottom row.
        connect(torso, head, (x, y, z) => y == 5 && x >= 1 && x <= 4, (x, y, z) => y == 0);
        // The torso's outer columns at y 4 and 5 (8 voxels each) meet the inner column of each
        // 2-wide arm: x 1 on the left arm, x 0 on the right.
        connect(torso, leftArm, (x, y, z) => x == 0 && y >= 4, (x, y, z) => x == 1 && y >= 4);
        connect(torso, rightArm, (x, y, z) => x == 5 && y >= 4, (x, y, z) => x == 0 && y >= 4);
        // The spine hangs under the torso: 18 voxels of the torso's bottom row (z 0 to 2) against
        // the spine's 18-voxel top row. The legs split the spine's bottom row at x 3.
        connect(torso, spine, (x, y, z) => y == 0 && z < 3, (x, y, z) => y == 1);
        connect(spine, leftLeg, (x, y, z) => y == 0 && x < 3, (x, y, z) => y == 7);
        connect(spine, rightLeg, (x, y, z) => y == 0 && x >= 3, (x, y, z) => y == 7);

        // The sword hangs from a pivot that the strikes turn; its blade runs 1.4 units ahead.
        Transform pivot = Node("SwordPivot", model.TorsoTransform, new Vector3(0f, 0.25f, 0f));
        // A turn of -90 degrees about x points the pivot's forward axis straight up, so the sword
        // rests raised, the pose the animations call raised.
        pivot.localEulerAngles = new Vector3(-90f, 0f, 0f);
        // 14 voxels make 1.4 units along the pivot's forward axis, starting 0.15 from it.
        Volume sword = VoxelBox("Sword", pivot, new Vector3(0f, 0f, 0.15f), 1, 1, 14);
        // Centred across the blade but at z 0 along it, so the blade runs forward from its object
        // rather than being centred on it.
        sword.Pivot = new Vector3(0.05f, 0.05f, 0f);
        sword.GetCurrentFrame().UpdateChunk();
        model.SwordTransform = sword.transform;
        // The cut box is centred at 0.7 and 1.4 long, so it covers the blade from 0 to 1.4; the
        // edge points sit at 0.05 and 1.4 along it.
        model.SwordHitArea = bladeCutArea(sword.transform, new Vector3(0f, 0f, 0.7f), new Vector3(0.1f, 0.1f, 1.4f), new Vector3(0f, 0f, 0.05f), new Vector3(0f, 0f, 1.4f));
        model.BowTransform = VoxelBox("Bow", model.TorsoTransform, new Vector3(-0.3f, 0f, 0.4f), 1, 8, 1).transform;
        model.ArrowHolder = Node("ArrowHolder", model.TorsoTransform, new Vector3(0f, 0.1f, 0.5f));
        // The body's solid box, that it stands on and that keeps others off; death takes it away.
        model.FloorCollider = box(root.transform, "FloorCollider", new Vector3(0f, 1f, 0f), new Vector3(0.8f, 2f, 0.8f), false).transform;
        // A trigger box in front of the chest: 1.1 to 1.9 high and 0.5 to 1.1 ahead.
        box(root.transform, "SwordBlockArea", new Vector3(0f, 1.5f, 0.8f), new Vector3(1f, 0.8f, 0.6f), true).gameObject.AddComponent<SwordBlockArea>();
        model.ConstructionProps = new[] { Node("ConstructionScaffold", root.transform, Vector3.zero).gameObject };
        return model;
    }

    static BladeCutArea bladeCutArea(Transform parent, Vector3 center, Vector3 size, Vector3 edge1, Vector3 edge2)
    {
        // The box sits at the parent's origin, and the collider's centre carries the offset, so
        // the edge points stay relative to that origin.
        Collider collider = box(parent, "CutArea", Vector3.zero, size, true);
        collider.center = center;
        BladeCutArea area = collider.gameObject.AddComponent<BladeCutArea>();
        area.EdgePoint1 = Node("EdgePoint1", area.transform, edge1);
        area.EdgePoint2 = Node("EdgePoint2", area.transform, edge2);
        return area;
    }

    /// <summary>
    /// A first person character: the player's kind, or a swordsman driven by its AI.
    /// </summary>
    static FirstPersonMover firstPersonMover(string name, CharacterModel model, bool isPlayer, float maxSpeed)
    {
        // Every character, player or enemy, gets these shared settings, an UpgradeCollection and a
        // Rigidbody.
        GameObject root = prefab(name);
        FirstPersonMover mover = root.AddComponent<FirstPersonMover>();
        mover.IsPlayer = isPlayer;
        mover.MaxSpeed = maxSpeed;
        mover.CharacterModelPrefab = model;
        mover.AttackSpeed = 1f;
        mover.CursorRotationSpeedHorizontal = 2f;
        mover.CursorRotationSpeedVertical = 2f;
        mover.CollisionRadius = 0.4f;
        mover.VelocityKnockbackOnImpact = 5f;
        mover.DistanceToKnockback = 0.5f;
        mover.MinCameraTilt = -80f;
        mover.MaxCameraTilt = 80f;
        mover.JumpVelocity = new Vector3(0f, 5f, 0f);
        mover.KickVelocityMagnitude = 4f;
        mover.KickedVelocityMagnitude = 6f;
        mover.MaxDistanceToKick = 2f;
        mover.KickedTimeToStayDown = 1f;
        // At 1.7, near the top of the 2-unit body.
        mover.CameraHolderTransform = Node("CameraHolder", root.transform, new Vector3(0f, 1.7f, 0f));
        root.AddComponent<UpgradeCollection>();
        root.AddComponent<Rigidbody>();
        return mover;
    }

    static FirstPersonMover playerPrefab(CharacterModel model)
    {
        FirstPersonMover player = firstPersonMover("Player", model, true, 5f);
        player.gameObject.AddComponent<PlayerInputController>();
        // Only the player gets an energy source; swordsmen have none.
        player.gameObject.AddComponent<EnergySource>().FillRate = 0.5f;
        player.CameraHolderAnimator = player.CameraHolderTransform.gameObject.AddComponent<Animator>();
        player.CameraHolderAnimator.runtimeAnimatorController = cameraAnimation();
        player.PlayerCamera = child<Camera>(player.CameraHolderTransform, "PlayerCamera", Vector3.zero);
        player.PlayerCamera.gameObject.AddComponent<CameraShaker>();
        return player;
    }

    static Transform swordsman(EnemyType type, CharacterModel model, float maxSpeed, params UpgradeType[] upgrades)
    {
        FirstPersonMover swordsman = firstPersonMover(type.ToString(), model, false, maxSpeed);
        // Each upgrade type is turned into an upgrade through Upgrade: Swordsman1 gets none,
        // Swordsman2 one and Swordsman3 three.
        swordsman.GetComponent<UpgradeCollection>().Upgrades = System.Array.ConvertAll(upgrades, u => Upgrade(u));
        AISwordsmanController ai = swordsman.gameObject.AddComponent<AISwordsmanController>();
        ai.RunForwardUntilRange = 1.1f;
        ai.MaxRangeToAttack = 1.5f;
        ai.HorzinotalCursorMovementPerRelativeRotation = 0.05f;
        ai.WaitBetweenAttacks = range(1f, 2f);
        ai.WaitBetweenJumps = range(6f, 12f);
        ai.JumpKickFrequency = range(0.2f, 0.4f);
        ai.StrafeDuration = range(0.5f, 1f);
        ai.WaitbetweenStrafes = range(3f, 6f);
        ai.AllowStrafing = true;
        EnemySpeaker speaker = swordsman.gameObject.AddComponent<EnemySpeaker>();
        speaker.IdleSpeechName = "SwordsmanIdle";
        speaker.WaitBetweenIdleSpeak = range(10f, 20f);
        return swordsman.transform;
    }

    /// <summary>
    /// A level: the arena's floor and the spawn points of each type it needs.
    /// </summary>
    static GameObject level(string name, params (EnemyType type, Vector3 position)[] spawnPoints)
    {
        GameObject level = prefab(name);
        // The floor's top is at y 0, centred at z 4 and 32 by 34, so it spans x -16 to 16 and z
        // -13 to 21, the area buildWalls encloses.
        Floor("ArenaFloor", level.transform, new Vector3(0f, 0f, 4f), new Vector3(32f, SolidDepth, 34f));
        foreach (var spawn in spawnPoints)
        {
            child<SpawnPoint>(level.transform, "SpawnPoint", spawn.position).EnemyType = spawn.type;
        }
        // Each level is reachable both by its resource path and by name in Levels.
        Resources.Register("Prefabs/Levels/" + name, level);
        Levels[name] = level;
        return level;
    }

    static void buildPrefabs()
    {
        buildUpgrades();
        // A single model serves the player and all swordsmen.
        CharacterModel model = characterModel();
        _playerPrefab = playerPrefab(model);
        Transform prefabs = new GameObject("Prefabs").transform;
        // buildWalkers may add to this list, so EnemyFactory takes its array only afterwards.
        var enemies = new List<EnemyConfiguration>
        {
            new EnemyConfiguration { EnemyType = EnemyType.Swordsman1, EnemyPrefab = swordsman(EnemyType.Swordsman1, model, 3f) },
            new EnemyConfiguration { EnemyType = EnemyType.Swordsman2, EnemyPrefab = swordsman(EnemyType.Swordsman2, model, 3.5f, UpgradeType.BlockSwords) },
            new EnemyConfiguration { EnemyType = EnemyType.Swordsman3, EnemyPrefab = swordsman(EnemyType.Swordsman3, model, 4f, UpgradeType.BlockSwords, UpgradeType.UnbalanceOpponent, UpgradeType.KickUnlock) }
        };
        buildWalkers(enemies, model);
        Make<EnemyFactory>("EnemyFactory", f => f.Enemies = enemies.ToArray(), prefabs);
        level("Level1", (EnemyType.Swordsman1, new Vector3(-3f, 0f, 6f)), (EnemyType.Swordsman1, new Vector3(3f, 0f, 6f)));
        level("Level2", (EnemyType.Swordsman1, new Vector3(-4f, 0f, 6f)), (EnemyType.Swordsman1, new Vector3(0f, 0f, 9f)), (EnemyType.Swordsman1, new Vector3(4f, 0f, 6f)));
        level("Level3", (EnemyType.SummonWalker, new Vector3(0f, 0f, 12f)), (EnemyType.SummonWalker, new Vector3(6f, 0f, 10f)));
        level("Level4", (EnemyType.Swordsman1, new Vector3(-3f, 0f, 6f)), (EnemyType.Swordsman1, new Vector3(3f, 0f, 6f)));
        level("Level5", (EnemyType.Swordsman1, new Vector3(4f, 0f, 6f)));
        buildHazards();

        buildProjectiles(prefabs);
        GameObject vfx = prefab("HitVFX");
        vfx.AddComponent<ParticleSystem>();
        Make<AttackManager>("AttackManager", a =>
        {
            a.KickEneryCost = 1f;
            a.VoxelCutDuration = 0.1f;
            a.HitColor = new Color(1f, 0.5f, 0f);
            // Blocks and hits use the same particle prefab.
            a.SwordBlockVFXPrefab = vfx.transform;
            a.SwordHitVFXPrefab = vfx.transform;
        }, prefabs);
    }

    static RuntimeAnimatorController upperAnimation()
    {
        var controller = new RuntimeAnimatorController();
        Vector3 raised = new Vector3(-90f, 0f, 0f);
        // Idle turns from raised to raised, so the sword stays up, and leads back into itself.
        controller.State("Idle.Idle_Sword", 1f).Then("Idle.Idle_Sword").Turn(SwordPivotPath, raised, raised);
        // ReadyStrike holds the sword raised for 0.15. It lists three strikes with a second
        // argument of the same name, and StrikeDown with none.
        controller.State("ReadyStrike", 0.15f).Turn(SwordPivotPath, raised, raised)
            .Then("StrikeAirCleave", "StrikeAirCleave").Then("StrikeRight", "StrikeRight").Then("StrikeLeft", "StrikeLeft").Then("StrikeDown");
        // The two overhead strikes swing 130 degrees about x, from -90 to 40; the side strikes
        // sweep 160 degrees about y.
        strike(controller, "StrikeDown", raised, new Vector3(40f, 0f, 0f));
        strike(controller, "StrikeAirCleave", raised, new Vector3(40f, 0f, 0f));
        strike(controller, "StrikeRight", new Vector3(0f, -80f, 0f), new Vector3(0f, 80f, 0f));
        strike(controller, "StrikeLeft", new Vector3(0f, 80f, 0f), new Vector3(0f, -80f, 0f));
        foreach (string reaction in new[] { "BlockLeft", "BlockRight", "BlockUpLeft", "BlockUpRight", "KnockAwaySwordLeft", "KnockAwaySwordRight",
            "HitReactionForwards", "HitReactionBackwards", "HitReactionLeft", "HitReactionRight", "Bow_Release" })
        {
            // Reactions last 0.4 and turn nothing, then return to idle.
            controller.State(reaction, 0.4f).Then("Idle.Idle_Sword");
        }
        return controller;
    }

    static void strike(RuntimeAnimatorController controller, string name, Vector3 from, Vector3 to)
    {
        // The events fall at the start and at the end of the 0.3-second strike.
        controller.State(name, 0.3f).Event(0f, "OnSwordSwingStarted").Event(0.3f, "OnSwordCutFinished")
            .Turn(SwordPivotPath, from, to).Then("Idle.Idle_Sword");
    }

    static RuntimeAnimatorController cameraAnimation()
    {
        var controller = new RuntimeAnimatorController();
        controller.State("Sword", 1f).Then("Sword");
        controller.State("ActivateClone", 1f).Then("Sword");
        // GrabbedForUpgrade and DeathCamera are given no following state.
        controller.State("GrabbedForUpgrade", 1f);
        controller.State("DeathCamera", 3f);
        return controller;
    }

    static RuntimeAnimatorController robotAnimation()
    {
        var controller = new RuntimeAnimatorController();
        controller.State("Idle", 0.2f).Then("Grab", "GrabPlayer").Then("Idle");
        // ReparentPlayerCamera fires at the end of the 1.2-second grab, before Holding.
        controller.State("Grab", 1.2f).Event(1.2f, "ReparentPlayerCamera").Then("Holding");
        controller.State("Holding", 0.2f).Then("Holding", "GrabPlayer").Then("Idle");
        // ReleasePlayerAfterUpgrade fires when the 2-second upgrade ends, and the robot then
        // returns to Idle.
        controller.State("PerformUpgrade", 2f).Event(2f, "ReleasePlayerAfterUpgrade").Then("Idle");
        return controller;
    }
}
