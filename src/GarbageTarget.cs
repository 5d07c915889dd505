using UnityEngine;

/// <summary>
/// A piece of garbage, such as a dropped weapon, that garbage robots collect.
/// </summary>
public class GarbageTarget : MonoBehaviour
{
    public GarbageState State;
    public WeaponType SortingWeaponType;

    /// <summary>
    /// Null when no robot carries it.
    /// </summary>
    public void SetCarrier(GarbageRobot carrier)
    {
    }

    public void MoveTowards(Vector3 position)
    {
    }
}
