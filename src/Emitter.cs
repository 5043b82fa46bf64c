/*
 * A bullet emitter that can own a tree of child emitters gathered from its transform children.
 * Each update first drives the children, either all together or one at a time with a rest of
 * SequentialInterval between them. It then runs its own step in mCurAction, which starts as a
 * delay or as emitting. SetForce splits attack power down the tree, and SetOrientation passes an
 * external yaw to the direct children. Until Initialize runs, mCurAction is null and the emitter
 * does nothing of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class Emitter : MonoBehaviour
{
    public enum EmitterType
    {
        None = 0,
        Bullet = 1,
        Laser = 2,
    }

    public const bool KeepTimeResidue = false;

    #region editable params
    [Tooltip("子弹prefab")]
    public Projectile BulletPrefab;

    [Tooltip("更新序列间隔，如果大于0则按顺序更新子发射器，否则则为同步")]
    public float SequentialInterval = 0;

    [Tooltip("每次发射的间隔")]
    public float EmitInterval = 0;

    [Tooltip("每个运行周期的延迟时间")]
    public float Delay = 0;

    [Tooltip("每个运行周期之间的冷却间隔，大于0时有效，否则将只有一个运行周期")]
    public float Cooldown = -1;

    [Tooltip("发射器自身的旋转速度（角度）")]
    public float RotatingSpeed = 0;

    [Tooltip("逆向阀值（角度）")]
    public float RevertAngle = 0;

    [Tooltip("是否使用恒定速度旋转")]
    public bool LinearRotating = false;

    [Tooltip("是否使用机体设置的朝向发射")]
    public bool OrientateByParent = false;

    [Tooltip("是否穿透敌机")]
    public bool Penetrate = false;

    [Tooltip("权重为子发射器分配攻击力，只对子发射器有用，只对超人和宠物有用")]
    public float Weight = 0;

    [Tooltip("射击特效")]
    public string ShotEffect;

    [Tooltip("射击音效")]
    public AudioSource ShootSound;
    #endregion
    
    public float mForce = 0;
    protected Actor mOwner;
    protected Emitter mParentEmitter;
    protected List<Emitter> mSubEmiters = new List<Emitter>();
    protected Emitter mCurEmitterInSeq = null;
    /// <summary>
    /// mExternalOriY holds the yaw set from outside through SetOrientation. In sequential mode, the
    /// parent reapplies it to the active child on every update.
    /// </summary>
    protected float mExternalOriY = 0;
    /// <summary>
    /// This is the step run on each update while the emitter is enabled. Initialize sets it to
    /// ApplyDelay or Emit, and ApplyCooldown parks it on Dummy inside a sequence.
    /// </summary>
    protected System.Action<float> mCurAction;
    /// <summary>
    /// mCurrentAngle is the sweep offset produced by ApplyEmitInterval. Initialize resets it to 0.
    /// </summary>
    protected float mCurrentAngle;
    protected float mInitialAngle;
    protected float mTimer;
    protected bool mRevertRotating;
    protected bool mEnable = true;
    protected float mSequentialTimer = 0;
    protected bool mSequentialCooling = false;
    /// <summary>
    /// mRotateElapsed is the time within one swing period and is used only for non-linear rotation.
    /// </summary>
    protected float mRotateElapsed = 0;

    [HideInInspector]
    public bool AutoDestructWhenDetach;

    #region properties
    public Actor Owner
    {
        get
        {
            return mOwner;
        }
    }

    public float Force
    {
        get
        {
            return mForce;
        }
    }

    /// <summary>
    /// The answer comes from the top of the tree: every descendant reports whether the topmost
    /// ancestor has SequentialInterval &gt; 0.
    /// </summary>
    public bool SequentialGroup
    {
        get 
        {
            if (mParentEmitter != null)
                return mParentEmitter.SequentialGroup;
            return SequentialInterval > 0;
        }
    }

    public bool InSequentialGroup
    {
        get
        {
            return mParentEmitter != null && mParentEmitter.SequentialGroup;
        }
    }

    public List<Emitter> SubEmiters
    {
        get
        {
            return mSubEmiters;
        }
    }
    #endregion
    public virtual EmitterType GetEmitterType()
    {
        return EmitterType.None;
    }

    public virtual void SetOwner(Actor o)
    {
        mOwner = o;
        for (int i = 0; i < mSubEmiters.Count; ++i)
        {
            mSubEmiters[i].SetOwner(o);
        }
    }

    /// <summary>
    /// 设置攻击力
    /// </summary>
    /// <param name="force"></param>
    public virtual void SetForce(float force)
    {
        mForce = force;

        // Emitters without children return once the force is stored. A force of 0 is stored but
        // not passed down, so the children keep their previous force.
        if (mSubEmiters.Count <= 0 || force == 0)
            return;

        if (mOwner.FactionId == (int)Game.Faction.Hero)
        {
            float totalBps = 0;
            float totalWeight = 0;
            for (int i = 0; i < mSubEmiters.Count; ++i)
            {
                totalBps += mSubEmiters[i].CalcBPS();
            }

            // For example, force 100 with two children of BPS 4 and 6 gives totalBps 10 and
            // finalForce 100 / 10 * 2 = 20.
            float finalForce = force / totalBps * mSubEmiters.Count;
            // A zero totalBps makes the division above infinite or NaN, so the result is replaced
            // with 0 here.
            if (totalBps == 0)
            {
                finalForce = 0;
                KXDebug.Log("Emiter:" + name + ", bps=0,请检查攻击力");
            }
            for (int i = 0; i < mSubEmiters.Count; ++i)
            {
                totalWeight += mSubEmiters[i].Weight;
                // A child with Weight 0 gets an equal share. Otherwise Weight is a percentage, so
                // Weight 30 with finalForce 20 gives 6.
                if (mSubEmiters[i].Weight == 0)
                {
                    mSubEmiters[i].SetForce(finalForce / mSubEmiters.Count);
                }
                else
                {
                    mSubEmiters[i].SetForce(finalForce * mSubEmiters[i].Weight * 0.01f);
                }
                // The running weight total is checked only after the last child. Any total other
                // than 0 or 100 is logged.
                if (i == mSubEmiters.Count - 1 && totalWeight != 100 && totalWeight != 0)
                {
                    Debug.LogError("Weight分配出错，共分配： " + totalWeight);
                }
            }
        }
        else
        {
            for (int i = 0; i < mSubEmiters.Count; ++i)
            {
                // Non-hero emitters pass the same force unchanged to every child.
                mSubEmiters[i].SetForce(mForce);
            }  
        }
    }

    /// <summary>
    /// This returns bullets per second. Because the base returns 0, a hero parent whose children
    /// all return this value assigns them force 0.
    /// </summary>
    public virtual float CalcBPS()
    {
        return 0;
    }

    /// <summary>
    /// Dummy is a no-op step that parks a child of a sequential group once its cycle ends.
    /// </summary>
    private void Dummy(float dt)
    {

    }

    /// <summary>
    /// 延迟一定时间后调用Emit
    /// </summary>
    protected virtual void ApplyDelay(float dt)
    {
        // ApplyDelay waits Delay seconds and then fires once. Resetting the timer to 0 drops any
        // overshoot.
        mTimer += dt;
        if (mTimer >= Delay)
        {
            mTimer = 0;
            Emit(0);
        }
    }

    /// <summary>
    /// 抽象函数，发射逻辑,子类的发射逻辑不要去颤OnGameUpdate传进来的时间，使用0
    /// </summary>
    protected virtual void Emit(float dt)
    {
    }

    protected virtual void ApplyEmitInterval(float dt)
    {
        mTimer += dt;
        mRotateElapsed += dt;
        // mRevertRotating reverses the sweep direction.
        float dir = mRevertRotating ? -1 : 1;
        mCurrentAngle += RotatingSpeed * dt * dir;
        // Without a positive RevertAngle, the angle keeps growing at RotatingSpeed with no bound.
        if (RevertAngle > 0)
        {
            if (LinearRotating)
            {
                if (mCurrentAngle >= RevertAngle)
                {
                    mRevertRotating = !mRevertRotating;
                    // This reflects the angle off the bound. With RevertAngle 30 and angle 34, n =
                    // 1 and f = 4, so the angle becomes 26 and the direction reverses.
                    float n = Mathf.Floor(mCurrentAngle / RevertAngle);
                    float f = mCurrentAngle - n * RevertAngle;
                    mCurrentAngle -= 2 * f;
                }
                else if (mCurrentAngle <= -RevertAngle)
                {
                    mRevertRotating = !mRevertRotating;
                    // This is the mirror case. An angle of -34 gives n = 1 and f = -4, so the
                    // angle becomes -26.
                    float n = Mathf.Floor(-mCurrentAngle / RevertAngle);
                    float f = mCurrentAngle + n * RevertAngle;
                    mCurrentAngle -= 2 * f;
                }
            }
            else
            {
                float absSpeed = Mathf.Abs(RotatingSpeed);
                if (absSpeed > 0)
                {
                    // With RevertAngle 30 and speed 60, T = 2 seconds. Over one period the angle
                    // runs 30, 0, -30, 0 and back to 30, times the speed's sign.
                    float T = Mathf.Abs(RevertAngle) * 4 / Mathf.Abs(RotatingSpeed);  // 振动周期
                    float sign = Mathf.Sign(RotatingSpeed);
                    mRotateElapsed = Mathf.Clamp(mRotateElapsed, 0, T);
                    // 振动振幅是RevertAngle，周期是T
                    float rad = mRotateElapsed / T * Mathf.PI * 2;
                    mCurrentAngle = RevertAngle * Mathf.Cos(rad) * sign;
                    if (mRotateElapsed >= T)
                    {
                        mRotateElapsed = 0;
                    }
                }
            }
        }
        // The emitter fires once per EmitInterval. Overshoot past the interval is dropped, not
        // carried over.
        if (mTimer >= EmitInterval)
        {
            mTimer = 0;
            Emit(0);
        }
    }

    protected virtual void ApplyCooldown(float dt)
    {
        // A child inside a sequential group stops on Dummy until it is re-initialized, for example
        // by its parent's OnSubEmitterCooldown.
        if (InSequentialGroup)
        {
            mTimer = 0;
            mCurAction = Dummy;
        }
        else if (Cooldown < 0)
        {
            DisableEmitter();
        }
        else
        {
            mTimer += dt;
            // After Cooldown seconds, Initialize restarts the whole cycle, including the children.
            if (mTimer >= Cooldown)
            {
                mTimer = 0;
                Initialize();
            }
        }
    }

    public virtual void Initialize(bool resetTimer = true)
    {
        if (resetTimer)
            mTimer = 0;
        mCurAction = ApplyDelay;

        mInitialAngle = transform.rotation.eulerAngles.y;
        float absSpeed = Mathf.Abs(RotatingSpeed);
        float T = absSpeed > 0 ? Mathf.Abs(RevertAngle) * 4 / absSpeed : 0.001f;
        // Starting a quarter period in puts the cosine swing at its center, angle 0, which matches
        // mCurrentAngle = 0.
        mRotateElapsed = T * 0.25f;

        mCurrentAngle = 0;
        mRevertRotating = false;
        mEnable = true;
        // Children are gathered only once, from direct transform children that carry an Emitter.
        // Later calls reuse the list.
        if (mSubEmiters.Count == 0)
        {
            foreach (Transform t in transform)
            {
                Emitter e = t.GetComponent<Emitter>();
                if (e != null)
                {
                    mSubEmiters.Add(e);
                    e.SetOwner(Owner);
                    e.mParentEmitter = this;
                }
            }
        }
        for (int i = 0; i < mSubEmiters.Count; ++i)
        {
            mSubEmiters[i].Initialize(resetTimer);
        }
        // A sequence always restarts with the first child.
        if (mSubEmiters.Count > 0)
        {
            mCurEmitterInSeq = mSubEmiters[0];
            mSequentialTimer = 0;
            mSequentialCooling = false;
        }
        // With no Delay, Emit becomes the step directly, so it is called with the update's dt.
        if (Delay <= 0 && mEnable)
            mCurAction = Emit;
    }

    /// <summary>
    /// 需要在Owner中调用发射器
    /// </summary>
    /// <param name="dt"></param>
    public virtual void OnGameUpdate(float dt)
    {
        // In sequential mode, only mCurEmitterInSeq updates, and no child updates during the rest
        // after a hand-off. Otherwise every child updates every frame.
        if (SequentialInterval > 0)
        {
            if (mSequentialCooling)
            {
                mSequentialTimer += dt;
                if (mSequentialTimer >= SequentialInterval)
                {
                    mSequentialCooling = false;
                }
            }
            else if (mCurEmitterInSeq != null)
            {
                // The parent's yaw is routed through the child's SetOrientation, so the child's
                // own children receive it as well.
                mCurEmitterInSeq.SetOrientation(mCurEmitterInSeq.mParentEmitter.mExternalOriY);
                mCurEmitterInSeq.OnGameUpdate(dt);
            }
        }
        else
        {
            for (int i = 0; i < mSubEmiters.Count; ++i)
            {
                mSubEmiters[i].OnGameUpdate(dt);
            }
        }
        // Children update before the parent's own step. A disabled emitter still drives its
        // children.
        if (mEnable && mCurAction != null)
            mCurAction(dt);
    }

    public virtual void OnSubEmitterCooldown(Emitter be)
    {
        if (SequentialInterval > 0)
        {
            for (int i = 0; i < mSubEmiters.Count; ++i)
            {
                if (be == mSubEmiters[i])
                {
                    // The order wraps after the last child, so three children run 0, 1, 2, 0. The
                    // next child is re-initialized at once but waits out SequentialInterval before
                    // it updates.
                    mCurEmitterInSeq = i < mSubEmiters.Count - 1 ? mSubEmiters[i + 1] : mSubEmiters[0];
                    mSequentialCooling = true;
                    mSequentialTimer = 0;
                    mCurEmitterInSeq.Initialize();
                    break;
                }
            }
        }
    }

    protected virtual void DisableEmitter()
    {
        mEnable = false;
        // The emitter destroys itself only when the flag is set and it has no parent transform.
        if (AutoDestructWhenDetach && transform.parent == null)
            Destroy(gameObject);
    }

    public virtual void SetOrientation(float eulerY)
    {
        // The yaw reaches this emitter and its direct children only.
        mExternalOriY = eulerY;

        for (int i = 0; i < mSubEmiters.Count; ++i)
        {
            mSubEmiters[i].mExternalOriY = eulerY;
        }
    }

    public virtual void SyncOriByOwnerTarget()
    {
        if (Owner != null && Owner.ActorTarget != null)
        {
            // This computes the yaw toward the owner's target, with Game.Up as the up direction.
            // Nothing changes when there is no owner or target.
            Vector3 dir = Owner.ActorTarget.transform.position - transform.position;
            Quaternion targetRot = Quaternion.LookRotation(dir.normalized, Game.Up);
            SetOrientation(targetRot.eulerAngles.y);
        }
    }
}
