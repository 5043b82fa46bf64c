/// <summary>
/// Holds one material stack: fixed ids and display names for coins, shields, stamina, skills,
/// diamonds, experience cards and three rush items, plus an instance with Id, Name and a
/// non-negative Qty. GetName maps an id to its name, and the two-argument constructor uses it to
/// fill Name. GetColumnsValues turns the instance into quoted values in the order of Columns:
/// MaterialId, MaterialName, MaterialQty.
/// </summary>
public class KXMaterial
{
    public enum GetType
    {
        BUY,
        GET,
        RMB
    }
    #region 唯一Id

    // 金币
    public const int COIN_ID = 10003;

    // 护盾
    public const int SHIELD_ID = 10004;

    // 体力
    public const int STAMINA_ID = 10005;

    // 炸弹
    public const int BOMB_ID = 10006;

    // 钻石
    public const int DIAMOND_ID = 10007;

    //开场连续三波
    public const int RUSH_3_WAVES_ID = 20002;

    //死亡连续三波
    public const int DEATH_RUSH_3_WAVES_ID = 20003;

    //死亡接力
    public const int DEATH_RALLY_ID = 20004;
    // 经验--初级
    public const int EXP_SMALL_ID = 30301;

    // 经验--中级
    public const int EXP_MEDIUM_ID = 30302;

    // 经验--高级
    public const int EXP_LARGE_ID = 30303;


    #endregion

    #region 名字

    // 金币
    public const string COIN_NAME = "金币";

    // 护盾
    public const string SHIELD_NAME = "护盾";

    // 体力
    public const string STAMINA_NAME = "体力";

    // 炸弹
    public const string BOMB_NAME = "技能";

    // 钻石
    public const string DIAMOND_NAME = "钻石";

    #region 经验卡
    // 初级经验卡
    public const string EXP_SMALL_NAME = "初级经验卡";

    // 中级经验卡
    public const string EXP_MEDIUM_NAME = "中级经验卡";

    // 高级经验卡
    public const string EXP_LARGE_NAME = "高级经验卡";
    #endregion

    //开场连续三波
    public const string RUSH_3_WAVES_NAME = "开场冲刺";

    //死亡连续三波
    public const string DEATH_RUSH_3_WAVE_NAME = "死亡冲刺";

    //死亡接力
    public const string DEATH_RALLY_NAME = "死亡接力";
    #endregion

    // 列
    public static string[] Columns = new string[]{
        "MaterialId",
        "MaterialName",
        "MaterialQty"
    };

    /// <summary>
    /// Backing field for Qty; only the Qty setter writes it, so it stays at 0 or above.
    /// </summary>
    private int qty;

    #region 属性
    // id
    public int Id
    {
        get;
        set;
    }

    // 名字
    public string Name
    {
        get;
        set;
    }

    // 数量
    public int Qty
    {
        get
        {
            return qty;
        }
        set
        {
            // Negative amounts clamp to 0, so setting -3 stores 0; the two-argument constructor
            // also goes through this setter.
            if (value < 0)
            {
                value = 0;
            }
            qty = value;
        }
    }
    #endregion

    #region 构造函数

    public KXMaterial()
    {
    }

    public KXMaterial(int id, int qty)
    {
        Id = id;
        // Name is derived from the id, so an id that GetName does not know gives an empty name.
        Name = GetName(id);
        Qty = qty;
    }
    #endregion



    public string[] GetColumnsValues()
    {
        string[] cv = new string[]{
        Id.ToString(),
        Name,
        Qty.ToString()
        };
        for (int i = 0; i < cv.Length; i++)
        {
            // Each value is wrapped in single quotes; for example, a coin stack of 5 yields
            // '10003', '金币', '5'.
            cv[i] = "'" + cv[i] + "'";
        }
        return cv;
    }

    public void UpdateMaterialQty()
    {
    }


    /// <summary>
    /// 根据材料id 获取名字
    /// </summary>
    /// <param name="materialId"></param>
    /// <returns></returns>
    public static string GetName(int materialId)
    {
        // Covers exactly the eleven ids declared above; any other id returns an empty string
        // rather than failing.
        switch (materialId)
        {
            case COIN_ID:
                return COIN_NAME;
            case SHIELD_ID:
                return SHIELD_NAME;
            case STAMINA_ID:
                return STAMINA_NAME;
            case BOMB_ID:
                return BOMB_NAME;
            case DIAMOND_ID:
                return DIAMOND_NAME;
            case EXP_SMALL_ID:
                return EXP_SMALL_NAME;
            case EXP_MEDIUM_ID:
                return EXP_MEDIUM_NAME;
            case EXP_LARGE_ID:
                return EXP_LARGE_NAME;
            case RUSH_3_WAVES_ID:
                return RUSH_3_WAVES_NAME;
            case DEATH_RUSH_3_WAVES_ID:
                return DEATH_RUSH_3_WAVE_NAME;
            case DEATH_RALLY_ID:
                return DEATH_RALLY_NAME;
            default:
                return string.Empty;
        }
    }
}
