/*
 * Draws a beam with a local-space LineRenderer: slot 0 is the start, the last slot is the end
 * point, and the slots between hold the vertex array. LaserEmitter calls OnSpawn, then
 * SetVertexCount and SetWidth, and calls OnGameUpdate on game updates while the beam is active;
 * OnGameUpdate runs the Normal, Flow or Fluctuate routine chosen from LaserType. Unity's Update
 * acts as a watchdog, hiding the beam and releasing the emitter's target once game updates stop
 * arriving.
 */
using System;
using UnityEngine;

/// <summary>
/// 激光（投射物）
/// </summary>
public class Laser : Projectile
{
	public enum Type
	{
		normal = 0,     //普通
        flow,           //流动
        fluctuate       //波动
	}

	private Type mLaserType;                    //激光类型
	private LineRenderer mLaser;                //LineRenderer组件
    [Tooltip("射击效果")]
    public string ShotEffect;                   //射击效果
    [Tooltip("击中效果")]
    public string HitEffect;                    //击中效果
    [Tooltip("波动范围")]
    private float FluctuateRange = 0.35f;       //波动范围
	private Vector3[] mVertexPositions;         //顶点位置
    private Vector3 mVertexPosition = Vector3.zero;//滚动顶点位置
    private Vector3 mNodePosition;              //节点位置
    private int mVertexCount = 2;               //顶点数量
    private GameObject mShotEffect;             //射击效果
    private GameObject mHitEffect;              //击中效果
    private Vector3 mEndPosition;               //激光尾端位置
    /// <summary>
    /// Flow time; it is added to the offset on each update, so the flow speeds up until a reset.
    /// </summary>
    private float mVertexDT = 0;
    private Action<float> mCurAction;
    private bool mActivate = true;              //激光是否激活
    private float mTick = 0.1f;                 //Tick值
    private float mValueDuration = 0.1f;        //值事件持续时间
    private float mTickDt = 0;
    private float mValueDt = 0;
    /// <summary>
    /// Seconds since the last OnGameUpdate; it only grows while the emitter has stopped driving the
    /// beam.
    /// </summary>
    private float timer;
    private LaserEmitter mEmitter;



    public LineRenderer Renderer { get { return mLaser; } }//获取激光的LineRenderer组件
    public Type LaserType { get { return mLaserType; } set { mLaserType = value; } }
    public int VertexCount { get { return mVertexCount; } }//激光的顶点数量
    public float Legth { get { return (transform.position - EndPosition).magnitude; } } //激光射线长度
    public Vector3[] VertexPosition { get { return mVertexPositions; } } //顶点位置
    public Vector3 EndPosition { get { return mEndPosition; } } //激光尾端位置
    public bool Activate { get { return mActivate; } }

    public void SetActivate(bool activate)
    {
        mActivate = activate;
        gameObject.SetActive(activate);
    }

    public void SetWidth(float start, float end)
    {
        mLaser.SetWidth(start, end);
    }

    public void SetStartPosition(Vector3 position)
    {
        // Only the argument's z is used; x is 0 and y is -0.1.
        mLaser.SetPosition(0, new Vector3(0, -0.1f, position.z));
    }

	/// <summary>
	/// 激光末端的位置
	/// </summary>
	/// <param name="position"></param>
    public void SetEndPosition(Vector3 position)
    {
        mEndPosition = position;
        // The end is the last of the count + 2 slots.
        mLaser.SetPosition(mVertexCount + 1, position);
        if (mHitEffect != null)
        {
            // The effect is a child of the beam, so this puts it 0.25 above the end.
            mHitEffect.transform.localPosition = mEndPosition + Vector3.up * 0.25f;
        }
    }

	/// <summary>
	/// 设置顶点位置
	/// </summary>
	/// <param name="index">顶点索引</param>
	/// <param name="position">位置</param>
	public void SetVertexPosition(int index, Vector3 position)
	{
		mVertexPositions[index] = position;
		// Vertex i goes to slot i + 1, leaving slot 0 and the last slot for the start and end.
		int pos = index < mVertexCount ? index + 1 : mVertexCount;
		mLaser.SetPosition(pos, position);
	}
    

	/// <summary>
	/// 设置顶点数量
	/// </summary>
	/// <param name="count">The count.</param>
	public void SetVertexCount(int count)
    {
        mVertexCount = count;
        mVertexPositions = new Vector3[count];
        // Two extra slots hold the start and end: count 15 gives 17 slots, with the end at 16.
        mLaser.SetVertexCount(count + 2);
    }

    private void Update()
    {
        // The watchdog pauses during a bomb, so the beam is not torn down.
        if(GameScene.Singleton.Bombing)
        {
            return;
        }

        // After more than 0.06 seconds without a game update, the lock target is released and the
        // beam hidden, which also stops this Update.
        if (timer > 0.06f)
        {
            mEmitter.CleanValue();
            SetActivate(false);
        }
        timer += GameScene.Singleton.TimeDelta;
    }

	/// <summary>
	/// 每帧Update
	/// </summary>
	/// <param name="dt">Dt.</param>
    public override void OnGameUpdate(float dt)
    {
        base.OnGameUpdate(dt);
        if (mCurAction != null)
            mCurAction(dt);
        // Zeroing here keeps Update from hiding a beam that is still being driven.
        timer = 0;
    }

