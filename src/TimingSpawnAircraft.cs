/*
 * Runs an endless schedule of enemy waves that alternate between two aircraft types, paths and
 * spawn points, with one aircraft per wave carrying a weighted-random bonus item. SetSchedule must
 * be called before the first update, since OnGameUpdate reads the schedule; it arms the first
 * delay and calls Reset. OnGameUpdate counts time, spawns a batch through Spawn once the delay
 * passes, and then Reset sets up the next wave's side, delay and item carrier.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[System.Serializable]
public class TimingSpawnAircraftSchedule
{
	public int Enemy1SpawnId;
	public int Enemy2SpawnId;
	public PathEditGroup Path1;
	public PathEditGroup Path2;
	public GameScene.SpawnPoint SpawnPoint1;
	public GameScene.SpawnPoint SpawnPoint2;
	[Tooltip("每一波敌机生成时间间隔")]
	public int BatchInterval = 30;
	[Tooltip("一波敌机序列时间间隔")]
	public float SequentialInterval = 0.5f;
	public int BatchQuantity = 5;
	public int ItemSpawnId;
}

public class TimingSpawnAircraft : Ability {
	TimingSpawnAircraftSchedule mSchedule;
	private List<Aircraft> mAircrafts = new List<Aircraft>();
	private float mTimeDt;
	private float mIntervalDt;
	private int mWaveInterval = 15;
	private float mInterval;
	private float mQutIndex;
	private float mWaveIndex;
	private float mItemIndex;

	List<BossItemDropModel> mBossItemDropModels = new List<BossItemDropModel>();
	/// <summary>
	/// Holds the drop weights in the same order as mBossItemDropModels, so the index
	/// LotteryUtil.lottery returns selects the matching model.
	/// </summary>
	System.Collections.ArrayList mOrignalRates = new System.Collections.ArrayList();
	public TimingSpawnAircraft(Actor actor, string shot):base(actor,shot){
		ArrayList bossItems = GameData.Singleton.BossItems;
		for(int i=0;i<bossItems.Count;i++)
		{
			BossItemDropModel nItem=bossItems[i] as BossItemDropModel;
			mOrignalRates.Add(nItem.weight);
			mBossItemDropModels.Add(nItem);
		}
	}
	Aircraft Spawn(int enemyID,string pathName,Vector3 position){

		GameObject gobj = GameScene.Singleton.PreloadStuff.FetchPreloadedItem("Enemy_Prefab_"+enemyID, AssetsManager.ResType.Aircraft, true);
		Aircraft spawnIns = null;
		if(gobj != null)
		{
			gobj.SetActive(true);
			gobj.transform.rotation = Quaternion.identity;
			gobj.transform.position = position;
			spawnIns = gobj.GetComponent<Aircraft> ();
			var owner = Owner as Aircraft;
			if(spawnIns != null)
			{
				spawnIns.SetAircraftInfo(GameScene.Singleton.AllAircraftInfo[enemyID]);
				GameScene.Singleton.OnAircraftSpawn(spawnIns);
				
				// Stats always come from enemy entry 1, whatever enemyID is; the prefab and
				// aircraft info still follow enemyID.
				spawnIns.ParameterId = 1;
				EnemyModel em = GameData.Singleton.EnemyContainer.getEnemyValueFromIndex (spawnIns.ParameterId);
				spawnIns.Towards2Target = false;
				spawnIns.WaveIndex = owner.WaveIndex;
				spawnIns.SetFaction((int)Game.Faction.Enemy);
				ActorPath path = PathManager.Singleton.CreatePath(pathName);
				if(path==null)
				{
					KXDebug.LogError("创建Path "+pathName+"失败");
				}
				spawnIns.Force = em.FinalAtk;
				spawnIns.InitEmittersBySubTransfroms();
				spawnIns.OnGameInitialize();
				spawnIns.SetPath(path);
				spawnIns.Locomotion.SpeedMultipiler = 1.5f;
				spawnIns.OnGameStart();
				spawnIns.Def = em.FinalDef;
				spawnIns.SetMaxHP((int)em.FinalHp);
				spawnIns.tag = "Aircraft";
				mAircrafts.Add(spawnIns);
			}
			else
			{
				KXDebug.LogError(gobj.name+" 没有Aircraft组件!");
			}
		}
		return spawnIns;
	}

	public override void OnGameUpdate (float dt)
	{
		base.OnGameUpdate (dt);
		// An Enemy1SpawnId of 0 switches the whole schedule off.
		if(mSchedule.Enemy1SpawnId==0)
		{
			return;
		}
		mTimeDt += dt;
		if(mTimeDt>mInterval)
		{
			// Once a delay has passed, the next wait is mWaveInterval (15 s) unless Reset raises
			// it back to BatchInterval.
			mInterval = mWaveInterval;
			if(mQutIndex < mSchedule.BatchQuantity)
			{
				mIntervalDt += dt;
				// Aircraft in a batch come one per SequentialInterval: with defaults, five
				// aircraft about 0.5 s apart, the first also waiting 0.5 s.
				if(mIntervalDt > mSchedule.SequentialInterval)
				{
					mIntervalDt = 0;
					int id;
					string path;
					Vector3 pos;
					if(mWaveIndex==0)
					{
						id=	mSchedule.Enemy1SpawnId;
						path=mSchedule.Path1.name;
						pos=GameScene.Singleton.SpawnPointToVector3(mSchedule.SpawnPoint1);
					}else
					{
						id=	mSchedule.Enemy2SpawnId;
						path=mSchedule.Path2.name;
						pos=GameScene.Singleton.SpawnPointToVector3(mSchedule.SpawnPoint2);
					}
					var ac = this.Spawn(id,path,pos);
					// Exactly one aircraft per batch gets the drop, the one whose position in the
					// batch matches the index Reset drew.
					if(mQutIndex==mItemIndex)
					{
						ItemDropInfo drop ;
						drop = new ItemDropInfo();
						int dropIndex = LotteryUtil.lottery(mOrignalRates);
						
						drop.mBonusItem01 = mBossItemDropModels[dropIndex].itemID;
						drop.mItemQty01 = mBossItemDropModels[dropIndex].qty;
						ac.SetDropInfo(drop);
					}
					mQutIndex++;
				}
			}
			else
			{
				mWaveIndex++;
				Reset();
			}
		}
	}

	void Reset(){
		// Two waves form a cycle, wave 0 on the first enemy, path and point and wave 1 on the
		// second. With defaults: 30 s, side 0, 15 s, side 1, then 30 s again; each wait counts
		// from the end of the previous batch because mTimeDt is zeroed here.
		if(mWaveIndex>=2){
			mWaveIndex = 0;
			// 加当前到第一批的时间间隔
			mInterval = mSchedule.BatchInterval;
		}
		mTimeDt = 0;
		mIntervalDt = 0;
		mQutIndex = 0;
		// Integer Random.Range excludes its upper bound, so the carrier is one of 0 to
		// BatchQuantity-1.
		mItemIndex = UnityEngine.Random.Range(0,mSchedule.BatchQuantity);
	}

	public void SetSchedule(TimingSpawnAircraftSchedule schedule){
		this.mSchedule = schedule;
		// 加当前到第一批的时间间隔
		this.mInterval = mSchedule.BatchInterval;
		this.Reset();
	}
}
