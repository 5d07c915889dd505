/*
 * Moves the lift by straight interpolation from wherever it stood when sent toward one of three
 * stop transforms, and tracks the player's presence through trigger callbacks. The trigger
 * callbacks only raise a touching flag, which Update reads and clears, so presence is worked out
 * again each frame. setTo jumps to a stop at once and tells no one, while goTo starts a timed trip
 * whose end in Update calls GameFlowManager.OnLiftArrived and dispatches ArenaLiftArrived.
 */
using UnityEngine;

/// <summary>
/// The lift between the start area, the upgrade room and the arena. It travels to a stop over
/// MoveUpHash.TimeToTravel, carries the player standing in it, and tells the game when the player
/// steps in and when it arrives.
/// </summary>
public class ArenaLift : MonoBehaviour
{
    public ITweenHash MoveUpHash;
    public Transform StartAreaStop;
    public Transform ArenaStop;
    public Transform UpgradeRoomStop;

    ArenaLiftPosition _target;
    bool _isMoving;
    Vector3 _travelStartPosition;
    float _travelStartTime;
    bool _isPlayerTouching;
    bool _isPlayerInLift;

    public bool IsPlayerInLift()
    {
        return _isPlayerInLift;
    }

    public void SetToStartArea()
    {
        setTo(ArenaLiftPosition.StartArea);
    }

    public void SetToUpgradeRoom()
    {
        setTo(ArenaLiftPosition.UpgradeRoom);
    }

    public void GoToArena()
    {
        goTo(ArenaLiftPosition.Arena);
    }

    public void GoToUpgradeRoom()
    {
        goTo(ArenaLiftPosition.UpgradeRoom);
    }

    public ArenaLiftPosition GetTargetPosition()
    {
        return _target;
    }

    void setTo(ArenaLiftPosition position)
    {
        _target = position;
        _isMoving = false;
        transform.position = getStop(position).position;
    }

    /// <summary>
    /// The lift can be sent elsewhere in the middle of its path; it then travels on from there.
    /// </summary>
    void goTo(ArenaLiftPosition position)
    {
        // A repeated request for the stop already being travelled to is ignored, so the trip's
        // start time is not reset and the trip does not slow down.
        if (_isMoving && _target == position)
        {
            return;
        }
        _target = position;
        _isMoving = true;
        // The trip starts from the current position, which lets a redirected lift carry on
        // smoothly, and the full TimeToTravel then applies to the remaining distance.
        _travelStartPosition = transform.position;
        _travelStartTime = Time.time;
    }

    Transform getStop(ArenaLiftPosition position)
    {
        if (position == ArenaLiftPosition.Arena)
        {
            return ArenaStop;
        }
        // Any value other than Arena or UpgradeRoom falls back to the start area stop.
        return position == ArenaLiftPosition.UpgradeRoom ? UpgradeRoomStop : StartAreaStop;
    }

    void OnTriggerEnter(Collider other)
    {
        OnTriggerStay(other);
    }

    void OnTriggerStay(Collider other)
    {
        FirstPersonMover player = Singleton<CharacterTracker>.Instance.GetPlayer();
        // Trigger colliders are ignored, and so are colliders of any character other than the
        // tracked player.
        if (player != null && !other.isTrigger && other.GetComponentInParent<FirstPersonMover>() == player)
        {
            _isPlayerTouching = true;
        }
    }

    void Update()
    {
        // True only on the first frame of contact: touching on frames 3, 4 and 5 reports an entry
        // on frame 3 alone.
        bool hasEntered = _isPlayerTouching && !_isPlayerInLift;
        _isPlayerInLift = _isPlayerTouching;
        _isPlayerTouching = false;

        if (_isMoving)
        {
            // Clamped at 1, so with TimeToTravel 4 and 5 seconds elapsed the lift lands exactly on
            // its stop.
            float progress = Mathf.Min(1f, (Time.time - _travelStartTime) / MoveUpHash.TimeToTravel);
            Vector3 newPosition = Vector3.Lerp(_travelStartPosition, getStop(_target).position, progress);
            if (_isPlayerInLift)
            {
                // The player is shifted by the same step as the lift, so they ride along with it.
                Singleton<CharacterTracker>.Instance.GetPlayer().transform.position += newPosition - transform.position;
            }
            transform.position = newPosition;

            if (progress >= 1f)
            {
                // Cleared before reporting, so arrival is announced once per trip.
                _isMoving = false;
                Singleton<GameFlowManager>.Instance.OnLiftArrived();
                Singleton<GlobalEventManager>.Instance.Dispatch(GlobalEvents.ArenaLiftArrived);
            }
        }

        if (hasEntered)
        {
            Singleton<GameFlowManager>.Instance.OnPlayerEnteredLift();
        }
    }
}
