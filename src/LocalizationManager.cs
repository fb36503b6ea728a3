/// <summary>
/// Texts of the LangKeys keys: each key's name is its entry in the NGUI Localization table.
/// </summary>
public static class LocalizationManager
{
    /// <summary>
    /// None is the "no text" default of the Modals methods, so it gives an empty string.
    /// </summary>
    public static string GetKeys(LangKeys key)
    {
        if (key == LangKeys.None)
        {
            return string.Empty;
        }
        return Localization.Get(key.ToString());
    }
}
