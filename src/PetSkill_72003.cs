/*
 * Raises the pet owner's defence bonus by 0.05 plus 0.005 per level above one, e.g. 0.06 at level
 * 3, then logs the total.
 */
using UnityEngine;
public class PetSkill_72003 : Ability
{
    public PetSkill_72003(Pet actor, string shot)
        : base(actor, shot)
    {

    }
    public override void SpellCast()
    {
        SuperMan owner = (Owner as Pet).Owner;
        owner.DefIncrease += 0.05f + (Level - 1) * 0.005f;
        KXDebug.Log("防御力加成百分比: " + owner.DefIncrease);
    }
}
