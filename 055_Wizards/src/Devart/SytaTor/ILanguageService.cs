namespace Devart.SytaTor
{
    /// <summary>
    /// The language support a database provider gives (its factory creates it as
    /// "LanguageService"); the SQL formatting wizard takes its formatter from it.
    /// </summary>
    public interface ILanguageService
    {
        ICodeFormatter CreateFormatter();

        /// <summary>A text source that highlights the provider's language, for a text editor's Source.</summary>
        object CreateSource();
    }

    /// <summary>
    /// Reformats source text of the provider's language.
    /// </summary>
    public interface ICodeFormatter
    {
        string FormatText(string text);
    }
}
