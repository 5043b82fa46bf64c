/*
 * A projectile that flies straight along its forward axis at a fixed speed and restarts any
 * attached rotation tween on spawn. It explodes after ExplodeDelay, or dies at the maximum
 * projectile life.
 */
using UnityEngine;

public class Bullet_CXSM : Projectile
{
    private float Speed = 20f;

    public override void OnSpawn(Emitter bm)
    {
        TweenRotation m_TweenRotation = GetComponent<TweenRotation>();
        base.OnSpawn(bm);
        if (m_TweenRotation != null)
        {
            transform.rotation = Quaternion.identity;
            m_TweenRotation.PlayForward();
            m_TweenRotation.ResetToBeginning();
        }
        
    }

    public override void OnGameUpdate(float dt)
    {
        // Movement uses Time.deltaTime, while lifetime counts the dt that is passed in.
        transform.position = transform.position + transform.forward * Speed * Time.deltaTime;
        mLife += dt;
        if (ExplodeDelay > 0 && mLife > ExplodeDelay)
            Explode();
        else if (mLife >= GameScene.MaxProjectileLife)
            Die();
    }
}
