using UnityEngine;

/// <summary>
/// A walker that summons enemies when a scheduled spawn comes due.
/// </summary>
public class SummonWalker : MonoBehaviour
{
    public bool HasScheduledSpawn()
    {
        return false;
    }

    public void ScheduleNextSpawn(float delay)
    {
    }
}
