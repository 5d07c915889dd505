using UnityEngine;

/// <summary>
/// Flies a garbage robot on one trip: to the piece it claimed, which it picks up with the pieces
/// around it, to the chute to drop them in, and back out of the door it came in by. Not an
/// AIController: the robot is neutral, so the enemies' AI switch leaves it at work.
/// </summary>
public class AIGarbageRobotController : MonoBehaviour
{
    private GarbageRobot _robot;
    private GarbageTarget _target;
    private Vector3 _doorPosition;

    void Awake()
    {
        _robot = GetComponent<GarbageRobot>();
    }

    void Start()
    {
        _doorPosition = transform.position;
        // The robot stops where its attach point meets the piece.
        Vector3 attachOffset = transform.position - _robot.GarbageAttachPoint.position;
        _robot.SetTargetMovePosition(_target.transform.position + attachOffset, onArrivedAtGarbage);
    }

    public void SetGarbageTarget(GarbageTarget target)
    {
        _target = target;
    }

    /// <summary>
    /// The piece this robot has claimed; a dead robot claims none.
    /// </summary>
    public GarbageTarget GetGarbageTarget()
    {
        return _robot.IsAlive() ? _target : null;
    }

    private void onArrivedAtGarbage()
    {
        _robot.SetAttackKeyDown(true);
        _robot.SetTargetMovePosition(Singleton<GarbageManager>.Instance.GarbageChute.position, onArrivedAtChute);
    }

    private void onArrivedAtChute()
    {
        _robot.SetAttackKeyDown(true);
        _robot.SetTargetMovePosition(_doorPosition, onLeftArena);
    }

    private void onLeftArena()
    {
        Destroy(gameObject);
    }
}
