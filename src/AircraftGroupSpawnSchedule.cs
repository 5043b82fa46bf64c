/*
 * Describes one spawn wave as plain data: a group of aircraft spawn entries, plus the trigger
 * time, spawn point, activation condition, rotation and speed settings that belong to the group as
 * a whole.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;


/// <summary>
/// 飞机和有效载体波次出现时间表
/// </summary>
public class AircraftGroupSpawnSchedule
{
    public int mWaveIndex;                  //起始波数
    public int mCrewId;                     //成群类型
    public float mTimeTrigger;              //时间触发
    public float mSpawnDelay = 0;           //产生延迟
    public float mSpeedMultiplier = 1;      //新产生的飞机速度调整倍数
    public float mScrollMultiplier = 1;     //背景移动速度调整倍数
    public bool mIgnoreOffset = false;      //是否忽略偏移
    public bool mTowards2Target = false;    //是否朝向超人
    public bool mIsBoss = false;            //是否是boss
    public bool mWavePushed = false;        //是否已唤出，避免波数加上去之后重复产生
    public GameScene.SpawnPoint mSpawnPoint; //生成位置
    public GameScene.SpawnCond mSpawnCondition;   //激活条件
    public Quaternion mGroupRot;   //朝向

    /// <summary>
    /// Each entry carries its own prefab, wave index, relative position, rotation, drop info and
    /// emitters.
    /// </summary>
    public List<AircraftSpawnSchedule> mAircrafts = new List<AircraftSpawnSchedule>();  //飞机组
}
