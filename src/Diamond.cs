/*
 * Describes one diamond pack offered for purchase, fixed by its size. The constructor sets the
 * diamond amount, price, pId and any bonus items, and SubjoinString renders the shield and skill
 * bonuses as display text.
 */
using System;

// 钻石实体 钻石由加钻石弹框提供购买
public class Diamond
{
    private float price;   // 钻石价格
    private int addQty;     // 钻石数量

    private int pId;     // piPay用到

    private float subjoinQty;  // 额外赠送道具

    private int subjoinShield;  // 额外赠送护盾
    private int subjoinBomb;    // 额外赠送炸弹

    public enum Type
    {
        SMALL,
        MEDIUM,
        LARGE
    }

    public Diamond(Type t)
    {
        // SMALL gives 60 for 6 with no bonus items; MEDIUM gives 150 for 15 plus 3 shields and 3
        // skills; LARGE gives 300 for 30 plus 10 of each. Any other Type value is logged and
        // leaves every field at zero.
        if (t == Type.SMALL)
        {
            addQty = 60;
            price = 6;
            subjoinQty = 0;
            this.pId = 2;
        }
        else if (t == Type.MEDIUM)
        {
            addQty = 150;
            price = 15;
            subjoinQty = 1;
            subjoinShield = 3;
            subjoinBomb = 3;
            this.pId = 3;
        }
        else if (t == Type.LARGE)
        {
            addQty = 300;
            price = 30;
            subjoinQty = 1;
            subjoinShield = 10;
            subjoinBomb = 10;
            this.pId = 4;
        }
        else
        {
            KXDebug.LogError("没有该类型的钻石包");
        }
    }

    public float Price
    {
        get { return price; }
    }

    public int AddQty
    {
        get { return addQty; }
    }

    public float SubjoinQty
    {
        get { return subjoinQty; }
    }

    public int SubjoinShield
    {
        get { return subjoinShield; }
        set { subjoinShield = value; }
    }

    public int SubjoinBomb
    {
        get { return subjoinBomb; }
        set { subjoinBomb = value; }
    }

    public int PId
    {
        get { return pId; }
        set { pId = value; }
    }

    public string SubjoinString()
    {
        // Bracketed hex colour tags wrap the numbers. For example, MEDIUM yields
        // 护盾[ffff00]+3,[ffffff]技能[ffff00]+3 and SMALL yields an empty string, while bombs alone
        // would start with a comma.
        string buySubjoinString = string.Empty;
        if (subjoinShield > 0)
        {
            buySubjoinString = "护盾[ffff00]+" + subjoinShield;
        }
        if (subjoinBomb > 0)
        {
            buySubjoinString = buySubjoinString + ",[ffffff]技能[ffff00]+" + subjoinBomb;
        }
        return buySubjoinString;
    }
}
