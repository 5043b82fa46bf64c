/// <summary>
/// The middle part of a resource name (catelog_detail_id); ResourceNameUtil gives each its text.
/// </summary>
public enum ResourceDetail
{
	FRONT,
	BACK,
	MICON,
	ICON,
	PREFAB
}
