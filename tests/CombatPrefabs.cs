/*
 * Builds in code the prefabs and scene objects a battle needs (the engine content the scripts
 * load) and registers the prefabs with the Resources stand-in under the paths AssetsManager loads:
 * heroes 50001-50005 with their four emitter levels, the current pet with its emitters, enemy
 * aircraft with the enemy emitter, a boss, the life bar and the drop stones; plus the scene's main
 * camera (orthographic, looking down on the ground plane), the background scroller and the battle
 * HUD under "UI Root".
 * A test state stands in for the running game state: each frame it runs GameScene and the asset
 * tasks.
 */
using UnityEngine;

public static class CombatPrefabs
{
	public const string EnemyBullet = "Bullet_Enemy";
	public static Projectile EnemyBulletPrefab;

	public class CombatState : GameState
	{
		public override States GetStateEnum() { return States.Battle; }

		public override bool DoGameUpdate()
		{
			GameScene.Singleton.OnGameUpdate();
			AssetsManager.Singleton.UpdateTasks();
			return true;
		}
	}

	static readonly string[] HeroCodes = { "KX", "TX", "CX", "HX", "XX" };

	/// <summary>
	/// A prefab under construction: inactive, so no script wakes before it is registered.
	/// </summary>
	public static GameObject Prefab(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	public static void Register(string path, GameObject prefab)
	{
		Resources.Register(path, prefab);
		prefab.SetActive(true);
	}

	static void Collider(GameObject go, float size)
	{
		BoxCollider c = go.AddComponent<BoxCollider>();
		c.size = Vector3.one * size;
		c.isTrigger = true;
	}

	static void Body(GameObject go)
	{
		GameObject body = Program.Child(go, "body");
		body.AddComponent<SkeletonAnimation>();
		body.AddComponent<Renderer>();
	}

	public static Projectile Bullet(string folder, string name)
	{
		GameObject go = Prefab(name);
		Collider(go, 0.3f);
		go.AddComponent<Rigidbody>().isKinematic = true;
		Bullet b = go.AddComponent<Bullet>();
		Register("Prefabs/Projectiles/" + folder + "/" + name, go);
		return b;
	}

	public static void Emitter(string path, Projectile bullet, bool aimed)
	{
		GameObject go = Prefab(path.Substring(path.LastIndexOf('/') + 1));
		BulletEmitter e = go.AddComponent<BulletEmitter>();
		e.BulletPrefab = bullet;
		e.EmitInterval = 0.25f;
		e.OrientateByParent = aimed;
		Register("Prefabs/Projectiles/" + path, go);
	}

	public static void Hero(int id, string code, Projectile bullet)
	{
		GameObject go = Prefab("Armor_Prefab_" + id);
		Collider(go, 1f);
		go.AddComponent<Rigidbody>().isKinematic = true;
		Body(go);
		GameObject power = Program.Child(go, "PowerMax_Effect");
		power.SetActive(false);
		SuperMan sm = go.AddComponent<SuperMan>();
		sm.PowerMax_Effect = power;
		sm.DieEffect = string.Empty;
		Register("Prefabs/Armor/Armor_Prefab_" + id, go);
		for (int l = 1; l <= 4; l++)
			Emitter("Armor/Emitter_" + code + "SM_L0" + l, bullet, false);
	}

	public static void Pet(int id, Projectile bullet)
	{
		GameObject go = Prefab("Pet_Prefab_" + id);
		Body(go);
		go.AddComponent<Pet>().DieEffect = string.Empty;
		Register("Prefabs/Pet/Pet_Prefab_" + id, go);
		Emitter("Pet/Emitter_Pet_" + id, bullet, false);
		Emitter("Pet/Emitter_Pet_" + id + "_PUP", bullet, false);
	}

	public static void Enemy(string name)
	{
		GameObject go = Prefab(name);
		Collider(go, 1f);
		Body(go);
		go.AddComponent<Aircraft>().DieEffect = string.Empty;
		Register("Prefabs/Aircraft/" + name, go);
	}

	/// <summary>
	/// A boss with one emitter mounted on it (call after RegisterAll); its explosions name effects
	/// that are not registered, so they are skipped.
	/// </summary>
	public static void Boss(int id)
	{
		GameObject go = Prefab("Boss_Prefab_" + id);
		Collider(go, 2f);
		Body(go);
		GameObject em = Program.Child(go, "gun");
		BulletEmitter e = em.AddComponent<BulletEmitter>();
		e.BulletPrefab = EnemyBulletPrefab;
		e.EmitInterval = 0.5f;
		e.OrientateByParent = true;
		Boss b = go.AddComponent<Boss>();
		b.DieEffect = string.Empty;
		b.SmallDieEffect = "Explosion_Small";
		b.NormalDieEffect = "Explosion_Big";
		Register("Prefabs/Boss/Boss_Prefab_" + id, go);
	}

	static void Lifebar()
	{
		GameObject go = Prefab("Aircraft_lifebar");
		Lifebar bar = go.AddComponent<Lifebar>();
		bar.Background = Program.Child(go, "bg").AddComponent<UISprite>();
		bar.Foreground = Program.Child(go, "fg").AddComponent<UISprite>();
		Register("Prefabs/UI/Aircraft_lifebar", go);
	}

	/// <summary>
	/// The speed line the background shows while scrolling fast.
	/// </summary>
	static void SpeedLine()
	{
		GameObject go = Prefab("SpeedLine_Effect");
		go.AddComponent<Rigidbody>();
		Program.Child(go, "body").AddComponent<TweenAlpha>();
		Register("Prefabs/Effect/SpeedLine_Effect", go);
	}

	/// <summary>
	/// The burst shown where enemy shots are cleared.
	/// </summary>
	static void BulletExplosion()
	{
		GameObject go = Prefab("BulletExplosion");
		go.AddComponent<SpecialEffect>().Duration = 0.5f;
		Register("Prefabs/Effect/BulletExplosion", go);
	}

	static void Stone(int id)
	{
		GameObject go = Prefab("Item_Prefab_" + id);
		go.AddComponent<Gem>().gemValue = 1;
		Register("Prefabs/Item/Item_Prefab_" + id, go);
	}

	/// <summary>
	/// Registers every prefab above (call after the data tables are loaded: the pet is the current
	/// one) and the enemies named.
	/// </summary>
	public static void RegisterAll(params string[] enemies)
	{
		Projectile heroBullet = Bullet("Armor", "Bullet_Hero");
		Projectile enemyBullet = EnemyBulletPrefab = Bullet("Enemy", EnemyBullet);
		for (int i = 0; i < HeroCodes.Length; i++)
			Hero(50001 + i, HeroCodes[i], heroBullet);
		if (GameData.Singleton.CurrentPetModel != null)
			Pet(GameData.Singleton.CurrentPetModel.Id, heroBullet);
		Emitter("Enemy/Emitter_Enemy_01", enemyBullet, true);
		foreach (string name in enemies)
			Enemy(name);
		Lifebar();
		SpeedLine();
		BulletExplosion();
		for (int id = 10008; id <= 10012; id++)
			Stone(id);
	}

	/// <summary>
	/// Main camera, background, battle HUD and the running state, then a Game whose first frame
	/// picks them up.
	/// </summary>
	public static void BuildScene()
	{
		Program.BuildMainCamera();

		GameObject root = new GameObject("UI Root");
		Program.Child(root, "Camera").AddComponent<Camera>();
		foreach (string slot in new[] { "skill_bg", "shield_bg" })
		{
			GameObject bg = Program.Child(root, slot);
			bg.AddComponent<UISprite>();
			GameObject time = Program.Child(bg, "time");
			time.AddComponent<UILabel>();
			Program.Child(time, "cd").AddComponent<UISprite>();
		}
		GameObject player = Program.Child(root, "player");
		Program.Child(Program.Child(player, "score_desc"), "score").AddComponent<UILabel>();
		Program.Child(Program.Child(player, "level"), "value").AddComponent<UILabel>();
		Program.Child(Program.Child(player, "head"), "icon").AddComponent<UISprite>();

		new GameObject("Background").AddComponent<BGScroller>().tileSizeZ = 10;
		new GameObject("Battle").AddComponent<CombatState>();
		new GameObject("Game").AddComponent<Game>();
		EngineLoop.Step(0.02f);
	}

	/// <summary>
	/// Places a shot of the given faction and force, standing still, at pos.
	/// </summary>
	public static Projectile Shoot(string folder, string name, Vector3 pos, int faction, float force)
	{
		GameObject go = AssetsManager.Singleton.LoadGameObjectByResType(name, "Prefabs/Projectiles/" + folder, AssetsManager.ResType.Projectile);
		go.transform.position = pos;
		Projectile p = go.GetComponent<Projectile>();
		p.SetLocomotion(0, 0, 1);
		p.FactionId = faction;
		p.setForce(force);
		p.PrefabName = name;
		GameScene.Singleton.OnSpawnProjectile(p);
		return p;
	}
}
