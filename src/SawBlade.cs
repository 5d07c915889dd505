/*
 * Moves a saw blade back and forth at constant velocity between a target and the position it had
 * when SetMoveValues ran, each leg lasting moveTime seconds. After StopWhenReturnedToStart, the
 * blade halts at its start, switches off its rotator and cut areas, and disables itself.
 */
using UnityEngine;

public class SawBlade : MonoBehaviour
{
    public BladeCutArea[] CutAreas;

    public Rotator BladeRotator;

    float _moveTime = 0f;
    Vector3 _startPosition;
    Vector3 _endPosition;
    bool _movingToEnd;

    Vector3 _moveVelocity;
    float _timeElapsed = 0f;

    bool _shouldStopWhenReturnedToStart;

    bool _disableStopAtEndOfLevel;
    public void SetDisableStopAtEndOfLevel(bool value)
    {
        _disableStopAtEndOfLevel = value;
    }

    public void StopWhenReturnedToStart()
    {
        // A blade set by SetDisableStopAtEndOfLevel(true) ignores stop requests.
        if (!_disableStopAtEndOfLevel)
        {
            _shouldStopWhenReturnedToStart = true;
        }
    }

    public void SetMoveValues(Vector3 endPosition, float moveTime)
    {
        _endPosition = endPosition;
        _moveTime = moveTime;

        _startPosition = transform.position;
        _movingToEnd = true;
        _moveVelocity = (_endPosition - transform.position) / _moveTime;
        _timeElapsed = 0f;
    }



    // Update is called once per frame
    void Update()
    {
        _timeElapsed += Time.deltaTime;
        transform.position += _moveVelocity * Time.deltaTime;

        if (_timeElapsed > _moveTime)
        {
            if (_movingToEnd)
            {
                // Snapping to the endpoint discards each leg's per-frame overshoot, so drift never
                // builds up across legs; velocity is then recomputed for the return.
                transform.position = _endPosition;
                _movingToEnd = false;
                _moveVelocity = (_startPosition - transform.position) / _moveTime;
            }
            else
            {
                transform.position = _startPosition;

                // The stop is only checked at the start end, so a blade heading out still
                // completes its round trip first.
                if (_shouldStopWhenReturnedToStart)
                {
                    BladeRotator.enabled = false;

                    for (int i = 0; i < CutAreas.Length; i++)
                    {
                        CutAreas[i].SetSwordCuttingEnabled(false);
                    }

                    enabled = false;
                    return;
                }

                _movingToEnd = true;
                _moveVelocity = (_endPosition - transform.position) / _moveTime;
            }

            _timeElapsed = 0f;
        }
    }
}
