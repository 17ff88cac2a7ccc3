using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 3Dの音を各プール制にして使うやつ
/// </summary>
public class Sound3DObject : PooledClassBase
{
    private AudioSource audioSource;

    protected override void Awake()
    {
        base.Awake();
        
        audioSource = GetComponent<AudioSource>();
    }

    #region 合図

    public void SetSound(SoundEffect3DClip clip)
    {
        initSoundByType(clip);

        audioSource.PlayOneShot(clip.audioClip);
        StartCoroutine(removeAtEnd(clip));
    }

    private IEnumerator removeAtEnd(SoundEffect3DClip clip)
    {
        // Waits the clip's playing time (its length over the pitch), then returns this object to
        // the pool. Disabling the object first cancels the return.
        yield return new WaitForSeconds(clip.audioClip.length / audioSource.pitch);
        SoundEffect3DMgr.Instance.Remove(this);
    }

    private void initSoundByType(SoundEffect3DClip clip)
    {
        audioSource.volume = clip.volume;
        // With the float Random.Range, both ends can be picked.
        audioSource.pitch = UnityEngine.Random.Range(clip.randomPitchMin, clip.randomPitchMax);
    }

    #endregion
}
