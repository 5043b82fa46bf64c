/*
 * Base of every battle object with HP and a faction: aircraft (enemies, the hero, bosses, pets,
 * pilots) and items. GameScene drives the updates through OnGameUpdate. HP reaching zero calls
 * Die, which raises the ActorDieEvent; Destroy raises it with Destroy = true (removed without
 * credit). Trigger contacts raise the collide events, each from one side only: the actor hit by a
 * projectile of another faction, the aircraft touching an aircraft of another faction, and the
 * hero touching an item.
 */
using System.Collections.Generic;
using UnityEngine;

public class Actor : MonoBehaviour
{
    public enum ActorType
    {
        Aircraft,
        SuperMan,
        Item,
        Pilot,
    }

    /// <summary>
    /// Aircraft FSM state ids; path nodes carry the same ids (PathBehavior).
    /// </summary>
    public enum AITStates
    {
        Fly = 0,
        Idle = 1,
        Attack = 2,
        FlyAttack = 3,
    }

    public enum BehaviorType
    {
        Idle = (int)AITStates.Idle,
    }

    protected ActorBehaviorFSM mBehaviorFSM;
    protected ActorBehaivorProvider mBehaviorProvider;
    protected ActorAnimator mAnimator;
    protected Dictionary<string, BaseBuff> mBaseBuff = new Dictionary<string, BaseBuff>();
    protected bool mIsDead = false;

    public Dictionary<string, object> value = new Dictionary<string, object>();
    public float SelfTimeScale = 1f;

    float mHP;
    float mMaxHP;
    int mFactionId;
    Actor mActorTarget;
    ActorPathMotor mLocomotion;

    public float HP { get { return mHP; } }
    public float MaxHP { get { return mMaxHP; } }
    public bool IsDead { get { return mIsDead; } }
    public bool IsAlive { get { return !mIsDead; } }
    public int FactionId { get { return mFactionId; } }
    public Actor ActorTarget { get { return mActorTarget; } }
    public ActorPathMotor Locomotion { get { return mLocomotion; } }
    public ActorBehaviorFSM BehaviorFSM { get { return mBehaviorFSM; } }
    public ActorAnimator ActorAnimator_ { get { return mAnimator; } }

    public virtual ActorType GetActorType()
    {
        return ActorType.Aircraft;
    }

    public virtual void OnGameInitialize()
    {
    }

    /// <summary>
    /// Called again on pets and the hero at every attack level change, so it only marks the
    /// actor alive.
    /// </summary>
    public virtual void OnGameStart()
    {
        mIsDead = false;
    }

    public virtual void OnGameUpdate(float dt)
    {
    }

    public virtual void OnNodeNotify(NPPath.Pt pt)
    {
    }

    public virtual void OnPathUpdate(ActorPath.QuatT qt)
    {
    }

    public virtual void OnPathEnd(GameObject g)
    {
    }

    public virtual void DetermineTarget(Projectile p)
    {
    }

    /// <summary>
    /// HP is capped at MaxHP. Zero or less kills the actor once; a positive value brings a dead
    /// actor back (revive).
    /// </summary>
    public virtual void SetHP(float hp)
    {
        mHP = Mathf.Min(hp, mMaxHP);
        if (mHP <= 0)
        {
            if (!mIsDead)
                Die();
        }
        else
        {
            mIsDead = false;
        }
    }

    public void SetMaxHP(float maxHP)
    {
        mMaxHP = maxHP;
        SetHP(maxHP);
    }

    public void SetFaction(int faction)
    {
        mFactionId = faction;
    }

    public void SetActorTarget(Actor target)
    {
        mActorTarget = target;
    }

    public void SetPath(ActorPath p)
    {
        mLocomotion = p != null ? new ActorPathMotor(this, p) : null;
    }

    public void SetBuff(BaseBuff b, float duration)
    {
        b.Duration = duration;
        mBaseBuff[b.Name()] = b;
    }

    public bool ContainsBuff(BaseBuff b)
    {
        return mBaseBuff.ContainsKey(b.Name());
    }

    public virtual void Die()
    {
        if (mIsDead)
            return;
        mIsDead = true;
        SendDieEvent(false);
    }

    public virtual void Destroy()
    {
        if (mIsDead)
            return;
        mIsDead = true;
        SendDieEvent(true);
    }

    protected void SendDieEvent(bool destroy)
    {
        ActorDieEvent e = new ActorDieEvent();
        e.mActor = this;
        e.Destroy = destroy;
        Game.Singleton.SendEvent(e, null, 0);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (mIsDead || !gameObject.activeInHierarchy)
            return;

        Projectile p = other.GetComponent<Projectile>();
        if (p != null)
        {
            if (!p.IsDead && p.FactionId != FactionId && GetActorType() != ActorType.Item)
            {
                ActorCollideWithProj e = new ActorCollideWithProj();
                e.mActor = this;
                e.mProj = p;
                Game.Singleton.SendEvent(e, null, 0);
            }
            return;
        }

        Actor o = other.GetComponent<Actor>();
        if (o == null || o.IsDead)
            return;
        if (GetActorType() == ActorType.Aircraft && o is Aircraft && o.FactionId != FactionId)
        {
            ActorCollideWithActor e = new ActorCollideWithActor();
            e.mActor = this;
            e.mOther = o;
            Game.Singleton.SendEvent(e, null, 0);
        }
        else if (GetActorType() == ActorType.SuperMan && o.GetActorType() == ActorType.Item)
        {
            SuperManCollideWithItem e = new SuperManCollideWithItem();
            e.mSuperMan = this as SuperMan;
            e.mItem = o as Item;
            Game.Singleton.SendEvent(e, null, 0);
        }
    }
}
