using UnityEngine;
using LitJson;

/// <summary>
/// 无限模式生成飞机表
/// </summary>
public class EndlessSpawnSchedule
{
    public string PrefabName;           //飞机或载体预制物名字
    public string PathName;
    /// <summary>
    /// Both counts default to 1, so a row that leaves them unset still spawns one aircraft.
    /// </summary>
    public int CrewQty = 1;             //成群数量
    public int AircraftQty = 1;         //产生数量
    public GameScene.SpawnPoint SpawnPoint;   //产生位置
    public int ParameterId;             //关联参数id
    public bool IsBoss = false;         //是否是boss
}
