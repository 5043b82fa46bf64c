/*
 * Event classes that each carry the objects involved in one game occurrence and return a fixed
 * code from FrameworkGameEvent through GetEventType, so a listener can tell them apart by that
 * number and cast to the matching class to read the public fields. The sender fills the fields
 * after construction, and these classes never check or set them, so any field left unset stays
 * null, false or zero.
 */
using UnityEngine;

/// <summary>
/// 玩家团队碰撞效果
/// </summary>
public class ActorCollideWithActor : GameEvent {

    public Actor mActor;

    public Actor mOther;

    public override int GetEventType()
    {
        return (int)FrameworkGameEvent.ACTOR_COLLIDE_WITH_ACTOR;
    }

}

/// <summary>
/// 玩家和投射物碰撞
/// </summary>
public class ActorCollideWithProj : GameEvent {

    public Actor mActor;

    public Projectile mProj;

    public override int GetEventType()
    {
        return (int)FrameworkGameEvent.ACTOR_COLLIDE_WITH_PROJ;
    }

}

/// <summary>
/// 玩家和道具碰撞
/// </summary>
public class SuperManCollideWithItem : GameEvent {

    public SuperMan mSuperMan;

    public Item mItem;

    public override int GetEventType()
    {
        return (int)FrameworkGameEvent.SUPERMAN_COLLIDE_WITH_ITEM;
    }
}

public class WaveSpawnEvent : GameEvent {
    
    /// <summary>
    /// Stays zero unless the sender assigns the wave number.
    /// </summary>
    public int mWaveIndex;

    public override int GetEventType()
    {
        return (int)FrameworkGameEvent.WAVE_SPAWN;
    }
}

#region 演员相关事件
/// <summary>
/// 演员产生
/// </summary>
public class ActorSpawnEvent : GameEvent
{
    public Actor mActor;

    public override int GetEventType()
    {
        return (int)FrameworkGameEvent.ACTOR_SPAWN;
    }
}

public class ActorDieEvent : GameEvent
{
    public Actor mActor;
    /// <summary>
    /// Defaults to false, so a sender that sets only mActor produces the false case.
    /// </summary>
    public bool Destroy = false;
    public override int GetEventType()
    {
        return (int)FrameworkGameEvent.ACTOR_DIE;
    }
}

public class DoubleClickEvent:GameEvent
{
    /// <summary>
    /// Carries no data; the type code alone is the message.
    /// </summary>
    public override int GetEventType()
    {
        return (int)FrameworkGameEvent.DOUBLE_CLICK;
    }
}

public class AllWavesSpawnedEvent:GameEvent
{
    public override int GetEventType()
    {
        return (int)FrameworkGameEvent.ALL_WAVES_SPAWNED;
    }
}

public class AllWavesDieEvent:GameEvent
{
    public override int GetEventType()
    {
        return (int)FrameworkGameEvent.ALL_WAVES_DIE;
    }
}

public class RestartEvent:GameEvent
{
    public int actionType;
    public override int GetEventType()
    {
        return (int)FrameworkGameEvent.RESTART_GAME;
    }
}

public class NotifyTutorialEvent:GameEvent
{
    /// <summary>
    /// Two independent flags; each stays false unless the sender sets it.
    /// </summary>
    public bool mEnterOrLeave;
    public bool mRestoreInput;
    public override int GetEventType()
    {
        return (int)FrameworkGameEvent.NOTIFY_TUTORIAL;
    }
}

#endregion 演员相关事件
