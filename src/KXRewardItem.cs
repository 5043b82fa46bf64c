/*
 * Shows one reward: an icon set from an item ID or from a raw sprite name, a quantity text, and an
 * optional level label. ResetAlpha zeroes the panel alpha when a panel is assigned.
 */
using UnityEngine;

/// <summary>
/// 显示 回报
/// </summary>
public class KXRewardItem : KXItemUI {

    public UIPanel UP;


    //经验
    //排名等
    public UILabel Level; 
    //资源背景
	public UISprite RewardBg;
    //信息
	public UILabel RewardInfo; 
    //道具图标
	public UISprite RewardUISprite; 
	

	public void  SetLevel(string level) {
		if (Level != null) {
			// The label is switched on the first time a level is set, and a missing label is
			// ignored.
			if(!Level.gameObject.activeSelf)
			{
				Level.gameObject.SetActive(true);
			}
			Level.text = level;
		}
	}

	public void  SetReward(RewardModel r) {
		// The quantity gets an NGUI color tag, so 5 becomes [ffff00]5.
		SetItemContent (r.ItemId);
		SetText ("[ffff00]" + r.Qty);
	}
	
	public void  SetText(string text) {
		RewardInfo.text = text;
	}
	
	public void  SetItemContent(int itemID) {
		Game.Singleton.SetSpriteName(RewardUISprite,ResourceNameUtil.BuildResourceName(itemID, ResourceDetail.ICON));
	}
	
	public void  SetItemContent(string spriteName) {
		Game.Singleton.SetSpriteName(RewardUISprite,spriteName);
	}

    /// <summary>
    /// 动画前隐藏
    /// </summary>
    public void ResetAlpha()
    {
        if (UP != null)
            UP.alpha = 0;
    }

}
