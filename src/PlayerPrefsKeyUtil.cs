/// <summary>
/// Gathers string constants: names of saved settings, among them the "lucky_draw_one" key that
/// KXPrice reads through PlayerPrefs, and "1" and "0" for true and false. Some are const. The rest
/// are static fields, so they are not compile-time constants and can be reassigned at runtime.
/// </summary>
public class PlayerPrefsKeyUtil
{
	/// <summary>
	/// 个位数抽取
	/// </summary>
	public const string LUCKY_DRAW_ONE = "lucky_draw_one";

	/// 上一次登陆时间
	public const string LAST_LOGIN_TIME = "LastLoginTime";
	/// 上一次结算的时间
	public const string LAST_SAVE_TIME = "lastLogoutTime";
	
	public static string ABILITY_BUY_REMIND = "Ability_Buy_Remind";

	/// 是否是第一次获得复活币.
	public static string IS_FIRST_REVIVE = "IsFirstRevive";
	
	public static string FAST_PURCHASE_COIN_ENABLE="FAST_PURCHASE_COIN_ENABLE";
	
	public static string FAST_PURCHASE_DIAMOND_ENABLE="FAST_PURCHASE_DIAMOND_ENABLE";
	
	public static string FAST_PURCHASE_STAMINA_ENABLE="FAST_PURCHASE_STAMINA_ENABLE";

	public static string FAST_PURCHASE_MATERIAL_ENABLE="FAST_PURCHASE_MATERIAL_ENABLE";
	
	public const string IS_SIGN = "isSign";
    
	public static string KX_TRUE = "1";
    /// <summary>
    /// 假
    /// </summary>
    public static string KX_FALSE = "0";
}
