/*
 * Redeems a gift code by finding it in the gift card table, granting each of its rewards and
 * building a coloured message to show the player.
 */
using System;
using System.Collections;

using CsvHelper;

public class GiftCardContainer : DataLoder {

	private ArrayList giftCardList;
	private string rewardTips;

	public GiftCardContainer(){	}

	public string RewardTips {
		get {
			return rewardTips;
		}
	}

	#region DataLoder implementation
	public void Load ()
	{
		giftCardList = CsvMgr.GetInstance().CsvParserCollection["GiftCardList.csv"] as ArrayList;
	}
	#endregion

	public bool IsExist(int giftId){
		if(giftCardList == null){
			return false;
		}
		// RewardTips is rebuilt on each match and keeps its old text when no code matches.
		foreach(GiftCard gift in giftCardList){
			if(gift.GiftCardNo == giftId){
				rewardTips = "[ffff00]兑换成功!\n";
				for(int i = 0,iMax = gift.RewardList.Count;i < iMax;i++){
					RewardModel reward = gift.RewardList[i];
					string name = KXMaterial.GetName(reward.ItemId);
					//获得的不是道具，则是护甲
					if(string.IsNullOrEmpty(name)){
						int id = reward.ItemId;

						// A reward without an item name is routed by the first digit of its id. An
						// id starting with 1 buys a character and takes its armor's name, and one
						// starting with 7 buys a pet; any other id grants nothing and leaves the
						// name empty.
						if(id.ToString().StartsWith("1")){
							GameData.Singleton.GangContainer.PurchaseGang(reward.ItemId);
							name = GameData.Singleton.GangContainer.GetGangById(reward.ItemId).ArmorM.Name;
						}else if(id.ToString().StartsWith("7")){
							GameData.Singleton.GangContainer.PurchasePet(reward.ItemId);
							name = GameData.Singleton.GangContainer.GetPetById(reward.ItemId).Name;
						}


					}else{
						GameData.Singleton.MaterialPackage.CheckGoods(reward,"兑换码 : " + giftId + "获得");
					}

					// Entries are joined by commas with none after the last, so two rewards give
					// "A x2,B x1" between the colour tags.
					if(i == iMax - 1){
						rewardTips += "[ffffff]" + name + "[ffff00] x" + reward.Qty;
					}else{
						rewardTips += "[ffffff]" + name + "[ffff00] x" + reward.Qty + ",";
					}

				}
				return true;
			}
		}
		return false;
	}

}
