namespace LorbeRel.Core.Models.ThreatProtection
{
    /// <summary>
    /// The position of a category's singular and plural group names among its translation keys. Used as the index of GetTranslation.
    /// </summary>
    public enum GroupNameTranslationType
    {
        Singular,
        Plural
    }
}
