using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of FirstPersonMover, MortarWalker and GarbageRobot. A controller (player input or AI)
/// sets the input values each frame, and the subclass reads them in its Update.
/// </summary>
public class Character : MonoBehaviour
{
    public float MaxSpeed;
    public bool IsPlayer;
    public bool IsNeutral;

    protected bool _isAlive;

    protected bool _upKeyDown;
    protected bool _downKeyDown;
    protected bool _leftKeyDown;
    protected bool _rightKeyDown;
    protected bool _jumpKeyDown;
    protected bool _attackKeyDown;
    protected bool _attackKeyUp;
    protected bool _attackKeyHeld;
    protected bool _secondAttackKeyDown;
    protected bool _secondAttackKeyUp;
    protected bool _secondAttackKeyHeld;
    protected float _verticalCursorMovement;
    protected float _horizontalCursorMovement;

    /// <summary>
    /// A ring of the latest per-frame horizontal cursor movements, with ten slots.
    /// </summary>
    protected List<float> _horizontalCursorMovements;
    protected int _horizontalMeasurementIndex;
    protected Vector3 _temporaryVelocity;
    protected float _distanceLeftToKnockBack;
    protected Dictionary<MechBodyPartType, bool> _damagedBodyParts;

    protected virtual void Awake()
    {
        _isAlive = true;
        _damagedBodyParts = new Dictionary<MechBodyPartType, bool>();
        _horizontalCursorMovements = new List<float>();
        for (int i = 0; i < 10; i++)
        {
            _horizontalCursorMovements.Add(0f);
        }
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    /// <summary>
    /// Reports the death to the game, as CharacterKilled with this character.
    /// </summary>
    protected virtual void onDeath()
    {
        _isAlive = false;
        Singleton<GlobalEventManager>.Instance.Dispatch<Character>(GlobalEvents.CharacterKilled, this);
    }

    public virtual void OnBodyPartsDamaged(MechBodyPart damagedBodyPart, List<MechBodyPart> disconnectedBodyParts, Vector3 impactDirection, int attackID, bool knockbackOnImpact)
    {
    }

    public bool IsAlive()
    {
        return _isAlive;
    }

    public void Kill()
    {
        if (_isAlive)
        {
            onDeath();
        }
    }

    public void SetUpKeyDown(bool value)
    {
        _upKeyDown = value;
    }

    public void SetDownKeyDown(bool value)
    {
        _downKeyDown = value;
    }

    public void SetLeftKeyDown(bool value)
    {
        _leftKeyDown = value;
    }

    public void SetRightKeyDown(bool value)
    {
        _rightKeyDown = value;
    }

    public void SetJumpKeyDown(bool value)
    {
        _jumpKeyDown = value;
    }

    public void SetAttackKeyDown(bool value)
    {
        _attackKeyDown = value;
    }

    public void SetAttackKeyUp(bool value)
    {
        _attackKeyUp = value;
    }

    public void SetAttackKeyHeld(bool value)
    {
        _attackKeyHeld = value;
    }

    public void SetSecondAttackKeyDown(bool value)
    {
        _secondAttackKeyDown = value;
    }

    public void SetSecondAttackKeyUp(bool value)
    {
        _secondAttackKeyUp = value;
    }

    public void SetSecondAttackKeyHeld(bool value)
    {
        _secondAttackKeyHeld = value;
    }

    public void SetVerticalCursorMovement(float value)
    {
        _verticalCursorMovement = value;
    }

    public void SetHorizontalCursorMovement(float value)
    {
        _horizontalCursorMovement = value;
    }

    /// <summary>
    /// The yaw that turns the body from the facing toward the move direction: none when standing
    /// or strafing, and measured from the back when moving backwards, so a diagonal turns 45 degrees.
    /// </summary>
    protected float getRotationDiffFromMove(bool isMoving, bool downKeyDown, bool upKeyDown, bool leftKeyDown, bool rightKeyDown, Vector3 moveDirection)
    {
        if (!isMoving || leftKeyDown || rightKeyDown)
        {
            return 0f;
        }
        Vector3 facing = downKeyDown ? -transform.forward : transform.forward;
        return Mathf.DeltaAngle(WorldQueries.GetRotationYFromDirection(facing), WorldQueries.GetRotationYFromDirection(moveDirection));
    }
}
