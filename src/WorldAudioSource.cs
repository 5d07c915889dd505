using System;
using UnityEngine;

/// <summary>
/// A sound playing in the world.
/// </summary>
public class WorldAudioSource : MonoBehaviour
{
    public void StopPlaying()
    {
    }

    public void SetDoneCallback(Action callback)
    {
    }
}
