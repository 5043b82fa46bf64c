/*
 * Emitter of bullets. Each Emit fires one volley of BulletsPerVolley shots spread DistributionAngle
 * degrees apart around the emitter's heading (its initial yaw, or the owner's orientation when
 * OrientateByParent, plus the current sweep angle), then waits EmitInterval for the next volley.
 * With BurstCount > 0, the emitter cools down after that many volleys (in a sequential group it
 * hands over to the next sibling instead).
 */
using UnityEngine;

public class BulletEmitter : Emitter
{
    [Tooltip("每次发射子弹间的分布角度")]
    public float DistributionAngle = 0;

    [Tooltip("每次发射的子弹数")]
    public int BulletsPerVolley = 1;

    [Tooltip("每个运行周期的发射次数，小于等于0为一直发射")]
    public int BurstCount = 0;

    private int mVolleys = 0;

    public override EmitterType GetEmitterType()
    {
        return EmitterType.Bullet;
    }

    /// <summary>
    /// Bullets per second over a whole cycle.
    /// </summary>
    public override float CalcBPS()
    {
        if (BulletPrefab == null)
            return 0;
        float interval = Mathf.Max(EmitInterval, 1f / 60f);
        if (BurstCount > 0 && Cooldown > 0)
            return BurstCount * BulletsPerVolley / (BurstCount * interval + Cooldown);
        return BulletsPerVolley / interval;
    }

    protected override void Emit(float dt)
    {
        float heading = (OrientateByParent ? mExternalOriY : mInitialAngle) + mCurrentAngle;
        int n = Mathf.Max(1, BulletsPerVolley);
        if (BulletPrefab != null)
        {
            for (int i = 0; i < n; ++i)
            {
                float angle = heading + (i - (n - 1) * 0.5f) * DistributionAngle;
                Spawn(Quaternion.Euler(0, angle, 0));
            }

            if (!string.IsNullOrEmpty(ShotEffect))
            {
                GameObject g = AssetsManager.Singleton.LoadGameObjectByResType(ShotEffect,
                    AssetsManager.RestType2PathName(AssetsManager.ResType.Effect), AssetsManager.ResType.Effect);
                SpecialEffect se = g != null ? g.GetComponent<SpecialEffect>() : null;
                if (se != null)
                {
                    g.transform.position = transform.position;
                    se.PrefabName = ShotEffect;
                    se.Initialize();
                }
            }
            if (ShootSound != null)
                ShootSound.Play();
        }

        mVolleys++;
        if (BurstCount > 0 && mVolleys >= BurstCount)
        {
            mVolleys = 0;
            mTimer = 0;
            mCurAction = ApplyCooldown;
            if (InSequentialGroup)
                mParentEmitter.OnSubEmitterCooldown(this);
        }
        else
        {
            mCurAction = ApplyEmitInterval;
        }
    }

    private void Spawn(Quaternion rot)
    {
        GameObject go = AssetsManager.Singleton.FindNPopFromPool(BulletPrefab.name, AssetsManager.ResType.Projectile);
        if (go == null)
        {
            go = Instantiate(BulletPrefab.gameObject) as GameObject;
        }
        go.SetActive(true);
        go.transform.position = transform.position;
        go.transform.rotation = rot;

        Projectile p = go.GetComponent<Projectile>();
        p.OnSpawn(this);
        p.FactionId = Owner != null ? Owner.FactionId : (int)Game.Faction.Enemy;
        p.setForce(Force);
        p.PrefabName = BulletPrefab.name;
        GameScene.Singleton.OnSpawnProjectile(p);
        if (Owner != null)
            Owner.DetermineTarget(p);
    }
}
