using UnityEngine;

/// <summary>
/// The garbage robot, the doors it comes in by high on the arena's sides, the chute past the
/// arena's east edge and, under it, the garbage room where the garbage lands.
/// </summary>
public static partial class GameScene
{
    static partial void buildGarbage(Transform rooms)
    {
        GameObject root = prefab("GarbageRobot");
        GarbageRobot robot = root.AddComponent<GarbageRobot>();
        robot.IsNeutral = true;
        robot.MaxSpeed = 8f;
        robot.RadiusToPickUpGarbage = 2f;
        robot.MaxPiecesToPickUp = 8;
        robot.MoveStopDistance = 0.1f;
        robot.GarbageAttachPoint = Node("GarbageAttachPoint", root.transform, new Vector3(0f, -0.4f, 0f));
        robot.CollectParticleSystem = child<ParticleSystem>(root.transform, "CollectParticles", robot.GarbageAttachPoint.localPosition);
        // Any upright cut through the body takes off the mast with its propeller, which kills the robot.
        MechBodyPart body = part(MechBodyPartType.Torso, root.transform, Vector3.zero, 6, 3, 6);
        MechBodyPart mast = part(MechBodyPartType.Head, root.transform, new Vector3(0f, 0.25f, 0f), 2, 2, 2);
        connect(body, mast, (x, y, z) => y == 2, (x, y, z) => y == 0);
        robot.PropellerRotator = child<Rotator>(mast.transform, "Propeller", new Vector3(0f, 0.15f, 0f));
        robot.PropellerRotator.RotationSpeed = new Vector3(0f, 720f, 0f);
        EnemySpeaker speaker = root.AddComponent<EnemySpeaker>();
        speaker.IdleSpeechName = "GarbageRobotIdle";
        speaker.WaitBetweenIdleSpeak = range(8f, 16f);
        root.AddComponent<AIGarbageRobotController>();

        Floor("GarbageRoomFloor", rooms, new Vector3(36f, -20f, 4f), new Vector3(8f, SolidDepth, 8f));
        GarbageManager manager = Singleton<GarbageManager>.Instance;
        manager.GarbageRobotPrefab = robot;
        manager.GarbageDoors = new[] { Node("GarbageDoorWest", rooms, new Vector3(-17f, 3f, 12f)), Node("GarbageDoorEast", rooms, new Vector3(17f, 3f, 12f)) };
        manager.GarbageChute = Node("GarbageChute", rooms, new Vector3(36f, 3f, 4f));
        manager.GarbageRoom = Node("GarbageRoom", rooms, new Vector3(36f, -19f, 4f));
        manager.WaitBeforeCollection = 8f;
    }
}
