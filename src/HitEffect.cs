/*
 * An effect with only EffectBase's timed removal.
 */
using UnityEngine;

public class HitEffect : EffectBase
{

}
