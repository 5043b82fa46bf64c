/*
 * List entry for one boss challenge. SetContent shows the boss's suggested power, reward icon and
 * quantity, and picks an unlocked or locked button sprite. BtnClick passes the stored BossConfig
 * to the item's delegate only while the entry is unlocked.
 */
using UnityEngine;

public class KXBossChallengeItem : KXItemUI {

    public  UILabel SuggestCFLabel;
    public  UISprite RewardIconSprite;
    public  UILabel RewardQtyLabel;
    public  UISprite ChallengeBtn;

    private BossConfig bossConfig;
    private bool btnState;

    public void SetContent(BossConfig  b, bool f)
    {
        btnState = f;
        if (b != null)
        {
            this.bossConfig = b;
            // NGUI colour tags: the number is white when ChallengeState is true and red otherwise.
            if (b.ChallengeState)
            {
                this.SuggestCFLabel.text = "[ffffff]" + b.SuggestCF.ToString();
            }
            else 
            {
                this.SuggestCFLabel.text = "[ff0000]" + b.SuggestCF.ToString();
            }

            Game.Singleton.SetSpriteName(this.RewardIconSprite, ResourceNameUtil.BuildResourceName(b.RewardItem, ResourceDetail.ICON));
            this.RewardQtyLabel.text = b.RewardQty.ToString();

            Game.Singleton.SetSpriteName(this.ChallengeBtn, f?"btn_ChallengeBoss_":"btn_ChallengeBoss_locked");
        }
    }

    public void BtnClick()
    {
        if (btnState && KXUIdelegate!=null)
        {
            KXUIdelegate(bossConfig);
        }
    }
}
