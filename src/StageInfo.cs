/*
 * One story stage from StageInfoEasy/Normal/Hard.csv. The columns, in order: StageID, ChapterID,
 * StageName, Brief, StageBg, StageDiffLv, SuggestCf, RequiredStamina, ExpAccquired, PortraitID,
 * PosX, PosY, IsAvailable (non-zero = open). StageContainer fills the run-time fields
 * (SDifficulty, IsLastStage, MinSID, Result) after loading.
 */
public class StageInfo : IResolver
{
	public StageInfo() { }

	/// <summary>
	/// 1-based; the stage lists are indexed by StageID - 1.
	/// </summary>
	public int StageID { get; set; }

	/// <summary>
	/// Rows must be sorted by chapter; chapter 0 gives no experience.
	/// </summary>
	public int ChapterID { get; set; }

	public string StageName { get; set; }

	public string Brief { get; set; }

	/// <summary>
	/// Background texture name under Resources/Background.
	/// </summary>
	public string StageBg { get; set; }

	/// <summary>
	/// Row (1-based) of EnemyAtk/EnemyDef/EnemyHP.csv used for this stage's enemies.
	/// </summary>
	public int StageDiffLv { get; set; }

	public int SuggestCf { get; set; }

	public int RequiredStamina { get; set; }

	public int ExpAccquired { get; set; }

	/// <summary>
	/// Above 0 marks a boss stage.
	/// </summary>
	public int PortraitID { get; set; }

	public float PosX { get; set; }

	public float PosY { get; set; }

	public bool IsAvailable { get; set; }

	public StageDifficulty SDifficulty { get; set; }

	public StageResult Result { get; set; }

	public bool IsLastStage { get; set; }

	/// <summary>
	/// The stage's number inside its chapter, starting at 1.
	/// </summary>
	public int MinSID { get; set; }

	public IResolver onLoadCsvToObject(string[] values)
	{
		int i = 0;
		StageInfo si = new StageInfo();
		si.StageID = int.Parse(values[i++]);
		si.ChapterID = int.Parse(values[i++]);
		si.StageName = values[i++];
		si.Brief = values[i++];
		si.StageBg = values[i++];
		si.StageDiffLv = int.Parse(values[i++]);
		si.SuggestCf = int.Parse(values[i++]);
		si.RequiredStamina = int.Parse(values[i++]);
		si.ExpAccquired = int.Parse(values[i++]);
		si.PortraitID = int.Parse(values[i++]);
		si.PosX = float.Parse(values[i++]);
		si.PosY = float.Parse(values[i++]);
		si.IsAvailable = int.Parse(values[i++]) != 0 ? true : false;
		return si;
	}
}
