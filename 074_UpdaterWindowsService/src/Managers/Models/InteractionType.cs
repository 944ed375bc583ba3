namespace UpdaterWindowsService.Managers.Models
{
    /// <summary>
    /// Whether the product is told about an update (Interactive) or not (Silent).
    /// </summary>
    public enum InteractionType
    {
        Interactive,
        Silent
    }
}
