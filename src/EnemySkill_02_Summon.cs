/*
 * Summons a row of enemy aircraft near the caster and starts them one at a time. SpellCast spawns
 * Count aircraft side by side at a point projected from the owner, collects them in mSequential
 * and installs Emit. Each Emit tick past SequentialInterval starts the next craft in forward,
 * reverse or random order. After the last one, the list is cleared, the index is reset and the
 * current action is set to null.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System;

public class EnemySkill_02_Summon : Ability
{
	AircraftInfo mAircraftInfo;
	float mTimeDt;

	#region BehaviorTreeAction
    /// <summary>
    /// Count of crafts started so far in the current cast. In random mode it is also the boundary
    /// between the started entries before it and the pending ones after it.
    /// </summary>
    private int mSequenceIndex;

    public EnemySkill_02_Summon(Actor actor, string shot) : base(actor, shot)
    {
    }

	/// <summary>
	/// Fetches the preloaded prefab for the level's enemy id, places it, and configures it from
	/// AircraftInfo and from the EnemyModel chosen by DiffLevel. Returns null when no object is
	/// fetched or the object lacks an Aircraft component; Emit skips null entries.
	/// </summary>
	Aircraft Spawn(Vector3 position){
		int numId = mSchedules [Level - 1].Id;
		mAircraftInfo = GameScene.Singleton.AllAircraftInfo[numId];
		var enemyObj = GameScene.Singleton.PreloadStuff.FetchPreloadedItem ("Enemy_Prefab_" + mSchedules [Level - 1].Id,AssetsManager.ResType.Aircraft,true);
		Aircraft pAircraft = null;
		if (enemyObj != null) {
			enemyObj.SetActive (true);
			enemyObj.transform.rotation = Quaternion.identity;
			enemyObj.transform.position = position;
			pAircraft = enemyObj.GetComponent<Aircraft>();
			var self = Owner as Aircraft;
			if (pAircraft != null) {
				if (mAircraftInfo != null) {
					pAircraft.SetAircraftInfo(mAircraftInfo);
				}else{
					KXDebug.LogError("找不到"+shot+"数据");
				}
				GameScene.Singleton.OnAircraftSpawn(pAircraft);
				pAircraft.ParameterId = mSchedules [Level - 1].DiffLevel;
				EnemyModel model = GameData.Singleton.EnemyContainer.getEnemyValueFromIndex(pAircraft.ParameterId);
				pAircraft.Towards2Target = false;
				pAircraft.WaveIndex = self.WaveIndex;
				pAircraft.SetFaction((int)Game.Faction.Enemy);
				string pathPrefabName = "path_default";
				ActorPath path = PathManager.Singleton.CreatePath (pathPrefabName);
				if (path == null) {
					KXDebug.LogError("创建Path "+pathPrefabName + "失败" );
				}
				pAircraft.Force = model.FinalAtk;
				pAircraft.InitEmittersBySubTransfroms();
				// OnGameStart is left to Emit, which calls it on each craft in sequence order.
				pAircraft.OnGameInitialize();
				pAircraft.SetPath(path);
				pAircraft.Def = model.FinalDef;
				pAircraft.SetMaxHP(model.FinalHp);
				pAircraft.tag = "Aircraft";
			} else {
				KXDebug.LogError (enemyObj.name + " 没有Aircraft组件!");
			}
		}
		return pAircraft;
	}

	List<EnemySkill_02_Schedule> mSchedules = new List<EnemySkill_02_Schedule>();
	/// <summary>
	/// The n-th call fills the schedule used at level n. mSequential takes the enum's numeric
	/// value: 0 is positive, 1 is inverted and 2 is random.
	/// </summary>
	public override void SetSchedule (JsonData jd)
	{
		var item = new EnemySkill_02_Schedule ();
		item.mSequential = (EnemySkill_02_Schedule.Sequential)(int.Parse((string)jd["mSequential"]));
		item.SequentialInterval = float.Parse((string)jd["SequentialInterval"]);
		item.SpawnDistance = float.Parse((string)jd["SpawnDistance"]);
		item.SpawnAngle = float.Parse((string)jd["SpawnAngle"]);
		item.Distance = float.Parse((string)jd["Distance"]);
		item.Effect = (string)jd["Effect"];
		item.Id = int.Parse((string)jd["EnemyID"]);
		item.Count = int.Parse((string)jd["Count"]);
		item.DiffLevel = int.Parse((string)jd["DiffLevel"]);
		SetMaxLevel (int.Parse ((string)jd ["Level"]));
		mSchedules.Add (item);
	}

	List<Aircraft> mSequential = new List<Aircraft>();
	public override void Emit (float dt)
	{
		base.Emit (dt);
		mTimeDt += dt;
		// Each start needs mTimeDt to exceed SequentialInterval. With 0.05 and dt 0.02, the sum
		// reaches 0.06 on the third frame, so a craft starts every third frame.
		if (mTimeDt > mSchedules[Level - 1].SequentialInterval) {
			mTimeDt = 0;
			int index = 0;
			EnemySkill_02_Schedule spawn = mSchedules [Level - 1];
			if (spawn.mSequential == EnemySkill_02_Schedule.Sequential.positive) {
				index = mSequenceIndex;
			}

			if (spawn.mSequential == EnemySkill_02_Schedule.Sequential.random) {
				// A random craft of those not started yet is swapped into place mSequenceIndex and started.
				index = UnityEngine.Random.Range(mSequenceIndex, spawn.Count);
				Aircraft next = mSequential [index];
				mSequential [index] = mSequential [mSequenceIndex];
				mSequential [mSequenceIndex] = next;
				index = mSequenceIndex;
			}

			if (spawn.mSequential == EnemySkill_02_Schedule.Sequential.inverted) {
				// Reverse order. With Count 5, mSequenceIndex = 0..4 gives index 4..0.
				index = spawn.Count - mSequenceIndex -1;
			}

			if (mSequential [index] != null) {
				mSequential [index].OnGameStart ();
			}
			// Once all Count crafts have started, the cycle ends. The list is emptied so that the
			// next SpellCast rebuilds it from scratch.
			mSequenceIndex++;
			if (mSequenceIndex >= spawn.Count) {
				mSequenceIndex = 0;
				mSequential.Clear ();
				mCurAction = null;
			}
		}
	}

	public override void SpellCast ()
	{
		base.SpellCast ();
        EnemySkill_02_Schedule mSchedule = mSchedules[Level - 1];
		Vector3 startSppawn = PolarProjection(Owner.transform.position, mSchedule.SpawnDistance, mSchedule.SpawnAngle);
		for (int i = 0; i < mSchedule.Count; i++) {
			// Integer arithmetic sets the offsets. With Count 5, -(4)/2 is -2, so the offsets run
			// from -2 to 2 times Distance. With Count 4, -(3)/2 truncates to -1, so they run from
			// -1 to 2.
			Vector3 position =startSppawn + (-(mSchedule.Count-1)/2+i)*mSchedule.Distance*Vector3.right;
			Aircraft pAircraft =	Spawn (position);
			mSequential.Add (pAircraft);
		}
		mCurAction = Emit;
	}
	#endregion

}

/// <summary>
/// Per-level summon settings. SetSchedule overwrites every field, including those that have initial
/// values.
/// </summary>
public class EnemySkill_02_Schedule{
	/// <summary>
	/// 连续怪物发射顺序
	/// </summary>
	public enum Sequential
	{
		positive,
		inverted,//反向
		random
	}
	[Tooltip("序列顺序")]
	public Sequential mSequential;
	[Tooltip("序列间隔时间")]
	public float SequentialInterval = 0.05f;
	[Tooltip("出生距离")]
	public float SpawnDistance = 3f;
	[Tooltip("出生角度")]
	public float SpawnAngle = 180f;
	[Tooltip("间隔距离")]
	public float Distance = 1f;
	[Tooltip("怪物数量")]
	public int Count=5;
	[Tooltip("出生效果")]
	public string Effect;
	[Tooltip("怪物id")]
	public int Id;
	[Tooltip("难度系数")]
	public int DiffLevel=3;
}
