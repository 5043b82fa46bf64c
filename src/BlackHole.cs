/*
 * The black hole left by one hero bomb. Once initialized it damages, for Duration seconds, every
 * aircraft of another faction within HitRange, at Force per second, then goes back to the
 * projectile pool. It is not a GameScene projectile, so it runs on its own Update with the scene's
 * time, standing still while a bomb cut-in plays.
 */
using UnityEngine;

public class BlackHole : MonoBehaviour
{
    [HideInInspector]
    public float Duration;
    [HideInInspector]
    public float HitRange;

    private int mFactionId;
    private float mForce;
    private float mElapsed = -1;

    public void SetFactionId(int faction)
    {
        mFactionId = faction;
    }

    public void SetForce(float force)
    {
        mForce = force;
    }

    public void Initialize()
    {
        mElapsed = 0;
    }

    void Update()
    {
        if (mElapsed < 0 || GameScene.Singleton.Bombing)
            return;

        float dt = GameScene.Singleton.TimeDelta;
        mElapsed += dt;

        Gang gang = GameScene.Singleton.mGang;
        Collider[] cols = Physics.OverlapSphere(transform.position, HitRange);
        for (int i = 0; i < cols.Length; i++)
        {
            Aircraft ac = cols[i].GetComponent<Aircraft>();
            if (ac != null && ac.FactionId != mFactionId && !ac.IsDead)
            {
                ac.OnHit(gang.Damage(mForce * dt, ac.Def, ac.ParameterId, GameScene.Singleton.RecommendCombatPower));
            }
        }

        if (mElapsed >= Duration)
        {
            mElapsed = -1;
            AssetsManager.Singleton.DestroyGameObject(gameObject, AssetsManager.ResType.Projectile, name);
        }
    }
}
