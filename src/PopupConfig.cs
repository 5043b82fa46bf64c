/*
 * One gift pop-up of the channel file KXZJ_<cid>_<version>.csv. Columns, in order: Id (1-6 lobby
 * locations, 14 vip, 15 shop), Enabled (0/1), PackageList (product ids joined by '|'),
 * PopSequence (0 = show one bag only), CloseStyle (0 close at once, 1 after 3 s), ClickRect
 * (1, 2 or other tap area), IsFinger (0/1), IsNeedMatchOperator (0/1).
 */
using System.Collections.Generic;

public class PopupConfig : IResolver
{
	public PopupConfig() { }

	public int Id { get; set; }

	public bool Enabled { get; set; }

	private List<int> packageList = new List<int>();
	public List<int> PackageList
	{
		get { return packageList; }
	}

	public int PopSequence { get; set; }

	public int CloseStyle { get; set; }

	public int ClickRect { get; set; }

	public bool IsFinger { get; set; }

	public bool IsNeedMatchOperator { get; set; }

	/// <summary>
	/// Switches the pop-up off when none of its bags can still be bought (unknown product or no
	/// purchases left).
	/// </summary>
	public void Filter()
	{
		bool canBuy = false;
		foreach (int productId in packageList)
		{
			BigGiftBag b = BigGiftBag.GetGiftByProductId(productId);
			if (b != null && b.CanBuyCount != 0)
			{
				canBuy = true;
				break;
			}
		}
		if (!canBuy)
		{
			Enabled = false;
		}
	}

	public IResolver onLoadCsvToObject(string[] values)
	{
		int i = 0;
		PopupConfig p = new PopupConfig();
		p.Id = int.Parse(values[i++]);
		p.Enabled = int.Parse(values[i++]) != 0 ? true : false;
		// Empty segments are skipped, so "" gives an empty list.
		foreach (string s in values[i++].Split('|'))
		{
			if (!StringUtil.IsNull(s))
			{
				p.PackageList.Add(int.Parse(s));
			}
		}
		p.PopSequence = int.Parse(values[i++]);
		p.CloseStyle = int.Parse(values[i++]);
		p.ClickRect = int.Parse(values[i++]);
		p.IsFinger = int.Parse(values[i++]) != 0 ? true : false;
		p.IsNeedMatchOperator = int.Parse(values[i++]) != 0 ? true : false;
		return p;
	}
}
