/*
 * Builds a static catalogue of gift bags keyed by product id and grants a bag's contents when it
 * is bought. LoadAllGiftDesc must run before GetGiftByProductId, which returns null until then.
 * Setting ProductId derives SpriteName. Setting SpriteName reloads the remaining purchase count
 * saved in PlayerPrefs under that name, so a saved count replaces any count set earlier. Buy
 * lowers that count, writes it back under the same key, and passes the bag's materials, aircraft
 * ids and pet ids to GameData.Singleton.
 */
using System.Collections.Generic;
using UnityEngine;
public class BigGiftBag
{
	public BigGiftBag()
	{
	}

	/// <summary>
	/// Filled only by LoadAllGiftDesc, which clears it first. Each key is the bag's ProductId and
	/// each value is a fresh instance, so references taken before a reload point at objects that
	/// are no longer registered.
	/// </summary>
	public static Dictionary<int, BigGiftBag> PayParamsDict = new Dictionary<int, BigGiftBag>();
	/// <summary>
	/// The constants below are the ProductId keys of PayParamsDict. LoadAllGiftDesc gives ids 1 to
	/// 13 a price and ids 100 to 102 a price of 0.
	/// </summary>
	public const int FIRST_RESURRECT = 1;// 首次复活
    public const int DIAMOND_6 = 2; // 赠送6钻石
    public const int DIAMOND_15 = 3; // 赠送15钻石
    public const int DIAMOND_30 = 4; // 赠送30钻石
    public const int GODLIKE_RESURRECT = 5; // 超神复活
    public const int BUY_ALL = 6; // 从预言家购买所有物品
    public const int LEVEL_MAX = 7; // 将当前飞机的等级设置为最大
    public const int AMRMOR_XX = 8; // 生肖系列
    public const int NOVICE_GIFT = 9; // 新手礼包
    public const int TEAM_GIFT = 10; // 战队礼包
    public const int GODLIKE_GIFT = 11; // 超神礼包
    public const int VIP_GIFT = 12; // 月卡
    public const int EXTREME_GIFT = 13; // 至尊礼包
    public const int COIN_GIFT = 100;//金币礼包
    public const int LEVEL_GIFT = 101;//升级礼包
    public const int BATTLE_GIFT = 102;//战备礼包

	private string name;
	private string spriteName;

	private int price;
    private bool isHot;
    private bool isFree;
    /// <summary>
    /// Read by Buy: below zero means no limit, zero refuses the purchase, and a positive value is
    /// decremented on each purchase. The value is also saved to and loaded from PlayerPrefs under
    /// SpriteName.
    /// </summary>
    private int canBuyCount = -1; // 可以购买次数, -1:无限次
    private string buySucString; // 购买成功描述

	/// <summary>
	/// The three lists are created once per instance and returned as-is by the getters below, so
	/// LoadAllGiftDesc fills them by calling Add on the returned lists.
	/// </summary>
	private List<KXMaterial> materialList = new List<KXMaterial>(); // 购买礼包得到的材料
	private List<int> armorList = new List<int>(); // 购买礼包得到的战机
	private List<int> petList = new List<int>(); // 购买礼包得到的神宠

	public string Name {
		get {
			return name;
		}

		set {
			name = value;
		}
	}

	public string SpriteName {
		get {
			return spriteName;
		}

		set {
			spriteName = value;
			// When a count is already saved for this sprite name, it replaces the current
			// CanBuyCount; with no saved key, the count set earlier (default -1) stays.
			if (PlayerPrefs.HasKey(SpriteName))
			{
				CanBuyCount = PlayerPrefs.GetInt(SpriteName);
			}
		}
	}



	public int Price {
		get {
			return price;
		}

		set {
			price = value;
		}
	}

	public bool IsHot {
		get {
			return isHot;
		}

		set {
			isHot = value;
		}
	}

	public bool IsFree {
		get {
			return isFree;
		}

		set {
			isFree = value;
		}
	}

	public int CanBuyCount {
		get {
			return canBuyCount;
		}
		set {
			canBuyCount = value;
		}
	}

	public string BuySucString {
		get {
			return buySucString;
		}
		set {
			buySucString = value;
		}
	}

