using UnityEngine;

/// <summary>
/// A range set in the inspector, from which random values are drawn.
/// </summary>
[System.Serializable]
public class MinMaxRange
{
	public float Min;
	public float Max;

	public float GetRandomValue()
	{
		return Random.Range(Min, Max);
	}
}
