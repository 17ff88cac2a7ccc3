/*
 * Plays 2D sound effects through one AudioSource with PlayOneShot, looking clips up by type in a
 * table built in Awake. A sound is accepted if at least 3 frames have passed since the last
 * accepted one, or sooner if its priority beats the last sound's. Start loads mute from save and
 * applies it to the audio mixer. SetMute updates the flag, the mixer and the save together. A
 * separate source plays the love-point gain sound.
 */
using UnityEngine;

using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class SoundEffectMgr : ManagerBase<SoundEffectMgr>
{
    private const int SoundIntervalFrame = 3;
    private const float DefaultVolume = 0.8f;

    [SerializeField]
    private AudioSource mainAudio;

    [SerializeField]
    public List<SoundEffectClip> SoundClips;

    private Dictionary<SEType, SoundEffectClip> soundDic;

    private int NextAllowedSoundFrame;
    private SoundEffectClip lastPleyedSound;
    
    private bool isMute;

    protected override void Awake()
    {
        base.Awake();
        this.initDic();

        // Seeding the last sound with the first clip gives the priority comparison in Set a value
        // before anything has played.
        if(this.SoundClips != null && this.SoundClips.Count > 0)
        {
            this.lastPleyedSound = this.SoundClips[0];
        }
    }

    protected override void Start()
    {
        base.Start();
        this.isMute = SingletonMonoBehaviour<SaveMgr>.Instance.LoadMuteSE();
        if(this.isMute)
        {
            SingletonMonoBehaviour<AudioMixerMgr>.Instance.SetSEMute(true);
        }
    }

    private void initDic()
    {
        this.soundDic = new Dictionary<SEType, SoundEffectClip>();
        foreach(SoundEffectClip clip in this.SoundClips)
        {
            this.soundDic.Add(clip.type, clip);
        }
    }

    public void Set(SEType type)
    {
        if(this.isMute)
        {
            return;
        }

        bool plyAble = false;
        SoundEffectClip newSound;
        // A type with no entry leaves newSound null, which is logged and ignored.
        this.soundDic.TryGetValue(type, out newSound);
        if(newSound == null)
        {
            Debug.LogError("Not Found Sound : " + type.ToString());
            return;
        }

        // A sound accepted at frame 100 sets the next free frame to 103. At frame 101 a priority-2
        // sound over a priority-1 one still plays and moves it to 104. An equal-priority sound at
        // frame 102 is dropped.
        if(Time.frameCount >= this.NextAllowedSoundFrame)
        {
            plyAble = true;
        }
        else
        {
            if(this.lastPleyedSound.priority < newSound.priority)
            {
                plyAble = true;
            }
        }

        if(plyAble)
        {
            this.NextAllowedSoundFrame = Time.frameCount + SoundIntervalFrame;
            this.lastPleyedSound = newSound;
            this.mainAudio.PlayOneShot(newSound.audioClip);
        }
    }

    public bool GetIsMute()
    {
        return this.isMute;
    }

    public void SetMute(bool mute)
    {
        this.isMute = mute;
        SingletonMonoBehaviour<AudioMixerMgr>.Instance.SetSEMute(mute);
        SingletonMonoBehaviour<SaveMgr>.Instance.SaveMuteSE(mute);
    }

    [SerializeField]
    private AudioSource lovePointGainAudio;
    public void StartLovePointGain()
    {
        // This source is not checked against isMute.
        this.lovePointGainAudio.Play();
    }
    public void EndLovePointGain()
    {
        this.lovePointGainAudio.Stop();
    }
}

[System.Serializable]
public class SoundEffectClip
{
    public SEType type;
    public AudioClip audioClip;
    public float priority = 1f;
}
