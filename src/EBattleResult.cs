/// <summary>
/// The battle status before any battle has ended.
/// </summary>
public static class EBattleResult {
	public const BattleResultModel.Status EBattleResult_None = BattleResultModel.Status.Normal;
}
