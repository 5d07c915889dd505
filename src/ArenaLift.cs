using UnityEngine;

/// <summary>
/// The lift between the start area, the upgrade room and the arena.
/// </summary>
public class ArenaLift : MonoBehaviour
{
    public ITweenHash MoveUpHash;

    public bool IsPlayerInLift()
    {
        return false;
    }

    public void SetToStartArea()
    {
    }

    public void SetToUpgradeRoom()
    {
    }

    public void GoToArena()
    {
    }

    public void GoToUpgradeRoom()
    {
    }

    public ArenaLiftPosition GetTargetPosition()
    {
        return ArenaLiftPosition.StartArea;
    }
}
