namespace LorbeRel.Core.Models.ThreatProtection
{
    /// <summary>
    /// The position of a category's title and description among its translation keys, as the web protection settings read them. Used as the index of GetTranslation.
    /// </summary>
    public enum ProtocolTranslationKeyType
    {
        Title,
        Description
    }
}