    private int productId;
	private string productName;
    private string productDesc;

    public int ProductId {
		get {
			return productId;
		}

		set {
			productId = value;
            // Single-digit ids are zero-padded to two digits: ProductId 9 gives
            // "banner_Package_09" and 100 gives "banner_Package_100". The assignment runs the
            // SpriteName setter, so it also loads any saved purchase count.
            if (value.ToString().Length == 1)
                SpriteName = "banner_Package_0" + value;
            else
                SpriteName = "banner_Package_" + value;
		}
	}

	public string ProductName {
		get {
			return productName;
		}

		set {
			productName = value;
		}
	}

	public string ProductDesc {
		get {
			return productDesc;
		}

		set {
			productDesc = value;
		}
	}

    /// <summary>
    /// Returns whether the purchase is allowed and, if it is, grants the contents. The count is
    /// written to PlayerPrefs on every call, including refused and unlimited ones. Example: with
    /// CanBuyCount 1, the first call stores 0 and grants the contents; a second call stores 0 again
    /// and returns false.
    /// </summary>
    public bool Buy()
    {
        bool buySuc = false;
        if (CanBuyCount < 0)
            buySuc = true;
        else if (CanBuyCount == 0)
            buySuc = false;
        else
        {
            CanBuyCount--;
            buySuc = true;
        }
        PlayerPrefs.SetInt(SpriteName, CanBuyCount);
        if (buySuc)
        {
            // 材料
            foreach (KXMaterial m in MaterialList)
            {
                // Materials, then aircraft ids, then pet ids are handed to GameData.Singleton in
                // list order; an empty list grants nothing of that kind.
                GameData.Singleton.MaterialPackage.CheckGoods(m, "购买礼包");
            }

            // 战机
            foreach (int id in ArmorList)
            {
                GameData.Singleton.GangContainer.PurchaseGang(id);
            }

            // 神宠
            foreach (int id in PetList)
            {
                GameData.Singleton.GangContainer.PurchasePet(id);
            }
        }
        return buySuc;
    }

	/// <summary>
	/// Gets the material list.购买礼包得到的材料
	/// </summary>
	/// <value>The material list.</value>
	public List<KXMaterial> MaterialList {
		get {
			return materialList;
		}
	}

	/// <summary>
	/// Gets the armor list.购买礼包得到的战机
	/// </summary>
	/// <value>The armor list.</value>
	public List<int> ArmorList {
		get {
			return armorList;
		}
	}

	/// <summary>
	/// Gets the pet list.购买礼包得到的宠物
	/// </summary>
	/// <value>The pet list.</value>
	public List<int> PetList {
		get {
			return petList;
		}
	}



