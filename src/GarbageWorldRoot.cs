using UnityEngine;

/// <summary>
/// Parent of the garbage pieces that no robot is carrying.
/// </summary>
public class GarbageWorldRoot : Singleton<GarbageWorldRoot>
{
}
