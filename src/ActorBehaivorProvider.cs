/// <summary>
/// Abstract source that fills a behavior FSM and can be reset.
/// </summary>
public abstract class ActorBehaivorProvider
{
    public abstract bool InitializeFSM(ActorBehaviorFSM fsm);
    public abstract void Reset();
}
