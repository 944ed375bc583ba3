namespace LorbeRel.Core.Models.ThreatProtection
{
    /// <summary>
    /// The position of a category's title and description among its translation keys. Used as the index of GetTranslation.
    /// </summary>
    public enum TranslationKeyType
    {
        Title,
        Description
    }
}
