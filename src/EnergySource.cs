using UnityEngine;

/// <summary>
/// The energy that bow shots and kicks spend. It refills over time up to its maximum, at its fill
/// rate times the upgrade multiplier.
/// </summary>
public class EnergySource : MonoBehaviour
{
    public float FillRate;

    float _energy;
    int _maxEnergy;
    float _fillRateMultiplier = 1f;

    public float GetEnergy()
    {
        return _energy;
    }

    public int GetMaxEnergy()
    {
        return _maxEnergy;
    }

    public bool CanConsume(float amount)
    {
        return _energy >= amount;
    }

    public void Consume(float amount)
    {
        _energy -= amount;
    }

    public void Credit(float amount)
    {
        _energy = Mathf.Min(_maxEnergy, _energy + amount);
    }

    /// <summary>
    /// Added capacity comes filled, so a new source starts full.
    /// </summary>
    public void SetMaxEnergy(int maxEnergy)
    {
        _energy = Mathf.Max(0f, _energy + maxEnergy - _maxEnergy);
        _maxEnergy = maxEnergy;
    }

    public void SetFillRateMultiplier(float multiplier)
    {
        _fillRateMultiplier = multiplier;
    }

    void Update()
    {
        _energy = Mathf.Min(_maxEnergy, _energy + FillRate * _fillRateMultiplier * Time.deltaTime);
    }
}
