/*
 * One row of WaveInfoEasy/Normal/Hard.csv: the bonus items dropped in one wave of one stage.
 * Columns, in order: stageID, waveID, bonusItem01, itemQty01, bonusItem02, itemQty02,
 * bonusItem03, itemQty03.
 */
public class WaveItemInfo : IResolver
{
	public WaveItemInfo() { }

	public int stageID;
	public int waveID;
	public int bonusItem01;
	public int itemQty01;
	public int bonusItem02;
	public int itemQty02;
	public int bonusItem03;
	public int itemQty03;

	public IResolver onLoadCsvToObject(string[] values)
	{
		int i = 0;
		return new WaveItemInfo()
		{
			stageID = int.Parse(values[i++]),
			waveID = int.Parse(values[i++]),
			bonusItem01 = int.Parse(values[i++]),
			itemQty01 = int.Parse(values[i++]),
			bonusItem02 = int.Parse(values[i++]),
			itemQty02 = int.Parse(values[i++]),
			bonusItem03 = int.Parse(values[i++]),
			itemQty03 = int.Parse(values[i++])
		};
	}
}
