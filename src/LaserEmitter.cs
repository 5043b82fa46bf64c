/*
 * Fires one beam and decides on each game update where it ends and whom it damages. Initialize
 * spawns or reuses the Laser child, and SetAim installs either LineShoot, which casts straight
 * ahead and grows or clips the beam, or LockShoot, which picks the nearest eligible enemy and aims
 * at it. OnGameUpdate drives the beam, optionally sweeps the emitter, runs the shoot routine and,
 * when Duration runs out, hides the beam and either disables the emitter or waits out the
 * interval; Emit rearms it through Reset. The lock is shared through the owner's OwnerTarget
 * value.
 */
using System;
using UnityEngine;

public class LaserEmitter : Emitter
{
    [Tooltip("持续时间，小于等于0为一直存在")]
	public float Duration = -1;				//持续时间，小于等于0为一直存在
    [Tooltip("激光速度,>0有速度")]
	public float Velocity = -1;				//激光速度,>0有速度
    [Tooltip("攻击频率")]
	public float HitFrequency = 0.01f;		//攻击频率
    [Tooltip("激光宽度")]
	public float LaserWidth = 0.25f;		//激光宽度
    [Tooltip("激光锁定最小范围")]
	public float MinRange = -180;			//激光锁定最小范围
    [Tooltip("激光锁定最大范围")]
	public float MaxRange = 180;			//激光锁定最大范围
    [Tooltip("激光顶点数量")]
	private int VertexCount = 15;			//激光顶点数量
    [Tooltip("激光蓄电时间")]
	public float BatteryTime;			    //激光蓄电时间
    [Tooltip("蓄电伤害百分比加成,取值范围0~1")]
	public float BatteryDamage;			    //蓄电伤害百分比加成
    [Tooltip("是否瞄准敌人")]
	public bool IsAim;					    //是否瞄准敌人
    [Tooltip("激光寻找目标所需时间")]
	public float LockTime;				    //激光寻找目标所需时间
    [Tooltip("激光类型")]
	public Laser.Type LaserType;			//激光类型
    [Tooltip("锁定效果")]
    public string LockEffect;               //锁定效果
    [Tooltip("击中效果")]
    public string HitEffect;                //击中效果



	private Laser mLaser;                   //激光类
    /// <summary>
    /// Chosen by SetAim; it is null after a finished burst until Reset, which stops all shooting.
    /// </summary>
    private Action<float> mShootAction;		//射击函数
	private Vector3 mHitPoint;				//Raycast命中点
    private Vector3 mVertexPosition;		//激光随机顶点
	private float mDurationDt;				//持续增量
	/// <summary>
	/// Time toward the next damage tick, one counter shared by every aircraft HitCompute handles.
	/// </summary>
	private float mHitFrequencyDT;			//攻击频率增量
	private float mVertexDT = 0;			//碰撞计时器
    private float mLockTimeDT = 0;          //激光锁定时持续时间

	/// <summary>
	/// Mirrored in the owner's OwnerTarget value, which FindTarget falls back to.
	/// </summary>
	private Aircraft mLockTarget;			//瞄准目标
	/// <summary>
	/// One shared instance created in Initialize, applied on each damage tick and to each
	/// FindTarget pick.
	/// </summary>
	private LaserHitBuff mLaserHitBuff;		//激光命中Buff
    
	public override Emitter.EmitterType GetEmitterType()
	{
		return EmitterType.Laser;
	}

    /// <summary>
    /// 激光类
    /// </summary>
    public Laser Laser
    {
        get
        {
            return mLaser;
        }
    }

	/// <summary>
	/// 锁定瞄准状态
	/// </summary>
	/// <param name="b"></param>
    public void SetAim(bool b)
    {
        IsAim = b;
        if (IsAim)
        {
            mShootAction = LockShoot;
        }
        else
        {
            mShootAction = LineShoot;
        }
    }

