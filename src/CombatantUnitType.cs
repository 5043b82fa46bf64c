/// <summary>
/// What kind of unit a CombatantUnit row describes.
/// </summary>
public enum CombatantUnitType
{
	SUPERMAN,
	ARMOR,
	PET,
	SKILL
}
