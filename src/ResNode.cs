using UnityEngine;

/// <summary>
/// Placement helpers.
/// </summary>
public static class ResNode
{
    /// <summary>
    /// The point dist away from source at angle degrees, measured from +z toward +x on the ground.
    /// </summary>
    public static Vector3 PolarProjection(Vector3 source, float dist, float angle)
    {
        return new Vector3(source.x + dist * Mathf.Sin(angle * Mathf.Deg2Rad), source.y,
                           source.z + dist * Mathf.Cos(angle * Mathf.Deg2Rad));
    }
}
