namespace LorbeRel.Core.Models.ThreatProtection
{
    /// <summary>
    /// The position of a protection category's title, settings title and description among its translation keys. Used as the index of GetTranslation.
    /// </summary>
    public enum BlockableProtectionCategoryTextType
    {
        Title,
        TitleSettings,
        Description
    }
}
