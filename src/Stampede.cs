/*
 * Rains projectiles. SpellCast resets the counter and installs Emit as mCurAction, so each
 * OnGameUpdate calls Emit, which spawns one projectile per interval at a random point on the
 * screen's bottom edge until the counter passes Count.
 */
using System;
using UnityEngine;

public class Stampede : SuperMan_Boom
{
	[Tooltip("每次发射的间隔")]
	public float EmitInterval = 0.15f;
	[Tooltip("总共发射的数量")]
	public float Count = 25f;
	[Tooltip("子弹初始速度")]
	public float InitialVeloc = 25f;
	[Tooltip("子弹运行的加速度")]
	public float Acc = 10f;

	float mIndex;
	float mTimeDt;

    public Stampede(Actor actor, string shot):base(actor, shot)
    {

    }
	
	public override void Emit (float dt)
	{
		if (mIndex > Count) {
			mCurAction = null;
		}
		mTimeDt += dt;
		// The timer resets to 0 rather than carrying the remainder over, so at 60 fps a 0.15 s
		// interval spawns on every 10th frame.
		if (mTimeDt > EmitInterval) {
			mTimeDt = 0;
			mIndex++;
            // The depth passed is the camera's height, which puts the point on the y 0 plane when
            // the camera looks straight down.
            Vector3 v = UnityEngine.Camera.main.ScreenToWorldPoint(new Vector3(UnityEngine.Random.Range(0, Screen.width), 0, UnityEngine.Camera.main.transform.position.y));
			Spawn(v);
		}
	}
	
	private void Spawn(Vector3 position)
	{
		var go = AssetsManager.Singleton.LoadGameObjectByResType("Armor/"+shot, AssetsManager.RestType2PathName(AssetsManager.ResType.Projectile), AssetsManager.ResType.Projectile, true, false);
		go.transform.position = position;
		go.transform.rotation = Owner.transform.rotation;
		var procObj = go.GetComponent<Projectile>();
		if (procObj != null) {
			GameScene.Singleton.OnSpawnProjectile(procObj);
			procObj.SetLocomotion(InitialVeloc, Acc, 1f);
			procObj.PrefabName = shot;
			procObj.setForce(Force);
			procObj.FactionId = Owner.FactionId;
		} else {
			KXDebug.LogError("GameObject" + shot + "没有Projectile组件");
		}
	}

	public override void SpellCast ()
	{
		base.SpellCast ();
		mIndex = 0;
		mCurAction = Emit;
	}

	public override void SetForce (float force)
	{
		// The given force is shared across the volley: 100 gives each of the 25 projectiles a
		// force of 4.
		base.SetForce (force/Count);
	}
}
