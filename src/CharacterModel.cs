using UnityEngine;

/// <summary>
/// The visible body of a FirstPersonMover, instantiated from a prefab under it, with the upper-body
/// and legs animators.
/// </summary>
public class CharacterModel : MonoBehaviour
{
    public Transform FloorCollider;
    public Transform SwordTransform;
    public Transform BowTransform;
    public Transform ArrowHolder;
    public Transform TorsoTransform;
    public Transform SpineTransform;
    public Transform LegsTransform;
    public Animator UpperAnimator;
    public Animator LegsAnimator;
    public BladeCutArea SwordHitArea;

    public void SetOwner(FirstPersonMover owner)
    {
    }

    public void PlayUpper(string animationName)
    {
    }

    public void PlayLegs(string animationName)
    {
    }

    public void SetUpperBool(string parameterName, bool value)
    {
    }

    public void SetLegsBool(string parameterName, bool value)
    {
    }

    public void SetUpperFloat(string parameterName, float value)
    {
    }

    public void MakeAllCollidersNonTriggers()
    {
    }

    public Vector3 GetCenterOfChestPosition()
    {
        return Vector3.zero;
    }

    public void DestroyConstructionProps()
    {
    }

    public void OverridePatternColor(Color color)
    {
    }
}
