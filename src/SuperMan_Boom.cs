/*
 * Plays the hero's bomb. On cast it switches the scene into bomb mode, shows a Spine cut-in over
 * the NGUI root, and schedules the bomb sound for halfway through the animation. When the
 * animation ends, bomb mode is switched off, enemy bullets within 20 units of the hero are
 * cleared, and the cut-in object is released. The animation and the sound are both picked by the
 * current hero's id.
 */
using UnityEngine;

public class SuperMan_Boom : Ability
{
    private AudioSource mAudioSource;

    public SuperMan_Boom(Actor actor, string shot)
        : base(actor, shot)
    {
    }

    public override void SpellCast()
    {
        base.SpellCast();

        GameScene.Singleton.Switch2BombProc(true);

        SkeletonAnimation sk = CreateBombEff("Skill_Cutin_Effect");
        mAudioSource = CreateAudio("SE_Bomb_" + GameScene.Singleton.mGang.SuperManId);
        // Real play time is clip length divided by playback speed; a 2-second animation at
        // timeScale 2 lasts 1 second, so the sound starts at 0.5 seconds.
        float AnimDuration = sk.state.GetCurrent(0).Animation.Duration / sk.timeScale;
        float fireTime = AnimDuration * 0.5f;

        Timer.Singleton.SetSchedule(fireTime, (schedule) =>
        {
            // CreateAudio returns null when no AudioSource could be obtained, so the scheduled
            // play is skipped then.
            if (mAudioSource != null)
            {
                mAudioSource.Play();
            }
        });

        // Bomb mode stays on and bullets stay until the cut-in's End event fires on its track.
        sk.state.End += delegate (Spine.AnimationState state, int trackIndex)
        {

            GameScene.Singleton.Switch2BombProc(false);
            DestroyEnemyAllProjectiles();

            AssetsManager.Singleton.DestroyGameObject(sk.gameObject, AssetsManager.ResType.Effect, "Skill_Cutin_Effect", 0f, 0f);
        };
    }

    /// <summary>
    /// Loads the cut-in, centres it under the NGUI root and starts the hero-specific animation
    /// once, without looping, on track 0. Returns null if the object or its SkeletonAnimation is
    /// missing.
    /// </summary>
    SkeletonAnimation CreateBombEff(string effectName)
    {
        GameObject effSrc = AssetsManager.Singleton.LoadGameObjectByResType(effectName, AssetsManager.RestType2PathName(AssetsManager.ResType.Effect), AssetsManager.ResType.Effect, true, false);
        if (effSrc != null)
        {
            effSrc.transform.parent = Game.NGUIRoot.transform;
            effSrc.transform.localPosition = new Vector3(0f, 0f, 0f);
            effSrc.transform.localScale = new Vector3(100f, 100f, 0f);
            SkeletonAnimation ani = effSrc.GetComponent<SkeletonAnimation>();
            if (ani != null)
            {
                ani.Reset();
                string animName = "Skillcutin_" + GameScene.Singleton.mGang.SuperManId;
                ani.state.SetAnimation(0, animName, false);
                return ani;
            }
            else
            {
                KXDebug.LogError("找不到Skill_Cutin_Effect!");
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the AudioSource of a loaded effect-audio object with the named clip from
    /// Resources/Audio assigned, but does not play it. Returns null for a null or empty name or
    /// when the object has no AudioSource.
    /// </summary>
    private AudioSource CreateAudio(string audioName)
    {
        if (audioName != null && audioName != string.Empty)
        {
            GameObject gotAudioSource = AssetsManager.Singleton.LoadGameObjectByResType("Effect_Audio", AssetsManager.RestType2PathName(AssetsManager.ResType.Effect), AssetsManager.ResType.Effect, true, false);
            AudioSource audio = gotAudioSource.GetComponent<AudioSource>();
            if (audio != null)
            {
                AudioClip clip = Resources.Load("Audio/" + audioName, typeof(AudioClip)) as AudioClip;
                if (clip != null)
                {
                    audio.clip = clip;
                    // The object is released clip length plus one second from now, e.g. 4 seconds
                    // for a 3-second clip.
                    AssetsManager.Singleton.DestroyGameObject(gotAudioSource, AssetsManager.ResType.Effect, "Effect_Audio", clip.length + 1f, 0f);
                }
                else
                {
                    KXDebug.LogError("找不到" + audioName);
                    AssetsManager.Singleton.DestroyGameObject(gotAudioSource, AssetsManager.ResType.Effect, "Effect_Audio");
                }
                return audio;
            }
        }
        return null;
    }

    /// <summary>
    /// Repeats the shield's clearing: every projectile of another faction within 20 units of the
    /// hero becomes an item prefab and an explosion effect, and is then destroyed.
    /// </summary>
    private void DestroyEnemyAllProjectiles()
    {
        SuperMan superMan = GameScene.Singleton.mSuperMan;
        Collider[] colliderArray = Physics.OverlapSphere(superMan.transform.position, 20f);
        if (colliderArray.Length > 0)
        {
            for (int i = 0; i < colliderArray.Length; i++)
            {
                Projectile mProjectile = colliderArray[i].GetComponent<Projectile>();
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
        }
    }
}
