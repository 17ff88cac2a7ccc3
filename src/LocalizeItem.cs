/*
 * Sets the Text on the same object to the localized word for Key whenever the object is enabled
 * and whenever OnChangeLanguage is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeItem : MonoBehaviour
{
    [SerializeField]
    private DSSLocalize.LocalizeKey Key;

    void OnEnable()
    {
        updateText();
    }

    //言語切り替え時に呼ばれる
    public void OnChangeLanguage()
    {
        updateText();
    }

    private void updateText()
    {
        // A Text component on the same object is required.
        Text label = GetComponent<Text>();
        label.text = LocalizeMgr.Instance.GetWord(Key);
    }
}
