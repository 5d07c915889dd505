using UnityEngine;

/// <summary>
/// The energy that bow shots and kicks spend.
/// </summary>
public class EnergySource : MonoBehaviour
{
    public bool CanConsume(float amount)
    {
        return false;
    }

    public void Consume(float amount)
    {
    }

    public void Credit(float amount)
    {
    }

    public void SetMaxEnergy(int maxEnergy)
    {
    }

    public void SetFillRateMultiplier(float multiplier)
    {
    }
}
