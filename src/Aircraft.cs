/*
 * Base behaviour for aircraft actors. At initialization it builds an animator and a behaviour
 * state machine, and an optional lifebar. Each frame it updates buffs, behaviour switching, target
 * facing, abilities, HP regeneration and a hit flash. Path nodes reach OnNodeNotify, which only
 * stores a pending behaviour, speed and disturbance; the next OnGameUpdate applies the switch.
 * Damage enters through OnHit, which lowers HP via SetHP so the lifebar stays in sync, then starts
 * the flash timer. Force and Def scale a base value by their increase fraction, and Force is
 * pushed to listed emitters when set and again at OnGameStart.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Base class of all flyable(have flying path) object that is aircraft enemies and player's superman
/// Aircraft also have HP
/// Both enemy and superman will deal damage to each other
/// </summary>
public class Aircraft : Actor
{
    /// <summary>
    /// Tiers run from D lowest to Boss highest; comparisons such as Tier &gt; Tiers.C rely on this
    /// order, so B, A, S and Boss get a lifebar.
    /// </summary>
    public enum Tiers
    {
        D,
        C,
        B,
        A,
        S,
        Boss
    }

    public const int MaxAttachedEmiters = 8;
    /// <summary>
    /// DefaultRotSpeed is 2π/10 ≈ 0.628, used as a per-second Lerp factor when turning toward the
    /// target; at 60 fps each frame covers about 1% of the remaining angle.
    /// </summary>
    public const float DefaultRotSpeed = 2f * Mathf.PI / 10f;
    /// <summary>
    /// Length in seconds of the hit flash; the first half ramps the weight up, the second half
    /// ramps it down.
    /// </summary>
    protected const float TwinkleTime = 0.25f;

    [HideInInspector]
    public int ParameterId = 0;
    public string DieEffect;

    protected Lifebar mLifebar;
    /// <summary>
    /// Takes the duration of the last path node whose behaviour switch was applied in OnGameUpdate.
    /// </summary>
    protected float mPathBehaviorTimedout = 0;
    int mId = 0;
    protected int mWaveIndex = 0;
    protected int mCrewId;
    protected List<Ability> mAbilitys = new List<Ability>();
    protected List<Emitter> mEmitters = new List<Emitter>();
    protected float mNextBehaviorTimedout = 0;
    protected float mDisturbMovement = 0;
    protected float mPathVelocity = 0;
    /// <summary>
    /// Behaviour index waiting to be applied on the next update; -1 means nothing is pending.
    /// </summary>
    protected int mBehavior2Switch = -1;

    protected AircraftInfo mAircraftInfo;
    /// <summary>
    /// Seconds accumulated toward the next one-second regeneration tick.
    /// </summary>
    protected float mRegenHPDT;
    protected ItemDropInfo mDropInfo = new ItemDropInfo();
    /// <summary>
    /// Starts at TwinkleTime so no flash runs until OnHit resets it to zero.
    /// </summary>
    protected float mTwinkleTimer = TwinkleTime;
    
    [HideInInspector]
    public bool Towards2Target = true;
    /// <summary>
    /// Each aircraft in Attack or FlyAttack adds to and resets its own order timer.
    /// </summary>
    [HideInInspector]
    public float OrderTimeDt;
    /// <summary>
    /// Delegates run by OnPathEnd instead of destroying the aircraft when its path finishes.
    /// </summary>
    [HideInInspector]
    public List<EventDelegate> PathEnd = new List<EventDelegate>();
    Tiers mTier;
    float mForce;
    float mDef;
    float mForceIncrease;
    float mDefIncrease;
    float mHpIncrease;
    float mRegenHP;
    bool mInvincible;

    /// <summary>
    /// 进入下一路径的间隔
    /// </summary>
    /// <returns></returns>
    public virtual float OrderTime()
    {
        // Returns zero here; the method is virtual so derived aircraft can supply their own
        // interval.
        return 0;
    }

    // 以本次游戏中敌机的id，一般和路径文件对应
    public int Id { 
        get {
            return mId;
        }
        set {
            mId = value;
        }
    }

    public int CrewId
    {
        get { return mCrewId; }
        set { mCrewId = value; }
    }

    public int WaveIndex {
        get {
            return mWaveIndex;
        }
        set {
            mWaveIndex = value;
        }
    }

    public float PathBehaviorTimedout
    {
        get
        {
            return mPathBehaviorTimedout;
        }
    }

    public float DisturbMovementVal { get { return mDisturbMovement; } }

    public float PathVelocity { get { return mPathVelocity; } }

    public Lifebar lifebar { get { return mLifebar; } }

    public Aircraft.Tiers Tier { 
        get {
            return mTier;
        }
        set {
            mTier = value;
        }
    }

    public float Force { 
        get {
            // Returns the base scaled by (1 + ForceIncrease): base 10 with increase 0.5 gives 15,
            // and a zero increase leaves the base unchanged.
            return mForce + ForceIncrease * mForce;
        }
        set {
            // After the base is stored, the scaled value goes to each emitter already in the list;
            // emitters added later receive it in OnGameStart.
            mForce = value;
            for (int i = 0; i < mEmitters.Count; i++)
            {
                mEmitters[i].SetForce(Force);
            }
        }
    }

    public float Def { 
        get {
            // Same scaling as Force: base 4 with DefIncrease 0.25 gives 5.
            return mDef + DefIncrease * mDef;
        }
        set {
            mDef = value;
        }
    }

    public float ForceIncrease {
        get {
            return mForceIncrease;
        }
        set {
            mForceIncrease = value;
        }
    }

    public float DefIncrease {
        get {
            return mDefIncrease;
        }
        set {
            mDefIncrease = value;
        }
    }

    public float HpIncrease {
        get {
            return mHpIncrease;
        }
        set {
            mHpIncrease = value;
        }
    }

    public float RegenHP {
        get {
            return mRegenHP;
        }
        set {
            mRegenHP = value;
        }
    }

    public virtual bool Invincible {
        get {
            return mInvincible;
        }
        set {
            mInvincible = value;
        }
    }

    public int NumBulletEmitters { get { return mEmitters.Count; } }
    public AircraftInfo AircraftInfo_ { get { return mAircraftInfo; } }
    public ItemDropInfo DropInfo { get { return mDropInfo; } }

    public override ActorType GetActorType()
    {
	    return ActorType.Aircraft;
    }
	
    public static Aircraft ActorCast2Aircraft(Actor ac)
    {
        // Checks the reported actor type rather than the runtime class, so any actor reporting
        // Aircraft is cast and all others yield null.
        if (ac.GetActorType() == ActorType.Aircraft)
        {
            return (Aircraft)ac;
        }
        return null;
    }

    /// <summary>
    /// Initializes bullet emitters by aircraft's sub transforms.
    /// </summary>
    public void InitEmittersBySubTransfroms()
    {
        // Clearing first drops earlier entries from the list without destroying their objects.
        mEmitters.Clear();

        if (AircraftInfo_ != null)
        {
            // A trimmed prefab name equal to the literal "null" marks an aircraft with no emitter,
            // and nothing is loaded.
            if (AircraftInfo_.mEmitterPrefab.Trim() != "null")
            {
                GameObject res = AssetsManager.Singleton.LoadGameObjectByResType(
                    AircraftInfo_.mEmitterPrefab, "Prefabs/Projectiles/Enemy", AssetsManager.ResType.Projectile, true, false);
                if (res != null)
                {
                    // The loaded instance sits at the aircraft's origin and is registered only if
                    // it carries an Emitter, which is told its owner.
                    res.transform.parent = transform;
                    res.transform.localPosition = Vector3.zero;
                    Emitter e = res.GetComponent<Emitter>();
                    if (e != null)
                    {
                        e.SetOwner(this);
                        mEmitters.Add(e);
                    }
                    else
                    {
                        KXDebug.Log(res.name + "找不到BulletEmitter组件");
                    }
                }
                else
                {
                    KXDebug.Log("找不到EmitterPrefab： " + AircraftInfo_.mEmitterPrefab);
                }
            }
        }
    }

    public void InitialAddEmiter(Emitter be)
    {
        // Null and already-listed emitters are ignored, so repeated registration keeps a single
        // entry.
        if (be != null && !mEmitters.Contains(be))
        {
            mEmitters.Add(be);
        }
    }

    public void InitialAddEmitter(Emitter be, Vector3 localOffset, Quaternion localRot)
    {
        if (be != null && !mEmitters.Contains(be))
        {
            // Unlike InitialAddEmiter, this also reparents the emitter and places it at the given
            // local offset and rotation.
            be.transform.parent = transform;
            be.transform.localPosition = localOffset;
            be.transform.localRotation = localRot;
            mEmitters.Add(be);
        }
    }

    public Ability AddAbility(Ability ability)
    {
        mAbilitys.Add(ability);
        return ability;
    }

    public void RemoveAbility(Ability ability)
    {
        mAbilitys.Remove(ability);
        ability = null;
    }

    public void ClearAbility()
    {
        mAbilitys.Clear();
    }

    public void SetAircraftInfo(AircraftInfo info)
    {
        mAircraftInfo = info;
    }

    public void SetDropInfo(ItemDropInfo info) { mDropInfo = info; }

    /// <summary>
    /// Writes all subtransforms' name to json data.
    /// </summary>
    /// <param name="jd">LitJson Data to ref.</param>
    public void WriteEmitterJson(LitJson.JsonData jd)
    {
        int idx = 0;
        string emString = "em";
        // Walks direct children in order; children without an Emitter are skipped and use no
        // index, so keys stay consecutive.
        foreach (Transform t in transform)
        {
            if (t.GetComponent<Emitter>() != null)
            {
                // 写emn
                string nameNode = emString + idx;
                // Writes em{n} as the child name and em{n}_x, em{n}_z as its local x and z; two
                // emitter children give em0 and em1 with offsets.
                jd[nameNode] = t.name;

                // 写emn_x
                string offsetXNode = nameNode + "_x";
                jd[offsetXNode] = t.localPosition.x;

                // 写emn_z
                string offsetZNode = nameNode + "_z";
                jd[offsetZNode] = t.localPosition.z;

                ++idx;
            }

            // Stops after MaxAttachedEmiters entries, so at most eight slots are filled from
            // children.
            if (idx >= MaxAttachedEmiters)
            {
                break;
            }
        }

        // 把空的结果填入
        for (int i = idx; i < MaxAttachedEmiters; ++i)
        {
            // Remaining slots up to eight get an empty name and no offset keys; with two emitters,
            // em2 to em7 are empty strings.
            string nameNode = emString + i;
            jd[nameNode] = string.Empty;
        }
    }

    public Emitter GetBulletEmitterByIndex(int i)
    {
        return i >= 0 && i < mEmitters.Count ? mEmitters[i] : null;
    }

    /// <summary>
    /// 从json数据中读取BulletEmitterInfo
    /// </summary>
    /// <param name="emName">发射器名</param>
    /// <param name="jd">json</param>
    /// <param name="info">info</param>
    public static void BulletEmitterInfoFromJson(string emName, LitJson.JsonData jd, ref BulletEmitterInfo info)
    {
        string offsetXNode = emName + "_x";
        // The JSON x offset becomes Offset.x and the z offset becomes Offset.y, mapping the
        // horizontal x-z plane onto a 2D offset; each value must be held as a double for the cast
        // to succeed.
        info.Offset.x = (float)(double)jd[offsetXNode];
        string offsetZNode = emName + "_z";
        info.Offset.y = (float)(double)jd[offsetZNode];
    }

    public override void OnGameInitialize()
    {
        // 动画器的创建
        mAnimator = new AircraftAnimator();
        mAnimator.Initialize(gameObject);

        // 行为器的创建
        mBehaviorFSM = new ActorBehaviorFSM(this);
        mBehaviorProvider = new BasicAircraftBehaviors();
        mBehaviorProvider.InitializeFSM(mBehaviorFSM);
        // The FSM starts in behaviour 0 and max HP is set to 100 before the tier-dependent lifebar
        // setup.
        mBehaviorFSM.Start(0);
        SetMaxHP(100);
        
        // Only tiers above C get a lifebar; D and C aircraft keep mLifebar null, which OnHit,
        // SetHP and DestroyLifebar check for.
        if(Tier > Tiers.C)
        {
            Createlifebg();
        }
    }

    public virtual void Createlifebg()
    {
        GameObject go = AssetsManager.Singleton.LoadGameObjectByResType(
                            "Aircraft_lifebar",
                            AssetsManager.RestType2PathName(AssetsManager.ResType.UIObject),
                            AssetsManager.ResType.UIObject,
                            true // 单例
                            , false);

        // Placed under the NGUI camera's parent so it lives in the UI hierarchy; it stays hidden
        // until the first hit activates it.
        go.transform.parent = Game.NGUICamera.transform.parent;

        go.transform.localPosition = go.transform.position;
        go.transform.localScale= new Vector3(1,1,1);
        go.SetActive(false);
        mLifebar = go.GetComponent<Lifebar>();
        mLifebar.OnGameInitialize();
    }

    public override void OnGameStart()
    {
        base.OnGameStart();

        // 发射器的初始化，内部处理有多个发射器的情况
        for (int i = 0; i < mEmitters.Count; ++i)
        {
            // Each emitter is initialized and given this owner before force is applied in the next
            // loop.
            mEmitters[i].Initialize(true);
            mEmitters[i].SetOwner(this);
        }

        for (int i = 0; i < mEmitters.Count; ++i)
        {
            // Pushes the scaled Force, so increases set before start also reach emitters attached
            // after the Force setter last ran.
            mEmitters[i].SetForce(Force);
        }
    }

    public override void OnNodeNotify(NPPath.Pt pt)
    {
        // Node data is only stored here; the behaviour switch and its duration take effect on the
        // next OnGameUpdate.
        mBehavior2Switch = pt.Behavior;
        mNextBehaviorTimedout = pt.BehaviorDuration;
        mDisturbMovement = pt.Disturbance;
        mPathVelocity = pt.Veloc;
    }

    public virtual void SwitchBehaviorFSM(int bt)
    {
        mBehavior2Switch = bt;
        // This restarts the FSM immediately; mBehavior2Switch stays set, so the next update also
        // calls Switch2 with the same index.
        BehaviorFSM.Start(bt);
    }

    protected void TowardsToTarget()
    {
        if (ActorTarget != null)
        {
            Vector3 dir = ActorTarget.transform.position - transform.position;
            Quaternion rt = Quaternion.LookRotation(dir.normalized, Game.Up);
            // Eases toward facing the target using Time.deltaTime, not the scene delta, so
            // SelfTimeScale does not affect turning speed.
            transform.rotation = Quaternion.Lerp(transform.rotation, rt, DefaultRotSpeed * Time.deltaTime);
        }
    }

    public override void OnPathUpdate(ActorPath.QuatT qt)
    {
        // Path updates only turn the aircraft toward the target; the rotation carried in qt is not
        // applied here.
        if (Towards2Target)
        {
            if (ActorTarget != null)
            {
                TowardsToTarget();
            }
        }
    }

    public override void OnPathEnd(GameObject g)
    {
        // Registered PathEnd delegates replace the default destruction; with none, the aircraft
        // destroys itself at the end of its path.
        if (PathEnd.Count > 0)
        {
            EventDelegate.Execute(PathEnd);
        }
        else
        {
            Destroy();
        }
    }

    public virtual void OnHit(double damage)
    {
        // Hits on a dead aircraft, zero damage and invincible aircraft are all ignored before any
        // HP change, lifebar display or flash.
        if (IsDead)
            return;
		
	if (damage == 0)
		return;
        
        if (Invincible)
            return;
		
        // The lifebar is revealed on the first damaging hit.
        if (mLifebar != null && !mLifebar.gameObject.activeSelf)
        {
            mLifebar.gameObject.SetActive(true);
        }
		
        // HP drops by the damage narrowed to float; going through SetHP keeps the lifebar fraction
        // current.
        SetHP(HP-(float)damage);
        CreateFloatingLabel(transform.position, (long)damage);
        // Resetting the timer to zero starts the hit flash handled in OnGameUpdate.
        mTwinkleTimer = 0;
    }

    public override void SetHP(float hp)
    {
        base.SetHP(hp);

        if (mLifebar != null)
        {
            // The lifebar shows HP as a fraction of MaxHP, e.g. 30 of 100 gives 0.3.
            mLifebar.SetValue(HP / MaxHP);
        }
    }

    public void UpdateLifeValue(Action<Lifebar> act)
    {
        // mLifebar is null for tiers D and C, so the action receives null for them.
        act(mLifebar);
    }

    // Damage显示
    void CreateFloatingLabel(Vector3 position, long DamageValue)
    {
    }

    /// <summary>
    /// 机体爆炸效果（播放机体爆炸声、创建爆炸效果）
    /// </summary>
    public virtual void CreateDieEffect()
    {
        // An empty DieEffect name skips the effect entirely.
        if (DieEffect == string.Empty)
            return;

        GameObject g = GameScene.Singleton.PreloadStuff.FetchPreloadedItem(DieEffect, AssetsManager.ResType.Effect, true);
        if (g != null)
        {
            g.SetActive(true);
            g.transform.position = transform.position;
            g.transform.rotation = transform.rotation;
            
            SpecialEffect specialEffect = g.GetComponent<SpecialEffect>();
            if (specialEffect != null)
            {
                // The effect receives its prefab name before Initialize.
                specialEffect.PrefabName = DieEffect;
                specialEffect.Initialize();
            }
        }
    }

    public void DestroyLifebar() {
        if (mLifebar != null)
        {
            // Returned under the same name and resource type used when Createlifebg loaded it.
            AssetsManager.Singleton.
                    DestroyGameObject(mLifebar.gameObject, AssetsManager.ResType.UIObject, "Aircraft_lifebar");
        }
    }

    /// <summary>
    /// ** WARNING **
    /// GENERAL UPDATE API
    /// Actor auto calls this api when update
    /// but add a delta time sensitive condition
    /// You of course can override this api
    /// Just avoid do anything if dt <= 0 
    /// </summary>
    /// <param name="dt">Dt.</param>
    public override void OnGameUpdate(float dt)
    {
		// The animator time scale is synced even when dt is not positive, before the early return.
		if (mAnimator != null)
		{
			mAnimator.SyncGameSceneTimeScale();
		}
		
        // 如果没走完，则不做任何处理
        if (dt <= 0)
            return;
		
        // 设为相同速度的时空
        dt = GameScene.Singleton.TimeDelta * SelfTimeScale;

        // 检查所有Buffer
        foreach (KeyValuePair<string, BaseBuff> item in mBaseBuff)
        {
            // Each buff loses dt; at most one expired buff is removed per update, and the loop
            // breaks right after removal because the dictionary cannot change while being
            // enumerated.
            item.Value.Duration -= dt;
            if (item.Value.Duration <= 0)
            {
                mBaseBuff.Remove(item.Key);
                break;
            }
        }

        // The target is reset to the scene's superman every update.
        SetActorTarget(GameScene.Singleton.mSuperMan);

        if (mBehaviorFSM != null)
        {
            if (mBehavior2Switch >= 0)
            {
                // Applies a pending path behaviour: its duration becomes the current timeout, the
                // FSM switches, and the pending slot returns to -1.
                mPathBehaviorTimedout = mNextBehaviorTimedout;
                mBehaviorFSM.Switch2(mBehavior2Switch);
                mBehavior2Switch = -1;
            }

            mBehaviorFSM.UpdateBehaviors();
        }

        if (Towards2Target)
        {
            TowardsToTarget();
        }
        //For Aircraft Rotat
        Quaternion q = transform.rotation;
        // Zeroes the x Euler angle after any turning, keeping only the y and z rotation.
        Vector3 e = q.eulerAngles;
        e.x = 0;
        q.eulerAngles = e;
        transform.rotation = q;

        // Abilitys checks and updates
        {
            for (int i = 0; i < mAbilitys.Count; ++i)
            {
                // Null ability entries are skipped.
                if (mAbilitys[i] == null)
                    continue;

                mAbilitys[i].OnGameUpdate(dt);
            }
        }

        if (RegenHP != 0)
        {
            // Regeneration runs only while HP differs from MaxHP. After each full second it adds
            // MaxHP × RegenHP (100 × 0.02 adds 2) and resets the timer, discarding any remainder.
            if (HP != MaxHP)
            {
                mRegenHPDT += dt;
                if (mRegenHPDT >= 1)
                {
                    float dHP = MaxHP * RegenHP;
                    SetHP(HP + dHP);

                    mRegenHPDT = 0;
                }
            }
        }

        // The flash advances only while the timer is below TwinkleTime.
        if (mAnimator != null && mAnimator.SpineAnim != null && mTwinkleTimer < TwinkleTime)
        {
            mTwinkleTimer += dt;
            float weight = 0;
            float TwinkleHalf = TwinkleTime / 2;
            // Weight rises linearly to 1 over the first 0.125 s and falls back over the next: at
            // 0.0625 s it is 0.5, at 0.1875 s it is (0.25 − 0.1875) / 0.125 = 0.5.
            if (mTwinkleTimer < TwinkleHalf)
            {
                weight = mTwinkleTimer / TwinkleHalf;
            }
            else
            {
                weight = (TwinkleTime - mTwinkleTimer) / TwinkleHalf;
            }

            mAnimator.SpineAnim.renderer.material.SetFloat("_TwinkeWeight", weight);
            // Once the timer reaches TwinkleTime the weight is forced to 0, ending the flash, and
            // the check above stops further updates.
            if (mTwinkleTimer >= TwinkleTime)
            {
                mAnimator.SpineAnim.renderer.material.SetFloat("_TwinkeWeight", 0);
            }
        }
    }

    public virtual void OrderAttack()
    {
    }

    /// <summary>
    /// Iterater all emiters
    /// </summary>
    /// <param name="act">Act.</param>
    public void IteraterAllEmiters(Action<Emitter> act)
    {
        for (int i = 0; i < mEmitters.Count; ++i)
        {
            act(mEmitters[i]);
        }
    }

    /// <summary>
    /// General Death handler when died, itemdrop we care
    /// You can override this to custom death behavior 
    /// </summary>
    virtual public void ItemsDropped()
    {
        GamePreload preload = GameScene.Singleton.PreloadStuff;
        // Each of the three bonus slots spawns its item quantity times at the aircraft's position;
        // a quantity of 0 spawns none.
        for (int i = 0, max = DropInfo.mItemQty01; i < max; ++i)
        {
            string resName = ResourceNameUtil.BuildResourceName(DropInfo.mBonusItem01, ResourceCatelog.ITEM, ResourceDetail.PREFAB);

            GameObject item = preload.FetchPreloadedItem(resName, AssetsManager.ResType.Item, true);
            if (item != null)
            {
                item.SetActive(true);
                item.transform.position = transform.position; // 机体不一定有collider
            }
            else
            {
                KXDebug.LogError("找不到预制物体： " + resName);
            }
        }

        for (int i = 0, max = DropInfo.mItemQty02; i < max; ++i)
        {
            string resName = ResourceNameUtil.BuildResourceName(
                                                        DropInfo.mBonusItem02,
                                                        ResourceCatelog.ITEM,
                                                        ResourceDetail.PREFAB);
            GameObject item = preload.FetchPreloadedItem(resName, AssetsManager.ResType.Item, true);
            if (item != null)
            {
                item.SetActive(true);
                item.transform.position = transform.position; // 机体不一定有collider
            }
            else
            {
                KXDebug.LogError("找不到预制物体： " + resName);
            }
        }

        for (int i = 0, max = DropInfo.mItemQty03; i < max; ++i)
        {
            string resName = ResourceNameUtil.BuildResourceName(DropInfo.mBonusItem03,
                                                                ResourceCatelog.ITEM,
                                                                ResourceDetail.PREFAB);
            GameObject item = preload.FetchPreloadedItem(resName, AssetsManager.ResType.Item, true);
            if (item != null)
            {
                item.SetActive(true);
                item.transform.position = transform.position; // 机体不一定有collider
            }
            else
            {
                KXDebug.LogError("找不到预制物体： " + resName);
            }
        }

        // The five prefab names pair by index with the five stone counts below, so both arrays
        // must keep the same order and length.
        string[] preID = new string[] { "Item_Prefab_10008", "Item_Prefab_10009", "Item_Prefab_10010", "Item_Prefab_10011", "Item_Prefab_10012" };
        int[] stoneNumS = new int[] { AircraftInfo_.blue_stoneNum, AircraftInfo_.green_stoneNum, AircraftInfo_.purple_stoneNum, AircraftInfo_.red_stoneNum, AircraftInfo_.yellow_stoneNum };

        for (int i = 0; i < preID.Length; ++i)
        {
            for (int j = 0, max = stoneNumS[i]; j < max; ++j)
            {
                GameObject item = preload.FetchPreloadedItem(preID[i], AssetsManager.ResType.Item, true);
                if (item != null)
                {
                    item.SetActive(true);
                    item.transform.position = transform.position; // 机体不一定有collider
                    Item item1 = item.GetComponent<Item>();
                    // GetType().IsAssignableFrom(typeof(Aircraft)) holds only when the instance is
                    // exactly Aircraft. Those stones get the scatter direction range (-90, 90),
                    // while derived types get their scatter distance multiplied by 1.5.
                    if (item1 != null && GetType().IsAssignableFrom(typeof(Aircraft)))
                    {
                        item1.SetScatterDirection(new Vector2(-90, 90));
                    }
                    else
                    {
                        item1.SetScatterDistance(item1.ScatterDistance * 1.5f);
                    }
                }
                else
                {
                    KXDebug.LogError("找不到Item： blue_stone");
                }
            }
        }
    }

}
