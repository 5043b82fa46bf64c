/*
 * Base of the visual effects (explosions, cut-ins, pickups). Initialize hands the effect to
 * GameScene, which updates it, and starts it through Replay. It plays for mDuration seconds
 * (-1 loops until destroyed), following its target if it has one, and then Destroy takes it off
 * the scene and back to the effect pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpecialEffect : MonoBehaviour
{
    [Tooltip("持续时间，小于0为循环")]
    public float Duration = 1f;

    protected float mDuration;
    protected float mTimer;

    private string mPrefabName;
    private Actor mTarget;
    private bool mPlaying;

    public string PrefabName { get { return mPrefabName; } set { mPrefabName = value; } }

    public bool isPlaying
    {
        get { return mPlaying && (mDuration < 0 || mTimer < mDuration); }
    }

    public virtual EffectType GetActorType()
    {
        return EffectType.Particle;
    }

    public virtual void Initialize()
    {
        mDuration = Duration;
        GameScene.Singleton.OnEffectSpawn(this);
        Replay();
    }

    /// <summary>
    /// Restarts playback; subclasses set mDuration before calling it.
    /// </summary>
    public virtual void Replay()
    {
        mTimer = 0;
        mPlaying = true;
    }

    public virtual void SetSize(float size)
    {
        transform.localScale = Vector3.one * size;
    }

    public void SetTarget(Actor target)
    {
        mTarget = target;
    }

    public virtual void OnGameUpdate(float dt)
    {
        if (!mPlaying)
            return;
        mTimer += dt;
        if (mTarget != null && transform.parent != mTarget.transform)
        {
            transform.position = mTarget.transform.position;
        }
        if (!isPlaying)
        {
            Destroy();
        }
    }

    public virtual void Destroy()
    {
        if (!mPlaying)
            return;
        mPlaying = false;
        mTarget = null;
        GameScene.Singleton.RemoveEffect(this);
        AssetsManager.Singleton.DestroyGameObject(gameObject, AssetsManager.ResType.Effect, PrefabName);
    }

    protected static void AddAllChilds<T>(List<T> list, Transform root) where T : Component
    {
        foreach (T c in root.GetComponentsInChildren<T>(true))
        {
            if (!list.Contains(c))
                list.Add(c);
        }
    }
}
