/*
 * Summons a black hole and configures it after a short delay. SpellCast places the preloaded
 * object at a point midway across the visible area, then installs ApplyDelay as mCurAction.
 * ApplyDelay counts Timer past 0.5 seconds, then pushes Duration, HitRange, faction and force into
 * the BlackHole and initialises it.
 */
using UnityEngine;
using LitJson;


public class HXSM_Boom_BlackHole : SuperMan_Boom
{
    [Tooltip("黑洞持续时间")]
    public float Duration = 6.5f;

    [Tooltip("伤害区域")]
    public float HitRange = 1.7f;

    
    private BlackHole mBlackHole;

    public HXSM_Boom_BlackHole(Actor actor, string shot) : base(actor, shot)
    {
    }
    
    private float TimeDt;
    private float Timer;
    private void ApplyDelay(float dt)
    {
        Timer += dt;
        if (Timer > 0.5f)
        {
            mBlackHole.Duration = Duration;
            mBlackHole.HitRange = HitRange;
            mBlackHole.SetFactionId(Owner.FactionId);
            mBlackHole.SetForce(Force);
            mBlackHole.Initialize();
            // Clearing mCurAction right after Initialize uninstalls ApplyDelay, so configuration
            // happens once per cast. SpellCast resets Timer for the next cast.
            mCurAction = null;
        }
    }

    public override void SpellCast()
    {
        base.SpellCast();
        Timer = 0;
        //玩家与屏幕中间偏上的位置召唤黑洞
        var playerPos = Camera.main.ScreenToWorldPoint(Vector3.zero);        //获取屏幕左下角的坐标
        // For example, a bottom-left world x of -5 and a SceneWidth of 5 give a centre x of 0.
        float SafeCenterW = playerPos.x + (Game.SceneWidth - playerPos.x) / 2;        //中心点位置的宽度
        float SafeCenterH = playerPos.z + (Game.SceneHeight - Game.SceneZero.y) / 2;      //中心点位置的高度
        Spawn(new Vector3(SafeCenterW, 0, SafeCenterH));
        mCurAction = ApplyDelay;
    }
    
    private void Spawn(Vector3 position)
    {
        var fetchedItem = GameScene.Singleton.PreloadStuff.FetchPreloadedItem("Armor/" + shot, AssetsManager.ResType.Projectile);

        fetchedItem.SetActive(true);
        fetchedItem.transform.position = position;
        fetchedItem.transform.rotation = Owner.transform.rotation;

        //extra info setting
        mBlackHole = fetchedItem.GetComponent<BlackHole>();
    }
}
