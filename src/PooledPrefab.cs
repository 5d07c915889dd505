/*
 * InstantiateNewObject hands out an inactive instance, or makes a new one and tags it with a
 * PooledPrefabReference pointing back to this pool. DestroyObject and DestroyAllObjects return
 * instances by deactivating them, and deactivation is what frees an instance for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of instances of one prefab, kept under the level root; an inactive instance is free.
/// </summary>
[System.Serializable]
public class PooledPrefab
{
    public Transform Prefab;

    List<Transform> _instances = new List<Transform>();

    public Transform InstantiateNewObject()
    {
        // This drops instances destroyed elsewhere, for example by DestroyObject with deactivate
        // false, so the Find below never touches a destroyed object.
        _instances.RemoveAll(instance => instance == null);
        Transform found = _instances.Find(instance => !instance.gameObject.activeSelf);
        if (found == null)
        {
            found = Object.Instantiate(Prefab);
            PooledPrefabReference reference = found.GetComponent<PooledPrefabReference>();
            if (reference == null)
            {
                reference = found.gameObject.AddComponent<PooledPrefabReference>();
            }
            reference.OwnerPool = this;
            _instances.Add(found);
        }
        found.SetParent(Singleton<LevelSpecificWorldRoot>.Instance.transform, false);
        found.gameObject.SetActive(true);
        return found;
    }

    public void DestroyObject(GameObject pooledObject, bool deactivate)
    {
        if (deactivate)
        {
            pooledObject.SetActive(false);
        }
        else
        {
            // A destroyed instance stays in the list until the next InstantiateNewObject call
            // prunes it.
            Object.Destroy(pooledObject);
        }
    }

    public void DestroyAllObjects()
    {
        foreach (Transform instance in _instances)
        {
            if (instance != null)
            {
                instance.gameObject.SetActive(false);
            }
        }
    }
}
