/*
 * Builds a full battle per test and drives it frame by frame through the engine loop. The
 * constructor loads the data, registers the prefabs, builds the scene, then rebuilds GameScene in
 * boss mode and starts play. Each test spawns its own enemies or shots, steps frames with Run, and
 * reads the outcome from three places: events caught through Game.Singleton handlers, GameScene's
 * battle result model, and the AssetsManager pools. GameScene, GameData and AssetsManager are
 * singletons shared by every test, so the constructor resets the engine loop and re-initialises
 * the scene before each one.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the battle rests on, run through GameScene in boss mode (the first boss; its prefabs
/// are not there, so no enemy comes but the test's own) with the hero of the current gang: hits,
/// deaths, the hero's behaviour machine and paths.
/// </summary>
public class CombatTests
{
	/// <summary>
	/// The one scene singleton every test drives; the constructor uninitialises and re-initialises
	/// it, so state left by a previous test is rebuilt.
	/// </summary>
	GameScene mScene = GameScene.Singleton;

	/// <summary>
	/// The order matters. Data comes first because RegisterAll reads the current pet, and
	/// BuildScene's single frame lets Game pick up the scene. The scene that frame set up is then
	/// torn down and rebuilt once the boss mode and the current BC are set.
	/// </summary>
	public CombatTests()
	{
		DataLoading.EnsureGameData();
		EngineLoop.Reset();
		// Each test gets its own temporary folder, so files one test saves are never read by
		// another.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "combat_" + Guid.NewGuid().ToString("N"));
		CombatPrefabs.RegisterAll("Enemy_Prefab_80010");
		CombatPrefabs.BuildScene();
		mScene.OnGameUninitialize();
		Game._GameMode = Game.GameMode.BossMode;
		// The first config's first difficulty entry; in boss mode it names the boss the scene
		// brings in.
		GameData.Singleton.CurrentBC = GameData.Singleton.BcContainer.ConfigList[0].DiffList[0];
		mScene.OnGameInitialize();
		// Straight into play, without the Ready-Go of the battle screen.
		Game._RunMode = Game.RunMode.OfflineTest;
		mScene.OnGameStart();
		Game._RunMode = Game.RunMode.Release;
	}

	/// <summary>
	/// At the default step, 50 frames make one second of game time; tests that pass 0.1 cover ten
	/// seconds in 100 frames.
	/// </summary>
	static void Run(int frames, float dt = 0.02f)
	{
		for (int i = 0; i < frames; i++)
			EngineLoop.Step(dt);
	}

	/// <summary>
	/// Enemies take faction 1, while hero shots use 0. The fresh AircraftInfo is given a score of
	/// 10, so one kill adds exactly 10. OnGameInitialize runs before the scene is told of the
	/// spawn.
	/// </summary>
	Aircraft Enemy(Vector3 pos, int wave)
	{
		Aircraft a = AssetsManager.Singleton.LoadGameObjectByResType("Enemy_Prefab_80010",
			AssetsManager.RestType2PathName(AssetsManager.ResType.Aircraft), AssetsManager.ResType.Aircraft).GetComponent<Aircraft>();
		a.transform.position = pos;
		a.SetFaction(1);
		a.WaveIndex = wave;
		a.SetAircraftInfo(new AircraftInfo());
		a.AircraftInfo_.mScore = 10;
		a.OnGameInitialize();
		mScene.OnAircraftSpawn(a);
		return a;
	}

	[Fact]
	public void EnemyShotHittingTheHeroLowersHPAndIsUsedUp()
	{
		SuperMan sm = mScene.mSuperMan;
		sm.Invincible = false;
		float hp = sm.HP;
		ActorCollideWithProj hit = null;
		// The handler keeps only the last collision event it is sent.
		Game.Singleton.RegisterEventHandler((int)GameEvent.GameEventCode.ACTOR_COLLIDE_PROJECTILE, e => hit = (ActorCollideWithProj)e);

		// A hero shot placed on the hero itself shows that the hero's own faction does not hit it.
		Projectile own = CombatPrefabs.Shoot("Armor", "Bullet_Hero", sm.transform.position, 0, 100);
		Projectile p = CombatPrefabs.Shoot("Enemy", CombatPrefabs.EnemyBullet, sm.transform.position, 1, 100);
		Run(3);

		Assert.Same(sm, hit.mActor);
		Assert.Same(p, hit.mProj);
		Assert.True(sm.HP < hp);
		Assert.True(p.IsDead);
		Assert.False(p.gameObject.activeSelf);
		Assert.False(own.IsDead);
	}

	[Fact]
	public void HeroShotHarmsAnEnemyByTheFormulaTheKillScoresDropsAndReleasesItAndADestroyedOneDoesNotScore()
	{
		// One enemy is killed and one removed; a third sits in another wave.
		Aircraft killed = Enemy(new Vector3(0, 0, 5), 1);
		killed.Def = 30;
		killed.ParameterId = 5;
		killed.SetDropInfo(new ItemDropInfo { mBonusItem01 = 10008, mItemQty01 = 1 });
		Aircraft removed = Enemy(new Vector3(3, 0, 5), 1);
		Enemy(new Vector3(-3, 0, 5), 2);
		ActorDieEvent died = null;
		Game.Singleton.RegisterEventHandler((int)GameEvent.GameEventCode.ACTOR_DIE, e => died = (ActorDieEvent)e);

		Projectile shot = CombatPrefabs.Shoot("Armor", "Bullet_Hero", killed.transform.position, 0, 10);
		Run(2);
		Assert.True(shot.IsDead);
		// The expected HP assumes the enemy starts at 100 and loses exactly what DamageFormula
		// gives for force 10, defence 30 and parameter 5.
		Assert.Equal(100 - FormulaUtil.DamageFormula(10, 30, 5, mScene.RecommendCombatPower, mScene.mGang.CombatPower), killed.HP, 3);
		Assert.Null(died);

		// A force this large kills the enemy in one hit.
		CombatPrefabs.Shoot("Armor", "Bullet_Hero", killed.transform.position, 0, 1e6f);
		Run(2);
		// A destroyed enemy still sends ACTOR_DIE, and its event comes last, so died ends up
		// holding it. The kill count of 1 and score of 10 then show that only the real kill
		// scored.
		removed.Destroy();
		Run(1);

		Assert.Same(removed, died.mActor);
		Assert.True(killed.IsDead);
		Assert.Equal(1, mScene.mBattleResultModel.RoundKill);
		Assert.Equal(10, mScene.mBattleResultModel.RoundScore);
		Gem drop = UnityEngine.Object.FindObjectOfType<Gem>();
		Assert.Equal(killed.transform.position, drop.transform.position);
		Assert.False(killed.gameObject.activeSelf);
		// Two pops are needed because the pool may hold either released enemy first.
		GameObject first = AssetsManager.Singleton.FindNPopFromPool("Enemy_Prefab_80010", AssetsManager.ResType.Aircraft);
		GameObject second = AssetsManager.Singleton.FindNPopFromPool("Enemy_Prefab_80010", AssetsManager.ResType.Aircraft);
		Assert.Contains(killed.gameObject, new[] { first, second });
	}

	[Fact]
	public void ShotThatHitsNothingTimesOutBackToItsPool()
	{
		Projectile p = CombatPrefabs.Shoot("Armor", "Bullet_Hero", new Vector3(5, 0, 0), 0, 100);
		p.SetLocomotion(0.2f, 0, 1);
		// 59 frames of 0.5 s are 29.5 s and the shot is still alive; two more frames reach 30.5 s,
		// which pins its lifetime between those two times.
		Run(59, 0.5f);
		Assert.False(p.IsDead);
		Run(2, 0.5f);

		Assert.True(p.IsDead);
		Assert.True(p.transform.position.z > 5);
		Assert.Same(p.gameObject, AssetsManager.Singleton.FindNPopFromPool("Bullet_Hero", AssetsManager.ResType.Projectile));
	}

	[Fact]
	public void HeroFliesInTransformsSettlesIdleThenFights()
	{
		SuperMan sm = mScene.mSuperMan;
		ActorBehaviorFSM fsm = sm.BehaviorFSM;
		Assert.Equal(BasicSuperManBehaviors.SPAWN, fsm.CurrentBehavior);
		bool transformed = false;
		// Up to 500 frames, ten seconds; the flag records that the TRANS_FORM behaviour was passed
		// on the way to IDLE.
		for (int i = 0; i < 500 && fsm.CurrentBehavior != BasicSuperManBehaviors.IDLE; i++)
		{
			Run(1);
			transformed |= fsm.CurrentBehavior == BasicSuperManBehaviors.TRANS_FORM;
		}
		Assert.True(transformed);
		Assert.Equal(BasicSuperManBehaviors.IDLE, fsm.CurrentBehavior);
		Assert.Equal(mScene.SuperStayPoint.z, sm.transform.position.z, 0);

		// Forces the fighting state, then counts hero shots more than one unit ahead of the hero
		// after 0.4 s.
		fsm.Switch2((int)SuperMan.AIState.ALIVE, false);
		Run(20);
		int shots = 0;
		mScene.IterateProjectiles(p => { shots += p.FactionId == 0 && p.transform.position.z > sm.transform.position.z + 1 ? 1 : 0; return false; });
		Assert.True(shots > 0);
	}

	[Fact]
	public void EnemyFliesItsPathTakesTheNodeBehaviourAndIsRemovedAtTheEnd()
	{
		Aircraft a = Enemy(new Vector3(1, 0, 8), 1);
		Enemy(new Vector3(-3, 0, 5), 2);
		a.SetPath(PathManager.Singleton.CreatePath("path_default"));
		a.OnGameStart();
		ActorDieEvent died = null;
		Game.Singleton.RegisterEventHandler((int)GameEvent.GameEventCode.ACTOR_DIE, e => died = (ActorDieEvent)e);

		Run(10, 0.1f);
		Assert.Equal((int)Aircraft.AITStates.FlyAttack, a.BehaviorFSM.CurrentBehavior);
		Assert.Equal(1, a.transform.position.x, 3);
		// After one second on the path z has gone from 8 to 4, a speed of 4 units a second along
		// -z, while x stays put.
		Assert.Equal(8 - 4 * 1f, a.transform.position.z, 1);

		Run(100, 0.1f);
		Assert.Same(a, died.mActor);
		// Reaching the path's end reports a destroy, not a kill, so RoundKill stays 0.
		Assert.True(died.Destroy);
		Assert.Equal(0, mScene.mBattleResultModel.RoundKill);
		Assert.False(a.gameObject.activeSelf);
	}

	[Fact]
	public void BossEntersInvincibleThenFightsAndIsReportedDeadOnlyAfterItsExplosions()
	{
		CombatPrefabs.Boss(GameData.Singleton.CurrentBC.BossId);
		mScene.mBattle = new GameObject("Battle UI").AddComponent<Battle>();
		mScene.mBattle.Shade = new GameObject("Shade");
		ActorDieEvent died = null;
		Game.Singleton.RegisterEventHandler((int)GameEvent.GameEventCode.ACTOR_DIE, e => died = (ActorDieEvent)e);
		Boss boss = null;
		for (int i = 0; i < 50 && boss == null; i++)
		{
			Run(1);
			// boss is reassigned for every actor visited, so it keeps the boss only if the walk
			// stops when the callback returns true; the projectile walks return false to see every
			// shot.
			mScene.IterateActors(a => (boss = a as Boss) != null);
		}
		Assert.Equal(BasicBossBehaviors.SPAWN, boss.BehaviorFSM.CurrentBehavior);
		Assert.True(boss.Invincible);

		Run(100);
		Assert.Equal(BasicBossBehaviors.MOVE_ATTACK, boss.BehaviorFSM.CurrentBehavior);
		Assert.False(boss.Invincible);
		int shots = 0;
		mScene.IterateProjectiles(p => { shots += p.FactionId == 1 ? 1 : 0; return false; });
		Assert.True(shots > 0);

		// Twice the maximum HP, so one hit is lethal whatever the boss's defence reduces.
		boss.OnHit(boss.MaxHP * 2);
		Run(150);
		Assert.Equal(BasicBossBehaviors.DIE, boss.BehaviorFSM.CurrentBehavior);
		// Three seconds after the lethal hit the boss is in DIE, but its death is not yet
		// reported; the event comes within the next second.
		Assert.Null(died);
		Run(50);
		Assert.Same(boss, died.mActor);
		Assert.Equal(1, mScene.mBattleResultModel.RoundBossDeath);
		Assert.Equal(1, mScene.mBattleResultModel.RoundKill);
		// The boss's score is scaled by the hero's multiplier and truncated to an int.
		Assert.Equal((int)(boss.AircraftInfo_.mScore * mScene.mSuperMan.MultipleScore), mScene.mBattleResultModel.RoundScore);
	}

	[Fact]
	public void BossWithoutAPathFillsItsBarAndFights()
	{
		CombatPrefabs.Boss(90099);
		mScene.mBattle = new GameObject("Battle UI").AddComponent<Battle>();
		Boss boss = AssetsManager.Singleton.LoadGameObjectByResType("Boss_Prefab_90099",
			AssetsManager.RestType2PathName(AssetsManager.ResType.Boss), AssetsManager.ResType.Boss).GetComponent<Boss>();
		boss.SetFaction(1);
		boss.SetAircraftInfo(new AircraftInfo());
		boss.Tier = Aircraft.Tiers.Boss;
		boss.OnGameInitialize();
		boss.OnGameStart();
		mScene.OnAircraftSpawn(boss);

		// Waits up to 150 frames, three seconds, for the spawn behaviour to end.
		for (int i = 0; i < 150 && boss.BehaviorFSM.CurrentBehavior == BasicBossBehaviors.SPAWN; i++)
			Run(1);
		Assert.Null(boss.Locomotion);
		Assert.Equal(boss.MaxHP, boss.HP);
		Assert.Equal(BasicBossBehaviors.MOVE_ATTACK, boss.BehaviorFSM.CurrentBehavior);
		Assert.True(boss.collider.enabled);
	}

	[Fact]
	public void ReviveCountdownDrainsItsBarOnlyInFramesThenSendsTheRestart()
	{
		GameObject go = new GameObject("Revive");
		CountDownProgress cd = go.AddComponent<CountDownProgress>();
		cd.mProgress = go.AddComponent<UISprite>();
		cd.CountDownTime = 1;
		RestartEvent restart = null;
		Game.Singleton.RegisterEventHandler((int)FrameworkGameEvent.RESTART_GAME, e => restart = (RestartEvent)e);
		// The timer ticks on a pool thread, and this test's sleep holds one: with too few threads
		// the pool would be slow to add one.
		System.Threading.ThreadPool.SetMinThreads(8, 8);
		// One frame starts the countdown. The 300 ms sleep then passes with no frame, and the bar
		// must still be full, because it only moves when a frame runs.
		Run(1);
		System.Threading.Thread.Sleep(300);
		Assert.Equal(1f, cd.mProgress.fillAmount);
		Run(1);
		Assert.True(cd.mProgress.fillAmount < 1f);
		// Each try sleeps 10 ms and then runs a frame, so the one-second countdown has real time
		// to end.
		for (int i = 0; i < 300 && restart == null; i++)
		{
			System.Threading.Thread.Sleep(10);
			Run(1);
		}
		Assert.Equal(1, restart.actionType);
		// The extra frame lets the destroyed object leave the scene before the next test.
		UnityEngine.Object.Destroy(go);
		Run(1);
	}

	[Fact]
	public void EndlessRoundIsRebuiltOnceAfterItsPauseThenPlaysOn()
	{
		// Endless mode loads this prefab, so it is registered before the scene is re-initialised.
		GameObject gems = CombatPrefabs.Prefab("BonusGemManager");
		gems.AddComponent<BonusGemManager>();
		CombatPrefabs.Register("Prefabs/Item/BonusGemManager", gems);
		mScene.OnGameUninitialize();
		Game._GameMode = Game.GameMode.Endless;
		StageInfo given = GameData.Singleton.CurrentStage;
		// The current stage is swapped only for initialisation and put back right after.
		GameData.Singleton.CurrentStage = GameData.Singleton.EasyStageContainer.StageList[0] as StageInfo;
		mScene.OnGameInitialize();
		GameData.Singleton.CurrentStage = given;
		Game._RunMode = Game.RunMode.OfflineTest;
		mScene.OnGameStart();
		Game._RunMode = Game.RunMode.Release;
		mScene.mBattle = new GameObject("Battle UI").AddComponent<Battle>();

		Game.Singleton.SendEvent(new AllWavesDieEvent(), null, 0);
		// Twenty seconds after every wave dies, the round has been rebuilt with the recommended
		// power of entry 9; fifteen more seconds must leave it unchanged.
		Run(200, 0.1f);
		float secondRound = ((EndlessCFModel)GameData.Singleton.CurrentEC[9]).suggestCF;
		Assert.Equal(secondRound, mScene.RecommendCombatPower);
		Run(150, 0.1f);
		Assert.Equal(secondRound, mScene.RecommendCombatPower);
	}

	[Fact]
	public void SummonedCraftStartOneByOneInRandomOrder()
	{
		Aircraft owner = Enemy(new Vector3(0, 0, 8), 1);
		owner.Invincible = true;
		EnemySkill_02_Summon summon = new EnemySkill_02_Summon(owner, "");
		summon.SetSchedule(LitJson.JsonMapper.ToObject("{\"mSequential\":\"2\",\"SequentialInterval\":\"0.5\",\"SpawnDistance\":\"0\",\"SpawnAngle\":\"180\",\"Distance\":\"3\",\"Effect\":\"\",\"EnemyID\":\"80010\",\"Count\":\"3\",\"DiffLevel\":\"3\",\"Level\":\"1\"}"));
		owner.AddAbility(summon);
		summon.SpellCast();
		var seen = new System.Collections.Generic.HashSet<Projectile>();
		// One counter for each summoned craft, placed by x at -3, 0 and 3.
		int[] shots = new int[3];
		// Starts at 0.5 s, 1 s and 1.5 s, while the row is still high above the hero.
		for (int i = 0; i < 110; i++)
		{
			Run(1);
			mScene.IterateProjectiles(p =>
			{
				if (p.FactionId == 1 && seen.Add(p))
					shots[Mathf.Clamp(Mathf.RoundToInt(p.transform.position.x / 3) + 1, 0, 2)]++;
				return false;
			});
			if (i == 20 || i == 35 || i == 60)
				Assert.Equal(i < 30 ? 0 : i < 50 ? 1 : 2, Array.FindAll(shots, n => n > 0).Length);
		}
		Assert.All(shots, n => Assert.True(n > 0));
	}

	[Fact]
	public void BulletRainFromARandomEdgeComesFromEachOfTheFour()
	{
		CombatPrefabs.Bullet("Boss", "Bullet_Rain");
		EnemySkill_01_BulletRain rain = new EnemySkill_01_BulletRain(Enemy(new Vector3(0, 0, 8), 1), "Bullet_Rain");
		rain.SetSchedule(LitJson.JsonMapper.ToObject("{\"Level\":\"1\",\"Position\":\"4\",\"Interval\":\"0\",\"InitVelocity\":\"0\",\"Acc\":\"0\",\"Aiming\":\"False\"}"));
		rain.SpellCast();
		for (int i = 0; i < 100; i++)
			rain.OnGameUpdate(0.1f);
		var edges = new System.Collections.Generic.HashSet<Vector3>();
		// Rounding the forward vector turns each shot's direction into one axis vector, so each
		// edge adds one entry.
		mScene.IterateProjectiles(p => { edges.Add(new Vector3(Mathf.RoundToInt(p.transform.forward.x), 0, Mathf.RoundToInt(p.transform.forward.z))); return false; });
		Assert.Contains(Vector3.left, edges);
		Assert.Equal(4, edges.Count);
	}

	[Fact]
	public void EndlessPathDrawsReachTheLastSpawnPointAndEndWithASinglePathOrNone()
	{
		var tables = CsvHelper.CsvMgr.GetInstance().CsvParserCollection;
		object given = tables["EndlessMode.csv"];
		// The table is replaced by a single row, so every draw must return its spawn point and
		// path.
		tables["EndlessMode.csv"] = new System.Collections.ArrayList { new PathLibraryModel().onLoadCsvToObject(new[] { "_P", "S", "RightLow" }) };
		try
		{
			PathLibraryContainer plc = new PathLibraryContainer();
			plc.Load();
			for (int i = 0; i < 3; i++)
			{
				QuickSchedule qs = plc.QuickRandom(Aircraft.Tiers.S);
				Assert.Equal(GameScene.SpawnPoint.RightLow, qs.SpawnPoint);
				Assert.Equal("P", qs.Path);
			}
			Assert.Equal(GameScene.SpawnPoint.RightLow, plc.getRandomSpawnPoint(Aircraft.Tiers.S));
			Assert.Equal("P", plc.getRandomPath(Aircraft.Tiers.S, GameScene.SpawnPoint.RightLow));
			Assert.Null(plc.getRandomPath(Aircraft.Tiers.S, GameScene.SpawnPoint.TopLeft));
		}
		finally
		{
			// Restoring the table keeps the replaced row away from the other tests.
			tables["EndlessMode.csv"] = given;
		}
	}
}
