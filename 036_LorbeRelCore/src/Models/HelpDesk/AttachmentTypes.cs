namespace LorbeRel.Core.Models.HelpDesk
{
    /// <summary>
    /// Members take implicit values from zero in declaration order.
    /// </summary>
    public enum AttachmentTypes
    {
        Diagnostics,
        Image,

        // Members the application's callers use
        Relationship
    }
}
