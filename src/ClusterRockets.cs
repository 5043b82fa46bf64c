/*
 * Fires a fan of rocket projectiles from the owner's shot spawn, then turns every live rocket
 * toward world forward on each update. SpellCast fills mRockets with one missile per slot, spaced
 * evenly in yaw from startAngle. OnGameUpdate steers whichever slots were filled, and the two
 * share the mRockets array and a time counter that wraps after 1.5 seconds.
 */
using System;
using UnityEngine;
using LitJson;


public class ClusterRockets: Ability
{
    private GameObject[] mRockets;
    public int count=1;
    public float startAngle;
    public float angularVelocity;
    private float time;
    public ClusterRockets(Actor actor, string shot)
        : base(actor, shot)
    {
        // The array length is fixed from count's value when the constructor runs, and both
        // SpellCast and OnGameUpdate index it up to count.
        this.mRockets = new GameObject[count];
    }
    public override void SpellCast()
    {
        base.SpellCast();
        for (int i = 0; i < count;i++ )
        {
            // With an even count, the rocket whose yaw comes out to exactly 0 is not created. 360
            // / count is integer division, so count 4 with startAngle 0 gives 0, 90, 180 and 270
            // and drops the first.
            if(count%2==0)
            {
                if (startAngle + (360 / count) * i != 0f)
                {
                    this.mRockets[i] = AssetsManager.Singleton.LoadGameObjectByResType(shot, AssetsManager.RestType2PathName(AssetsManager.ResType.Projectile), AssetsManager.ResType.Pet, true);
                    this.mRockets[i].transform.position = shotSpawn.position;
                    this.mRockets[i].transform.rotation = Quaternion.Euler(new Vector3(0f, startAngle + (360 / count) * i, 0f));
                }
            }
            else
            {
                this.mRockets[i] = AssetsManager.Singleton.LoadGameObjectByResType(shot, AssetsManager.RestType2PathName(AssetsManager.ResType.Projectile), AssetsManager.ResType.Pet, true);
                this.mRockets[i].transform.position = shotSpawn.position;
                this.mRockets[i].transform.rotation = Quaternion.Euler(new Vector3(0f, startAngle + (360 / count) * i, 0f));
            }
            // A slot that was not filled yields no Missile, so it is never registered with the
            // scene.
            Missile m = mRockets[i] != null ? mRockets[i].GetComponent<Missile>() : null;
            if (m != null)
            {
                GameScene.Singleton.OnSpawnProjectile(m);
                m.PrefabName = shot;
                m.setForce(20f);
                m.FactionId = Owner.FactionId;
            }

            // The owner's audio is played once per slot, including slots that were skipped.
            if (Owner.audio != null)
            {
                Owner.audio.Play();

            }
        }
        
    }
    public override void OnGameUpdate(float dt)
    {
        time += Time.deltaTime;
        if (time > 1.5f)
        {
            time = 0f;
        }
        for (int i = 0; i < count; i++)
        {
            if (mRockets[i] != null)
            {
                Quaternion q = Quaternion.LookRotation(Vector3.forward);
                // The threshold is redrawn per rocket per frame from 0.7 to 1.5. Steering always
                // happens while time is at most 0.7 and becomes less likely as time nears 1.5.
                if (time <= UnityEngine.Random.Range(.7f, 1.5f))
                {
                    mRockets[i].transform.rotation = Quaternion.Slerp(mRockets[i].transform.rotation, q, Time.deltaTime * this.angularVelocity);
                }
            }
        }
    }
}
