/// <summary>
/// Spawns a short series of item objects, one about each second, at the horizontal centre of the
/// scene just past its top, while Update is called each frame with the elapsed time; Update returns
/// Finish, which turns true once mItemIndex reaches mItemCount, and Reset, which the constructor
/// calls, clears the timer and counter.
/// </summary>
public class EndlessAwardAllocation
{
    public enum Award
    {
        Gem = 0,
    }

    public Award award;

    public bool Finish = false;

    private float mTimeDt = 0;
    private int mItemIndex = 0;
    private int mItemCount = 4;

    public EndlessAwardAllocation()
    {
        Reset();
    }

    public bool Update(float dt)
    {
        mTimeDt += dt;

        if (mTimeDt > 1)
        {
            // Leftover time beyond one second is dropped, not carried over.
            mTimeDt = 0;

            mItemIndex++;
            CreateItem();
            if (mItemIndex >= mItemCount)
            {
                Finish = true;
                return Finish;
            }
            
        }
        return Finish;
    }

    public void Reset()
    {
        Finish = false;
        mTimeDt = 0;
        mItemIndex = 0;
    }

    public void CreateItem()
    {
        AssetsManager assetsManager = AssetsManager.Singleton;
        UnityEngine.GameObject go = assetsManager.LoadObjectFromPath("Item_Prefab_10009_Shape",
            AssetsManager.RestType2PathName(AssetsManager.ResType.Item), true);

        UnityEngine.Vector3 pos = UnityEngine.Vector3.zero;

        // Midpoint of SceneZero.x and SceneWidth: with -5 and 5, x is 0.
        float x = Game.SceneZero.x + (Game.SceneWidth - Game.SceneZero.x) / 2;
        // Three units past SceneHeight on z.
        pos.Set(x, 0, Game.SceneHeight+3);
        go.transform.position = pos;
    }

}
