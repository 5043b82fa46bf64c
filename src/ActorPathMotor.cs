/*
 * Moves an actor along its ActorPath (Actor.Locomotion). The owner's behaviours call
 * OnGameUpdate with the actor's scaled delta; the motor places the actor, then tells it about
 * reached nodes (OnNodeNotify), the new pose (OnPathUpdate) and, once, the end (OnPathEnd).
 */
using UnityEngine;

public class ActorPathMotor
{
    public float SpeedMultipiler = 1f;

    private Actor mActor;
    private ActorPath mPath;
    private bool mEndNotified;

    public ActorPathMotor(Actor actor, ActorPath path)
    {
        mActor = actor;
        mPath = path;
        mPath.Begin(actor.transform.position);
    }

    public GameObject GameObject_ { get { return mActor.gameObject; } }

    public ActorPath Path { get { return mPath; } }

    public void OnGameUpdate(float dt)
    {
        if (mEndNotified)
            return;
        ActorPath.QuatT qt = mPath.Advance(dt * SpeedMultipiler, mActor.OnNodeNotify);
        mActor.transform.position = qt.T;
        mActor.transform.rotation = qt.Rot;
        mActor.OnPathUpdate(qt);
        if (mPath.PathEnded())
        {
            mEndNotified = true;
            mActor.OnPathEnd(GameObject_);
        }
    }
}
