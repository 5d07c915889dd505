/*
 * Holds shared attack settings, spawns sword block and hit effect prefabs at given positions, and
 * hands out increasing attack IDs from one counter.
 */
using UnityEngine;

public class AttackManager : Singleton<AttackManager>
{
    public float KickEneryCost = 1;
    public float VoxelCutDuration;
    public Transform SwordBlockVFXPrefab;
    public Transform SwordHitVFXPrefab;
    public Color HitColor;

    int _globalAttackCounter;


    public void CreateSwordBlockVFX(Vector3 position)
    {
        Transform vfxTransform = Instantiate<Transform>(SwordBlockVFXPrefab);
        vfxTransform.position = position;
    }

    public void CreateSwordHitVFX(Vector3 position)
    {
        Transform vfxTransform = Instantiate<Transform>(SwordHitVFXPrefab);
        vfxTransform.position = position;
    }

    public int GetNextAttackID()
    {
        // Post-increment returns the current value before raising it, so IDs run 0, 1, 2 and so
        // on.
        return _globalAttackCounter++;
    }
}
