using UnityEngine;

/// <summary>
/// A pool of instances of one prefab.
/// </summary>
[System.Serializable]
public class PooledPrefab
{
    public Transform Prefab;

    public Transform InstantiateNewObject()
    {
        return null;
    }

    public void DestroyObject(GameObject pooledObject, bool deactivate)
    {
    }

    public void DestroyAllObjects()
    {
    }
}
