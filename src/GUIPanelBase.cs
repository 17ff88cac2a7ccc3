using UnityEngine;

/// <summary>
/// Base of the screen panels that GUIManagerEx opens and closes.
/// </summary>
public class GUIPanelBase : MonoBehaviour
{
    public virtual void OnOpen()
    {
        this.gameObject.SetActive(true);
    }

    public virtual void OnClose()
    {
        this.gameObject.SetActive(false);
    }

    protected void OnClickSound()
    {
        SingletonMonoBehaviour<SoundEffectMgr>.Instance.Set(SEType.Button);
    }
}
