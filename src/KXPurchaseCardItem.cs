/*
 * Sets up one shop row for either a Diamond or a Coin offer. SetDiamond and SetCoin choose the
 * icon, the button sprite, the visible price label and the amount text, and they keep the offer in
 * o. Purchase then passes this row to KXUIdelegate, so the handler can read o.
 */
using UnityEngine;

/// <summary>
/// 购买卡的条目
/// </summary>
public class KXPurchaseCardItem : KXItemUI {

	public UISprite ObjectSprite;
	public UILabel FirstText;
	public UILabel SecondText;
	public UILabel ThirdlyText;
	public UILabel DiamondPriceLabel;
	public UILabel CoinPriceLabel;
	public UISprite PurchaseBtn;
	public GameObject ExpGo;
	public KXButton kxButton;

	private int PurchaseBtnY1 = 0;
	private int PurchaseBtnY2= -21;
	
	public void SetExp(Exp exp)
	{
		
	}
	
	/// <summary>
	/// Holds whichever offer SetDiamond or SetCoin stored last; callers must cast it back.
	/// </summary>
	public object o;
	
	public void SetDiamond(Diamond d)
	{
		o = d;
		Game.Singleton.SetSpriteName(ObjectSprite,ResourceNameUtil.BuildResourceName(10007, ResourceDetail.ICON));
        Game.Singleton.SetSpriteName(PurchaseBtn, "btn_Purchase_WS");
		this.SetGOActive(this.DiamondPriceLabel.gameObject,true);
		this.SetGOActive(this.CoinPriceLabel.gameObject,false);
		this.kxButton.buttonName = "购买" + d.AddQty + "钻石";
	
		// With an extra quantity the row reads base amount, a gift line and the extra amount;
		// without it only SecondText shows, holding the base amount.
		if(d.SubjoinQty > 0)
		{
			this.SetGOActive(FirstText.gameObject,true);
			this.SetGOActive(ThirdlyText.gameObject,true);
			
			FirstText.text = "[ffff00]" + d.AddQty.ToString() + "[ffffff]钻石";
			SecondText.text = "[00c6ff]赠送";
			ThirdlyText.text = d.SubjoinString();
		}
		else
		{
			this.SetGOActive(FirstText.gameObject,false);
			SecondText.text = "[ffff00]" + d.AddQty.ToString() + "[ffffff]钻石";
			this.SetGOActive(ThirdlyText.gameObject,false);
		}
		// The F format uses the culture's default decimal digits, so a price of 6 shows as ¥6.00
		// where that default is two.
		DiamondPriceLabel.text = "¥" + string.Format("{0:F}",d.Price);
	}
	
	public void SetCoin(Coin c)
	{
		o = c;
		Game.Singleton.SetSpriteName(ObjectSprite,ResourceNameUtil.BuildResourceName(10003, ResourceDetail.ICON));
        Game.Singleton.SetSpriteName(PurchaseBtn, "btn_Exchange_W");
		this.SetGOActive(this.DiamondPriceLabel.gameObject,false);
		this.SetGOActive(this.CoinPriceLabel.gameObject,true);
		this.kxButton.buttonName = "兑换" + c.AddQty + "金币";


		if(c.SubjoinQty > 0)
		{
			this.SetGOActive(FirstText.gameObject,true);
			this.SetGOActive(ThirdlyText.gameObject,true);
			FirstText.text = "[ffff00]" + c.AddQty.ToString() + "[ffffff]金币";
			SecondText.text = "[00c6ff]赠送";
			ThirdlyText.text = "[ffff00]" + c.SubjoinQty.ToString() + "[ffffff]金币";
		}
		else
		{
			this.SetGOActive(FirstText.gameObject,false);
			SecondText.text = "[ffff00]" + c.AddQty.ToString() + "[ffffff]金币";
			this.SetGOActive(ThirdlyText.gameObject,false);
		}
		// Coin prices show as a bare number with no currency sign.
		CoinPriceLabel.text = c.Price.ToString();
	}
	
	private void SetButtonPosition(float y)
	{
		this.PurchaseBtn.transform.localPosition = new Vector3(this.PurchaseBtn.transform.localPosition.x, y,this.PurchaseBtn.transform.localPosition.z);
	}
	
	/// <summary>
	/// 购买
	/// </summary>
	public void  Purchase() {
		
		if(KXUIdelegate != null)
		{
			// Passes the row itself rather than the offer, unlike KXExpCard, which passes its Exp.
			KXUIdelegate(this);
		}
	
	}
	public void RefershQtyUI()
	{
		
	}
}
