/// <summary>
/// Forwards each lift query and movement command unchanged to the ArenaLift in Lift, adding no
/// checks or state of its own.
/// </summary>
public class ArenaLiftManager : Singleton<ArenaLiftManager>
{
    /// <summary>
    /// Must be set before any call, since every method dereferences it without a null check.
    /// </summary>
    public ArenaLift Lift;

    public bool IsPlayerInLift()
    {
        // Return true if the player is inside this lift
        return Lift.IsPlayerInLift();
    }

    public void SetToStartArea()
    {
        Lift.SetToStartArea();
    }

    public void SetToUpgradeRoom()
    {
        Lift.SetToUpgradeRoom();
    }

    public void SendLiftToArena()
    {
        Lift.GoToArena();
    }
    public void SendLiftToUpgradeRoom()
    {
        Lift.GoToUpgradeRoom();
    }

    public ArenaLiftPosition GetLiftTarget()
    {
        return Lift.GetTargetPosition();
    }
}
