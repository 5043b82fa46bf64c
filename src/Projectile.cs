/*
 * Base of every shot (bullets, missiles, bubbles, lasers). An emitter or skill places it, calls
 * OnSpawn or SetLocomotion and hands it to GameScene, which updates it each frame. It flies along
 * its forward axis at InitialVeloc plus Acc per second (steering toward Target when one is set),
 * explodes after ExplodeDelay if set, and dies after GameScene.MaxProjectileLife. Die and Destroy
 * take it off the scene and back to the projectile pool. Hits are reported by the actor it touches.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    [Tooltip("初速度")]
    public float InitialVeloc = 10f;
    [Tooltip("加速度")]
    public float Acc = 0f;
    [Tooltip("转向速度（追踪目标）")]
    public float TurnRate = 5f;
    [Tooltip("死亡特效")]
    public string DieEffect;
    [Tooltip("大于0时，飞行该时间后爆炸")]
    public float ExplodeDelay = 0;

    [HideInInspector]
    public GameObject Target;

    protected float mLife;

    float mVelocity;
    float mAcc;
    bool mMoving;
    bool mIsDead;
    bool mPenetrate;
    float mForce;
    int mFactionId;
    string mPrefabName;

    public bool IsDead { get { return mIsDead; } }
    public bool Penetrate { get { return mPenetrate; } set { mPenetrate = value; } }
    public float Force { get { return mForce; } }
    public int FactionId { get { return mFactionId; } set { mFactionId = value; } }
    public string PrefabName { get { return mPrefabName; } set { mPrefabName = value; } }

    public void setForce(float force)
    {
        mForce = force;
    }

    /// <summary>
    /// Starts the shot flying at the prefab's speed; the emitter's penetration is taken over.
    /// </summary>
    public virtual void OnSpawn(Emitter e)
    {
        if (e != null)
            mPenetrate = e.Penetrate;
        SetLocomotion(InitialVeloc, Acc, 1f);
        Target = null;
    }

    /// <summary>
    /// (Re)starts the flight with the given speed and acceleration, both scaled by speedScale.
    /// </summary>
    public void SetLocomotion(float initialVeloc, float acc, float speedScale)
    {
        mVelocity = initialVeloc * speedScale;
        mAcc = acc * speedScale;
        mLife = 0;
        mIsDead = false;
        mMoving = true;
    }

    public virtual void OnGameUpdate(float dt)
    {
        if (!mMoving || mIsDead)
            return;
        if (Target != null && Target.activeInHierarchy)
        {
            Vector3 dir = Target.transform.position - transform.position;
            if (dir.sqrMagnitude > 0)
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(dir.normalized, Game.Up), TurnRate * dt);
        }
        mVelocity += mAcc * dt;
        transform.position += transform.forward * mVelocity * dt;
        mLife += dt;
        if (ExplodeDelay > 0 && mLife > ExplodeDelay)
            Explode();
        else if (mLife >= GameScene.MaxProjectileLife)
            Die();
    }

    public virtual void Explode()
    {
        CreateDieEffect(null);
        Die();
    }

    public virtual void Die()
    {
        Release();
    }

    public virtual void Destroy()
    {
        Release();
    }

    void Release()
    {
        if (mIsDead)
            return;
        mIsDead = true;
        mMoving = false;
        GameScene.Singleton.OnDestroyProjectile(this);
        AssetsManager.Singleton.DestroyGameObject(gameObject, AssetsManager.ResType.Projectile, PrefabName);
    }

    public void CreateDieEffect(Actor target)
    {
        if (string.IsNullOrEmpty(DieEffect))
            return;

        GameObject g = GameScene.Singleton.PreloadStuff.FetchPreloadedItem(DieEffect, AssetsManager.ResType.Effect, true);
        if (g != null)
        {
            g.SetActive(true);
            g.transform.position = transform.position;
            SpecialEffect se = g.GetComponent<SpecialEffect>();
            if (se != null)
            {
                se.PrefabName = DieEffect;
                se.Initialize();
            }
        }
    }
}
