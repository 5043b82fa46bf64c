/*
 * Renders one gift bag entry from a BigGiftBag. A free bag gets a fixed background sprite and any
 * other bag uses its own SpriteName, while the hot tag follows IsHot.
 */
using Lang;
using UnityEngine;

/// <summary>
/// 礼包项
/// </summary>
public class KXGiftbagitem : KXItemUI
{
	public UISprite BgSprite; 	//背景
	public UISprite ItemSprite; //道具
	public UILabel ItemText; //显示的文字
	public UISprite QtySprite; //显示数量的底框

	public GameObject HotTag;  //热门标识

	private BigGiftBag giftData;
	public BigGiftBag GiftData {
		get{ return this.giftData; }
	}

	public void SetBigGiftBag(BigGiftBag b)
	{
		//直接切换免费
		if (b.IsFree) {
			if (this.BgSprite != null && b != null) 
			{
				Game.Singleton.SetSpriteName(BgSprite, "FreeGift_BG");
			}
		}
		else
		{
			if (this.BgSprite != null && b != null) 
			{
				Game.Singleton.SetSpriteName(this.BgSprite, b.SpriteName);
			}
		}

		// The item sprite, text and quantity frame all receive IsFree as their active flag,
		// together; ItemText and QtySprite must be assigned whenever ItemSprite is.
		if(this.ItemSprite != null)
		{
			this.SetGOActive(this.ItemSprite.gameObject,b.IsFree);
			this.SetGOActive(this.ItemText.gameObject,b.IsFree);
			this.SetGOActive(this.QtySprite.gameObject,b.IsFree);
		}

		this.SetGOActive(this.HotTag, b.IsHot);

		this.giftData = b;
	}
}
