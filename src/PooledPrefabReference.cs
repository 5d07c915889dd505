using UnityEngine;

/// <summary>
/// Tells an instance which pool it came from.
/// </summary>
public class PooledPrefabReference : MonoBehaviour
{
    public PooledPrefab OwnerPool;
}
