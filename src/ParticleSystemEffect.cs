/*
 * An effect whose lifetime comes from its particle system. Init clears and restarts the particles
 * and sets lifeTime to their startLifetime before base.Init starts the timer. Removal clears and
 * stops the particles before handing the object back.
 */
using UnityEngine;

public class ParticleSystemEffect : EffectBase
{
    public override void Init()
    {
        GetComponent<ParticleSystem>().Clear();
        GetComponent<ParticleSystem>().Play();
        // Must come before base.Init, because the coroutine reads lifeTime as soon as it starts.
        lifeTime = GetComponent<ParticleSystem>().startLifetime;
        base.Init();
    }

    protected override void OnDestroyEffect()
    {
        GetComponent<ParticleSystem>().Clear();
        GetComponent<ParticleSystem>().Stop();
        base.OnDestroyEffect();
    }
}
