using Core.Data;

/// <summary>
/// 飞机配置表
/// </summary>
public class AircraftInfo
{
	/// <summary>
	/// Defaults to 10000 until the table sets an id.
	/// </summary>
	public int id = 10000;
	public int mScore;
    public int blue_stoneNum;       //蓝色结晶数量
    public int green_stoneNum;      //绿色结晶数量
    public int purple_stoneNum;     //紫色结晶数量
    public int red_stoneNum;        //红色结晶数量
    public int yellow_stoneNum;     //黄色结晶数量
	/// <summary>
	/// The literal text "null" is the default, not a null reference.
	/// </summary>
	public string mEmitterPrefab = "null";
    public string EmitterSchedules;
}
