using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Sets the volumes of the game's AudioMixer.
/// </summary>
public class AudioMixerMgr : ManagerBase<AudioMixerMgr>
{
    private const string SEVolumeName = "SEVolume";
    private const float MuteVolume = -80f;
    private const float DefaultVolume = 0f;

    [SerializeField]
    private AudioMixer mixer = null;

    public void SetSEMute(bool mute)
    {
        this.mixer.SetFloat(SEVolumeName, mute ? MuteVolume : DefaultVolume);
    }
}
