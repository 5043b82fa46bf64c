/// <summary>
/// Adds 0.005 plus 0.001 per level above one to the pet owner's health regeneration; level 3 adds
/// 0.007.
/// </summary>
public class PetSkill_72001 : Ability
{
    private SuperMan mSuperMan;
    public PetSkill_72001(Pet actor, string shot) : base( actor, shot)
    {
      
    }

    public override void SpellCast()
    {
        SuperMan owner = (Owner as Pet).Owner;
        owner.RegenHP += 0.005f + (Level - 1) * 0.001f;
    }

 
}
