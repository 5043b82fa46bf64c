/// <summary>
/// Parses one eight-column row into an enemy setting: enemy id, emitter prefab name, score, then
/// the blue, green, purple, red and yellow stone ids in that order. Each call returns a new
/// instance and leaves the receiver unchanged.
/// </summary>
public class EnemySetting : IResolver
{
    #region IResolver 成员
    public int enemyID;
    public string emitterPrefab;
    public int score;
    public int blue_stoneID;
    public int green_stoneID;
    public int purple_stoneID;
    public int red_stoneID;
    public int yellow_stoneID;
    public IResolver onLoadCsvToObject(string[] values)
    {
        return new EnemySetting()
        {
            enemyID = int.Parse(values[0]),
            emitterPrefab = values[1],
            score = int.Parse(values[2]),
            blue_stoneID = int.Parse(values[3]),
            green_stoneID = int.Parse(values[4]),
            purple_stoneID = int.Parse(values[5]),
            red_stoneID = int.Parse(values[6]),
            yellow_stoneID = int.Parse(values[7])
        };
    }
    #endregion
}
