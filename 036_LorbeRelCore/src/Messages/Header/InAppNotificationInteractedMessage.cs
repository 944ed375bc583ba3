/*
 * Sealed message class with no members, so instances carry nothing beyond their type.
 */
namespace LorbeRel.Core.Messages.Header
{
    public sealed class InAppNotificationInteractedMessage
    {
    }
}
