/*
 * Plays positional sound effects from a pool. Awake builds a type-to-clip table from the
 * serialized list. SetSound takes a pooled Sound3DObject at the given position and hands it the
 * clip data. Start loads the mute flag from save, and SetMute changes it without saving.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundEffect3DMgr : PoolMgrBase<Sound3DObject, SoundEffect3DMgr>
{
    /// <summary>
    /// Minimum gap in seconds between any two 3D sounds, shared across all types.
    /// </summary>
    private const float SoundInterval = 0.1f;

    [SerializeField]
    public List<SoundEffect3DClip> SoundClips;

    private Dictionary<Sound3DType, SoundEffect3DClip> soundDic;

    private float nextAllowedSoundTime;

    private bool isMute;

    protected override void Awake()
    {
        base.Awake();
        this.initDic();
    }

    protected override void Start()
    {
        base.Start();
        this.isMute = SingletonMonoBehaviour<SaveMgr>.Instance.LoadMuteSE();

    }
    private void initDic()
    {
        this.soundDic = new Dictionary<Sound3DType, SoundEffect3DClip>();
        foreach(SoundEffect3DClip clip in this.SoundClips)
        {
            // Dictionary.Add throws on a repeated key, so each Sound3DType may appear only once in
            // SoundClips.
            this.soundDic.Add(clip.type, clip);
        }
    }

    public void SetSound(Sound3DType type, Vector3 pos, Transform parent = null)
    {
        if(this.isMute)
        {
            return;
        }

        // A request within 0.1 seconds of the last accepted one is dropped, whatever its type.
        if(Time.time < this.nextAllowedSoundTime)
        {
            return;
        }

        this.nextAllowedSoundTime = Time.time + SoundInterval;
        // The indexer throws KeyNotFoundException if the type has no clip in the list.
        SoundEffect3DClip data = this.soundDic[type];
        Sound3DObject obj = this.Set<Sound3DObject>(pos, Quaternion.identity);
        obj.SetSound(data);
    }

    public void RemoveSound(Sound3DObject pooledObj)
    {
        this.Remove(pooledObj);
    }

    public void SetMute(bool mute)
    {
        this.isMute = mute;
    }
}

[System.Serializable]
public class SoundEffect3DClip
{
    public Sound3DType type;
    public AudioClip audioClip;
    public float volume;
    public float randomPitchMin;
    public float randomPitchMax;
}
