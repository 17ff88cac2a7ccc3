using UnityEngine;
using System.Collections.Generic;
using DSSLocalize;

/// <summary>
/// Words by key from the localize CSV (key, Japanese, English) in the saved language.
/// </summary>
public class LocalizeMgr : ManagerBase<LocalizeMgr>
{
    [SerializeField]
    private TextAsset localizeCSV;

    // Key to its words, indexed by LanguageType.
    private Dictionary<string, string[]> wordDic;

    public string GetWord(LocalizeKey key)
    {
        return GetWord(key.ToString());
    }

    /// <summary>
    /// The table is read at the first call, because LocalizeItem asks from OnEnable, before Start.
    /// </summary>
    public string GetWord(string key)
    {
        if (wordDic == null)
        {
            loadWords();
        }

        return wordDic[key][(int)getLanguageType()];
    }

    public void SetLanguageType(LanguageType type)
    {
        SingletonMonoBehaviour<SaveMgr>.Instance.SaveLanguageType((int)type);

        foreach (LocalizeItem item in FindObjectsOfType<LocalizeItem>())
        {
            item.OnChangeLanguage();
        }
    }

    /// <summary>
    /// -1 means none chosen yet: the device language, Japanese or else English.
    /// </summary>
    private LanguageType getLanguageType()
    {
        int type = SingletonMonoBehaviour<SaveMgr>.Instance.LoadLanguageType();

        if (type == -1)
        {
            return Application.systemLanguage == SystemLanguage.Japanese ? LanguageType.Japanese : LanguageType.English;
        }

        return (LanguageType)type;
    }

    private void loadWords()
    {
        string[,] grid = CSVReader.SplitCsvGrid(localizeCSV.text);
        wordDic = new Dictionary<string, string[]>();

        // Row 0 is the header; the grid is indexed [column, row].
        for (int y = 1; y < grid.GetUpperBound(1); y++)
        {
            wordDic[grid[0, y]] = new string[] { grid[1, y], grid[2, y] };
        }
    }
}
