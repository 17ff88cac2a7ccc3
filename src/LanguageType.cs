/// <summary>
/// Languages, also the word columns of the localize data.
/// </summary>
public enum LanguageType
{
    Japanese,
    English
}
