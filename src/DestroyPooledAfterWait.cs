using UnityEngine;

/// <summary>
/// Returns a pooled instance to its pool after a wait.
/// </summary>
public class DestroyPooledAfterWait : MonoBehaviour
{
    public void StartCountdown(float wait)
    {
    }
}
