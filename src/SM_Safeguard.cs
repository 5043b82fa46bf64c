/*
 * Makes the hero invincible and clears enemy bullets around it. On cast it sets the invincible
 * flag and collects every collider within a 20-unit sphere of the hero. Each projectile of another
 * faction gets an item prefab and an explosion effect spawned at its position, and is then
 * destroyed.
 */
using UnityEngine;
public class SM_Safeguard : Ability
{
    public SM_Safeguard(Actor actor, string shot)
        : base(actor, shot)
    {

    }

    public override void SpellCast()
    {
        base.SpellCast();

        SuperMan superMan = Owner as SuperMan;
        superMan.Invincible = true;
        Collider[] colliderArray = Physics.OverlapSphere(superMan.transform.position, 20f);
        if (colliderArray.Length > 0)
        {
            for (int i = 0; i < colliderArray.Length; i++)
            {
                Projectile mProjectile = colliderArray[i].GetComponent<Projectile>();
                // Colliders without a Projectile component are skipped, and the hero's own bullets
                // are kept.
                if (mProjectile != null && mProjectile.FactionId != superMan.FactionId)
                {
                    GameObject mCoinEff = AssetsManager.Singleton.LoadGameObjectByResType("Item_Prefab_10009", AssetsManager.RestType2PathName(AssetsManager.ResType.Item), AssetsManager.ResType.Item, true, false);
                    mCoinEff.transform.position = mProjectile.transform.position;

                    GameObject eff = AssetsManager.Singleton.LoadGameObjectByResType("BulletExplosion", AssetsManager.RestType2PathName(AssetsManager.ResType.Effect), AssetsManager.ResType.Effect, true, false);
                    SpecialEffect specialEff = eff.GetComponent<SpecialEffect>();
                    if (specialEff != null)
                    {
                        specialEff.PrefabName = "BulletExplosion";
                        specialEff.Initialize();

                    }

                    eff.transform.position = mProjectile.transform.position;
                    mProjectile.Destroy();
                }
            }
            // This check runs only when the sphere found at least one collider; a hero at zero or
            // less health is set back to 1.
            if (superMan.HP <= 0f)
            {
                superMan.SetHP(1);
            }
        }
    }
}
