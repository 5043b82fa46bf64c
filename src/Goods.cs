// 商品配置表读取数据实体
public class Goods
{
    /// <summary>
    /// Has no fields, so the constructor does no work and every instance is alike.
    /// </summary>
    public Goods()
    {
    }
}
