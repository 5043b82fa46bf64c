/// <summary>
/// Kind of a SpecialEffect (SpecialEffect.GetActorType).
/// </summary>
public enum EffectType
{
    Particle,
    SpineAnimation,
}
