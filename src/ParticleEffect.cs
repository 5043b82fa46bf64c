/*
 * Effect made of particle systems: it lasts as long as its longest system (-1 when one loops),
 * Replay restarts them all and SetSize scales them with the transform.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleEffect : SpecialEffect
{
    private List<ParticleSystem> mParticleSystems = new List<ParticleSystem>();

    public override void Initialize()
    {
        AddAllChilds<ParticleSystem>(mParticleSystems, transform);
        base.Initialize();
    }

    public override void Replay()
    {
        foreach (var ps in mParticleSystems)
        {
            if (ps.loop)
                mDuration = -1;
            else if (mDuration >= 0 && ps.duration > mDuration)
                mDuration = ps.duration;
            ps.Play();
        }
        base.Replay();
    }
}
