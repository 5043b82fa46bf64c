/// <summary>
/// Behaviour a path node asks for; the values are the aircraft FSM ids (Actor.AITStates).
/// </summary>
public enum PathBehavior
{
    Move = 0,
    Idle = 1,
    Attack = 2,
    MoveNAttack = 3,
}
