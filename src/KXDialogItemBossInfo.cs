/*
 * Fills the boss detail dialog from a BossConfig plus the caller's current weapon name and power
 * strings: name sprite, difficulty, suggested power, entry cost icon and amount, and reward icon
 * and amount. A null config leaves every field as it was.
 */
using UnityEngine;
using System.Collections.Generic;

public class KXDialogItemBossInfo : KXUI {

    public UISprite BossNameSprite;
    public UILabel CurrentArmorNameLabel;
    public UILabel CurrentArmorPMLabel;
    public UILabel DiffLabel;
    public UILabel SuggestCFLabel;
    public UISprite ConsumeIconSprite;
    public UILabel ConsumeQtyLabel;
    public UISprite RewardIconSprite;
    public UILabel RewardQtyLabel;
    public UITexture BossIconTexture;

    private Dictionary<string, Texture> bossDict = new Dictionary<string, Texture>();

    public void SetBossInfo(BossConfig b, string cArmorName, string cPM)
    {
        if (b != null)
        {
            // 设置名称图片
            Game.Singleton.SetSpriteName(BossNameSprite, "BossName_" + b.SpriteNameEnd);

            // 当前武器名称和攻击力
            CurrentArmorNameLabel.text = cArmorName;
            CurrentArmorPMLabel.text = cPM;

            // 难易度
            string diffStr = "普通";
            // Diff 2 gives the red master label, 1 the purple elite label, and any other value the
            // cyan normal label, so the initial value is always replaced.
            if (b.Diff == 2)
            {
                diffStr = "[FF0000]大师";
            }
            else if (b.Diff == 1)
            {
                diffStr = "[B05BFF]精英";
            }
            else
            {
                diffStr = "[00EAFF]普通";
            }
            DiffLabel.text = diffStr;

            // 建议战力
            SuggestCFLabel.text = b.SuggestCF.ToString();

            // 消费资源类型和数量
            Game.Singleton.SetSpriteName(ConsumeIconSprite, ResourceNameUtil.BuildPurchaseID(b.ExpenseType));
            // The cost icon name is built from ExpenseType with BuildPurchaseID, while the reward
            // icon below uses BuildResourceName with ResourceDetail.ICON.
            ConsumeQtyLabel.text = b.ExpenseCost.ToString();

            // 奖励资源图片和数量
            Game.Singleton.SetSpriteName(RewardIconSprite, ResourceNameUtil.BuildResourceName(b.RewardItem, ResourceDetail.ICON));
            RewardQtyLabel.text = b.RewardQty.ToString();
        }
        else 
        {
            return;
        }
    }
}
