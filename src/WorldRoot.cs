using UnityEngine;

/// <summary>
/// Parent of the objects that outlive a level, such as the player.
/// </summary>
public class WorldRoot : Singleton<WorldRoot>
{
}
