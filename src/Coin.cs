/// <summary>
/// Holds a price, a base quantity and an extra quantity, all set by the constructor and changeable
/// through properties; Exchange has an empty body.
/// </summary>
public class Coin
{
	private int price;

	private int addQty;
	private int subjoinQty;

	public Coin(int price, int addQty, int subjoinQty)
	{
		this.price = price;
		this.addQty = addQty;
		this.subjoinQty = subjoinQty;
	}

	public int Price {
		get {
			return price;
		}

		set {
			price = value;
		}
	}

	public int AddQty {
		get {
			return addQty;
		}

		set {
			addQty = value;
		}
	}

	public int SubjoinQty {
		get {
			return subjoinQty;
		}

		set {
			subjoinQty = value;
		}
	}

    public void Exchange()
    {
    }

}