    /// <summary>
    /// 计算每秒攻击频率
    /// </summary>
    /// <returns>每秒攻击频率</returns>
    public override float CalcBPS()
    {
        float result;
        // Non-positive frequencies fall back to 0.01 so the divisions stay finite.
        float hitFrequency = HitFrequency > 0 ? HitFrequency : 0.01f;

        if (Duration > 0)
        {
            // Hits per second over a burst plus its wait: Duration 2, EmitInterval 3 and
            // HitFrequency 0.1 give 2 / (0.1 × 5) = 4.
            result = Duration / (hitFrequency * (Duration + EmitInterval));//总共的攻击频率
	    }
	    else
	    {
	        // An endless beam hits once per period: 0.01 gives 100.
	        result = 1.0f / hitFrequency;
	    }
	    return result;
	}

    /// <summary>
    /// 激光发射器初始化
    /// </summary>
    public override void Initialize(bool resetTimer = true)
    {
		base.Initialize(resetTimer);
	    Spawn(transform.rotation);
        Owner.value["OwnerTarget"] = null;

		mLaserHitBuff = new LaserHitBuff();
	}

    /// <summary>
    /// 每帧Update
    /// </summary>
    /// <param name="dt"></param>
    public override void OnGameUpdate(float dt)
    {
        base.OnGameUpdate(dt);
        // A zero step is a paused frame, so the beam, the sweep and the burst timer all hold.
        if (dt == 0)
            return;

        // Each call here resets the beam's watchdog, keeping the beam visible while it is active.
        if (mLaser != null && mLaser.Activate)
        {
			// Restarting whenever playback has ended keeps the sound looping while the beam shows.
			if (ShootSound != null && !ShootSound.isPlaying)
			{
				ShootSound.Stop();
				ShootSound.Play();
			}
			mLaser.OnGameUpdate(dt);
        }

        //旋转
        if (RevertAngle > 0)
        {
            // With a positive speed, the angle bounces between ±RevertAngle, folding overshoot
            // back and flipping direction: limit 30, angle 28, speed 50 and dt 0.1 reach 33,
            // offset 3, so the angle becomes 27 and then moves backwards.
            float dir = mRevertRotating ? -1f : 1f;
            mCurrentAngle += RotatingSpeed * dt * dir;
            if (mCurrentAngle >= RevertAngle)
            {
                mRevertRotating = RotatingSpeed > 0;
                float times = Mathf.Floor(mCurrentAngle / RevertAngle);
                float offset = mCurrentAngle - times * RevertAngle;
                mCurrentAngle -= 2 * offset;
            }
            else if (mCurrentAngle <= -RevertAngle)
            {
                // Mirror case: -33 with limit 30 gives offset -3 and returns -27.
                mRevertRotating = RotatingSpeed < 0;
                float times = Mathf.Floor(-mCurrentAngle / RevertAngle);
                float offset = mCurrentAngle + times * RevertAngle;
                mCurrentAngle -= 2 * offset;
            }
        }

        if (OrientateByParent)
        {
            float oriY = OrientateByParent ? mExternalOriY : mInitialAngle;
            float targetAngle = oriY + mCurrentAngle;
            Quaternion targetQuat = Quaternion.identity;
            // Angles under 0.005 degrees snap to identity; otherwise the emitter turns about y to
            // the external angle plus the sweep.
            if (Mathf.Abs(targetAngle) > 0.005f)
            {
                targetQuat = Quaternion.Euler(0, targetAngle, 0);
            }
            transform.rotation = targetQuat;
        }

        if (mShootAction != null)
        {
            mShootAction(dt);
            mDurationDt += dt;
            //持续射击时间结束
            if (mDurationDt >= Duration && Duration > 0)
            {
                // A negative interval and cooldown mean a single burst, so the emitter shuts down.
                if (EmitInterval < 0 && Cooldown < 0)
                {
                    DisableEmitter();
                }
                else //继续开始等待发射
                {
                    mCurAction = ApplyEmitInterval;
                }
                mDurationDt = 0;
                // Hiding the beam and clearing the routine stop firing until Reset reinstalls the
                // routine through SetAim.
                mLaser.SetActivate(false);
                mShootAction = null;
                CleanValue();
                return;
            }
        }
    }
   


