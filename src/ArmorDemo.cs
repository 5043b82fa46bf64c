/*
 * Runs a showcase scene. Initialize points the background scroller and the game scene at the
 * lobby, installs a square projectile clip test and spawns four enemies. ChangeArmor then clears
 * the current hero and builds one of three setups: a hero with two pets, a hero alone, or two pets
 * around a hero whose body is hidden. OnGameUpdate must be called every frame. It drives asset
 * loading and the scene, and every AttackUpTime seconds it steps a shared attack index through
 * 0..3, applying it to the hero's emitter schedules and to each pet. mSuperMan, that index and its
 * timer are the state these methods share, and ClearAll resets them.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArmorDemo
{
	public enum DemoType
	{
		SuperManNPet = 0,
		SuperMan = 1,
		Pet = 2,
		Null = 3,
    }

	public enum BackgroundType
	{
		Layer1 = 0,
		Layer2 = 1,
    }

	/// <summary>
	/// The hero on show. It is null before the first build and after ClearAll, and while it is null
	/// OnGameUpdate skips all timed switching.
	/// </summary>
	private SuperMan mSuperMan = null;

	//子弹剔除范围
	private float mMinClipX = 0;
	private float mMinClipZ = 0;
	private float mMaxClipX = 0;
	private float mMaxClipZ = 0;

	/// <summary>
	/// Base positions of the four enemies built by Initialize. CreateEnemy adds (0, 5, 1.55) to
	/// each, so the first lands at (-5, 5, 11.55).
	/// </summary>
	private Vector3[] EnemyPositions = new Vector3[]
	{
        new Vector3(-5, 0, 10),
		 new Vector3(5, 0, 10),
        new Vector3(-2, 0, 12),
        new Vector3(2, 0, 12),
	};

	[Tooltip("子弹的剔除范围半径")]
	public float ProjectileClipRadius = 20.0f;
	[Tooltip("攻击提升等待时间")]
	public float AttackUpTime = 2.0f;
	//攻击变化时间计数
	private float mAttackUpTimeDt = 0.0f;

	private GameObject mLobby = null;

	private GameObject mBackground = null;
	private BGScroller mBGScroller = null;
	private GameObject mLayer1;
	private GameObject mLayer2;

	//攻击模式队列
	private List<AttackStateSchedule> mSuperManAttackStateSchedules = null;
	/// <summary>
	/// Holds the schedules of the last pet built. OnGameUpdate only checks that it is non-null
	/// before cycling every pet's attack state.
	/// </summary>
	private List<AttackStateSchedule> mPetAttackStateSchedules = null;
	//攻击模式序号
	private int mAttackStateIndex = 0;

	/// <summary>
	/// Must run before ChangeArmor or OnGameUpdate, since both use mBGScroller and the clip bounds
	/// set here.
	/// </summary>
	public void Initialize(GameObject go)
	{
		mLobby = go;
		mBGScroller = BGScroller.Singleton;
		mBGScroller.Initialize(new RushLine());
		mBGScroller.ToScrollSpeed(0.5f);

		GameScene.Singleton.OnGameInitializeFake();

		//初始化剔除范围
		Vector3 arenaPos = mLobby.transform.position;
		// The clip area is a square of half-side ProjectileClipRadius around the lobby in x and z.
		// With the lobby at the origin and a radius of 20, it spans -20..20 on both axes.
		mMinClipX = arenaPos.x - ProjectileClipRadius;
		mMinClipZ = arenaPos.z - ProjectileClipRadius;
		mMaxClipX = arenaPos.x + ProjectileClipRadius;
		mMaxClipZ = arenaPos.z + ProjectileClipRadius;

		GameScene.Singleton.SetProjectileCliper(ClipProjectile);

		for (int i = 0; i < EnemyPositions.Length; i++)
		{
			CreateEnemy(80010, EnemyPositions[i]);
		}

	}

	public void ChangeArmor(DemoType type, int SuperManID, int PetId)
    {
        // ClearAll runs first so the previous hero, its projectiles and the attack timer are gone
        // before anything new is built.
        ClearAll();

		Camera mainCamera = Camera.main;
		// The camera is reset here so that a DemoType.Null request, which matches no case, still
		// leaves it at the origin.
		mainCamera.transform.position = Vector3.zero;

		switch (type)
		{
			case DemoType.SuperManNPet:

				mBGScroller.SetBackground("Scene_OuterSpace");
				mBGScroller.ToScrollSpeed(0.5f);
				// Each layer name becomes one bit of the mask, so only the Default, Enemy and
				// Panel layers are drawn. The Pet case drops Panel.
				mainCamera.cullingMask = 1 << LayerMask.NameToLayer("Default") | 
											1 << LayerMask.NameToLayer("Enemy") | 
											1 << LayerMask.NameToLayer("Panel");
				mainCamera.transform.position = Vector3.zero;

				// The hero must exist before CreatePet, because CreatePet attaches each pet to
				// mSuperMan.
				CreateSuperMan(SuperManID);
				CreatePet(PetId);
				break;
			case DemoType.SuperMan:
				mBGScroller.SetBackground("Scene_Main_Layer2");
				mBGScroller.ToScrollSpeed(0.0f);
				mainCamera.cullingMask = 1 << LayerMask.NameToLayer("Default") | 
											1 << LayerMask.NameToLayer("Enemy") | 
											1 << LayerMask.NameToLayer("Panel");
				mainCamera.transform.position = Vector3.forward * -1.22f;



				CreateSuperMan(SuperManID);
                break;
			case DemoType.Pet:
				mBGScroller.SetBackground("Scene_Main_Layer2");
				mBGScroller.ToScrollSpeed(0.0f);
				mainCamera.cullingMask = 1 << LayerMask.NameToLayer("Default") | 
											1 << LayerMask.NameToLayer("Enemy");
				mainCamera.transform.position = Vector3.forward * -1.22f;

				// Pets need a hero to attach to, so this case builds one with its body hidden and
				// without emitter schedules.
				CreateSubstituteSuperMan();
				CreatePet(PetId);
                break;
		}

		// Runs after the pets are built, but it silences only the hero's emitters.
		ClearAudio();
	}


    public void SwitchBackground(BackgroundType bt)
	{
		switch (bt)
		{
			case BackgroundType.Layer1:
				mBGScroller.SetBackground("Scene_OuterSpace");
				mBGScroller.ToScrollSpeed(0.0f);
				break;
			default:
				mBGScroller.SetBackground("Scene_Main_Layer2");
				mBGScroller.ToScrollSpeed(0.0f);
				break;
		}
	}

	/// <summary>
	/// Returns true when the projectile lies outside the clip square, and y is ignored. With the
	/// square at -20..20, a projectile at x = 21 gives true and one at (5, 99, 5) gives false.
	/// </summary>
	bool ClipProjectile(Projectile p)
	{
		Vector3 position = p.transform.position;

		return position.x < mMinClipX ||
			position.x > mMaxClipX ||
			position.z < mMinClipZ ||
			position.z > mMaxClipZ;
	}


	/// <summary>
	/// Call once per frame with the frame time.
	/// </summary>
	public void OnGameUpdate(float dt)
	{
		AssetsManager.Singleton.UpdateTasks();
		GameScene.Singleton.OnGameUpdate();

		//时钟累加计算
		if(mSuperMan != null)
		{
			mAttackUpTimeDt += dt;
			// The comparison is strict and the timer restarts at zero. With AttackUpTime 2, the
			// index advances each time the accumulated dt goes past 2.
			if (mAttackUpTimeDt > AttackUpTime)
			{
				mAttackUpTimeDt = 0;
				// Cycles 3, 0, 1, 2, 3. Both builders and ClearAll leave it at 3, so the first
				// step after a build drops it to 0.
				mAttackStateIndex = mAttackStateIndex < 3 ? mAttackStateIndex + 1 : 0;

				//改变超人的攻击模式
				if (mSuperManAttackStateSchedules != null)
				{
					// Runs only when the hero was built with schedules, so the hero from
					// CreateSubstituteSuperMan keeps its emitters and never gets the power effect.
					mSuperMan.SwitchBulletEmitte(mAttackStateIndex);
					mSuperMan.OnGameStart();

					if (mAttackStateIndex >= 3)
					{
						mSuperMan.PowerMax_Effect.SetActive(true);
					}
					else
					{
						mSuperMan.PowerMax_Effect.SetActive(false);
					}
				}

				//改变宠物的攻击模式
				if (mPetAttackStateSchedules != null)
				{
					// Each pet takes the same index, cast to Pet.AttackState, and is restarted
					// with OnGameStart.
					for (int index = 0; index < mSuperMan.Pet.Count; index++)
						{
						Pet kxPet = mSuperMan.Pet[index];
							kxPet.attackState = (Pet.AttackState)mAttackStateIndex;
							kxPet.OnGameStart();
					}
				}
				
	        }
		}
    }

	/// <summary>
	/// An id of zero or below builds nothing and leaves mSuperMan as it was. Otherwise the hero
	/// prefab is loaded, placed at (0, 5, 1.55) and given four attack schedules whose emitters are
	/// parented to it. It is then started at the top attack index with the power effect on.
	/// </summary>
	public void CreateSuperMan(int id)
	{
		if (id <= 0)
		{
			return;
		}

		string resourceName = ResourceNameUtil.BuildResourceName(id, ResourceCatelog.ARMOR, ResourceDetail.PREFAB);
		GameObject resource = AssetsManager.Singleton.LoadGameObjectByResType(resourceName, AssetsManager.RestType2PathName(AssetsManager.ResType.Armor), AssetsManager.ResType.Armor);

		if (resource != null)
		{
			mSuperMan = resource.GetComponent<SuperMan>();
			mSuperMan.transform.position = new Vector3(0, 5, 1.55f);
		}
		else
		{
			KXDebug.Log("创建超人: " + resourceName + "失败！");
			return;
		}

		// Only ids 50001..50005 set this array. Any other id leaves it null, and the loop below
		// then adds four schedules with no emitter.
		string[] EmitterName = null;
		
		switch (id)
		{
			case 50001:
				EmitterName = new string[] { "Emitter_KXSM_L01", "Emitter_KXSM_L02", "Emitter_KXSM_L03", "Emitter_KXSM_L04" };
				break;
			case 50002:
				EmitterName = new string[] { "Emitter_TXSM_L01", "Emitter_TXSM_L02", "Emitter_TXSM_L03", "Emitter_TXSM_L04" };
				break;
			case 50003:
				EmitterName = new string[] { "Emitter_CXSM_L01", "Emitter_CXSM_L02", "Emitter_CXSM_L03", "Emitter_CXSM_L04" };
				break;
			case 50004:
				EmitterName = new string[] { "Emitter_HXSM_L01", "Emitter_HXSM_L02", "Emitter_HXSM_L03", "Emitter_HXSM_L04" };
				break;
			case 50005:
				EmitterName = new string[] { "Emitter_XXSM_L01", "Emitter_XXSM_L02", "Emitter_XXSM_L03", "Emitter_XXSM_L04" };
				break;
		}

		//初始化角色和挂件
		mSuperMan.Safeguard = new SM_Safeguard(mSuperMan, string.Empty);
		// AttackStateArgs copies any index this delegate reports onto every pet of the hero.
		mSuperMan.mAttackStateArgs += AttackStateArgs;
		mSuperMan.OnGameInitialize();
		mSuperMan.SetFaction((int)Game.Faction.Hero);
		mSuperMan.SetRageDurationTime(10);

		mSuperManAttackStateSchedules = new List<AttackStateSchedule>();

		// Exactly four schedules are added, one per value of mAttackStateIndex, and the list order
		// is the index order.
		for (int i = 0; i < 4; i++)
		{
			AttackStateSchedule attackStateSchedule = new AttackStateSchedule();
			if (EmitterName != null)
			{
                GameObject emitterResource = AssetsManager.Singleton.LoadGameObjectByResType("Armor/" + EmitterName[i], AssetsManager.RestType2PathName(AssetsManager.ResType.Projectile), AssetsManager.ResType.Projectile);
				if (emitterResource != null)
				{
					// Each emitter sits at zero local offset under the hero and is left inactive.
					// A slot whose prefab or Emitter component is missing keeps no emitter but
					// still takes its place in the list.
					emitterResource.transform.parent = mSuperMan.transform;
					emitterResource.transform.localPosition = Vector3.zero;
					Emitter emmitt = emitterResource.GetComponent<Emitter>();

					if (emmitt != null)
					{

						emmitt.SetOwner(mSuperMan);
						emmitt.Initialize(true);
						mSuperMan.InitialAddEmiter(emmitt);

						attackStateSchedule.Emitter = emmitt;
					}
					emitterResource.SetActive(false);
				}
			}

			mSuperManAttackStateSchedules.Add(attackStateSchedule);
		}

		mSuperMan.SetAttackStateSchedule(mSuperManAttackStateSchedules);
		mSuperMan.OnGameStart();

        // Runs after OnGameStart and clears the shoot sounds on the sub-emitters of every bullet
        // emitter of the hero.
        ClearAudio();

		//设定初始攻击模式
		mAttackStateIndex = 3;
		mSuperMan.SwitchBulletEmitte(mAttackStateIndex);
	
		mSuperMan.BehaviorFSM.Start((int)SuperMan.SuperManBehavior.Show);

		mSuperMan.PowerMax_Effect.SetActive(true);

	}

	/// <summary>
	/// Always loads the 50001 hero prefab at (0, 0, 1.55) and hides its "body" child, so pets get
	/// an anchor without a visible hero. Setting the schedules to null stops OnGameUpdate from
	/// switching this hero's emitters.
	/// </summary>
	public void CreateSubstituteSuperMan()
	{

		string resourceName = ResourceNameUtil.BuildResourceName(50001, ResourceCatelog.ARMOR, ResourceDetail.PREFAB);
		GameObject resource = AssetsManager.Singleton.LoadGameObjectByResType(resourceName, AssetsManager.RestType2PathName(AssetsManager.ResType.Armor), AssetsManager.ResType.Armor);

		if (resource != null)
		{
			mSuperMan = resource.GetComponent<SuperMan>();
			mSuperMan.transform.position = Vector3.forward * 1.55f;

			//体验店中Armor一个代用品用来伴飞
			Transform BodyTransform = mSuperMan.transform.Find("body");
			BodyTransform.gameObject.SetActive(false);
		}
		else
		{
			KXDebug.Log("创建超人: " + resourceName + "失败！");
			return;
		}
		mSuperMan.mAttackStateArgs += AttackStateArgs;
		mSuperMan.OnGameInitialize();
		mSuperMan.SetFaction((int)Game.Faction.Hero);
		mSuperMan.SetRageDurationTime(10);

		mSuperManAttackStateSchedules = null;


		mSuperMan.BehaviorFSM.Start((int)SuperMan.SuperManBehavior.Show);
	}



    /// <summary>
    /// Builds two copies of the pet. The first goes to PetPoint1. The second is mirrored by
    /// PetAttackStateArgs and goes to PetPoint2. Both start in attack4. A failed load returns at
    /// once, so a failure on the second pass leaves the first pet attached.
    /// </summary>
    private void CreatePet(int id)
	{

		if (id <= 0)
		{
			return;
		}

		for (int j = 0; j < 2; j++)
		{
			string resourceName = ResourceNameUtil.BuildResourceName(id, ResourceCatelog.PET, ResourceDetail.PREFAB);
			GameObject resource = AssetsManager.Singleton.LoadGameObjectByResType(resourceName, AssetsManager.RestType2PathName(AssetsManager.ResType.Pet), AssetsManager.ResType.Pet);

			if (resource == null)
			{
				KXDebug.Log("创建宠物: " + resourceName + "失败！");
				return;
			}

			Pet kxPet_Small = resource.GetComponent<Pet>();
			AttackStateSchedule[] AttackStateSchedules = new AttackStateSchedule[4];

			// Slots 0..2 load the same emitter name as separate instances, and only slot 3 uses
			// the _PUP variant.
			string[] petEmitterName = new string[]
			{
				"Emitter_Pet_" + id,
				"Emitter_Pet_" + id,
				"Emitter_Pet_" + id,
				"Emitter_Pet_" + id + "_PUP",
			};

			// A new list is made for each pet. After the loop the field holds the second pet's
			// list, while the first pet keeps the list it was given.
			mPetAttackStateSchedules = new List<AttackStateSchedule>();

			for (int i = 0; i < petEmitterName.Length; i++)
			{


				AttackStateSchedule attackStateSchedule = new AttackStateSchedule();
				if (petEmitterName != null)
				{
					GameObject emitterResource = AssetsManager.Singleton.LoadGameObjectByResType("Pet/" + petEmitterName[i], AssetsManager.RestType2PathName(AssetsManager.ResType.Projectile), AssetsManager.ResType.Projectile);
					if (emitterResource != null)
					{
						emitterResource.transform.parent = kxPet_Small.transform;
						emitterResource.transform.localPosition = Vector3.zero;
						Emitter emmitt = emitterResource.GetComponent<Emitter>();

						if (emmitt != null)
						{

							emmitt.SetOwner(kxPet_Small);
							emmitt.Initialize(true);
							kxPet_Small.InitialAddEmiter(emmitt);

							attackStateSchedule.Emitter = emmitt;
						}
						emitterResource.SetActive(false);
					}
				}

				mPetAttackStateSchedules.Add(attackStateSchedule);

			}

			kxPet_Small.SetAttackStateSchedule(mPetAttackStateSchedules);

			// The second pet is mirrored before AddPet, so it is already reversed when attached.
			if(j == 0)
			{
				//单宠物
				mSuperMan.AddPet(kxPet_Small, SuperMan.PetPoint1);
			}
			else
			{
				//双宠物
				PetAttackStateArgs(0,kxPet_Small);
				mSuperMan.AddPet(kxPet_Small, SuperMan.PetPoint2);
			}
			
			kxPet_Small.attackState = Pet.AttackState.attack4;
		}
	}

	/// <summary>
	/// Loads an enemy aircraft by id and places it at position plus (0, 5, 1.55). It is made Enemy
	/// faction and set not to turn toward targets, then registered with the scene and started. A
	/// missing Aircraft component only logs an error, and the object stays active.
	/// </summary>
	void CreateEnemy(int id, Vector3 position)
	{

		GameObject enemy = AssetsManager.Singleton.LoadGameObjectByResType("Enemy_Prefab_" + id, AssetsManager.RestType2PathName(AssetsManager.ResType.Aircraft), AssetsManager.ResType.Aircraft);
		Aircraft enemyAircraft = null;


		if (enemy != null)
		{
			enemy.SetActive(true);
			enemy.transform.rotation = Quaternion.identity;

            enemy.transform.position = position + new Vector3(0, 5, 1.55f);
			enemyAircraft = enemy.GetComponent<Aircraft>();
			if (enemyAircraft != null)
			{
				enemyAircraft.SetAircraftInfo(new AircraftInfo());
				GameScene.Singleton.OnAircraftSpawn(enemyAircraft);

				enemyAircraft.ParameterId = 6;
				enemyAircraft.Towards2Target = false;
				enemyAircraft.SetFaction((int)Game.Faction.Enemy);

				//设置行为行为路径
				string path = "path_default";

				ActorPath actPath = PathManager.Singleton.CreatePath(path);
				if (actPath == null)
				{
					KXDebug.LogError("创建Path " + path + "失败");
				}

				enemyAircraft.InitEmittersBySubTransfroms();
				enemyAircraft.OnGameInitialize();
				enemyAircraft.OnGameStart();
				enemyAircraft.tag = "Aircraft";
			}
			else
			{
				KXDebug.LogError(enemy.name + " 没有Aircraft组件!");
			}
		}

	}


	/// <summary>
	/// Does nothing without a hero. Only sub-emitters lose their ShootSound, and the top-level
	/// bullet emitters keep theirs.
	/// </summary>
	private void ClearAudio()
	{
		if (mSuperMan == null)
		{
			return;
		}

		for (int i = 0; i < mSuperMan.NumBulletEmitters; i++)
		{
			List<Emitter> bulletEmitter = mSuperMan.GetBulletEmitterByIndex(i).SubEmiters;

			for (int j = 0; j < bulletEmitter.Count; j++)
			{
				bulletEmitter[j].ShootSound = null;
			}
        }
    }
    
    /// <summary>
    /// With no hero it returns before anything is reset, so the scroller position, attack index and
    /// timer keep their values. Otherwise it removes the scene's projectiles and destroys any
    /// Projectile still within 20 units of the hero. It then removes all player actors.
    /// </summary>
    void ClearAll()
    {
		if (mSuperMan == null)
		{
			return;
		}

        GameScene.Singleton.RemoveAllProjectiles();

        Collider[] cs = Physics.OverlapSphere(mSuperMan.transform.position, 20.0f);
        for (int i = 0; i < cs.Length; i++)
        {
            Projectile p = cs[i].GetComponent<Projectile>();
            if (p != null)
            {
                p.Destroy();
            }
		}

		//滚动层位置归零
		mBGScroller.newPosition = 0;

		//还原攻击模式
		mAttackStateIndex = 3;
		mAttackUpTimeDt = 0;

		GameScene.Singleton.RemoveAllPlayerActors();

		mSuperMan = null;

    }

	/// <summary>
	/// Mirrors a pet's fire left to right. For every bullet emitter and each of its sub-emitters,
	/// the y angle, DistributionAngle and RotatingSpeed change sign. A y angle of 30 becomes -30,
	/// which Unity reports as 330. The pet is then restarted.
	/// </summary>
	private void PetAttackStateArgs(int index, Pet pet2)
	{
		for (int i = 0; i < pet2.NumBulletEmitters; i++)
		{
			BulletEmitter bullemit = pet2.GetBulletEmitterByIndex(i) as BulletEmitter;
			Quaternion quat = bullemit.transform.localRotation;
			// The new rotation keeps the x and z angles, and only the y angle is mirrored.
			bullemit.transform.localRotation = Quaternion.Euler(new Vector3(quat.eulerAngles.x, -quat.eulerAngles.y, quat.eulerAngles.z));
			bullemit.DistributionAngle = -bullemit.DistributionAngle;
			bullemit.RotatingSpeed = -bullemit.RotatingSpeed;
		}

		for (int j = 0; j < pet2.NumBulletEmitters; j++)
		{
			List<Emitter> list = pet2.GetBulletEmitterByIndex(j).SubEmiters;
			for (int i = 0; i < list.Count; i++)
			{
				BulletEmitter bullemit = list[i] as BulletEmitter;
				Quaternion quat = bullemit.transform.localRotation;
				bullemit.transform.localRotation = Quaternion.Euler(new Vector3(quat.eulerAngles.x, -quat.eulerAngles.y, quat.eulerAngles.z));
				bullemit.DistributionAngle = -bullemit.DistributionAngle;
				bullemit.RotatingSpeed = -bullemit.RotatingSpeed;
			}
		}

		pet2.OnGameStart();

	}

	/// <summary>
	/// Handler added to the hero's mAttackStateArgs. It casts the reported index to Pet.AttackState
	/// for every pet.
	/// </summary>
	private void AttackStateArgs(SuperMan sm, int index)
	{
		for (int i = 0; i < sm.Pet.Count; i++)
		{
			Pet p = sm.Pet[i];
			p.attackState = (Pet.AttackState)index;
		}
	}
}
