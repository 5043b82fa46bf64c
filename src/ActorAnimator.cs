/*
 * Wraps a Spine SkeletonAnimation found on the character's "body" child and tracks a loop flag, a
 * state number and a playback speed. Initialize must run first, because PlayAnimation and the loop
 * setter use the component without a null check. Playback speed is multiplied by the scene's game
 * time scale unless told otherwise. SyncGameSceneTimeScale reapplies that product after the scene
 * scale changes. SwitchAnimation and GetAnimNameByState are left for subclasses to fill in.
 */
using UnityEngine;

// #Actor动画控制
// Spine动画控制
public class ActorAnimator
{
    private bool mLoop;
    protected SkeletonAnimation mSpineAnim; //spine的动画组件

    /// <summary>
    /// Stays -2 until ResetPlayback sets it to 0.
    /// </summary>
    protected int mCurrentState = -2;
    // #播放速度
    protected float mPlaybackSpeed = 1f;

    private static bool msUsingLegacyWay = false;

    public SkeletonAnimation SpineAnim
    {
        get { return mSpineAnim; }
    }

    public int CurrentAnimState
    {
        get { return mCurrentState; }
    }

    public float PlaybackSpeed
    {
        get { return mPlaybackSpeed; }
    }

    public virtual bool loop
    {
        get
        {
            return mLoop;
        }
        set
        {
            mLoop = value;
            SpineAnim.loop = value;
        }
    }

    public virtual void Initialize(GameObject chrObj)
    {
        Transform mBodyMesh = chrObj.transform.Find("body");

        if (mBodyMesh != null)
        {
            mSpineAnim = mBodyMesh.GetComponent<SkeletonAnimation>();//加载出来的body对象上面的Skeleton动画,例如run死亡等
        }
        if (mSpineAnim == null)
        {
            return;
        }
    }

    // 设置动画回放速度为1.
    public virtual void ResetPlayback()
    {
        SetPlaybackSpeed(1f);
        mCurrentState = 0;
    }

    // 切换动画
    public virtual void SwitchAnimation(int st, float playbackSpeed = 1f)
    {

    }

    public virtual void PlayAnimation(string animName, bool loop)
    {
        mSpineAnim.loop = loop;
        mSpineAnim.AnimationName = animName;

    }

    public virtual void SetPlaybackSpeed(float speed, bool ignoreInGameTimeScale = false)
    {
        mPlaybackSpeed = speed;

        if (mSpineAnim != null)
        {
            // With speed 1.5 and a scene scale of 0.5, timeScale becomes 0.75; when ignoring the
            // scene scale it is 1.5.
            if (ignoreInGameTimeScale)
            {
                mSpineAnim.timeScale = mPlaybackSpeed;
            }
            else
            {
                mSpineAnim.timeScale = mPlaybackSpeed * GameScene.Singleton.GameTimeScale;
            }
        }
    }

    public virtual void SyncGameSceneTimeScale()
    {
        if (mSpineAnim != null)
        {
            mSpineAnim.timeScale = mPlaybackSpeed * GameScene.Singleton.GameTimeScale;
        }
    }

    public virtual string GetAnimNameByState(int st)
    {
        return "Unknown";
    }
}
