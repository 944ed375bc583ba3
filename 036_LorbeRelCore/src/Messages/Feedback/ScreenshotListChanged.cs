/*
 * IEvent with no payload, so the type itself is the whole message.
 */
namespace LorbeRel.Core.Messages.Feedback;

using LorbeRel.Core.Interfaces.Messaging;

public sealed class ScreenshotListChanged : IEvent
{
}