    /// <summary>
    /// 激光类初始化
    /// </summary>
    /// <param name="dt"></param>
    protected override void Emit(float dt)
    {
        // Reactivates the beam, restores the shoot routine and zeroes the timers before the next
        // burst.
        Reset();
        if (Cooldown >=0)
        {
            mCurAction = ApplyCooldown;
        }
        else
        {
            mCurAction = null;
        }
    }


	/// <summary>
	/// 还原激光默认状态
	/// </summary>
	public void Reset()
    {
        if (mLaser != null)
        {
            mLaser.SetActivate(true);
            for (int i = 0; i < mLaser.VertexCount; ++i)
            {
                mLaser.SetVertexPosition(i, Vector3.zero);
            }
            mLaser.SetEndPosition(Vector3.zero);
        }

		SetAim(IsAim);
		mHitPoint = transform.position;
		mVertexPosition = Vector3.zero;
        mVertexDT = 0;
        mLockTimeDT = 0;
		mDurationDt = 0;
		mTimer = 0;

        // Drops the lock too, so LockShoot must acquire a target afresh.
        CleanValue();
    }
    /// <summary>
    /// 清除数据
    /// </summary>
    public void CleanValue()
    {
        if (mLockTarget != null)
        {
            Owner.value["OwnerTarget"] = null;
            mLockTarget = null;
        }
    }
    #region =======激光瞄准函数========

    /// <summary>
    /// 射线瞄准
    /// </summary>
    /// <param name="dt"></param>
    private void LineShoot(float dt)
    {
        // r is the beam's local forward; the world point is used only to test whether the tip is
        // inside the scene.
        Vector3 r = Vector3.forward;
        Vector3 hitPoint = transform.position + transform.forward * mLaser.EndPosition.z;

        float step = Velocity * dt;
        // Without a speed the beam spans the scene at once, as the hit point Spawn sets. Otherwise it
        // only grows while its tip is inside the scene's z range; outside that it keeps its length.
        if (Velocity <= 0)
        {
            hitPoint = r * (Mathf.Abs(Game.SceneZero.y) + Mathf.Abs(Game.SceneHeight) - transform.position.z);
        }
        else if (hitPoint.z >= Game.SceneZero.y && hitPoint.z <= Game.SceneHeight)
        {
            hitPoint = mLaser.EndPosition + r * step;
        }
        else
        {
            hitPoint = mLaser.EndPosition;
        }
        // A zero end, as when an ungrown tip lies outside the scene, casts no ray and leaves the
        // end unchanged.
        if(hitPoint == Vector3.zero)return;

        if (Penetrate)//穿透
        {
            // The local z serves as the ray length. Each hit adds dt to the shared counter, so
            // three targets advance it by 3 × dt per frame.
            RaycastHit[] hit = Physics.RaycastAll(transform.position, transform.forward, hitPoint.z, 1 << LayerMask.NameToLayer("Enemy"));
            for (int i = 0; i < hit.Length; i++)
            {
                Aircraft ac = hit[i].collider.GetComponent<Aircraft>();
                if (ac != null && ac.FactionId != mLaser .FactionId)
                    HitCompute(ac, dt);
            }
        }
        else
        {
            RaycastHit hit;
			// Only the nearest enemy-layer hit counts; if it is an aircraft of another faction,
			// the beam is cut to its distance.
			if(Physics.Raycast(transform.position, transform.forward, out hit, hitPoint.z, 1 << LayerMask.NameToLayer("Enemy")))
		    {
			    Aircraft ac = hit.collider.GetComponent<Aircraft>();
			    if(ac != null && ac.FactionId != mLaser.FactionId)
			    {
                    float dis = (transform.position - hit.point).magnitude;    //终点位置
                    hitPoint = Vector3.forward * dis;
				    HitCompute(ac, dt);
			    }
            }
        }

        mLaser.SetEndPosition(hitPoint);
        Debug.DrawLine( transform.position, transform.position + transform.forward * hitPoint.z, Color.red);
    }

