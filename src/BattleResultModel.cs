/// <summary>
/// Plain data holder for one round's results and outcome; every field is public and starts at zero,
/// so BattleStatus starts as Normal because Normal is 0.
/// </summary>
public class BattleResultModel
{
	public Status BattleStatus;
	
	public enum Status
	{
		Normal = 0,
		/// <summary>
		/// Success and Fail take 1 and 2 by counting on from Normal.
		/// </summary>
		Success,
		Fail
	}
	//-------本局结算数据-------
	public int RoundScore;
	public int RoundPetScore;
	public int RoundTotalScore;
	public int RoundCoin;
	public int RoundPetCoin;
	public int RoundTotalCoin;
	public double RoundDistance;
	public double RoundTime;
	public int RoundKill;
	public int RoundDeath;
	public int RoundBossDeath;
	public int RoundResurrect;
	public int RoundRescue;
	public int RoundShieldConsumed;
	public int RoundBombConsumed;
	public int RoundMaxCombo;
	public int RoundBerserkCount;
	public int RoundHitCount;
	public int RoundStars;

}
