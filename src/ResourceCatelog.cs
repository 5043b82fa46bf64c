/// <summary>
/// The first part of a resource name (catelog_detail_id); ResourceNameUtil gives each its text.
/// </summary>
public enum ResourceCatelog
{
	ARMOR,
	SUPERMAN,
	PET,
	SKILL,
	ENEMY,
	BOSS,
	ITEM,
	MATERIAL
}
