/*
 * Shows one daily sign-in slot. setGift stores the SignModel, and UpdateStatus builds every sprite
 * name from a status suffix and fills in the reward. Taken marks the slot taken and writes two
 * PlayerPrefs flags.
 */
using System;
using UnityEngine;
/// <summary>
/// KX签到. item
/// </summary>
public class KXSignItem : KXUI
{
	public const string ACTIVE = "_active";
	public const string LOCKED = "_locked";
	public const string TAKEN = "_taken";
	
	public KXRewardItem KXRewardItemUI;
    private int Day;
	public UISprite BoxSprite; 
	public UISprite DayTextSprite;
	public UISprite DayNumSprite; 
	public GameObject MarkReward;
	
	public SignModel SignModel;

	public void  UpdateStatus(String status) {
		Game.Singleton.SetSpriteName (DayTextSprite, "day" + status);
		Game.Singleton.SetSpriteName (BoxSprite, "box" + status);
		// For day 3 with ACTIVE the number sprite is day3_num_active; SignModel must be set first.
		Game.Singleton.SetSpriteName (DayNumSprite, "day" + SignModel.day + "_num" + status);
		KXRewardItemUI.SetItemContent (SignModel.itemId);
		KXRewardItemUI.SetText ((status.Equals (ACTIVE) ? "[ffff00]" : "[ffffff]") + SignModel.qty);
		MarkReward.SetActive (status.Equals (TAKEN));
	}

	public void  setGift(SignModel signModel) {
		this.SignModel = signModel;
	}

	public void  Taken() {
		UpdateStatus (TAKEN);
		PlayerPrefs.SetInt("isSign",1);
        PlayerPrefs.SetInt("lucky_draw_one", 0);
	}
}
