using PicaVoxel;
using UnityEngine;

/// <summary>
/// The visible body of a FirstPersonMover, instantiated from a prefab under it, with the upper-body
/// animator on this object (its sword events reach the owner through here) and the legs animator.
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
    public GameObject[] ConstructionProps;
    /// <summary>
    /// Voxels with this value carry the human's pattern colour.
    /// </summary>
    public int PatternVoxelValue;

    FirstPersonMover _owner;

    public void SetOwner(FirstPersonMover owner)
    {
        _owner = owner;
    }

    public void PlayUpper(string animationName)
    {
        UpperAnimator.Play(animationName, 0, 0f);
    }

    public void PlayLegs(string animationName)
    {
        LegsAnimator.Play(animationName, 0, 0f);
    }

    public void SetUpperBool(string parameterName, bool value)
    {
        UpperAnimator.SetBool(parameterName, value);
    }

    public void SetLegsBool(string parameterName, bool value)
    {
        LegsAnimator.SetBool(parameterName, value);
    }

    public void SetUpperFloat(string parameterName, float value)
    {
        UpperAnimator.SetFloat(parameterName, value);
    }

    /// <summary>
    /// Animation event of the sword strikes.
    /// </summary>
    void OnSwordSwingStarted()
    {
        _owner.OnSwordSwingStarted();
    }

    /// <summary>
    /// Animation event of the sword strikes.
    /// </summary>
    void OnSwordCutFinished()
    {
        _owner.OnSwordCutFinished();
    }

    /// <summary>
    /// After death the body's parts fall as solid pieces.
    /// </summary>
    public void MakeAllCollidersNonTriggers()
    {
        foreach (Volume volume in GetComponentsInChildren<Volume>(true))
        {
            volume.CollisionTrigger = false;
        }
        foreach (Collider collider in GetComponentsInChildren<Collider>(true))
        {
            collider.isTrigger = false;
        }
    }

    public Vector3 GetCenterOfChestPosition()
    {
        return TorsoTransform.position;
    }

    public void DestroyConstructionProps()
    {
        for (int i = 0; i < ConstructionProps.Length; i++)
        {
            Destroy(ConstructionProps[i]);
        }
    }

    public void OverridePatternColor(Color color)
    {
        foreach (Volume volume in GetComponentsInChildren<Volume>(true))
        {
            Voxel[] voxels = volume.GetCurrentFrame().Voxels;
            for (int i = 0; i < voxels.Length; i++)
            {
                if (voxels[i].Value == PatternVoxelValue)
                {
                    voxels[i].Color = color;
                }
            }
        }
    }
}
