using System;
using UnityEngine;

/// <summary>
/// Moves the local position to zero and the local rotation to identity over a given time, then
/// calls back and removes itself.
/// </summary>
public class MoveLocalToZero : MonoBehaviour
{
    private float _startTime;
    private float _moveTime;
    private Vector3 _startPosition;
    private Quaternion _startRotation;
    private Action _callback;
    private bool _isMoving;

    /// <summary>
    /// The callback may be null.
    /// </summary>
    public void StartMoving(float moveTime, Action callback)
    {
        _startTime = Time.time;
        _moveTime = moveTime;
        _startPosition = transform.localPosition;
        _startRotation = transform.localRotation;
        _callback = callback;
        _isMoving = true;
    }

    void Update()
    {
        if (!_isMoving)
        {
            return;
        }

        // A move time of zero or less arrives on the first frame.
        float progress = 1f;
        if (_moveTime > 0f)
        {
            progress = Mathf.Min(1f, (Time.time - _startTime) / _moveTime);
        }

        transform.localPosition = Vector3.Lerp(_startPosition, Vector3.zero, progress);
        transform.localRotation = Quaternion.Slerp(_startRotation, Quaternion.identity, progress);

        if (progress >= 1f)
        {
            _isMoving = false;
            if (_callback != null)
            {
                _callback();
            }
            Destroy(this);
        }
    }
}