	/// <summary>
	/// 锁定瞄准
	/// </summary>
	/// <param name="dt"></param>
    private void LockShoot(float dt)
    {
		Aircraft lockTarget = null;
        // The beam is hidden first and shown again only when a lock survives the checks below.
        mLaser.SetActivate(false);

        //碰撞
        Collider[] cols = Physics.OverlapSphere(transform.position, Game.SceneHeight * 2.0f, 1 << LayerMask.NameToLayer("Enemy"));
        // Hits are sorted nearest first, so FindTarget returns the closest eligible aircraft.
        if (cols.Length > 0)
        {
            BubbleSort(cols);
			lockTarget = FindTarget(cols);

			if (mLockTarget == null) //还没有目标
            {
				if(lockTarget != null)
				{
					mLockTarget = lockTarget; //赋予它为目标
					Owner.value["OwnerTarget"] = mLockTarget;
				}
            }
        }

		// A different candidate replaces the lock only when it is nearer; Reset clears the old
		// lock and zeroes the beam first.
		if(mLockTarget != lockTarget && lockTarget != null) //已经有锁定目标
		{
			float prevTargetDist = Vector3.Distance(transform.position, mLockTarget.transform.position);
			float curTargetDist = Vector3.Distance(transform.position, lockTarget.transform.position);
		
			if(curTargetDist < prevTargetDist)
			{
				Reset();
				mLockTarget = lockTarget;
				Owner.value["OwnerTarget"] = mLockTarget;
			}
		}


        if (mLockTarget == null)  return;  //如果场景上不存在当前目标

		if (ShootSound != null && !ShootSound.isPlaying)
		{
			ShootSound.Stop();
			ShootSound.Play();
		}

        if (!mLaser.gameObject.activeSelf)
        {
            mLaser.SetActivate(true);
        }

        Vector3 direction = (mLockTarget.transform.position-transform.position).normalized;//射线方向
        float dis = (transform.position- mLockTarget.transform.position).magnitude;//终点位置
        mHitPoint =  direction*dis;

        // Own-faction targets are traced but take no damage.
        if (mLockTarget.FactionId != Owner.FactionId)
            HitCompute(mLockTarget, dt);

        Debug.DrawLine(transform.position, transform.position + direction * mLaser.EndPosition.z, Color.red);
        mLaser.SetEndPosition(mHitPoint);

		//出锁定范围
		float angle = AngleBetweenVector3(transform.position, mLockTarget.transform.position);
		// Leaving the range resets the emitter, dropping the lock.
		if(angle < MinRange || angle > MaxRange)     	//超出范围，取消激光锁定
		{		
			Reset();
		}
    }

	/// <summary>
	/// 每帧排序
	/// </summary>
	/// <param name="cols"></param>
    private void BubbleSort(Collider[] cols)
    {
        Collider tmp;
        for (int i = 0; i < cols.Length - 1; ++i)
        {
            for (int j = 0; j < cols.Length - 1 - i; ++j)
            {
                if ((cols[j].transform.position - transform.position).magnitude > (cols[j + 1].transform.position - transform.position).magnitude)
                {
                    tmp = cols[j + 1];
                    cols[j + 1] = cols[j];
                    cols[j] = tmp;
                }
            }
        }
	}

