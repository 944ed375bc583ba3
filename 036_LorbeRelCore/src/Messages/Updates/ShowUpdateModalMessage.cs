namespace LorbeRel.Core.Messages.Updates
{
    /// <summary>
    /// Shows UpdateModalActivity related to the latest release.
    /// </summary>
    public sealed class ShowUpdateModalMessage
    {
    }
}
