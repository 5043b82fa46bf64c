/*
 * Moves an item actor through movement phases. On Awake it adds a box collider if needed,
 * registers with the scene, sets 100 max HP and runs Initialize, which picks a random flat
 * direction and a starting phase. Each update runs one phase held as a delegate: scatter, which
 * bounces off the screen edges, then stay, then drop. Any phase turns into homing on the player
 * within AdsorbDistance. Phases request the next one through mSwitch, and OnGameUpdate applies it
 * on its next call and resets the phase timer.
 */
using System;

using UnityEngine;

public class Item : Actor
{
    public enum InitialAction
    {
        Scatter,
        Drop,
    }
    public enum ItemType
    {
        Invalid,
        Gold,
        Gem,
        HPRecover,
        Power,
        Bomb,
        Safeguard,
        Gift,
    }

    [Tooltip("初始动作")]
    public InitialAction InitAction;
    [Tooltip("扩散距离")]
    public float ScatterDistance;
    public float ScatterVelocity = 3f;
    public float DropInitialVeloc;
    public float DropAccVeloc = 9.8f;
    protected float AdsorbTime = 0.1f;
    public float AdsorbDistance = 1.5f;
    public float StayTime;
    public float RotationVelocity;


    [HideInInspector]
    public AudioSource Item_Audio;
    [HideInInspector]
    public SpecialEffect SpecialEffect;

    /// <summary>
    /// The current fall speed. Initialize resets it to DropInitialVeloc, and OnDropUpdate adds
    /// DropAccVeloc per second.
    /// </summary>
    private float mDropVeloc;
    private Vector3 mScatterDirection;
    private Vector2 mRandomDirection = new Vector2(0, 360);
    /// <summary>
    /// mCurrentUpdate is the phase running now and mSwitch is the one requested. They differ only
    /// until the next OnGameUpdate.
    /// </summary>
    private Action<float> mCurrentUpdate;
    private Action<float> mSwitch;

    //特效
    [Tooltip("特效")]
    public GameObject Effect;
    public String audioName;

    private Vector3 mLastPos;

    /// <summary>
    /// Seconds spent in the current phase. It is zeroed on each phase change and advances only
    /// while the player is present and active.
    /// </summary>
    private float time;
    private float off;

    private float adsorbVelocity;

    public virtual ItemType GetItemType()
    {
        return ItemType.Invalid;
    }

    public void Awake()
    {         
        //增加碰撞检测
        BoxCollider collider = GetComponent<BoxCollider>();
        if (collider == null)
        {
            gameObject.AddComponent<BoxCollider>();
        }
        
        GameScene.Singleton.OnItemSpawn(this);
        SetMaxHP(100);

        mAnimator = new AircraftAnimator();
        mAnimator.Initialize(gameObject);

        // Initialize reads the position here at Awake. Calling it again restarts the phases from
        // the current spot.
        Initialize();
    }

    /// <summary>
    /// 初始化道具
    /// </summary>
    public void Initialize()
    {
        //位置初始化
        mLastPos = transform.position;
        //设置散开方向
        SetScatterDirection(new Vector2(0, 360));
        //初始化方位
        switch (this.InitAction)
        {
            case InitialAction.Scatter:
                mSwitch = OnScatterUpdate;
                break;
            case InitialAction.Drop:
                mSwitch = OnDropUpdate;
                break;
            default:
                break;
        }

        mDropVeloc = this.DropInitialVeloc;
        this.time = 0;
    }

    public override ActorType GetActorType()
    {
        return Actor.ActorType.Item;
    }

    public override void OnGameUpdate(float dt)
    {
        if (dt <= 0 || !gameObject.activeSelf)
        {
            return;
        }

        base.OnGameUpdate(dt);

        if (RotationVelocity != 0)
        {
            OnRotationUpdate(dt);
        }

        // A phase requested during the last update starts here with a fresh timer, so a switch
        // made inside a phase takes effect one update later.
        if (mSwitch != mCurrentUpdate)
        {
            mCurrentUpdate = mSwitch;
            time = 0;
        }

        if (mCurrentUpdate != null)
        {
            mCurrentUpdate(dt);
        }

        SuperMan mSuperMan = GameScene.Singleton.mSuperMan;
        if (mSuperMan == null || !mSuperMan.gameObject.activeSelf)
        {
            return;
        }

        time += dt;

        // Once homing has started this check is skipped, so the item keeps homing even if the
        // player moves beyond AdsorbDistance (1.5 units by default).
        if (mCurrentUpdate != OnAdsorbUpdate && Vector3.Distance(mSuperMan.transform.position, this.transform.position) < AdsorbDistance)
        {
            mSwitch = OnAdsorbUpdate;
        }
    }

    public void OnRotationUpdate(float dt)
    {
        transform.Rotate(Vector3.up * dt * RotationVelocity);
    }

