/*
 * Plays named sound effects from Resources/Audio: PlaySoundEffect starts the clip on a source of
 * its own (reused for the same name), EndSoundEffect stops it. Lives on its own object that
 * survives scene loads, made on first use.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundEffectManager : MonoBehaviour
{
    static SoundEffectManager msSingleton;

    public static SoundEffectManager Singleton
    {
        get
        {
            if (msSingleton == null)
            {
                GameObject go = new GameObject("SoundEffectManager");
                DontDestroyOnLoad(go);
                msSingleton = go.AddComponent<SoundEffectManager>();
            }
            return msSingleton;
        }
    }

    private Dictionary<string, AudioSource> mSources = new Dictionary<string, AudioSource>();

    public void PlaySoundEffect(string name)
    {
        AudioSource source;
        if (!mSources.TryGetValue(name, out source))
        {
            AudioClip clip = Resources.Load("Audio/" + name, typeof(AudioClip)) as AudioClip;
            if (clip == null)
            {
                KXDebug.LogError("找不到音效： " + name);
                return;
            }
            source = gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            mSources.Add(name, source);
        }
        source.Play();
    }

    public void EndSoundEffect(string name)
    {
        AudioSource source;
        if (mSources.TryGetValue(name, out source))
            source.Stop();
    }
}
