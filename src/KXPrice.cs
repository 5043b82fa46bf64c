/*
 * Holds fixed in-game prices and amounts as constants. It also holds one single-draw price that is
 * read from PlayerPrefs each time it is asked for.
 */
using UnityEngine;

/// <summary>
/// 价格.
/// </summary>
public class KXPrice
{	
	/// <summary>
	/// 快速购买图标体力
	/// </summary>
	public const int FAST_PURCHASE_STAMINA_PRICE=10;
	/// <summary>
	/// 快速购买恢复体力
	/// </summary>
	public const int FAST_RESUME_STAMINA=30;
	/// <summary>
	/// 快速购买图标金币
	/// </summary>
	public const int FAST_PURCHASE_COIN_PRICE=10;
    public const int FAST_ADD_COIN = 1000;

    public const int LUCKY_DRAW_TEN = 98;
	
	//过关购买护盾
	public const int BATTLE_SHIELD_PRICE = 10;
	//过关购买炸弹
	public const int BATTLE_BOMB_PRICE = 10;


	public const int EXP_PRICE_SMALL = 10;
	public const int EXP_PRICE_MEDIUM = 20;
	public const int EXP_PRICE_LARGE = 30;


	public const int SHOP_A_ADD_DIAMOND = 60;
	public const float SHOP_A_SET_PRICE = 6.00f;

	public const int SHOP_B_ADD_DIAMOND = 150;
	public const float SHOP_B_SET_PRICE = 15.00f;

	public const int SHOP_C_ADD_DIAMOND = 300;
	public const float SHOP_C_SET_PRICE = 30.00f;

	public const int VIP_EVERYDAY_ADD_DIAMOND = 80;
	public const float VIP_PRICE = 30.00f;
	public const int VIP_DAYS=30;

	/// <summary>
	/// 升级满价格
	/// </summary>
	public const int ARMOR_UPGRADE_MAX_PRICE = 25;


	public const int GIFT_BAG_NOVICE = 1;
	public const int GIFT_BAG_2 = 10;
	public const int GIFT_BAG_GODLIKE = 28;


	/// <summary>
	/// 一键购买
	/// </summary>
	public const int BUY_ALL_PRICE = 6;

	public static int LUCKY_DRAW_ONE
	{
        get 
        {
            // This reads the key that PlayerPrefsKeyUtil.LUCKY_DRAW_ONE names. A missing key or a
            // stored 0 gives a price of 0, and any other value gives 10. The backing field is
            // overwritten on every read.
            lucky_draw_one = (PlayerPrefs.GetInt("lucky_draw_one") == 0) ? 0 : 10;
            return lucky_draw_one;
        }
    }
	private static int lucky_draw_one=10;
}
