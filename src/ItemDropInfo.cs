/// <summary>
/// Up to three bonus items (item id and quantity) an aircraft drops when it is killed.
/// </summary>
public class ItemDropInfo
{
    public int mBonusItem01;
    public int mBonusItem02;
    public int mBonusItem03;
    public int mItemQty01;
    public int mItemQty02;
    public int mItemQty03;
}
