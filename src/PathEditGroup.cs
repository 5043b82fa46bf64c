using UnityEngine;

/// <summary>
/// Path-authoring object placed in schedules (TimingSpawnAircraftSchedule.Path1/Path2); its name is
/// the name of a path PathManager knows.
/// </summary>
public class PathEditGroup : MonoBehaviour
{
}
