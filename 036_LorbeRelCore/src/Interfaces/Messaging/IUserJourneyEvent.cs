namespace LorbeRel.Core.Interfaces.Messaging;

/// <summary>
/// An event the user-journey flows observe (see UserJourneyEventHandler).
/// </summary>
public interface IUserJourneyEvent : IEvent
{
}
