/*
 * Shows a combatant's front image, sizing the sprite by unit type before setting its name.
 */
using UnityEngine;

public class KXUpgradeItem : MonoBehaviour
{
    public UISprite UISprite;
    
    [HideInInspector]
    public CombatantUnit CUnit;
    
    public void SetData(CombatantUnit cu)
    {
        CUnit = cu;
        string spriteName = cu.Id.ToString();
        // Armor is 512 by 512, superman 160 by 204 and pet 256 by 256. Any other type keeps the
        // current size and uses the bare ID as the sprite name, so ID 42 becomes 42.
        switch (cu.CombatantUnitType)
        {
            case CombatantUnitType.ARMOR:
                this.UISprite.width = 512;
                this.UISprite.height = 512;
                spriteName = ResourceNameUtil.BuildResourceName(cu.Id, ResourceCatelog.ARMOR, ResourceDetail.FRONT);
                break;
            case CombatantUnitType.SUPERMAN:
                this.UISprite.width = 160;
                this.UISprite.height = 204;
                spriteName = ResourceNameUtil.BuildResourceName(cu.Id, ResourceCatelog.SUPERMAN, ResourceDetail.FRONT);
                break;
            case CombatantUnitType.PET:
                this.UISprite.width = 256;
                this.UISprite.height = 256;
                spriteName = ResourceNameUtil.BuildResourceName(cu.Id, ResourceCatelog.PET, ResourceDetail.FRONT);
                break;
        }

        Game.Singleton.SetSpriteName(this.UISprite, spriteName);
        
    }
}
