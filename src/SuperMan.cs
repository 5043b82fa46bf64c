/*
 * The hero. An aircraft of the hero's faction driven by BasicSuperManBehaviors: it flies in,
 * transforms, and is then dragged by the player while its emitters fire. The attack level picks
 * which emitter of the attack schedules fires and at what force, and is passed on to the pets
 * through mAttackStateArgs. It carries the bomb (SuperUlt) and shield (Safeguard) abilities and
 * their stock, the score multiplier (raised during rage) and the pets mounted beside it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SuperMan : Aircraft
{
    public enum AttackState
    {
        attack1 = 0,
        attack2 = 1,
        attack3 = 2,
        attack4 = 3,
    }

    /// <summary>
    /// Battle phases as BasicSuperManBehaviors state ids.
    /// </summary>
    public enum AIState
    {
        REVIVE = BasicSuperManBehaviors.SPAWN,
        FADE = BasicSuperManBehaviors.DIE,
        EXIT = BasicSuperManBehaviors.MOVE,
        ALIVE = BasicSuperManBehaviors.MOVE_ATTACK,
    }

    /// <summary>
    /// Tutorial hero swap: the old hero walks aside idle, the new one runs in fighting.
    /// </summary>
    public enum States
    {
        Idle = BasicSuperManBehaviors.IDLE,
        Walk = BasicSuperManBehaviors.IDLE,
        Run = BasicSuperManBehaviors.MOVE_ATTACK,
    }

    /// <summary>
    /// Lobby showcase: fires without dragging.
    /// </summary>
    public enum SuperManBehavior
    {
        Show = BasicSuperManBehaviors.ATTACK,
    }

    /// <summary>
    /// Mount points of the two pets, relative to the hero.
    /// </summary>
    public static readonly Vector3 PetPoint1 = new Vector3(-1.2f, 0, -0.6f);
    public static readonly Vector3 PetPoint2 = new Vector3(1.2f, 0, -0.6f);

    public GameObject PowerMax_Effect;
    public float MoveSpeed = 1f;
    [HideInInspector]
    public bool isDoubleClick = true;
    [HideInInspector]
    public AttackState mAttackState;
    public Action<SuperMan, int> mAttackStateArgs;

    private List<AttackStateSchedule> mAttackStateSchedules = new List<AttackStateSchedule>();
    private List<Emitter> mIteraterEmitters = new List<Emitter>();
    private List<Pet> mPets = new List<Pet>();
    private SuperMan_Boom mSuperUlt;
    private SM_Safeguard mSafeguard;
    private float mInvulnerableDurationTime;
    private float mInvulnerableTimer;
    private float mRageDurationTime;
    private float mMultipleScore = 1;

    class SuperManAnimator : ActorAnimator
    {
        public override void SwitchAnimation(int st, float playbackSpeed = 1f)
        {
            mCurrentState = st;
            SetPlaybackSpeed(playbackSpeed);
            if (mSpineAnim != null)
                PlayAnimation(GetAnimNameByState(st), mSpineAnim.loop);
        }

        public override string GetAnimNameByState(int st)
        {
            switch (st)
            {
                case BasicSuperManBehaviors.TRANS_FORM:
                    return "transform";
                case BasicSuperManBehaviors.RAGE_ATTACK:
                    return "rage";
                default:
                    return "fly";
            }
        }
    }

    public SuperMan_Boom SuperUlt { get { return mSuperUlt; } set { mSuperUlt = value; } }
    public SM_Safeguard Safeguard { get { return mSafeguard; } set { mSafeguard = value; } }
    public List<Pet> Pet { get { return mPets; } }
    public float RageDurationTime { get { return mRageDurationTime; } }
    public float MultipleScore { get { return mMultipleScore; } }
    // The hero's bombs and shields are the player's stock.
    public int BombNum { get { return PlayerInfo.Singleton.TotalBomb; } set { PlayerInfo.Singleton.TotalBomb = value; } }
    public int ShieldNum { get { return PlayerInfo.Singleton.TotalShield; } set { PlayerInfo.Singleton.TotalShield = value; } }

    /// <summary>
    /// The hero portrait of the battle HUD.
    /// </summary>
    public UISprite HeadPortrait
    {
        get
        {
            Transform t = Game.NGUIRoot != null ? Game.NGUIRoot.transform.Find("player/head/icon") : null;
            return t != null ? t.GetComponent<UISprite>() : null;
        }
    }

    /// <summary>
    /// Turning invincibility on lasts InvulnerableDurationTime when one is set, else until it is
    /// turned off.
    /// </summary>
    public override bool Invincible
    {
        get { return base.Invincible; }
        set
        {
            base.Invincible = value;
            mInvulnerableTimer = value ? mInvulnerableDurationTime : 0;
        }
    }

    public AttackState attackState
    {
        get { return mAttackState; }
        set
        {
            mAttackState = value;
            SwitchBulletEmitte((int)value);
            if (mAttackStateArgs != null)
                mAttackStateArgs(this, (int)value);
        }
    }

    public override ActorType GetActorType()
    {
        return ActorType.SuperMan;
    }

    public void SetInvulnerableDurationTime(float t)
    {
        mInvulnerableDurationTime = t;
    }

    public void SetRageDurationTime(float t)
    {
        mRageDurationTime = t;
    }

    public void AddMultipleScore(float v)
    {
        mMultipleScore += v;
    }

    public void SetAttackStateSchedule(List<AttackStateSchedule> asss)
    {
        mAttackStateSchedules = asss;
    }

    /// <summary>
    /// Makes the emitter of attack schedule i the firing one, at the schedule's force.
    /// </summary>
    public void SwitchBulletEmitte(int i)
    {
        if (mAttackStateSchedules == null || i < 0 || i >= mAttackStateSchedules.Count)
            return;
        AttackStateSchedule s = mAttackStateSchedules[i];
        if (s.Emitter == null)
            return;
        for (int j = 0; j < mIteraterEmitters.Count; j++)
            mIteraterEmitters[j].gameObject.SetActive(false);
        mIteraterEmitters.Clear();
        s.Emitter.Initialize(true);
        s.Emitter.gameObject.SetActive(true);
        mIteraterEmitters.Add(s.Emitter);
        Force = s.Force;
    }

    /// <summary>
    /// Runs act on the firing emitters of the hero and of its pets.
    /// </summary>
    public void IteraterEmiters(Action<Emitter> act)
    {
        for (int i = 0; i < mIteraterEmitters.Count; i++)
            act(mIteraterEmitters[i]);
        for (int i = 0; i < mPets.Count; i++)
            mPets[i].IteraterEmiters(act);
    }

    public void AddPet(Pet pet, Vector3 point)
    {
        pet.SetOwner(this);
        pet.SetFaction(FactionId);
        pet.transform.parent = transform;
        pet.transform.localPosition = point;
        if (!mPets.Contains(pet))
            mPets.Add(pet);
    }

    public override void OnGameInitialize()
    {
        mAnimator = new SuperManAnimator();
        mAnimator.Initialize(gameObject);

        mBehaviorFSM = new ActorBehaviorFSM(this);
        mBehaviorProvider = new BasicSuperManBehaviors();
        mBehaviorProvider.InitializeFSM(mBehaviorFSM);

        Towards2Target = false;
        mMultipleScore = 1;
        Invincible = true;
    }

    public override void OnGameStart()
    {
        GameScene.Singleton.OnPlayerActorSpawn(this);
        base.OnGameStart();
    }

    public override void OnGameUpdate(float dt)
    {
        base.OnGameUpdate(dt);
        if (dt <= 0)
            return;

        if (mInvulnerableTimer > 0)
        {
            mInvulnerableTimer -= dt;
            if (mInvulnerableTimer <= 0)
                base.Invincible = false;
        }
        if (mSuperUlt != null)
            mSuperUlt.OnGameUpdate(dt);
        if (mSafeguard != null)
            mSafeguard.OnGameUpdate(dt);
        for (int i = 0; i < mPets.Count; i++)
            mPets[i].OnGameUpdate(dt);
    }

    /// <summary>
    /// The hero drops nothing.
    /// </summary>
    public override void ItemsDropped()
    {
    }
}
