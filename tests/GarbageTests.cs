/*
 * Covers the garbage left after fights: severed parts and dropped weapons become GarbageTarget
 * objects that robots carry to the chute room. The assertInGarbageRoom helper defines arrival as
 * chute state, a height between -20.1 and -17, and x equal to 36 rounded to 0 decimal places.
 * Timings come from fixed frame counts after Game.Duel or Game.StartRound.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The garbage a fight leaves and the robots that collect it, played through the host.
/// </summary>
public class GarbageTests
{
    /// <summary>
    /// The helper queries the scene on each call, so pieces destroyed since an earlier call are no
    /// longer returned.
    /// </summary>
    static GarbageTarget[] garbage() => Object.FindObjectsOfType<GarbageTarget>();

    static void assertInGarbageRoom(GarbageTarget piece)
    {
        Assert.Equal(GarbageState.InGarbageShute, piece.State);
        Assert.InRange(piece.transform.position.y, -20.1f, -17f);
        Assert.Equal(36f, piece.transform.position.x, 0);
    }

    [Fact]
    public void AfterAWinRobotsCarrySeveredPartsAndDroppedWeaponsToTheChute()
    {
        Game.Duel(1f);
        // In a duel at 1 unit a single click kills the enemy; holding D then steps aside.
        Game.Do("click; hold D 9; frames 120");
        GarbageTarget[] pieces = garbage();
        Assert.Contains(pieces, p => p.SortingWeaponType == WeaponType.Sword);
        Assert.Contains(pieces, p => p.name.StartsWith("SeveredBodyPart"));
        // Robots do not appear in the first 120 frames after the win.
        Assert.Empty(Object.FindObjectsOfType<GarbageRobot>());
        Game.Do("frames 660");
        Assert.Contains(pieces, p => p.IsCarried());
        Game.Do("frames 780");
        // After a further 780 frames every piece has reached the garbage room and the robots are
        // gone.
        Assert.All(pieces, assertInGarbageRoom);
        Assert.Empty(Object.FindObjectsOfType<GarbageRobot>());
    }

    [Fact]
    public void GarbageLyingWhenTheLiftReturnsGoesToTheGarbageRoomAndIsGoneOnceTheLiftGoesUp()
    {
        Game.New();
        Game.StartRound();
        Game.KillEnemies();
        Game.StepOutAndBackIntoLift();
        // After the lift returns, two pieces lie in the garbage room.
        Assert.Equal(2, garbage().Length);
        Assert.All(garbage(), assertInGarbageRoom);
        Game.Do("hold S 40; hold W 30; frames 250");
        Assert.True(GameFlowManager.Instance.IsInCombat());
        // The pieces are destroyed by the time the next round is in combat.
        Assert.Empty(garbage());
    }

    [Fact]
    public void CuttingARobotKillsItAndItDropsWhatItCarries()
    {
        Game.New();
        Game.StartRound();
        Game.KillEnemies();
        Game.Do("frames 700");
        // First throws unless some robot is carrying garbage after 700 frames.
        GarbageRobot robot = Object.FindObjectsOfType<GarbageRobot>().First(r => r.HasGarbageAttached());
        GarbageTarget sword = robot.GetComponentInChildren<GarbageTarget>();
        robot.transform.position = Game.Player.transform.position + new Vector3(0f, 1.6f, 1f);
        // Targeting its own position keeps the robot hovering in front of the player at the height
        // of the swing.
        robot.SetTargetMovePosition(robot.transform.position, null);
        Game.Do("click; frames 60");
        Assert.False(robot.IsAlive());
        Assert.False(robot.HasGarbageAttached());
        Assert.False(sword.IsCarried());
        Assert.Equal(GarbageState.ReadyToCollect, sword.State);
        // Height 0 to 1 decimal place shows the dropped sword fell to the floor.
        Assert.Equal(0f, sword.transform.position.y, 1);
    }
}
