using UnityEngine;

/// <summary>
/// Shakes the camera it is on while enabled.
/// </summary>
public class CameraShaker : MonoBehaviour
{
}
