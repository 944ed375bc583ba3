namespace LorbeRel.Core.Models.ThreatProtection.Initiator;

/// <summary>
/// The position of a demand's title and description among its translation keys. Used as the index
/// of GetTranslation.
/// </summary>
public enum Descriptor
{
    Title,
    Description
}
