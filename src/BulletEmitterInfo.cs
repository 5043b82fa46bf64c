using UnityEngine;

/// <summary>
/// Placement of one emitter on an aircraft as stored in the aircraft json (em&lt;n&gt;_x, em&lt;n&gt;_z).
/// </summary>
public struct BulletEmitterInfo
{
    public Vector2 Offset;
}
