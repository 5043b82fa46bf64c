/// <summary>
/// Animation state ids passed to ActorAnimator.SwitchAnimation by the boss behaviours.
/// </summary>
public static class ACTOR_ANIMATION
{
    public const int IDLE = 0;
    public const int TRANSFORM = 2;
}
