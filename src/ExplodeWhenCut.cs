/*
 * Blows up a mech when its own body part is damaged or when Explode is called. It kills
 * OwnerCharacter, spawns the explosion effect and sound at ExplosionSpawnPoint and hides the
 * listed parts. It then carves voxels from each part in BodyPartsToExplode around the explosion
 * and hands the removed positions to that part so its loose segments break off.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExplodeWhenCut : MonoBehaviour 
{
    public Transform ExplosionVFXPrefab;
    public Transform ExplosionSpawnPoint;
    public Character OwnerCharacter;
    public float ExplosionRadius;
    public MechBodyPart[] BodyPartsToExplode;
    public MechBodyPart[] BodyPartsToHide;

    void Start()
    {
        var bodyPart = GetComponent<MechBodyPart>();
        bodyPart.BodyPartDamaged += onBodyPartDamaged;
    }

    public void Explode(int attackID, Vector3 impactDirection)
    {
        onBodyPartDamaged(attackID, impactDirection);
    }

    private void onBodyPartDamaged(int attackID, Vector3 impactDirection)
    {
        var bodyPart = GetComponent<MechBodyPart>();
        // Unsubscribing first means later damage events on this part do not run the explosion
        // again; a direct Explode call still would.
        bodyPart.BodyPartDamaged -= onBodyPartDamaged;

        OwnerCharacter.Kill();

        var explosion = Instantiate(ExplosionVFXPrefab);
        explosion.SetParent(LevelSpecificWorldRoot.Instance.transform, true);
        explosion.position = ExplosionSpawnPoint.position;

        AudioManager.Instance.PlayClipAtPosition(AudioLibrary.Instance.MortarWalkerExplosion, ExplosionSpawnPoint.position, 0.0f, false);

        for (int i = 0; i < BodyPartsToHide.Length; i++)
        {
            BodyPartsToHide[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < BodyPartsToExplode.Length; i++)
        {
            // The returned batch holds the removed voxels; their grid positions become the cut
            // passed to DisconnectSegmentsAfterCut.
            var batch = BodyPartsToExplode[i].GetComponent<PicaVoxel.Volume>().Explode(explosion.position, ExplosionRadius, 0, PicaVoxel.Exploder.ExplodeValueFilterOperation.GreaterThanOrEqualTo);
            List<PicaVoxel.PicaVoxelPoint> matchingPoints = new List<PicaVoxel.PicaVoxelPoint>();
            for (int j = 0; j < batch.Voxels.Count; j++)
            {
                matchingPoints.Add(batch.Voxels[j].ArrayPosition);
            }

            BodyPartsToExplode[i].DisconnectSegmentsAfterCut(matchingPoints, attackID, impactDirection, true);
        }
    }
}
