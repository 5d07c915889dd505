/*
 * Builds the walker prefabs, each from a shared body of legs, torso and power crystal, and adds an
 * EnemyConfiguration for each one to the given list. It also places Level3's saw blade spawner and
 * shredder. buildWalkers then fits the mortar walker with its head, barrel, animator and AI
 * settings, and fits the summon walker with summoning parts. walker<T> links the exploder and leg
 * rotators only when T is MortarWalker. buildHazards looks up Level3 in Levels, so that level must
 * exist before it runs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The walkers of the level sheet, each with a power crystal on its back that blows it up when cut,
/// and Level3's hazards: a saw blade running along the west side and a shredder on the east side.
/// </summary>
public static partial class GameScene
{
    /// <summary>
    /// A small factory so that each AI timing range below fits on one line.
    /// </summary>
    static MinMaxRange range(float min, float max) => new MinMaxRange { Min = min, Max = max };

    static partial void buildWalkers(List<EnemyConfiguration> enemies, CharacterModel model)
    {
        MortarWalker mortar = walker<MortarWalker>(EnemyType.MortarWalker, enemies);
        mortar.MaxSpeed = 1.5f;
        // The head is 1.8 above the root; the barrel is 0.3 above the head and the spawn point 0.7
        // above it, at the barrel's end.
        mortar.Head = Node("Head", mortar.transform, new Vector3(0f, 1.8f, 0f));
        VoxelBox("Barrel", mortar.Head, new Vector3(0f, 0.3f, 0f), 2, 6, 2);
        mortar.ProjectileSpawnPoint = Node("ProjectileSpawnPoint", mortar.Head, new Vector3(0f, 0.7f, 0f));
        mortar.FireVFX = child<ParticleSystem>(mortar.ProjectileSpawnPoint, "FireVFX", Vector3.zero);
        mortar.HeadRotationSpeed = 5f;
        mortar.HeadRotationRestoreSpeed = 0.5f;
        mortar.MaxLegTiltAdjustment = 10f;
        mortar.LegAdjustmentPerBodyTilt = 0.5f;
        mortar.TimeBetweenRotations = 1f;
        mortar.TimeToRotate = 0.5f;
        var animation = new RuntimeAnimatorController();
        animation.State("Idle", 1f);
        // Fire and RotateRight each last half a second and then go back to Idle.
        animation.State("Fire", 0.5f).Then("Idle");
        animation.State("RotateRight", 0.5f).Then("Idle");
        mortar.gameObject.AddComponent<Animator>().runtimeAnimatorController = animation;
        AIMortarWalkerController ai = mortar.gameObject.AddComponent<AIMortarWalkerController>();
        ai.WaitBetweenAttacks = range(3f, 5f);
        ai.AimTimeBeforeAttack = range(1f, 1.5f);
        ai.RandomAimError = new Vector3(0.1f, 0f, 0.1f);
        ai.UsePredictiveAiming = true;
        ai.WaitBetweenAimMeasurements = 0.25f;
        ai.AllowStrafing = true;
        ai.StrafeDuration = range(1f, 2f);
        ai.WaitbetweenStrafes = range(4f, 8f);
        ai.AllowMovingTowardsPlayer = true;
        ai.TargetDistanceToPlayer = range(8f, 14f);
        ai.TimeToStayAtTargetDistance = range(3f, 6f);

        // The summoner is a plain Character; its summoning comes from the SummonWalker and
        // AISummonWalker components added here.
        Character summoner = walker<Character>(EnemyType.SummonWalker, enemies);
        SummonWalker summon = summoner.gameObject.AddComponent<SummonWalker>();
        summon.SummonedEnemyType = EnemyType.Swordsman1;
        // It summons Swordsman1 enemies 2 units away, with a wait of 6 to 9 between summons.
        summon.SummonDistance = 2f;
        summoner.gameObject.AddComponent<AISummonWalker>().SummonInterval = range(6f, 9f);
    }

    /// <summary>
    /// Legs, a body and the crystal behind it; cutting the crystal kills the walker, hides the crystal
    /// and blasts the body's back away.
    /// </summary>
    static T walker<T>(EnemyType type, List<EnemyConfiguration> enemies) where T : Character
    {
        // The prefab is named after the enum value, for example "MortarWalker".
        GameObject root = prefab(type.ToString());
        T walker = root.AddComponent<T>();
        MechBodyPart left = part(MechBodyPartType.LeftLeg, root.transform, new Vector3(-0.4f, 0.6f, 0f), 2, 12, 2);
        MechBodyPart right = part(MechBodyPartType.RightLeg, root.transform, new Vector3(0.4f, 0.6f, 0f), 2, 12, 2);
        MechBodyPart body = part(MechBodyPartType.Torso, root.transform, new Vector3(0f, 1.5f, 0f), 10, 6, 10);
        // The crystal sits at the torso's height but 0.6 behind it, on the walker's back.
        MechBodyPart crystal = part(MechBodyPartType.PowerCrystal, root.transform, new Vector3(0f, 1.5f, -0.6f), 4, 4, 2);
        ExplodeWhenCut exploder = crystal.gameObject.AddComponent<ExplodeWhenCut>();
        exploder.ExplosionVFXPrefab = prefab("WalkerExplosionVFX").transform;
        exploder.ExplosionSpawnPoint = crystal.transform;
        exploder.OwnerCharacter = walker;
        exploder.ExplosionRadius = 0.8f;
        exploder.BodyPartsToExplode = new[] { body };
        exploder.BodyPartsToHide = new[] { crystal };
        // Only the mortar walker stores the exploder and the leg transforms; a summoner still
        // explodes but keeps no such links.
        if (walker is MortarWalker mortar)
        {
            mortar.Exploder = exploder;
            mortar.LegRotatorsL = new[] { left.transform };
            mortar.LegRotatorsR = new[] { right.transform };
        }
        // The configuration ties the enemy type to this prefab; one entry is added per walker
        // call.
        enemies.Add(new EnemyConfiguration { EnemyType = type, EnemyPrefab = root.transform });
        return walker;
    }

    static partial void buildHazards()
    {
        Transform level = Levels["Level3"].transform;
        SawBlade saw = prefab("SawBlade").AddComponent<SawBlade>();
        saw.BladeRotator = child<Rotator>(saw.transform, "Blade", new Vector3(0f, 1f, 0f));
        saw.BladeRotator.RotationSpeed = new Vector3(0f, 0f, 720f);
        // The saw's single cut area is enabled from the start; the shredder's is left at its
        // default.
        saw.CutAreas = new[] { edge(saw.transform) };
        saw.CutAreas[0].StartEnabled = true;
        SawBladeSpawner spawner = child<SawBladeSpawner>(level, "SawBladeSpawner", new Vector3(-10f, 0f, -8f));
        spawner.MoveTime = 4f;
        // The spawner starts at z -8 and the end node is at z 12, 20 units along the west side at
        // x -10, with a MoveTime of 4.
        spawner.MoveToTransform = Node("SawBladeEnd", level, new Vector3(-10f, 0f, 12f));
        spawner.SawBladePrefab = saw;
        ShredderBlade shredder = child<ShredderBlade>(level, "ShredderBlade", new Vector3(10f, 0f, 2f));
        shredder.BladeCutAreas = new[] { edge(shredder.transform) };
    }

    /// <summary>
    /// A standing blade edge two units high.
    /// </summary>
    static BladeCutArea edge(Transform parent)
    {
        // The area is centred one unit up and is 2 high; its two points run from 0.05 to 1.95,
        // just inside both ends.
        return bladeCutArea(parent, new Vector3(0f, 1f, 0f), new Vector3(0.2f, 2f, 0.6f), new Vector3(0f, 0.05f, 0f), new Vector3(0f, 1.95f, 0f));
    }
}
