/*
 * Spawns one invincible enemy aircraft carrying an extra emitter and slides it across the screen
 * along one of twelve fixed routes. The route comes from the shot string, which the constructor
 * parses as an integer. SpellCast turns the route into a start point with CalcWayPoint, which also
 * stores the movement direction in mNormalized. It then spawns the craft there and installs
 * MoveNAttack, which moves the craft each tick. Stop destroys the craft held in mAircraft.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;


public class EnemySkill_03_MobilizedEmitter : Ability
{
	AircraftInfo mAircraftInfo;
	Aircraft mAircraft;
	/// <summary>
	/// Names read from the start edge to the end edge. The integer in shot selects a member by
	/// position, so reordering changes what existing data means.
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
		lowright2lowleft,
	}

	WayPoint mWayPoint;
	Vector3 mNormalized;
	#region BehaviorTreeAction
	public EnemySkill_03_MobilizedEmitter(Actor actor, string shot) : base(actor, shot)
	{
		// A non-integer shot is logged and leaves mWayPoint at its default, topleft2lowleft. An
		// integer outside 0..11 matches no case in CalcWayPoint, which then returns the world
		// origin and leaves mNormalized unchanged.
		try {
			mWayPoint = (WayPoint)(int.Parse (shot));
		} catch {
			KXDebug.LogError ("shot: " + shot + " 必须为整数！");
		}
	}
	List<EnemySkill_03_Schedule> mSchedules = new List<EnemySkill_03_Schedule>();
	public override void SetSchedule (JsonData jd)
	{
		var item = new EnemySkill_03_Schedule ();
		item.Id = int.Parse((string)jd["enemyID"]);
		item.Emitter = (string)jd["Emitter"];
		item.InitVelocity = float.Parse((string)jd["InitVelocity"]);
		SetMaxLevel (int.Parse ((string)jd ["Level"]));
		mSchedules.Add (item);
	}

	/// <summary>
	/// Moves the craft in a straight line at constant speed: with InitVelocity 2 and dt 0.5, it
	/// moves 1 unit along mNormalized. It relies on Spawn having set mAircraft.
	/// </summary>
	public void MoveNAttack(float dt){
		mAircraft.transform.position +=mNormalized*dt*mSchedules[Level-1].InitVelocity;
	}

	/// <summary>
	/// Unlike the summon skill, this craft copies the owner's ParameterId. It gets a boss emitter
	/// prefab, loaded by name and parented at its origin, and it is started and made invincible
	/// here.
	/// </summary>
	Aircraft Spawn(Vector3 position){
		int numId = mSchedules [Level - 1].Id;
		mAircraftInfo = GameScene.Singleton.AllAircraftInfo[numId];
		var enemyObj = GameScene.Singleton.PreloadStuff.FetchPreloadedItem ("Enemy_Prefab_" + mSchedules [Level - 1].Id,AssetsManager.ResType.Aircraft,true);
		if (enemyObj != null) {
			enemyObj.SetActive (true);
			enemyObj.transform.rotation = Quaternion.identity;
			enemyObj.transform.position = position;
			mAircraft = enemyObj.GetComponent<Aircraft>();
			var self = Owner as Aircraft;
			if (mAircraft != null) {
				if (mAircraftInfo != null) {
					mAircraft.SetAircraftInfo(mAircraftInfo);
				}else{
					KXDebug.LogError("找不到"+shot+"数据");
				}
				GameScene.Singleton.OnAircraftSpawn(mAircraft);
				mAircraft.ParameterId = self.ParameterId;
				EnemyModel model = GameData.Singleton.EnemyContainer.getEnemyValueFromIndex(mAircraft.ParameterId);
				var emitIns = AssetsManager.Singleton.LoadObjectFromPath (mSchedules[Level-1].Emitter,"Prefabs/Projectiles/Boss",true);
				// The emitter is attached only if the prefab loads and has an Emitter component.
				// Otherwise the craft spawns without it and nothing is logged.
				if(emitIns!=null){
					emitIns.transform.parent = mAircraft.transform;
					emitIns.transform.localPosition = Vector3.zero;
					Emitter emitter = emitIns.GetComponent<Emitter>();
					if(emitter!=null){
						emitter.SetOwner(mAircraft);
						emitter.Initialize(true);
						mAircraft.InitialAddEmiter(emitter);
					}
				}

				mAircraft.Towards2Target = false;
				mAircraft.WaveIndex = self.WaveIndex;
				mAircraft.SetFaction((int)Game.Faction.Enemy);
				string pathPrefabName = "path_default";
				ActorPath path = PathManager.Singleton.CreatePath (pathPrefabName);
				if (path == null) {
					KXDebug.LogError("创建Path "+pathPrefabName + "失败" );
				}
				mAircraft.Force = model.FinalAtk;
                // OnGameInitialize runs after the emitter is added and before SetPath and
                // OnGameStart. Def and max HP are set only after the start.
                mAircraft.OnGameInitialize();
				mAircraft.SetPath(path);
                mAircraft.OnGameStart();
				mAircraft.Def = model.FinalDef;
				mAircraft.SetMaxHP(model.FinalHp);
				mAircraft.tag = "Aircraft";
				mAircraft.Invincible = true;
			} else {
				KXDebug.LogError (enemyObj.name + " 没有Aircraft组件!");
			}
		}
		return mAircraft;
	}

	/// <summary>
	/// Start points sit at 15%, 50% or 85% of screen width and at 25%, 50% or 65% of screen height.
	/// Names with top use 65% and names with low use 25%. On a 1000×800 screen, topleft2lowleft
	/// converts x pixel 150 and y pixel 520, then keeps the world x of the first and the world z of
	/// the second at y = 0.
	/// </summary>
	Vector3 CalcWayPoint(WayPoint wp){
		Vector3 x = Vector3.zero;
		Vector3 z = Vector3.zero;
		switch (wp) {
		case(WayPoint.topleft2lowleft):
			x = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width*0.15f);
			z = Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height*0.65f);
			mNormalized = Vector3.back;
			break;
		case(WayPoint.topcent2lowcent):
			x = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width/2);
			z = Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height*0.65f);
			mNormalized = Vector3.back;
			break;
		case(WayPoint.topright2lowright):
			x = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width*0.85f);
			z = Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height*0.65f);
			mNormalized = Vector3.back;
			break;

		case(WayPoint.lowleft2topleft):
			x = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width * 0.15f);
			z = Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height * 0.25f);
			mNormalized = Vector3.forward;
			break;
		case(WayPoint.lowcent2topcent):
			x = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width / 2);
			z = Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height*0.25f);
			mNormalized = Vector3.forward;
			break;
		case(WayPoint.lowright2topright):
			x = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width * 0.85f);
			z = Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height* 0.25f);
			mNormalized = Vector3.forward;
			break;

		case(WayPoint.topleft2topright):
			x = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width*0.15f);
			z = Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height*0.65f);
			mNormalized = Vector3.right;
			break;
		case(WayPoint.midleft2midright):
			x = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width*0.15f);
			z = Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height/2);
			mNormalized = Vector3.right;
			break;
		case(WayPoint.lowleft2lowright):
			x = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width*0.15f);
			z = Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height*0.25f);
			mNormalized = Vector3.right;
			break;

		case(WayPoint.topright2topleft):
			x = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width*0.85f);
			z = Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height*0.65f);
			mNormalized = Vector3.left;
			break;
		case(WayPoint.midright2midleft):
			x = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width*0.85f);
			z = Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height/2);
			mNormalized = Vector3.left;
			break;
		case(WayPoint.lowright2lowleft):
			x = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width*0.85f);
			z = Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height*0.25f);
			mNormalized = Vector3.left;
			break;
		}
		return new Vector3 (x.x, 0, z.z);
	}

	public override void SpellCast ()
	{
		base.SpellCast ();
		Vector3 wPoint =CalcWayPoint(mWayPoint);
		Spawn (wPoint);
		mCurAction = MoveNAttack;
	}

	public override void Stop ()
	{
		// The spawned craft is tied to the skill, so stopping the skill destroys it.
		base.Stop ();
		if (mAircraft != null) {
			mAircraft.Destroy ();
		}
	}
    #endregion

}


