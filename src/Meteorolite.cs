/*
 * Invincible falling hazard. At start it is placed at the player's x with z = Game.SceneHeight (or
 * at x = SceneHeight when there is no player), gets a warning effect attached as a child, and
 * follows the default path. It destroys itself once a lifetime taken from the first emitter's
 * Delay has passed.
 */
using UnityEngine;

public class Meteorolite : Aircraft 
{
    private float mDelay;
    private float mTimeDt;
    private string WarningName = "MissileWarning";

    public Meteorolite()
        : base() 
    {
    
    }
    public override void OnGameInitialize()
    {
        base.OnGameInitialize();
       
      
    }

    public override void OnGameStart()
    {
        SuperMan player = GameScene.Singleton.mSuperMan;
        if (player!=null)
        {
            transform.position = new Vector3(player.transform.position.x,0, Game.SceneHeight);
        }
        else
        {
            transform.position = new Vector3(Game.SceneHeight, 0, 0);
        }
        transform.rotation = Quaternion.Euler(Vector3.down);
        Spawn();
       
        string pathName = "path_" + "default";
        ActorPath path = PathManager.Singleton.CreatePath(pathName);
        if (path == null)
        {
            KXDebug.LogError("创建Path " + pathName + "失败");
        }
        SetPath(path);
        Invincible = true;
        // Needs at least one entry in mEmitters; a Delay of 0 means the update never destroys it.
        mDelay = mEmitters[0].Delay;
        base.OnGameStart();
    }

    public override void OnGameUpdate(float dt)
    {
        base.OnGameUpdate(dt);
        mTimeDt+=dt;
        // mDelay is zeroed after firing, so Destroy runs only once.
        if (mTimeDt>mDelay&&mDelay!=0)
        {
            mTimeDt = 0;
            mDelay = 0;
            Destroy();
        }
    }

    void Spawn()
    {
        GameObject Warning = AssetsManager.Singleton.LoadGameObjectByResType(WarningName, AssetsManager.RestType2PathName(AssetsManager.ResType.Effect), AssetsManager.ResType.Effect);

        if (Warning == null)
        {
            return;
        }
        // Parenting at local zero makes the warning move with the meteor.
        Warning.transform.parent = transform;
        Warning.transform.localPosition= Vector3.zero;
        Warning.transform.rotation = transform.rotation;
    }

}
