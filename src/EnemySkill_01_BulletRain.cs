/*
 * Fires bullets from points on the screen edges at a fixed interval, with one schedule per skill
 * level. SetSchedule fills the schedule list from JSON, and SpellCast installs Emit as the current
 * action. Each Emit tick that passes the interval picks an edge point with CalcRandomPoint and
 * spawns a projectile there. CalcRandomPoint also stores that edge's direction in mNormalized,
 * which Spawn uses for bullets that do not aim.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnemySkill_01_BulletRain : Ability
{
	/// <summary>
	/// The JSON Position field holds the numeric values 0 to 4, so reordering these members changes
	/// which edge existing data selects.
	/// </summary>
	public enum EmitPosition
	{
		Top,Left,buttom,Right,Random
	}
	Vector3 mStartPoint;
	Vector3 mNormalized;
	string mShot;

	/// <summary>
	/// Time since the last bullet. It is reset to 0 when a bullet fires, so any excess over the
	/// interval is dropped.
	/// </summary>
	float mIntervalDt;
	float mTimeDt;

	Vector2[] testP = new Vector2[] { new Vector2(0,0), new Vector2(0,0.5f), new Vector2(0,1), new Vector2(0.5f,0),new Vector2(0.5f,1), new Vector2(1,0), new Vector2(1,0.5f), new Vector2(1,1)  };
	public EnemySkill_01_BulletRain(Actor actor,string shot):base(actor,shot){
	}

	List<EnemySkill_01_Schedule> mSchedules = new List<EnemySkill_01_Schedule> ();

    #region BehaviorTreeAction

    /// <summary>
    /// Entries are appended in call order and read back as mSchedules[Level - 1], so the n-th call
    /// supplies level n. Every value arrives as a string and is parsed, and bad text throws.
    /// </summary>
    public override void SetSchedule(LitJson.JsonData jd) {
		var item = new EnemySkill_01_Schedule ();
		var pos = int.Parse ((string)jd ["Position"]);
		item.Position = (EnemySkill_01_BulletRain.EmitPosition)pos;
		item.Interval = float.Parse ((string) jd ["Interval"]);
		item.InitialVeloc = float.Parse ((string) jd ["InitVelocity"]);
		item.Acc = float.Parse ((string) jd ["Acc"]);
		item.OrientateByParent = bool.Parse ((string) jd ["Aiming"]);
		SetMaxLevel (int.Parse ((string) jd ["Level"]));
		mSchedules.Add (item);
	}

	public override void Emit(float dt){
		mTimeDt += dt;
		mIntervalDt += dt;
		// With Interval 0.5 and dt 0.2 per frame, the counter reaches 0.6 on the third frame,
		// fires and restarts from 0, so a bullet comes every 0.6 s.
		if (mIntervalDt > mSchedules [Level - 1].Interval) {
			mIntervalDt = 0;
			mStartPoint = CalcRandomPoint(mSchedules [Level - 1].Position);
			Spawn (mStartPoint);
		}
	}

	void Spawn(Vector3 EmitPosition){
		var bullet = GameScene.Singleton.PreloadStuff.FetchPreloadedItem ("Boss/" + shot, AssetsManager.ResType.Projectile,true);
		var orienation = Quaternion.identity;
		// Aimed bullets face mSuperMan's current position. The others take the edge direction that
		// CalcRandomPoint stored just before.
		if (mSchedules [Level - 1].OrientateByParent)
		{
			var aimDir = GameScene.Singleton.mSuperMan.transform.position - EmitPosition;
			orienation = Quaternion.LookRotation(aimDir.normalized, Game.Up);
		}else{
			orienation = Quaternion.LookRotation(mNormalized, Game.Up);
		}
		bullet.transform.position = EmitPosition;
		bullet.transform.rotation = orienation;
		Projectile bulletProjectile = bullet.GetComponent<Projectile> ();
		if (bulletProjectile != null) {
			GameScene.Singleton.OnSpawnProjectile (bulletProjectile);
			bulletProjectile.SetLocomotion (mSchedules [Level - 1].InitialVeloc, mSchedules [Level - 1].Acc, 1f);
			bulletProjectile.PrefabName = shot;
			bulletProjectile.setForce (Force);
			bulletProjectile.FactionId = Owner.FactionId;
		} else {
			KXDebug.LogError ("GameObject" + shot + "没有Projectile组件");
		}
	}

	/// <summary>
	/// Converts two screen points to world space and keeps the x of one and the z of the other, at
	/// y = 0. For Top, a random pixel column gives x and the top screen row gives z. The int
	/// overload of Random.Range excludes its upper bound, so the column is 0..width-1.
	/// </summary>
	Vector3 CalcRandomPoint(EmitPosition ep){
		Vector3 x = Vector3.zero;
		Vector3 z = Vector3.zero;
		switch (ep) {
		case(EmitPosition.Top):
			x = Camera.main.ScreenToWorldPoint(Vector3.right * UnityEngine.Random.Range(0, Screen.width));
			z = Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height);
			mNormalized = Vector3.back;
			break;
		case(EmitPosition.buttom):
			x = Camera.main.ScreenToWorldPoint(Vector3.right * UnityEngine.Random.Range(0, Screen.width));
			z = Camera.main.ScreenToWorldPoint(Vector3.zero);
			mNormalized = Vector3.forward;
			break;
		case(EmitPosition.Left):
			x = Camera.main.ScreenToWorldPoint(Vector3.zero);
			z = Camera.main.ScreenToWorldPoint(Vector3.up * UnityEngine.Random.Range(0, Screen.height));
			mNormalized = Vector3.right;
			break;
		case(EmitPosition.Right):
			x = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width);
			z = Camera.main.ScreenToWorldPoint(Vector3.up * UnityEngine.Random.Range(0, Screen.height));
			mNormalized = Vector3.left;
			break;
		case (EmitPosition.Random):
			// Random.Range with int arguments excludes the upper bound, so 0..3 (Top, Left,
			// buttom, Right) are picked. Because Random (4) is never picked, this does not recurse
			// again.
			return CalcRandomPoint((EmitPosition)UnityEngine.Random.Range (0, 4));
		}
		return new Vector3 (x.x, 0, z.z);
	}

	public override void SpellCast ()
	{
		base.SpellCast ();
		mTimeDt = 0;
		mCurAction = Emit;
	}
    #endregion

}

public class EnemySkill_01_Schedule{
	[Tooltip("发射点")]
	public EnemySkill_01_BulletRain.EmitPosition Position;
	[Tooltip("每次发射的间隔")]
	public float Interval;
	[Tooltip("子弹初始速度")]
	public float InitialVeloc;
	[Tooltip("子弹运行的加速度")]
	public float Acc;
	[Tooltip("是否使用机体设置的朝向发射")]
	public bool OrientateByParent;
}
