using UnityEngine;

/// <summary>
/// Turns its transform about its local axes at a constant speed, in degrees per second.
/// </summary>
public class Rotator : MonoBehaviour
{
    public Vector3 RotationSpeed;

    public void SetRotationSpeed(Vector3 rotationSpeed)
    {
        RotationSpeed = rotationSpeed;
    }

    void Update()
    {
        transform.localEulerAngles += RotationSpeed * Time.deltaTime;
    }
}
