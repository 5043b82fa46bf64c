using UnityEngine;
using LitJson;

/// <summary>
///  延迟刷新飞机
/// </summary>
public class AircraftDelaySpawn
{
    /// <summary>
    /// The aircraft is held here until mDelay has counted down.
    /// </summary>
    public Aircraft mAC;
    public float mDelay;
}
