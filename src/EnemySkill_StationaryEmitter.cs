/*
 * Spawns an invincible enemy aircraft at a screen-derived point and fits it with a boss emitter,
 * taking per-level settings from JSON rows. The constructor parses shot into a WayPoint, and
 * SetSchedule appends one EnemySkill_03_Schedule per row. SpellCast turns the way point into a
 * position with CalcWayPoint and passes it to Spawn, which reads the schedule at Level - 1. Spawn
 * keeps the aircraft in mAircraft so that Stop can destroy it, so rows must be added before a cast
 * at the matching level.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds one configured spawn. Id selects both the aircraft info and the preload key, and Emitter
/// names the prefab loaded under Prefabs/Projectiles/Boss.
/// </summary>
public class EnemySkill_03_Schedule
{
	[Tooltip("怪物id")]
	public int			Id;
	[Tooltip("怪物发射器")]
	public string		Emitter;
	[Tooltip("初始速度")]
	public float		InitVelocity;

}

public class EnemySkill_03_StationaryEmitter : Ability
{
	private AircraftInfo mAircraftInfo;
	private Aircraft mAircraft;
    /// <summary>
    /// The constructor casts the parsed shot integer straight to this enum, so declaration order
    /// sets the values: topleft2lowleft is 0 and lowright2lowleft is 11.
    /// </summary>
    public enum WayPoint 
    {
        topleft2lowleft,
        topcent2lowcent,
        topright2lowright,
        lowleft2topleft,
        lowcent2topcent,
        lowright2topright,
        topleft2topright,
        midleft2midright,
        lowleft2lowright,
        topright2topleft,
        midright2midleft,
        lowright2lowleft
    }
    private WayPoint mWayPoint;
	private Vector3 mNormalized;
	//怪物信息配置
	private List<EnemySkill_03_Schedule> mSchedules = new List<EnemySkill_03_Schedule>();

    public EnemySkill_03_StationaryEmitter(Actor actor, string shot):base(actor, shot)
	{
        try {
            // If parsing fails, the error is logged and mWayPoint keeps its default,
            // topleft2lowleft. A number outside 0 to 11 casts without error but matches no case in
            // CalcWayPoint.
            mWayPoint = (WayPoint)int.Parse(shot);
        } catch {
            KXDebug.LogError("shot: " + shot + " 必须为整数！");
        }
    }

    /// <summary>
    /// 配置
    /// </summary>
    /// <param name="jd"></param>
    public override void SetSchedule(LitJson.JsonData jd)
    {
	    
        EnemySkill_03_Schedule vSchedule = new EnemySkill_03_Schedule();
		// Every field arrives as a JSON string and is parsed, so non-numeric text throws here
		// before the row is added.
		vSchedule.Id = int.Parse((string) jd ["enemyID"]);
		vSchedule.Emitter = (string) jd ["Emitter"];
		vSchedule.InitVelocity = float.Parse((string) jd ["InitVelocity"]);
        // The row is appended whatever its Level value is, so its position in the list, not this
        // field, decides which level uses it.
        this.SetMaxLevel(int.Parse((string)jd["Level"]));
        mSchedules.Add(vSchedule);
    }

    /// <summary>
    /// 生成敌人
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    Aircraft Spawn(Vector3 position)
    {
	    // Level must lie between 1 and the number of rows, or the list index throws.
	    int vId = mSchedules[Level - 1].Id;
		mAircraftInfo = GameScene.Singleton.AllAircraftInfo [vId];
	    GameObject enemyObj = GameScene.Singleton.PreloadStuff.FetchPreloadedItem("Enemy_Prefab_" + mSchedules[Level - 1].Id, AssetsManager.ResType.Aircraft, true);
	    // If nothing is fetched, all setup is skipped and the method returns whatever mAircraft
	    // already holds.
	    if (null != enemyObj)
	    {
		    enemyObj.SetActive(true);
		    enemyObj.transform.rotation = Quaternion.identity;
		    enemyObj.transform.position = position;
		    mAircraft = enemyObj.GetComponent<Aircraft>();
            // Owner is cast to Aircraft, and its ParameterId and WaveIndex are copied onto the
            // spawned aircraft below.
            Aircraft owner = Owner as Aircraft;
		    if (null != mAircraft)
		    {
		        if (mAircraftInfo != null)
		        {
		            mAircraft.SetAircraftInfo(mAircraftInfo);
                }
                else
                {
		             KXDebug.LogError("找不到" + shot + "数据");
		        }
		        GameScene.Singleton.OnAircraftSpawn(mAircraft);
		        mAircraft.ParameterId = owner.ParameterId;
				// Stats come from the enemy entry for the owner's ParameterId, because that value
				// was copied onto mAircraft on the line above.
				EnemyModel enemy = GameData.Singleton.EnemyContainer.getEnemyValueFromIndex(mAircraft.ParameterId);

		        //boss 发射器
				GameObject fetchEmiiterOb = AssetsManager.Singleton.LoadObjectFromPath (mSchedules[Level - 1].Emitter, "Prefabs/Projectiles/Boss", true);
		        
		        if(null != fetchEmiiterOb)
		        {
					// Parenting at local zero makes the emitter follow the aircraft. It is
					// initialised and registered through InitialAddEmiter only when it has an
					// Emitter component.
					fetchEmiiterOb.transform.parent = mAircraft.transform;
					fetchEmiiterOb.transform.localPosition = Vector3.zero;
					Emitter emiiter = fetchEmiiterOb.GetComponent<Emitter> ();

					if(emiiter!=null)
					{
						emiiter.SetOwner (mAircraft);
						emiiter.Initialize (true);

						mAircraft.InitialAddEmiter (emiiter);
					}
		        }
		        
		        mAircraft.Towards2Target = false;
		        mAircraft.WaveIndex = owner.WaveIndex;
		        mAircraft.SetFaction(EntityFactionLabel.ENEMY);
		        string pathName = "path_default";
		        ActorPath path = PathManager.Singleton.CreatePath(pathName);
		        // A failed path is only logged, and SetPath still receives null.
		        if (null == path)
		        {
		            KXDebug.LogError("创建Path " + pathName + "失败");
		        }
				// Force is set before OnGameInitialize and SetPath, while Def and max HP are
				// applied only after OnGameStart.
				mAircraft.Force = enemy.FinalAtk;
		        mAircraft.OnGameInitialize();
		        mAircraft.SetPath(path);
		        mAircraft.OnGameStart();
				mAircraft.Def = enemy.FinalDef;
				mAircraft.SetMaxHP(enemy.FinalHp);
//2016.4.22 这个技能是给Boss用的。
				mAircraft.tag = "Aircraft";
				mAircraft.Invincible = true;
            }
		    else
		    {
		        KXDebug.LogError(enemyObj.name + " 没有Aircraft组件!");
		    }
	    }
		return mAircraft;
    }


    /// <summary>
    /// 计算路点
    /// </summary>
    /// <param name="wp"></param>
    /// <returns></returns>
    Vector3 CalcWayPoint(WayPoint wp)
    {
        // Both points start at zero, so an enum value with no case returns (0, 0, 0). The result
        // is (source.x, 0, dest.z), so midright2midleft gives the world x at 85 percent of the
        // screen width and the world z at half its height.
        Vector3 source = Vector3.zero;
        Vector3 dest = Vector3.zero;

        //计算矢量
        switch (wp)
        {
            // Each case projects two screen points. The first lies on the bottom edge at 15, 50 or
            // 85 percent of the width and supplies only the x. The second lies on the left edge at
            // 25, 50 or 65 percent of the height and supplies only the z.
            case WayPoint.topleft2lowleft:
                source = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width * 0.15f);
                dest = Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height * 0.65f);
                mNormalized = Vector3.back;
                break;
            case WayPoint.topcent2lowcent:
                source = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width * 0.5f);
                dest = Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height * 0.65f);
                mNormalized = Vector3.back;
                break;
            case WayPoint.topright2lowright:
                source = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width * 0.85f);
                dest = Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height * 0.65f);
                mNormalized = Vector3.back;
                break;
            case WayPoint.lowleft2topleft:
                source = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width * 0.15f);
                dest = Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height * 0.25f);
                mNormalized = Vector3.forward;
                break;
            case WayPoint.lowcent2topcent:
                source = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width * (0.5f));
                dest = Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height * (0.25f));
                mNormalized = Vector3.forward;
                break;
            case WayPoint.lowright2topright:
                source = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width * 0.85f);
                dest = Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height * 0.25f);
                mNormalized = Vector3.forward;
                break;
            case WayPoint.topleft2topright:
                source = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width * 0.15f);
                dest = Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height * 0.65f);
                mNormalized = Vector3.right;
                break;
            case WayPoint.midleft2midright:
                source = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width * 0.15f);
                dest = Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height * 0.5f);
                mNormalized = Vector3.right;
                break;
            case WayPoint.lowleft2lowright:
                source = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width * 0.15f);
                dest = Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height * 0.25f);
                mNormalized = Vector3.right;
                break;
            case WayPoint.topright2topleft:
                source = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width * 0.85f);
                dest = Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height * 0.65f);
                mNormalized = Vector3.left;
                break;
            case WayPoint.midright2midleft:
                source = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width * 0.85f);
                dest = Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height * 0.5f);
                mNormalized = Vector3.left;
                break;
            case WayPoint.lowright2lowleft:
                source = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width * 0.85f);
                dest = Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height * 0.25f);
                mNormalized = Vector3.left;
                break;
        }

        //计算占位
        return new Vector3(source.x, 0, dest.z);
    }


    /// <summary>
    /// 执行 步骤 2
    /// </summary>
    public override void SpellCast()
	{
		base.SpellCast();
        Vector3 posStart = CalcWayPoint(mWayPoint);
        // The local variable shadows the field, but Spawn has already stored the aircraft in
        // mAircraft, which Stop relies on.
        Aircraft mAircraft = Spawn(posStart);
	}

#region 指令

    /// <summary>
    /// 执行结束
    /// </summary>
    public override void Stop()
	{
		base.Stop();
		// Only the latest aircraft is held, so after several casts Stop destroys the last one
		// spawned.
		if(mAircraft != null)
		{
			mAircraft.Destroy ();		
		}
	}

#endregion
}
