/*
 * A boss: an aircraft with a life bar, driven by BasicBossBehaviors. It flies its entrance path
 * invincible, then moves and fires the emitters mounted on its skeleton's bones, and orders its
 * skills in turn (OrderAttack). Its skills come from the skill set read before play (OnLoadedJSON:
 * one json object per line, {"Skill": ability class, "Shot": projectile name, "Level": level};
 * each skill reads its level rows from <id>_Skill.json). When killed it switches to its death
 * state, which plays the explosion schedule; the die event goes out after the last explosion.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class Boss : Aircraft
{
    public new enum BehaviorType
    {
        Dazed = BasicBossBehaviors.IDLE,
        Die = BasicBossBehaviors.DIE,
    }

    class ExplodeSchedule
    {
        public string mEffect;
        public Vector3 mPos;
        public float mDelay;
        public bool mShake;
    }

    const float ShakeTime = 0.3f;
    const float ShakeRange = 0.15f;

    [Tooltip("机体范围，x为左边界，z为右边界")]
    public Vector3 BoundSize = new Vector3(4, 0, 4);
    [Tooltip("死亡时的小爆炸")]
    public string SmallDieEffect = string.Empty;
    [Tooltip("死亡时的大爆炸")]
    public string NormalDieEffect = string.Empty;

    public Action<Boss, int> mAttackStateArgs;

    private Vector3 mPathEndPoint;
    private List<Ability> mSkills = new List<Ability>();
    private int mSkillIndex = -1;
    private List<KeyValuePair<Emitter, Spine.Bone>> mBoneEmitters = new List<KeyValuePair<Emitter, Spine.Bone>>();
    private List<ExplodeSchedule> mExplodes = new List<ExplodeSchedule>();
    private float mExplodeTime;
    private bool mDying;
    private float mShakeTimer;
    private Vector3 mShakeOrigin;

    public Vector3 PathEndPoint { get { return mPathEndPoint; } set { mPathEndPoint = value; } }

    /// <summary>
    /// Builds the skills of the boss from its skill set (json may be null: no skills).
    /// </summary>
    public void OnLoadedJSON(int bossId, string json)
    {
        mSkills.Clear();
        if (json == null)
            return;
        string[] lines = json.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < lines.Length; ++i)
        {
            string line = lines[i].Trim();
            if (line.Length == 0 || line == "[" || line == "]")
                continue;
            JsonData jd = JsonMapper.ToObject(line);
            Type t = Type.GetType((string)jd["Skill"]);
            if (t == null)
            {
                KXDebug.LogError("找不到技能： " + (string)jd["Skill"]);
                continue;
            }
            Ability a = (Ability)Activator.CreateInstance(t, new object[] { this, (string)jd["Shot"] });
            a.ReconstructCrews(bossId);
            a.SetLevel(int.Parse((string)jd["Level"]));
            mSkills.Add(a);
        }
    }

    public override void OnGameInitialize()
    {
        base.OnGameInitialize();

        mAnimator = new BossAnimator();
        mAnimator.Initialize(gameObject);

        // Each emitter on the boss is mounted on a bone at its place on the skeleton.
        mBoneEmitters.Clear();
        foreach (Transform t in transform)
        {
            Emitter e = t.GetComponent<Emitter>();
            if (e != null)
            {
                Spine.Bone bone = new Spine.Bone();
                bone.worldX = t.localPosition.x;
                bone.worldY = t.localPosition.y;
                InitialAddEmiter(e);
                mBoneEmitters.Add(new KeyValuePair<Emitter, Spine.Bone>(e, bone));
            }
        }

        mExplodes.Clear();
        mDying = false;
        mSkillIndex = -1;
        mBehaviorFSM = new ActorBehaviorFSM(this);
        mBehaviorProvider = new BasicBossBehaviors();
        mBehaviorProvider.InitializeFSM(mBehaviorFSM);
        Invincible = true;
        mBehaviorFSM.Start(BasicBossBehaviors.SPAWN);
    }

    /// <summary>
    /// The entrance path ending leaves the boss where it is.
    /// </summary>
    public override void OnPathEnd(GameObject g)
    {
    }

    /// <summary>
    /// Stops the running skill and casts the next one of the skill set.
    /// </summary>
    public override void OrderAttack()
    {
        if (mSkills.Count == 0)
            return;
        if (mSkillIndex >= 0)
        {
            mSkills[mSkillIndex].Stop();
            RemoveAbility(mSkills[mSkillIndex]);
        }
        mSkillIndex = (mSkillIndex + 1) % mSkills.Count;
        Ability a = mSkills[mSkillIndex];
        a.SetForce(Force);
        AddAbility(a);
        a.SpellCast();
        if (mAttackStateArgs != null)
            mAttackStateArgs(this, mSkillIndex);
    }

    public void IteraterEmiters(Action<Emitter, Spine.Bone> act)
    {
        for (int i = 0; i < mBoneEmitters.Count; i++)
            act(mBoneEmitters[i].Key, mBoneEmitters[i].Value);
    }

    /// <summary>
    /// Killing the boss starts its death state; the die event waits for the explosions.
    /// </summary>
    public override void Die()
    {
        if (IsDead)
            return;
        mIsDead = true;
        mDying = true;
        mBehaviorFSM.Switch2((int)BehaviorType.Die);
        if (mBehaviorFSM.CurrentBehavior != (int)BehaviorType.Die)
        {
            mDying = false;
            SendDieEvent(false);
        }
    }

    public void SetExplodeSchedule(string effect, Vector3 pos, float delay, bool shake)
    {
        ExplodeSchedule s = new ExplodeSchedule();
        s.mEffect = effect;
        s.mPos = pos;
        s.mDelay = delay;
        s.mShake = shake;
        mExplodes.Add(s);
        mExplodeTime = 0;
    }

    /// <summary>
    /// Plays the explosions that are due; after the last one the boss is reported dead.
    /// </summary>
    public void UpdateExplodeEffect(float dt)
    {
        mExplodeTime += dt;
        for (int i = 0; i < mExplodes.Count; )
        {
            ExplodeSchedule s = mExplodes[i];
            if (mExplodeTime < s.mDelay)
            {
                i++;
                continue;
            }
            mExplodes.RemoveAt(i);
            if (!string.IsNullOrEmpty(s.mEffect))
            {
                GameObject g = GameScene.Singleton.PreloadStuff.FetchPreloadedItem(s.mEffect, AssetsManager.ResType.Effect, true);
                if (g != null)
                {
                    g.transform.position = s.mPos;
                    SpecialEffect se = g.GetComponent<SpecialEffect>();
                    if (se != null)
                    {
                        se.PrefabName = s.mEffect;
                        se.Initialize();
                    }
                }
            }
            if (s.mShake)
            {
                if (mShakeTimer <= 0)
                    mShakeOrigin = transform.position;
                mShakeTimer = ShakeTime;
            }
        }
        if (mDying && mExplodes.Count == 0)
        {
            mDying = false;
            SendDieEvent(false);
        }
    }

    public void UpdateShake(float dt)
    {
        if (mShakeTimer <= 0)
            return;
        mShakeTimer -= dt;
        Vector3 d = UnityEngine.Random.insideUnitSphere * ShakeRange;
        transform.position = mShakeTimer > 0 ? mShakeOrigin + new Vector3(d.x, 0, d.z) : mShakeOrigin;
    }
}
