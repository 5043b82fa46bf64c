/*
 * Sprays projectiles from the owner for Duration seconds. SpellCast installs Emit as mCurAction.
 * Emit advances a total timer and an interval timer, and fires EmitCount projectiles whenever the
 * interval timer passes EmitInterval. Once the total passes Duration, Emit uninstalls itself and
 * resets both timers for the next cast.
 */
using System;
using UnityEngine;

public class Indiscriminate :SuperMan_Boom
{
    [Tooltip("发射范围")]
    public Vector2 EmitRange = new Vector2(-15, 15);

    [Tooltip("每次发射的间隔")]
    public float EmitInterval = 0.02f;

    [Tooltip("每次发射子弹数量")]
    public float EmitCount = 1;

    [Tooltip("持续时间")]
    public float Duration = 2;

    [Tooltip("子弹初始速度")]
    public float InitialVeloc = 8f;

    public Indiscriminate(Actor actor, string shot)
        : base(actor, shot)
    { }

    private float mTimeDt;
    private float mTime;
    public override void Emit(float dt)
    {
        base.Emit(dt);
        mTimeDt += dt;
        mTime +=  dt;
        if (mTime>Duration)
        {
            mTimeDt = 0;
            mTime = 0;
            mCurAction = null;
            return;
        }

        // With a 0.02 s interval and 0.016 s frames, the timer reaches 0.032 on the second frame,
        // so a volley fires about every other frame.
        if (mTimeDt > EmitInterval)
        {
            mTimeDt = 0f;
            // EmitCount is a float, so a value of 1.5 fires two projectiles per volley.
            for (int i = 0; i < EmitCount; i++)
            {
                Spawn(Owner.transform.position);
            }
        }
    }

    private void Spawn(Vector3 EmitPosition)
    {
        //获取随机发射点
        Vector3 playerPosition = Camera.main.ScreenToWorldPoint(new Vector3(UnityEngine.Random.Range(0, Screen.width), 0, Camera.main.transform.position.y));   

        //preload
        var fetchedItem = GameScene.Singleton.PreloadStuff.FetchPreloadedItem("Armor/" + shot, AssetsManager.ResType.Projectile);
        fetchedItem.transform.position = EmitPosition;
        // Each projectile gets its own random yaw between EmitRange.x and EmitRange.y, which is
        // -15 to 15 degrees by default.
        fetchedItem.transform.rotation = Quaternion.Euler(new Vector3(0, UnityEngine.Random.Range(EmitRange.x, EmitRange.y), 0));

        //设定炮弹自身参数
        Pop mProjectile = fetchedItem.GetComponent<Pop>();
        // The projectile is registered and given the owner's faction and this skill's Force only
        // when it carries a Pop component; otherwise an error is logged.
        if (mProjectile != null)
        {
            GameScene.Singleton.OnSpawnProjectile(mProjectile);
            mProjectile.PrefabName = shot;
            mProjectile.FactionId = Owner.FactionId;
            mProjectile.setForce(Force);
        }
        else
        {
            KXDebug.LogError("GameObject" + shot + "没有Projectile组件");
        }
    }

    public override void SpellCast()
    {
        base.SpellCast();
        mCurAction = Emit;
    }

}
