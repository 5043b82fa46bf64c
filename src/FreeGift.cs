/*
 * Gift item that drops its HP to zero at Start when its Pid matches no popup config.
 */
using UnityEngine;

public class FreeGift : Item{
	
	public int Pid;
	
	public 	FreeGift()
	{
	}
	
	public override Item.ItemType GetItemType()
	{
		return Item.ItemType.Gift;
	}	
	
	void Start()
	{
		
		PopupConfig pC = GameData.Singleton.PopContainer.GetPCById(Pid);
			
		if(pC == null)
		{
			SetHP(0);
			return;
		}
		
	}
}
