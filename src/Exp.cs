/*
 * Describes one experience card. Build sets its id, name, experience value and price for one of
 * three sizes. Qty keeps no count of its own: it reads and writes the count held by GameData's
 * MaterialPackage under the card's Id, so Id must be set before Qty is used.
 */
using System;

// 经验实体
public class Exp
{
    #region  私有变量

    private int qty;

    #endregion

    #region  常量
    public const int SMALL_VALUE = 100;
    public const int MEDIUM_VALUE = 200;
    public const int LARGE_VALUE = 500;
    #endregion

    #region  枚举类型
    public enum Type
    {
        SMALL,      // 小
        MEDIUM,     // 中
        LARGE       // 大
    }
    #endregion

    #region  构造函数

    public Exp()
    {
    }

    #endregion

    public Type ExpType
    {
        get;
        set;
    }

    public float ExpValue    // 经验值
    {
        get;
        set;
    }

    public int Index
    {
        get;
        set;
    }

    // 价格
    public float Pirce
    {
        get;
        set;
    }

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
            qty = GameData.Singleton.MaterialPackage.GetQtyById(Id);

            return qty;
        }
        set
        {
            // Negative counts are stored as 0 before being written back to the package.
            if (value < 0)
            {
                value = 0;
            }
            qty = value;
            GameData.Singleton.MaterialPackage.SetMaterialQty(Id, qty);
        }
    }

    public static Exp Build(Type type)
    {
        Exp exp = new Exp();
        // Each size pairs with its own material id, name, *_VALUE constant and price; for example,
        // SMALL gives id EXP_SMALL_ID and 100 experience. An undefined type falls through with
        // only ExpType set.
        if (type == Type.SMALL)
        {
            exp.Id = KXMaterial.EXP_SMALL_ID;
            exp.Name = "初级经验卡";
            exp.ExpValue = SMALL_VALUE;
            exp.Pirce = KXPrice.EXP_PRICE_SMALL;
        }
        else if (type == Type.MEDIUM)
        {
            exp.Id = KXMaterial.EXP_MEDIUM_ID;
            exp.Name = "中级经验卡";
            exp.ExpValue = MEDIUM_VALUE;
            exp.Pirce = KXPrice.EXP_PRICE_MEDIUM;
        }
        else if (type == Type.LARGE)
        {
            exp.Id = KXMaterial.EXP_LARGE_ID;
            exp.Name = "高级经验卡";
            exp.ExpValue = LARGE_VALUE;
            exp.Pirce = KXPrice.EXP_PRICE_LARGE;
        }
        exp.ExpType = type;
        return exp;
    }
}
