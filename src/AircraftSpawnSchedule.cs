using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// 飞机生成表
/// </summary>
public class AircraftSpawnSchedule
{
    public int id;
    public string mPrefabName;              //对应prefab名字
    public int mWaveIndex;                  //起始波数
	public int mParameterId;				//飞机属性表ID
    public string mPathName;
	/// <summary>
	/// Offset from the group's spawn point, zero unless the table sets it.
	/// </summary>
	public Vector3 mRelPos = Vector3.zero;	//相对位置
    public Quaternion mRot;
    /// <summary>
    /// Empty (all zero) when the aircraft drops nothing; SetAircraftsItemDrops fills it.
    /// </summary>
    public ItemDropInfo mDropInfo = new ItemDropInfo();
    public List<BulletEmitterInfo> mEmiters = new List<BulletEmitterInfo>();
}
