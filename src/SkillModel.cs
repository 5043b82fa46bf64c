/// <summary>
/// 技能模型.
/// </summary>
public class SkillModel: CombatantUnit{
	/// <summary>
	/// A skill unit only sets its unit type and creates no Attribute.
	/// </summary>
	public SkillModel() { CombatantUnitType = global::CombatantUnitType.SKILL;}
}
