/// <summary>
/// Localisation in extension form: "TK_KEY".Localize() gives the loaded language's text, or the key
/// itself when the language has none.
/// </summary>
public static class StringExtensions
{
    public static string Localize(this string key)
    {
        return Localization.CheckKey(key);
    }
}
