using UnityEngine;
using System.IO;
using System.Globalization;
using System.Collections.Generic;

/// <summary>
/// Settings kept as text, one key=value a line, in a file under persistent data. Values change in
/// memory; Flush writes them.
/// </summary>
public class SaveSettingFile
{
    private string filePath;
    private Dictionary<string, string> values = new Dictionary<string, string>();

    public SaveSettingFile(string fileName)
    {
        this.filePath = Path.Combine(Application.persistentDataPath, fileName);
        if (File.Exists(this.filePath))
        {
            foreach (string line in File.ReadAllLines(this.filePath))
            {
                int split = line.IndexOf('=');
                if (split >= 0)
                {
                    this.values[line.Substring(0, split)] = line.Substring(split + 1);
                }
            }
        }
    }

    public void Save(string key, int value)
    {
        this.values[key] = value.ToString(CultureInfo.InvariantCulture);
    }

    public void Save(string key, float value)
    {
        this.values[key] = value.ToString("R", CultureInfo.InvariantCulture);
    }

    public void Save(string key, string value)
    {
        this.values[key] = value;
    }

    public int Load(string key, int defaultValue)
    {
        string value;
        return this.values.TryGetValue(key, out value) ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
    }

    public float Load(string key, float defaultValue)
    {
        string value;
        return this.values.TryGetValue(key, out value) ? float.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
    }

    public string Load(string key, string defaultValue)
    {
        string value;
        return this.values.TryGetValue(key, out value) ? value : defaultValue;
    }

    public void Flush()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(this.filePath));
        List<string> lines = new List<string>();
        foreach (KeyValuePair<string, string> pair in this.values)
        {
            lines.Add(pair.Key + "=" + pair.Value);
        }
        File.WriteAllLines(this.filePath, lines);
    }

    /// <summary>
    /// Drops every value; the file follows at the next Flush.
    /// </summary>
    public void ResetSave()
    {
        this.values.Clear();
    }
}
