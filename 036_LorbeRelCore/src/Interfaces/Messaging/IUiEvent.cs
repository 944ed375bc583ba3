namespace LorbeRel.Core.Interfaces.Messaging;

/// <summary>
/// An event meant for the UI; the app publishes it on the UI thread.
/// </summary>
public interface IUiEvent : IBaseEvent
{
}