    /// <summary>
    /// Rebuilds the catalogue from scratch: all sixteen bags are configured in code, then added to
    /// PayParamsDict at the end. Dictionary.Add throws on a duplicate key, so every ProductId used
    /// here must stay distinct. PlayerInfo.Singleton must be available, because the monthly-card
    /// bag reads it.
    /// </summary>
    public static void LoadAllGiftDesc()
    {
        PayParamsDict.Clear();

        // 首次复活
        BigGiftBag gb_1 = new BigGiftBag();
        gb_1.ProductId = BigGiftBag.FIRST_RESURRECT;
        gb_1.Price = 10;
        gb_1.ProductName = "首次复活";
        gb_1.ProductDesc = "第一次在剧情模式中使用复活功能";

        // 赠送60钻石
        BigGiftBag gb_2 = new BigGiftBag();
        gb_2.ProductId = BigGiftBag.DIAMOND_6;
        gb_2.Price = 600;
        gb_2.ProductName = "60钻石";
        gb_2.ProductDesc = "60钻石";
        gb_2.BuySucString = "购买成功!\n钻石[ffff00]x60";
        // Each reward is its own KXMaterial with an Id and a quantity; a bag's materials are
        // granted in the order they are added.
        KXMaterial km_1 = new KXMaterial();
        km_1.Id = 10007;
        km_1.Qty = 60;
        gb_2.MaterialList.Add(km_1);

        // 赠送150钻石
        BigGiftBag gb_3 = new BigGiftBag();
        gb_3.ProductId = BigGiftBag.DIAMOND_15;
        gb_3.Price = 1500;
        gb_3.ProductName = "150钻石";
        gb_3.ProductDesc = "150钻,送(护盾x3,必杀技x3)";
        gb_3.BuySucString = "购买成功!\n钻石[ffff00]x150[ffffff],送(护盾[ffff00]x3[ffffff],必杀技[ffff00]x3[ffffff])";
        KXMaterial km_2 = new KXMaterial();
        km_2.Id = 10007;
        km_2.Qty = 150;
        KXMaterial km_3 = new KXMaterial();
        km_3.Id = 10004;
        km_3.Qty = 3;
        KXMaterial km_4 = new KXMaterial();
        km_4.Id = 10006;
        km_4.Qty = 3;
        gb_3.MaterialList.Add(km_2);
        gb_3.MaterialList.Add(km_3);
        gb_3.MaterialList.Add(km_4);

        // 赠送300钻石
        BigGiftBag gb_4 = new BigGiftBag();
        gb_4.ProductId = BigGiftBag.DIAMOND_30;
        gb_4.Price = 3000;
        gb_4.ProductName = "300钻石";
        gb_4.ProductDesc = "300钻,送(护盾x10,必杀技x10)";
        gb_4.BuySucString = "购买成功!\n钻石[ffff00]x300[ffffff],送(护盾[ffff00]x10[ffffff],必杀技[ffff00]x10[ffffff])";
        KXMaterial km_5 = new KXMaterial();
        km_5.Id = 10007;
        km_5.Qty = 300;
        KXMaterial km_6 = new KXMaterial();
        km_6.Id = 10004;
        km_6.Qty = 10;
        KXMaterial km_7 = new KXMaterial();
        km_7.Id = 10006;
        km_7.Qty = 10;
        gb_4.MaterialList.Add(km_5);
        gb_4.MaterialList.Add(km_6);
        gb_4.MaterialList.Add(km_7);

        // 超神复活
        BigGiftBag gb_5 = new BigGiftBag();
        gb_5.ProductId = BigGiftBag.GODLIKE_RESURRECT;
        gb_5.Price = 100;
        gb_5.ProductName = "超神复活";
        gb_5.ProductDesc = "战斗死亡立即复活,送(必杀技x1)";

        // 一键全得
        BigGiftBag gb_6 = new BigGiftBag();
        gb_6.ProductId = BigGiftBag.BUY_ALL;
        gb_6.Price = 600;
        gb_6.ProductName = "一键全得";
        gb_6.ProductDesc = "购买成功!\n获取全部翻牌奖励!";

        // 一键满级
        BigGiftBag gb_7 = new BigGiftBag();
        gb_7.ProductId = BigGiftBag.LEVEL_MAX;
        gb_7.Price = 2500;
        gb_7.ProductName = "一键满级";
        gb_7.ProductDesc = "当前战机直接升级至最高级别";
        gb_7.BuySucString = "购买成功!\n恭喜您的战机满级了!";

        // 小心战机
        BigGiftBag gb_8 = new BigGiftBag();
        gb_8.ProductId = BigGiftBag.AMRMOR_XX;
        gb_8.Price = 2500;
        gb_8.ProductName = "小心战机";
        gb_8.ProductDesc = "小心超人驾驶的战机";
        gb_8.ArmorList.Add(1005);
        gb_8.BuySucString = "购买成功!\n小心战机x1!";

        // 新手礼包
        BigGiftBag gb_9 = new BigGiftBag();
        // CanBuyCount is set before ProductId. When a count for this sprite name is already saved
        // in PlayerPrefs, the ProductId line below replaces this 1 with the saved value, so 1
        // applies only when nothing is saved.
        gb_9.CanBuyCount = 1; // 仅购买一次
        gb_9.ProductId = BigGiftBag.NOVICE_GIFT;
        gb_9.Price = 100;
        gb_9.ProductName = "新手礼包";
        gb_9.ProductDesc = "护盾x1,必杀技x1,中级经验卡x1";
        gb_9.IsHot = false;
        gb_9.BuySucString = "购买成功!\n护盾[ffff00]x1[ffffff],必杀技[ffff00]x1[ffffff],中级经验卡[ffff00]x1";
        KXMaterial km_8 = new KXMaterial();
        km_8.Id = 10004;
        km_8.Qty = 1;
        KXMaterial km_9 = new KXMaterial();
        km_9.Id = 10006;
        km_9.Qty = 1;
        KXMaterial km_10 = new KXMaterial();
        km_10.Id = 30302;
        km_10.Qty = 1;
        gb_9.MaterialList.Add(km_8);
        gb_9.MaterialList.Add(km_9);
        gb_9.MaterialList.Add(km_10);
            
        // 战队礼包
        BigGiftBag gb_10 = new BigGiftBag();
        gb_10.CanBuyCount = 1; // 仅购买一次
        gb_10.ProductId = BigGiftBag.TEAM_GIFT;
        gb_10.Price = 1000;
        gb_10.ProductName = "战队礼包";
        gb_10.ProductDesc = "Lv.1甜心战机x1,Lv.1美人鱼x1,送(护盾x3,必杀技x3)";
        gb_10.IsHot = false;
        gb_10.BuySucString = "购买成功!\nLv.[ffff00]1[ffffff]甜心战机[ffff00]x1[ffffff],Lv.[ffff00]1[ffffff]美人鱼[ffff00]x1[ffffff],送(护盾[ffff00]x3[ffffff],必杀技[ffff00]x3[ffffff])";
        KXMaterial km_11 = new KXMaterial();
        km_11.Id = 10004;
        km_11.Qty = 3;
        KXMaterial km_12 = new KXMaterial();
        km_12.Id = 10006;
        km_12.Qty = 3;
        gb_10.MaterialList.Add(km_11);
        gb_10.MaterialList.Add(km_12);
        gb_10.ArmorList.Add(1002);
        gb_10.PetList.Add(72001);

        // 超神礼包
        BigGiftBag gb_11 = new BigGiftBag();
        gb_11.ProductId = BigGiftBag.GODLIKE_GIFT;
        gb_11.Price = 2800;
        gb_11.ProductName = "超神礼包";
        gb_11.ProductDesc = "护盾x10,必杀技x10,金币x20000,钻石x200";
        gb_11.IsHot = true;
        gb_11.BuySucString = "购买成功!\n护盾[ffff00]x10[ffffff],必杀技[ffff00]x10[ffffff],金币[ffff00]x20000[ffffff],钻石[ffff00]x200";
        KXMaterial km_13 = new KXMaterial();
        km_13.Id = 10003;
        km_13.Qty = 20000; // 金币
        KXMaterial km_14 = new KXMaterial();
        km_14.Id = 10007;
        km_14.Qty = 200; // 钻石
        KXMaterial km_15 = new KXMaterial();
        km_15.Id = 10004;
        km_15.Qty = 10; // 护盾
        KXMaterial km_16 = new KXMaterial();
        km_16.Id = 10006;
        km_16.Qty = 10; // 必杀技
        gb_11.MaterialList.Add(km_13);
        gb_11.MaterialList.Add(km_14);
        gb_11.MaterialList.Add(km_15);
        gb_11.MaterialList.Add(km_16);

        BigGiftBag gb_12 = new BigGiftBag();
        gb_12.ProductId = BigGiftBag.VIP_GIFT;
        gb_12.Price = 2500;
        gb_12.ProductName = "月卡福利";
        gb_12.ProductDesc = "每日登录获得钻石×80,月卡用户专属奖励";
        gb_12.BuySucString = "购买成功！\n在[ffff00]30[ffffff]天内每天可领[ffff00]x80[ffffff]钻石,月卡用户专属奖励,解锁所有BOSS！";

        // These assignments come after ProductId, so they override any saved count. When IsVip
        // returns true the count is 0 and Buy refuses; otherwise it is 1, whatever Buy saved
        // earlier.
        if (!PlayerInfo.Singleton.IsVip())
        {
            gb_12.CanBuyCount = 1; // 仅购买一次
        }
        else
        {
            gb_12.CanBuyCount = 0;   // 购买次数用完
        }

        // 至尊礼包
        BigGiftBag gb_13 = new BigGiftBag();
        gb_13.CanBuyCount = 1; // 仅购买一次
        gb_13.ProductId = BigGiftBag.EXTREME_GIFT;
        gb_13.Price = 2900;
        gb_13.ProductName = "至尊礼包";
        gb_13.ProductDesc = "Lv.1小心战机x1,护盾x10,必杀技x10,高级经验卡x10";
        gb_13.IsHot = false;
        gb_13.BuySucString = "购买成功!\nLv.[ffff00]1[ffffff]小心战机[ffff00]x1[ffffff],护盾[ffff00]x10[ffffff],必杀技[ffff00]x10[ffffff],高级经验卡[ffff00]x10";
        KXMaterial km_18 = new KXMaterial();
        km_18.Id = 10004;
        km_18.Qty = 10;
        KXMaterial km_19 = new KXMaterial();
        km_19.Id = 10006;
        km_19.Qty = 10;
        KXMaterial km_20 = new KXMaterial();
        km_20.Id = 30303;
        km_20.Qty = 10;
        gb_13.MaterialList.Add(km_18);
        gb_13.MaterialList.Add(km_19);
        gb_13.MaterialList.Add(km_20);
        gb_13.ArmorList.Add(1005);

        // 金币礼包
        BigGiftBag goldBigGiftBag = new BigGiftBag();
        goldBigGiftBag.ProductId = BigGiftBag.COIN_GIFT;
        goldBigGiftBag.Price = 0;
        goldBigGiftBag.ProductName = "金币礼包";
        goldBigGiftBag.ProductDesc = string.Empty;
        // IsFree is a flag separate from Price. Of the three bags priced at 0, only this one and
        // the level bag set it.
        goldBigGiftBag.IsFree = true;


        // 升级礼包
        BigGiftBag levelBigGiftBag = new BigGiftBag();
        levelBigGiftBag.ProductId = BigGiftBag.LEVEL_GIFT;
        levelBigGiftBag.Price = 0;
        levelBigGiftBag.ProductName = "升级礼包";
        levelBigGiftBag.ProductDesc = string.Empty;
        levelBigGiftBag.IsFree = true;

        //战备礼包
        BigGiftBag battleBigGiftBag = new BigGiftBag();
        battleBigGiftBag.ProductId = BigGiftBag.BATTLE_GIFT;
        battleBigGiftBag.Price = 0;
        battleBigGiftBag.ProductName = "战备礼包";
        battleBigGiftBag.BuySucString = "购买成功,获得护盾[ffff00]+1[ffffff],必杀技[ffff00]+1[ffffff]";
        battleBigGiftBag.ProductDesc = string.Empty;

        // Bags are added only after all are configured. If a line above throws, the dictionary
        // stays empty from the Clear.
        PayParamsDict.Add(gb_1.ProductId, gb_1);
        PayParamsDict.Add(gb_2.ProductId, gb_2);
        PayParamsDict.Add(gb_3.ProductId, gb_3);
        PayParamsDict.Add(gb_4.ProductId, gb_4);
        PayParamsDict.Add(gb_5.ProductId, gb_5);
        PayParamsDict.Add(gb_6.ProductId, gb_6);
        PayParamsDict.Add(gb_7.ProductId, gb_7);
        PayParamsDict.Add(gb_8.ProductId, gb_8);
        PayParamsDict.Add(gb_9.ProductId, gb_9);
        PayParamsDict.Add(gb_10.ProductId, gb_10);
        PayParamsDict.Add(gb_11.ProductId, gb_11);
        PayParamsDict.Add(gb_12.ProductId, gb_12);
        PayParamsDict.Add(gb_13.ProductId, gb_13);
        PayParamsDict.Add(goldBigGiftBag.ProductId, goldBigGiftBag);
        PayParamsDict.Add(levelBigGiftBag.ProductId, levelBigGiftBag);
        PayParamsDict.Add(battleBigGiftBag.ProductId, battleBigGiftBag);
    }


    /// <summary>
    /// Returns the registered bag for pId, or null for an unknown id or before LoadAllGiftDesc has
    /// run.
    /// </summary>
    public static BigGiftBag GetGiftByProductId(int pId)
    {
        if (PayParamsDict.ContainsKey(pId))
        {
            return PayParamsDict[pId];
        }
        return null;
    }
}
