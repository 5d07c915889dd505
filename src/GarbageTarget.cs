using UnityEngine;

/// <summary>
/// A piece of garbage, such as a dropped weapon or a severed part, that garbage robots collect. It
/// moves under the GarbageWorldRoot, so that cleaning up the level leaves it for the garbage room.
/// </summary>
public class GarbageTarget : MonoBehaviour
{
    // The share of the way to its carrier's attach point that a carried piece covers a second.
    const float GlideRate = 8f;

    public GarbageState State;
    public WeaponType SortingWeaponType;

    private GarbageRobot _carrier;

    void Start()
    {
        transform.SetParent(Singleton<GarbageWorldRoot>.Instance.transform, true);
    }

    /// <summary>
    /// Null when no robot carries it. A carried piece follows its robot instead of falling.
    /// </summary>
    public void SetCarrier(GarbageRobot carrier)
    {
        _carrier = carrier;
        GetComponent<Rigidbody>().isKinematic = carrier != null;
    }

    public bool IsCarried()
    {
        return _carrier != null;
    }

    public void MoveTowards(Vector3 position)
    {
        transform.position = Vector3.Lerp(transform.position, position, GlideRate * Time.deltaTime);
    }
}
