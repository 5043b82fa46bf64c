/*
 * Companion aircraft that holds a SuperMan owner, carries score and coin bonus values, and fires
 * through emitters chosen by its attack mode. Setting attackState swaps the active emitter and
 * Force using the schedule list passed to SetAttackStateSchedule. DetermineTarget gives each
 * projectile the nearest enemy that passes a direction check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Pet : Aircraft
{
	/// <summary>
	/// 攻击模式，会影响Emitter使用
	/// </summary>
	public AttackState mAttackState;
	public enum AttackState
	{
		attack1 = 0,
		attack2 = 1,
		attack3 = 2,
		attack4 = 3
	}

	private SuperMan mOwner;

	private float mMultipleScore;

	private float mMultipleCoin;

	private GameObject mEmitter;

	/// <summary>
	/// 各种攻击模式的表现
	/// 第一种攻击模式-狙击
	/// 第二种攻击模式-窄幅均匀输出
	/// 第三种攻击模式-大幅度均匀输出
	/// 第四种攻击模式-大范围均匀输出
	/// </summary>
	private List<AttackStateSchedule> mAttackStateSchedules = new List<AttackStateSchedule>();

	/// <summary>
	/// Emitters active in the current attack mode. IteraterEmiters runs callbacks over them, and
	/// the attackState setter replaces them.
	/// </summary>
	private List<Emitter> mIteraterEmitters = new List<Emitter>();

	public SuperMan Owner { get { return mOwner; } }

	public float MultipleScore { get { return mMultipleScore; } }

	public float MultipleCoin { get { return mMultipleCoin; } }


	/// <summary>
	/// 设置加成比例,万分比
	/// </summary>
	public void SetMultipleScore(float value)
	{
		mMultipleScore = value;
	}

	/// <summary>
	/// 设置加成比例,万分比
	/// </summary>
	public void SetMultipleCoin(float value)
	{
		mMultipleCoin = value;
	}

	void Start()
	{
		mAnimator = new AircraftAnimator();
		mAnimator.Initialize(gameObject);
	}


	public virtual void SetOwner(SuperMan o)
	{
		mOwner = o;
	}

   /// <summary>
   /// Does not call the base update; it only keeps the animator in step with the scene time scale
   /// and ticks abilities.
   /// </summary>
   public override void OnGameUpdate(float dt)
	{
		if (mAnimator != null)
		{
			mAnimator.SyncGameSceneTimeScale();
		}
		for (int i = 0; i < mAbilitys.Count; ++i)
		{
			if (mAbilitys[i] != null)
			{
				mAbilitys[i].OnGameUpdate(dt);
			}
		}
	}

	public void IteraterEmiters(Action<Emitter> act)
	{
		for (int i = 0; i < mIteraterEmitters.Count; i++)
		{
			act(mIteraterEmitters[i]);
		}
	}

	public override void DetermineTarget(Projectile p)
	{
		// Only colliders on the Enemy layer within twice the scene height are considered; the
		// bubble sort below orders them nearest first.
		Collider[] colliders = Physics.OverlapSphere(transform.position, Game.SceneHeight * 2, 1 << LayerMask.NameToLayer("Enemy"));
		if (colliders.Length <= 0)
		{
			return;
		}
		Collider collider;
		for (int i = 0; i < colliders.Length - 1; i++)
		{
			for (int j = 0; j < colliders.Length - 1 - i; j++)
			{
				if ((colliders[j].transform.position - transform.position).magnitude > (colliders[j + 1].transform.position - transform.position).magnitude)
				{
					collider = colliders[j + 1];
					colliders[j + 1] = colliders[j];
					colliders[j] = collider;
				}
			}
		}

		float angle = 0f;
	
		for (int i = 0; i < colliders.Length; ++i)
		{
			Aircraft target = colliders[i].gameObject.GetComponent<Aircraft>();
			if (target !=null && target.FactionId != FactionId && !target.Invincible)
			{
				#region swap pitch and yawn
				Vector3 vector = target.transform.position - transform.position;
				Quaternion source = Quaternion.LookRotation(vector.normalized, Game.Up);
				float ss = source.eulerAngles.y;
				// With angle 0, this accepts a yaw in [270, 360) or [0, 90]: 300 or 45 pass, 180
				// fails. The nearest accepted enemy becomes the target, and each rejected one
				// clears Target first.
				if (ss >= angle + 270 || ss <= angle + 90)
				{
					p.Target = target.gameObject;
					return;
				}
				p.Target = null;
				#endregion
			}
		}
	}

	/// <summary>
	/// 配置子弹发射器
	/// </summary>
	/// <param name="EmitterName"></param>
	public void AddBulletEmitter(string EmitterName)
	{
		// A previously loaded emitter is destroyed and mEmitters is cleared first, so only one
		// bullet emitter is attached at a time.
		if (mEmitter != null)
		{
			mEmitters.Clear();
			AssetsManager.Singleton.DestroyGameObject(mEmitter, AssetsManager.ResType.Projectile, mEmitter.name);
		}
		mEmitter = AssetsManager.Singleton.LoadGameObjectByResType(EmitterName, AssetsManager.RestType2PathName(AssetsManager.ResType.Projectile), AssetsManager.ResType.Projectile);

		if (mEmitter != null)
		{
			Emitter e = mEmitter.GetComponent<Emitter>();
			if (e == null)
			{
				KXDebug.LogError("物体" + mEmitter.name + "缺少子弹发射器组件");
				return;
			}
			InitialAddEmitter(e, Vector3.zero, e.transform.rotation);	
		}
		else
		{
			KXDebug.LogError("子弹发射器加载失败");
		}
	}

	/// <summary>
	/// 设置子弹发射器相关
	/// </summary>
	/// <param name="asss"></param>
	public void SetAttackStateSchedule(List<AttackStateSchedule> asss)
	{
		mAttackStateSchedules = asss;
	}

	public AttackState attackState
	{
		get
		{
			return mAttackState;
		}
		set
		{
			if (mAttackStateSchedules == null)
			{
				return;
			}
			mAttackState = value;
			// The enum value is the list index (attack3 reads entry 2), so the schedule list needs
			// an entry for every mode used. A null Emitter still changes the mode but leaves the
			// active emitters and Force unchanged.
			int esIndex = (int)value;
			if (mAttackStateSchedules[esIndex].Emitter != null)
			{
				for (int i = 0; i < mIteraterEmitters.Count; i++)
				{
					// Earlier emitters are deactivated rather than destroyed, so switching back
					// reuses the schedule's own emitter object.
					mIteraterEmitters[i].gameObject.SetActive(false);
				}
				mIteraterEmitters.Clear();
				mAttackStateSchedules[esIndex].Emitter.Initialize(true);
				mAttackStateSchedules[esIndex].Emitter.gameObject.SetActive(true);
				mIteraterEmitters.Add(mAttackStateSchedules[esIndex].Emitter);
			    Force = mAttackStateSchedules[esIndex].Force;
			}
		}
	}

}
