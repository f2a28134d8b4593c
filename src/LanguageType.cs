/// <summary>
/// Supported languages; Chinese is 0, so it is the value a default LanguageType holds.
/// </summary>
public enum LanguageType
{
    Chinese,
    English,
    French,
    Russian,
}
