using UnityEngine;

public class AIGarbageRobotController : AIController
{
    /// <summary>
    /// The garbage piece this robot has claimed, or null.
    /// </summary>
    public GarbageTarget GetGarbageTarget()
    {
        return null;
    }
}