	/// <summary>
	/// 每帧设置目标（单个目标）
	/// </summary>
	/// <param name="cols"></param>
	/// <returns></returns>
	private Aircraft FindTarget(Collider[] cols)
	{
        Aircraft result;
        // Fallback when nothing new qualifies; it may be null.
        Aircraft prevTarget = (Aircraft)Owner.value["OwnerTarget"];

		for (int i = 0; i < cols.Length; i++)
		{
			result = cols[i].GetComponent<Aircraft>();
			// Only aircraft of another faction that share the owner's tag qualify.
			if (result != null && result.FactionId != Owner.FactionId && result.tag == Owner.tag)//飞机是敌人
            {
                // Aircraft that ContainsBuff reports as holding the shared buff are passed over.
                if (!result.ContainsBuff(mLaserHitBuff))
                {
                    float angle = AngleBetweenVector3(transform.position, result.transform.position);
                    if (angle >= MinRange && angle <= MaxRange)
                    {
                        result.SetBuff(mLaserHitBuff, 0.5f);
                        return result;
                    }
                }
			}
        }

        result = null;
        if (prevTarget != null)
        {
            result = prevTarget;
        }
        return result;
    }

	/// <summary>
	/// 伤害计算
	/// </summary>
	/// <param name="otherAc"></param>
	/// <param name="dt"></param>
    private void HitCompute(Aircraft otherAc, float dt)
    {
        mHitFrequencyDT += dt;  //累计攻击帧
        // Any excess over the threshold is dropped on reset: HitFrequency 0.1 at dt 0.033 ticks on
        // the fourth frame, at 0.132, about 7.6 hits per second rather than 10.
        if (mHitFrequencyDT >= HitFrequency)
        {
            mHitFrequencyDT = 0;
            otherAc.SetBuff(mLaserHitBuff, 0.5f);
            //计算伤害
			if (Force > 0)
			{
				Gang gang = GameScene.Singleton.mGang;
				// Damage uses Force, the target's Def and ParameterId, and the recommended combat
				// power; zero Force deals none.
				float damage = gang.Damage(Force, otherAc.Def, otherAc.ParameterId, GameScene.Singleton.RecommendCombatPower);
				otherAc.OnHit(damage);	
			}
        }
    }

	/// <summary>
	/// 方向与Z轴的夹角
	/// </summary>
	/// <param name="a"></param>
	/// <param name="b"></param>
	/// <returns></returns>
    public float AngleBetweenVector3(Vector3 a, Vector3 b)
	{
		// Putting x before z makes 0 degrees point along +z and 90 along +x; an offset of (1, 0,
		// 1) gives 45.
		return Mathf.Atan2(b.x - a.x, b.z - a.z) * Mathf.Rad2Deg;
	}

	#endregion

    /// <summary>
    /// 创建投射物
    /// </summary>
    /// <param name="rot"></param>
    private void Spawn(Quaternion rot)
	{
        if (BulletPrefab == null)
            return;

        //存在
        if (mLaser!=null)
        {
            Reset();
            return;
        }

        //初始化
		GameObject go = AssetsManager.Singleton.FindNPopFromPool(BulletPrefab.name, AssetsManager.ResType.Projectile);
		if (go == null)
		{
			go = Instantiate(BulletPrefab.gameObject) as GameObject;
		}
		
		mLaser = go.GetComponent<Laser>();
		if (mLaser == null)
		{
			KXDebug.LogError("找不到Laser脚本");
			return;
		}

        Owner.value["OwnerTarget"] = null;
		mLaser.transform.parent = transform;
		mLaser.transform.localPosition = Vector3.zero;
		mLaser.transform.rotation = rot;

		// Copied before OnSpawn, which reads LaserType and the effect names.
		mLaser.LaserType = LaserType;
        mLaser.HitEffect = HitEffect;
        mLaser.ShotEffect = ShotEffect;
		mLaser.OnSpawn(this);
		mLaser.FactionId = mOwner != null ? mOwner.FactionId : (int)Game.Faction.Enemy;

        // Must follow OnSpawn, which is where the beam fetches its LineRenderer.
        mLaser.SetVertexCount(VertexCount);
		mLaser.SetWidth(LaserWidth, LaserWidth);

        SetAim(IsAim);
        float win = Mathf.Abs(Game.SceneZero.y) + Mathf.Abs(Game.SceneHeight);
        // win is the scene's full z span, so the initial end reaches the scene's far side from the
        // emitter's z.
        mHitPoint = transform.forward * (win - transform.position.z);
	}
}
