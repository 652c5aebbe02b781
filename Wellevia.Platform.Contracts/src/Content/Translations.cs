namespace Wellevia.Platform.Contracts.Content
{
    /// <summary>
    /// A text in its default translation, with the key it is translated from; a plain text is
    /// its own default translation.
    /// </summary>
    public class Translations
    {
        public string DefaultTranslation { get; set; }

        public string KeyForDefaultTranslation { get; set; }

        public static implicit operator Translations(string text)
        {
            return text == null ? null : new Translations { DefaultTranslation = text, KeyForDefaultTranslation = text };
        }
    }
}
