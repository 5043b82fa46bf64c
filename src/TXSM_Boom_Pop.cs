/*
 * Locks a homing pop onto enemy aircraft for four seconds after the cast, then detonates whichever
 * pops are still alive. SpellCast zeroes the timer and installs UpdatePops as the current action,
 * and each UpdatePops call can hand one unlocked enemy to Spawn.
 */
using UnityEngine;
using System.Collections.Generic;

public class TXSM_Boom_Pop : SuperMan_Boom{
	private float mRunTime;
	private List<Pop> mPops = new List<Pop>();
	public TXSM_Boom_Pop(Actor actor,string shot):base(actor,shot){

	}

	void UpdatePops(float dt){
		mRunTime += dt;
		// At the 4-second mark every live pop explodes and the action is cleared, so no further
		// locks start.
		if(mRunTime>4f){
			foreach(var item in mPops){
				if(!item.IsDead){
					item.Explode();
				}
			}
			mCurAction = null;
			return;
		}
		GameScene.Singleton.IterateActors((actor)=>{
			var ac = actor as Aircraft;
			// The "PopLocking" key is never removed here, so each aircraft draws at most one pop;
			// the callback returns true right after a lock.
			if(ac!=null&&ac.collider!=null&&ac.FactionId != Owner.FactionId&&!ac.value.ContainsKey("PopLocking")){
				this.Spawn(ac);
				actor.value.Add("PopLocking",true);
				return true;
			}
			return false;
		});
	}
	void Spawn(Aircraft ac){
		GameObject tmpObj = GameScene.Singleton.PreloadStuff.FetchPreloadedItem("Armor/"+shot,AssetsManager.ResType.Projectile, true);

		Pop pop = tmpObj.GetComponent<Pop>();
		if (pop != null)
		{
			pop.gameObject.SetActive(true);
			GameScene.Singleton.OnSpawnProjectile(pop);
			pop.PrefabName = shot;
			pop.FactionId = Owner.FactionId;
			pop.transform.localScale = Vector3.one;
			pop.setForce(Force);
			pop.SetTarget(ac);
			mPops.Add(pop);
		}
		else
		{
			KXDebug.LogError("GameObject" + shot + "没有Projectile组件");
		}
	}
	public override void SpellCast()
	{
		base.SpellCast();
		mRunTime = 0;
		mCurAction = UpdatePops;
	}
}
