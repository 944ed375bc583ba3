namespace LorbeRel.Core.Models.Servers;

/// <summary>
/// Positions of the keys on a server group's translation attribute, for GetTranslation; the
/// groups carry one key, their title.
/// </summary>
public enum GroupTranslationType
{
    Title = 0
}
