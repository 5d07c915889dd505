using System;
using UnityEngine;

/// <summary>
/// Tweens its transform by the settings in an ITweenHash.
/// </summary>
public class ITweenMover : MonoBehaviour
{
    /// <summary>
    /// The callback may be null.
    /// </summary>
    public void RotateTo(Vector3 rotation, ITweenHash hash, Action completeCallback)
    {
    }
}
