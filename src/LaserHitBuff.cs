/// <summary>
/// Buff whose Name returns the fixed string LaserHitBuff.
/// </summary>
public class LaserHitBuff : BaseBuff
{
	public override string Name()
	{
		return "LaserHitBuff";
	}
}
