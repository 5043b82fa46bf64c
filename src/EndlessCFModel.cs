// 无尽试练匹配副本战力
public class EndlessCFModel : IResolver
{
    public EndlessCFModel()
    {
    }
    #region IResolver 成员

    public int stageDiffLv;

    public int suggestCF;

    /// <summary>
    /// Reads column 0 as the stage difficulty level and column 1 as the suggested combat power; any
    /// further columns are ignored.
    /// </summary>
    public IResolver onLoadCsvToObject(string[] values)
    {
        return new EndlessCFModel()
        {
            stageDiffLv = int.Parse(values[0]),
            suggestCF = int.Parse(values[1])
        };
    }
    #endregion
}
