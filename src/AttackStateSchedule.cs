/// <summary>
/// Holds an Emitter together with a Force value, with no behaviour.
/// </summary>
public class AttackStateSchedule
{
    public Emitter Emitter;
    public float Force;
}
