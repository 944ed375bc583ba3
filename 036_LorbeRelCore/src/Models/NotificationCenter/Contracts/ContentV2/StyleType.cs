/*
 * Lists style kinds with Unknown first, so the default value is neither Bullet nor Checkmark.
 */
namespace LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2
{
    public enum StyleType
    {
        Unknown,
        Bullet,
        Checkmark
    }
}
