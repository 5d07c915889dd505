/*
 * Empty singleton whose transform parents each spawned level; CleanUpLevel destroys its children.
 */
using UnityEngine;

public class LevelSpecificWorldRoot : Singleton<LevelSpecificWorldRoot>
{
}