    public virtual void OnScatterUpdate(float dt)
    {
        // Scatter lasts ScatterDistance / ScatterVelocity seconds, for example 4.5 / 3 = 1.5 s. A
        // ScatterDistance of zero or less never ends it by time.
        if (ScatterDistance > 0 && time > ScatterDistance / ScatterVelocity)
        {
            mSwitch = OnStayUpdate;
            return;
        }
        mLastPos = transform.position;
        transform.position += mScatterDirection * ScatterVelocity * dt;

        Vector3 oldPos = Camera.main.WorldToScreenPoint(mLastPos);
        Vector3 newPos = Camera.main.WorldToScreenPoint(transform.position);
        

        //碰撞法线
        Vector3 normal = Vector3.zero;
        // The side edges are tested on screen x, and the near and far edges on world z against the
        // scene bounds.
        if (newPos.x <= 0)
        {
            normal.Set(1, 0, 0);
        }
        else if (newPos.x >= Screen.width)
        {
            normal.Set(-1, 0, 0);
        }
        else if (transform.position.z <= Game.SceneZero.y)
        {
            normal.Set(0, -1, 0);
        }
        else if (transform.position.z >= Game.SceneHeight)
        {
            normal.Set(0, 1, 0);
        }
        // Vector3.Reflect gives the same result for a normal and its negation, so only the axis of
        // each normal matters here.
        if (normal != Vector3.zero)
        {
            //反射向量
            Vector3 vReflect = Vector3.Reflect((newPos - oldPos).normalized, normal);

            // The reflected step is taken in screen space, one unit past the new point. The
            // clamped v0, 8 pixels inside the screen, places the item, while the unclamped v1 sets
            // the new heading; both are mapped back to the item's own height.
            Vector3 v0 = newPos + vReflect * 1;
            Vector3 v1 = v0;

            v0.x = Mathf.Clamp(v0.x, 8, Screen.width - 8);
            v0.y = Mathf.Clamp(v0.y, 8, Screen.height - 8);

            Vector3 v2 = Camera.main.ScreenToWorldPoint(v0);
            v2.y = transform.position.y;
            Vector3 v3 = Camera.main.ScreenToWorldPoint(v1);
            v3.y = v2.y;
            mScatterDirection = (v3 - transform.position).normalized;
            transform.position = v2;
        }
    }

    public virtual void OnStayUpdate(float dt)
    {
        if (time > StayTime)
        {
            // StayTime is cleared, so any later stay on this instance, such as after another
            // Initialize, no longer waits.
            StayTime = 0;
            mSwitch = OnDropUpdate;
        }
    }
    public virtual void OnDropUpdate(float dt)
    {
        // Speed grows linearly and the item moves toward negative z. For example, starting at 15
        // with 9.8 acceleration, it falls at about 24.8 after one second.
        mDropVeloc += DropAccVeloc * dt;
        transform.position -= mDropVeloc * Vector3.forward * dt;
    }
    public virtual void OnAdsorbUpdate(float dt)
    {
        SuperMan mSuperMan = GameScene.Singleton.mSuperMan;
        // OnGameUpdate runs the phase before its own check, so a player gone meanwhile is checked here.
        if (mSuperMan == null)
        {
            return;
        }

        Vector3 dir = (mSuperMan.transform.position - transform.position).normalized;

        // Moves toward the player at a fixed 20 units per second.
        transform.position += dir * 20 * dt;
    }
    public void SetScatterDirection(Vector2 RandomDirection)
    {
        // The angle is drawn in degrees from the given range, which is 0 to 360 when called from
        // Initialize.
        Vector3 v1 = PolarProjection(transform.position, 1, UnityEngine.Random.Range(RandomDirection.x, RandomDirection.y));
        mScatterDirection = (v1 - transform.position).normalized;//始终保持1的长度
    }
    public void SetScatterDistance(float scatterDistance)
    {
        ScatterDistance = scatterDistance;
    }

    Vector3 PolarProjection(Vector3 source, float dist, float angle)
    {
        Vector3 targe = Vector3.zero;
        // Angle 0 points along +z and 90 along +x, so angle 90 from (0, 0, 0) gives (1, 0, 0). The
        // height y is kept.
        float x = source.x + dist * Mathf.Sin(angle * Mathf.Deg2Rad);
        float z = (source.z)+ dist * Mathf.Cos(angle * Mathf.Deg2Rad);
        targe.Set(x, source.y, z);
        return targe;
    }
    public virtual void CreateAudio(Actor target)
    {
        // Without an audioName no sound plays; the audio object is released to its pool after the
        // clip's length, or at once when there is no clip or no audio source to play it.
        if (audioName != null && audioName != string.Empty)
        {
            GameObject itemAudio1 = AssetsManager.Singleton.LoadGameObjectByResType("Item_Audio", AssetsManager.RestType2PathName(AssetsManager.ResType.Item), AssetsManager.ResType.Item);

            Item_Audio = itemAudio1.GetComponent<AudioSource>();

            if (Item_Audio != null)
            {
                AudioClip audio = Resources.Load("Audio/" + audioName, typeof(AudioClip)) as AudioClip;
                if (audio != null)
                {
                    Item_Audio.clip = audio;
                    Item_Audio.Play();
                    AssetsManager.Singleton.DestroyGameObject(itemAudio1, AssetsManager.ResType.Item, "Item_Audio", audio.length);
                }
                else
                {
                    KXDebug.LogError("找不到" + audioName);
                    AssetsManager.Singleton.DestroyGameObject(itemAudio1, AssetsManager.ResType.Item, "Item_Audio");
                }
            }
            else
            {
                AssetsManager.Singleton.DestroyGameObject(itemAudio1, AssetsManager.ResType.Item, "Item_Audio");
            }
        }
    }

    public virtual void CreateDieEffect(Actor target)
    {
        if (Effect != null)
        {
            GameObject goSpecialEffect = AssetsManager.Singleton.LoadGameObjectByResType(Effect.name, AssetsManager.RestType2PathName(AssetsManager.ResType.Effect), AssetsManager.ResType.Effect);


            SpecialEffect = goSpecialEffect.GetComponent<SpecialEffect>();
            if (SpecialEffect != null)
            {
                // The effect follows the target, placed half a unit along the target's local
                // forward axis and using the item's world rotation.
                SpecialEffect.transform.parent = target.transform;
                SpecialEffect.transform.localPosition = UnityEngine.Vector3.forward * 0.5f;//头顶特效
                SpecialEffect.transform.rotation = this.transform.rotation;

                SpecialEffect.PrefabName = this.Effect.name;

                SpecialEffect.SetTarget(target);
                SpecialEffect.Initialize();
            }
        }
    }

}
