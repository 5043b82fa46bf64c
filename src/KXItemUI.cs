using UnityEngine;

/// <summary>
/// Prefab names for the item widgets; renaming a prefab asset means updating the matching string
/// here.
/// </summary>
public struct KXItemUIStruct
{
	/// <summary>
	/// 签到Prefab
	/// </summary>
	public static readonly string PREFAB_UI_ITEM_SIGN = "KXSignItem";

	/// <summary>
	/// 回报prefab
	/// </summary>
	public static readonly string PREFAB_UI_ITEM_REWARD = "KXRewardItem";

	/// <summary>
	/// 任务prefab
	/// </summary>
	public static readonly string PREFAB_UI_ITEM_MISSION = "KXMissionItem";

	/// <summary>
	/// 选择的prefab
	/// </summary>
	public static readonly string PREFAB_UI_ITEM_SELECT = "KXSelectItem";
	
	/// <summary>
	/// 关卡prefab
	/// </summary>
	public static readonly string PREFAB_UI_ITEM_STAGE = "KXStageItem";
	/// <summary>
	/// 关卡启点
	/// </summary>
	public static readonly string PREFAB_UI_ITEM_STAGE_POINT = "KXStagePoint";

	/// <summary>
	/// 角色抽奖卡牌
	/// </summary>
	public static readonly string PREFAB_UI_ITEM_LOTTERY_CARD = "KXLotteryCardItem";

	/// <summary>
	/// 角色升级界面
	/// </summary>
	public static readonly string PREFAB_UI_ITEM_UPGRADE = "KXUpgradeItem";
}

/// <summary>
/// Shared base for list items, so code can handle them through one type.
/// </summary>
public class KXItemUI : KXUI
{

}
