using Hevo.Sdk;

namespace Product.FuturePro.Util
{
    /// <summary>The module's texts in the language the user chose.</summary>
    public static class Languages
    {
        public static string GetCurrentLanguageText(string text) => LanguageCulture.Instance.GetTranslation(text);
    }
}
