/*
 * Shows one experience card. setExp fills the icon, quantity, name and bonus labels from an Exp
 * and keeps that Exp for mExp. Click hands the stored Exp to KXUIdelegate, and SetState swaps the
 * background between the selected and normal sprites.
 */
using UnityEngine;

/// <summary>
/// Kx exp card.
/// </summary>
public class KXExpCard : KXItemUI
{
	public UISprite BgSprite;
	public UISprite ExpCardIconSprite;
	public UILabel ExpCardQtyLabel;
	public UILabel ExpCardNameLabel;
	public UILabel ExpValueLabel;

	private Exp exp;

	private const string NORMAL_BG = "UpgradeCard_info_BG_";
	private const string SELECT_BG = "UpgradeCard_info_BG_selected";


	public Exp mExp
	{
		get { return exp; }
	}

	public void setExp(Exp exp)
	{
		this.exp = exp;
		Game.Singleton.SetSpriteName(this.ExpCardIconSprite, ResourceNameUtil.BuildResourceName(exp.Id, ResourceDetail.ICON));
		this.ExpCardQtyLabel.text = exp.Qty.ToString();
		this.ExpCardNameLabel.text = exp.Name;
		// The int cast drops any fraction, so an ExpValue of 12.7 shows as +12.
		this.ExpValueLabel.text = "+" + (int)exp.ExpValue;
	}

	public void Click()
	{
		if(KXUIdelegate != null)
		{
			KXUIdelegate(this.exp);
		}
	}

	public void SetState(bool state)
	{
		if (state) {
			Game.Singleton.SetSpriteName(this.BgSprite, SELECT_BG);
		} else {
			Game.Singleton.SetSpriteName(this.BgSprite,NORMAL_BG);
		}
	}
}
