using UnityEngine;

/// <summary>
/// Angle helpers for positions and directions in the world.
/// </summary>
public static class WorldQueries
{
	/// <summary>
	/// The yaw in degrees that faces the direction: 0 along +z, 90 along +x, -90 along -x. The
	/// y component is ignored.
	/// </summary>
	public static float GetRotationYFromDirection(Vector3 direction)
	{
		return Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
	}
}