	/// <summary>
	/// 普通激光
	/// </summary>
	/// <param name="dt"></param>
    public void Normal(float dt)
    {
    }

	/// <summary>
	/// 流动激光
	/// </summary>
	/// <param name="dt">Dt.</param>
    public void Flow(float dt)
    {
        mVertexDT += dt;
        Vector3 d = (EndPosition + transform.position - transform.position).normalized;//激光的射线方向
        mVertexPosition += d*mVertexDT;
        for (int i = 0; i < VertexCount; i++)
        {
            //顶点方向
            Vector3 v = mVertexPosition * i * 0.05f;
            // When a vertex reaches the end's z, the time clears and the offset restarts from zero
            // on the last vertex, or from the end point otherwise.
            if (v.z >= EndPosition.z)
            {
                mVertexDT = 0;
                if (i == VertexCount - 1)
                {
                    mVertexPosition = Vector3.zero;
                }
                else
                {
                    mVertexPosition = EndPosition;
                }
            }
            SetVertexPosition(i, v);
        }
    }

	/// <summary>
	/// 波动激光
	/// </summary>
	/// <param name="dt">Dt.</param>
    public void Fluctuate(float dt)//波动激光
    {
        Vector3 d = (EndPosition+transform.position-transform.position).normalized;//激光的射线方向
        // Vertex spacing: end z 15 over 15 vertices gives 1, so vertex 3 sits at 3.
        float length = EndPosition.z/VertexCount;
        for (int i = 0; i < VertexCount; i++)
        {
            //顶点方向
            Vector3 v=d*i* length;
            // The int overload of Random.Range excludes its top value, so each vertex gets a whole
            // degree from -45 to 44, redrawn on every update.
            float a = UnityEngine.Random.Range(-45, 45);

			//在原方向上增加约束范围，得到顶点最终方向
			Vector3 result = PolarProjection (v, FluctuateRange, a);
            SetVertexPosition(i, result);
        }
    }
	
	/// <summary>
	/// 子弹初始化，创建特效，根据Type类型分配对应的函数给mCurAction
	/// </summary>
	/// <param name="lm">子弹根节点</param>
	public override void OnSpawn(Emitter lm)
	{
        mEmitter = lm as LaserEmitter;
		mLaser = GetComponent<LineRenderer>();
		// Without a LineRenderer no effects or routine are set, so OnGameUpdate runs only the base
		// update.
		if (mLaser == null)
		{
			KXDebug.LogError("找不到LineRenderer脚本");
			return;
		}

		// Local space makes positions relative to the beam's transform, which the emitter parents
		// to itself.
		mLaser.useWorldSpace = false;	//使用本地坐标
		
		CreateHitEffect();		//创建击中效果
		CreateShotEffect();		//创建射击效果

		switch (LaserType)
		{
			case Type.normal:
				mCurAction = Normal;
				break;
			case Type.flow:
				mCurAction = Flow;
				break;
            case Type.fluctuate:
				mCurAction = Fluctuate;
				break;
			default:
				break;
		}
    }

	/// <summary>
	/// 创建击中敌人效果
	/// </summary>
	public virtual void CreateHitEffect()
    {
        // Only an exactly empty name skips loading.
        if (HitEffect == string.Empty)
            return;

		mHitEffect = AssetsManager.Singleton.LoadGameObjectByResType(HitEffect
            , AssetsManager.RestType2PathName(AssetsManager.ResType.Effect)
            , AssetsManager.ResType.Effect, true, false);
        if (mHitEffect != null)
        {
            mHitEffect.transform.parent = transform;
            mHitEffect.transform.localPosition = Vector3.zero;
            mHitEffect.transform.rotation = transform.rotation;
        }
    }

    /// <summary>
    /// 创建射击效果
    /// </summary>
    public virtual void CreateShotEffect()
    {
        if (ShotEffect == string.Empty)
            return;

		mShotEffect = AssetsManager.Singleton.LoadGameObjectByResType(ShotEffect
            , AssetsManager.RestType2PathName(AssetsManager.ResType.Effect)
            , AssetsManager.ResType.Effect, true, false);
		if (mShotEffect != null)
		{
			mShotEffect.transform.parent = transform;
			mShotEffect.transform.localPosition = Vector3.zero;
			mShotEffect.transform.rotation = transform.rotation;
		}
    }

	/// <summary>
	/// 回收用
	/// </summary>
	public override void Destroy()
	{
		base.Destroy();
	}


    /// <summary>
    /// 极投影
    /// </summary>
    /// <param name="source"></param>
    /// <param name="dist"></param>
    /// <param name="angle"></param>
    /// <returns></returns>
    public Vector3 PolarProjection(Vector3 source, float dist, float angle)
    {
        // The angle runs from +z toward +x: 0.35 at 30 degrees adds 0.175 to x and about 0.303 to
        // z, and y is kept.
        float x = source.x + dist * Mathf.Sin(angle * Mathf.Deg2Rad);
        float z = source.z + dist * Mathf.Cos(angle * Mathf.Deg2Rad);
        return new Vector3(x, source.y, z);
    }
}
