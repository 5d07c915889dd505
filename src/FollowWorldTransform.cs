using UnityEngine;

/// <summary>
/// Keeps a UI element over a point in the world.
/// </summary>
public class FollowWorldTransform : MonoBehaviour
{
    public Transform Target;

    public void UpdatePosition()
    {
        transform.position = Target.position;
    }

    void Update()
    {
        UpdatePosition();
    }
}
