namespace LorbeRel.Core.Interfaces.Messaging;

/// <summary>
/// An event any thread may handle.
/// </summary>
public interface IEvent : IBaseEvent
{
}
