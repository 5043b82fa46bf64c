/*
 * A stage's saved battle record: one row of the battle_result_easy/normal/hard tables. Columns
 * is the table's column list, in the order StageContainer reads a row back.
 */
public class StageResult
{
	public StageResult() { }

	public static string[] Columns = new string[] {
		"StageID",
		"StageTotalCoin",
		"StageTotalDistance",
		"StageTotalTime",
		"StageTotalKill",
		"StageTotalDeath",
		"StageTotalResurrect",
		"StageTotalRescue",
		"StageTotalShieldConsumed",
		"StageTotalBombConsumed",
		"StageTotalBerserk",
		"StageTotalHit",
		"StageReplayed",
		"StageBestScore",
		"StageBestTime",
		"StageBestMaxCombo",
		"StageBestStars"
	};

	public int StageID;
	public int StageTotalCoin;
	public double StageTotalDistance;
	public double StageTotalTime;
	public int StageTotalKill;
	public int StageTotalDeath;
	public int StageTotalResurrect;
	public int StageTotalRescue;
	public int StageTotalShieldConsumed;
	public int StageTotalBombConsumed;
	public int StageTotalBerserk;
	public int StageTotalHit;
	public int StageReplayed;
	public int StageBestScore;
	public double StageBestTime;
	public int StageBestMaxCombo;
	public int StageBestStars;

	/// <summary>
	/// The values in Columns order, each wrapped in single quotes for the DbAccess helpers.
	/// </summary>
	public string[] GetColumnsValues()
	{
		string[] o = new string[] {
			StageID.ToString(),
			StageTotalCoin.ToString(),
			StageTotalDistance.ToString(),
			StageTotalTime.ToString(),
			StageTotalKill.ToString(),
			StageTotalDeath.ToString(),
			StageTotalResurrect.ToString(),
			StageTotalRescue.ToString(),
			StageTotalShieldConsumed.ToString(),
			StageTotalBombConsumed.ToString(),
			StageTotalBerserk.ToString(),
			StageTotalHit.ToString(),
			StageReplayed.ToString(),
			StageBestScore.ToString(),
			StageBestTime.ToString(),
			StageBestMaxCombo.ToString(),
			StageBestStars.ToString()
		};
		for (int i = 0; i < o.Length; i++)
		{
			o[i] = "'" + o[i] + "'";
		}
		return o;
	}
}
