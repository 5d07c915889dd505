using UnityEngine;

/// <summary>
/// Base of the components that drive a character in place of player input.
/// </summary>
public class AIController : MonoBehaviour
{
}
