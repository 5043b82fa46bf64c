/*
 * Raises the pet's own score multiplier through SetMultipleScore by 0.1 plus 0.05 per level above
 * one, e.g. 0.2 at level 3.
 */
using UnityEngine;
public class PetSkill_73001 : Ability
{
    public PetSkill_73001(Pet actor, string shot)
        : base(actor, shot)
    {

    }
    public override void SpellCast()
    {
        Pet pet = Owner as Pet;
        pet.SetMultipleScore(pet.MultipleScore + (0.1f + (Level - 1) * 0.05f));
        KXDebug.Log("积分倍数: " + pet.MultipleScore);
    }
}
