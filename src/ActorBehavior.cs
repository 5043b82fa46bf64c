// #Actor行为

public class ActorBehavior
{
    public const int OverrideBehaviorType = 1000000;

    public delegate void StartDel(Actor p, ActorBehavior last);
    /// <summary>
    /// Update and anim-event callbacks return a behavior type; when a callback is missing, the
    /// wrapper returns this behavior's own type instead.
    /// </summary>
    public delegate int UpdateDel(Actor p);
    public delegate void EndDel(Actor p, ActorBehavior next);
    public delegate int AnimEventDel(Actor p, string animName, int param);

    private int mBehaviorType;
    private StartDel mBehaviorStartDel;
    private UpdateDel mBehaviorUpdateDel;
    private EndDel mBehaviorEndDel;
    private AnimEventDel mAnimEventDel;

    // #行为名称
    private string mName;

    public ActorBehavior(int behv, StartDel startDel, UpdateDel updateDel, EndDel endDel, AnimEventDel animDel, string name)
    {
        mBehaviorType = behv;
        mBehaviorStartDel = startDel;
        mBehaviorUpdateDel = updateDel;
        mBehaviorEndDel = endDel;
        mAnimEventDel = animDel;
        mName = name;
    }

    public int Behavior
    {
        get
        {
            return mBehaviorType;
        }
    }

    public string Name
    {
        get
        {
            return mName;
        }
    }

    /// <summary>
    /// Runs the start callback, then zeroes the timer, so Timer_ counts from entry.
    /// </summary>
    public void Start(Actor p, ActorBehavior lastBehv)
    {
        // #回调函数
        if (mBehaviorStartDel != null)
            mBehaviorStartDel(p, lastBehv);

        mTimer = 0;
    }

    // #Actor的刷新
    public int Update(Actor p)
    {
        // The timer advances by the scene's TimeDelta only when an update callback exists, and
        // before that callback runs.
        if (mBehaviorUpdateDel != null)
        {
            mTimer += GameScene.Singleton.TimeDelta;
            return mBehaviorUpdateDel(p);
        }

        return Behavior;
    }

    public void End(Actor p, ActorBehavior nextBehv)
    {
        if (mBehaviorEndDel != null)
            mBehaviorEndDel(p, nextBehv);
    }

    public int OnAnimEvent(Actor p, string animName, int param)
    {
        if (mAnimEventDel != null)
        {
            return mAnimEventDel(p, animName, param);
        }

        return Behavior;
    }


    private float mTimer;
    /// <summary>
    /// Seconds since Start, accumulated in Update; it stays 0 when there is no update callback.
    /// </summary>
    public float Timer_
    {
        get
        {
            return mTimer;
        }
    }
}
