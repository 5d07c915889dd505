/*
 * Gives the base projectile a blade cut area that cuts only while the arrow flies and ignores its
 * shooter until a deflection clears that immunity.
 */
using UnityEngine;

public class ArrowProjectile : Projectile {
    public BladeCutArea BladeCutArea;
    public Transform BladeTransform;

    public override void SetInactive() {
        base.SetInactive();
        BladeCutArea.SetSwordCuttingEnabled(false);
    }

    public override void StartFlying(Vector3 startPosition, Vector3 flyDirection, bool makeFlyBySound, Character owner) {
        base.StartFlying(startPosition, flyDirection, makeFlyBySound, owner);

        // Cutting turns on after the base launch and turns off again in SetInactive.
        BladeCutArea.SetSwordCuttingEnabled(true);
        BladeCutArea.SetImmuneCharacter(owner);
    }

    protected override void OnProjectileDeflected() {
        BladeCutArea.ClearVolumesTouched();
        BladeCutArea.TemporarilyDisableCutting(0.05f);
        BladeCutArea.SetImmuneCharacter(null);
    }

    public void SetBladeWidth(float scale) {
        // X takes the scale directly and Z grows at half that rate but never below 1, e.g. scale 4
        // gives (4, 1, 2) and scale 1 gives (1, 1, 1).
        BladeTransform.localScale = new Vector3(scale, 1f, Mathf.Max(1f, 0.5f*scale));
    }
}
