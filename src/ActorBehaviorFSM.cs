/*
 * Behaviour state machine of an actor. States are ActorBehaviors registered under their id by a
 * provider. Each update runs the current state's update callback, which returns the id to hold
 * next: its own id stays, another id switches, and a negative id (StopBehaviorState) leaves the
 * state and goes back to the state it was entered from.
 */
using System.Collections.Generic;

public class ActorBehaviorFSM
{
    private Actor mOwner;
    private Dictionary<int, ActorBehavior> mBehaviors = new Dictionary<int, ActorBehavior>();
    private ActorBehavior mCurrent;
    private ActorBehavior mPrevious;

    public ActorBehaviorFSM(Actor owner)
    {
        mOwner = owner;
    }

    public int CurrentBehavior
    {
        get { return mCurrent != null ? mCurrent.Behavior : -1; }
    }

    public ActorBehavior CurrentBehaviorInst
    {
        get { return mCurrent; }
    }

    public void InitialAddBehavior(ActorBehavior b)
    {
        mBehaviors[b.Behavior] = b;
    }

    /// <summary>
    /// (Re)starts the machine at id, even when id is the current state.
    /// </summary>
    public void Start(int id)
    {
        Enter(id);
    }

    /// <summary>
    /// Switching to the current state does nothing unless force is set; an unknown id is ignored.
    /// </summary>
    public void Switch2(int id, bool force = false)
    {
        if (mCurrent != null && mCurrent.Behavior == id && !force)
            return;
        Enter(id);
    }

    private void Enter(int id)
    {
        ActorBehavior next;
        if (!mBehaviors.TryGetValue(id, out next))
        {
            KXDebug.Log("ActorBehaviorFSM: no behavior " + id + " on " + mOwner.name);
            return;
        }
        ActorBehavior last = mCurrent;
        if (last != null)
            last.End(mOwner, next);
        mPrevious = last;
        mCurrent = next;
        next.Start(mOwner, last);
    }

    public void UpdateBehaviors()
    {
        if (mCurrent == null)
            return;
        int r = mCurrent.Update(mOwner);
        if (mCurrent == null || r == mCurrent.Behavior)
            return;
        if (r >= 0)
        {
            Switch2(r);
        }
        else if (mPrevious != null && mPrevious != mCurrent)
        {
            Switch2(mPrevious.Behavior);
        }
    }
}
