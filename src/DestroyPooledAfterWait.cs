using UnityEngine;

/// <summary>
/// Returns a pooled instance to its pool after a wait.
/// </summary>
public class DestroyPooledAfterWait : MonoBehaviour
{
    float _returnTime = float.MaxValue;

    public void StartCountdown(float wait)
    {
        _returnTime = Time.time + wait;
    }

    void Update()
    {
        if (Time.time >= _returnTime)
        {
            _returnTime = float.MaxValue;
            GetComponent<PooledPrefabReference>().OwnerPool.DestroyObject(gameObject, true);
        }
    }
}
