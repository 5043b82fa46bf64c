/*
 * One day of the daily sign-in from Sign.csv. Columns, in order: day, itemId, qty, name.
 */
public class SignModel : IResolver
{
	public SignModel() { }

	public int day;
	public int itemId;
	public int qty;
	public string name;

	public IResolver onLoadCsvToObject(string[] values)
	{
		int i = 0;
		return new SignModel()
		{
			day = int.Parse(values[i++]),
			itemId = int.Parse(values[i++]),
			qty = int.Parse(values[i++]),
			name = values[i++]
		};
	}
}
