/*
 * One prize of a draw (Reward.csv for the battle-result cards, LuckyDraw.csv for the treasure
 * hunt), also used for the rewards of a gift card. Columns, in order: GroupId (1001 low, 2001 mid,
 * 3001 vip), ItemId, Weight (share of its group's draws), Name, Qty, QtyPerLevel, QtyPerStage.
 * countQtyFormula recomputes Qty from the row's base quantity, so repeated draws do not add up.
 */
public class RewardModel : IResolver
{
	private int baseQty;
	private float qtyPerLevel;
	private float qtyPerStage;

	public RewardModel() { }

	public RewardModel(int itemId, int qty)
	{
		ItemId = itemId;
		Qty = qty;
		baseQty = qty;
	}

	public RewardModel(int groupId, int itemId, int weight, string name, int qty)
	{
		GroupId = groupId;
		ItemId = itemId;
		Weight = weight;
		Name = name;
		Qty = qty;
		baseQty = qty;
	}

	public int GroupId { get; set; }

	public int ItemId { get; set; }

	/// <summary>
	/// A double, because LotteryUtil unboxes every weight as double.
	/// </summary>
	public double Weight { get; set; }

	public string Name { get; set; }

	public int Qty { get; set; }

	/// <summary>
	/// Qty = base quantity + QtyPerLevel x armor level + QtyPerStage x stage id (rounded down).
	/// </summary>
	public void countQtyFormula(int level, int stage)
	{
		Qty = baseQty + (int)(qtyPerLevel * level + qtyPerStage * stage);
	}

	public IResolver onLoadCsvToObject(string[] values)
	{
		int i = 0;
		RewardModel r = new RewardModel();
		r.GroupId = int.Parse(values[i++]);
		r.ItemId = int.Parse(values[i++]);
		r.Weight = double.Parse(values[i++]);
		r.Name = values[i++];
		r.Qty = int.Parse(values[i++]);
		r.baseQty = r.Qty;
		r.qtyPerLevel = float.Parse(values[i++]);
		r.qtyPerStage = float.Parse(values[i++]);
		return r;
	}
}
