/*
 * Single entry point that subscribes the implementer to the message center.
 */
namespace LorbeRel.Core.Interfaces.Events;

public interface IMessageEventHandler
{
    void SubscribeToMessageCenter();
}
