// 敌人配置表读取数据实体
public class EnemyModel : CombatantUnit, IResolver
{
    public EnemyModel()
    {
    }
    private string csvName;

    /// <summary>
    /// 需要解析的值
    /// </summary>
    private float[] values;

    public EnemyModel(string csvName)
    {
        this.csvName = csvName;
    }
    public string CsvName
    {
        get { return csvName; }
        set { csvName = value; }
    }
    public float[] Values
    {
        get { return values; }
        set { values = value; }
    }
    #region IResolver 成员

    public IResolver onLoadCsvToObject(string[] values)
    {
        // The new instance inherits this loader's csvName, so one EnemyModel built with a name
        // acts as a parser whose rows all carry that name.
        EnemyModel enemyModel = new EnemyModel(this.csvName);
        // A null or empty row gives a model whose Values stays null; otherwise every cell must
        // parse as a float and is kept in column order.
        if (values != null && values.Length > 0)
        {
            enemyModel.values = new float[values.Length];
            int i = 0;
            foreach (string s in values)
            {
                enemyModel.values[i] = float.Parse(s);
                i++;
            }
        }
        return enemyModel;
    }
    #endregion
}
