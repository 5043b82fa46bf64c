/*
 * Builds resource names of the form catalog_detail_id, such as "Armor_Icon_5001". The catalog
 * comes either from a ResourceCatelog value or from the first digit of the id. The detail text
 * comes from a ResourceDetail value. BuildPurchaseID gives coin and diamond ids their own fixed
 * icon names and sends every other id through the digit-based lookup.
 */
using System;

/// <summary>
/// 资源名规则：catelog_detail_id
/// </summary>
public class ResourceNameUtil
{
    private const string linkString = "_";

    public static string BuildResourceName(int id, ResourceCatelog catelog, ResourceDetail detail)
    {
        // For example, id 12 with ARMOR and FRONT gives "Armor_Front_12". A catalog or detail
        // value that the switches do not list leaves that part empty.
        return ResourceNameUtil.GetCatelogString(catelog) + ResourceNameUtil.linkString + ResourceNameUtil.GetDetailString(detail) + ResourceNameUtil.linkString + id;
    }

    public static string BuildPurchaseID(int id)
    {
        if (id.Equals(KXMaterial.COIN_ID))
        {
            return "icon_Coin";
        }
        else if (id.Equals(KXMaterial.DIAMOND_ID))
        {
            return "icon_Diamond";
        }
        else
        {
            // Other ids take their icon name from their first digit, so 30001 gives
            // "Material_Icon_30001". An id with no matching digit gives null.
            return BuildResourceName(id, ResourceDetail.ICON);
        }
    }

    public static string BuildResourceName(int id, ResourceDetail detail)
    {
        string catelog = GetCatelogStringById(id);
        // A null catalog yields null rather than a partial name such as "_Icon_12".
        if (catelog != null)
            return GetCatelogStringById(id) + ResourceNameUtil.linkString + ResourceNameUtil.GetDetailString(detail) + ResourceNameUtil.linkString + id;
        else
            return null;
    }

    public static string GetCatelogStringById(int id)
    {
        // Only the first character of the decimal text is checked, so 1 and 19999 both map to
        // Item. Ids starting with 0, 8 or 9, and negative ids, whose text starts with "-", give
        // null. ENEMY and BOSS are never chosen here.
        if (id.ToString().StartsWith("1") || id.ToString().StartsWith("2"))
        {
            return GetCatelogString(ResourceCatelog.ITEM);
        }
        else if (id.ToString().StartsWith("3"))
        {
            return GetCatelogString(ResourceCatelog.MATERIAL);
        }
        else if (id.ToString().StartsWith("4"))
        {
            return GetCatelogString(ResourceCatelog.SKILL);
        }
        else if (id.ToString().StartsWith("5"))
        {
            return GetCatelogString(ResourceCatelog.ARMOR);
        }
        else if (id.ToString().StartsWith("6"))
        {
            return GetCatelogString(ResourceCatelog.SUPERMAN);
        }
        else if (id.ToString().StartsWith("7"))
        {
            return GetCatelogString(ResourceCatelog.PET);
        }
        else
        {
            return null;
        }
    }

    public static string GetCatelogString(ResourceCatelog catelog)
    {
        string result = string.Empty;
        // Any catalog not listed leaves the result as the empty string.
        switch (catelog)
        {
            case ResourceCatelog.ARMOR: result = "Armor"; break;
            case ResourceCatelog.SUPERMAN: result = "SM"; break;
            case ResourceCatelog.PET: result = "Pet"; break;
            case ResourceCatelog.SKILL: result = "Skill"; break;
            case ResourceCatelog.ENEMY: result = "Enemy"; break;
            case ResourceCatelog.BOSS: result = "Boss"; break;
            case ResourceCatelog.ITEM: result = "Item"; break;
            case ResourceCatelog.MATERIAL: result = "Material"; break;
        }
        return result;
    }
	
	public static string GetDetailString(ResourceDetail detail)
	{
		string result = string.Empty;
		switch (detail)
		{
			case ResourceDetail.FRONT: result = "Front";break;
			case ResourceDetail.BACK: result = "Back";break;
			case ResourceDetail.MICON: result = "MIcon";break;
			case ResourceDetail.ICON: result = "Icon";break;			
			case ResourceDetail.PREFAB: result = "Prefab";break;
		}
		return result;
	}
}
