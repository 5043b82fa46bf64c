/*
 * Launches a single penetrating projectile from a point centred across the visible area, with its
 * speed and acceleration taken from InitialVeloc and acc.
 */
using UnityEngine;

public class SuperTekken : SuperMan_Boom
{
    [Tooltip("子弹初始速度")]
    public float InitialVeloc = 8f;

    [Tooltip("子弹运行的加速度")]
    public float acc = 1f;
    
    public SuperTekken(Actor actor, string shot) : base(actor, shot)
    {
    }

    public override void SpellCast()
    {
        base.SpellCast();
        Spawn();
    }

    private void Spawn()
    {
        var fetchedItem = GameScene.Singleton.PreloadStuff.FetchPreloadedItem("Armor/" + shot, AssetsManager.ResType.Projectile);

        fetchedItem.SetActive(true);

        var playerPos = Camera.main.ScreenToWorldPoint(Vector3.zero);        //获取屏幕左下角的坐标
        // The x lies halfway between the screen's bottom-left world x and SceneWidth. The z is
        // that corner's world z, and the height is 0.2 above the owner.
        float SafeCenterW = playerPos.x + (Game.SceneWidth - playerPos.x) / 2;        //中心点位置的宽度

        fetchedItem.transform.position = new Vector3(SafeCenterW, Owner.transform.position.y + 0.2f, playerPos.z);
        
        //设定炮弹自身参数
        Projectile mProjectile = fetchedItem.GetComponent<Projectile>();
        if (mProjectile != null)
        {
            GameScene.Singleton.OnSpawnProjectile(mProjectile);
            mProjectile.SetLocomotion(InitialVeloc, acc, 1f);

            // PrefabName takes the fetched object's name rather than shot.
            mProjectile.PrefabName = fetchedItem.name;
            mProjectile.FactionId = Owner.FactionId;
            mProjectile.Penetrate = true;
            mProjectile.setForce(Force);
        }
    }
}
