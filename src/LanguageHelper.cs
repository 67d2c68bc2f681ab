using System.Globalization;
using System.Linq;
using UnityEngine;

public static class LanguageHelper
{
    /// <summary>
    /// "JA", "EN", ... from Application.systemLanguage; "EN" when the language has no ISO code.
    /// </summary>
    public static string Get2LetterISOCodeFromSystemLanguage()
    {
        var name = Application.systemLanguage.ToString();
        var culture = CultureInfo.GetCultures(CultureTypes.NeutralCultures).FirstOrDefault(c => c.EnglishName == name);
        return culture == null ? "EN" : culture.TwoLetterISOLanguageName.ToUpper();
    }
}
