using UnityEngine;

/// <summary>
/// Marks a collider as floor: touching it ends a character's jump, kick or fall.
/// </summary>
public class Floor : MonoBehaviour
{
}
