/*
 * Base for a combat skill owned by an Actor that holds level, force and cooldown and loads its
 * settings from a per-id skill file. Each frame OnGameUpdate refreshes the linked AbilitySlot,
 * then runs mCurAction, which subclasses set when cast and Stop clears. Cooldown is measured from
 * the GameScene elapsed time that SpellCast stores.
 */
using System;
using UnityEngine;
using LitJson;

public class Ability
{
	[Tooltip("子弹prefab")]
	public Projectile ShotPrefab;
	[HideInInspector]
	public string shot;
	[HideInInspector]
	public Transform shotSpawn;

	protected System.Action<float> mCurAction;
	private Actor mOwner;
	private AbilitySlot mAbilitySlot;
	private float mForce;  //攻击/辅助能力的强度
	private float mCastTime;
	private float mCooldown;
	private int mLevel=1;//技能等级
	private int mMaxLevel=1;//技能最大等级

	public Actor Owner { get { return mOwner; } }
	public int Level { get { return mLevel; } }
	public int MaxLevel { get { return mMaxLevel; } }
	public float Force { get { return mForce; } }
    /// <summary>
    /// Seconds since the last SpellCast. IsCD is true while this is below mCooldown: e.g. with
    /// cooldown 10 and a cast at 5, the skill is still cooling at 8 (3 &lt; 10).
    /// </summary>
    public float CastTime { get { return GameScene.Singleton.Elapsed - mCastTime; } }
	public float CDTime { get { return mCooldown; } }

    public Ability(Actor actor, string shot)
    {
        mOwner = actor;
        this.shot = shot;
        this.Initialize();
    }
	
	public bool IsCD() {
		return CastTime < mCooldown;
	}

    public virtual void Initialize()
    {
    }
	
	public void ReconstructCrews (int id)
	{
		var filename = Battle.MakeFileName(id + "_Skill", "json");
		string text = BinaryReadNWrite.ReadAsString("EnemySkillSet/" + filename);
		if (text == null) {
			KXDebug.LogError("找不到Skill配置文件");
			return;
		}
		
		// Each JSON object must sit on its own line. Lines that are only [ or ] are skipped, and
		// every other line is parsed alone and passed to SetSchedule when its SkillName equals
		// this runtime type's full name.
		string[] lines = text.Split(new string[]{Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries);
		for (int i=0; i<lines.Length; ++i) {
			if (lines[i].Trim()=="[" || lines[i].Trim()=="]") {
				continue;
			}
			JsonData data = JsonMapper.ToObject(lines[i]);
			var skillname = (string)data["SkillName"];
			if (skillname == this.GetType().FullName) {
				SetSchedule(data);
			}
		}
	}

	public virtual void OnGameUpdate(float dt)
	{
		if (mAbilitySlot != null)
			mAbilitySlot.OnGameUpdate(this, dt);
		if (mCurAction != null)
			mCurAction(dt);
	}

	public virtual void Emit (float dt)
	{
	}
	
	protected float HitCompute(Aircraft otherAc)
	{
		return GameScene.Singleton.mGang.Damage(Force, otherAc.Def, otherAc.ParameterId, GameScene.Singleton.RecommendCombatPower);
	}
	
	public virtual void SpellCast() {
		// Returns early only while cooling down, with a slot linked that already marks a cast.
		// Without a slot, every call restarts the cooldown timer.
		if (IsCD() && mAbilitySlot!=null && mAbilitySlot.spellCast) {
			return; //cd完毕才开始释放
		}
		mCastTime = GameScene.Singleton.Elapsed;
		if (mAbilitySlot!=null) {
			mAbilitySlot.spellCast = true;
		}
	}

	public virtual void Stop()
	{
		mCurAction = null;
	}
	
	public virtual void SetOwner(Actor o)
	{
		mOwner = o;
	}
	
	public virtual void SetForce(float force)
	{
		mForce = force;
	}
	
	public void SetLevel(int i)
	{
		// Clamped to 1..mMaxLevel, so SetMaxLevel must be called first or the level is capped at
		// the old maximum.
		mLevel = Mathf.Clamp(i, 1, mMaxLevel);
	}
	
	public void SetMaxLevel(int i)
	{
		// Raises anything below 1 to 1.
		mMaxLevel = Mathf.Clamp(i, 1, i);
	}
	
	public void SetCD(float time) {
		mCooldown = time;
	}
    
	public virtual void SetSchedule(JsonData jd) 
	{
	}
	
	public void SetAbilitySlot(AbilitySlot abilitySlot) {
		// Links both ways. AbilitySlot.OnGameUpdate reads the ability set here, so this must run
		// before the slot is updated.
		mAbilitySlot = abilitySlot;
		mAbilitySlot.SetAbility(this);
	}

    /// <summary>
    /// Projects dist along a bearing in degrees on the XZ plane, with 0 toward +z and 90 toward +x,
    /// keeping source.y. E.g. dist 2 at angle 90 moves x by 2.
    /// </summary>
    public Vector3 PolarProjection(Vector3 source, float dist, float angle)
    {
        Vector3 v = Vector3.zero;
        float x = source.x + dist * Mathf.Sin(angle * Mathf.Deg2Rad);
        float z = source.z + dist * Mathf.Cos(angle * Mathf.Deg2Rad);
        v.Set(x, source.y, z);
        return v;
    }
}
