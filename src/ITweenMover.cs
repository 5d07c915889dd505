using System;
using UnityEngine;

/// <summary>
/// Turns its transform to a local rotation over the time in an ITweenHash, then calls back.
/// </summary>
public class ITweenMover : MonoBehaviour
{
    Quaternion _startRotation;
    Quaternion _targetRotation;
    float _startTime;
    float _time;
    Action _completeCallback;
    bool _isRotating;

    /// <summary>
    /// The callback may be null.
    /// </summary>
    public void RotateTo(Vector3 rotation, ITweenHash hash, Action completeCallback)
    {
        _startRotation = transform.localRotation;
        _targetRotation = Quaternion.Euler(rotation);
        _startTime = Time.time;
        _time = hash.TimeToTravel;
        _completeCallback = completeCallback;
        _isRotating = true;
    }

    void Update()
    {
        if (!_isRotating)
        {
            return;
        }
        float progress = _time > 0f ? Mathf.Min(1f, (Time.time - _startTime) / _time) : 1f;
        transform.localRotation = Quaternion.Slerp(_startRotation, _targetRotation, progress);
        if (progress >= 1f)
        {
            _isRotating = false;
            if (_completeCallback != null)
            {
                _completeCallback();
            }
        }
    }
}
